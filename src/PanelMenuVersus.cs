/*
 * Drives the player-versus-player menu as a state machine over the mode tiles, the rival base, the
 * match preview, the progress tally and the node, team, defense and squad pickers.
 * AttemptChangeState shows and hides these screens, and PrepareEnablePanel shows the saved one
 * again when the panel returns. Picking a mode or event fills the static mode fields, the search
 * cost and the episode; a search then debits that cost, builds a matchmaking rule and sends it
 * tagged with the mode name. Matchmaking, save-data and profile callbacks build the opponent from
 * the opponent's saved summary or from generated bot characters scaled to the player's ratings,
 * then move to the match screen. Leaderboard fetches, season selection, rival-episode tallies and
 * a sponsored score upload share the same fields, so most handlers assume a mode was selected
 * first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriviTec;
using Json = MiniJSON.Json;
using NorneRex;
using ZalreLia;

/// <summary>
/// Relies on PanelBase for Active, InTransition, delayOff and the enable and disable lifecycle that
/// the overrides below fill in.
/// </summary>
public class PanelMenuVersus : PanelBase
{
    /// <summary>
    /// Height of the mode scroll clip and of its drag collider. WIDTH_MODE and WIDTH_EVENT are the
    /// horizontal steps that each mode tile or event tile adds to the strip in LoadEvents.
    /// </summary>
    private const float HEIGHT_MODE = 768f;
    private const float WIDTH_MODE = 472f;
    /// <summary>
    /// Event tiles are placed a quarter of this width (236) past the start of their slot, and the
    /// same quarter, scaled, offsets the whole strip.
    /// </summary>
    private const float WIDTH_EVENT = 944f;

    public const string key_summaryData = "pvpSquadData";

    /// <summary>
    /// Static hooks that child widgets invoke. InitializePanel adds this instance's handlers and
    /// DestroyPanel removes them, so a destroyed panel is not called through them.
    /// </summary>
    public static Action OnVersusBackEvent;
    public static Action OnVersusProgressEvent;
    public static Action OnVersusProgressResetEvent;
    public static Action<eVersusSearch, string> OnVersusSearchEvent;
    public static Action<eVersusMode> OnVersusModeSelectEvent;
    public static Action<EventData> OnVersusEventSelectEvent;
    public static Action<EventData> OnVersusEventRewardsEvent;
    public static Action<EventData> OnVersusEventLeaderboardEvent;
    public static Action<bool> OnVersusEventRefreshEvent;
    public static Action<int> OnRivalsDefenseSelectEvent;
    public static Action<int> OnRivalsDefenseSynergyEvent;
    public static Action<string> OnRivalsRevengeSelectEvent;

    [Header("Base")]
    public GameObject objStats;
    public UIGrid gridStats;
    public PanelMenuVersusStatObject[] statObjects;
    public PanelMenuNodeSelectShardObject statShards;
    public PanelMenuVersusSeasonObject objSeason;

    [Header("Modes")]
    public PanelBase panelModes;
    public GameObject widgetModesScroll;
    public UIPanel panelModesScroll;
    public GameObject objModes;
    public UIWidget widgetModesDrag;

    [Header("States")]
    public PanelMenuVersusRivals panelRivals;
    public PanelMenuVersusMatch panelMatch;
    public PanelMenuVersusProgress panelProgress;

    [Header("VFX")]
    public ParticleSpawnner vfxComplete;

    /// <summary>
    /// Kind of search last requested; OnFindMatchDebit reads it to choose between the fetch and
    /// search connecting messages.
    /// </summary>
    private eVersusSearch searchType;
    private string searchName = null;

    /// <summary>
    /// Minimum gap in unscaled seconds between two searches or revenge requests, checked through
    /// CanSearch.
    /// </summary>
    private const float TIME_SEARCH = 0.5f;

    private bool statsInit = false;
    /// <summary>
    /// Tile count of the last layout. It starts at -1 so that the first LoadEvents always resets
    /// the scroll view.
    /// </summary>
    private int _modeCount = -1;
    /// <summary>
    /// Current screen. AttemptChangeState changes it after hiding the old screen, and
    /// PrepareDisablePanel keeps it so the same screen can return.
    /// </summary>
    private eVersusState _state = eVersusState.NONE;

    /// <summary>
    /// Static, so the chosen mode is shared across instances and stays set even if this panel is
    /// destroyed and rebuilt.
    /// </summary>
    private static eVersusMode _mode = eVersusMode.NONE;

    /// <summary>
    /// True once at least 0.5 s of real time has passed since searchTime. With the starting value
    /// of -1 the difference is at least 1, so the first check always passes.
    /// </summary>
    public bool CanSearch { get { return Time.realtimeSinceStartup - searchTime >= TIME_SEARCH; } }

    /// <summary>
    /// Search cost of the selected mode, rebuilt by SelectMode or SelectEvent. Rivals team select
    /// passes NorneRex.dm.hup instead of this value.
    /// </summary>
    private NorneRex.dm _modeMatchCost;
    /// <summary>
    /// Display data for the opponent. LoadOpponent, OnMatchMakingSuccess and OnGetProfileSuccess
    /// write into it, and panelMatch reads it.
    /// </summary>
    private Opponent _modeOpponent;
    /// <summary>
    /// Event rules for tag events, handed to team select; null for single and rivals.
    /// </summary>
    private ModeData _modeData = null;
    private EventData _modeEvent = null;

    /// <summary>
    /// Squad slot count of the mode: 1 for single, 5 for rivals and the event's tag player count
    /// for tag.
    /// </summary>
    private static int _modeSlots = 0;
    /// <summary>
    /// Cleared to zero when a progress tally completes.
    /// </summary>
    private static int _modeShards = 0;
    private static int _modePoints = 0;

    /// <summary>
    /// Episode node and fight in use, -1 until a mode is selected. defenseIndex holds the defense
    /// slot being edited and goes back to -1 after a pick.
    /// </summary>
    private int nodeIndex = -1;
    private int fightIndex = -1;
    private int defenseIndex = -1;
    private float searchTime = -1f;
    /// <summary>
    /// Episode used by the node, team and squad screens. It is loaded from resources for single,
    /// taken from rival data for rivals and taken from the event for tag.
    /// </summary>
    private EpisodeData episodeData;

    /// <summary>
    /// Here stateTransition is only read by OnVersusBack. stateProgress is true from
    /// OnVersusProgressBegin until OnVersusProgressComplete, and while it is set, back, mode and
    /// event input are refused.
    /// </summary>
    private bool stateTransition;
    private bool stateProgress;
    private bool stateProgressRewards;
    /// <summary>
    /// Set for half a second by DelayedTutorial so that defense taps are ignored.
    /// </summary>
    private bool stateTutorial;

    /// <summary>
    /// Rival session list, filled from the current player's sessions when match logs arrive or a
    /// revenge is chosen. A non-null list allows OnVersusProgressReset to remove the current
    /// session.
    /// </summary>
    private List<RG_Session> searchSessions;

    /// <summary>
    /// Becomes true once a season leaderboard reply has been applied. Until then LoadSeason builds
    /// the screen through a leaderboard fetch.
    /// </summary>
    private bool seasonInit;
    /// <summary>
    /// Request parameters that LoadLeaderboard saves for the asynchronous callback; a newer request
    /// overwrites them.
    /// </summary>
    private bool leaderboardRewards;
    private bool leaderboardSeasonInit;
    private EventData leaderboardEvent;

    /// <summary>
    /// Static flags that outlast the panel while a fight runs. ModeProgress marks a result waiting
    /// to be tallied, and ModeProgressIndex is the rival node that result belongs to.
    /// </summary>
    private static bool _modeProgress;
    private static int _modeProgressIndex;

    /// <summary>
    /// Edge decoration created only on ResolutionX screens; every use of it sits behind the same
    /// check.
    /// </summary>
    private PanelMenuEdgeObject edgeObject;
    /// <summary>
    /// Tile pools that LoadEvents reuses. Tiles left over are disabled, not destroyed.
    /// </summary>
    private List<PanelMenuVersusModeObject> modeObjects;
    private List<PanelMenuVersusEventObject> eventObjects;

    #region Properties

    /// <summary>
    /// Read-only views for child panels. The opponent and cost are valid only after a mode has been
    /// selected.
    /// </summary>
    public Opponent ModeOpponent { get { return _modeOpponent; } }
    public EventData ModeEvent { get { return _modeEvent; } }
    public NorneRex.dm ModeMatchCost { get { return _modeMatchCost; } }

    /// <summary>
    /// Assigning State changes screens instantly while the panel is not Active and with transitions
    /// otherwise. Reading it gives the stored screen.
    /// </summary>
    public eVersusState State
    {
        set
        {
            // Goes through the full hide-then-show path, so setting the current state again
            // re-shows that screen.
            AttemptChangeState(value, !Active);
        }
        get { return _state; }
    }

    public static eVersusMode Mode { get { return _mode; } }
    /// <summary>
    /// Public static setters let code outside this class mark a pending result before the panel is
    /// shown again.
    /// </summary>
    public static bool ModeProgress { get { return _modeProgress; } set { _modeProgress = value; } }
    public static int ModeProgressIndex { get { return _modeProgressIndex; } set { _modeProgressIndex = value; } }
    public static int ModePoints { get { return _modePoints; } set { _modePoints = value; } }
    public static int ModeShards { get { return _modeShards; } set { _modeShards = value; } }
    public static int ModeSlots { get { return _modeSlots; } }

    #endregion

    /// <summary>
    /// Runs once when the panel is built. It scales and hides the stat bar, initializes the child
    /// panels and the tile pools, and subscribes this instance to UI and network events.
    /// </summary>
    public override void InitializePanel()
    {
        // Init
        // Stats
        gridStats.transform.localScale = Vector3.one * (UIManager.LowWidth ? 0.8f : 1f);

        // Shards
        statShards.InitShards();

        // Base
        TweenPosition.Begin(objStats, 0f, new Vector3(0f, 512f));

        // Season

        objSeason.Initialize(true);

        // Mode
        panelModes.Initialize(true);

        // Rivals
        panelRivals.Initialize(true);

        // Match
        panelMatch.Initialize(true);

        // Progress
        panelProgress.Initialize(true);

        // Events
        InitializeEvents();

        // Handlers are added to static delegates, so each must be removed in DestroyPanel with the
        // same method group.
        OnVersusBackEvent += OnVersusBack;
        OnVersusProgressEvent += OnVersusProgress;
        OnVersusProgressResetEvent += OnVersusProgressReset;
        OnVersusSearchEvent += OnVersusSearch;
        OnVersusModeSelectEvent += OnVersusModeSelect;
        OnVersusEventSelectEvent += OnVersusEventSelect;
        OnVersusEventRewardsEvent += OnVersusEventRewards;
        OnVersusEventLeaderboardEvent += OnVersusEventLeaderboard;
        OnVersusEventRefreshEvent += OnVersusEventRefresh;
        OnRivalsDefenseSelectEvent += OnRivalsDefenseSelect;
        OnRivalsDefenseSynergyEvent += OnRivalsDefenseSynergy;
        OnRivalsRevengeSelectEvent += OnRivalsRevengeSelect;

        // The handlers filter by tag or by state, because these events fire for every request of
        // their kind, including those made outside this panel.
        AsyncMessageManager.MatchMakingSuccessEvent += OnMatchMakingSuccess;
        AsyncMessageManager.MatchMakingFailureEvent += OnMatchMakingFailure;
        AsyncMessageManager.GetUserSaveDataSuccessEvent += OnGettingUserData;
        AsyncMessageManager.GetUserSaveDataFailureEvent += OnGettingUserDataFailure;
        AsyncMessageManager.SendsessionSuccessEvent += OnSendSessionSuccess;
        AsyncMessageManager.SendsessionFailureEvent += OnSendSessionFailure;
        AsyncMessageManager.GetMatchLogsSuccessEvent += OnGetMatchLogSuccess;
        AsyncMessageManager.UpdateUserSaveDataSuccessEvent += OnUpdateUserSaveDataSucccess;
        AsyncMessageManager.UpdateUserSaveDataFailureEvent += OnUpdateUserSaveDataFailure;
        BriviTecMultiplayer.OnNetworkFailureEvent += OnNetworkFailureEvent;
        BriviTecMultiplayer.OnServerErrorEvent += OnServerErrorEvent;
        BriviTecMultiplayer.OnUpdateProfileScoresSuccessEvent += OnUpdateProfileScoresSuccessEvent;
        BriviTecMultiplayer.OnGetProfileSuccessEvent += OnGetProfileSuccess;
        BriviTecMultiplayer.OnGetProfileFailureEvent += OnGetProfileFailure;
        BriviTecMultiplayer.OnGetSessionsSuccessEvent += OnGetSessionsSuccessEvent;

        //to refresh coins if server data updates
        if (GameManager.Instance.ProgressionData.PvPRivalData.SquadIncomeObj.State == eCoinGenerationStates.Active &&
            BriviTecMultiplayer.Instance != null)
        {
            GameManager.Instance.ProgressionData.PvPRivalData.SquadIncomeObj.Synchronize();
        }
    }

    /// <summary>
    /// Removes the subscriptions that InitializePanel added. A handler left on a static event keeps
    /// this instance reachable after it is destroyed.
    /// </summary>
    public override void DestroyPanel()
    {
        OnVersusBackEvent -= OnVersusBack;
        OnVersusProgressEvent -= OnVersusProgress;
        OnVersusProgressResetEvent -= OnVersusProgressReset;
        OnVersusSearchEvent -= OnVersusSearch;
        OnVersusModeSelectEvent -= OnVersusModeSelect;
        OnVersusEventSelectEvent -= OnVersusEventSelect;
        OnVersusEventRewardsEvent -= OnVersusEventRewards;
        OnVersusEventLeaderboardEvent -= OnVersusEventLeaderboard;
        OnVersusEventRefreshEvent -= OnVersusEventRefresh;
        OnRivalsDefenseSelectEvent -= OnRivalsDefenseSelect;
        OnRivalsDefenseSynergyEvent -= OnRivalsDefenseSynergy;
        OnRivalsRevengeSelectEvent -= OnRivalsRevengeSelect;

        AsyncMessageManager.MatchMakingSuccessEvent -= OnMatchMakingSuccess;
        AsyncMessageManager.MatchMakingFailureEvent -= OnMatchMakingFailure;
        AsyncMessageManager.GetUserSaveDataSuccessEvent -= OnGettingUserData;
        AsyncMessageManager.GetUserSaveDataFailureEvent -= OnGettingUserDataFailure;
        AsyncMessageManager.SendsessionSuccessEvent -= OnSendSessionSuccess;
        AsyncMessageManager.SendsessionFailureEvent -= OnSendSessionFailure;
        AsyncMessageManager.GetMatchLogsSuccessEvent -= OnGetMatchLogSuccess;
        AsyncMessageManager.UpdateUserSaveDataSuccessEvent -= OnUpdateUserSaveDataSucccess;
        AsyncMessageManager.UpdateUserSaveDataFailureEvent -= OnUpdateUserSaveDataFailure;
        BriviTecMultiplayer.OnNetworkFailureEvent -= OnNetworkFailureEvent;
        BriviTecMultiplayer.OnServerErrorEvent -= OnServerErrorEvent;
        BriviTecMultiplayer.OnUpdateProfileScoresSuccessEvent -= OnUpdateProfileScoresSuccessEvent;
        BriviTecMultiplayer.OnGetSessionsSuccessEvent -= OnGetSessionsSuccessEvent;
    }

    /// <summary>
    /// Called each time the panel opens. Players who are locked out or are guests see a lock screen
    /// or a login screen. Otherwise a pending result or a found opponent resumes on the progress
    /// panel or on node select, and any other case shows the saved screen again. It ends by
    /// refreshing the stats and possibly showing an upgrade offer.
    /// </summary>
    public override void PrepareEnablePanel(bool instant)
    {
        GameManager gameManagerdata = GameManager.Instance;

        // Versus requires an XP level at or above VersusUnlockLevel and a non-guest account.
        bool xpunlock = GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameManager.Instance.m_gameVariables.VersusUnlockLevel;
        bool IsNotGuest = AsyncGameManager.GetInstance != null && AsyncGameManager.GetInstance.IsNoTGuest;

        // Prepare new context
        UIManager.Instance.ToggleCamera(MenuManager.CameraState.FIGHT);
        MenuManager.Instance.cameraComponent[2].enabled = false;
        // The game mode is set before any branch so that later screens read it. Any mode other
        // than rivals counts as event mode.
        GameManager.Instance.CurrentMode = _mode == eVersusMode.RIVALS ? eGameMode.PVP_RIVAL : eGameMode.PVP_EVENT;

        if (xpunlock && IsNotGuest)
        {
            // States
            if (UIManager.StateMenu == MenuManager.MENU_UI_STATES.MENU_PVP)
            {
                // Progress
                if (_modeProgress)
                {
                    // Restores slots, cost and episode for the stored mode without changing
                    // screens, because transition is false.
                    SelectMode(_mode, false);

                    // Rivals
                    if (_mode == eVersusMode.RIVALS)
                    {
                        // A rival result is resumed only when a node index is known. With
                        // nodeIndex at -1 the code falls through to the switch on the saved state.
                        if (nodeIndex >= 0)
                        {
                            // Blocks input until OnVersusProgressComplete clears the blocker.
                            OnVersusProgressBegin();
                            panelProgress.SetProgress(true, _modeEvent);
                            AttemptChangeState(eVersusState.SELECT_NODE, instant);
                            return;
                        }
                    }
                    // Other Modes
                    else
                    {
                        OnVersusProgressBegin();
                        panelProgress.SetProgress(true, _modeEvent);
                        // Single and tag resume on the progress panel, and true tells it that a
                        // result is pending.
                        AttemptChangeState(eVersusState.PROGRESS, instant);
                        return;
                    }
                }
                // Opponent Found
                else if (_mode != eVersusMode.NONE)
                {
                    // No result is pending but a mode is stored, which means an opponent was
                    // found. Rivals resumes on node select and other modes resume on the progress
                    // panel without a tally.
                    SelectMode(_mode, false);

                    OnVersusProgressBegin();
                    // False here, unlike the pending-result branch, so the progress panel shows no
                    // tally.
                    panelProgress.SetProgress(false, _modeEvent);

                    if (_mode == eVersusMode.RIVALS) AttemptChangeState(eVersusState.SELECT_NODE, instant);
                    else AttemptChangeState(eVersusState.PROGRESS, instant);
                    return;
                }
            }

            // TAG : Switch Event after freeplay match
            if (_mode == eVersusMode.TAG && _modeEvent != null && _modeEvent.Status == BriviTecMultiplayer.RG_LeagueStatus.Started && GameManager.Instance.CurrentEvent != _modeEvent)
            {
                // After a free-play match the current event may differ. The stored tag event is
                // selected again while its league is still running.
                GameManager.Instance.EventManager.SelectEvent(_modeEvent);
            }

            // Shows the saved state's screen again. PrepareDisablePanel hid it but left _state
            // unchanged.
            switch (_state)
            {
                // NONE and LOCKED both move to MODES through AttemptChangeState, so the edge and
                // season widgets start from a known state.
                case eVersusState.NONE:
                case eVersusState.LOCKED:
                    // Disable all, forcing a just-in-case for accidental active, for init sequences
                    AttemptChangeState(eVersusState.MODES, false);
                    break;
                case eVersusState.MODES:
                    if (UIManager.ResolutionX)
                    {
                        // The edge object exists only on ResolutionX screens. It appears at once
                        // on an instant enable, otherwise after the mode panel's own delay.
                        edgeObject.EnableEdge(instant ? 0f : panelModes.delayOn);
                    }
                    // LoadModes clears the stored mode, so coming back to MODES forgets the last
                    // selection.
                    LoadModes(instant);
                    break;
                case eVersusState.RIVALS:
                    // Enable Panel
                    panelRivals.Enable(instant);
                    break;
                case eVersusState.MATCH:
                    // Enable Panel
                    panelMatch.Enable(instant);
                    break;
                case eVersusState.SELECT_NODE:
                    UIManager.Instance.ShowNodeSelect(_mode == eVersusMode.RIVALS ? eGameMode.PVP_RIVAL : eGameMode.PVP_EVENT, episodeData, 0, 0, eDifficulty.EASY, nodeIndex, _modeProgress, OnSelectNode);
                    break;
                case eVersusState.SELECT_DEFENSE:
                    // Defense editing lists the characters of the defense team, with the slot
                    // taken from defenseIndex.
                    UIManager.Instance.ShowSquadSelectDefense(eGameMode.PVP_DEFENSE, gameManagerdata.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).GetCharacters(), defenseIndex, OnSquadSelectDefense, OnListToggleTeam);
                    break;
                case eVersusState.SELECT_TEAM:
                    // Rivals team select gets a preview callback and the fixed NorneRex.dm.hup
                    // value; event team select gets the mode cost and no preview.
                    if (_mode == eVersusMode.RIVALS)
                        UIManager.Instance.ShowSquadSelectTeam(eGameMode.PVP_RIVAL, episodeData, eDifficulty.EASY, _modeSlots, NorneRex.dm.hup, _modeData, OnSquadSelectTeam, OnSquadPreview, OnListToggleTeam);
                    else UIManager.Instance.ShowSquadSelectTeam(eGameMode.PVP_EVENT, episodeData, eDifficulty.EASY, _modeSlots, _modeMatchCost, _modeData, OnSquadSelectTeam, null, OnListToggleTeam);
                    break;
                case eVersusState.SELECT_SQUAD:
                    // Needs episodeData and a valid nodeIndex. The node comes from the episode's
                    // first difficulty.
                    UIManager.Instance.ShowSquadSelect(_mode == eVersusMode.RIVALS ? eGameMode.PVP_RIVAL : eGameMode.PVP_EVENT, eDifficulty.EASY, gameManagerdata.MyPlayerData.MyTeam.GetTeam(_mode).GetCharacters(), episodeData.m_difficulty[0].Nodes[nodeIndex], fightIndex, OnSquadSelect);
                    break;
            }
        }
        else if (_state != eVersusState.LOCKED)
        {
            // The lock transition happens once; a panel already locked is not transitioned again.
            AttemptChangeState(eVersusState.LOCKED, instant);
        }

        // For locked players, an XP level that is too low shows the lock screen. Otherwise the
        // player is a guest and gets the login prompt, whose result comes back through
        // OnPopupLogin.
        if (_state == eVersusState.LOCKED)
        {
            if (!xpunlock)
                PanelMenuLocked.OnShowLockedEvent(PanelMenuNavigation.NavigationState.VERSUS, instant);
            else
                PanelMenuLocked.OnShowLoginEvent(PanelMenuNavigation.NavigationState.VERSUS, instant, OnPopupLogin);
        }

        // Runs even when no state changed, so stats, background and sub-navigation match the
        // restored screen.
        OnStateChange(_state);

        if (PanelPopupUpgradeOffer.Valid(eGameMode.PVP_EVENT))
        {
            // Button presses on this popup are handled by OnPopupUpgrade.
            PopupManager.GetInstance.ActivatePopUp<PanelPopupUpgradeOffer>("PanelPopupUpgradeOffer", string.Empty, OnPopupUpgrade).ShowPopup();
        }
    }

    /// <summary>
    /// Restarts the income loop after each open, unless the panel is locked. It is started by name
    /// so that the matching StopCoroutine(string) calls can stop it.
    /// </summary>
    public override void CompleteEnablePanel()
    {
        if (_state != eVersusState.LOCKED)
        {
            StopCoroutine("DelayedUpdateIncome");
            StartCoroutine("DelayedUpdateIncome");
        }
    }

    /// <summary>
    /// Hides whatever the current state shows but keeps _state, so PrepareEnablePanel can restore
    /// the same screen. The stat bar slides off and every coroutine on this component stops,
    /// including the income loop and any tally in progress.
    /// </summary>
    public override void PrepareDisablePanel(bool instant)
    {
        switch (_state)
        {
            case eVersusState.MODES:
                panelModes.Disable(instant);
                if (UIManager.ResolutionX)
                {
                    // Uses the mode panel's off delay so that the edge leaves together with the
                    // tiles.
                    edgeObject.DisableEdge(instant ? 0f : panelModes.delayOff);
                }
                objSeason.DisableSeason(instant);
                break;
            case eVersusState.RIVALS:
                // Enable Panel
                panelRivals.Disable(instant);
                break;
            case eVersusState.MATCH:
                // Enable Panel
                panelMatch.Disable(instant);
                break;
            case eVersusState.LOCKED:
                // The lock overlay belongs to PanelMenuLocked and is hidden through its static
                // hook.
                PanelMenuLocked.OnHideLockedEvent(instant);
                break;
            case eVersusState.SELECT_NODE:
                UIManager.Instance.HideNodeSelect();
                break;
            case eVersusState.SELECT_DEFENSE:
            case eVersusState.SELECT_TEAM:
                UIManager.Instance.HideSquadSelectTeam();
                break;
            case eVersusState.SELECT_SQUAD:
                UIManager.Instance.HideSquadSelect();
                break;
        }

        // Same off-screen spot that InitializePanel uses; LoadStats slides the bar back in.
        TweenPosition.Begin(objStats, instant ? 0f : delayOff, new Vector3(0f, 512f));

        // Coroutines
        StopAllCoroutines();
    }

    /// <summary>
    /// Applies the effects that follow a state: stat bar contents, stage background or arena, menu
    /// substate, sub-navigation reset and background toggle.
    /// </summary>
    private void OnStateChange(eVersusState state)
    {
        // Stats
        LoadStats(state);

        // Special case - Arena
        if (state != eVersusState.SELECT_SQUAD)
            MenuManager.OnStageBackgroundEvent(eGameMode.PVP_EVENT);
        else MenuManager.OnStageArenaEvent(episodeData.m_arenaType);

        // State
        switch (state)
        {
            // Substate 1 marks an inner screen. The default branch, which covers MODES and LOCKED,
            // sets substate 0.
            case eVersusState.RIVALS:
                UIManager.OnMenuSubstateChangeEvent(1);
                UIManager.Instance.ToggleBackground(true, false);
                break;
            case eVersusState.MATCH:
            case eVersusState.PROGRESS:
                UIManager.OnMenuSubstateChangeEvent(1);
                PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
                UIManager.Instance.ToggleBackground(true, false);
                break;
            case eVersusState.SELECT_NODE:
            case eVersusState.SELECT_TEAM:
                UIManager.OnMenuSubstateChangeEvent(1);
                PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
                UIManager.Instance.ToggleBackground(true, false);
                break;
            case eVersusState.SELECT_DEFENSE:
                UIManager.OnMenuSubstateChangeEvent(1);
                PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
                UIManager.Instance.ToggleBackground(true, false);
                break;
            case eVersusState.SELECT_SQUAD:
                UIManager.OnMenuSubstateChangeEvent(1);
                PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
                UIManager.Instance.ToggleBackground(false, false);
                break;
            default:
                UIManager.OnMenuSubstateChangeEvent(0);
                PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
                // The second flag is false while a progress tally runs.
                UIManager.Instance.ToggleBackground(true, !stateProgress);
                break;
        }
    }

    /// <summary>
    /// Core transition. It hides the current state's widgets, shows the new state's widgets, then
    /// stores the state and applies OnStateChange. NONE is refused, so _state never returns to it
    /// here. Passing the current state runs both halves again.
    /// </summary>
    private void AttemptChangeState(eVersusState newState, bool instant)
    {
        if (newState == eVersusState.NONE) return;

        // Disable the past state
        switch (_state)
        {
            // Coming from NONE, only the edge object can be showing, and it is hidden at once.
            case eVersusState.NONE:
                if (UIManager.ResolutionX)
                {
                    edgeObject.DisableEdge(0f);
                }
                break;
            case eVersusState.MODES:
                if (UIManager.ResolutionX)
                {
                    // Edge and tiles leave with the same delay; the season banner leaves with
                    // them.
                    edgeObject.DisableEdge(instant ? 0f : panelModes.delayOff);
                }
                panelModes.Disable(instant);
                objSeason.DisableSeason(instant);
                break;
            case eVersusState.RIVALS:
                // Enable Panel
                panelRivals.Disable(instant);
                break;
            case eVersusState.MATCH:
                // Enable Panel
                panelMatch.Disable(instant);
                break;
            case eVersusState.PROGRESS:
                // Enable Panel
                panelProgress.Disable(instant);
                break;
            case eVersusState.SELECT_NODE:
                UIManager.Instance.HideNodeSelect();
                break;
            case eVersusState.SELECT_DEFENSE:
            case eVersusState.SELECT_TEAM:
                UIManager.Instance.HideSquadSelectTeam();
                break;
            case eVersusState.SELECT_SQUAD:
                UIManager.Instance.HideSquadSelect();
                break;
        }

        // Enable the new state, but transition
        switch (newState)
        {
            case eVersusState.MODES:
                if (UIManager.ResolutionX)
                {
                    // The edge waits for the mode panel's on delay unless the change is instant.
                    edgeObject.EnableEdge(instant ? 0f : panelModes.delayOn);
                }
                panelModes.Enable(instant);
                // LoadSeason decides whether the tiles appear now or after a season leaderboard
                // reply.
                LoadSeason(instant);
                break;
            case eVersusState.RIVALS:
                // Enable Panel
                panelRivals.Enable(instant);
                break;
            case eVersusState.MATCH:
                // Enable Panel
                panelMatch.Enable(instant);
                break;
            case eVersusState.PROGRESS:
                // Enable Panel
                panelProgress.Enable(instant);
                break;
            case eVersusState.SELECT_NODE:
                UIManager.Instance.ShowNodeSelect(_mode == eVersusMode.RIVALS ? eGameMode.PVP_RIVAL : eGameMode.PVP_EVENT, episodeData, 0, 0, eDifficulty.EASY, nodeIndex, _modeProgress, OnSelectNode);
                break;
            case eVersusState.SELECT_DEFENSE:
                UIManager.Instance.ShowSquadSelectDefense(eGameMode.PVP_DEFENSE, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).GetCharacters(), defenseIndex, OnSquadSelectDefense, OnListToggleTeam);
                break;
            case eVersusState.SELECT_TEAM:
                // Same rivals and event split as in PrepareEnablePanel; only rivals gets the
                // preview callback.
                if (_mode == eVersusMode.RIVALS)
                    UIManager.Instance.ShowSquadSelectTeam(eGameMode.PVP_RIVAL, episodeData, eDifficulty.EASY, _modeSlots, NorneRex.dm.hup, _modeData, OnSquadSelectTeam, OnSquadPreview, OnListToggleTeam);
                else UIManager.Instance.ShowSquadSelectTeam(eGameMode.PVP_EVENT, episodeData, eDifficulty.EASY, _modeSlots, _modeMatchCost, _modeData, OnSquadSelectTeam, null, OnListToggleTeam);
                break;
            case eVersusState.SELECT_SQUAD:
                UIManager.Instance.ShowSquadSelect(_mode == eVersusMode.RIVALS ? eGameMode.PVP_RIVAL : eGameMode.PVP_EVENT, eDifficulty.EASY, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(_mode).GetCharacters(), episodeData.m_difficulty[0].Nodes[nodeIndex], fightIndex, OnSquadSelect);
                break;
        }

        // Stored only after both switches, so the hide switch always sees the old state.
        _state = newState;
        OnStateChange(_state);
    }

    /// <summary>
    /// Forces the modes screen with navigation hidden during the change, then keeps stateTutorial
    /// set for 0.5 s so that defense taps are ignored.
    /// </summary>
    private IEnumerator DelayedTutorial()
    {
        UIManager.Instance.ToggleNavigation(false, false);
        stateTutorial = true;
        State = eVersusState.MODES;

        UIManager.Instance.ToggleNavigation(true, false);

        yield return new WaitForSeconds(0.5f);
        stateTutorial = false;
    }


    /// <summary>
    /// Entry to the modes screen. It clears the stored mode so that stats and shards show none,
    /// then loads the season and the tiles.
    /// </summary>
    private void LoadModes(bool instant)
    {
        _mode = eVersusMode.NONE;
        // With no mode chosen, the game mode defaults to event mode.
        GameManager.Instance.CurrentMode = eGameMode.PVP_EVENT;

        LoadSeason(instant);
    }

    /// <summary>
    /// Builds the tile pools under objModes, two mode tiles and five event tiles, and sizes the
    /// scroll area to the screen. A missing prefab logs an error and returns, which leaves the
    /// later steps undone.
    /// </summary>
    private void InitializeEvents()
    {
        int i;
        int count = 2;

        GameObject prefabMode = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuVersusModeObject");
        PanelMenuVersusModeObject mode = null;

        GameObject go;

        if (prefabMode == null)
        {
            // Without the mode prefab no pool exists, and later LoadEvents calls depend on
            // modeObjects.
            Debug.LogError("No Mode object!");
            return;
        }

        modeObjects = new List<PanelMenuVersusModeObject>();
        for (i = 0; i < count; i++)
        {
            // NGUITools.AddChild parents each copy under objModes, so the tiles move and scale
            // with the strip.
            go = NGUITools.AddChild(objModes.gameObject, prefabMode);
            go.name = "Mode_" + (i).ToString("00");

            mode = go.GetComponent<PanelMenuVersusModeObject>();

            // Init
            mode.InitEvent();
            // Mode tiles start hidden until LoadEvents enables them; event tiles are only
            // initialized.
            mode.DisableEvent();

            modeObjects.Add(mode);
        }

        // Event
        count = 5;

        GameObject prefabEvent = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuVersusEventObject");
        PanelMenuVersusEventObject evt = null;

        if (prefabEvent == null)
        {
            Debug.LogError("No Event object!");
            return;
        }

        // Event tiles are pooled the same way; GetEventObject adds more when an event list is
        // longer than five.
        eventObjects = new List<PanelMenuVersusEventObject>();
        for (i = 0; i < count; i++)
        {
            go = NGUITools.AddChild(objModes.gameObject, prefabEvent);
            go.name = "Event_" + (i).ToString("00");

            evt = go.GetComponent<PanelMenuVersusEventObject>();

            // Init
            evt.InitEvent();

            eventObjects.Add(evt);
        }

        // Resize
        float RESOLUTION_WIDTH = UIManager.RelativeSize.x;
        // The scroll width starts at the full relative screen width; ResolutionX screens lose 176
        // units of it to the edge object.
        float MOD_WIDTH = RESOLUTION_WIDTH;
        Vector3 vRefPos = Vector3.zero;

        if (UIManager.ResolutionX)
        {
            MOD_WIDTH -= 176f;

            // Created at runtime and sized to the full screen width, not to the reduced scroll
            // width.
            edgeObject = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuEdgeObject")).GetComponent<PanelMenuEdgeObject>();
            edgeObject.InitEdge(RESOLUTION_WIDTH);

            vRefPos = statShards.transform.localPosition;
            // Shards move left by 88, half of the 176 units removed.
            vRefPos.x -= 88f;
            statShards.transform.localPosition = vRefPos;

            // Strip scale is 0.9 here and 0.95 otherwise; LoadEvents uses the same factors as
            // SIZE_EVENT.
            objModes.transform.localScale = Vector3.one * 0.9f;

            vRefPos = widgetModesScroll.transform.localPosition;
            vRefPos.y -= 48f;
            widgetModesScroll.transform.localPosition = vRefPos;
        }
        else
        {
            objModes.transform.localScale = Vector3.one * 0.95f;

            vRefPos = widgetModesScroll.transform.localPosition;
            vRefPos.y -= 64f;
            widgetModesScroll.transform.localPosition = vRefPos;
        }

        // The scroll clip and the drag widget match the computed width and HEIGHT_MODE.
        panelModesScroll.SetRect(0f, 0f, MOD_WIDTH, HEIGHT_MODE);
        widgetModesDrag.width = Mathf.CeilToInt(MOD_WIDTH);

        // The collider is resized too, so drags cover the same area as the clip.
        widgetModesDrag.GetComponent<BoxCollider>().size = new Vector3(MOD_WIDTH, HEIGHT_MODE);

    }

    /// <summary>
    /// Picks the first started season event when no season is active or the active one has
    /// completed, and selects it in the event manager. Unlike LoadSeason it changes no UI and
    /// fetches no leaderboard.
    /// </summary>
    public void FetchSeason()
    {
        PvPSeasons seasons = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
        // Sorting first means events[0] depends on the order that SortEvents(false) produces.
        GameManager.Instance.EventManager.SortEvents(false);

        if (seasons.activeSeasons == null || seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Completed)
        {
            List<EventData> events = GameManager.Instance.EventManager.GetEvents(eGameMode.PVP_SEASONS, BriviTecMultiplayer.RG_LeagueStatus.Started);
            if (events != null && events.Count > 0)
            {
                // The chosen event is stored on the shared season data, so LoadStats and
                // LoadOpponent read it afterwards.
                seasons.activeSeasons = events[0];
                if (seasons.activeSeasons != null && seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Started && !seasons.activeSeasons.IsSelected)
                {
                    // The body is empty; only the selection's side effect counts.
                    if (GameManager.Instance.EventManager.SelectEvent(seasons.activeSeasons))
                    {
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the season banner and the tiles. On the first call, or when a new season is picked, it
    /// fetches the season leaderboard and leaves the rest of the UI to OnLeaderboardSuccess.
    /// Otherwise it shows or hides the banner and loads the tiles at once.
    /// </summary>
    private void LoadSeason(bool instant)
    {
        PvPSeasons seasons = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
        // Local copy that shadows the field: true until a season leaderboard reply has been
        // applied.
        bool seasonInit = !this.seasonInit;

        GameManager.Instance.EventManager.SortEvents(false);
        if (seasons.activeSeasons == null || seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Completed)
        {
            List<EventData> events = GameManager.Instance.EventManager.GetEvents(eGameMode.PVP_SEASONS, BriviTecMultiplayer.RG_LeagueStatus.Started);
            if (events != null && events.Count > 0)
            {
                seasons.activeSeasons = events[0];
                // A newly picked season always goes through the leaderboard fetch.
                seasonInit = true;
                if (seasons.activeSeasons != null && seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Started && !seasons.activeSeasons.IsSelected)
                {
                    if (GameManager.Instance.EventManager.SelectEvent(seasons.activeSeasons))
                    {
                    }
                }
            }
        }

        // Needs an active season; with none, the direct path below builds the tiles instead.
        if (seasonInit && seasons.activeSeasons != null)
        {
            // Passing true for the season flag makes OnLeaderboardSuccess enable the banner and
            // the tiles instead of opening a popup.
            LoadLeaderboard(seasons.activeSeasons, false, true);
        }
        else
        {
            // A missing or completed season hides the banner and a started one shows it. Any other
            // status leaves the banner as it was.
            if (seasons.activeSeasons == null || seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Completed)
            {
                objSeason.DisableSeason(instant);
            }
            else if (seasons.activeSeasons != null && seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
            {
                objSeason.EnableSeason(seasons.activeSeasons, instant);
            }

            // Events
            panelModes.Enable(instant);
            // Tiles are rebuilt on every season load, not only on the first.
            LoadEvents();
        }
    }

    /// <summary>
    /// Lays the tiles out left to right: the single tile, one tile per event that is not completed,
    /// then the rivals tile, adding their widths into cumulative. With two open events the tiles
    /// sit at 0, 708, 1652 and 2360, and cumulative ends at 2832.
    /// </summary>
    private void LoadEvents()
    {
        int i;
        int count_mode = 0;
        int count_event = 0;

        float cumulative = 0f;

        // Get list
        List<EventData> eventData = GameManager.Instance.EventManager.GetEvents(eGameMode.PVP_EVENT);

        PanelMenuVersusModeObject mode = null;
        PanelMenuVersusEventObject evt = null;

        /// Single

        mode = GetModeObject(count_mode);
        // Mode tiles sit at the running offset; event tiles get an extra quarter of WIDTH_EVENT.
        mode.EnableEvent(eVersusMode.SINGLE, cumulative);

        cumulative += WIDTH_MODE;
        count_mode++;

        /// Event
        if (eventData != null && eventData.Count > 0)
        {
            for (i = 0; i < eventData.Count; i++)
            {
                // Completed events take no slot and no width.
                if (eventData[i].league.Status != BriviTecMultiplayer.RG_LeagueStatus.Completed)
                {
                    evt = GetEventObject(count_event);
                    // Init
                    if (evt != null)
                    {
                        evt.EnableEvent(eventData[i].objective, eventData[i], cumulative + (WIDTH_EVENT / 4f));
                    }

                    // Width is added even if no tile came back, which keeps the later tiles'
                    // positions fixed.
                    cumulative += WIDTH_EVENT;
                    count_event++;
                }
            }
        }

        /// Rivals

        mode = GetModeObject(count_mode);
        // Rivals always comes last, after every open event.
        mode.EnableEvent(eVersusMode.RIVALS, cumulative);
        // The revenge tag is shown only to players at the rivals level requirement, and its text
        // is empty when no revenge is pending.
        if (GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameVariables.Instance.m_PvP_Rivals_Config.LevelRequirement)
            mode.EnableTag(panelRivals.GetRevengeCount() > 0 ? I2.Loc.ScriptLocalization.Get("k_VS_REVENGE_ACTIVE") : string.Empty);

        cumulative += WIDTH_MODE;
        count_mode++;

        // Disable
        bool init = (count_mode + count_event) != _modeCount;

        // Tiles past the used counts are hidden, so a shorter list leaves no old tiles visible.
        for (i = count_mode; i < modeObjects.Count; i++)
            modeObjects[i].DisableEvent();
        for (i = count_event; i < eventObjects.Count; i++)
            eventObjects[i].DisableEvent();

        float RESOLUTION_WIDTH = UIManager.RelativeSize.x;
        float SIZE_EVENT = 0.95f;

        // Same 176-unit deduction as InitializeEvents, and the same 0.9 scale.
        if (UIManager.ResolutionX)
        {
            RESOLUTION_WIDTH -= 176f;
            SIZE_EVENT = 0.9f;
        }

        // Resize
        if (cumulative > RESOLUTION_WIDTH)
        {
            // Drag
            UIDragScrollView[] d = objModes.GetComponentsInChildren<UIDragScrollView>();
            // Too wide for the screen: dragging is enabled, the pivot is left and the strip starts
            // at the left edge. For example, width 1334 at scale 0.95 places it at -667 + 224.2 =
            // -442.8.
            for (i = 0; i < d.Length; i++) d[i].enabled = true;

            // A left pivot keeps the first tile at the left edge after ResetPosition.
            panelModesScroll.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Left;
            objModes.transform.localPosition = new Vector3(-RESOLUTION_WIDTH / 2f + (WIDTH_EVENT / 4f) * SIZE_EVENT, 0f);
            widgetModesDrag.GetComponent<Collider>().enabled = true;
        }
        else
        {
            // Drag
            UIDragScrollView[] d = objModes.GetComponentsInChildren<UIDragScrollView>();
            // Fits on the screen: dragging is off and the strip is centred by moving it left by
            // half its length. A strip 2832 wide would start at -1416 + 236 × SIZE_EVENT.
            for (i = 0; i < d.Length; i++) d[i].enabled = false;

            panelModesScroll.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Center;
            objModes.transform.localPosition = new Vector3(-cumulative / 2f + (WIDTH_EVENT / 4f) * SIZE_EVENT, 0f);
            widgetModesDrag.GetComponent<Collider>().enabled = false;
        }

        // Scroll position and clip are reset only when the tile count changes, so a refresh with
        // the same tiles keeps the user's scroll.
        if (init)
        {
            panelModesScroll.GetComponent<UIScrollView>().ResetPosition();
            panelModesScroll.SetRect(0f, 0f, RESOLUTION_WIDTH, HEIGHT_MODE);

            // Saving the count here makes the next refresh with the same count keep the scroll.
            _modeCount = count_mode + count_event;
        }
    }

    /// <summary>
    /// Returns the pooled tile at index, creating, naming and initializing a new one when the pool
    /// is short. A new tile is not disabled before it is returned.
    /// </summary>
    private PanelMenuVersusModeObject GetModeObject(int index)
    {
        if (modeObjects.Count > index)
        {
            return modeObjects[index];
        }

        GameObject prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuVersusModeObject");
        // Loads the prefab again on each growth, because InitializeEvents kept no reference to it.
        PanelMenuVersusModeObject mode = NGUITools.AddChild(objModes.gameObject, prefab).GetComponent<PanelMenuVersusModeObject>();
        // Same zero-padded name as ToString("00"): index 7 gives Mode_07 and index 12 gives
        // Mode_12.
        mode.name = "Mode_" + (index < 10 ? ("0" + index) : index.ToString());
        mode.InitEvent();

        modeObjects.Add(mode);
        return mode;
    }

    /// <summary>
    /// Event-tile counterpart of GetModeObject, naming tiles Event_00, Event_01 and so on.
    /// </summary>
    private PanelMenuVersusEventObject GetEventObject(int index)
    {
        if (eventObjects.Count > index)
        {
            return eventObjects[index];
        }

        GameObject prefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuVersusEventObject");
        PanelMenuVersusEventObject ev = NGUITools.AddChild(objModes.gameObject, prefab).GetComponent<PanelMenuVersusEventObject>();
        ev.name = "Event_" + (index).ToString("00");
        ev.InitEvent();

        eventObjects.Add(ev);
        return ev;
    }

    /// <summary>
    /// Fills the mode fields for single, rivals or tag. With transition true it also moves to the
    /// mode's first screen; PrepareEnablePanel passes false to rebuild the fields only.
    /// </summary>
    private void SelectMode(eVersusMode mode, bool transition)
    {
        switch (mode)
        {
            case eVersusMode.SINGLE:

                // Single fights one against one, so a single squad slot is used.
                _modeSlots = 1;
                _mode = eVersusMode.SINGLE;
                _modeMatchCost = new NorneRex.dm(GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.FindCostType, GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.FindCostAmount);
                _modeData = null;
                _modeEvent = null;
                GameManager.Instance.CurrentMode = eGameMode.PVP_EVENT;

                // Single mode always uses the fixed PvP_1v1 episode resource and its first node.
                episodeData = GameManager.Instance.CurrentEpisode = Resources.Load("12_ProgressionData/PvP_1v1") as EpisodeData;
                GameManager.Instance.CurrentEpisodeNode = GameManager.Instance.CurrentEpisode.m_difficulty[0].Nodes[0];
                // Both indices point at the only node and fight of the 1v1 episode.
                fightIndex = 0;
                nodeIndex = 0;

                if (transition) State = eVersusState.SELECT_TEAM;

                break;

            case eVersusMode.RIVALS:

                // Rivals reserves five slots, whatever number is unlocked.
                _modeSlots = 5;
                _mode = eVersusMode.RIVALS;
                // Search cost is built from the rivals config's find cost type and amount.
                _modeMatchCost = new NorneRex.dm(GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.FindCostType, GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.FindCostAmount);
                _modeData = null;
                _modeEvent = null;
                GameManager.Instance.CurrentMode = eGameMode.PVP_RIVAL;

                PvPRivalProgressionData rivals = GameManager.Instance.ProgressionData.PvPRivalData;
                // A rival run in progress restores its episode and node. While a result is
                // pending, the node is the one being tallied, not the run's current one.
                if (rivals.IsPvPRivalSessionOn)
                {
                    // The rival episode becomes the current episode as well as the local one.
                    episodeData = GameManager.Instance.CurrentEpisode = rivals.EpisodeData;
                    nodeIndex = _modeProgress ? _modeProgressIndex : rivals.CurrentNodeIndex;
                    // nodeIndex must be inside the rival episode's first difficulty.
                    GameManager.Instance.CurrentEpisodeNode = episodeData.m_difficulty[0].Nodes[nodeIndex];
                    fightIndex = 0;
                    //to fetch latest user profile, incase existing session is loaded
                    if (!string.IsNullOrEmpty(rivals.UserName))
                        BriviTecMultiplayer.Instance.GetProfile(rivals.UserName);
                }
                else if (_modeProgress)
                {
                    // The run has ended but a result is still pending: the episode is kept for the
                    // tally without being made current.
                    episodeData = rivals.EpisodeData;
                    nodeIndex = _modeProgressIndex;
                    fightIndex = 0;
                }
                else nodeIndex = fightIndex = 0;

                // Rivals opens on its base screen; single and tag open on team select.
                if (transition) State = eVersusState.RIVALS;

                break;

            case eVersusMode.TAG:

                // Tag keeps no fields of its own here. It reuses the current event when that is a
                // versus event and does nothing otherwise.
                if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.mode == eGameMode.PVP_EVENT)
                {
                    SelectEvent(GameManager.Instance.CurrentEvent, false);
                }
                break;
        }
    }

    /// <summary>
    /// Checks the event's eligibility rules in order: rarity, named characters, class, show type.
    /// The first rule the roster fails opens an explanation or an offer, and nothing is selected. A
    /// sponsored event that is not yet selected asks for confirmation first; the others are
    /// selected at once.
    /// </summary>
    private void AttemptSelectEvent(EventData data)
    {
        if (data.modeData.GetEligibilityRarity() && !GameManager.Instance.MyPlayerData.DoesContainCharacterWithRarities(data.modeData.rarityList))
        {
            string rar = string.Empty;
            // Builds a slash-joined list of requirement names; three rarities give "A/B/C".
            for (int i = 0; i < data.modeData.rarityList.Count; i++)
                rar += (i > 0 ? "/" : string.Empty) + GameVariables.GetRarityName(data.modeData.rarityList[i]);

            CallIneligiblePopup(I2.Loc.ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_ELIGIBILITY_RARITY"), rar), string.Empty,
                        eEligibilityType.RARITY, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
        }
        else if (data.modeData.GetEligibilityCharacters() && !GameManager.Instance.MyPlayerData.DoesContainCharacterWithNames(data.modeData.characterList))
        {
            // Character names are looked up in the master collection for their display form.
            string chars = string.Empty;
            for (int i = 0; i < data.modeData.characterList.Count; i++)
                chars += (i > 0 ? "/" : string.Empty) + GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterByCharacterName(data.modeData.characterList[i]).GetNameDisplay();

            CallIneligiblePopup(I2.Loc.ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_ELIGIBILITY_RARITY"), chars), string.Empty,
                        eEligibilityType.RARITY, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
        }
        else if (data.modeData.GetEligibilityColor() && !GameManager.Instance.MyPlayerData.DoesContainCharacterWithClasses(data.modeData.colorList))
        {
            // Class names come from GameVariables.GetClassName, joined the same way.
            string clas = string.Empty;
            for (int i = 0; i < data.modeData.colorList.Count; i++)
                clas += (i > 0 ? "/" : string.Empty) + GameVariables.GetClassName(data.modeData.colorList[i]);

            CallIneligiblePopup(I2.Loc.ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_ELIGIBILITY_CLASS"), clas), string.Empty,
                        eEligibilityType.COLOR, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
        }
        else if (data.modeData.GetEligibilityShowType() && !GameManager.Instance.MyPlayerData.DoesContainCharacterWithShowTypes(data.modeData.showTypeList))
        {
            // Show-type names come from GameVariables.GetShowTypeName.
            string show = string.Empty;
            for (int i = 0; i < data.modeData.showTypeList.Count; i++)
                show += (i > 0 ? "/" : string.Empty) + GameVariables.GetShowTypeName(data.modeData.showTypeList[i]);

            CallIneligiblePopup(I2.Loc.ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_ELIGIBILITY_SHOW"), show), string.Empty,
                        eEligibilityType.SHOWTYPE, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
        }
        else if (data.IsSponsored && !data.bIsSelected)
        {
            // Close returns before ClosePopup is called. The centre button selects the event,
            // reports tag entry through RGA, and then the popup closes.
            PopupManager.GetInstance.ActivatePopUp<PanelPopupSponsorDetails>("PanelPopupSponsorDetails", string.Empty, (tag, buttonclicktype, typeobj) =>
            {
                PopUpBase popUpBase = typeobj as PopUpBase;
                switch (buttonclicktype)
                {
                    case PopupButtonClick.CloseButtonClick:
                        return;
                    case PopupButtonClick.CenterButtonClick:
                        // transition true moves straight to team select once the sponsor popup is
                        // accepted.
                        SelectEvent(data, true);
                        if (data.objective == eVersusMode.TAG)
                        {
                            RGA.OnPVPEnter(false, true, data);
                        }
                        break;
                }
                popUpBase.ClosePopup(true);
            }).ShowPopup(data);
        }
        else
        {
            SelectEvent(data, true);
            if (data.objective == eVersusMode.TAG)
            {
                RGA.OnPVPEnter(false, true, data);
            }
        }
    }

    /// <summary>
    /// Switches to tag mode for the given event. Slots come from its tag player count, the cost
    /// from the sponsored, 2-player or 3-player config, and the episode from the event. A
    /// non-sponsored count other than 2 or 3 keeps the previous cost.
    /// </summary>
    private void SelectEvent(EventData data, bool transition)
    {
        // data is read from the first line on, so callers must pass a non-null event.
        _modeSlots = data.TagPlayerCount;
        _mode = eVersusMode.TAG;

        if (data.IsSponsored)
        {
            _modeMatchCost = new NorneRex.dm(GameManager.Instance.m_gameVariables.m_PVP_Tag_Config_EllaRex.FindCostType, GameManager.Instance.m_gameVariables.m_PVP_Tag_Config_EllaRex.FindCostAmount);
        }
        else
        {
            if (data.TagPlayerCount == 2)
            {
                _modeMatchCost = new NorneRex.dm(GameManager.Instance.m_gameVariables.m_PvP_Tag_Config.FindCostType, GameManager.Instance.m_gameVariables.m_PvP_Tag_Config.FindCostAmount);
            }
            else if (data.TagPlayerCount == 3)
            {
                _modeMatchCost = new NorneRex.dm(GameManager.Instance.m_gameVariables.m_PvP_Tag_Config_3v3.FindCostType, GameManager.Instance.m_gameVariables.m_PvP_Tag_Config_3v3.FindCostAmount);
            }
        }

        // The event's rules and the event itself become the mode data for team select and stats.
        _modeData = data.modeData;
        _modeEvent = data;
        GameManager.Instance.CurrentMode = eGameMode.PVP_EVENT;

        nodeIndex = 0;

        // Only running events are selected in the event manager; the event becomes the mode event
        // either way.
        if (data != null && data.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
        {
            GameManager.Instance.EventManager.SelectEvent(data);
        }

        episodeData = GameManager.Instance.CurrentEpisode = data.m_episodeData;
        // The first node of the event's first difficulty becomes current.
        GameManager.Instance.CurrentEpisodeNode = GameManager.Instance.CurrentEpisode.m_difficulty[0].Nodes[0];
        fightIndex = 0;

        // Team select follows at once when transition is true.
        if (transition) State = eVersusState.SELECT_TEAM;
    }

    /// <summary>
    /// Fills _modeOpponent's display stats for the current mode and registers the user with that
    /// mode's opponent record. Real players show their saved stats, with tag using per-event
    /// counters; bots get numbers derived from respect. It returns at once when statsData is null.
    /// </summary>
    private void LoadOpponent(RG_User user, PvPStatsData statsData, EventSpecificDataHandler eventSpecificDataHandler)
    {
        //to make sure opponent data is null
        if (statsData == null)
            return;

        // Stays 0 when no season is active or no matching event data exists.
        long respectPoints = 0;

        PvPSeasons seasons = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
        if (seasons != null && seasons.activeSeasons != null)
        {
            // Season respect is read from the opponent's per-event data for the active season and
            // clamped at 0.
            EventSpecificData eventSpecificData = eventSpecificDataHandler.GetEventSpecificData(seasons.activeSeasons.league.id);
            if (eventSpecificData != null)
            {
                respectPoints = (long)Mathf.Max(0, eventSpecificData.m_RepectPoints);
            }
        }

        // The current event's counters feed the tag stats below.
        EventData currentEventData = GameManager.Instance.CurrentEvent;
        EventSpecificData currentEventSpecificData = null;
        if (currentEventData != null)
        {
            currentEventSpecificData = eventSpecificDataHandler.GetEventSpecificData(currentEventData.league.id);
        }

        _modeOpponent.isBot = user.bIsBot;

        // Real players: picture, name and display name come from the user record.
        if (!user.bIsBot)
        {

            _modeOpponent.Pic = user.GetPic();
            _modeOpponent.Name = user.userName;

            // Guest opponents show a localized placeholder instead of a name.
            if (user.bIsGuest)
            {
                _modeOpponent.DisplayName = I2.Loc.ScriptLocalization.Get("k_NO_FB_NAME");
            }
            else
            {
                _modeOpponent.DisplayName = AsyncGameManager.GetInstance.GetUserName(user);

            }

            // Single shows the opponent's saved 1v1 streaks and win and loss counts.
            if (_mode == eVersusMode.SINGLE)
            {
                _modeOpponent.Respect = respectPoints;
                _modeOpponent.WinStreakBest = statsData.HighestWinstreak_1v1;
                _modeOpponent.WinStreak = statsData.Winstreak_1v1;
                _modeOpponent.MatchesWon = statsData.WinCount_1v1;
                _modeOpponent.MatchesLost = statsData.LoseCount_1v1;

            }
            else if (_mode == eVersusMode.TAG)
            {
                _modeOpponent.Respect = respectPoints;
                // Tag stats come from the opponent's data for the current event; missing data
                // shows zeros.
                _modeOpponent.WinStreakBest = currentEventSpecificData == null ? 0 : currentEventSpecificData.m_BestWinSteak;
                _modeOpponent.WinStreak = currentEventSpecificData == null ? 0 : currentEventSpecificData.m_Winsteak;
                _modeOpponent.MatchesWon = currentEventSpecificData == null ? 0 : currentEventSpecificData.m_WinCount;
                _modeOpponent.MatchesLost = currentEventSpecificData == null ? 0 : currentEventSpecificData.m_LoseCount;
            }
            else if (_mode == eVersusMode.RIVALS)
            {
                _modeOpponent.Respect = respectPoints;
                _modeOpponent.WinStreakBest = statsData.HighestWinsteak_Rivals;
                _modeOpponent.WinStreak = statsData.Winstreak_Rivals;
                _modeOpponent.MatchesWon = statsData.WinCount_Rivals;
                _modeOpponent.MatchesLost = statsData.LoseCount_Rivals;

                // The defense slot count is taken from the rival opponent's defense list, and the
                // opponent level is copied into the rival data.
                _modeOpponent.DefenseSlots = GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.DefenseTeamList.Count;
                GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.XpLevel = _modeOpponent.Level;
            }

        }
        else
        {
            //isBot=true 
            _modeOpponent.Pic = user.GetPic();
            _modeOpponent.Name = user.userName;
            _modeOpponent.DisplayName = AsyncGameManager.GetInstance.GetUserName(user);
            // A bot is the player's level or one above, since integer Random.Range excludes its
            // upper bound.
            _modeOpponent.Level = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel + UnityEngine.Random.Range(0, 2);
            EventSpecificData eventSpecificData = null;
            // For bots, season respect is read from the player's own event data, not the
            // opponent's.
            if (seasons != null && seasons.activeSeasons != null)
            {
                eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(seasons.activeSeasons.league.id);
                if (eventSpecificData != null)
                {
                    respectPoints = (long)Mathf.Max(0, eventSpecificData.m_RepectPoints);
                }
            }

            if (_mode == eVersusMode.SINGLE)
            {
                //Sample Respect Points

                PVP_1v1_CONFIG myPvPConfig = GameManager.Instance.m_gameVariables.m_PvP_1v1_Config;

                // The respect base is the player's 1v1 respect, raised to at least
                // BaseRespectPoints.
                long myRespectPoints = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_1v1 < myPvPConfig.BaseRespectPoints ?
                myPvPConfig.BaseRespectPoints : GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_1v1;

                // This first Respect only feeds MatchesWon and is replaced below. With base 100
                // and own respect 250, a factor of 1.2 gives 300, and MatchesWon is floor(3 + 0.5)
                // = 3.
                _modeOpponent.Respect = GetRandomforFakeStatsValue(myRespectPoints, 1f, 1.4f);
                // Dividing by the base turns respect into an estimated win count before rounding.
                float tempNum = ((float)_modeOpponent.Respect / (float)GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.BaseRespectPoints);
                int myMatchesWon = Mathf.FloorToInt(tempNum + 0.5f);
                _modeOpponent.MatchesWon = (int)myMatchesWon;

                // Streaks and losses are fractions of wins. With 10 wins the best streak is 4–6,
                // the streak 2–4 and the losses 6–7, never below 1.
                _modeOpponent.WinStreakBest = (int)GetRandomforFakeStatsValue((int)_modeOpponent.MatchesWon, 0.4f, 0.6f);
                _modeOpponent.WinStreak = (int)GetRandomforFakeStatsValue((int)_modeOpponent.MatchesWon, 0.2f, 0.4f);
                _modeOpponent.MatchesLost = (int)GetRandomforFakeStatsValue((int)_modeOpponent.MatchesWon, 0.6f, 0.7f);

                long myrs = respectPoints < myPvPConfig.BaseRespectPoints ?
                            myPvPConfig.BaseRespectPoints : respectPoints;

                // Final respect scales the season respect, raised to at least BaseRespectPoints,
                // by 1.0–1.4.
                _modeOpponent.Respect = GetRandomforFakeStatsValue(myrs, 1f, 1.4f);
            }
            else if (_mode == eVersusMode.TAG)
            {
                // Tag bots read the player's counters for the current event.
                EventSpecificData currentEventSpData = null;
                if (currentEventData != null)
                {
                    currentEventSpData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(currentEventData.league.id);
                }

                // A missing record starts from 0 before the floor below.
                long myRespectPoints = currentEventSpData == null ? 0 : currentEventSpData.m_RepectPoints;
                PVP_TAG_CONFIG myPvPConfig = null;

                // currentEventData must be set here; its sponsorship and tag player count choose
                // the config.
                if (currentEventData.IsSponsored)
                {
                    myPvPConfig = GameManager.Instance.m_gameVariables.m_PVP_Tag_Config_EllaRex;
                }
                else
                {
                    if (currentEventData.TagPlayerCount == 2)
                    {
                        myPvPConfig = GameManager.Instance.m_gameVariables.m_PvP_Tag_Config;
                    }
                    else if (currentEventData.TagPlayerCount == 3)
                    {
                        myPvPConfig = GameManager.Instance.m_gameVariables.m_PvP_Tag_Config_3v3;
                    }
                }

                // Respect never falls below the config's base.
                myRespectPoints = myRespectPoints < myPvPConfig.BaseRespectPoints ? myPvPConfig.BaseRespectPoints : myRespectPoints;

                // One random factor drives both respect and wins, so the two stay proportional.
                float randVar = UnityEngine.Random.Range(1f, 1.4f);//To generate Random Stats for Bots.

                // The shared-factor overload is used so that wins below can reuse randVar.
                _modeOpponent.Respect = GetRandomforFakeStatsValue(myRespectPoints, randVar);

                // Without event data wins are floor(1 + 0.5) = 1. With 4 wins and a factor of 1.2
                // they are floor(4.8 + 0.5) = 5.
                _modeOpponent.MatchesWon = Mathf.FloorToInt((currentEventSpData == null ? 1f : currentEventSpData.m_WinCount * randVar) + 0.5f);
                _modeOpponent.WinStreakBest = (int)GetRandomforFakeStatsValue((int)_modeOpponent.MatchesWon, 0.4f, 0.6f);
                _modeOpponent.WinStreak = (int)GetRandomforFakeStatsValue((int)_modeOpponent.MatchesWon, 0.2f, 0.4f);
                _modeOpponent.MatchesLost = (int)GetRandomforFakeStatsValue((int)_modeOpponent.MatchesWon, 0.6f, 0.7f);
                long rs = respectPoints < myPvPConfig.BaseRespectPoints ?
                         myPvPConfig.BaseRespectPoints : respectPoints;

                _modeOpponent.Respect = GetRandomforFakeStatsValue(rs, 1f, 1.4f);
            }
            else if (_mode == eVersusMode.RIVALS)
            {
                //Sample Respect Points
                PVP_RIVALS_CONFIG myPvPConfig = GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config;

                // Same derivation as single, using the player's rivals respect and the rivals
                // config.
                long myRespectPoints = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_Rivals < myPvPConfig.BaseRespectPoints ?
                myPvPConfig.BaseRespectPoints : GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_Rivals;

                // respect / BaseRespectPoints, rounded, gives the bot's wins, as in single.
                _modeOpponent.Respect = GetRandomforFakeStatsValue(myRespectPoints, 1f, 1.4f);
                float tempNum = ((float)_modeOpponent.Respect / (float)GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.BaseRespectPoints);
                int myMatchesWon = Mathf.FloorToInt(tempNum + 0.5f);
                _modeOpponent.MatchesWon = (int)myMatchesWon;

                _modeOpponent.WinStreakBest = (int)GetRandomforFakeStatsValue((int)_modeOpponent.MatchesWon, 0.4f, 0.6f);
                _modeOpponent.WinStreak = (int)GetRandomforFakeStatsValue((int)_modeOpponent.MatchesWon, 0.2f, 0.4f);
                _modeOpponent.MatchesLost = (int)GetRandomforFakeStatsValue((int)_modeOpponent.MatchesWon, 0.6f, 0.7f);
                _modeOpponent.DefenseSlots = GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.DefenseTeamList.Count;
                GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.XpLevel = _modeOpponent.Level;

                // The season respect is again raised to the config base before the final scaling.
                long myrs = respectPoints < myPvPConfig.BaseRespectPoints ?
                            myPvPConfig.BaseRespectPoints : respectPoints;

                _modeOpponent.Respect = GetRandomforFakeStatsValue(myrs, 1f, 1.4f);
            }
        }

        // Progression - Register the user with the correct progression data for the current mode
        if (_mode == eVersusMode.SINGLE)
        {
            // Each mode keeps its own opponent record; tag stores it on the current event.
            GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.InitOpponent(user);
        }
        else if (_mode == eVersusMode.TAG)
        {
            GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.InitOpponent(user);
        }
        else if (_mode == eVersusMode.RIVALS)
        {
            GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.InitOpponent(user);
        }
    }

    /// <summary>
    /// Scales val by a random factor between minPer and maxPer and rounds half up; results of 0 or
    /// less become 1. For example 10 with factor 0.45 gives floor(4.5 + 0.5) = 5, and 0 gives 1.
    /// </summary>
    public int GetRandomforFakeStatsValue(int val, float minPer, float maxPer)
    {
        float RandNum = UnityEngine.Random.Range(minPer, maxPer);
        // val passes through its string form into Utility.ParseStrToFloat, with 0 as the fallback.
        float refVal = Utility.ParseStrToFloat(val.ToString(), 0f);
        float resultNum = refVal * RandNum + 0.5f;
        int retNum = Mathf.FloorToInt(resultNum);

        // The floor of 1 keeps generated stats from showing zero.
        if (retNum <= 0)
            retNum = 1;

        return retNum;
    }

    /// <summary>
    /// Long overload: the same scaling but floored without the +0.5, so 10 × 1.39 gives 13.
    /// FloorToInt returns an int, so the result stays in int range.
    /// </summary>
    public long GetRandomforFakeStatsValue(long val, float minPer, float maxPer)
    {
        float RandNum = UnityEngine.Random.Range(minPer, maxPer);
        float refVal = Utility.ParseStrToFloat(val.ToString(), 0f);
        // No half-up rounding here, unlike the int overload.
        float resultNum = refVal * RandNum;
        long retNum = Mathf.FloorToInt(resultNum);

        if (retNum <= 0)
            retNum = 1;

        return retNum;
    }

    /// <summary>
    /// Uses a factor chosen by the caller, so one random draw can be shared. 200 × 1.25 gives 250,
    /// and 0 or less becomes 1.
    /// </summary>
    public long GetRandomforFakeStatsValue(long val, float randPrecentage)
    {
        float refVal = Utility.ParseStrToFloat(val.ToString(), 0f);
        float resultNum = refVal * randPrecentage;
        long retNum = Mathf.FloorToInt(resultNum);

        if (retNum <= 0)
            retNum = 1;

        return retNum;
    }


    /// <summary>
    /// Public hook to redraw the stat bar for the current state.
    /// </summary>
    public void RefreshStats()
    {
        LoadStats(_state);
    }

    /// <summary>
    /// Fills the four stat slots for the stored mode, slides the bar in on squad-type screens and
    /// out otherwise, and updates the shards. While _modeProgress is set, values come from
    /// PanelMenuVersusProgress.Progress instead of saved data.
    /// </summary>
    private void LoadStats(eVersusState state)
    {

        // First Stat
        PvPStatsData data = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData;
        // squad decides whether the bar is shown; target is its resting y.
        bool squad = false;
        float target = 0f;

        // Season
        PvPSeasons seasons = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
        long respectPoints = 0;
        if (seasons != null && seasons.activeSeasons != null)
        {
            // The bar's respect is the active season's score, clamped at 0.
            respectPoints = (long)Mathf.Max(0, (float)seasons.activeSeasons.Score);
        }

        // The bar shows on RIVALS and PROGRESS, and on SELECT_TEAM except in rivals.
        switch (state)
        {
            case eVersusState.RIVALS:
            case eVersusState.PROGRESS:
                squad = true;
                break;
            case eVersusState.SELECT_TEAM:
                // Rivals team select keeps the bar hidden.
                squad = _mode != eVersusMode.RIVALS;
                break;
        }

        // Passed to the respect stat: true only while the active season has started.
        bool isStatsSet = (seasons != null && seasons.activeSeasons != null && seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Started);

        switch (_mode)
        {
            case eVersusMode.SINGLE:
                // Respect shows the snapshot value during a pending result and the season score
                // otherwise.
                statObjects[0].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_SEASON_RESPECT"), ("" + (_modeProgress ? PanelMenuVersusProgress.Progress.Respect : respectPoints)), "IconRespectSmall", isStatsSet);//Changed for seasons
                statObjects[1].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_WINBEST"), "" + (_modeProgress ? PanelMenuVersusProgress.Progress.WinStreakBest : data.HighestWinstreak_1v1));
                statObjects[2].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_WINSTREAK"), "" + (_modeProgress ? PanelMenuVersusProgress.Progress.WinStreak : data.Winstreak_1v1));
                // NGUI colour tags draw wins green and losses red. While a result is pending one
                // win is taken off the total, so 12 saved wins show as 11.
                statObjects[3].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_WINRATE"), string.Format("[00FF00]{0}[-] - [FF0000]{1}", data.WinCount_1v1 - (_modeProgress ? 1 : 0), data.LoseCount_1v1));
                break;
            case eVersusMode.TAG:
                EventSpecificData currentEventSpecificData = null;
                if (_modeEvent != null)
                {
                    currentEventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(_modeEvent.league.id);
                }

                // Tag streak comes from the player's record for the mode event, or 0 without one.
                int winStreak = currentEventSpecificData == null ? 0 : currentEventSpecificData.m_Winsteak;

                statObjects[0].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_WINSTREAK"), "" + (_modeProgress ? PanelMenuVersusProgress.Progress.WinStreak : winStreak));
                // The multiplier comes from the player's tag multiplier table for the shown win
                // streak and the event.
                statObjects[1].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_MULTIPLIER"), "" + GameManager.Instance.MyPlayerData.GetMutiplierforTag((_modeProgress ? PanelMenuVersusProgress.Progress.WinStreak : winStreak), _modeEvent).Multiplier);

                if (_modeEvent != null && _modeEvent.IsSponsored)
                {
                    // Negative or missing event scores show as 0.
                    statObjects[2].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_SPONSORED"), "" + (_modeProgress ? PanelMenuVersusProgress.Progress.EventScore : (_modeEvent != null && _modeEvent.Score >= 0 ? _modeEvent.Score : 0)));
                    statObjects[3].DisableStat();
                }
                else
                {
                    statObjects[2].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_MILESTONE_CURRENT"), "" + (_modeProgress ? PanelMenuVersusProgress.Progress.EventScore : (_modeEvent != null && _modeEvent.Score >= 0 ? _modeEvent.Score : 0)));
                    // The next milestone reads the progress snapshot's milestone index while a
                    // result is pending, and the event's own reward index otherwise.
                    statObjects[3].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_MILESTONE"), _modeProgress ? GetNextMilestoneText(_modeEvent, PanelMenuVersusProgress.Progress.EventMilestone) : GetNextMilestoneText(_modeEvent));
                }
                break;
            case eVersusMode.RIVALS:
                statObjects[0].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_SEASON_RESPECT"), ("" + (_modeProgress ? PanelMenuVersusProgress.Progress.Respect : respectPoints)), "IconRespectSmall", isStatsSet);//Changed for seasons
                // The defense stat is the defense team's total rating rounded up.
                statObjects[1].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_DEFENSE"), Mathf.CeilToInt(GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).GetTotalRating(true)).ToString());
                statObjects[2].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_WINSTREAK"), "" + (_modeProgress ? PanelMenuVersusProgress.Progress.WinStreak : data.Winstreak_Rivals));
                statObjects[3].EnableStat(I2.Loc.ScriptLocalization.Get("k_VS_STAT_WINRATE"), string.Format("[00FF00]{0}[-] - [FF0000]{1}", data.WinCount_Rivals - (_modeProgress ? 1 : 0), data.LoseCount_Rivals));

                // On the rivals base screen the bar sits lower, at y -119, instead of at 0.
                if (_state == eVersusState.RIVALS)
                    target = -119f;
                break;
        }

        // Redo Grid
        gridStats.Reposition();

        // Hide/Show info
        if (squad)
        {
            // When shown, the bar eases to target in 0.5 s; when hidden, it eases to y 512 in 0.25
            // s.
            TweenPosition.Begin(objStats, 0.5f, new Vector3(0f, target)).method = UITweener.Method.EaseInOut;
        }
        else
        {
            TweenPosition.Begin(objStats, 0.25f, new Vector3(0f, 512f)).method = UITweener.Method.EaseInOut;
        }

        // Shards
        if (_mode == eVersusMode.RIVALS)
        {
            // Rivals never shows pending shards.
            statShards.SetShards(eGameMode.PVP_EVENT, eDifficulty.EASY, false, false);
        }
        else
        {
            statShards.SetShards(eGameMode.PVP_EVENT, eDifficulty.EASY, _modeProgress, _modeProgress); // kind of hack but [VS] EVENT is not the proper gameMode to ask
        }
    }

    /// <summary>
    /// Endless income ticker. Every 0.5 s it passes the last income state to
    /// panelRivals.UpdateIncome and keeps what comes back. It ends only through StopCoroutine or
    /// StopAllCoroutines.
    /// </summary>
    private IEnumerator DelayedUpdateIncome()
    {
        SquadIncome squadIncome = GameManager.Instance.ProgressionData.PvPRivalData.SquadIncomeObj;
        eCoinGenerationStates state = squadIncome.State;
        // The first SetIncome call treats the previous state as None, so the display starts fresh.
        panelRivals.SetIncome(eCoinGenerationStates.None, state);
        while (true)
        {
            // Feeding the returned state back lets UpdateIncome see state changes between ticks.
            state = panelRivals.UpdateIncome(squadIncome, state);
            yield return new WaitForSeconds(0.5f);
        }
    }

    //Since in PVP mode, the progress panel will finish tallying progress immediately and no more event occurance when it finish.
    //Hence, no proper timing to trigger this.
    private void OnVersusProgressBegin()
    {
        stateProgress = true;
        // The blocker stays up until OnVersusProgressComplete hides it.
        UIManager.Instance.ShowBlocker();
    }

    /// <summary>
    /// Entry for the progress animation. A pending result runs the matching tally coroutine:
    /// DelayedVersusProgress for single and tag, DelayedVersusProgressRivals for rivals. With
    /// nothing pending it finishes at once and may offer an upgrade.
    /// </summary>
    private void OnVersusProgress()
    {
        switch (_mode)
        {
            case eVersusMode.SINGLE:
            case eVersusMode.TAG:

                if (_modeProgress)
                {
                    // Stopping before starting makes a second call restart the tally instead of
                    // running two.
                    StopCoroutine("DelayedVersusProgress");
                    StartCoroutine("DelayedVersusProgress");
                }
                else goto default;

                break;
            case eVersusMode.RIVALS:

                // Rivals waits for the node animation, so it has its own coroutine.
                if (_modeProgress)
                {
                    StopCoroutine("DelayedVersusProgressRivals");
                    StartCoroutine("DelayedVersusProgressRivals");

                }
                else goto default;

                break;
            default:
                // Nothing to tally, so it completes instantly.
                OnVersusProgressComplete(true);

                //Offers
                if (!_modeProgress && TutorialManager.Tutorial == eTutorial.NONE && !PopupManager.GetInstance.PopupActive)
                {
                    // The offer appears only when no tutorial or popup is active; a null offer
                    // shows nothing.
                    UpgradeOfferItem upgrade = GameManager.Instance.MyWareHouse.My_Upgrade_OfferData.GetUpgradeOffer(1, false);
                    if (upgrade != null)
                    {
                        PopupManager.GetInstance.ActivatePopUp<PanelPopupUpgradeOffer>("PanelPopupUpgradeOffer", string.Empty, OnPopupUpgrade).ShowPopup(upgrade, eGameMode.PVP_EVENT, false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Upgrade offer buttons. Close reports the closure; the centre button opens the store's
    /// currency page, reports, then closes; the right or any other button just closes.
    /// </summary>
    private void OnPopupUpgrade(string tag, PopupButtonClick button, object obj)
    {
        PopUpBase pop = obj as PopUpBase;

        switch (button)
        {
            case PopupButtonClick.CloseButtonClick:
                RGA.On_UpgradeItemPurchased("Close", false, default(NorneRex.dm));
                break;
            case PopupButtonClick.CenterButtonClick:
                // Opens the currency category before the menu switches to the store.
                PanelMenuStore.OnStoreCategoryNavigationEvent(eItemCategory.CURRENCY, 0, true, false);
                UIManager.OnMenuUITransitionEvent(UIManager.MenuState.STORE);
                RGA.On_UpgradeItemPurchased("UnSuccessful", false, default(NorneRex.dm));
                goto default;
            case PopupButtonClick.RightButtonClick:
                goto default;
            default:
                pop.ClosePopup(true);
                break;
        }
    }

    /// <summary>
    /// Abandons the current rival run from the node or rivals screen. It records a loss and resets
    /// the streak, clears the run and the opponent, starts cooldowns, saves, and returns to the
    /// rivals base. Other states or modes do nothing.
    /// </summary>
    private void OnVersusProgressReset()
    {
        switch (_state)
        {
            case eVersusState.SELECT_NODE:
            case eVersusState.RIVALS:
                switch (_mode)
                {
                    case eVersusMode.RIVALS:
                        //to decrease the match-count here
                        if (searchSessions != null)
                            BriviTecMultiplayer.Instance.CurrentPlayer.sessions.sessionList.Remove(BriviTecMultiplayer.Instance.CurrentSession);

                        // Progression and session id are cleared before SendSessionData; the
                        // session flag is turned off after it.
                        GameManager.Instance.ProgressionData.PvPRivalData.EpisodeProgressionData = null;
                        // The shared node index and the local one are both reset to 0.
                        GameManager.Instance.ProgressionData.PvPRivalData.CurrentNodeIndex = nodeIndex = 0;
                        GameManager.Instance.ProgressionData.PvPRivalData.ActiveSessionID = string.Empty;
                        GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.ResetWinStreak_Rivals();
                        GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.LoseCount_Rivals++;

                        // Reports the run as a loss with a score of 0.
                        GameManager.Instance.ProgressionData.PvPRivalData.SendSessionData(BriviTecMultiplayer.RG_Result_Type.Loss, 0);
                        GameManager.Instance.ProgressionData.PvPRivalData.IsPvPRivalSessionOn = false;

                        // User is cleared on the old opponent object before the reference itself
                        // is dropped.
                        GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.User = null;
                        GameManager.Instance.ProgressionData.PvPRivalData.OpponentData = null;

                        GameManager.Instance.MyPlayerData.SetPvpCooldowns();
                        // Squad picks for the rival team are cleared so the next run starts empty.
                        GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_RIVAL).ResetAllPlayerSelections();

                        // Save(true, true) writes the reset state at once.
                        GameManager.Instance.MySaveData.Save(true, true);

                        // to make the updated states to take affect
                        if (PanelConnecting.OnDisplayConnectEvent != null)
                        {
                            PanelConnecting.OnDisplayConnectEvent(string.Empty);
                        }

                        State = eVersusState.RIVALS;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Tally for single and tag. It waits 0.5 s, runs the progress panel's tally, waits for that
    /// and one more frame, then completes.
    /// </summary>
    private IEnumerator DelayedVersusProgress()
    {
        yield return new WaitForSeconds(0.5f);
        panelProgress.TallyProgress();

        // Polls every frame until the panel reports its tally finished.
        while (panelProgress.ProgressActive)
        {
            yield return 0;
        }
        yield return 0;

        // false means the completion uses transitions rather than snapping.
        OnVersusProgressComplete(false);
    }

    /// <summary>
    /// Tally for rivals. It waits for the node-select progress animation. If the run has ended, it
    /// plays the completion effect and shows the completion, episode reward and overdrive popups
    /// one at a time, then shows the progress panel and tallies before completing.
    /// </summary>
    private IEnumerator DelayedVersusProgressRivals()
    {
        GameManager gameManager = GameManager.Instance;
        // Read before anything waits: the run counts as complete when the rival session is already
        // off.
        bool episodeComplete = !gameManager.ProgressionData.PvPRivalData.IsPvPRivalSessionOn;
        string title = string.Empty;

        bool progressActive = true;
        // The callback clears progressActive when the node animation ends; the loop yields one
        // frame at a time until then.
        PanelMenuNodeSelect.OnProgressNodeEvent(() => progressActive = false);
        while (progressActive)
        {
            yield return 0;
        }

        if (episodeComplete)
        {
            // The effect starts before the popups so that it plays behind them.
            vfxComplete.PlayParticle();

            // Stays empty when the opponent record has no user.
            string userName = string.Empty;
            if (gameManager.ProgressionData.PvPRivalData.OpponentData.User != null)
            {
                userName = AsyncGameManager.GetInstance.GetUserName(gameManager.ProgressionData.PvPRivalData.OpponentData.User);
            }

            // Fancy Pants Prompt
            PanelPopupOk popupOk = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupEpisodeComplete", string.Empty, null);
            // Random.Range(1, 6) on ints picks one of five description keys, suffixes 1 to 5; the
            // opponent's name fills the format.
            popupOk.ShowPopup(I2.Loc.ScriptLocalization.Get("k_VS_RIVAL_COMPLETE"), string.Format(I2.Loc.ScriptLocalization.Get("k_VS_RIVAL_COMPLETE_DESC_" + UnityEngine.Random.Range(1, 6)), userName), false);
            // Each popup is waited out by polling PopupActive every frame, so the popups appear
            // one after another.
            while (PopupManager.GetInstance.PopupActive)
            {
                yield return 0;
            }

            // Rewards - Episode
            Reward rewards = gameManager.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[0].m_difficultyReward;
            // GenerateValidRewardList filters the episode's reward items; an empty or null result
            // skips the reward popup.
            List<RewardItem> itemList = Utility.GenerateValidRewardList(rewards.ItemList);

            if (itemList != null && itemList.Count > 0)
            {
                PanelPopupItemReward popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);
                // The reward popup lists the filtered items under the rival rewards title.
                popupRewards.ShowPopup(I2.Loc.ScriptLocalization.Get("k_VS_RIVAL_REWARDS"), itemList);
                while (PopupManager.GetInstance.PopupActive)
                {
                    yield return 0;
                }
            }

            // Repeats while DisplayOverdriveRewards keeps returning true, waiting out each popup
            // it opens.
            while (RewardAnalyser.DisplayOverdriveRewards(null))
            {
                while (PopupManager.GetInstance.PopupActive)
                {
                    yield return 0;
                }
            }

            // Reset, in case
            GameManager.Instance.ProgressionData.PvPRivalData.EpisodeProgressionData = null;
            GameManager.Instance.ProgressionData.PvPRivalData.CurrentNodeIndex = 0;

        }
        // Wait a frame, to allow the vfx to begin
        yield return new WaitForEndOfFrame();

        // Only a finished run shows the progress panel; otherwise the coroutine completes right
        // away.
        if (episodeComplete)
        {
            // PROGRESS is entered first, and the tally waits until the panel finishes its
            // transition.
            State = eVersusState.PROGRESS;
            // Wait Till Panel is done transitioning 
            while (panelProgress.InTransition)
            {
                yield return 0;
            }

            // Progress Tally
            panelProgress.TallyProgress();
            // Waits for the tally to finish before clearing the run.
            while (panelProgress.ProgressActive)
            {
                yield return 0;
            }

            // Clears the pending result and the node before completing.
            _modeProgress = false;
            _modeProgressIndex = nodeIndex = 0;
            GameManager.Instance.ProgressionData.PvPRivalData.EpisodeProgressionData = null;
        }

        // Runs in both cases so that the blocker always lifts.
        OnVersusProgressComplete(false);
    }

    /// <summary>
    /// Common end of every progress path. It clears shards and pending flags, hides the blocker,
    /// redraws stats, uploads sponsored tag progress, checks menu tutorials and restarts the income
    /// loop.
    /// </summary>
    private void OnVersusProgressComplete(bool instant)
    {
        _modeShards = 0;
        _modeProgress = false;
        stateProgress = false;

        // Lifts the blocker raised in OnVersusProgressBegin.
        UIManager.Instance.HideBlocker();
        LoadStats(_state);

        if (_mode == eVersusMode.TAG)
        {
            EventData currentEvt = GameManager.Instance.CurrentEvent;
            if (currentEvt != null && currentEvt.mode == eGameMode.PVP_EVENT && currentEvt.IsSponsored)
            {
                // A sponsored tag event posts its score in a coroutine that is not awaited here.
                StartCoroutine(SendSponsoredEvtProgress(currentEvt));
            }
        }

        // Lets the menu check for a tutorial now that input is free.
        UIManager.Instance.GetMenuTutorialActive();
        StopCoroutine("DelayedUpdateIncome");
        StartCoroutine("DelayedUpdateIncome");
    }

    private void OnSearchUsersSuccessEvent(List<RG_User> users, string tag)
    {

    }

    /// <summary>
    /// Hides the connecting overlay after a failed user search.
    /// </summary>
    private void OnSearchUsersFailureEvent(int code, string msg, string tag)
    {
        PanelConnecting.OnHideConnectEvent();
    }

    private void OnSelectUserForFight(RG_User user)
    {
    }

    /// <summary>
    /// Back-button map. Rivals and progress go to modes; defense goes to rivals; node select goes
    /// to rivals or modes; squad select goes to node select for rivals or opens a cancel prompt;
    /// team select closes its list first. Any other state opens the quit prompt. Input is ignored
    /// mid-transition and shows a toast during a tally.
    /// </summary>
    private void OnVersusBack()
    {
        // Ignored while this panel or a state change is animating.
        if (InTransition || stateTransition)
        {
            return;
        }
        // Back is refused during a tally, with a toast instead.
        if (stateProgress)
        {
            UIManager.OnMenuShowToastEvent();
            return;
        }

        switch (_state)
        {
            case eVersusState.RIVALS:

                State = eVersusState.MODES;

                break;
            case eVersusState.MATCH:

                //Prompt if rival-match
                if (_mode != eVersusMode.RIVALS || string.IsNullOrEmpty(GameManager.Instance.ProgressionData.PvPRivalData.ActiveSessionID))
                {
                    // Leaving a found match asks for confirmation unless a rival session is
                    // active, in which case it goes straight to the rivals base. The prompt's
                    // "back" tag sends a confirmed exit to MODES.
                    CallYesNoPopup(I2.Loc.ScriptLocalization.Get("k_POP_VS_CANCEL_TITLE"), I2.Loc.ScriptLocalization.Get("k_POP_VS_CANCEL_DESC"), "back");
                }
                else
                {
                    State = eVersusState.RIVALS;
                }

                break;
            case eVersusState.PROGRESS:

                State = eVersusState.MODES;

                break;
            case eVersusState.SELECT_DEFENSE:

                State = eVersusState.RIVALS;

                break;

            case eVersusState.SELECT_NODE:

                switch (_mode)
                {
                    case eVersusMode.RIVALS:
                        // Rivals node select returns to the rival base; other modes return to the
                        // tiles.
                        State = eVersusState.RIVALS;
                        break;
                    default:
                        State = eVersusState.MODES;
                        break;
                }

                break;
            case eVersusState.SELECT_SQUAD:

                switch (_mode)
                {
                    case eVersusMode.RIVALS:
                        // Rivals squad select goes back one step to the node map.
                        State = eVersusState.SELECT_NODE;
                        break;
                    default:
                        CallYesNoPopup(I2.Loc.ScriptLocalization.Get("k_POP_VS_CANCEL_TITLE"), I2.Loc.ScriptLocalization.Get("k_POP_VS_CANCEL_DESC"), "back");
                        break;
                }

                break;
            case eVersusState.SELECT_TEAM:

                if (PanelMenuSquadSelectTeam.ListActive)
                {
                    // An open list inside team select closes first; a second back leaves the
                    // screen.
                    PanelMenuSquadSelectTeam.OnListBackEvent();
                }
                else
                {
                    switch (_mode)
                    {
                        case eVersusMode.RIVALS:
                            State = eVersusState.RIVALS;
                            break;
                        default:
                            State = eVersusState.MODES;
                            break;
                    }
                }

                break;
            default:

                // Back on modes, locked or any other state offers to quit.
                UIManager.OnMenuQuitPopupEvent();
                break;
        }
    }

    /// <summary>
    /// Starts a search. It is ignored mid-transition, within 0.5 s of the last search or when
    /// offline. It records the type, name and time, then debits the mode cost, or calls
    /// OnFindMatchDebit(true) directly.
    /// </summary>
    private void OnVersusSearch(eVersusSearch type, string name)
    {
        // CanSearch enforces the 0.5 s gap.
        if (InTransition || !CanSearch) return;

        // No search is made without a network connection, and no message is shown.
        if (!GameManager.Instance.IsNetworkAvailable)
        {
            return;
        }

        searchType = type;
        searchName = name;
        searchTime = Time.realtimeSinceStartup;

        // The cost's ayp value cast to int; 0 or less skips the wallet.
        int matchCost = (int)_modeMatchCost.ayp;

        if (matchCost > 0)
        {
            // The wallet calls OnFindMatchDebit with the debit result.
            GameManager.Instance.MyPlayerData.MyWallet.DebitCurrency(_modeMatchCost.ayo, matchCost, "VersusSearch", 1, OnFindMatchDebit);
        }
        else
        {
            OnFindMatchDebit(true);
        }
    }

    /// <summary>
    /// Selects a mode and moves to its first screen; ignored during transitions or a tally. Only
    /// single reports entry here; tag reports it in AttemptSelectEvent.
    /// </summary>
    private void OnVersusModeSelect(eVersusMode mode)
    {
        if (InTransition || stateProgress) return;

        // transition true moves to team select or the rivals base.
        SelectMode(mode, true);

        if (mode == eVersusMode.SINGLE)
        {
            RGA.OnPVPEnter(false, false, null);
        }
    }

    /// <summary>
    /// Null events and calls during a transition or a tally are ignored; eligibility is checked
    /// before selecting.
    /// </summary>
    private void OnVersusEventSelect(EventData data)
    {
        if (InTransition || stateProgress || data == null) return;

        AttemptSelectEvent(data);
    }

    /// <summary>
    /// The rewards and leaderboard buttons share LoadLeaderboard; the rewards flag picks the popup
    /// type.
    /// </summary>
    private void OnVersusEventRewards(EventData data)
    {
        if (InTransition || stateProgress || data == null) return;

        LoadLeaderboard(data, true, false);
    }

    private void OnVersusEventLeaderboard(EventData data)
    {

        if (InTransition || stateProgress || data == null) return;

        LoadLeaderboard(data, false, false);
    }

    /// <summary>
    /// The season is reloaded only on the modes screen and when asked; otherwise just the tiles are
    /// rebuilt.
    /// </summary>
    private void OnVersusEventRefresh(bool season)
    {
        if (_state == eVersusState.MODES && season)
            LoadSeason(false);
        else LoadEvents();
    }

    /// <summary>
    /// Opens defense editing only for a slot unlocked at the player's current level; ignored during
    /// a transition or the tutorial window.
    /// </summary>
    private void OnRivalsDefenseSelect(int index)
    {
        if (InTransition || stateTutorial) return;

        if (GameManager.Instance.MyPlayerData.RivalDefenseTeam.GetSlotUnlocked(index, (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel))
        {
            // The slot is remembered for OnSquadSelectDefense.
            defenseIndex = index;
            State = eVersusState.SELECT_DEFENSE;
        }
    }

    private void OnRivalsDefenseSynergy(int index)
    {
        if (InTransition || stateTutorial) return;

        // Synergy view is handled entirely by the rivals panel.
        panelRivals.LoadSynergy(index);
    }

    /// <summary>
    /// Starts a revenge match for session sess_id. It needs the 0.5 s search gap, a non-empty
    /// session list and a matching session that CanTakeRevenge. Then it clears rival progress,
    /// stores the id, listens once for the opponent and requests it.
    /// </summary>
    public void OnRivalsRevengeSelect(string sess_id)
    {
        if (InTransition || !CanSearch) return;

        // Taken from the current player, which OnVersusProgressReset later checks.
        searchSessions = BriviTecMultiplayer.Instance.CurrentPlayer.sessions.sessionList;
        if (searchSessions == null || searchSessions.Count == 0 || string.IsNullOrEmpty(sess_id))
            return;

        // Sessions are matched on their id.
        RG_Session session = searchSessions.Find(x => x.id == sess_id);
        if (session == null || !session.CanTakeRevenge)
            return;

        GameManager.Instance.ProgressionData.PvPRivalData.EpisodeProgressionData = null;
        GameManager.Instance.ProgressionData.PvPRivalData.ActiveSessionID = sess_id;
        // OnSelectRevengeOpponent removes this subscription itself after it runs.
        AsyncMessageManager.SelectOpponentEvent += OnSelectRevengeOpponent;
        BriviTecMultiplayer.Instance.TakeRevenge(session, true);
        // Revenge shares the search cooldown.
        searchTime = Time.realtimeSinceStartup;
        // The overlay stays until a save-data callback hides it.
        PanelConnecting.OnDisplayConnectEvent(I2.Loc.ScriptLocalization.Get("k_CONNECT_FETCH"));
    }

    /// <summary>
    /// After a node is chosen, an editable team goes to team select. A fixed team goes straight to
    /// the squad screen on fight 0, using the rival run's current node when a run is active.
    /// </summary>
    private void OnSelectNode(int node, int fight)
    {
        if (InTransition) return;

        //If Team Editable, activate team select, otherwise continue to squad select
        if (GameManager.Instance.MyPlayerData.MyTeam.GetTeam(_mode).TeamEditable)
            State = eVersusState.SELECT_TEAM;
        else
        {
            // Squad select always starts on the node's first fight.
            fightIndex = 0;
            if (GameManager.Instance.ProgressionData.PvPRivalData.IsPvPRivalSessionOn)
            {
                nodeIndex = GameManager.Instance.ProgressionData.PvPRivalData.CurrentNodeIndex;
            }

            State = eVersusState.SELECT_SQUAD;
        }
    }

    /// <summary>
    /// Preview from rivals team select returns to node select.
    /// </summary>
    private void OnSquadPreview()
    {
        State = eVersusState.SELECT_NODE;
    }

    /// <summary>
    /// A null squad means the team screen was cancelled and the panel returns to modes; otherwise
    /// the save-and-search coroutine restarts.
    /// </summary>
    private void OnSquadSelectTeam(List<SquadInfo> squad)
    {
        if (squad != null)
        {
            StopCoroutine("DelayedSquadSelectTeam");
            // Started by name with an argument, so StopCoroutine("DelayedSquadSelectTeam") can
            // cancel an earlier run.
            StartCoroutine("DelayedSquadSelectTeam", squad);
        }
        else
        {
            // Cancelling team select leads back to the tiles.
            State = eVersusState.MODES;
        }
    }

    /// <summary>
    /// Saves the chosen team. For single and tag it then starts the paid search unless the event
    /// has ended; for rivals it waits a frame and opens node select.
    /// </summary>
    private IEnumerator DelayedSquadSelectTeam(List<SquadInfo> squad)
    {
        // Slots are written under the rivals or event game mode according to the stored mode.
        GameManager.Instance.MyPlayerData.MyTeam.GetTeam(_mode).SetCharactersForSlots(_mode == eVersusMode.RIVALS ? eGameMode.PVP_RIVAL : eGameMode.PVP_EVENT, squad, string.Empty);
        // Saved before searching so the chosen team survives a failed search.
        GameManager.Instance.MySaveData.Save(false, false);

        switch (_mode)
        {
            case eVersusMode.SINGLE:
            case eVersusMode.TAG:

                if (GameManager.Instance.IsNetworkAvailable)
                {
                    // && binds tighter than ||, so the event has ended when tag mode has no
                    // current event or when its league time has run out.
                    if (GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT && _mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent == null ||
                        GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT && _mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league.timeRemaining <= 0)
                    {
                        // Popup tagged "ok"; OnPopupButtonPressed returns to modes on any button.
                        PanelPopupOk popupOk = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "ok", OnPopupButtonPressed);
                        popupOk.ShowPopup(I2.Loc.ScriptLocalization.Get("k_EVENT_ENDED"), I2.Loc.ScriptLocalization.Get("k_EVENT_ENDED_DESC"), false);
                    }
                    else
                    {
                        // Clears the previous opponent list before a new search.
                        AsyncGameManager.GetInstance.asyncMatchMaking.ClearOpponentUserList();

                        // Debit
                        if (_modeMatchCost.huo)
                        {
                            // Debit is skipped when the cost's huo flag is false, and the search
                            // runs directly.
                            GameManager.Instance.MyPlayerData.MyWallet.DebitCurrency(_modeMatchCost.ayo, (int)_modeMatchCost.ayp, "VersusSearch", 1, OnFindMatchDebit);
                        }
                        else
                        {
                            OnFindMatchDebit(true);
                        }
                    }
                }

                // Single and tag end here; only rivals reaches node select below.
                yield break;
        }

        yield return 0;
        // One frame passes before the rival node map opens.
        State = eVersusState.SELECT_NODE;
    }

    /// <summary>
    /// Any button on these popups returns to modes and closes the popup.
    /// </summary>
    private void OnPopupButtonPressed(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        PopUpBase popUpBasee = (PopUpBase)typeobj;
        State = eVersusState.MODES;
        popUpBasee.ClosePopup(true);
    }

    /// <summary>
    /// While the team list is open, the stat bar slides off to y 512; closing the list brings the
    /// bar to 0 and enables the shards again. Rivals keeps its bar as it is.
    /// </summary>
    private void OnListToggleTeam(bool active)
    {
        if (_mode == eVersusMode.RIVALS) return;

        TweenPosition.Begin(objStats, 0.25f, new Vector3(0f, active ? 512f : 0f)).method = UITweener.Method.EaseInOut;

        if (!active)
            statShards.EnableShards();
    }

    /// <summary>
    /// Squad confirmed. The same ended-event check as team select runs first; then a non-empty
    /// squad with a first member starts the fight, and anything else backs out to node select for
    /// rivals or to modes.
    /// </summary>
    private void OnSquadSelect(List<CharacterDetails> squad)
    {
        if (GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT && _mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent == null ||
            GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT && _mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league.timeRemaining <= 0)
        {
            PanelPopupOk popupOk = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "ok", OnPopupButtonPressed);
            popupOk.ShowPopup(I2.Loc.ScriptLocalization.Get("k_EVENT_ENDED"), I2.Loc.ScriptLocalization.Get("k_EVENT_ENDED_DESC"), false);
            return;
        }

        // The first member must be non-null for the fight to start.
        if (squad != null && squad.Count > 0 && squad[0] != null)
        {
            StopCoroutine("DelayedSquadSelect");
            StartCoroutine("DelayedSquadSelect", squad);
        }
        else
        {
            // An empty pick counts as cancelling.
            switch (_mode)
            {
                case eVersusMode.RIVALS:
                    State = eVersusState.SELECT_NODE;
                    break;
                default:
                    State = eVersusState.MODES;
                    break;
            }
        }
    }

    /// <summary>
    /// Starts the fight. It sets the episode, the node and the node's first selected fight, builds
    /// both tag teams, snapshots progress for the tally after the fight, hides the menu, waits 0.75
    /// s, then switches the game state.
    /// </summary>
    private IEnumerator DelayedSquadSelect(List<CharacterDetails> squad)
    {
        // Blocks input for the whole hand-off; hidden again after the state change.
        UIManager.Instance.ShowBlocker();
        // XP level is cached before the fight, so a level-up can be detected afterwards.
        GameManager.Instance.MyPlayerData.MyXpLevels.CacheXpLevelUp();

        GameManager.Instance.CurrentEpisode = episodeData;
        // nodeIndex must be valid for the first difficulty; entry 0 of the fight list supplies the
        // fight.
        GameManager.Instance.CurrentEpisodeNode = episodeData.GetDifficulty(0).Nodes[nodeIndex];
        GameManager.Instance.CurrentFight = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[0].GetSelectedFight();

        // Tag Handle
        GameManager.Instance.MyTagManager.InitPlayerTagTeam(squad, "Player1");
        // The opponent team comes from every opponent of the chosen fight.
        GameManager.Instance.MyTagManager.InitOpponentTagTeam(GameManager.Instance.CurrentFight.GetAllOpponents(), "Player2");

        // Trigger
        PvPSeasons seasonData = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
        // Snapshot is taken before the match for the tally to use; the season is null when there
        // is no season data.
        PanelMenuVersusProgress.Progress.InitProgress(_mode, _modeEvent, (seasonData != null ? seasonData.activeSeasons : null));

        UIManager.Instance.HidePlayer();
        UIManager.Instance.HideSquadSelect();
        // Gives the hide animations time to play before the game state changes.
        yield return new WaitForSeconds(0.75f);

        // Switching to GAME leaves the menu for the fight.
        GameManager.Instance.AttemptChangeState(eGameState.GAME);
        UIManager.Instance.HideBlocker();
    }

    /// <summary>
    /// Replaces the character in the edited defense slot. The old character is removed first, and
    /// an invalid pick leaves the slot empty. Income starts on the first defense set, the profile
    /// is updated and the screen returns to the rivals base.
    /// </summary>
    private void OnSquadSelectDefense(SquadInfo info)
    {
        GameManager gameManager = GameManager.Instance;
        CharacterDetails character = null;

        // The old occupant is cleared before the new one is set.
        character = gameManager.MyPlayerData.RivalDefenseTeam.GetCharacterForSlot(defenseIndex);
        if (character != null)
        {
            gameManager.MyPlayerData.RivalDefenseTeam.SetCharacterForSlot(null, defenseIndex);
        }

        // Looked up by id and rarity among the owned characters; info.Valid false leaves null.
        character = info.Valid ? gameManager.MyPlayerData.GetOwnedCharacter(info.ID, info.Rarity).Character : null;
        gameManager.MyPlayerData.RivalDefenseTeam.SetCharacterForSlot(character, defenseIndex);

        //Start income if not running, debug for first use
        if (GameManager.Instance.ProgressionData.PvPRivalData.SquadIncomeObj.State == eCoinGenerationStates.None)
        {
            // Income starts only when it has never been set up.
            GameManager.Instance.ProgressionData.PvPRivalData.IntiateSquadIncome();
        }

        // Clears the edited slot so a later edit must choose again.
        defenseIndex = -1;
        GameManager.Instance.MyPlayerData.UpdateProfileforDefenseCharacters();
        State = eVersusState.RIVALS;
    }

    /// <summary>
    /// Shows the connecting overlay and asks for the event's leaderboards. The flags say whether
    /// the reply finishes the season banner, opens rewards or opens the leaderboard. Handlers are
    /// added for each request and removed by whichever callback handles it.
    /// </summary>
    private void LoadLeaderboard(EventData eventData, bool rewards, bool seasonInit)
    {
        PanelConnecting.OnDisplayConnectEvent(I2.Loc.ScriptLocalization.Get("k_CONNECT_MISC"));

        // Saved in fields because the reply arrives in a separate callback.
        leaderboardEvent = eventData;
        leaderboardRewards = rewards;
        leaderboardSeasonInit = seasonInit;

        BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent += OnLeaderboardSuccess;
        BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent += OnLeaderboardFailure;

        // The reply arrives through OnLeaderboardSuccess or OnLeaderboardFailure.
        GameManager.Instance.EventManager.GetLeaderboards(leaderboardEvent);
    }

    /// <summary>
    /// Turns a scores reply into leaderboard rows, then acts on the saved request flags. Replies
    /// for other leaderboards are ignored and leave the handlers attached.
    /// </summary>
    private void OnLeaderboardSuccess(RG_GameScores score, string tag)
    {
        // match with current leaderboard
        if (leaderboardEvent == null || !leaderboardEvent.HasLeaderboard(score.id))
            return;

        // asign my rank
        bool contains = false;

        // sort
        List<LeaderboardPlayer> players = new List<LeaderboardPlayer>();

        // Global rows are added in order; contains records whether the player, if they played, is
        // among them.
        if (score != null && score.global != null)
            foreach (RG_GameScore s in score.global)
            {
                // contains only becomes true for a player who has played.
                if (score.you != null && score.you.DidPlayed && !contains)
                    contains = s.userName == score.you.userName;

                //to hold the milestone-rank & score
                if (score.you != null && s.userName == score.you.userName)
                {
                    // The player's own rank and score are copied to the event for the reward
                    // popups.
                    leaderboardEvent.milestoneRank = score.you.rank;
                    leaderboardEvent.milestoneScore = score.you.score;
                }

                // Scores are floored and formatted with group separators, so 12345.6 shows as
                // 12,345 in an English culture.
                players.Add(new LeaderboardPlayer((int)s.rank, s.name, string.Format("{0:n0}", Mathf.Floor((float)s.score)),
                    score.you != null && s.userName == score.you.userName, s.GetExtraSprite()));
            }

        // Nearby rows are added only when the player was not found in the global list.
        if (!contains && score != null && score.you != null && score.nearBy != null)
        {
            foreach (RG_GameScore s in score.nearBy)
            {
                //to hold the milestone-rank & score
                if (s.userName == score.you.userName)
                {
                    leaderboardEvent.milestoneRank = score.you.rank;
                    leaderboardEvent.milestoneScore = score.you.score;
                }

                // Rows matching an existing rank and name are skipped.
                if (!players.Any(x => x.Rank == s.rank && x.Name == s.name)) //to make sure REPEATED datas are not displayed
                    players.Add(new LeaderboardPlayer((int)s.rank, s.name, string.Format("{0:n0}", Mathf.Floor((float)s.score)),
                        score.you != null && s.userName == score.you.userName, s.GetExtraSprite()));
            }
        }

        // Season path: marks seasons as initialized, shows or hides the banner and builds the
        // tiles, which completes LoadSeason.
        if (leaderboardSeasonInit)
        {
            // Set Seasons       
            seasonInit = true;

            // Same season status rules as in LoadSeason's direct path.
            PvPSeasons seasons = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;

            if (seasons.activeSeasons == null || seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Completed)
            {
                objSeason.DisableSeason(false);
            }
            else if (seasons.activeSeasons != null && seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
            {
                objSeason.EnableSeason(seasons.activeSeasons, false);
            }

            // Events
            panelModes.Enable(false);
            LoadEvents();
        }
        else if (leaderboardRewards)
        {
            // Sponsored events get their own rewards popup, without the entry count.
            if (leaderboardEvent.IsSponsored)
            {
                PanelPopupEventSponsorRewards popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupEventSponsorRewards>("PanelPopupEventSponsorRewards", string.Empty, null);
                popup.ShowPopup(leaderboardEvent, leaderboardEvent.milestoneRank);
            }
            else
            {
                PanelPopupEventRewards popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupEventRewards>("PanelPopupEventRewards", string.Empty, null);
                // Standard rewards receive the total entry count along with the rank.
                popup.ShowPopup(leaderboardEvent, leaderboardEvent.milestoneRank, score.totalEntries);
            }
        }
        else
        {
            PanelPopupLeaderboard popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupLeaderboard>("PanelPopupLeaderboard", string.Empty, null);
            // The leaderboard popup lists the gathered rows under the league name.
            popup.ShowPopup(leaderboardEvent.league.name, players);
        }

        // deregister
        BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent -= OnLeaderboardSuccess;
        BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent -= OnLeaderboardFailure;
        PanelConnecting.OnHideConnectEvent();
    }

    /// <summary>
    /// Shows the error text in an OK popup and removes both handlers and the overlay.
    /// </summary>
    private void OnLeaderboardFailure(int errorCode, string er, string tag)
    {
        PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupError);
        // The error message from the server is appended to a fixed title and text.
        popup.ShowPopup("NETWORK ERROR", "Error loading quest:\n\n" + er, false);

        // deregister
        BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent -= OnLeaderboardSuccess;
        BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent -= OnLeaderboardFailure;
        PanelConnecting.OnHideConnectEvent();
    }

    /// <summary>
    /// Close does nothing; the centre button or any other button closes the popup.
    /// </summary>
    private void OnPopupError(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        PopUpBase EventEndedPopUpp = (PopUpBase)typeobj;

        switch (buttonclicktype)
        {
            case PopupButtonClick.CloseButtonClick:
                break;
            case PopupButtonClick.CenterButtonClick:
                goto default;
            default:
                EventEndedPopUpp.ClosePopup(true);
                break;
        }
    }

    /// <summary>
    /// Only replies tagged _DummyBot belong to the bot fallback. Those remove both handlers and
    /// resume matchmaking with the profile, or fail when no profile came back.
    /// </summary>
    private void OnGetProfileSuccessEvent(RG_User user, string tag)
    {

        // Replies to other profile requests pass through untouched.
        if (tag.Contains("_DummyBot"))
        {
            BriviTecMultiplayer.OnGetProfileSuccessEvent -= OnGetProfileSuccessEvent;
            BriviTecMultiplayer.OnGetProfileFailureEvent -= OnGetProfileFailureEvent;

            if (user != null)
                OnMatchMakingSuccess(user, tag);
            else
                OnMatchMakingFailure("No Profile Found!", tag);
        }
    }

    private void OnGetProfileFailureEvent(int code, string error_msg, string tag)
    {
        if (tag.Contains("_DummyBot"))
        {
            BriviTecMultiplayer.OnGetProfileSuccessEvent -= OnGetProfileSuccessEvent;
            BriviTecMultiplayer.OnGetProfileFailureEvent -= OnGetProfileFailureEvent;
            OnMatchMakingFailure("No Profile Found!", tag);
        }
    }

    /// <summary>
    /// Matchmaking result. With dummy bots enabled and no user, it fetches the configured dummy
    /// profile and returns. Otherwise it stores the opponent and requests a real player's summary
    /// save data with the same tag, or hands a bot straight to OnGettingUserData.
    /// </summary>
    private void OnMatchMakingSuccess(RG_User user, string tag)
    {
        // LocalDummyBotsInVS equal to 1 switches on the dummy-profile fallback.
        if (GameManager.Instance.LocalDummyBotsInVS == 1 && user == null)
        {
            //API Request only for bot-profile data
            BriviTecMultiplayer.OnGetProfileSuccessEvent += OnGetProfileSuccessEvent;
            BriviTecMultiplayer.OnGetProfileFailureEvent += OnGetProfileFailureEvent;
            // Appending _DummyBot marks the tag so that the profile handlers and
            // OnGettingUserData's dummy cases recognize it.
            BriviTecMultiplayer.Instance.GetProfile(GameManager.DummyOpponent, tag + "_DummyBot");
            return;
        }

        // Without a user and without the fallback, the search fails.
        if (user == null)
        {
            OnMatchMakingFailure("No Profile Found!", tag);
            return;
        }

        // Stored before the save-data request so that OnGettingUserData can use it.
        _modeOpponent.oppUser = user;

        if (!user.bIsBot)
        {
            // The reply arrives in OnGettingUserData, whose switch reads the tag.
            AsyncGameManager.GetInstance.asyncSavedata.GetuserGameData(user.userName, "summary", tag);

            // A real player's level comes from their profile scores.
            _modeOpponent.Level = user.profileScores.level;
        }
        else
        {
            // Bots have no save data, so null data and version are passed.
            OnGettingUserData(user, null, null, tag);
        }
    }

    /// <summary>
    /// With dummy bots enabled, the first failure retries with the dummy profile. A failure already
    /// tagged _DummyBot stops there, so the retry happens once. Then the overlay hides and a
    /// visible match reloads its opponent.
    /// </summary>
    private void OnMatchMakingFailure(string msg, string tag)
    {
        if (GameManager.Instance.LocalDummyBotsInVS == 1 && !tag.Contains("_DummyBot"))
        {
            //API Request only for bot-profile data
            BriviTecMultiplayer.OnGetProfileSuccessEvent += OnGetProfileSuccessEvent;
            BriviTecMultiplayer.OnGetProfileFailureEvent += OnGetProfileFailureEvent;
            BriviTecMultiplayer.Instance.GetProfile(GameManager.DummyOpponent, tag + "_DummyBot");
            return;
        }

        // Reached on a final failure; the connecting overlay is hidden.
        PanelConnecting.OnHideConnectEvent();

        // Only a match screen with an opponent already set reloads.
        if (State == eVersusState.MATCH && _modeOpponent.oppUser != null)
            panelMatch.ReloadOpponent(_modeOpponent, true);
    }

    /// <summary>
    /// Builds the opponent from save data or, for bots, from generated characters. The tag is the
    /// mode name in lower case, "rivals", "single" or "tag", with _dummybot added for the fallback;
    /// any other tag matches no case.
    /// </summary>
    private void OnGettingUserData(RG_User user, Dictionary<string, string> dic, string version, string tag)
    {


        // Empty tags and progression syncs belong to other requests for the same event and are
        // skipped.
        if (string.IsNullOrEmpty(tag) || tag == "progressionSync")
        {
            return;
        }

        // Real players must come back with version "latest"; bots pass null and skip this check.
        if (!user.bIsBot && version != "latest")
        {
            return;
        }

        // Keeps an opponent set earlier, for example by OnMatchMakingSuccess.
        if (_modeOpponent.oppUser == null)
            _modeOpponent.oppUser = user;


        if (!user.bIsBot)
        {
            Debug.Log(" OnGettingUserData = " + user.name + " || tag = " + tag);

            // The summary is decompressed only when the compressed key is "1".
            bool compressed = dic.ContainsKey("compressed") && dic["compressed"] != null && dic["compressed"].Equals("1");

            // Missing summary data ends the handler without building an opponent.
            if (!dic.ContainsKey("summary") || dic["summary"] == null)
            {
                return;
            }

            // PlayerSaveData parses the summary string into a dictionary.
            Dictionary<string, object> saveData = PlayerSaveData.GetDictionary(dic["summary"], compressed);

            // mysummary holds the opponent's saved summary that the opponent data loads.
            string mysummary = saveData["mysummary"] as string;

            if (string.IsNullOrEmpty(tag))
            {
                return;
            }
            else if(tag == "GET_MATCHMAKING_HACK")
            {
                // This tag is replaced by the current mode name so that it reaches a mode case.
                tag = Mode.ToString();
            }

            // Lower-casing turns eVersusMode names such as RIVALS into the case labels.
            switch (tag.ToLower())
            {
                case "rivals":
                    if (!string.IsNullOrEmpty(mysummary))
                    {
                        GameManager.Instance.CurrentEpisode = null;
                        PvPRivalProgressionData rivals = GameManager.Instance.ProgressionData.PvPRivalData;
                        // Fresh opponent data from the summary; the team is cleared below so that
                        // only what is built here is used.
                        rivals.OpponentData = new PvPOpponentUserData();
                        rivals.OpponentData.LoadData(mysummary);
                        rivals.OpponentData.UserName = user.userName;
                        rivals.OpponentData.User = user;
                        // The rival data remembers the user name, which SelectMode later uses to
                        // refresh the profile.
                        rivals.UserName = user.userName;
                        //Ensure new team is at zero
                        rivals.OpponentData.OpponentTeam.Clear();

                        if (rivals.OpponentData.DefenseTeamList.Count <= 0)
                        {
                            // Opponents without a saved defense get generated male defenders.
                            GenerateRandomCharacterForBotForGender(true);
                        }
                        // Builds the rival episode from the defense list; it then becomes the
                        // current episode.
                        rivals.GenerateBasedOnDefenseList();
                        episodeData = rivals.EpisodeData;
                        GameManager.Instance.CurrentEpisode = episodeData;
                        // Stats come from the opponent's saved PvP and event data.
                        LoadOpponent(_modeOpponent.oppUser, rivals.OpponentData.OppPvPStatsData, rivals.OpponentData.OppEventSpecificDataHandler);
                        bool IsReload = false;
                        // Already being on the match screen means "find again": the opponent
                        // reloads in place and a reload is reported.
                        if (State == eVersusState.MATCH)
                        {
                            IsReload = true;
                            panelMatch.ReloadOpponent(_modeOpponent, true);
                        }
                        else
                            State = eVersusState.MATCH;


                        // Data
                        rivals.ProfilePicData = GetProfilePicData(rivals.OpponentData.AllCharactersList);
                        // Reports the search through RGA with its cost and currency fields.
                        RGA.OnRivalFindOpponent(IsReload, costOfFindMatch: (int)_modeMatchCost.ayp, currType: _modeMatchCost.ayo);
                    }

                    break;

                case "single":

                    //Setup characters(species not filled)
                    PvP1v1ProgressionData single = GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData;
                    // Single opponents are built from the opponent's full character list, filtered
                    // below.
                    single.OpponentData = new PvPOpponentUserData();
                    single.OpponentData.LoadData(mysummary);
                    single.OpponentData.UserName = user.userName;
                    single.OpponentData.OpponentTeam.Clear();
                    // The match is built around the character in the player's first slot.
                    CharacterDetails myChar = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[0].GetCharacter();

                    // The filters below narrow this list step by step.
                    List<CharacterDataSummary> matchedChar = single.OpponentData.AllCharactersList;

                    //Filtering Gender
                    if (myChar.m_IsMale)
                    {
                        // Keeps only opponent characters of the same gender as that character.
                        matchedChar = matchedChar.FindAll(x =>
                        {
                            bool val = true;
                            return GameManager.Instance.MyWareHouse.MyCharMasterCollection.IsCharacterMale(x.m_eName, x.m_eRarityType) == val;
                        }
                        );
                    }
                    else
                    {
                        matchedChar = matchedChar.FindAll(x =>
                        {
                            bool val = true;
                            return GameManager.Instance.MyWareHouse.MyCharMasterCollection.IsCharacterFemale(x.m_eName, x.m_eRarityType) == val;
                        }
                        );
                    }

                    //To Filter Charatcers Valid only For PVP, filtering is based on the Economy Data
                    matchedChar = matchedChar.FindAll(x => { bool val = true; return GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterValid(x.m_eName, x.m_eRarityType) == val; }).ToList();

                    // RESULT
                    List<CharacterDataSummary> result = GetCharacterNearToRatingfromOwnedList(matchedChar, eVersusMode.SINGLE);

                    //To Make sure, result is not empty, This selects any char with same rating by differnt species 
                    if (result != null && result.Count == 0)
                    {
                        // No candidate of the same rarity: a character is generated with a rarity
                        // drawn from the player's rating and gender, rated near the player's.
                        CharacterDetails fallbackChar = GetRandomCharacterforPVP1v1FightOfSameGender(GetRandomRarityForGender(myChar.CharacterRarity, myChar.CharRating, myChar.m_IsMale), myChar.CharRating, myChar.m_IsMale);
                        CharacterDataSummary charSummary = new CharacterDataSummary(fallbackChar.m_eNames, fallbackChar.CharacterRarity, (int)fallbackChar.CurrentRank, (int)fallbackChar.CurrentLevel, fallbackChar.CharRating, 0f, 1f, 0);
                        // The generated character gets multiplier 1 in its summary.
                        result.Add(charSummary);
                    }

                    // Only the first result fights.
                    OpponentData opponentData = new OpponentData(result[0], true);
                    single.OpponentData.OpponentTeam.Add(opponentData);

                    // Stats come from the opponent's saved data for single.
                    LoadOpponent(_modeOpponent.oppUser, single.OpponentData.OppPvPStatsData, single.OpponentData.OppEventSpecificDataHandler);

                    bool isReload1v1 = false;
                    if (State == eVersusState.MATCH)
                    {
                        panelMatch.ReloadOpponent(_modeOpponent,false);
                        isReload1v1 = true;
                    }
                    else
                        State = eVersusState.MATCH;
                    // Reports the single search through RGA, flagging a repeat search.
                    RGA.OnPVP_FindMatch(isFindAgain: isReload1v1, currType: _modeMatchCost.ayo, costOfFindMatch: (int)_modeMatchCost.ayp);

                    break;
                case "tag":

                    // Tag opponents are stored on the current event, which must be set.
                    PvPTagProgressionData tag_pd = GameManager.Instance.CurrentEvent.PvPTagModeData;
                    tag_pd.OpponentData = new PvPOpponentUserData();

                    // The event's episode is used for the coming fight.
                    episodeData = GameManager.Instance.CurrentEvent.m_episodeData;

                    List<OpponentData> chosenMatchedChars = new List<OpponentData>();
                    // Sponsored tag events ignore the opponent's roster and mirror each player
                    // slot with a character of the same gender and rarity at the player's rank,
                    // level and overdrive.
                    if (GameManager.Instance.CurrentEvent.IsSponsored)
                    {
                        tag_pd.OpponentData.UserName = user.userName;
                        tag_pd.OpponentData.OpponentTeam.Clear();

                        //Sponsored Event Characters
                        List<eCharacterNames> charNameList = new List<eCharacterNames>();
                        List<CharacterDetails> matchedCharDetail = new List<CharacterDetails>();
                        List<CharacterDataSummary> matchedCharSummary = new List<CharacterDataSummary>();

                        // Slot count equals the event's tag player count.
                        var evtCfg = GameManager.Instance.CurrentEvent.TagPlayerCount;

                        for (int i = 0; i < evtCfg; i++)
                        {
                            var myChar_1 = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].GetCharacter();
                            matchedCharDetail.Add(GetSameGenderRarityRankLevelCharForPVPTagFight(myChar_1, myChar_1.m_IsMale, charNameList));
                            // Each mirrored character becomes a summary at multiplier 1, then gets
                            // its real multiplier and overdrive.
                            matchedCharSummary.Add(new CharacterDataSummary(matchedCharDetail[i].m_eNames, matchedCharDetail[i].CharacterRarity, (int)matchedCharDetail[i].CurrentRank, (int)matchedCharDetail[i].CurrentLevel, matchedCharDetail[i].CharRating, 0f, 1f, 0));
                            matchedCharSummary[i].m_statsMultiplier = matchedCharDetail[i].StatsMultiplier;
                            matchedCharSummary[i].m_OverDriveLevel = (int)matchedCharDetail[i].OverDriveLevel;

                            chosenMatchedChars.Add(new OpponentData(matchedCharSummary[i], false));

                            // Chosen names are excluded from later picks so the team has no
                            // duplicates.
                            charNameList.Add(matchedCharDetail[i].CharNameEnum);
                        }

                        charNameList = null;
                        matchedCharSummary = null;
                        matchedCharDetail = null;
                    }
                    else
                    {
                        // Unsponsored tag loads the opponent's roster from the summary.
                        tag_pd.OpponentData.LoadData(mysummary);
                        tag_pd.OpponentData.UserName = user.userName;
                        tag_pd.OpponentData.OpponentTeam.Clear();

                        System.Random rnd = new System.Random();

                        var unOrderedCharList = tag_pd.OpponentData.AllCharactersList;

                        // Shuffled with a random key so that the first-fit search below picks a
                        // random combination.
                        var showOppTeamList = unOrderedCharList.OrderBy(x => rnd.Next()).ToList();
                        List<CharacterDataSummary> tagMatchedChar = showOppTeamList.ToList();

                        //Filtering Gender
                        if (GameManager.Instance.MyPlayerData.CurrentTeam.IsAllMaleTeam())
                        {
                            // All-male or all-female teams limit the pool to that gender; mixed
                            // teams keep everyone.
                            tagMatchedChar = tagMatchedChar.FindAll(x => { return GameManager.Instance.MyWareHouse.MyCharMasterCollection.IsCharacterMale(x.m_eName, x.m_eRarityType); });
                        }
                        if (GameManager.Instance.MyPlayerData.CurrentTeam.IsAllFemaleTeam())
                        {
                            tagMatchedChar = tagMatchedChar.FindAll(x => { return GameManager.Instance.MyWareHouse.MyCharMasterCollection.IsCharacterFemale(x.m_eName, x.m_eRarityType); });
                        }
                        //To Filter Charatcers Valid only For PVP, filtering is based on the Economy Data
                        tagMatchedChar = tagMatchedChar.FindAll(x => { bool val = true; return GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterValid(x.m_eName, x.m_eRarityType) == val; }).ToList();

                        // RESULT
                        List<CharacterDataSummary> tagResult = new List<CharacterDataSummary>();

                        // Two-player events look for a pair and three-player events for a triple.
                        if (GameManager.Instance.CurrentEvent.TagPlayerCount == 2)
                        {
                            // First pair whose summed rating lies in the streak window; fewer than
                            // two results means none fit, so the closest-per-slot search is used.
                            tagResult = GetTwoCharacterWithSumRatingForTag(tagMatchedChar);

                            if (tagResult.Count <= 1)
                            {
                                tagResult = GetsCharacterWithMatchingRatingForTag(tagMatchedChar, 2);
                            }
                        }
                        else if (GameManager.Instance.CurrentEvent.TagPlayerCount == 3)
                        {
                            // Triples are tried first; fewer than two results falls back the same
                            // way.
                            tagResult = GetThreeCharacterWithSumRatingForTag(tagMatchedChar);

                            if (tagResult.Count <= 1)
                            {
                                // The fallback asks for three characters, one per player slot.
                                tagResult = GetsCharacterWithMatchingRatingForTag(tagMatchedChar, 3);
                            }
                        }

                        // Whatever was picked has its multipliers scaled into the window.
                        tagResult = AdjustRatingsToMinMaxRatingRange(tagResult);

                        // Picked summaries become opponent entries flagged true, unlike the
                        // sponsored mirrors.
                        for (int i = 0; i < tagResult.Count; i++)
                        {
                            chosenMatchedChars.Add(new OpponentData(tagResult[i], true));
                        }
                    }

                    //sort in descending order by character-rating
                    chosenMatchedChars = chosenMatchedChars.OrderByDescending(x => x.m_characterDetails.CharRating).ToList();

                    // The team is stored sorted by rating, highest first.
                    tag_pd.OpponentData.OpponentTeam = chosenMatchedChars;

                    // Stats come from the opponent's tag data.
                    LoadOpponent(_modeOpponent.oppUser, tag_pd.OpponentData.OppPvPStatsData, tag_pd.OpponentData.OppEventSpecificDataHandler);

                    bool isReloadTag = false;
                    if (State == eVersusState.MATCH)
                    {
                        panelMatch.ReloadOpponent(_modeOpponent,false);
                        isReloadTag = true;
                    }
                    else
                        State = eVersusState.MATCH;
                    // Tag searches also report the league id.
                    RGA.OnPVP_FindMatch(isReloadTag, currType: _modeMatchCost.ayo, costOfFindMatch: (int)_modeMatchCost.ayp, isTag: true, tagID: GameManager.Instance.CurrentEvent.league.id);
                    break;
            }
        }
        else
        {
            // Bot opponents have no save data to load; characters are generated from the player's
            // team. Tags ending in _dummybot come from the dummy-profile fallback and are handled
            // the same way.
            switch (tag.ToLower())
            {
                case "rivals":
                case "rivals_dummybot":

                    // The current episode is cleared until the rival episode is generated below.
                    GameManager.Instance.CurrentEpisode = null;
                    PvPRivalProgressionData rivals = GameManager.Instance.ProgressionData.PvPRivalData;
                    rivals.OpponentData = new PvPOpponentUserData();
                    // The opponent data takes the user's name field here, while the rival data
                    // takes userName.
                    rivals.OpponentData.UserName = user.name;
                    rivals.OpponentData.User = user;
                    rivals.UserName = user.userName;

                    // Generated defenders are added when the new data's defense list is empty.
                    if (rivals.OpponentData.DefenseTeamList.Count <= 0)
                    {
                        GenerateRandomCharacterForBotForGender(true);
                    }

                    rivals.GenerateBasedOnDefenseList();
                    // The generated rival episode becomes both the local and the current episode.
                    episodeData = rivals.EpisodeData;
                    GameManager.Instance.CurrentEpisode = rivals.EpisodeData;
                    LoadOpponent(_modeOpponent.oppUser, rivals.OpponentData.OppPvPStatsData, rivals.OpponentData.OppEventSpecificDataHandler);

                    bool isReload = false;
                    if (State == eVersusState.MATCH)
                    {
                        panelMatch.ReloadOpponent(_modeOpponent, true);
                        isReload = true;
                    }
                    else
                        State = eVersusState.MATCH;
                    // Bot rival searches report through RGA like real ones.
                    RGA.OnRivalFindOpponent(isReload, costOfFindMatch: (int)_modeMatchCost.ayp, currType: _modeMatchCost.ayo);
                    break;
                case "single":
                case "single_dummybot":

                    //Setup characters(species not filled)
                    PvP1v1ProgressionData single = GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData;
                    single.OpponentData = new PvPOpponentUserData();
                    // Clears any characters so that the generated one is the only entry.
                    single.OpponentData.AllCharactersList.Clear();
                    single.OpponentData.UserName = user.userName;
                    single.OpponentData.OpponentTeam.Clear();
                    CharacterDetails refChar = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[0].GetCharacter();

                    CharacterDetails df = null;
                    // The generated character matches the gender of the player's first slot, with
                    // a rarity drawn by GetRandomRarityForGender.
                    if (refChar.m_IsMale)
                        df = GetRandomCharacterforPVP1v1FightOfSameGender(GetRandomRarityForGender(refChar.CharacterRarity, refChar.CharRating, refChar.m_IsMale), refChar.CharRating, true);
                    else
                        df = GetRandomCharacterforPVP1v1FightOfSameGender(GetRandomRarityForGender(refChar.CharacterRarity, refChar.CharRating, refChar.m_IsMale), refChar.CharRating, false);

                    // The summary starts at multiplier 1 and receives the character's real
                    // multiplier just after.
                    CharacterDataSummary mockSummary = new CharacterDataSummary(df.m_eNames, df.CharacterRarity, (int)df.CurrentRank, (int)df.CurrentLevel, df.CharRating, 0, 1, 0);
                    single.OpponentData.AllCharactersList.Add(mockSummary);
                    mockSummary.m_statsMultiplier = df.StatsMultiplier;

                    // The generated character is the only member of the team.
                    OpponentData opponentData = new OpponentData(mockSummary, true);
                    single.OpponentData.OpponentTeam.Add(opponentData);

                    LoadOpponent(_modeOpponent.oppUser, single.OpponentData.OppPvPStatsData, single.OpponentData.OppEventSpecificDataHandler);

                    bool isReload1v1 = false;
                    if (State == eVersusState.MATCH)
                    {
                        isReload1v1 = true;
                        panelMatch.ReloadOpponent(_modeOpponent,false);
                    }
                    else
                        State = eVersusState.MATCH;
                    RGA.OnPVP_FindMatch(isReload1v1, currType: _modeMatchCost.ayo, costOfFindMatch: (int)_modeMatchCost.ayp);
                    break;
                case "tag":
                case "tag_dummybot":


                    // Tag bot data is stored on the current event's tag record.
                    PvPTagProgressionData tag_pd = GameManager.Instance.CurrentEvent.PvPTagModeData;

                    tag_pd.OpponentData = new PvPOpponentUserData();

                    episodeData = GameManager.Instance.CurrentEvent.m_episodeData;

                    List<CharacterDetails> matchedChar = new List<CharacterDetails>();
                    List<CharacterDataSummary> charListSummary = new List<CharacterDataSummary>();

                    List<OpponentData> chosenMatchedChars = new List<OpponentData>();

                    List<eCharacterNames> charNameList = new List<eCharacterNames>();

                    // The roster and team are emptied before the generated characters are added.
                    tag_pd.OpponentData.AllCharactersList.Clear();
                    tag_pd.OpponentData.UserName = user.userName;
                    tag_pd.OpponentData.OpponentTeam.Clear();

                    if (GameManager.Instance.CurrentEvent.IsSponsored)
                    {
                        var evtCfg = GameManager.Instance.CurrentEvent.TagPlayerCount;

                        // Sponsored bots mirror each slot exactly as in the non-bot sponsored
                        // case, keeping overdrive.
                        for (int i = 0; i < evtCfg; i++)
                        {
                            var myChar_1 = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].GetCharacter();
                            var target_d = GetSameGenderRarityRankLevelCharForPVPTagFight(myChar_1, myChar_1.m_IsMale, charNameList);
                            matchedChar.Add(target_d);
                            // The sponsored summary carries the mirrored character's overdrive
                            // level.
                            charListSummary.Add(new CharacterDataSummary(matchedChar[i].m_eNames, matchedChar[i].CharacterRarity, (int)matchedChar[i].CurrentRank, (int)matchedChar[i].CurrentLevel, matchedChar[i].CharRating, 0, 1, (int)matchedChar[i].OverDriveLevel));
                            charListSummary[i].m_statsMultiplier = matchedChar[i].StatsMultiplier;
                            tag_pd.OpponentData.AllCharactersList.Add(charListSummary[i]);

                            // Sponsored mirrors are flagged false, as for real opponents.
                            chosenMatchedChars.Add(new OpponentData(charListSummary[i], false));

                            charNameList.Add(matchedChar[i].CharNameEnum);
                        }
                        matchedChar = null;
                        charListSummary = null;
                        charNameList = null;
                    }
                    else
                    {
                        var evtCfg = GameManager.Instance.CurrentEvent.TagPlayerCount;

                        for (int i = 0; i < evtCfg; i++)
                        {
                            var myChar_1 = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].GetCharacter();
                            // Unsponsored bots draw a rarity from each slot's rating and gender,
                            // then pick a same-gender character rated inside the streak window.
                            var target_d = GetRandomCharacterforPVPTagFightOfSameGender(GetRandomRarityForGender(myChar_1.CharacterRarity, myChar_1.CharRating, myChar_1.m_IsMale), myChar_1.CharRating, myChar_1.m_IsMale, charNameList);
                            matchedChar.Add(target_d);
                            charListSummary.Add(new CharacterDataSummary(matchedChar[i].m_eNames, matchedChar[i].CharacterRarity, (int)matchedChar[i].CurrentRank, (int)matchedChar[i].CurrentLevel, matchedChar[i].CharRating, 0, 1, 0));
                            charListSummary[i].m_statsMultiplier = matchedChar[i].StatsMultiplier;
                            tag_pd.OpponentData.AllCharactersList.Add(charListSummary[i]);

                            // Generated tag characters are flagged true.
                            chosenMatchedChars.Add(new OpponentData(charListSummary[i], true));

                            charNameList.Add(matchedChar[i].CharNameEnum);
                        }
                    }

                    //sort in descending order by character-rating
                    chosenMatchedChars = chosenMatchedChars.OrderByDescending(x => x.m_characterDetails.CharRating).ToList();

                    tag_pd.OpponentData.OpponentTeam = chosenMatchedChars;
                    LoadOpponent(_modeOpponent.oppUser, tag_pd.OpponentData.OppPvPStatsData, tag_pd.OpponentData.OppEventSpecificDataHandler);

                    isReload1v1 = false;

                    if (State == eVersusState.MATCH)
                    {
                        panelMatch.ReloadOpponent(_modeOpponent,false);
                        isReload1v1 = true;
                    }
                    else
                        State = eVersusState.MATCH;
                    // Reports the tag bot search with the league id.
                    RGA.OnPVP_FindMatch(isReload1v1, currType: _modeMatchCost.ayo, costOfFindMatch: (int)_modeMatchCost.ayp, isTag: true, tagID: GameManager.Instance.CurrentEvent.league.id);
                    chosenMatchedChars = null;
                    break;
            }
        }
        // The overlay is hidden after every branch, including tags that match no case.
        PanelConnecting.OnHideConnectEvent?.Invoke();
    }

    //To Acquire and formate input-data for Profile Pic renderer
    public string GetProfilePicData(List<CharacterDataSummary> data)
    {
        // Returns "Name|Rarity" of the highest-rated summary using the enum names; null or empty
        // input gives an empty string.
        if (data == null || (data != null && data.Count == 0)) //Undefined Cases
            return string.Empty;

        //get the max character <name|color>
        var maxChar = data.OrderByDescending(x => x.m_rating);
        // Both parts use the enum names of the top entry.
        var rawData = maxChar.First().m_eName.ToString() + "|" + maxChar.First().m_eRarityType.ToString(); //SYNTAX : <name1|color1>

        return rawData;
    }

    /// <summary>
    /// Fills the rival opponent's defense list with generated characters. The count is the defense
    /// slots unlocked at the player's level or one above. The total rating is that of the player's
    /// top characters over the unlocked rival slots, split evenly, so 3000 over 3 slots gives 1000
    /// each. The rarity is the rounded-up average rarity, capped at STAR_4.
    /// </summary>
    public void GenerateRandomCharacterForBot()
    {
        PvPRivalProgressionData rivals = GameManager.Instance.ProgressionData.PvPRivalData;
        CharacterDataSummary result = null;

        int playerLev = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;

        //Iterate slot-counts with mapped level
        int targetLevel = UnityEngine.Random.Range(playerLev, playerLev + 2);
        // The defense slot count is looked up for the drawn level.
        int targetPlayerCount = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).GetUnlockedSlotCountForLevel(targetLevel);

        int unlockedSlotCount = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_RIVAL).GetUnlockedSlotCount();

        // The top-character total over the unlocked rival slots sets the overall strength.
        float targetRating = GameManager.Instance.MyPlayerData.GetTotalTopCharacterRating(unlockedSlotCount);
        float averageRarity = GameManager.Instance.MyPlayerData.GetAverageTopCharacterRarity(unlockedSlotCount);
        // The average rarity is rounded up before the cast, so 2.2 becomes 3.
        eRarity targetRarity = (eRarity)Mathf.CeilToInt(averageRarity);
        // Any value cast to 4 or more is replaced by STAR_4.
        if ((int)targetRarity >= 4) //To limit charracter generation with 4star rarity
            targetRarity = eRarity.STAR_4;

        Debug.Log("unlockedSlotCount = " + unlockedSlotCount + " targetPlayerCount = " + targetPlayerCount + " targetRating = " + targetRating + " targetRarity = " + targetRarity);

        List<eCharacterNames> eCharacterNames = new List<eCharacterNames>();
        // Names picked so far are excluded so that every defender is different.
        for (int i = 0; i < targetPlayerCount; i++)
        {
            //Split the targetRating based on count of defense-slot assigned with
            CharacterDetails chosenDefenseCharacter =
            GetRandomCharacterforPVPRivalFight(rarity: targetRarity, ratingChar: targetRating / targetPlayerCount, a_characterstoExclude: eCharacterNames);

            eCharacterNames.Add(chosenDefenseCharacter.CharNameEnum);
            UnityEngine.Debug.Log("opponent " + i + " Rating = " + chosenDefenseCharacter.CharRating + " Rank = " + chosenDefenseCharacter.CurrentRank + " Level = " + chosenDefenseCharacter.CurrentLevel);
            // Each defender's summary carries its rank, level, rating and stats multiplier.
            result = new CharacterDataSummary(chosenDefenseCharacter.CharNameEnum, chosenDefenseCharacter.CharacterRarity, (int)chosenDefenseCharacter.CurrentRank, (int)chosenDefenseCharacter.CurrentLevel, chosenDefenseCharacter.CharRating, 0, chosenDefenseCharacter.StatsMultiplier, 0);
            rivals.OpponentData.DefenseTeamList.Add(result);
        }
    }

    /// <summary>
    /// Same as GenerateRandomCharacterForBot, except that every defender has the requested gender.
    /// </summary>
    public void GenerateRandomCharacterForBotForGender(bool IsMale)
    {
        PvPRivalProgressionData rivals = GameManager.Instance.ProgressionData.PvPRivalData;
        CharacterDataSummary result = null;

        int playerLev = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;

        //Iterate slot-counts with mapped level
        int targetLevel = UnityEngine.Random.Range(playerLev, playerLev + 2);
        int targetPlayerCount = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).GetUnlockedSlotCountForLevel(targetLevel);

        int unlockedSlotCount = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_RIVAL).GetUnlockedSlotCount();

        // Strength and rarity are computed as in GenerateRandomCharacterForBot.
        float targetRating = GameManager.Instance.MyPlayerData.GetTotalTopCharacterRating(unlockedSlotCount);
        float averageRarity = GameManager.Instance.MyPlayerData.GetAverageTopCharacterRarity(unlockedSlotCount);
        eRarity targetRarity = (eRarity)Mathf.CeilToInt(averageRarity);
        if ((int)targetRarity >= 4) //To limit charracter generation with 4star rarity
            targetRarity = eRarity.STAR_4;

        Debug.Log("unlockedSlotCount = " + unlockedSlotCount + " targetPlayerCount = " + targetPlayerCount + " targetRating = " + targetRating + " targetRarity = " + targetRarity);

        List<eCharacterNames> eCharacterNames = new List<eCharacterNames>();
        for (int i = 0; i < targetPlayerCount; i++)
        {
            //Split the targetRating based on count of defense-slot assigned with
            CharacterDetails chosenDefenseCharacter =
            GetRandomCharacterSameGenderforPVPRivalFight(rarity: targetRarity, ratingChar: targetRating / targetPlayerCount, a_characterstoExclude: eCharacterNames, a_IsMale: IsMale);

            eCharacterNames.Add(chosenDefenseCharacter.CharNameEnum);
            UnityEngine.Debug.Log("opponent " + i + " Rating = " + chosenDefenseCharacter.CharRating + " Rank = " + chosenDefenseCharacter.CurrentRank + " Level = " + chosenDefenseCharacter.CurrentLevel);
            result = new CharacterDataSummary(chosenDefenseCharacter.CharNameEnum, chosenDefenseCharacter.CharacterRarity, (int)chosenDefenseCharacter.CurrentRank, (int)chosenDefenseCharacter.CurrentLevel, chosenDefenseCharacter.CharRating, 0, chosenDefenseCharacter.StatsMultiplier, 0);
            rivals.OpponentData.DefenseTeamList.Add(result);
        }
    }

    //To ensure valid between MIN & MAX rating bounds
    public float getValidCharacterRating(CharacterDetails cd, float rating)
    {
        // Clamps rating to the character's minimum and maximum rating, bounds included; with 200
        // and 900, a rating of 950 becomes 900.
        if (rating <= cd.m_MinCharRating)
        {
            return cd.m_MinCharRating;
        }
        else if (rating >= cd.m_MaxCharRating)
        {
            return cd.m_MaxCharRating;
        }

        return rating;
    }

    /// <summary>
    /// Picks a random character of the rarity and sets its stats multiplier so that its rating
    /// lands within ratingChar ± BotsRatingvariation, clipped to the character's own range. A first
    /// init at multiplier 1 gives the base rating; the ratio of wanted to base becomes the new
    /// multiplier, as in 920 / 800 = 1.15.
    /// </summary>
    public CharacterDetails GetRandomCharacterforPVP1v1Fight(eRarity rarity, float ratingChar)
    {
        CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetRandomCharacterByRarity(rarity);
        // Initializing at multiplier 1 makes CharRating the base for the ratio below.
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, 1f, 0);

        // Lower bound ratingChar × (1 − variation), raised to the character's minimum; 1000 with
        // 0.1 gives 900.
        float val_temp = ratingChar - ratingChar * GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.BotsRatingvariation;
        val_temp = Mathf.Max(val_temp, cd.m_MinCharRating);

        float highRating_temp = ratingChar + ratingChar * GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.BotsRatingvariation;
        highRating_temp = Mathf.Min(highRating_temp, cd.m_MaxCharRating);

        // Reseeds Unity's shared generator with whole seconds since startup, so draws made in the
        // same second follow the same sequence.
        UnityEngine.Random.InitState(Mathf.FloorToInt(Time.realtimeSinceStartup));

        // The float Range can return any value between the two bounds.
        float ratingVal = UnityEngine.Random.Range(val_temp, highRating_temp);
        // Clamped again in case the bounds crossed the character's range.
        ratingVal = getValidCharacterRating(cd, ratingVal);

        // Multiplier needed to reach the drawn rating from the base rating.
        float n = ratingVal / cd.CharRating;
        // Initializing again with that multiplier gives the final stats.
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, n, 0);
        return cd;
    }

    /// <summary>
    /// Same as the 1v1 pick but limited to the given gender.
    /// </summary>
    public CharacterDetails GetRandomCharacterforPVP1v1FightOfSameGender(eRarity rarity, float ratingChar, bool isMale)
    {
        CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetRandomCharacterByRarityOfSameGender(rarity, isMale);
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, 1f, 0);

        float val_temp = ratingChar - ratingChar * GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.BotsRatingvariation;
        val_temp = Mathf.Max(val_temp, cd.m_MinCharRating);

        float highRating_temp = ratingChar + ratingChar * GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.BotsRatingvariation;
        highRating_temp = Mathf.Min(highRating_temp, cd.m_MaxCharRating);

        // Same whole-second reseed as the plain 1v1 pick.
        UnityEngine.Random.InitState(Mathf.FloorToInt(Time.realtimeSinceStartup));

        float ratingVal = UnityEngine.Random.Range(val_temp, highRating_temp);
        ratingVal = getValidCharacterRating(cd, ratingVal);

        float n = ratingVal / cd.CharRating;
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, n, 0);
        return cd;
    }

    /// <summary>
    /// Tag variant. The window runs from ratingChar × (1 + MinRange) to ratingChar × (1 +
    /// MaxRange), taken from the tag multiplier for the current event's win streak; 1000 with 0.1
    /// and 0.2 gives 1100–1200. Excluded names are skipped.
    /// </summary>
    public CharacterDetails GetRandomCharacterforPVPTagFight(eRarity rarity, float ratingChar, List<eCharacterNames> a_characterstoExclude)
    {
        EventData eventData = GameManager.Instance.CurrentEvent;
        EventSpecificData eventSpecificData = null;
        if (eventData != null)
        {
            // Without the current event's data the streak stays 0.
            eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventData.league.id);
        }
        int winStreak = 0;
        if (eventSpecificData != null)
        {
            winStreak = eventSpecificData.m_Winsteak;
        }

        // The exclusion list keeps names already on the bot team out of the draw.
        CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetRandomCharacterByRarity(rarity, a_characterstoExclude);
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, 1f, 0);

        float val_temp = ratingChar + ratingChar * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MinRange;
        val_temp = Mathf.Max(val_temp, cd.m_MinCharRating);

        float highRating_temp = ratingChar + ratingChar * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MaxRange;
        highRating_temp = Mathf.Min(highRating_temp, cd.m_MaxCharRating);

        UnityEngine.Random.InitState(Mathf.FloorToInt(Time.realtimeSinceStartup));

        float ratingVal = UnityEngine.Random.Range(val_temp, highRating_temp);
        ratingVal = getValidCharacterRating(cd, ratingVal);

        float n = ratingVal / cd.CharRating;
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, n, 0);
        return cd;
    }

    /// <summary>
    /// Same-gender form of GetRandomCharacterforPVPTagFight.
    /// </summary>
    public CharacterDetails GetRandomCharacterforPVPTagFightOfSameGender(eRarity rarity, float ratingChar, bool isMale, List<eCharacterNames> a_characterstoExclude)
    {
        EventData eventData = GameManager.Instance.CurrentEvent;
        EventSpecificData eventSpecificData = null;
        if (eventData != null)
        {
            eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventData.league.id);
        }
        int winStreak = 0;
        if (eventSpecificData != null)
        {
            winStreak = eventSpecificData.m_Winsteak;
        }

        // Draws by rarity and gender while skipping excluded names.
        CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetRandomCharacterByRarityOfSameGender(rarity, isMale, a_characterstoExclude);
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, 1f, 0);

        float val_temp = ratingChar + ratingChar * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MinRange;
        val_temp = Mathf.Max(val_temp, cd.m_MinCharRating);

        float highRating_temp = ratingChar + ratingChar * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MaxRange;
        highRating_temp = Mathf.Min(highRating_temp, cd.m_MaxCharRating);

        UnityEngine.Random.InitState(Mathf.FloorToInt(Time.realtimeSinceStartup));

        float ratingVal = UnityEngine.Random.Range(val_temp, highRating_temp);
        ratingVal = getValidCharacterRating(cd, ratingVal);

        float n = ratingVal / cd.CharRating;
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, n, 0);
        return cd;
    }

    /// <summary>
    /// Rivals variant: the window is ratingChar ± BotsRatingvariation from the rivals config. There
    /// is no reseed, so it uses the generator's current state.
    /// </summary>
    public CharacterDetails GetRandomCharacterforPVPRivalFight(eRarity rarity, float ratingChar, List<eCharacterNames> a_characterstoExclude)
    {
        CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetRandomCharacterByRarity(rarity, a_characterstoExclude);
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, 1f, 0);

        float val_temp = ratingChar - ratingChar * GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.BotsRatingvariation;
        val_temp = Mathf.Max(val_temp, cd.m_MinCharRating);

        float highRating_temp = ratingChar + ratingChar * GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.BotsRatingvariation;
        highRating_temp = Mathf.Min(highRating_temp, cd.m_MaxCharRating);

        // Draws without reseeding, so consecutive defenders get different values.
        float ratingVal = UnityEngine.Random.Range(val_temp, highRating_temp);
        ratingVal = getValidCharacterRating(cd, ratingVal);

        float n = ratingVal / cd.CharRating;
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, n, 0);
        return cd;
    }

    /// <summary>
    /// Same-gender form of the rivals pick.
    /// </summary>
    public CharacterDetails GetRandomCharacterSameGenderforPVPRivalFight(eRarity rarity, float ratingChar, List<eCharacterNames> a_characterstoExclude, bool a_IsMale)
    {
        CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetRandomCharacterByRarityOfSameGender(rarity, a_IsMale, a_characterstoExclude);
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, 1f, 0);

        float val_temp = ratingChar - ratingChar * GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.BotsRatingvariation;
        val_temp = Mathf.Max(val_temp, cd.m_MinCharRating);

        float highRating_temp = ratingChar + ratingChar * GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.BotsRatingvariation;
        highRating_temp = Mathf.Min(highRating_temp, cd.m_MaxCharRating);

        float ratingVal = UnityEngine.Random.Range(val_temp, highRating_temp);
        ratingVal = getValidCharacterRating(cd, ratingVal);

        float n = ratingVal / cd.CharRating;
        cd.InitCharacterDetailsForRankAndLevel((int)cd.CurrentRank, (int)cd.CurrentLevel, n, 0);
        return cd;
    }

    /// <summary>
    /// Mirror pick: a random character of the same rarity is set to exactly the player's rank,
    /// level and overdrive, then scaled so that its rating is the player's rating × (1 + MaxRange).
    /// With 1000 and a MaxRange of 0.1 the target is 1100; a base of 1000 gives multiplier 1.1.
    /// </summary>
    public CharacterDetails GetSameRarityRankLevelCharForPVPTagFight(CharacterDetails myChar, List<eCharacterNames> a_characterstoExclude)
    {
        EventData eventData = GameManager.Instance.CurrentEvent;
        EventSpecificData eventSpecificData = null;
        if (eventData != null)
        {
            eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventData.league.id);
        }
        int winStreak = 0;
        if (eventSpecificData != null)
        {
            winStreak = eventSpecificData.m_Winsteak;
        }

        CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetRandomCharacterByRarity(myChar.CharacterRarity, a_characterstoExclude);
        // Exact rank and level at multiplier 1 give the base rating to compare with.
        cd.InitCharacterDetailsForExactRankAndLevel((int)myChar.CurrentRank, (int)myChar.CurrentLevel, 1f, (int)myChar.OverDriveLevel);

        UnityEngine.Debug.Log("Same Rarity Char = " + cd.m_name + " Rank = " + cd.CurrentRank + " Level = " + cd.CurrentLevel + " Rating = " + cd.CharRating);

        // Only the upper end of the streak window is used, so mirrors always sit at the top of the
        // range.
        float charRatingMax = myChar.CharRating + myChar.CharRating * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MaxRange;
        float mulRequired = charRatingMax / cd.CharRating;

        UnityEngine.Debug.Log("Stat Multipier Required = " + mulRequired);

        // Initializing again with the required multiplier lands the rating on the target.
        cd.InitCharacterDetailsForExactRankAndLevel((int)myChar.CurrentRank, (int)myChar.CurrentLevel, mulRequired, (int)myChar.OverDriveLevel);

        return cd;
    }

    /// <summary>
    /// Same-gender form of the mirror pick.
    /// </summary>
    public CharacterDetails GetSameGenderRarityRankLevelCharForPVPTagFight(CharacterDetails myChar, bool isMale, List<eCharacterNames> a_characterstoExclude)
    {
        EventData eventData = GameManager.Instance.CurrentEvent;
        EventSpecificData eventSpecificData = null;
        if (eventData != null)
        {
            eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventData.league.id);
        }
        int winStreak = 0;
        if (eventSpecificData != null)
        {
            winStreak = eventSpecificData.m_Winsteak;
        }

        CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetRandomCharacterByRarityOfSameGender(myChar.CharacterRarity, isMale, a_characterstoExclude);
        cd.InitCharacterDetailsForExactRankAndLevel((int)myChar.CurrentRank, (int)myChar.CurrentLevel, 1f, (int)myChar.OverDriveLevel);

        UnityEngine.Debug.Log("Same Rarity Char = " + cd.m_name + " Rank = " + cd.CurrentRank + " Level = " + cd.CurrentLevel + " Rating = " + cd.CharRating);

        float charRatingMax = myChar.CharRating + myChar.CharRating * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MaxRange;
        float mulRequired = charRatingMax / cd.CharRating;

        UnityEngine.Debug.Log("Stat Multipier Required = " + mulRequired);

        cd.InitCharacterDetailsForExactRankAndLevel((int)myChar.CurrentRank, (int)myChar.CurrentLevel, mulRequired, (int)myChar.OverDriveLevel);

        return cd;
    }

    //Modified transition from future match to - roster's current rating
    public List<CharacterDataSummary> GetCharacterNearToRatingfromOwnedList(List<CharacterDataSummary> allCharactersList, eVersusMode mode)
    {
        // Single keeps summaries of the first slot's rarity and returns at most the one closest in
        // rating. Tag returns the input list itself. Rivals returns an empty list.
        Team team = GameManager.Instance.MyPlayerData.CurrentTeam;
        List<CharacterDataSummary> result = new List<CharacterDataSummary>();

        List<CharacterDataSummary> filtered;
        switch (mode)
        {
            case eVersusMode.SINGLE:
                // Filters on the rarity of the character in the player's first slot.
                filtered = allCharactersList.Where(x => x.m_eRarityType == team.CharacterSlots[0].GetCharacter().CharacterRarity)
                                             .Select(x => x)
                                             .ToList();

                // ClosestTo returns null for an empty filter, which leaves the result empty.
                var temp_1 = ClosestTo(filtered, (float)(team.CharacterSlots[0].GetCharacter().CharRating));
                if (temp_1 != null)
                {
                    result.Add(temp_1);
                }
                break;
            case eVersusMode.TAG:
                // Tag hands back the same list object, not a copy.
                result = allCharactersList;
                break;
            case eVersusMode.RIVALS:
                break;
        }
        filtered = null;

        return result;
    }

    /// <summary>
    /// Tries pairs i&lt;j in list order and returns the first whose summed rating lies in the
    /// window from the first two slots, sum × (1 + MinRange) to sum × (1 + MaxRange). Slots of 1000
    /// and 800 with 0.1 and 0.2 give 1980–2160. No fit returns an empty list; the cost grows with
    /// the square of the list size.
    /// </summary>
    public List<CharacterDataSummary> GetTwoCharacterWithSumRatingForTag(List<CharacterDataSummary> allCharactersList)
    {
        EventData eventData = GameManager.Instance.CurrentEvent;
        EventSpecificData eventSpecificData = null;
        if (eventData != null)
        {
            eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventData.league.id);
        }
        int winStreak = 0;
        if (eventSpecificData != null)
        {
            winStreak = eventSpecificData.m_Winsteak;
        }

        Team team = GameManager.Instance.MyPlayerData.CurrentTeam;
        // The window is built from the first two slots of the current team.
        var charRating = (float)team.CharacterSlots[0].GetCharacter().CharRating + (float)team.CharacterSlots[1].GetCharacter().CharRating;

        // Both ends come from the tag multiplier for the current streak.
        var minRating = charRating + charRating * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MinRange;
        var maxRating = charRating + charRating * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MaxRange;

        List<CharacterDataSummary> result = new List<CharacterDataSummary>();
        for (int i = 0; i < allCharactersList.Count; i++)
        {
            for (int j = i + 1; j < allCharactersList.Count; j++)
            {
                var temprating = allCharactersList[i].m_rating + allCharactersList[j].m_rating;
                // Both ends of the window are inclusive.
                if (temprating >= minRating && temprating <= maxRating)
                {
                    result.Add(allCharactersList[i]);
                    result.Add(allCharactersList[j]);
                    // The first fit wins; since the caller shuffled the list, that fit is random.
                    return result;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Three-slot version: the first triple i&lt;j&lt;k in order whose sum fits the window built
    /// from three slots; the cost is cubic in the list size.
    /// </summary>
    public List<CharacterDataSummary> GetThreeCharacterWithSumRatingForTag(List<CharacterDataSummary> allCharactersList)
    {
        EventData eventData = GameManager.Instance.CurrentEvent;
        EventSpecificData eventSpecificData = null;
        if (eventData != null)
        {
            eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventData.league.id);
        }
        int winStreak = 0;
        if (eventSpecificData != null)
        {
            winStreak = eventSpecificData.m_Winsteak;
        }

        Team team = GameManager.Instance.MyPlayerData.CurrentTeam;
        // The window is built from all three slots.
        var charRating = (float)(team.CharacterSlots[0].GetCharacter().CharRating) + (float)(team.CharacterSlots[1].GetCharacter().CharRating) + (float)(team.CharacterSlots[2].GetCharacter().CharRating);

        var minRating = charRating + charRating * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MinRange;
        var maxRating = charRating + charRating * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MaxRange;

        List<CharacterDataSummary> result = new List<CharacterDataSummary>();
        for (int i = 0; i < allCharactersList.Count; i++)
        {
            for (int j = i + 1; j < allCharactersList.Count; j++)
            {
                for (int k = j + 1; k < allCharactersList.Count; k++)
                {
                    var temprating = allCharactersList[i].m_rating + allCharactersList[j].m_rating + allCharactersList[k].m_rating;
                    // Inclusive window, as in the pair search.
                    if (temprating >= minRating && temprating <= maxRating)
                    {
                        result.Add(allCharactersList[i]);
                        result.Add(allCharactersList[j]);
                        result.Add(allCharactersList[k]);
                        return result;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Fallback picker. For each of the first count slots the target is the slot rating × (1 +
    /// MaxRange), and the closest unused summary by absolute difference is taken. It stops early
    /// when the list runs out, so the result may be shorter than count.
    /// </summary>
    public List<CharacterDataSummary> GetsCharacterWithMatchingRatingForTag(List<CharacterDataSummary> allCharactersList, int count = 2)
    {
        Team team = GameManager.Instance.MyPlayerData.CurrentTeam;
        List<CharacterDataSummary> result = new List<CharacterDataSummary>();
        List<int> chosenIndex = new List<int>();
        chosenIndex.Clear();

        EventData eventData = GameManager.Instance.CurrentEvent;
        EventSpecificData eventSpecificData = null;
        if (eventData != null)
        {
            eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventData.league.id);
        }
        int winStreak = 0;
        if (eventSpecificData != null)
        {
            winStreak = eventSpecificData.m_Winsteak;
        }

        for (int i = 0; i < count; i++)
        {
            //Find min max range here
            var charRating = (float)team.CharacterSlots[i].GetCharacter().CharRating + (float)team.CharacterSlots[i].GetCharacter().CharRating * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MaxRange;

            int minIndex = -1;
            float min = float.MaxValue;

            //Find Closest
            for (int j = 0; j < allCharactersList.Count; j++)
            {
                // Indexes already chosen are skipped, so no summary appears twice.
                if (chosenIndex.Contains(j)) continue;

                // Distance is the absolute gap to the slot's target rating.
                var temprating = Mathf.Abs(allCharactersList[j].m_rating - charRating);

                if (min > temprating)
                {
                    min = (int)temprating;
                    minIndex = j;
                }
            }
            // No unused summary is left, so the list stays short.
            if (minIndex < 0) break;
            result.Add(allCharactersList[minIndex]);
            chosenIndex.Add(minIndex);
        }
        return result;
    }

    // scales the stats multipliers so that the total rating lands within the min and max rating bounds
    public List<CharacterDataSummary> AdjustRatingsToMinMaxRatingRange(List<CharacterDataSummary> _matchedChars)
    {
        // Sums the picked ratings. When the sum lies outside the window built from the matching
        // number of player slots, every stats multiplier is multiplied by bound / sum. A window of
        // 2200–2400 with picks summing to 2600 multiplies each by 2400/2600 ≈ 0.923. m_rating
        // keeps its original value.
        Team team = GameManager.Instance.MyPlayerData.CurrentTeam;

        EventData eventData = GameManager.Instance.CurrentEvent;
        EventSpecificData eventSpecificData = null;
        if (eventData != null)
        {
            eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventData.league.id);
        }
        int winStreak = 0;
        if (eventSpecificData != null)
        {
            winStreak = eventSpecificData.m_Winsteak;
        }

        //Calculate MIN/MAX Rating Bounds
        float tempRating = 0f;
        // The window uses as many player slots as there are picks.
        if (_matchedChars.Count == 2)
        {
            tempRating = team.CharacterSlots[0].GetCharacter().CharRating + team.CharacterSlots[1].GetCharacter().CharRating;
        }
        else if (_matchedChars.Count == 3)
        {
            tempRating = team.CharacterSlots[0].GetCharacter().CharRating + team.CharacterSlots[1].GetCharacter().CharRating + team.CharacterSlots[2].GetCharacter().CharRating;
        }

        var tempMinRating = tempRating + tempRating * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MinRange;
        var tempMaxRating = tempRating + tempRating * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MaxRange;

        //Total rating of Match found
        float selectedCharRating = 0f;
        for (int i = 0; i < _matchedChars.Count; i++)
        {
            // The total is taken from m_rating as read, before any scaling.
            selectedCharRating += _matchedChars[i].m_rating;
        }

        // Above the window the picks scale down toward the maximum.
        if (selectedCharRating > tempMaxRating)
        {
            // Deviate to the MAX RATING [SuggestCharRating_MAX]
            for (int i = 0; i < _matchedChars.Count; i++)
            {
                //Adjust Stats Multiplier accordingly
                _matchedChars[i].m_statsMultiplier = _matchedChars[i].m_statsMultiplier * tempMaxRating / selectedCharRating;
            }
        }
        else if (selectedCharRating < tempMinRating)
        {
            // Approach to the MIN RATING [SuggestCharRating_MIN]
            for (int i = 0; i < _matchedChars.Count; i++)
            {
                // Below the window the picks scale up toward the minimum.
                _matchedChars[i].m_statsMultiplier = _matchedChars[i].m_statsMultiplier * tempMinRating / selectedCharRating;
            }
        }

        return _matchedChars;
    }

    /// <summary>
    /// Linear scan for the summary whose rating is nearest target; an empty collection returns
    /// null.
    /// </summary>
    public CharacterDataSummary ClosestTo(List<CharacterDataSummary> collection, float target)
    {
        //Find Closest
        CharacterDataSummary matchedChar = null;
        float min = float.MaxValue;
        foreach (var myChar in collection)
        {
            // Distance is the absolute rating gap.
            var temprating = Mathf.Abs(myChar.m_rating - target);
            if (min > temprating)
            {
                min = (int)temprating;
                matchedChar = myChar;
            }
        }
        return matchedChar;
    }

    /// <summary>
    /// Chooses a rarity from a rating: 125 or less gives STAR_1 and 1500 or more gives STAR_4. In
    /// between, an integer is drawn and cast to eRarity: 0–1 up to 225, 1–2 up to 500 and 2–3 below
    /// 1500, since integer Random.Range excludes its upper bound.
    /// </summary>
    public eRarity GetRandomRarity(eRarity rarity, float rating)
    {
        eRarity r = eRarity.STAR_2;

        int intv = 1;

        // Ratings at or below 125 skip the random draw.
        if (rating <= 125f)
        {
            //Star 1 and Star 2 => 100rating - low
            return eRarity.STAR_1;
        }
        else if (rating >= 1500f)
        {
            //Star 4 - high
            return eRarity.STAR_4;
        }
        //Star 2,3,4 range
        else if (rating <= 225f)
        {
            //Star 2 and 3 => v low - low
            intv = UnityEngine.Random.Range(0, 2);
        }
        else if (rating <= 500f)
        {
            //Star 2 and 3 => low - mid
            intv = UnityEngine.Random.Range(1, 3);
        }
        else if (rating <= 1500)
        {
            //Star 2 and 3 => mid - upper mid
            intv = UnityEngine.Random.Range(2, 4);
        }
        // The drawn integer is cast straight to eRarity.
        r = (eRarity)(intv);
        UnityEngine.Debug.LogError("Random Rarity = " + r);
        return r;
    }

    /// <summary>
    /// The male branch matches GetRandomRarity. In the female branch a rating of 1500 or more gives
    /// STAR_3, and the top band always draws 2, since Random.Range(2, 3) can only return 2.
    /// </summary>
    public eRarity GetRandomRarityForGender(eRarity rarity, float rating, bool isMale)
    {
        eRarity r = eRarity.STAR_2;
        if (isMale)
        {
            int intv = 1;

            if (rating <= 125f)
            {
                //Star 1 and Star 2 => 100rating - low
                return eRarity.STAR_1;
            }
            else if (rating >= 1500f)
            {
                //Star 4 - high
                return eRarity.STAR_4;
            }
            //Star 2,3,4 range
            else if (rating <= 225f)
            {
                //Star 2 and 3 => v low - low
                intv = UnityEngine.Random.Range(0, 2);
            }
            else if (rating <= 500f)
            {
                //Star 2 and 3 => low - mid
                intv = UnityEngine.Random.Range(1, 3);
            }
            else if (rating <= 1500)
            {
                //Star 2 and 3 => mid - upper mid
                intv = UnityEngine.Random.Range(2, 4);
            }
            // Male result cast from the drawn integer.
            r = (eRarity)(intv);
        }
        else
        {
            int intv = 1;

            if (rating <= 125f)
            {
                //Star 1 and Star 2 => 100rating - low
                return eRarity.STAR_1;
            }
            else if (rating >= 1500f)
            {
                // Female ratings of 1500 or more stop at STAR_3.
                return eRarity.STAR_3;
            }
            //Star 2,3,4 range
            else if (rating <= 225f)
            {
                //Star 2 and 3 => v low - low
                intv = UnityEngine.Random.Range(0, 2);
            }
            else if (rating <= 500f)
            {
                //Star 2 and 3 => low - mid
                intv = UnityEngine.Random.Range(1, 3);
            }
            else if (rating <= 1500)
            {
                //Star 2 and 3 => mid - upper mid
                intv = UnityEngine.Random.Range(2, 3);
            }
            r = (eRarity)(intv);
        }

        return r;
    }

    /// <summary>
    /// A failed save-data fetch hides the overlay and returns to modes.
    /// </summary>
    private void OnGettingUserDataFailure(string msg, string tag)
    {
        PanelConnecting.OnHideConnectEvent?.Invoke();

        // Changes state only when not already on modes.
        if (_state != eVersusState.MODES)
            State = eVersusState.MODES;
    }

    /// <summary>
    /// Only the "pvpsession" tag counts; with no rival run open the revenge list is reloaded.
    /// </summary>
    private void OnSendSessionSuccess(bool val, string tag)
    {
        if (tag == "pvpsession")
        {
            if (!GameManager.Instance.ProgressionData.PvPRivalData.IsPvPRivalSessionOn)
            {
                // done here as mainly the team updates are getting transported, now done after the data is sent
                panelRivals.LoadRevenge();
            }
        }
    }

    private void OnSendSessionFailure(string msg, string tag)
    {
    }

    /// <summary>
    /// Refreshes searchSessions from the current player's session list rather than from the
    /// callback's list.
    /// </summary>
    private void OnGetMatchLogSuccess(List<RG_Session> sessionlist, string tag)
    {
        searchSessions = BriviTecMultiplayer.Instance.CurrentPlayer.sessions.sessionList;
    }

    /// <summary>
    /// The player's own "summary" save reloads the defense view on the rivals base.
    /// </summary>
    private void OnUpdateUserSaveDataSucccess(string userName, string tag)
    {
        if (userName == BriviTecMultiplayer.UserName && tag == "summary")
        {
            if (_state == eVersusState.RIVALS)
                panelRivals.LoadDefense(true);
        }
    }

    /// <summary>
    /// A failed summary save also reloads the defense view, after hiding the overlay.
    /// </summary>
    private void OnUpdateUserSaveDataFailure(string msg, string tag)
    {
        PanelConnecting.OnHideConnectEvent?.Invoke();
        if (tag == "summary")
        {
            if (_state == eVersusState.RIVALS)
                panelRivals.LoadDefense(true);
        }
    }

    /// <summary>
    /// Network failure: hides the overlay, reloads the defense view for summary requests, and
    /// reloads the opponent of a visible match.
    /// </summary>
    private void OnNetworkFailureEvent(int code, string msg, string tag)
    {
        PanelConnecting.OnHideConnectEvent?.Invoke();
        if (tag == "summary")
        {
            if (_state == eVersusState.RIVALS)
                panelRivals.LoadDefense(true);
        }

        // Only a match screen with an opponent already set reloads.
        if (State == eVersusState.MATCH && _modeOpponent.oppUser != null)
            panelMatch.ReloadOpponent(_modeOpponent, true);
    }

    private void OnServerErrorEvent(int code, string msg, string tag)
    {
        PanelConnecting.OnHideConnectEvent?.Invoke();
    }

    /// <summary>
    /// One-shot revenge handler. It builds fresh rival opponent data from the matchmaking's current
    /// opponent, loads stats, unsubscribes itself, flags a revenge run and requests the opponent's
    /// summary with the mode as tag, which OnGettingUserData handles as a rivals match.
    /// </summary>
    public void OnSelectRevengeOpponent(RG_Session currentSession)
    {
        GameManager gameManager = GameManager.Instance;
        string sessionStr = currentSession.ToJson();

        // A fresh record replaces any earlier rival opponent.
        gameManager.ProgressionData.PvPRivalData.OpponentData = new PvPOpponentUserData();
        gameManager.ProgressionData.PvPRivalData.OpponentData.User = AsyncGameManager.GetInstance.asyncMatchMaking.CurrentOpponent;
        gameManager.ProgressionData.PvPRivalData.OpponentData.OppDisplayName = AsyncGameManager.GetInstance.GetUserName(AsyncGameManager.GetInstance.asyncMatchMaking.CurrentOpponent);
        gameManager.ProgressionData.PvPRivalData.OpponentData.IsBot = AsyncGameManager.GetInstance.asyncMatchMaking.CurrentOpponent.bIsBot;

        LoadOpponent(AsyncGameManager.GetInstance.asyncMatchMaking.CurrentOpponent, gameManager.ProgressionData.PvPRivalData.OpponentData.OppPvPStatsData, gameManager.ProgressionData.PvPRivalData.OpponentData.OppEventSpecificDataHandler);

        AsyncMessageManager.SelectOpponentEvent -= OnSelectRevengeOpponent;
        // The revenge flag stays on until a new search clears it in OnFindMatchDebit.
        gameManager.ProgressionData.PvPRivalData.IsRevengeSessionOn = true;

        // Uses _modeOpponent.Name, which LoadOpponent sets when it has stats to read.
        AsyncGameManager.GetInstance.asyncSavedata.GetuserGameData(_modeOpponent.Name, "summary", Mode.ToString());
    }

    private void OnUpdateProfileScoresSuccessEvent(RG_ProfileScores profileScores, string tag)
    {
    }

    /// <summary>
    /// Ignored while the panel is inactive; on the rivals base the revenge list reloads.
    /// </summary>
    private void OnGetSessionsSuccessEvent(RG_Sessions sessions, List<RG_Session> newSessions, string tag)
    {
        if (!isActiveAndEnabled) return;

        if (State == eVersusState.RIVALS)
            panelRivals.LoadRevenge();
    }

    /// <summary>
    /// Profile replies apply only in rivals with opponent data present. The user and level are
    /// stored, and a bot's level is the player's level or one above.
    /// </summary>
    private void OnGetProfileSuccess(RG_User user, string tag)
    {

        if (Mode == eVersusMode.RIVALS && GameManager.Instance.ProgressionData.PvPRivalData.OpponentData != null)
        {

            _modeOpponent.oppUser = user;
            GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.User = user;

            // A bot's level is random, the player's level or one above.
            if (user.bIsBot)
                _modeOpponent.Level = (int)(GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel) + UnityEngine.Random.Range(0, 2);//Random level for bots
            else
                _modeOpponent.Level = user.profileScores.level;

            // The level is copied into the rival opponent record.
            GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.XpLevel = _modeOpponent.Level;
        }
    }

    private void OnGetProfileFailure(int err, string ermsg, string tag)
    {
        // Profile failures are only logged.
        Debug.Log(" ermsg = " + ermsg);
    }

    /// <summary>
    /// Continuation after the wallet or a free search. On success it shows the connecting message
    /// and sends FindMatch with 5 and a custom rule for the mode, tagged with the mode name. On
    /// failure a visible match reloads its current opponent.
    /// </summary>
    private void OnFindMatchDebit(bool success)
    {
        if (success)
        {
            // Plays the purchase sound on any successful debit, including free ones.
            AudioManager.Instance.PlayAudio(eAudioSource.UI, "Purchased");

            // Search and members types show the fetch message; other types show the search
            // message.
            if (searchType == eVersusSearch.SEARCH || searchType == eVersusSearch.MEMBERS)
            {
                PanelConnecting.OnDisplayConnectEvent(I2.Loc.ScriptLocalization.Get("k_CONNECT_FETCH"));
            }
            else
            {
                PanelConnecting.OnDisplayConnectEvent(I2.Loc.ScriptLocalization.Get("k_CONNECT_SEARCH"));
            }

            // Rule keys sent with the request are rule_set, override_rule_id, src_field,
            // target_field, src_val and target_range, the last being a JSON array of two number
            // strings.
            Dictionary<string, string> custom_rule = new Dictionary<string, string>();


            if (Mode == eVersusMode.RIVALS)
            {

                string id = "15";
                custom_rule.Add("rule_set", "rivals");

                id = "15";
                custom_rule.Add("override_rule_id", id);
                custom_rule.Add("src_field", "x6");
                custom_rule.Add("target_field", "x7");


                // The rating is taken over the unlocked rival slots, as when generating bots.
                int unlockedSlotCount = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_RIVAL).GetUnlockedSlotCount();

                float targetRating = GameManager.Instance.MyPlayerData.GetTotalTopCharacterRating(unlockedSlotCount);

                custom_rule.Add("src_val", targetRating.ToString());

                // The range is the rating ± PlayerMatchMakingVariations; 1000 with 0.2 sends
                // ["800","1200"].
                float low = targetRating - targetRating * GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.PlayerMatchMakingVariations;
                float high = targetRating + targetRating * GameManager.Instance.m_gameVariables.m_PvP_Rivals_Config.PlayerMatchMakingVariations;
                string[] rgTargetRanges = new string[2] { low.ToString(), high.ToString() };

                custom_rule.Add("target_range", Json.Serialize(rgTargetRanges));
                Debug.Log("custom_rule " + Json.Serialize(custom_rule));


                // A new search drops any previous session, progress and revenge flag.
                GameManager.Instance.ProgressionData.PvPRivalData.ActiveSessionID = string.Empty;
                GameManager.Instance.ProgressionData.PvPRivalData.EpisodeProgressionData = null;
                GameManager.Instance.ProgressionData.PvPRivalData.IsRevengeSessionOn = false;

                // The mode name as tag brings the reply back to the "rivals" case.
                AsyncGameManager.GetInstance.asyncMatchMaking.FindMatch(5, custom_rule, Mode.ToString());

            }
            else if (Mode == eVersusMode.SINGLE)
            {
                string id;

                // Single search rules depend on the character in the first slot.
                CharacterDetails myChar = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[0].GetCharacter();
                if (myChar.m_IsMale)
                {
                    // Bundle Parsing
                    custom_rule.Add("rule_set", "single");
                    id = "7";
                    custom_rule.Add("override_rule_id", id);

                    // Male single search compares against the field for the character's rarity,
                    // taken from GetCurrentMatchMakingFieldKey.
                    string keyField = GetCurrentMatchMakingFieldKey(myChar.CharacterRarity);
                    custom_rule.Add("src_field", "x2");
                    custom_rule.Add("target_field", keyField);

                    // The source value is that one character's rating.
                    float charRating = myChar.CharRating;

                    custom_rule.Add("src_val", charRating.ToString());

                    float low = charRating - charRating * GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.PlayerMatchMakingVariations;
                    float high = charRating + charRating * GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.PlayerMatchMakingVariations;
                    string[] rgTargetRanges = new string[2] { low.ToString(), high.ToString() };

                    custom_rule.Add("target_range", Json.Serialize(rgTargetRanges));
                    Debug.Log("custom_rule " + Json.Serialize(custom_rule));


                    // Tagged with the mode name, so the reply lands in the "single" case.
                    AsyncGameManager.GetInstance.asyncMatchMaking.FindMatch(5, custom_rule, Mode.ToString());
                }
                else
                {
                    // Female single search uses its own rule set, with the same field on both
                    // sides.
                    custom_rule.Add("rule_set", "single_female");
                    id = "29";
                    custom_rule.Add("override_rule_id", id);

                    custom_rule.Add("src_field", "x15");
                    custom_rule.Add("target_field", "x15");

                    float charRating = myChar.CharRating;
                    custom_rule.Add("src_val", charRating.ToString());

                    float low = charRating - charRating * GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.PlayerMatchMakingVariations;
                    float high = charRating + charRating * GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.PlayerMatchMakingVariations;
                    string[] rgTargetRanges = new string[2] { low.ToString(), high.ToString() };

                    custom_rule.Add("target_range", Json.Serialize(rgTargetRanges));
                    Debug.Log("custom_rule " + Json.Serialize(custom_rule));

                    AsyncGameManager.GetInstance.asyncMatchMaking.FindMatch(5, custom_rule, Mode.ToString());
                }
            }
            else if (Mode == eVersusMode.TAG)
            {
                EventData eventData = GameManager.Instance.CurrentEvent;
                string id = "11";
                // Only all-male or all-female teams get a custom rule.
                if (GameManager.Instance.MyPlayerData.CurrentTeam.IsAllMaleTeam())
                {
                    //Bundle Parsing
                    if (eventData.TagPlayerCount == 2)
                    {
                        custom_rule.Add("rule_set", "tag");
                        id = "11";
                    }
                    else if (eventData.TagPlayerCount == 3)
                    {
                        custom_rule.Add("rule_set", "tag_3v3");
                        id = "19";
                    }
                    custom_rule.Add("override_rule_id", id);

                    custom_rule.Add("src_field", "rp");
                    custom_rule.Add("target_field", "rp");

                    var myTeamRating = (float)GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[0].GetCharacter().CharRating;
                    var myTeamRating_2 = (float)GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[1].GetCharacter().CharRating;
                    var myTeamRating_3 = 0f;

                    if (eventData.TagPlayerCount == 2)
                    {
                        // Tag's source value is the team's average rating: 900 and 1100 give 1000;
                        // 3v3 averages three slots.
                        myTeamRating_3 = (myTeamRating + myTeamRating_2) / 2f;
                    }
                    else if (eventData.TagPlayerCount == 3)
                    {
                        var myTeamRating_4 = (float)GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[2].GetCharacter().CharRating;
                        myTeamRating_3 = (myTeamRating + myTeamRating_2 + myTeamRating_4) / 3f;
                    }

                    // The average, not the sum, is sent as the source value.
                    custom_rule.Add("src_val", myTeamRating_3.ToString());

                    EventSpecificData eventSpecificData = null;

                    if (eventData != null)
                    {
                        eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventData.league.id);
                    }

                    int winStreak = 0;
                    if (eventSpecificData != null)
                    {
                        winStreak = eventSpecificData.m_Winsteak;
                    }

                    // The window uses the tag multiplier for the current streak, so 1000 with 0.1
                    // and 0.2 sends 1100–1200.
                    float low = myTeamRating_3 + myTeamRating_3 * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MinRange;
                    float high = myTeamRating_3 + myTeamRating_3 * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MaxRange;
                    string[] rgTargetRanges = new string[2] { low.ToString(), high.ToString() };

                    custom_rule.Add("target_range", Json.Serialize(rgTargetRanges));
                    Debug.Log("custom_rule " + Json.Serialize(custom_rule));

                    Debug.Log("min: " + low + " | max: " + high);

                    AsyncGameManager.GetInstance.asyncMatchMaking.FindMatch(5, custom_rule, Mode.ToString());
                }
                else if (GameManager.Instance.MyPlayerData.CurrentTeam.IsAllFemaleTeam())
                {
                    //Bundle Parsing
                    if (eventData.TagPlayerCount == 2)
                    {
                        // All-female teams use their own rule sets for two and three players.
                        custom_rule.Add("rule_set", "tag_female_2v2");
                        id = "33";
                    }
                    else if (eventData.TagPlayerCount == 3)
                    {
                        custom_rule.Add("rule_set", "tag_female_3v3");
                        id = "37";
                    }
                    custom_rule.Add("override_rule_id", id);

                    custom_rule.Add("src_field", "x15");
                    custom_rule.Add("target_field", "x15");


                    var myTeamRating = (float)GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[0].GetCharacter().CharRating;
                    var myTeamRating_2 = (float)GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[1].GetCharacter().CharRating;
                    var myTeamRating_3 = 0f;

                    if (eventData.TagPlayerCount == 2)
                    {
                        myTeamRating_3 = (myTeamRating + myTeamRating_2) / 2f;
                    }
                    else if (eventData.TagPlayerCount == 3)
                    {
                        var myTeamRating_4 = (float)GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[2].GetCharacter().CharRating;
                        myTeamRating_3 = (myTeamRating + myTeamRating_2 + myTeamRating_4) / 3f;
                    }

                    custom_rule.Add("src_val", myTeamRating_3.ToString());

                    EventSpecificData eventSpecificData = null;

                    if (eventData != null)
                    {
                        eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventData.league.id);
                    }

                    int winStreak = 0;
                    if (eventSpecificData != null)
                    {
                        winStreak = eventSpecificData.m_Winsteak;
                    }

                    float low = myTeamRating_3 + myTeamRating_3 * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MinRange;
                    float high = myTeamRating_3 + myTeamRating_3 * GameManager.Instance.MyPlayerData.GetMutiplierforTag(winStreak, eventData).MaxRange;
                    string[] rgTargetRanges = new string[2] { low.ToString(), high.ToString() };

                    custom_rule.Add("target_range", Json.Serialize(rgTargetRanges));
                    Debug.Log("custom_rule " + Json.Serialize(custom_rule));

                    Debug.Log("min: " + low + " | max: " + high);

                    AsyncGameManager.GetInstance.asyncMatchMaking.FindMatch(5, custom_rule, Mode.ToString());
                }
                else
                {
                    // Mixed-gender teams search without a custom rule.
                    AsyncGameManager.GetInstance.asyncMatchMaking.FindMatch(5, null, Mode.ToString());
                }
            }
            else
            {

                // Any other mode also searches without a rule.
                AsyncGameManager.GetInstance.asyncMatchMaking.FindMatch(5, null, Mode.ToString());
            }

            custom_rule = null;
        }
        else
        {
            // On a failed debit only a visible match reacts, reloading its opponent; both mode
            // branches do the same.
            switch (_state)
            {
                case eVersusState.MATCH:
                    switch (_mode)
                    {
                        case eVersusMode.RIVALS:
                            panelMatch.ReloadOpponent(_modeOpponent, true);
                            break;
                        default:
                            panelMatch.ReloadOpponent(_modeOpponent, true);
                            break;
                    }
                    break;
            }
        }
    }

    #region Matchmaking Field

    /// <summary>
    /// Maps rarity to a matchmaking field key, from STAR_1 to x1 up to HERO to x5; any other value
    /// uses x3.
    /// </summary>
    private static string GetCurrentMatchMakingFieldKey(eRarity rarity)
    {
        switch (rarity)
        {
            case eRarity.STAR_1:
                return "x1";
            case eRarity.STAR_2:
                return "x2";
            case eRarity.STAR_3:
                return "x3";
            case eRarity.STAR_4:
                return "x4";
            case eRarity.HERO: // STAR_5
                return "x5";
            default:
                return "x3";
        }
    }
    #endregion

    #region Event Milestones

    /// <summary>
    /// Returns the limit of the reward tier at index, floored. It returns -1 once index is past the
    /// last tier, and 0 when the event has no reward tiers.
    /// </summary>
    public int GetNextMilestone(EventData data, int index)
    {
        if (data != null && data.progressRewards != null && (data.ProgressRewardsCount > 0))
        {
            // -1 signals that every milestone is done.
            if (index >= data.ProgressRewardsCount)
            {
                return -1;
            }

            // The limit is floored, so 150.9 reads as 150.
            return Mathf.FloorToInt((float)data.progressRewards[index].Limit);
        }
        return 0;
    }

    /// <summary>
    /// Same as above, for the tier after the event's current ProgressRewardIndex.
    /// </summary>
    public int GetNextMilestone(EventData data)
    {
        if (data != null && data.progressRewards != null && (data.ProgressRewardsCount > 0))
        {
            // A ProgressRewardIndex of -1 gives tier 0.
            int index = Mathf.Max(data.ProgressRewardIndex + 1, 0);

            if (index >= data.ProgressRewardsCount)
            {
                return -1;
            }

            return Mathf.FloorToInt((float)data.progressRewards[index].Limit);
        }
        return 0;
    }

    /// <summary>
    /// Text form: the milestone number, or the localized completion text when GetNextMilestone
    /// returns -1.
    /// </summary>
    public string GetNextMilestoneText(EventData data, int index)
    {
        int milestone = GetNextMilestone(data, index);
        // A 0 from an event without tiers shows as "0".
        return (milestone != -1 ? milestone.ToString() : I2.Loc.ScriptLocalization.Get("k_QUEST_PROGRESS_COMPLETE"));
    }

    public string GetNextMilestoneText(EventData data)
    {
        int milestone = GetNextMilestone(data);
        return (milestone != -1 ? milestone.ToString() : I2.Loc.ScriptLocalization.Get("k_QUEST_PROGRESS_COMPLETE"));
    }

    #endregion

    #region Popup Helpers

    /// <summary>
    /// When in-game offers are on, it first tries a character upsale offer for the failed rule and
    /// stops if one opens. Otherwise it shows an OK popup that returns to modes.
    /// </summary>
    public void CallIneligiblePopup(string title, string body, string tag, eEligibilityType eligibility, List<eRarity> reqRarity, List<eCharacterColors> reqClass, List<eShowType> reqShowType)
    {
        if (OfferManager.Instance.isIngameOfferEnable)
        {
            var extraData = new CharacterUpsaleCondition((int)eligibility, reqRarity, reqClass, reqShowType);
            // AttemptOffer returning true means the offer replaced the popup.
            var ret = OfferManager.Instance.AttemptOffer(eIngameOfferPlacement.PVP_CHARACTER_UPSALE, extraData, title);
            if (ret)
                return;
        }

        // Any button on this popup returns to modes.
        PanelPopupOk popupOk = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", tag, OnPopupButtonPressed);
        popupOk.ShowPopup(title, body, false);
    }

    public void CallYesNoPopup(string title, string body, string tag)
    {
        // Presses on this prompt are handled by OnPopupYesNo, which reads the tag.
        PanelPopupYesNo popupYesNo = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo", tag, OnPopupYesNo);
        popupYesNo.ShowPopup(title, body, false);
    }

    /// <summary>
    /// The right button on a "back" prompt returns to modes; any button except close then closes
    /// the popup.
    /// </summary>
    private void OnPopupYesNo(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        PopUpBase yesnopopup = (PopUpBase)typeobj;

        switch (buttonclicktype)
        {
            case PopupButtonClick.CloseButtonClick:
                break;
            // The right button confirms before the default branch closes the popup.
            case PopupButtonClick.RightButtonClick:
                switch (tag)
                {
                    case "back":
                        State = eVersusState.MODES;
                        break;
                }
                goto default;
            default:
                yesnopopup.ClosePopup(true);
                break;
        }
    }

    /// <summary>
    /// Plain OK popup; OnPopupOk closes it only on the centre button.
    /// </summary>
    public void CallOkPopup(string title, string body)
    {
        PanelPopupOk popupOk = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupOk);
        popupOk.ShowPopup(title, body, false);
    }

    private void OnPopupOk(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        PopUpBase popUpBas = (PopUpBase)typeobj;

        switch (buttonclicktype)
        {
            case PopupButtonClick.CenterButtonClick:
                popUpBas.ClosePopup(true);
                break;
        }
    }

    /// <summary>
    /// Login result. On success a locked panel is unlocked by resetting _state to NONE, so that
    /// rerunning PrepareEnablePanel goes through the NONE case into MODES.
    /// </summary>
    private void OnPopupLogin(bool success)
    {
        PanelConnecting.OnHideConnectEvent?.Invoke();

        if (success)
        {
            // Only a locked panel needs its lock overlay hidden.
            if (_state == eVersusState.LOCKED)
            {
                PanelMenuLocked.OnHideLockedEvent(false);
                _state = eVersusState.NONE;
            }

            // The open sequence runs again with the new login state.
            PrepareEnablePanel(false);
        }
    }

    #endregion

    #region Seasons

    /// <summary>
    /// The season buttons work only while the active season has started and no transition is
    /// running.
    /// </summary>
    private void OnButton_SeasonRewards()
    {
        if (InTransition) return;

        PvPSeasons seasons = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
        // Rewards open with seasonInit false, so the reply opens a popup instead of rebuilding
        // tiles.
        if (seasons != null && seasons.activeSeasons != null && seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
        {
            LoadLeaderboard(seasons.activeSeasons, true, false);
        }
    }

    private void OnButton_SeasonLeaderboard()
    {
        if (InTransition) return;

        PvPSeasons seasons = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
        if (seasons != null && seasons.activeSeasons != null && seasons.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
        {
            LoadLeaderboard(seasons.activeSeasons, false, false);
        }
    }
    #endregion

    #region Sponsored Event
    /// <summary>
    /// Posts the sponsored event score as JSON, together with the game id, league id, user name,
    /// win count, first leaderboard id (or NA) and fight time to two decimals, then logs the
    /// response. Nothing is retried or written back into game state.
    /// </summary>
    private IEnumerator SendSponsoredEvtProgress(EventData tagEvt)
    {
        EventSpecificData eventSpecificData = null;
        if (tagEvt != null)
        {
            eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(tagEvt.league.id);
        }

        string deviceID = string.IsNullOrEmpty(ZalreLia.Utilities.DeviceInfoManager.GetDeviceUniqueIdentifier()) ? "NA" : ZalreLia.Utilities.DeviceInfoManager.GetDeviceUniqueIdentifier();
        string username = BriviTecMultiplayer.Instance.CurrentPlayer.userName;
        string game_ID = ProjectManager.GetInstance().GameId;

        var formData = new Dictionary<string, string>();
        string score = tagEvt.Score.ToString();
        string lBID = tagEvt.league.leaderboardConfigs != null && tagEvt.league.leaderboardConfigs.Count > 0 ? tagEvt.league.leaderboardConfigs[0].id + "" : "NA";
        string fightCount = eventSpecificData == null ? "ERR" : eventSpecificData.m_WinCount.ToString();
        // Fight time is formatted with two decimals.
        string fightTime = GameManager.Instance.m_fightTime.ToString("F2");
        Debug.Log("FightTime : End Fight Sent to Server = " + fightTime);


        formData.Add("gameId", game_ID);
        formData.Add("pbLeagueId", tagEvt.league.id);
        formData.Add("pbUserName", username);
        formData.Add("score", score);    // points => winstreak
        formData.Add("fightWinCount", fightCount);
        formData.Add("lbId", lBID);
        formData.Add("totalFightTime", fightTime);

        string url = string.Empty;
        url = "https://league.promo-scores.example/api/setLeaguePromoScore";

        // The form dictionary is serialized into a JSON body.
        string payload = Json.Serialize(formData);
        // UnityWebRequest.Put carries the body; switching the method to POST keeps that body for a
        // POST request, with a 25 s timeout.
        var webRequest = UnityEngine.Networking.UnityWebRequest.Put(url, payload);
        webRequest.method = "POST";
        webRequest.SetRequestHeader("Content-Type", "application/json");
        webRequest.timeout = 25;
        Debug.LogError("Sponsored Event : Sending the payload data " + payload);
        // Waits for the request to finish before reading the response.
        yield return webRequest.Send();
        Debug.LogError(webRequest.downloadHandler.text);
        // Only status 200 is parsed; the body's "status" must be "ok", otherwise its "error" is
        // logged.
        if (webRequest.responseCode == 200)
        {
            if (!string.IsNullOrEmpty(webRequest.downloadHandler.text))
            {
                // The response is read as a string-keyed dictionary.
                var deserializedData = ZalreLia.Utilities.Json.Deserialize(webRequest.downloadHandler.text) as Dictionary<string, object>;
                var responseStatus = (string)deserializedData["status"];
                if (responseStatus == "ok")
                {
                    Debug.LogError("Sponsored Event : Success Status =" + responseStatus);
                }
                else
                {
                    var responseError = (string)deserializedData["error"];
                    Debug.LogError("Sponsored Event : Status =" + responseStatus + " Error = " + responseError);
                }
            }
            else
            {
                Debug.LogError("Sponsored Event : Status webRequest response = " + webRequest.responseCode);
            }
        }
        else
        {
            Debug.LogError("Sponsored Event : Status = " + webRequest.responseCode);
        }
        // One more frame before the coroutine ends.
        yield return 0;
    }
    #endregion

}
