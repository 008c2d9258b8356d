/*
 * Builds and drives a bottom navigation bar of eight tab buttons, one per NavigationState from
 * HOME to STORE, created from a prefab when the panel initializes. The bar is split into widthNav
 * slots, and the selected tab takes two slots, so every tab change re-lays out all buttons through
 * ShiftNavigationObjects. Buttons report clicks through the static OnAttemptNavigationEvent, and
 * other screens request badge updates through OnRefreshNavigationEvent. The static _state is
 * shared by all instances and readable through State. Handlers are subscribed in InitializePanel
 * and must be removed in DestroyPanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

public class PanelMenuNavigation : PanelBase {
    public enum NavigationState { HOME, SQUAD, STORY, VERSUS, EVENTS, ALLIANCE, LOOT, STORE, SOCIAL }
    /// <summary>
    /// Raised by each PanelMenuNavigationObject's button and handled by OnAttemptNavigation, which
    /// ignores the request if that tab is already current or a transition is running.
    /// </summary>
    public static System.Action<NavigationState> OnAttemptNavigationEvent;
    /// <summary>
    /// Lets other code refresh one tab's badge without recounting every badge.
    /// </summary>
    public static System.Action<NavigationState> OnRefreshNavigationEvent;

    public UISprite spriteBkg;
    public GameObject objNav;

    /// <summary>
    /// Stays false until the first layout, so the first enable snaps the buttons into place instead
    /// of animating them.
    /// </summary>
    bool navInit;
    int widthTotal;
    int widthNav;
    List<PanelMenuNavigationObject> navObjects;

    NavigationState stateLogin;
    /// <summary>
    /// Static, so every instance and every caller of State sees the last tab that was laid out or
    /// navigated to.
    /// </summary>
    static NavigationState _state;

    public static NavigationState State {
        get { return _state; }
    }

    public override void InitializePanel()
    {
        // Only HOME through STORE get buttons, so the button list is indexed by the enum value for
        // those eight states.
        int numNav = 8;
        widthTotal = (int)UIManager.RelativeSize.x;
        // Adds 30 so the background overlaps the screen edges.
        spriteBkg.width = widthTotal +30;
        if (UIManager.ResolutionX)
        {
            objNav.transform.localPosition = new Vector3(0f, 48f);
            widthTotal += 20;
        }

        // One extra slot is reserved because the selected tab is drawn at double width; for
        // example, a widthTotal of 1080 gives ceil(1080/9) = 120 per slot.
        widthNav = Mathf.CeilToInt((float)widthTotal / (float)(numNav+1));
        InitNavigationObjects(numNav);

        // Each += here needs a matching -= in DestroyPanel, or a destroyed panel would keep
        // receiving the static events.
        OnAttemptNavigationEvent += OnAttemptNavigation;
        OnRefreshNavigationEvent += OnRefreshNavigation;
        PanelMenuPlayer.OnStoreBadgeEvent += OnStoreBadge;
        BriviTec.BriviTecMultiplayer.OnUpdateExistingLeaguesSuccessEvent += OnUpdateExistingLeaguesSuccessEvent;
        PanelMenuAlliance.OnEnterAlliances += OnEnterAlliances;
    }

    public override void DestroyPanel()
    {
        OnAttemptNavigationEvent -= OnAttemptNavigation;
        OnRefreshNavigationEvent -= OnRefreshNavigation;
        PanelMenuPlayer.OnStoreBadgeEvent -= OnStoreBadge;
        BriviTec.BriviTecMultiplayer.OnUpdateExistingLeaguesSuccessEvent -= OnUpdateExistingLeaguesSuccessEvent;
        PanelMenuAlliance.OnEnterAlliances -= OnEnterAlliances;
    }

    public override void PrepareEnablePanel(bool instant)
    {
        // On the first enable, or when asked for no animation, the layout is applied at once;
        // otherwise it waits a frame and animates.
        if (instant || !navInit)
        {
            ShiftNavigationObjects(GetNavigationState(UIManager.StateMenu), true);
        }
        else
        {
            // Stopping by name first keeps only one pending DelayedEnable, even if the panel is
            // enabled again within a frame.
            StopCoroutine("DelayedEnable");
            StartCoroutine("DelayedEnable");
        }

        // Badges are refreshed straight away, even while the layout is still waiting for
        // DelayedEnable.
        RefreshNavigationObjects();
    }

    IEnumerator DelayedEnable()
    {
        yield return new WaitForEndOfFrame();
        ShiftNavigationObjects(GetNavigationState(UIManager.StateMenu), false);
    }

    public GameObject GetNavigationObject(NavigationState state)
    {
        return navObjects[(int)state].gameObject;
    }

    void InitNavigationObjects(int max)
    {
        GameObject prefab = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuNavigationObject", typeof(GameObject)) as GameObject;
        PanelMenuNavigationObject nav = null;

        // Centres button i in slot i; with widthTotal 1080 and widthNav 120, x = -540 + 60 = -480
        // for i = 0, then steps of 120. The y value sits 62 units above the bottom edge.
        Vector3 startPos = new Vector3(-widthTotal / 2  + widthNav / 2, -UIManager.RelativeSize.y/2f + 62f);
        Vector3 shiftPos = new Vector3(widthNav, 0f);
        navObjects = new List<PanelMenuNavigationObject>();
        for (int i = 0; i < max; i++) {
            nav = NGUITools.AddChild(objNav, prefab).GetComponent<PanelMenuNavigationObject>();
            nav.name = "Nav_" + i;
            nav.transform.localPosition = startPos + shiftPos * i;
            // The cast relies on buttons being created in enum order, so index i always holds
            // state i.
            nav.InitializeNav((NavigationState)i, widthNav);
            navObjects.Add(nav);
        }
    }

    const float TIME_SHIFT = 0.175f;
    const float TIME_SHIFT_COLOR = 0.25f;
    /// <summary>
    /// Unselected buttons before the selection keep slot i, and those after it move to slot i+1.
    /// The selected button is centred across slots i and i+1. With widthNav 120 and selState 2,
    /// button 1 sits at -360, button 2 at -480 + 240 + 60 = -180, and button 3 at 0. A z of -1 is
    /// used for every button.
    /// </summary>
    void ShiftNavigationObjects(NavigationState newState, bool instant = false)
    {
        int selState = (int)newState;
        Vector3 startPos = new Vector3(-widthTotal / 2 + widthNav / 2, -UIManager.RelativeSize.y / 2f + 62f);
        for (int i = 0; i < navObjects.Count; i++) {
            if (i == selState) {
                navObjects[i].ShiftNav(startPos + new Vector3(widthNav * i + widthNav/2, 0f, -1f), instant ? 0f : TIME_SHIFT, true);
            }
            else {
                navObjects[i].ShiftNav(startPos + new Vector3(widthNav * ((i < selState) ? i : (i + 1)),0f, -1f), instant ? 0f : TIME_SHIFT, false);
            }
        }

        _state = newState;

        if (!navInit)
            navInit = true;
    }

    void RefreshNavigationObjects()
    {
        RefreshNavigationSquad();
        RefreshNavigationStory();
        RefreshNavigationVersus();
        RefreshNavigationEvents();
        RefreshNavigationLoot();
        RefreshNavigationAlliance();
    }

    void RefreshNavigationSquad()
    {
        int numChars = GameManager.Instance.MyPlayerData.NewOwnedCharacters.Count;
        navObjects[(int)NavigationState.SQUAD].SetBadge(numChars);
    }

    void RefreshNavigationStory()
    {

    }

    void RefreshNavigationVersus()
    {
        // Below the unlock level the badge is left as it was, which is 0 from InitializeNav.
        if (GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameManager.Instance.m_gameVariables.VersusUnlockLevel)
        {
            List<EventData> pvpEvents = GameManager.Instance.EventManager.GetNonPlayedEvents(eGameMode.PVP_EVENT, 60d);
            int alreadySelected = 0;
            if (pvpEvents != null)
            {
                foreach (EventData ev in pvpEvents)
                {
                    if (ev.bIsSelected) alreadySelected++;
                }
            }

            int navCount = 0;
            navCount += GameManager.Instance.ProgressionData.PvPProgressionData.m_TagModeUnPlayed;
            // The badge is tag-mode matches not yet played plus PvP events not yet played, minus
            // those already selected.
            navCount += (pvpEvents ?.Count) ?? 0;
            navCount -= alreadySelected;
            
            navObjects[(int)NavigationState.VERSUS].SetBadge(navCount);
        }
    }

    void RefreshNavigationEvents()
    {
        if (GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameManager.Instance.m_gameVariables.PvEEventUnlockLevel)
        {
            List<EventData> pveEvents = GameManager.Instance.EventManager.GetNonPlayedEvents(eGameMode.PVE_EVENT, 60d);
            int navCount = 0;
            int completedEvents = 0;
            if (pveEvents != null)
            {
                foreach (EventData ev in pveEvents)
                {
                    // An event counts as done when its first episode is COMPLETED; events without
                    // PvE mode data are still counted.
                    if (ev.PvEModeData != null && ev.PvEModeData.EpisodeData[0].Status == eStatus.COMPLETED)
                        completedEvents++;
                }
                navCount += pveEvents.Count;
            }
            navObjects[(int)NavigationState.EVENTS].SetBadge(navCount - completedEvents);
        }
    }

    void RefreshNavigationLoot()
    {
        int numGacha = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAllGachaClaimStateQuantity(eGachaTabType.ALL);
        // Negative counts are skipped, so the badge keeps its previous value.
        if (numGacha >= 0)
            navObjects[(int)NavigationState.LOOT].SetBadge(numGacha);
    }

    void RefreshNavigationAlliance()
    {

    }

    /// <summary>
    /// The league data and tag are not used; the callback only recounts the events badge.
    /// </summary>
    void OnUpdateExistingLeaguesSuccessEvent(Dictionary < string, string> existingLeagues, string tag)
    {
        RefreshNavigationEvents();
    }

    void OnEnterAlliances()
    {
        RefreshNavigationAlliance();
    }

    #region Statics

    /// <summary>
    /// SOCIAL has no case here and falls through to "Error".
    /// </summary>
    public static string GetNavigationText(NavigationState s)
    {
        switch (s) {
            case NavigationState.HOME: return ScriptLocalization.Get(StringIdentifier.LOC_homeLocalizationKey);
            case NavigationState.SQUAD: return ScriptLocalization.Get(StringIdentifier.LOC_squadLocalizationKey);
            case NavigationState.STORY: return ScriptLocalization.Get(StringIdentifier.LOC_storyLocalizationKey);
            case NavigationState.EVENTS: return ScriptLocalization.Get(StringIdentifier.LOC_eventsLocalizationKey);
            case NavigationState.ALLIANCE: return ScriptLocalization.Get(StringIdentifier.LOC_allianceLocalizationKey);
            case NavigationState.VERSUS: return ScriptLocalization.Get(StringIdentifier.LOC_versusLocalizationKey);
            case NavigationState.LOOT: return ScriptLocalization.Get(StringIdentifier.LOC_lootLocalizationKey);
            case NavigationState.STORE: return ScriptLocalization.Get("k_NAV_STORE");
        }
        return "Error";
    }

    public static string GetNavigationSprite(NavigationState s)
    {
        switch (s)
        {
            case NavigationState.HOME: return "NavHome";
            case NavigationState.SQUAD: return "NavSquad";
            case NavigationState.STORY: return "NavStory";
            case NavigationState.EVENTS: return "NavEvents";
            case NavigationState.ALLIANCE: return "NavAlliance";
            case NavigationState.VERSUS: return "NavVersus";
            case NavigationState.LOOT: return "NavLoot";
            case NavigationState.STORE: return "NavStore";
        }
        return "NavHome";
    }

    public static UIManager.MenuState GetNavigationState(NavigationState s)
    {
        switch (s)
        {
            case NavigationState.HOME: return UIManager.MenuState.HOME;
            case NavigationState.SQUAD: return UIManager.MenuState.SQUAD;
            case NavigationState.STORY: return UIManager.MenuState.STORY;
            case NavigationState.EVENTS: return UIManager.MenuState.EVENTS;
            case NavigationState.ALLIANCE: return UIManager.MenuState.ALLIANCE;
            case NavigationState.VERSUS: return UIManager.MenuState.VERSUS;
            case NavigationState.LOOT: return UIManager.MenuState.LOOT;
            case NavigationState.STORE: return UIManager.MenuState.STORE;
        }
        return UIManager.MenuState.HOME;
    }

    /// <summary>
    /// STORE, SETTINGS and SOCIAL have no tab of their own in this mapping, so they highlight the
    /// tab of the previous menu. They fall back to HOME when the previous menu is the same overlay.
    /// For example, opening SETTINGS from SQUAD keeps SQUAD selected.
    /// </summary>
    public static NavigationState GetNavigationState(UIManager.MenuState s)
    {
        switch (s)
        {
            case UIManager.MenuState.HOME: return NavigationState.HOME;
            case UIManager.MenuState.SQUAD: return NavigationState.SQUAD;
            case UIManager.MenuState.STORY: return NavigationState.STORY;
            case UIManager.MenuState.EVENTS: return NavigationState.EVENTS;
            case UIManager.MenuState.ALLIANCE: return NavigationState.ALLIANCE;
            case UIManager.MenuState.VERSUS: return NavigationState.VERSUS;
            case UIManager.MenuState.LOOT: return NavigationState.LOOT;
            case UIManager.MenuState.STORE: return (UIManager.StateMenuPrev != UIManager.MenuState.STORE) ? GetNavigationState(UIManager.StateMenuPrev) : NavigationState.HOME;
            case UIManager.MenuState.SETTINGS: return (UIManager.StateMenuPrev != UIManager.MenuState.SETTINGS) ? GetNavigationState(UIManager.StateMenuPrev) : NavigationState.HOME;
            case UIManager.MenuState.SOCIAL: return (UIManager.StateMenuPrev != UIManager.MenuState.SOCIAL) ? GetNavigationState(UIManager.StateMenuPrev) : NavigationState.HOME;
        }
        return NavigationState.HOME;
    }

    #endregion

    #region Nav Hooks

    void OnAttemptNavigation(NavigationState newState)
    {
        // InTransition comes from PanelBase and blocks clicks while a menu transition is still
        // running.
        if (_state == newState || InTransition) return;
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Toggle", false);

        // The store section is chosen before the UI transition, so the store opens on its default
        // items section.
        if (newState == NavigationState.STORE) {
            PanelMenuStore.OnStoreSubNavigationEvent(GameManager.Instance.MyStoreDataManager.GetStoreSectionDefault(eStoreDisplay.ITEMS), eStoreDisplay.ITEMS, true);
        }

        // The bar is re-laid out before OnMenuUITransitionEvent starts the menu change, so the
        // button animation and the menu transition begin together.
        ShiftNavigationObjects(newState, instant: false);
        UIManager.OnMenuUITransitionEvent(GetNavigationState(newState));

        //RG Analytics
        RGA.OnPersistantMenu(newState.ToString());
        RGA.screenName = newState.ToString();

        _state = newState;
    }

    /// <summary>
    /// HOME, STORY, STORE and SOCIAL have no case here, so a refresh request for them does nothing.
    /// </summary>
    void OnRefreshNavigation(NavigationState newState)
    {
        switch (newState)
        {
            case NavigationState.SQUAD:
                RefreshNavigationSquad();
                break;

            case NavigationState.EVENTS:
                RefreshNavigationEvents();
                break;

            case NavigationState.VERSUS:
                RefreshNavigationVersus();
                break;

            case NavigationState.LOOT:
                RefreshNavigationLoot();
                break;

            case NavigationState.ALLIANCE:
                RefreshNavigationAlliance();
                break;
        }
    }

    void OnStoreBadge()
    {
        // The store badge is updated only when PanelMenuPlayer raises its store badge event, not
        // during RefreshNavigationObjects.
        navObjects[(int)NavigationState.STORE].SetBadge(PanelMenuStore.GetNavBadge(eStoreDisplay.ITEMS));
    }

    /// <summary>
    /// Calls Enable or Disable only when the requested visibility differs from Active, so repeated
    /// calls do not restart the panel's transitions.
    /// </summary>
    void OnToggleNavigation(bool toggle, bool instant)
    {
        if (toggle) {
            if (!Active)
                Enable(instant);
        }
        else {
            if (Active)
                Disable(instant);
        }
    }

    #endregion
}
