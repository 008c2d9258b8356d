/*
 * Survives scene loads as a single instance and listens to static Action events, so other code
 * switches screens by invoking OnMenuUITransitionEvent or OnGameUITransitionEvent. Static fields
 * hold the current and previous UIState, MenuState and GameState; each transition disables the old
 * state's panel, enables the new one's and updates the previous state. Panels start in three
 * groups: boot panels in Start, menu panels on the first ShowMenu or ShowGame, and fight panels,
 * copied from held templates, each time ShowGame runs. ShowMenu and ShowGame switch between the
 * menu and a fight, and ShowMenu returns to the menu screen the fight was started from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The screens' state machine. Its panels are its serialized fields; a menu or game transition
/// disables the current panel and enables the next one.
/// </summary>
public class UIManager : MonoBehaviour
{
    public enum UIState { NULL, MENU, GAME }
    public enum MenuState { NULL, HOME, STORY, EVENTS, VERSUS, SQUAD, ITEMS, LOOT, STORE, ALLIANCE, SOCIAL, SETTINGS, ENERGY, TTL, HIDE }
    public enum GameState { NULL, FIGHT, PAUSE, RESULTS, EVENT, ENDGAME, CHEAT }
    public static class HomeStateName { public const int MAIN_MENU = 0; }

    /// <summary>
    /// Static, so they can be invoked from anywhere; the live instance subscribes its handlers in
    /// Awake and removes them in OnDestroy.
    /// </summary>
    public static Action<MenuState> OnMenuUITransitionEvent;
    public static Action<GameState> OnGameUITransitionEvent;
    public static Action<int> OnMenuSubstateChangeEvent;
    public static Action OnMenuQuitPopupEvent;
    public static Action OnGameQuitPopupEvent;
    public static Action OnMenuShowToastEvent;
    public static Action<ObscuredInt> OnExperienceChangeEvent;
    public static Action<ObscuredLong, ObscuredInt, string> OnSoftCurrencyChangeEvent;
    public static Action<ObscuredLong, ObscuredInt, string> OnHardCurrencyChangeEvent;
    public static Action<ObscuredInt, ObscuredInt> OnTrophiesChangeEvent;

    /// <summary>
    /// These static states outlive any one instance; Reset puts them back to NULL.
    /// </summary>
    public static UIState State = UIState.NULL;
    public static MenuState StateMenu = MenuState.NULL;
    public static MenuState StateMenuPrev = MenuState.NULL;
    public static GameState StateGame = GameState.NULL;
    public static GameState StateGamePrev = GameState.NULL;
    public static bool InitializationComplete;
    public static bool IntroComplete;
    /// <summary>
    /// Set in Awake: ResolutionX for an aspect ratio above 2, LowWidth for one below 1.5.
    /// </summary>
    public static bool ResolutionX;
    public static bool LowWidth;
    /// <summary>
    /// Only a default until Awake recomputes it from the screen.
    /// </summary>
    public static Vector2 RelativeSize = new Vector2(1920f, 1080f);

    public static UIManager Instance { get; private set; }

    public UIWidget _pnlMainBG;
    public UILabel labelToast;
    public PanelSplash panelSplash;
    public PanelLoading panelLoading;
    public PanelBlocker panelBlocker;
    public PanelConnecting panelConnecting;
    public PanelMenuIntro panelIntro;
    public PanelMenuEula panelEula;
    public PanelMenuPlayer panelPlayer;
    public PanelMenuLocked panelLocked;
    public PanelMenuNavigation panelNavigation;
    public PanelMenuSubNavigation panelSubNavigation;
    public PanelMenuHome panelHome;
    public PanelMenuStory panelStory;
    public PanelMenuEvents panelEvents;
    public PanelMenuVersus panelVersus;
    public PanelMenuSquadInfo panelSquad;
    public PanelMenuItems panelItems;
    public PanelMenuLoot panelLoot;
    public PanelMenuStore panelStore;
    public PanelMenuAlliance panelAlliance;
    public PanelMenuSocial panelSocial;
    public PanelMenuSettings panelSettings;
    public PanelMenuEnergy panelEnergy;
    public PanelMenuTTL panelTTL;
    public PanelMenuEpisodeSelect panelEpisodeSelect;
    public PanelMenuNodeSelect panelNodeSelect;
    public PanelMenuNodeSelectChat panelNodeSelectChat;
    public PanelMenuSquadSelect panelSquadSelect;
    public PanelMenuSquadSelectTeam panelSquadSelectTeam;
    public PanelMenuBattleGroupSelect panelBattleGroupSelect;
    public PanelMenuNarration panelNarration;
    public PanelTutorial panelTutorial;
    public PanelTutorialProgress panelTutorialProgress;
    public PanelQuestProgress panelQuestProgress;
    public PanelTooltip panelTooltip;
    public PanelNotification panelNotification;
    public PanelAchDisplay panelAchDisplay;
    public PanelGameInput panelGameInput;
    public PanelGamePlayer panelGamePlayer;
    public PanelGameSpecial panelGameSpecial;
    public PanelGameNotification panelGameNotification;
    public PanelGamePauseNew panelGamePause;
    public PanelGameResults panelGameResults;
    public PanelGameQTE panelGameQTE;

    /// <summary>
    /// Records the last ToggleNavigation request even when panelNavigation is not assigned.
    /// </summary>
    private bool _navigation;
    private bool _nodeSelectChat;
    private int _menuSubstate;
    /// <summary>
    /// Ensures InitializePanels runs once per instance.
    /// </summary>
    private bool _panelsReady;
    /// <summary>
    /// While a quit popup is open, this blocks a second one.
    /// </summary>
    private PopUpBase _quitPopup;
    /// <summary>
    /// The fight-panel templates, captured by the first MakeGamePanels call.
    /// </summary>
    private PanelBase[] _gamePanels;

    public bool BlockActive { get { return panelBlocker != null && panelBlocker.Active; } }
    public bool NavigationActive { get { return _navigation; } }
    public bool NarrationActive { get { return panelNarration != null && panelNarration.Active; } }
    public bool NodeSelectChatActive { get { return _nodeSelectChat; } }

    void Awake()
    {
        // A duplicate destroys itself before subscribing, so each event reaches exactly one
        // handler.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // Height is floored at 1 so the division never divides by zero.
        float aspect = (float)Screen.width / Mathf.Max(1, Screen.height);
        // Width grows with wider screens and never drops below 1920: a 2340x1080 screen (aspect
        // about 2.17) gives 2340 and sets ResolutionX, while 1024x768 (aspect about 1.33) keeps
        // 1920 and sets LowWidth.
        RelativeSize = new Vector2(Mathf.Max(1920f, 1080f * aspect), 1080f);
        ResolutionX = aspect > 2f;
        LowWidth = aspect < 1.5f;
        OnMenuUITransitionEvent += OnMenuUITransition;
        OnGameUITransitionEvent += OnGameUITransition;
        OnMenuSubstateChangeEvent += OnMenuSubstateChange;
        OnMenuQuitPopupEvent += OnMenuQuitPopup;
        OnGameQuitPopupEvent += OnGameQuitPopup;
        OnMenuShowToastEvent += OnMenuShowToast;
    }

    void Start()
    {
        // The intro's panels start now; the others wait for the game's data (InitializePanels).
        foreach (PanelBase panel in AllPanels())
        {
            if (IsBootPanel(panel)) panel.Initialize(true);
            else panel.gameObject.SetActive(false);
        }
        // The toast label starts empty and is only filled by OnMenuShowToast.
        labelToast.text = string.Empty;
        if (panelSplash != null) panelSplash.Enable(true);
    }

    void Update()
    {
        // On Android the back button arrives as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape)) OnBack();
        // The intro goes once the player has touched it.
        if (IntroComplete && panelIntro != null && panelIntro.Active) panelIntro.Disable(false);
    }

    /// <summary>
    /// The device's back key: a popup closes first, else the screen on top goes back.
    /// </summary>
    public void OnBack()
    {
        // An open popup takes the back press before any screen does.
        if (PopupManager.GetInstance != null && PopupManager.GetInstance.AttemptClosePopup()) return;
        // Back is ignored while the blocker is up or before any screen state has been set.
        if (BlockActive || State == UIState.NULL) return;
        if (State == UIState.GAME)
        {
            // In a fight only the FIGHT state reacts, by pausing; every other game state ignores
            // back.
            if (StateGame == GameState.FIGHT) OnGameUITransitionEvent(GameState.PAUSE);
            return;
        }
        Action back = null;
        // A screen's own back handler is a static Action on its panel; it is null when nothing has
        // subscribed, and SETTINGS or HIDE have none here.
        switch (StateMenu)
        {
            case MenuState.HOME: back = PanelMenuHome.OnHomeBackEvent; break;
            case MenuState.STORY: back = PanelMenuStory.OnStoryBackEvent; break;
            case MenuState.EVENTS: back = PanelMenuEvents.OnEventsBackEvent; break;
            case MenuState.VERSUS: back = PanelMenuVersus.OnVersusBackEvent; break;
            case MenuState.SQUAD: back = PanelMenuSquadInfo.OnSquadInfoBackEvent; break;
            case MenuState.ITEMS: back = PanelMenuItems.OnItemsBackEvent; break;
            case MenuState.LOOT: back = PanelMenuLoot.OnLootBackEvent; break;
            case MenuState.STORE: back = PanelMenuStore.OnStoreBackEvent; break;
            case MenuState.ALLIANCE: back = PanelMenuAllianceEvents.OnAllianceEventsBackEvent; break;
            case MenuState.SOCIAL: back = PanelMenuSocial.OnSocialBackEvent; break;
            case MenuState.ENERGY: back = PanelMenuEnergy.OnEnergyBackEvent; break;
            case MenuState.TTL: back = PanelMenuTTL.OnTTLBackEvent; break;
        }
        // Without a handler the previous screen returns: SETTINGS opened from STORY goes back to
        // STORY, and HOME is used when there is no previous screen or it equals the current one.
        if (back != null) back();
        else OnMenuUITransitionEvent(StateMenuPrev != MenuState.NULL && StateMenuPrev != StateMenu ? StateMenuPrev : MenuState.HOME);
    }

    public int MenuSubstate { get { return _menuSubstate; } }

    void OnMenuSubstateChange(int substate)
    {
        _menuSubstate = substate;
    }

    void OnMenuShowToast()
    {
        // A toast already showing has its pending hide cancelled, so the 1.5 second wait starts
        // over.
        StopCoroutine("DelayedHideToast");
        labelToast.text = I2.Loc.ScriptLocalization.Get("k_TOAST_BACK_RESTRICTED");
        StartCoroutine("DelayedHideToast");
    }

    System.Collections.IEnumerator DelayedHideToast()
    {
        // Real time keeps the toast timing right even when the game's time scale is 0, as in a
        // pause.
        yield return new WaitForSecondsRealtime(1.5f);
        labelToast.text = string.Empty;
    }

    /// <summary>
    /// Back at the top of the menu: the player is asked whether to leave the game.
    /// </summary>
    void OnMenuQuitPopup()
    {
        // Only one quit popup can be open at a time, whichever kind it is.
        if (_quitPopup != null) return;
        PanelPopupYesNo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo", "QuitGame", OnQuitPopup);
        popup.ShowPopup(I2.Loc.ScriptLocalization.Get("k_POP_QUIT_HEADER"), I2.Loc.ScriptLocalization.Get("k_POP_QUIT_BODY"));
        _quitPopup = popup;
    }

    /// <summary>
    /// Leaving a paused fight: it ends as a loss once the player confirms.
    /// </summary>
    void OnGameQuitPopup()
    {
        if (_quitPopup != null) return;
        PanelPopupYesNo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo", "QuitFight", OnQuitPopup);
        popup.ShowPopup(I2.Loc.ScriptLocalization.Get("k_POP_QUIT_FIGHT_HEADER"), I2.Loc.ScriptLocalization.Get("k_POP_QUIT_FIGHT_BODY"));
        _quitPopup = popup;
    }

    void OnQuitPopup(string tag, PopupButtonClick button, object obj)
    {
        // Cleared first so a later back press can open a new popup.
        _quitPopup = null;
        ((PopUpBase)obj).ClosePopup(true);
        // Only the right button counts as yes.
        bool yes = button == PopupButtonClick.RightButtonClick;
        if (tag == "QuitGame")
        {
            if (yes) Application.Quit();
        }
        else if (yes)
        {
            // Going back to FIGHT closes the pause panel through OnGameUITransition before the
            // game is unpaused and the round is ended through player one's controls.
            OnGameUITransitionEvent(GameState.FIGHT);
            UFE.PauseGame(false);
            UFE.GetPlayer1ControlsScript().EndRound();
        }
        else if (UFE.MyLevelManager != null)
        {
            // On no, the fight continues and its quit flag is reset.
            UFE.MyLevelManager.m_fightQuit = false;
        }
    }

    void OnDestroy()
    {
        // A destroyed duplicate never subscribed or registered, so it has nothing to undo.
        if (Instance != this) return;
        OnMenuUITransitionEvent -= OnMenuUITransition;
        OnGameUITransitionEvent -= OnGameUITransition;
        OnMenuSubstateChangeEvent -= OnMenuSubstateChange;
        OnMenuQuitPopupEvent -= OnMenuQuitPopup;
        OnGameQuitPopupEvent -= OnGameQuitPopup;
        OnMenuShowToastEvent -= OnMenuShowToast;
        Instance = null;
    }

    public static void Reset()
    {
        // Only the static states are reset; panels and Instance are left as they are.
        State = UIState.NULL;
        StateMenu = StateMenuPrev = MenuState.NULL;
        StateGame = StateGamePrev = GameState.NULL;
        InitializationComplete = false;
        IntroComplete = false;
    }

    List<PanelBase> AllPanels()
    {
        List<PanelBase> list = new List<PanelBase>();
        PanelBase[] all = { panelSplash, panelLoading, panelBlocker, panelConnecting, panelIntro, panelEula, panelPlayer, panelLocked, panelNavigation,
            panelSubNavigation, panelHome, panelStory, panelEvents, panelVersus, panelSquad, panelItems, panelLoot, panelStore, panelAlliance,
            panelSocial, panelSettings, panelEnergy, panelTTL, panelEpisodeSelect, panelNodeSelect, panelNodeSelectChat,
            panelSquadSelect, panelSquadSelectTeam,
            panelBattleGroupSelect, panelNarration, panelTutorial, panelTutorialProgress, panelQuestProgress, panelTooltip, panelNotification,
            panelAchDisplay, panelGameInput, panelGamePlayer, panelGameSpecial, panelGameNotification, panelGamePause, panelGameResults, panelGameQTE };
        // Unassigned panels are dropped, so callers can use each entry without a null check.
        foreach (PanelBase p in all) if (p != null) list.Add(p);
        return list;
    }

    bool IsBootPanel(PanelBase p)
    {
        return p == panelSplash || p == panelLoading || p == panelBlocker || p == panelConnecting || p == panelEula || p == panelIntro;
    }

    void InitializePanels()
    {
        // The first ShowMenu or ShowGame starts the menu panels; later calls return here.
        if (_panelsReady) return;
        _panelsReady = true;
        // Boot panels already started in Start, and game panels start when the fight shows them.
        foreach (PanelBase panel in AllPanels())
            if (!IsBootPanel(panel) && !IsGamePanel(panel)) panel.Initialize(true);
    }

    // The fight's panels read the fight being played: they start when the fight shows them.
    bool IsGamePanel(PanelBase p)
    {
        return p == panelGameInput || p == panelGamePlayer || p == panelGameSpecial || p == panelGameNotification || p == panelGamePause || p == panelGameResults
            || p == panelGameQTE;
    }

    PanelBase GetMenuPanel(MenuState s)
    {
        switch (s)
        {
            case MenuState.HOME: return panelHome;
            case MenuState.STORY: return panelStory;
            case MenuState.EVENTS: return panelEvents;
            case MenuState.VERSUS: return panelVersus;
            case MenuState.SQUAD: return panelSquad;
            case MenuState.ITEMS: return panelItems;
            case MenuState.LOOT: return panelLoot;
            case MenuState.STORE: return panelStore;
            case MenuState.ALLIANCE: return panelAlliance;
            case MenuState.SOCIAL: return panelSocial;
            case MenuState.SETTINGS: return panelSettings;
            case MenuState.ENERGY: return panelEnergy;
            case MenuState.TTL: return panelTTL;
        }
        return null;
    }

    /// <summary>
    /// Only FIGHT, PAUSE and RESULTS have panels; EVENT, ENDGAME and CHEAT map to null, so
    /// switching to them only disables the old panel.
    /// </summary>
    PanelBase GetGamePanel(GameState s)
    {
        switch (s)
        {
            case GameState.FIGHT: return panelGamePlayer;
            case GameState.PAUSE: return panelGamePause;
            case GameState.RESULTS: return panelGameResults;
        }
        return null;
    }

    /// <summary>
    /// Each fight's panels are made anew from the ones the manager holds, as the fight's scene makes
    /// its own, and go when the fight is over.
    /// </summary>
    void MakeGamePanels(bool a_make)
    {
        PanelBase[] p = { panelGameInput, panelGamePlayer, panelGameSpecial, panelGameNotification, panelGamePause,
            panelGameResults };
        // The first call stores the scene's own panels as templates. With a_make true, each fight
        // gets fresh copies; the next call destroys those copies and puts the templates back.
        if (_gamePanels == null) _gamePanels = (PanelBase[])p.Clone();
        for (int i = 0; i < p.Length; i++)
        {
            PanelBase held = _gamePanels[i];
            // A copy left over from the previous fight is destroyed; a template is never destroyed
            // here.
            if (p[i] != null && p[i] != held) Destroy(p[i].gameObject);
            // a_make true puts a new copy beside the template under the same parent; false
            // restores the template itself.
            p[i] = a_make && held != null ? Instantiate(held, held.transform.parent) : held;
            // Instantiate appends "(Clone)" to the name, so the template's name is copied back.
            if (p[i] != null) p[i].name = held.name;
        }
        // Writes the current panels back into the fields, so the rest of the class uses the copies
        // during a fight.
        panelGameInput = (PanelGameInput)p[0];
        panelGamePlayer = (PanelGamePlayer)p[1];
        panelGameSpecial = (PanelGameSpecial)p[2];
        panelGameNotification = (PanelGameNotification)p[3];
        panelGamePause = (PanelGamePauseNew)p[4];
        panelGameResults = (PanelGameResults)p[5];
    }

    /// <summary>
    /// The menu's splash and loading are done: the menu takes the screen at the home panel.
    /// </summary>
    public void ShowMenu()
    {
        InitializePanels();
        State = UIState.MENU;
        StateGame = StateGamePrev = GameState.NULL;
        // Splash, loading and any fight panel still showing are closed instantly.
        foreach (PanelBase p in AllPanels())
            if ((p == panelSplash || p == panelLoading || IsGamePanel(p)) && p.Active) p.Disable(true);
        // Destroys the fight's copies and restores the templates.
        MakeGamePanels(false);
        if (panelPlayer != null) panelPlayer.Enable(true);
        // Navigation and background come back straight away.
        ToggleNavigation(true, true);
        ToggleBackground(true, true);
        // A launch after the first shows the intro over the menu until the player touches it.
        if (!IntroComplete && panelIntro != null) panelIntro.Enable(false);
        // Back from a fight, the menu it was started from (its node map) comes again; the first
        // fight, which no menu started, is story's first node.
        MenuState back = StateMenuPrev != MenuState.NULL ? StateMenuPrev
            : GameManager.Instance.CurrentMode == eGameMode.STORY_MODE ? MenuState.STORY : MenuState.HOME;
        // Its panel takes the fight's return as it is enabled: the events panel while the menu is still
        // hidden, the others in their own state.
        StateMenu = back == MenuState.EVENTS ? MenuState.HIDE : back;
        GetMenuPanel(back).Enable(false);
        StateMenu = back;
        // and plays the fight's progress on it.
        if (back == MenuState.STORY && PanelMenuStory.OnStoryProgressEvent != null) PanelMenuStory.OnStoryProgressEvent();
        else if (back == MenuState.EVENTS && PanelMenuEvents.OnEventsProgressEvent != null) PanelMenuEvents.OnEventsProgressEvent();
        else if (back == MenuState.VERSUS && PanelMenuVersus.OnVersusProgressEvent != null) PanelMenuVersus.OnVersusProgressEvent();
        else if (back == MenuState.ALLIANCE && GameManager.Instance.CurrentMode == eGameMode.ALLIANCE_EVENT && PanelMenuAllianceEvents.OnAllianceEventsProgressEvent != null) PanelMenuAllianceEvents.OnAllianceEventsProgressEvent();
        // A menu with no progress of its own (home, as on a launch) starts the next tutorial here,
        // as the screens' progress does when it is done.
        else GetMenuTutorialActive();
    }

    /// <summary>
    /// The fight takes the screen: the menu panels go and the fight's panels come; the fight's
    /// own start moves the game state on.
    /// </summary>
    public void ShowGame()
    {
        InitializePanels();
        // Copies are made before any fight panel is enabled, so only the copies are ever shown.
        MakeGamePanels(true);
        PanelBase menu = GetMenuPanel(StateMenu);
        if (menu != null && menu.Active) menu.Disable(true);
        HidePlayer();
        ToggleNavigation(false, true);
        ToggleBackground(false, true);
        // Saved so ShowMenu can return to this screen after the fight.
        StateMenuPrev = StateMenu;
        StateMenu = MenuState.NULL;
        State = UIState.GAME;
        // panelGamePlayer is left for the FIGHT transition, which enables it through GetGamePanel;
        // pause and results wait for their own states.
        if (panelGameInput != null) panelGameInput.Enable(true);
        if (panelGameSpecial != null) panelGameSpecial.Enable(true);
        if (panelGameNotification != null) panelGameNotification.Enable(true);
        if (panelGameQTE != null) panelGameQTE.Enable(true);
    }

    /// <summary>
    /// The first launch: the EULA waits for the player before the game goes on.
    /// </summary>
    public void ShowEula()
    {
        if (panelSplash != null && panelSplash.Active) panelSplash.Disable(false);
        // With no EULA panel the intro counts as complete, so Update never waits on it.
        if (panelEula != null) panelEula.Enable(false);
        else IntroComplete = true;
    }

    void OnMenuUITransition(MenuState next)
    {
        // Asking for the current screen does nothing, so a repeated request does not enable the
        // panel again.
        if (next == StateMenu) return;
        PanelBase current = GetMenuPanel(StateMenu);
        if (current != null && current.Active) current.Disable(false);
        // The UI state is forced to MENU even when the request comes from a fight.
        State = UIState.MENU;
        PanelBase panel = GetMenuPanel(next);
        // The panel is enabled in the state it comes from, which its enable reads (its own state: back
        // from its fight).
        if (panel != null) panel.Enable(false);
        StateMenuPrev = StateMenu;
        StateMenu = next;
        // HIDE also hides the player bar; any other screen shows it again if it was hidden.
        if (next == MenuState.HIDE) HidePlayer();
        else if (panelPlayer != null && !panelPlayer.Active) panelPlayer.Enable(false);
        // A change to a screen with a tab of its own that the navigation did not make moves its tab
        // there, as the navigation takes its tab from the state as it is enabled.
        PanelMenuNavigation.NavigationState tab = PanelMenuNavigation.GetNavigationState(next);
        if (panelNavigation != null && panelNavigation.Active && tab != PanelMenuNavigation.State
            && PanelMenuNavigation.GetNavigationState(tab) == next) panelNavigation.Enable(false);
    }

    void OnGameUITransition(GameState next)
    {
        // Asking for the current game state does nothing.
        if (next == StateGame) return;
        PanelBase current = GetGamePanel(StateGame);
        PanelBase panel = GetGamePanel(next);
        // The fight's HUD stays under the pause and cheat screens.
        if (current != null && current.Active && current != panelGamePlayer) current.Disable(false);
        // The HUD is closed only on the way to RESULTS or ENDGAME; for example FIGHT to PAUSE
        // leaves it showing under the pause screen.
        if (current == panelGamePlayer && (next == GameState.RESULTS || next == GameState.ENDGAME)) current.Disable(false);
        StateGamePrev = StateGame;
        StateGame = next;
        State = UIState.GAME;
        // Going from PAUSE back to FIGHT finds the HUD still active and leaves it as it is.
        if (panel != null && !panel.Active) panel.Enable(false);
    }

    public void ShowLoading()
    {
        // Loading takes the splash's place instantly.
        if (panelSplash != null && panelSplash.Active) panelSplash.Disable(true);
        if (panelLoading != null) panelLoading.Enable(false);
    }

    public void HideLoading()
    {
        if (panelLoading != null && panelLoading.Active) panelLoading.Disable(false);
    }

    public void ShowBlocker()
    {
        if (panelBlocker != null) panelBlocker.Enable(true);
    }

    public void HideBlocker()
    {
        if (panelBlocker != null && panelBlocker.Active) panelBlocker.Disable(true);
    }

    public void HidePlayer()
    {
        if (panelPlayer != null && panelPlayer.Active) panelPlayer.Disable(false);
    }

    public void ToggleNavigation(bool on, bool instant = false)
    {
        // The request is recorded before the null check, so NavigationActive reflects it even when
        // no navigation panel exists.
        _navigation = on;
        if (panelNavigation == null) return;
        if (on) panelNavigation.Enable(instant);
        else if (panelNavigation.Active) panelNavigation.Disable(instant);
    }

    public void ToggleBackground(bool enable, bool canReturn = false)
    {
        if (_pnlMainBG != null) _pnlMainBG.cachedGameObject.SetActive(enable);
    }

    public void ToggleCamera(MenuManager.CameraState state)
    {
        // Nothing happens when no MenuManager exists.
        if (MenuManager.Instance != null) MenuManager.Instance.SetCamera(state);
    }

    public void ResetTheme(bool instant)
    {
        // Returns the camera to home, shows the background and turns the camera blur off when
        // anyone listens for it.
        ToggleCamera(MenuManager.CameraState.HOME);
        ToggleBackground(true, instant);
        if (MenuManager.OnCameraBlurEvent != null) MenuManager.OnCameraBlurEvent(false);
    }

    public void UpdateChatStatus()
    {
        // True only while node select is showing in a PvE event and the game has co-op event chat
        // enabled.
        _nodeSelectChat = panelNodeSelect != null && panelNodeSelect.Active && GameManager.Instance.IsCoopEventChatEnabled
            && GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT;
    }

    public void AttemptShowProgress(bool instant)
    {
        // The quest progress panel opens only when there are new quests.
        if (panelQuestProgress != null && GameManager.Instance.QuestManager.GetNewQuestCount() > 0) panelQuestProgress.Enable(instant);
    }

    public void ShowAICheatMenu()
    {
        OnGameUITransitionEvent(GameState.CHEAT);
    }

    /// <summary>
    /// Starts the menu tutorial that comes next in the tutorial order, if the next one not done
    /// is a menu one (the fights' tutorials are started from the menu ones).
    /// </summary>
    public void GetMenuTutorialActive()
    {
        TutorialProgressionData data = GameManager.Instance.ProgressionData.TutorialData;
        // Nothing starts when no tutorial manager exists or a tutorial is already running.
        if (TutorialManager.Instance == null || TutorialManager.Active) return;
        // After a fight that raised the level: the level-up popup, then each unlocked mode, then
        // the next tutorial; each popup's close comes back here.
        if (PanelPopupLevelUp.ShowLevelUp(OnLevelUpPopupClosed) || PanelPopupModeUnlocked.ShowModeUnlocked(OnLevelUpPopupClosed))
            return;
        // Tutorials are checked in enum order from GAMEPLAY_1 to UPGRADE_1. Example: with
        // GAMEPLAY_1 done and GAMEPLAY_2 not, the menu tutorial for the value just before
        // GAMEPLAY_2 is started.
        for (eTutorial t = eTutorial.GAMEPLAY_1; t <= eTutorial.UPGRADE_1; t++)
        {
            if (data.GetTutorialComplete(t)) continue;
            // A story fight's tutorial left unfinished (the game quit in the fight) runs again from
            // the menu tutorial before it, which starts that fight.
            if (t == eTutorial.GAMEPLAY_2 || t == eTutorial.GAMEPLAY_3)
                TutorialManager.Instance.StartMenuTutorial(t - 1);
            else if (t == eTutorial.LOOT_1 || t == eTutorial.STORY_1 || t == eTutorial.STORY_2 || t == eTutorial.UPGRADE_1)
                TutorialManager.Instance.StartMenuTutorial(t);
            // Only the first unfinished tutorial is considered; if it is neither kind, nothing
            // starts.
            return;
        }
    }

    void OnLevelUpPopupClosed(string tag, PopupButtonClick button, object obj)
    {
        ((PopUpBase)obj).ClosePopup(true);
        // Checking again after each popup closes shows the next popup, or the next tutorial once
        // none are left.
        GetMenuTutorialActive();
    }

    public PanelGameInput GetGameInput() { return panelGameInput; }
    /// <summary>
    /// These getters read their panels directly and expect them to be assigned.
    /// </summary>
    public eStoryState GetStorySubState() { return panelStory.State; }
    public eEventsState GetEventSubState() { return panelEvents.State; }
    public eLootState GetLootSubState() { return panelLoot.State; }
    public eLootGachaState GetLootGachaSubState() { return panelLoot.StateGacha; }
    public eSettingsState GetSettingSubState() { return panelSettings.State; }
    public eSquadInfoState GetSquadInfoState() { return panelSquad.State; }

    public void ShowSquad(CharacterDetails character)
    {
        // The current screen is handed over before the transition changes StateMenu, so the panel
        // learns which screen opened it.
        panelSquad.SetSquad(StateMenu, character);
        OnMenuUITransitionEvent(MenuState.SQUAD);
    }

    public void ShowItems(int index, List<CharacterDetails> characters, eItemsState state)
    {
        panelItems.SetItems(StateMenu, index, characters, state);
        OnMenuUITransitionEvent(MenuState.ITEMS);
    }

    public void ShowEnergy(eEnergyMode mode)
    {
        panelEnergy.SetItems(StateMenu, mode);
        OnMenuUITransitionEvent(MenuState.ENERGY);
    }

    public void ShowEpisodeSelect(eGameMode m, SeasonData data, int storyIndex, int seasonIndex, PanelMenuEpisodeSelect.EpisodeCallback callback)
    {
        // Each sub-panel is enabled first and then filled with its mode, data and callback.
        panelEpisodeSelect.Enable(false);
        panelEpisodeSelect.EnableEpisodeSelect(m, data, storyIndex, seasonIndex, callback);
    }

    public void ShowDifficultySelect(eGameMode m, EpisodeData data, int episodeIndex, PanelMenuEpisodeSelect.DifficultyCallback callback)
    {
        panelEpisodeSelect.Enable(false);
        panelEpisodeSelect.EnableDifficultySelect(m, data, episodeIndex, callback);
    }

    public void HideEpisodeSelect()
    {
        if (panelEpisodeSelect.Active) panelEpisodeSelect.Disable(false);
    }

    public void ShowBattleGroupSelect(eGameMode m, EventData eventData, BattleGroupEpisodeData data, PanelMenuEpisodeSelect.DifficultyCallback callback)
    {
        panelBattleGroupSelect.Enable(false);
        panelBattleGroupSelect.ShowBattleGroupSelect(m, eventData, data, callback);
    }

    public void HideBattleGroupSelect()
    {
        if (panelBattleGroupSelect.Active) panelBattleGroupSelect.Disable(false);
    }

    public void ShowNodeSelect(eGameMode m, EpisodeData data, int seasonIdx, int epIndex, eDifficulty diff, int nIndex, bool progress, PanelMenuNodeSelect.NodeCallback callback)
    {
        panelNodeSelect.Enable(false);
        panelNodeSelect.EnableNodeSelect(m, data, seasonIdx, epIndex, diff, nIndex, progress, callback);
        // Chat status is computed after the node select panel is active, because UpdateChatStatus
        // requires that.
        UpdateChatStatus();
    }

    public void HideNodeSelect()
    {
        if (panelNodeSelect.Active) panelNodeSelect.Disable(false);
        // Closing node select always turns chat off.
        _nodeSelectChat = false;
    }

    public void ShowSquadSelect(eGameMode mode, eDifficulty diff, List<CharacterDetails> team, EpisodeNode nodeData, int fightIndex, PanelMenuSquadSelect.SquadSelectCallback callback)
    {
        panelSquadSelect.Enable(false);
        panelSquadSelect.EnableSquadSelect(mode, diff, team, nodeData, fightIndex, callback);
    }

    public void HideSquadSelect()
    {
        if (panelSquadSelect.Active) panelSquadSelect.Disable(false);
    }

    public void ShowSquadSelectTeam(eGameMode mode, EpisodeData data, eDifficulty diff, int slots, NorneRex.dm cost, ModeData mData,
        PanelMenuSquadSelectTeam.TeamSelectCallback callback, PanelMenuSquadSelectTeam.TeamPreviewCallback callbackPreview,
        PanelMenuSquadSelectTeam.ListToggleCallback callbackList = null)
    {
        panelSquadSelectTeam.Enable(false);
        // Team select and defense select share one panel and differ only in how it is filled.
        panelSquadSelectTeam.EnableTeamSelect(mode, data, diff, slots, cost, mData, callback, callbackPreview, callbackList);
    }

    public void ShowSquadSelectDefense(eGameMode mode, List<CharacterDetails> defense, int index,
        PanelMenuSquadSelectTeam.DefenseSelectCallback callback, PanelMenuSquadSelectTeam.ListToggleCallback callbackList)
    {
        panelSquadSelectTeam.Enable(false);
        panelSquadSelectTeam.EnableDefenseSelect(mode, defense, index, callback, callbackList);
    }

    public void HideSquadSelectTeam()
    {
        if (panelSquadSelectTeam.Active) panelSquadSelectTeam.Disable(false);
    }

    public void ShowNarration(List<NarrationDataDisplay> data, PanelMenuNarration.NarrationCallback callback)
    {
        panelNarration.Enable(false);
        panelNarration.EnableNarration(data, callback);
    }
}
