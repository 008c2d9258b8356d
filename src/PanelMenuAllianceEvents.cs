/*
 * Runs the alliance-event menu panel as a state machine over eEventsState. It moves from the
 * events list through battle-group, difficulty, node, team and squad selection to starting a
 * fight, and back again through progress, reset and timer handlers. InitializePanel hooks the
 * panel's handlers onto static actions and onto save, network and chat events, and DestroyPanel
 * removes the same set, so the two lists must stay paired. PrepareEnablePanel rebuilds the state
 * from GameManager's current alliance event, and AttemptChangeState hides the old state's UI
 * before showing the new one. Leaderboard requests keep their context in shared fields until the
 * asynchronous reply decides whether to finish loading the season, show a rewards popup or show a
 * leaderboard popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

using I2.Loc;
using BriviTec;
using ZalreLia;

using RG_LeagueStatus = BriviTec.BriviTecMultiplayer.RG_LeagueStatus;

/// <summary>
/// Inherits the selection fields it reads and writes from PanelMenuEvents: eventData, episodeData,
/// episodeDifficulty, nodeIndex, fightIndex, eventSlots, nodeProgress and the
/// stateTransition/stateProgress/stateEnergy guard flags. Every handler here narrows that shared
/// flow to eGameMode.ALLIANCE_EVENT.
/// </summary>
public class PanelMenuAllianceEvents : PanelMenuEvents
{
    /// <summary>
    /// Static hooks that other panels invoke to drive this one. They reach this panel only after
    /// InitializePanel has subscribed to them. Some are invoked here without a null check, such as
    /// OnAllianceEventsProgressResetEvent in DelayedEventsProgress and OnEventsTimerCompleted, so
    /// those must have a subscriber when these paths run.
    /// </summary>
    public static Action<EventData> OnSelectAllianceEventEvent;
    /// <summary>
    /// Opens node select as a preview of a battle group. OnPreviewEventPostCompletion sets
    /// battleGroupPreview, so that Back from node select returns to episode select instead of the
    /// usual path.
    /// </summary>
    public static Action OnSelectPreviewBattleGroupEvent;

    /// <summary>
    /// Back, progress, progress reset, timer expiry, refresh and progress begin each map to the
    /// matching override or base handler below.
    /// </summary>
    public static Action OnAllianceEventsBackEvent;
    public static Action OnAllianceEventsProgressEvent;
    public static Action OnAllianceEventsProgressResetEvent;
    public static Action OnAllianceEventsTimerCompletedEvent;
    public static Action OnAllianceEventsRefreshEvent;
    public static Action OnAllianceEventsProgressBeginEvent;

    /// <summary>
    /// Lets other code send the panel straight to battle-group selection without going through
    /// SetCurrentEvent.
    /// </summary>
    public static Action OnShowAllianceBattleGroupSelectEvent;

    //-----------------------------------------------------
    [Header("Alliance")]
    public PanelMenuAllianceSeasonObject objSeason;

    //-----------------------------------------------------
    private bool seasonInit = false;

    /// <summary>
    /// Context for the single pending leaderboard request, written by LoadLeaderboard and read by
    /// OnLeaderboardSuccess once the reply arrives. A second request made before the first reply
    /// comes back overwrites these fields. The seasonInit flag above is set only when a season-init
    /// load succeeds, and after that LoadSeason takes its fallback path.
    /// </summary>
    private bool leaderboardRewards = false;
    private bool leaderboardSeasonInit = false;
    private EventData leaderboardEvent = null;

    /// <summary>
    /// Set only by OnPreviewEventPostCompletion and cleared by the SELECT_NODE Back branch.
    /// </summary>
    private bool battleGroupPreview = false;

    //-----------------------------------------------------
    public override string EventObjectPath { get { return "PanelMenuAllianceEventsObject"; } }

    //-----------------------------------------------------
    public override void InitializePanel()
    {
        // The base event setup runs before the sub-panels are initialized and before any handler
        // is attached.
        InitializeEvents();

        panelEvents.Initialize(true);

        objSeason.Initialize(true);

        // Each += below has a matching -= in DestroyPanel. Adding a subscription in one method
        // without the other leaves the static delegate pointing at a destroyed panel.
        OnSelectAllianceEventEvent += OnSelectEvent;
        OnSelectPreviewBattleGroupEvent += OnPreviewEventPostCompletion;

        OnAllianceEventsBackEvent += OnEventsBack;
        OnAllianceEventsProgressEvent += OnEventsProgress;
        OnAllianceEventsProgressResetEvent += OnEventsProgressReset;
        OnAllianceEventsTimerCompletedEvent += OnEventsTimerCompleted;
        OnAllianceEventsRefreshEvent += OnEventsRefresh;
        OnAllianceEventsProgressBeginEvent += OnEventsProgressBegin;

        OnShowAllianceBattleGroupSelectEvent += OnShowAllianceBattleGroupSelect;

        // The save success handler hides the connecting overlay, and only while the game is in
        // alliance-event mode.
        AsyncMessageManager.UpdateUserSaveDataSuccessEvent += OnUpdateUserSaveDataSucccess;
        AsyncMessageManager.UpdateUserSaveDataFailureEvent += OnUpdateUserSaveDataFailure;

        BriviTecMultiplayer.OnChatMessageReceivedEvent += OnChatMessageReceivedEvent;

        //GAMEBALANCE
        BriviTecMultiplayer.OnServerErrorEvent += OnServerError;
        // Both error handlers react only when the tag of the failed request contains the active
        // season's league id, so errors from unrelated requests are ignored.
        BriviTecMultiplayer.OnNetworkFailureEvent += OnNetworkError;
    }

    //-----------------------------------------------------
    public override void DestroyPanel()
    {
        // Undoes exactly the subscriptions made in InitializePanel, in the same order.
        OnSelectAllianceEventEvent -= OnSelectEvent;
        OnSelectPreviewBattleGroupEvent -= OnPreviewEventPostCompletion;

        OnAllianceEventsBackEvent -= OnEventsBack;
        OnAllianceEventsProgressEvent -= OnEventsProgress;
        OnAllianceEventsProgressResetEvent -= OnEventsProgressReset;
        OnAllianceEventsTimerCompletedEvent -= OnEventsTimerCompleted;
        OnAllianceEventsRefreshEvent -= OnEventsRefresh;
        OnAllianceEventsProgressBeginEvent -= OnEventsProgressBegin;

        OnShowAllianceBattleGroupSelectEvent -= OnShowAllianceBattleGroupSelect;

        AsyncMessageManager.UpdateUserSaveDataSuccessEvent -= OnUpdateUserSaveDataSucccess;
        AsyncMessageManager.UpdateUserSaveDataFailureEvent -= OnUpdateUserSaveDataFailure;

        BriviTecMultiplayer.OnChatMessageReceivedEvent -= OnChatMessageReceivedEvent;

        //GAMEBALANCE
        BriviTecMultiplayer.OnServerErrorEvent -= OnServerError;
        BriviTecMultiplayer.OnNetworkFailureEvent -= OnNetworkError;
    }

    //-----------------------------------------------------
    public override void PrepareEnablePanel(bool instant)
    {
        GameManager gameManager = GameManager.Instance;
        // The mode is set first because OnSelectEvent, OnEventsBack and the save handler return
        // early unless CurrentMode is ALLIANCE_EVENT.
        gameManager.CurrentMode = eGameMode.ALLIANCE_EVENT;

        UIManager.Instance.ToggleCamera(MenuManager.CameraState.FIGHT);
        MenuManager.OnCameraBlurEvent(false);

        // Resume path: when the panel re-opens from the events or alliance menu with nodeProgress
        // set, and a current alliance event exists, the panel returns straight to node select at
        // nodeProgressIndex and skips the rest of the restore logic.
        if (UIManager.StateMenu == UIManager.MenuState.EVENTS || UIManager.StateMenu == UIManager.MenuState.ALLIANCE)
        {
            if (nodeProgress)
            {
                if (gameManager.CurrentAllianceEvent != null)
                {
                    nodeIndex = nodeProgressIndex;
                    eventData = gameManager.CurrentAllianceEvent;
                    // The stored int index is cast to eDifficulty, so an index of 2 becomes the
                    // third enum value. It is not range-checked here.
                    episodeDifficulty = (eDifficulty)(gameManager.CurrentAllianceEvent.AllianceModeData.CurrentDifficultyIndex);

                    // A negative nodeProgressIndex means there is no node to return to. The resume
                    // flag is then cleared and the normal restore below runs instead.
                    if (nodeIndex >= 0)
                    {
                        episodeData = gameManager.CurrentAllianceEvent.m_episodeData;
                        // Progress handling is started before State is switched to SELECT_NODE,
                        // and the early return keeps the dispatch at the end of the method from
                        // also running.
                        OnEventsProgressBegin();
                        State = eEventsState.SELECT_NODE;

                        return;
                    }
                    else
                    {
                        nodeProgress = false;
                    }
                }
            }
        }

        // Either no event is remembered, or the current alliance event belongs to another mode. In
        // that case the panel adopts the current alliance event if it has not completed. Otherwise
        // it falls back to the list.
        if (eventData == null || (gameManager.CurrentAllianceEvent != null && gameManager.CurrentAllianceEvent.mode != eGameMode.ALLIANCE_EVENT))
        {
            if (gameManager.CurrentAllianceEvent != null && gameManager.CurrentAllianceEvent.Status != RG_LeagueStatus.Completed)
            {
                eventData = gameManager.CurrentAllianceEvent;

                // Clan check: if the event was last played under a clan id that differs from the
                // player's current clan, the event is flagged as mismatched, the alliance team is
                // reset and the panel goes to the list. An empty LastPlayedClanID skips the check.
                if (string.IsNullOrEmpty(eventData.LastPlayedClanID) == false && BriviTecMultiplayer.IsInitialized && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan
                    && BriviTecMultiplayer.Instance.CurrentPlayer.clan.id.Equals(eventData.LastPlayedClanID) == false)
                {
                    eventData.ClanMismatch = true;
                    gameManager.MyPlayerData.MyTeam.GetTeam(eGameMode.ALLIANCE_EVENT).Reset();
                    State = eEventsState.EVENTS;
                }

                // SetCurrentEvent(false) selects the event and loads its episode without choosing
                // a selection state.
                if (eventData != gameManager.CurrentEvent)
                {
                    SetCurrentEvent(false);
                }
            }
            else if (State > eEventsState.EVENTS)
            {
                // This relies on enum order: every selection state compares greater than EVENTS,
                // so any deeper state collapses back to the list when there is no usable event.
                State = eEventsState.EVENTS;
                return;
            }
        }
        else
        {
            // An event is already remembered: it is re-synced with GameManager's current alliance
            // event if they differ, and then the same clan check runs. Unlike the branch above,
            // this check does not test IsInitialized first.
            if (eventData != null && gameManager.CurrentAllianceEvent != null)
            {
                if (gameManager.CurrentAllianceEvent != eventData)
                {
                    SetCurrentEvent(false);
                }

                if (string.IsNullOrEmpty(eventData.LastPlayedClanID) == false && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
                {
                    if (BriviTecMultiplayer.Instance.CurrentPlayer.clan.id.Equals(eventData.LastPlayedClanID) == false)
                    {
                        eventData.ClanMismatch = true;
                        gameManager.MyPlayerData.MyTeam.GetTeam(eGameMode.ALLIANCE_EVENT).Reset();
                        State = eEventsState.EVENTS;
                    }
                }
            }
        }

        // Final dispatch on the resolved state. LOCKED moves to the list through
        // AttemptChangeState. NONE chooses a first state. The other states re-show their own UI
        // directly, without a transition.
        if (State == eEventsState.LOCKED)
        {
            AttemptChangeState(eEventsState.EVENTS, instant);
        }
        else if (State == eEventsState.NONE)
        {
            // First entry (NONE): with a running alliance event that has mode data,
            // SetCurrentEvent(true) picks the first selection step. Otherwise the list is shown.
            if (gameManager.CurrentAllianceEvent != null && gameManager.CurrentAllianceEvent.AllianceModeData != null
            && gameManager.CurrentAllianceEvent.Status != RG_LeagueStatus.Completed)
            {
                if (eventData == null)
                {
                    eventData = GameManager.Instance.CurrentAllianceEvent;
                }

                SetCurrentEvent(true);
            }
            else
            {
                State = eEventsState.EVENTS;
            }
        }
        else if (State == eEventsState.SELECT_EPISODE)
        {
            UIManager.Instance.ShowDifficultySelect(eGameMode.ALLIANCE_EVENT, episodeData, 0, OnDifficultySelect);
        }
        else if (State == eEventsState.SELECT_BATTLEGROUP)
        {
            // episodeData must be a BattleGroupEpisodeData here, because the explicit cast throws
            // InvalidCastException otherwise.
            UIManager.Instance.ShowBattleGroupSelect(eGameMode.ALLIANCE_EVENT, eventData, (BattleGroupEpisodeData)episodeData, OnDifficultySelect);
        }
        else if (State == eEventsState.SELECT_NODE)
        {
            //GAMEBALANCE - START
            episodeDifficulty = (eDifficulty)eventData.AllianceModeData.CurrentDifficultyIndex;
            //GAMEBALANCE - FIN
            UIManager.Instance.ShowNodeSelect(eGameMode.ALLIANCE_EVENT, episodeData, 0, 0, episodeDifficulty, nodeIndex, nodeProgress, OnNodeSelect);
        }
        else if (State == eEventsState.SELECT_TEAM)
        {
            // The team picker gets eventSlots as its slot count, with no cost type.
            UIManager.Instance.ShowSquadSelectTeam(eGameMode.ALLIANCE_EVENT, episodeData, episodeDifficulty, eventSlots, NorneRex.eCostType.None,
                eventData.modeData, OnSquadSelectTeam, OnSquadPreview);
        }
        else if (State == eEventsState.SELECT_SQUAD)
        {
            // nodeIndex and fightIndex must be valid for the Nodes list of the current difficulty.
            // Otherwise the index lookups throw.
            UIManager.Instance.ShowSquadSelect(eGameMode.ALLIANCE_EVENT, episodeDifficulty, gameManager.MyPlayerData.CurrentTeam.GetCharacters(),
                episodeData.m_difficulty[(int)episodeDifficulty].Nodes[nodeIndex], fightIndex, OnSquadSelect);
        }
        else if (State == eEventsState.EVENTS)
        {
            panelEvents.Enable(instant);

            //background
            if (UIManager.ResolutionX)
            {
                // On wide layouts the edge decoration animates in with the list panel's delayOn,
                // or appears at once when instant is set.
                edgeObject.EnableEdge(instant ? 0f : panelEvents.delayOn);
            }

            //season
            LoadSeason(instant);
        }

        // Whichever branch ran, the menu substate, the stage background and the background toggle
        // are synced to the current state.
        OnStateChange((int)State);
        RGAdSupportManager.ShowInterstitialAd_Delay("events", 1, null);
    }

    //-----------------------------------------------------
    public override void PrepareDisablePanel(bool instant)
    {
        // Only the UI that belongs to the current _state is hidden. For the list, this includes
        // the edge and the season panel.
        switch (_state)
        {
            case eEventsState.EVENTS:
                {
                    panelEvents.Disable(instant);

                    //background
                    if (UIManager.ResolutionX)
                    {
                        edgeObject.DisableEdge(instant ? 0f : panelEvents.delayOff);
                    }

                    objSeason.DisableSeason(instant);
                }
                break;

            case eEventsState.LOCKED:
                PanelMenuLocked.OnHideLockedEvent(false);
                break;
            case eEventsState.SELECT_BATTLEGROUP:
                UIManager.Instance.HideBattleGroupSelect();
                break;
            case eEventsState.SELECT_EPISODE:
                UIManager.Instance.HideEpisodeSelect();
                break;
            case eEventsState.SELECT_NODE:
                UIManager.Instance.HideNodeSelect();
                break;
            case eEventsState.SELECT_TEAM:
                UIManager.Instance.HideSquadSelectTeam();
                break;
            case eEventsState.SELECT_SQUAD:
                UIManager.Instance.HideSquadSelect();
                break;
        }

        if (stateTransition)
        {
            // Clearing this flag matters because OnSelectEvent, OnNodeSelect, OnEventsBack and
            // OnPreviewEventPostCompletion all return early while stateTransition is set.
            stateTransition = false;
        }
    }

    //-----------------------------------------------------
    public void NotifyStateChange(eEventsState newState)
    {
        // Refreshes substate and background for a given state without changing _state or any shown
        // UI.
        OnStateChange((int)newState);
    }

    //-----------------------------------------------------
    protected override void OnStateChange(int state)
    {
        // Substate rule: SELECT_NODE with a team that cannot be edited reports 0, and every other
        // state reports its int value raised to at least 0, so a negative value becomes 0.
        eEventsState estate = (eEventsState)state;

        //GAMEBALANCE
        if (estate == eEventsState.SELECT_NODE && !GameManager.Instance.MyPlayerData.CurrentTeam.TeamEditable)
        {
            UIManager.OnMenuSubstateChangeEvent(0);
        }
        else
        {
            UIManager.OnMenuSubstateChangeEvent(Mathf.Max(0, state));
        }

        //background		
        if (estate != eEventsState.SELECT_SQUAD)
        {
            // Every state except squad select shows the alliance-event stage. Squad select shows
            // the arena of the current episode, so episodeData must be set by then.
            MenuManager.OnStageBackgroundEvent(eGameMode.ALLIANCE_EVENT);
        }
        else
        {
            MenuManager.OnStageArenaEvent(episodeData.m_arenaType);
        }

        switch (estate)
        {
            case eEventsState.SELECT_SQUAD:
                UIManager.Instance.ToggleBackground(false);
                break;
            case eEventsState.SELECT_TEAM:
                UIManager.Instance.ToggleBackground(true);
                break;
            default:
                // In the remaining states the second argument depends on stateProgress, so the
                // background toggles differently while fight progress is being shown.
                UIManager.Instance.ToggleBackground(true, !stateProgress);
                break;
        }
    }

    //-----------------------------------------------------
    protected override void AttemptChangeState(eEventsState newState, bool instant)
    {
        // NONE is never a target: the method returns before any UI or _state changes.
        if (newState == eEventsState.NONE)
        {
            return;
        }

        // Substate and background are switched to the new state before the old state's UI is torn
        // down.
        OnStateChange((int)newState);

        // The first switch hides the outgoing state's UI. Leaving NONE only removes the edge at
        // once.
        switch (_state)
        {
            case eEventsState.NONE:
                {
                    //background
                    if (UIManager.ResolutionX)
                    {
                        edgeObject.DisableEdge(0f);
                    }
                }
                break;

            case eEventsState.EVENTS:
                {
                    // The list always fades out here without the instant flag, while the edge and
                    // the season panel honour it.
                    panelEvents.Disable(false);

                    //background
                    if (UIManager.ResolutionX)
                    {
                        edgeObject.DisableEdge(instant ? 0f : panelEvents.delayOff);
                    }

                    //season	
                    objSeason.DisableSeason(instant);
                }
                break;

            case eEventsState.SELECT_EPISODE:
                UIManager.Instance.HideEpisodeSelect();
                break;
            case eEventsState.SELECT_NODE:
                UIManager.Instance.HideNodeSelect();
                break;
            case eEventsState.SELECT_TEAM:
                UIManager.Instance.HideSquadSelectTeam();
                break;
            case eEventsState.SELECT_SQUAD:
                UIManager.Instance.HideSquadSelect();
                break;
            case eEventsState.SELECT_BATTLEGROUP:
                UIManager.Instance.HideBattleGroupSelect();
                break;
        }

        // The second switch builds the incoming state's UI and sets sub-navigation. The list and
        // node select restore the alliance home navigation, while episode, team and squad select
        // clear it with (-1, null, null).
        switch (newState)
        {
            case eEventsState.NONE:
                {
                    //ignore
                }
                break;

            case eEventsState.EVENTS:
                {
                    panelEvents.Enable(false);

                    //background
                    if (UIManager.ResolutionX)
                    {
                        edgeObject.EnableEdge(instant ? 0f : panelEvents.delayOn);
                    }

                    //season
                    LoadSeason(instant);

                    //SubNavigation
                    PanelMenuSubNavigation.OnSubNavigationNavEvent((int)PanelMenuAlliance.Instance.HomeState
                        , PanelMenuAlliance.Instance.panelHome.GetSubNavigation(), PanelMenuAlliance.Instance.panelHome.OnAttemptSubNavigation);
                }
                break;

            case eEventsState.SELECT_BATTLEGROUP:
                UIManager.Instance.ShowBattleGroupSelect(eGameMode.ALLIANCE_EVENT, eventData, (BattleGroupEpisodeData)episodeData, OnDifficultySelect);
                break;
            case eEventsState.SELECT_EPISODE:
                UIManager.Instance.ShowDifficultySelect(eGameMode.ALLIANCE_EVENT, episodeData, 0, OnDifficultySelect);

                //SubNavigation
                PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
                break;
            case eEventsState.SELECT_NODE:
                {
                    //GAMEBALANCE - START
                    episodeDifficulty = (eDifficulty)eventData.AllianceModeData.CurrentDifficultyIndex;
                    // The stored index is clamped to the range 0 to 3, so 5 becomes 3 and -1
                    // becomes 0. It is then written back so that later reads of
                    // CurrentDifficultyIndex agree with what node select shows.
                    episodeDifficulty = (eDifficulty)Mathf.Clamp((int)episodeDifficulty, 0, 3);
                    eventData.AllianceModeData.CurrentDifficultyIndex = (int)episodeDifficulty;
                    //GAMEBALANCE - FIN

                    UIManager.Instance.ShowNodeSelect(eGameMode.ALLIANCE_EVENT, episodeData, 0, 0, episodeDifficulty, nodeIndex, nodeProgress, OnNodeSelect);


                    //SubNavigation
                    PanelMenuSubNavigation.OnSubNavigationNavEvent((int)PanelMenuAlliance.Instance.HomeState
                        , PanelMenuAlliance.Instance.panelHome.GetSubNavigation(), PanelMenuAlliance.Instance.panelHome.OnAttemptSubNavigation);
                }
                break;
            case eEventsState.SELECT_TEAM:
                UIManager.Instance.ShowSquadSelectTeam(eGameMode.ALLIANCE_EVENT, episodeData, episodeDifficulty, eventSlots, NorneRex.eCostType.None,
                    eventData.modeData, OnSquadSelectTeam, OnSquadPreview);

                //SubNavigation
                PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
                break;
            case eEventsState.SELECT_SQUAD:
                UIManager.Instance.ShowSquadSelect(eGameMode.ALLIANCE_EVENT, episodeDifficulty, GameManager.Instance.MyPlayerData.CurrentTeam.GetCharacters(),
                    episodeData.m_difficulty[(int)episodeDifficulty].Nodes[nodeIndex], fightIndex, OnSquadSelect);

                //SubNavigation
                PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
                break;
        }

        // _state changes only after both switches, which is why the first switch still sees the
        // outgoing state.
        _state = newState;

        if (_state != eEventsState.NONE)
        {
            AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Transition", false);
        }
    }

    //-----------------------------------------------------
    private void LoadSeason(bool instant)
    {
        // Ensures there is an active season, then either loads its leaderboard (which finishes the
        // season and list setup asynchronously) or sets up the season panel and list directly.
        AllianceSeason allianceSeasonData = GameManager.Instance.ProgressionData.AllianceSeasonData;
        // A load counts as an initial one until a season-init leaderboard reply has succeeded and
        // set seasonInit.
        bool init = !seasonInit;

        GameManager.Instance.EventManager.SortEvents(false);

        //check if season is current
        if (
           allianceSeasonData.activeSeason == null
           || allianceSeasonData.activeSeason.Status == RG_LeagueStatus.Completed
        )
        {
            // With no active season, or a completed one, the first started ALLIANCE_SEASONS event
            // after sorting becomes the active season.
            List<EventData> seasons = GameManager.Instance.EventManager.GetEvents(eGameMode.ALLIANCE_SEASONS, RG_LeagueStatus.Started);

            if (seasons != null && seasons.Count > 0)
            {
                allianceSeasonData.activeSeason = seasons[0];

                // A newly adopted season forces a leaderboard load even when an earlier load has
                // already succeeded.
                init = true;

                //auto select event
                if (allianceSeasonData.activeSeason != null
                 && allianceSeasonData.activeSeason.Status == RG_LeagueStatus.Started
                 && !allianceSeasonData.activeSeason.IsSelected
                )
                {
                    // A started season is selected only if it is not already selected.
                    GameManager.Instance.EventManager.SelectEvent(allianceSeasonData.activeSeason);
                }
            }
        }

        //check if we found an active season
        if (init && allianceSeasonData.activeSeason != null)
        {
            // The season panel and the events list are enabled in OnLeaderboardSuccess instead of
            // here, because leaderboardSeasonInit is passed as true.
            LoadLeaderboard(allianceSeasonData.activeSeason, false, true);
        }
        else
        {
            //fallback disable
            if (allianceSeasonData.activeSeason == null || allianceSeasonData.activeSeason.Status == RG_LeagueStatus.Completed)
            {
                // Fallback path: a missing or completed season hides the season panel, a started
                // one shows it, and the list is then loaded at once.
                objSeason.DisableSeason(instant);
            }
            else if (allianceSeasonData.activeSeason != null && allianceSeasonData.activeSeason.Status == RG_LeagueStatus.Started)
            {
                objSeason.EnableSeason(allianceSeasonData.activeSeason, instant);
            }

            panelEvents.Enable(instant);
            LoadEvents();
        }
    }

    //-----------------------------------------------------
    protected override void LoadEvents()
    {
        //ignore lapsed
        GameManager.Instance.EventManager.SortEvents(false);

        // All alliance-event entries are fetched with no status filter, after a sort that does not
        // include lapsed events.
        List<EventData> events = GameManager.Instance.EventManager.GetEvents(eGameMode.ALLIANCE_EVENT, RG_LeagueStatus.None);

        DisplayEvents(events);

        // eventCount is read right after DisplayEvents. The empty label is shown when it is zero
        // or less.
        if (eventCount <= 0)
        {
            labelEventsEmpty.enabled = true;
        }
        else
        {
            labelEventsEmpty.enabled = false;

            //Mandatory to add this for Coop events
            if (GameManager.Instance.CurrentAllianceEvent != null
                && GameManager.Instance.CurrentAllianceEvent.AllianceModeData != null)
            {
                // With a non-empty list, eventData is set to the current alliance event whenever
                // that event has mode data, so coop events resume on the same EventData instance.
                eventData = GameManager.Instance.CurrentAllianceEvent;
            }
        }
    }

    //-----------------------------------------------------
    private void LoadLeaderboard(EventData eventData, bool rewards, bool seasonInit)
    {
        // The connecting overlay stays up until the success or failure callback runs, or until a
        // network or server error tagged with the season league id arrives.
        PanelConnecting.OnDisplayConnectEvent(ScriptLocalization.Get("k_CONNECT_MISC"));

        // These fields are stored before the request is sent so that the asynchronous callback
        // knows which event it serves and which outcome to produce.
        leaderboardEvent = eventData;
        leaderboardRewards = rewards;
        leaderboardSeasonInit = seasonInit;

        // The callbacks are attached for each request and removed again in OnLeaderboardSuccess,
        // OnLeaderboardFailure and the tagged error handlers.
        BriviTecMultiplayer.OnGetGameScoresSuccessEvent += OnLeaderboardSuccess;
        BriviTecMultiplayer.OnGetGameScoresFailureEvent += OnLeaderboardFailure;

        GameManager.Instance.EventManager.GetLeaderboards(leaderboardEvent);
    }

    //-----------------------------------------------------
    private void OnLeaderboardSuccess(RG_GameScores score, string tag)
    {
        // A reply for a leaderboard that does not belong to leaderboardEvent is ignored, and the
        // handler stays subscribed for the expected reply.
        if (leaderboardEvent == null || leaderboardEvent.HasLeaderboard(score.id) == false)
        {
            return; //exit because this is a different leaderboard response - GAMEBALANCE
        }

        // nearBy becomes true once the player who has played is found in the global list. In that
        // case the near-by list below is not merged.
        bool nearBy = false;
        List<LeaderboardPlayer> players = new List<LeaderboardPlayer>();

        //copy and clamp to destination - GAMEBALANCE
        if (score != null && score.global != null)
        {
            foreach (RG_GameScore gamescore in score.global)
            {
                if (score.you != null && score.you.DidPlayed && !nearBy)
                {
                    nearBy = gamescore.userName == score.you.userName;
                }

                if (score.you != null && gamescore.userName == score.you.userName)
                {
                    // The player's own rank and score are copied onto the event as milestone
                    // values, which the rewards popups later read.
                    leaderboardEvent.milestoneRank = score.you.rank;
                    leaderboardEvent.milestoneScore = score.you.score;
                }

                // Scores are floored and then formatted with group separators, so 12345.7 becomes
                // "12,345" under an English culture. The flag marks the player's own row.
                players.Add(new LeaderboardPlayer((int)gamescore.rank, gamescore.name, string.Format("{0:n0}",
                    Mathf.Floor(gamescore.score)), score.you != null && gamescore.userName == score.you.userName, gamescore.GetExtraSprite()));
            }
        }

        //fetch nearby
        if (!nearBy && score != null && score.you != null && score.nearBy != null) //GAMEBALANCE
        {
            // The near-by list is merged only when the player was not in the global list, and only
            // when the reply includes the player's own entry.
            foreach (RG_GameScore gamescore in score.nearBy)
            {
                if (gamescore.userName == score.you.userName)
                {
                    leaderboardEvent.milestoneRank = score.you.rank;
                    leaderboardEvent.milestoneScore = score.you.score;
                }

                //ensure no duplicates
                if (!players.Any(x => x.Rank == gamescore.rank && x.Name == gamescore.name))
                {
                    // A near-by row is skipped when a row with the same rank and name already
                    // exists. For example, rank 10 with a given name, already listed globally, is
                    // not added twice.
                    players.Add(new LeaderboardPlayer((int)gamescore.rank, gamescore.name, string.Format("{0:n0}",
                        Mathf.Floor(gamescore.score)), score.you != null && gamescore.userName == score.you.userName, gamescore.GetExtraSprite()));
                }
            }
        }

        // The reply is routed by the stored flags in a fixed order: season init finishes the
        // season panel and the list, then rewards opens a rewards popup, and otherwise the plain
        // leaderboard popup opens.
        if (leaderboardSeasonInit)
        {
            // Once this is set, later LoadSeason calls skip the leaderboard unless a new season is
            // adopted.
            seasonInit = true;
            AllianceSeason allianceSeasonData = GameManager.Instance.ProgressionData.AllianceSeasonData;

            if (allianceSeasonData.activeSeason == null || allianceSeasonData.activeSeason.Status == RG_LeagueStatus.Completed)
            {
                objSeason.DisableSeason(false);
            }
            else if (allianceSeasonData.activeSeason != null && allianceSeasonData.activeSeason.Status == RG_LeagueStatus.Started)
            {
                objSeason.EnableSeason(allianceSeasonData.activeSeason, false);
            }

            panelEvents.Enable(false);
            LoadEvents();
        }
        else if (leaderboardRewards)
        {
            // Sponsored events get the sponsor rewards popup with the milestone rank. Other events
            // also receive the total entry count.
            if (leaderboardEvent.IsSponsored)
            {
                PanelPopupEventSponsorRewards popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupEventSponsorRewards>("PanelPopupEventSponsorRewards");
                popup.ShowPopup(leaderboardEvent, leaderboardEvent.milestoneRank);
            }
            else
            {
                PanelPopupEventRewards popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupEventRewards>("PanelPopupEventRewards");
                popup.ShowPopup(leaderboardEvent, leaderboardEvent.milestoneRank, score.totalEntries, false);
            }
        }
        else
        {
            PanelPopupLeaderboard popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupLeaderboard>("PanelPopupLeaderboard");
            // The merged global and near-by rows are shown under the league name.
            popup.ShowPopup(leaderboardEvent.league.name, players);
        }

        // The callbacks are removed after every handled reply, so each LoadLeaderboard call serves
        // exactly one reply that matches.
        BriviTecMultiplayer.OnGetGameScoresSuccessEvent -= OnLeaderboardSuccess;
        BriviTecMultiplayer.OnGetGameScoresFailureEvent -= OnLeaderboardFailure;

        PanelConnecting.OnHideConnectEvent();
    }

    //-----------------------------------------------------
    private void OnLeaderboardFailure(int errorCode, string er, string tag)
    {
        // On failure the error text is shown and the callbacks are detached. The season panel and
        // list that a season-init load would have enabled are not set up on this path.
        PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupError);
        popup.ShowPopup("NETWORK ERROR", string.Format("Error loading:\n\n{0}", er), false);

        BriviTecMultiplayer.OnGetGameScoresSuccessEvent -= OnLeaderboardSuccess;
        BriviTecMultiplayer.OnGetGameScoresFailureEvent -= OnLeaderboardFailure;

        PanelConnecting.OnHideConnectEvent();
    }

    //GAMEBALANCE - BEGIN
    //-----------------------------------------------------
    private void OnNetworkError(int errorCode, string er, string tag)
    {
        // Tagged requests are recognised by the marker "|~|" followed by the active season's
        // league id. For a league id of "abc", any tag containing "|~|abc" triggers the popup and
        // cleanup.
        AllianceSeason allianceSeasonData = GameManager.Instance.ProgressionData.AllianceSeasonData;

        if(allianceSeasonData != null && allianceSeasonData.activeSeason != null && string.IsNullOrEmpty(tag) == false)
        {
            string searchTag = "|~|" + allianceSeasonData.activeSeason.league.id;

            if(tag.Contains(searchTag))
            {
                PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupError);
                popup.ShowPopup("NETWORK ERROR", string.Format("Error loading:\n\n{0}", er), false);

                BriviTecMultiplayer.OnGetGameScoresSuccessEvent -= OnLeaderboardSuccess;
                BriviTecMultiplayer.OnGetGameScoresFailureEvent -= OnLeaderboardFailure;

                PanelConnecting.OnHideConnectEvent();
            }
        }
    }

    //-----------------------------------------------------
    private void OnServerError(int errorCode, string er, string tag)
    {
        // Handles server errors in the same way as network errors: the same tag match, popup,
        // unsubscription and overlay hiding.
        AllianceSeason allianceSeasonData = GameManager.Instance.ProgressionData.AllianceSeasonData;

        if (allianceSeasonData != null && allianceSeasonData.activeSeason != null && string.IsNullOrEmpty(tag) == false)
        {
            string searchTag = "|~|" + allianceSeasonData.activeSeason.league.id;

            if (tag.Contains(searchTag))
            {
                PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupError);
                popup.ShowPopup("NETWORK ERROR", string.Format("Error loading:\n\n{0}", er), false);

                BriviTecMultiplayer.OnGetGameScoresSuccessEvent -= OnLeaderboardSuccess;
                BriviTecMultiplayer.OnGetGameScoresFailureEvent -= OnLeaderboardFailure;

                PanelConnecting.OnHideConnectEvent();
            }
        }
    }
    //GAMEBALANCE - END

    //-----------------------------------------------------
    private void OnPopupError(string tag, PopupButtonClick buttonclicktype, object typeobj)
    {
        // typeobj is cast to PopUpBase, and only a close-button click closes the popup. Other
        // button types are ignored here.
        PopUpBase popup = (PopUpBase)typeobj;

        switch (buttonclicktype)
        {
            case PopupButtonClick.CloseButtonClick:
                popup.ClosePopup(true);
                break;
        }
    }

    //-----------------------------------------------------
    protected override void SelectEvent(EventData data)
    {
        // Gates entry into an event. The checks run in order: network, ended, first episode
        // already complete, upcoming, league not started, then five eligibility rules. Only after
        // all of them pass is the event stored and, if needed, paid for.
        GameManager gameManager = GameManager.Instance;

        //Check for Network Availablity
        if (AsyncGameManager.GetInstance.CheckNetworkAvailable() == false)
        {
            // With no network the selection just stops. No popup is raised in this method.
            return;
        }

        //event ended
        if (IsEventEnded(data) == true)
        {
            // An ended event is stored first because OnEventsTimerCompleted works on eventData to
            // reset and clear its progression.
            eventData = data;
            OnEventsTimerCompleted();
            return;
        }

        if (data.AllianceModeData != null)
        {
            // A finished first episode blocks re-entry with a popup.
            if (data.AllianceModeData.EpisodeData[0].Status == eStatus.COMPLETED)
            {
                CallOkPopup(ScriptLocalization.Get("k_NAV_EVENTS"), ScriptLocalization.Get("k_EVENT_PROGRESSION_COMPLETE"), "ok");
                return;
            }
        }

        if (data.Status == RG_LeagueStatus.UpComing)
        {
            CallOkPopup(ScriptLocalization.Get("k_NAV_EVENTS"), ScriptLocalization.Get("k_EVENT_UPCOMING_DESC"), "ok");
            return;
        }

        //enabled check
        if (data.league.Status != RG_LeagueStatus.Started)
        {
            // A league that is not in the started state is silently ignored.
            return;
        }

        // Each eligibility rule applies only when its Get flag is on. The first rule the player's
        // roster fails builds a slash-joined list of required values (for example "Rare/Epic"),
        // shows the ineligible popup and reports an event begin with "NO|0".
        if (data.modeData.GetEligibilityRarity() && !gameManager.MyPlayerData.DoesContainCharacterWithRarities(data.modeData.rarityList))
        {
            string rarities = string.Empty;
            for (int i = 0; i < data.modeData.rarityList.Count; i++)
            {
                rarities += (i > 0 ? "/" : string.Empty) + GameVariables.GetRarityName(data.modeData.rarityList[i]);
            }
            CallIneligiblePopup(ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(ScriptLocalization.Get("k_EVENT_ELIGIBILITY_RARITY"), rarities), string.Empty, eEligibilityType.RARITY, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
            RGA.OnEventsBegin(false, "NO|" + 0, data);
            return;
        }

        if (data.modeData.GetEligibilityCharacters() && !gameManager.MyPlayerData.DoesContainCharacterWithNames(data.modeData.characterList))
        {
            string characters = string.Empty;
            for (int i = 0; i < data.modeData.characterList.Count; i++)
                characters += (i > 0 ? "/" : string.Empty) + gameManager.MyWareHouse.MyCharMasterCollection.GetCharacterByCharacterName(data.modeData.characterList[i]).GetNameDisplay();

            CallIneligiblePopup(ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(ScriptLocalization.Get("k_EVENT_ELIGIBILITY_RARITY"), characters), string.Empty, eEligibilityType.RARITY, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
            RGA.OnEventsBegin(false, "NO|" + 0, data);
            return;
        }

        if (data.modeData.GetEligibilityColor() && !gameManager.MyPlayerData.DoesContainCharacterWithClasses(data.modeData.colorList))
        {
            string colors = string.Empty;
            for (int i = 0; i < data.modeData.colorList.Count; i++)
            {
                colors += (i > 0 ? "/" : string.Empty) + GameVariables.GetClassName(data.modeData.colorList[i]);
            }
            CallIneligiblePopup(ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(ScriptLocalization.Get("k_EVENT_ELIGIBILITY_CLASS"), colors), string.Empty, eEligibilityType.COLOR, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
            RGA.OnEventsBegin(false, "NO|" + 0, data);
            return;
        }

        if (data.modeData.GetEligibilityShowType() && !gameManager.MyPlayerData.DoesContainCharacterWithShowTypes(data.modeData.showTypeList))
        {
            string showTypes = string.Empty;
            for (int i = 0; i < data.modeData.showTypeList.Count; i++)
            {
                showTypes += (i > 0 ? "/" : string.Empty) + GameVariables.GetShowTypeName(data.modeData.showTypeList[i]);
            }
            CallIneligiblePopup(ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(ScriptLocalization.Get("k_EVENT_ELIGIBILITY_SHOW"), showTypes), string.Empty, eEligibilityType.SHOWTYPE, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
            RGA.OnEventsBegin(false, "NO|" + 0, data);
            return;
        }

        if (data.modeData.GetEligibilityOverDrive() && !gameManager.MyPlayerData.DoesContainCharacterWithOverdrives(data.modeData.overDriveList))
        {
            string overDrives = string.Empty;
            for (int i = 0; i < data.modeData.overDriveList.Count; i++)
                overDrives += (i > 0 ? "/" : string.Empty) + GameVariables.GetRarityName(data.modeData.overDriveList[i]);
            CallIneligiblePopup(ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(ScriptLocalization.Get("k_EVENT_ELIGIBILITY_OVERDRIVE"), overDrives), string.Empty, eEligibilityType.OVERDRIVE, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
            RGA.OnEventsBegin(false, "NO|" + 0, data);
            return;
        }

        //Only if Locked in a different scenario
        eventData = data;

        //select so cost can apply
        if (!eventData.bIsSelected)
        {
            // Unselected events with a gold or cash cost are debited first, and selection then
            // continues in OnEventCostDebited. Any other cost type selects the event at once.
            if (eventData.modeData.costType == NorneRex.eCurrency.Gold || eventData.modeData.costType == NorneRex.eCurrency.Cash)
            {
                //Debit the Game Event Unlock Cost
                gameManager.MyPlayerData.MyWallet.DebitCurrency(eventData.modeData.costType, eventData.modeData.cost, "AllianceEvent", 1, OnEventCostDebited);
            }
            else
            {
                SetCurrentEvent(true);
            }
        }
        else
        {
            SetCurrentEvent(true);
        }
    }

    //-----------------------------------------------------
    protected override void SetCurrentEvent(bool init)
    {
        // Only a started event is marked as selected in the event manager. The lines that follow
        // dereference eventData without a check, so callers must set it first.
        if (eventData != null && eventData.Status == RG_LeagueStatus.Started)
        {
            GameManager.Instance.EventManager.SelectEvent(eventData);
        }

        // GameManager.CurrentEpisode and the panel's episodeData are set to the same episode
        // object.
        GameManager.Instance.CurrentEpisode = episodeData = (EpisodeData)eventData.m_episodeData;

        //------------------------
        foreach (RG_LeaderboardConfig config in eventData.league.leaderboardConfigs)
        {
            // Each "fight" leaderboard config that has no scores yet triggers a request. The coop
            // callbacks registered here detach themselves on the first reply.
            if (config != null && config.gameScores == null && config.description == "fight")
            {
                Debug.LogError("Fight Leaderboard Get Call");

                BriviTecMultiplayer.OnGetGlobalGameScoresSuccessEvent += OnCoopEventGameScoresSuccess;
                BriviTecMultiplayer.OnGetGlobalGameScoresFailureEvent += OnCoopEventGameScoresFailure;
                BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent += OnCoopEventGameScoresSuccess;
                BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent += OnCoopEventGameScoresFailure;

                GameManager.Instance.EventManager.GetLeaderboards(eventData);
            }
        }

        // Same clan check as in PrepareEnablePanel. When the clan still matches, or no clan is
        // recorded, the player's current clan id, or an empty string, is stored on GameManager's
        // current alliance event.
        if (string.IsNullOrEmpty(eventData.LastPlayedClanID) == false && BriviTecMultiplayer.IsInitialized
            && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan
            && !BriviTecMultiplayer.Instance.CurrentPlayer.clan.id.Equals(eventData.LastPlayedClanID))
        {
            eventData.ClanMismatch = true;
            GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.ALLIANCE_EVENT).Reset();
            State = eEventsState.EVENTS;
        }
        else
        {
            EventData currentEventData = GameManager.Instance.CurrentAllianceEvent;
            currentEventData.LastPlayedClanID = BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan ? BriviTecMultiplayer.Instance.CurrentPlayer.clan.id : string.Empty;
        }
        //------------------------

        if (init)
        {
            // When replay is allowed, each difficulty that has been played through at least once
            // (ReplayIterationIndex 1 or more) is unlocked again.
            if (eventData.PvEModeData != null && eventData.PvEModeData.CanReplay)
            {
                for (int i = 0; i < eventData.PvEModeData.EpisodeData[0].DifficultyData.Count; i++)
                {
                    if (eventData.PvEModeData.EpisodeData[0].DifficultyData[i].ReplayIterationIndex >= 1)
                    {
                        eventData.PvEModeData.EpisodeData[0].DifficultyData[i].Status = eStatus.UNLOCKED;
                    }
                }
            }

            // Resume case: the event is already selected, the team is locked and a difficulty is
            // chosen, so the panel skips team building and returns to node or battle-group select.
            if (eventData.bIsSelected && GameManager.Instance.MyPlayerData.CurrentTeam.TeamEditable == false && eventData.AllianceModeData != null && eventData.AllianceModeData.CurrentDifficultyIndex != -1)
            {
                if (eventData.pveModeObjective == ePvEEventMode.COOP && eventData.coopTargets != null)
                {
                    eventData.coopTargets.Participate();
                }

                //GAMEBALANCE
                if (eventData.pveModeObjective == ePvEEventMode.EVENT_SET)
                {
                    // Event sets start a new set when none exists or the active one has reached
                    // COMPLETED or a later status, which relies on enum order. Either case then
                    // asks for a battle group.
                    if (eventData.AllianceModeData.ActiveEventSet == null || eventData.AllianceModeData.ActiveEventSet.Status >= eEventSetStatus.COMPLETED)
                    {
                        eventData.AllianceModeData.AddNewEventSet((BattleGroupEpisodeData)eventData.m_episodeData);
                        State = eEventsState.SELECT_BATTLEGROUP;
                    }
                    else
                    {
                        // A battle-group index of -1 means no group has been chosen for the
                        // running set.
                        if (eventData.AllianceModeData.m_battleGroupIndex == -1) //GAMEBALANCE
                        {
                            State = eEventsState.SELECT_BATTLEGROUP;
                        }
                        else
                        {
                            State = eEventsState.SELECT_NODE;
                        }
                    }
                }
                else
                {
                    State = eEventsState.SELECT_NODE;
                }
            }
            //Fixed Express: New Team Select Flow
            else if (eventData.AllianceModeData != null && eventData.AllianceModeData.EpisodeData[0].Status != eStatus.COMPLETED)
            {
                // New team flow: node progress is reset to the first node. The slot count is the
                // team's unlocked slots when ConfigSlotCount is negative, so -1 uses the unlocked
                // slots while 3 gives 3 slots.
                episodeData = GameManager.Instance.CurrentEpisode;
                nodeProgress = false;
                nodeProgressIndex = -1;
                nodeIndex = 0;
                eventSlots = (eventData.AllianceModeData.ConfigSlotCount < 0) ? GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.ALLIANCE_EVENT).GetUnlockedSlotCount() : eventData.AllianceModeData.ConfigSlotCount;

                // Coop and single-difficulty events skip difficulty select and fix EASY. Coop
                // events also fetch their leaderboards and register participation before team
                // select.
                if (eventData.pveModeObjective == ePvEEventMode.COOP)
                {
                    GetCoopEventLoeaderboards();
                    episodeDifficulty = eDifficulty.EASY;
                    eventData.AllianceModeData.CurrentDifficultyIndex = (int)episodeDifficulty;
                    if (eventData.coopTargets != null)
                    {
                        eventData.coopTargets.Participate();
                    }
                    State = eEventsState.SELECT_TEAM;
                }
                else if (eventData.pveModeObjective == ePvEEventMode.SINGLE_DIFFICULTY)
                {
                    episodeDifficulty = eDifficulty.EASY;
                    eventData.AllianceModeData.CurrentDifficultyIndex = (int)episodeDifficulty;
                    State = eEventsState.SELECT_TEAM;
                }
                else if (eventData.pveModeObjective == ePvEEventMode.EVENT_SET)
                {
                    // Event sets begin a new set and go to battle-group select instead of team
                    // select.
                    eventData.AllianceModeData.AddNewEventSet((BattleGroupEpisodeData)eventData.m_episodeData);
                    State = eEventsState.SELECT_BATTLEGROUP;
                }
                else
                {
                    // Any other objective lets the player choose a difficulty first.
                    State = eEventsState.SELECT_EPISODE;
                }
            }
            else
            {
                // The list is shown when the event has no mode data or its first episode is
                // already complete.
                State = eEventsState.EVENTS;
            }
        }
    }

    //-----------------------------------------------------
    private void GetCoopEventLoeaderboards()
    {
        // Requests the event's leaderboards with no callbacks and an empty tag, so any reply is
        // handled by whatever is subscribed at that time.
        GameManager.Instance.EventManager.GetLeaderboards(eventData, null, null, string.Empty);
    }

    //-----------------------------------------------------
    protected override void SelectEpisode(eDifficulty difficulty)
    {
        // With no event stored, the panel returns to the list, or stays there if it is already
        // showing.
        if (eventData == null)
        {
            if (State != eEventsState.EVENTS)
            {
                State = eEventsState.EVENTS;
            }

            return;
        }

        //select current team
        if (!GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.ALLIANCE_EVENT).TeamEditable)
        {
            // A locked alliance team has already been committed, so difficulty choice is skipped
            // and the panel goes to node select.
            State = eEventsState.SELECT_NODE;
            return;
        }

        // The chosen difficulty is kept both in the panel and in the event's mode data, which
        // later code reads as CurrentDifficultyIndex.
        episodeDifficulty = difficulty;

        //GAMEBALANCE
        eventData.AllianceModeData.CurrentDifficultyIndex = (int)episodeDifficulty;

        episodeData = GameManager.Instance.CurrentEpisode;
        nodeProgress = false;
        nodeProgressIndex = -1;
        nodeIndex = 0;
        // The slot count follows the same rule as in SetCurrentEvent: a negative configured value
        // means the team's unlocked slot count.
        eventSlots = (eventData.AllianceModeData.ConfigSlotCount < 0) ? GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.ALLIANCE_EVENT).GetUnlockedSlotCount() : eventData.AllianceModeData.ConfigSlotCount;

        if (eventData.IsCoopEventInAlliance)
        {
            // Coop alliance events build their fight progression for the chosen difficulty before
            // the event manager's ResetX10ForCoOpEvents runs on the same event.
            eventData.CreateFightProgressionFromEpisodeData(eventData.AllianceModeData.CurrentDifficultyIndex);
            GameManager.Instance.EventManager.ResetX10ForCoOpEvents(eventData);
        }

        State = eEventsState.SELECT_TEAM;
    }

    //-----------------------------------------------------
    protected override void OnSelectEvent(EventData data)
    {
        // The handler ignores selections made outside alliance-event mode, and any made while a
        // transition, progress display or team save is running.
        if (GameManager.Instance.CurrentMode != eGameMode.ALLIANCE_EVENT)
        {
            return;
        }

        //GAMEBALANCE
        if (stateTransition || stateProgress || stateEnergy)
        {
            return;
        }

        // Sub-navigation is cleared before selection, whether or not the selection then succeeds.
        PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);

        SelectEvent(data);
    }

    //-----------------------------------------------------
    private void OnPreviewEventPostCompletion()
    {
        if (GameManager.Instance.CurrentMode != eGameMode.ALLIANCE_EVENT)
        {
            return;
        }

        //GAMEBALANCE
        if (stateTransition || stateProgress || stateEnergy)
        {
            return;
        }

        // Marks the node view as a preview so that Back from SELECT_NODE returns to episode
        // select. The base preview runs before node select is told about it.
        battleGroupPreview = true;

        OnSquadPreview();

        PanelMenuNodeSelect.OnBattleGroupPreviewEvent();
    }

    //-----------------------------------------------------
    private void OnShowAllianceBattleGroupSelect()
    {
        State = eEventsState.SELECT_BATTLEGROUP;
    }

    //-----------------------------------------------------
    protected override void OnEventsBack()
    {
        if (GameManager.Instance.CurrentMode != eGameMode.ALLIANCE_EVENT)
        {
            return;
        }

        // Back is ignored during transitions and team saves. During progress display it shows a
        // toast instead.
        if (stateTransition || stateEnergy)
        {
            return;
        }

        if (stateProgress)
        {
            UIManager.OnMenuShowToastEvent();
            return;
        }

        switch (_state)
        {

            // From the list, or from a locked view, Back asks whether to quit.
            case eEventsState.LOCKED:
            case eEventsState.EVENTS:
                UIManager.OnMenuQuitPopupEvent();
                break;
            case eEventsState.SELECT_BATTLEGROUP:
                // At the battle-group count step Back leaves to the list. In any later step the
                // battle-group panel handles Back itself.
                if (PanelMenuBattleGroupSelect.state == eBattleGroupSelect.SELECT_BATTLEGROUP_COUNT)
                {
                    State = eEventsState.EVENTS;
                }
                else
                {
                    PanelMenuBattleGroupSelect.OnBattleGroupSelectBackEvent();
                }
                break;
            case eEventsState.SELECT_EPISODE:
                State = eEventsState.EVENTS;

                // Leaving difficulty select re-initialises the character slots under
                // "CharacterSlotsPvE" only when the event sets a positive slot count.
                if (eventData != null && eventData.AllianceModeData.ConfigSlotCount > 0)
                {
                    GameManager.Instance.MyPlayerData.CurrentTeam.InitializeCharacterSlots("CharacterSlotsPvE");
                }

                break;
            case eEventsState.SELECT_NODE:
                // Node select Back is checked in order: a preview returns to episode select, an
                // unloaded coop fight progression leaves to the list and resets the team, an
                // editable team returns to team select, and otherwise the episode-quit flow runs.
                if (battleGroupPreview)
                {
                    battleGroupPreview = false;
                    State = eEventsState.SELECT_EPISODE;
                }
                else if (eventData != null && eventData.IsCoopEventInAlliance && !eventData.FightProgressionData.IsLoaded)
                {
                    //exit to event
                    State = eEventsState.EVENTS;
                    GameManager.Instance.MyPlayerData.CurrentTeam.Reset();
                }
                else if (GameManager.Instance.MyPlayerData.CurrentTeam.TeamEditable)
                {
                    State = eEventsState.SELECT_TEAM;
                }
                else
                {
                    PanelMenuNodeSelect.OnQuitEpisodeEvent();
                }
                break;
            case eEventsState.SELECT_TEAM:
                // An open list inside team select is closed first. Coop and event-set events have
                // no difficulty step, so Back goes to the list, while the others return to episode
                // select.
                if (PanelMenuSquadSelectTeam.ListActive)
                {
                    PanelMenuSquadSelectTeam.OnListBackEvent();
                }
                else if (eventData != null && (eventData.pveModeObjective == ePvEEventMode.COOP || eventData.pveModeObjective == ePvEEventMode.EVENT_SET))
                {
                    State = eEventsState.EVENTS;
                }
                else
                {
                    State = eEventsState.SELECT_EPISODE;
                }
                break;
            case eEventsState.SELECT_SQUAD:
                // For an event set that holds a fight lock, the lock keyed by the league id plus
                // "<<Fight>>_" is released and the squad panel's lock timer is cancelled before
                // the panel returns to node select.
                if (eventData != null && eventData.IsAllianceEventSet && eventData.FightProgressionData != null
                  && eventData.FightProgressionData.AcquiredLock != null)
                {
                    BriviTecMultiplayer.Instance.ReleaseLock(eventData.league.id + "<<Fight>>_");
                    PanelMenuSquadSelect.OnCancelReleaseLockInvokeEvent();
                }

                State = eEventsState.SELECT_NODE;
                // Assets no longer referenced after leaving squad select are unloaded.
                Resources.UnloadUnusedAssets();
                break;
        }
    }

    //-----------------------------------------------------
    protected override void OnEventsProgress()
    {
        // The alliance home view is forced to EVENTS and its sub-navigation refreshed before the
        // progress result is handled.
        PanelMenuAlliance.Instance.panelHome.State = eAllianceHomeState.EVENTS;
        //SubNavigation
        PanelMenuSubNavigation.OnSubNavigationNavEvent((int)PanelMenuAlliance.Instance.panelHome.State, PanelMenuAlliance.Instance.panelHome.GetSubNavigation(), PanelMenuAlliance.Instance.panelHome.OnAttemptSubNavigation);

        if (stateProgress)
        {
            // While progress is being shown, the reward sequence runs as a coroutine started by
            // name. Otherwise the panel completes at once.
            StartCoroutine("DelayedEventsProgress");
        }
        else
        {
            OnEventsProgressComplete();
        }
    }

    //-----------------------------------------------------
    private IEnumerator DelayedEventsProgress()
    {
        //state
        bool episodeComplete = false;
        // These flags record which reward path ran, so the state can be chosen once all popups are
        // closed.
        bool difficultyComplete = false;

        bool progressActive = true;
        // The coroutine waits for node select to finish its node-progress animation, which signals
        // through this callback.
        PanelMenuNodeSelect.OnProgressNodeEvent(delegate { progressActive = false; });
        while (progressActive)
            yield return 0;

        //alliance event
        GameManager gameManager = GameManager.Instance;
        // Without mode data the difficulty index counts as -1, so the check below skips the rewards.
        int diffIndex = eventData.AllianceModeData != null ? eventData.AllianceModeData.CurrentDifficultyIndex : -1;
        // Rewards are shown only while the current alliance event is still selected and a
        // difficulty is set.
        if (gameManager.CurrentAllianceEvent != null && gameManager.CurrentAllianceEvent.bIsSelected
          && eventData.AllianceModeData != null && diffIndex != -1)
        {
            // A finished episode shows the chosen difficulty's reward from the current alliance
            // event. It then deselects the event and fires the progress reset before waiting for
            // the popup to close.
            if (eventData.AllianceModeData.EpisodeData[0].Status == eStatus.COMPLETED)
            {
                string title = string.Format(ScriptLocalization.Get("k_EVENT_COMPLETE_EPISODE"), gameManager.CurrentAllianceEvent.league.name);
                Reward rewards = gameManager.CurrentAllianceEvent.m_episodeData.m_difficulty[gameManager.CurrentAllianceEvent.AllianceModeData.CurrentDifficultyIndex].m_difficultyReward;
                PanelPopupItemReward popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward");
                List<RewardItem> itemList = Utility.GenerateValidRewardList(rewards.ItemList);
                popupRewards.ShowPopup(title, itemList);

                //GAMEBALANCE
                gameManager.CurrentAllianceEvent.bIsSelected = false;
                OnAllianceEventsProgressResetEvent();

                episodeComplete = true;

                while (PopupManager.GetInstance.PopupActive)
                    yield return 0;
            }
            else if (eventData.AllianceModeData.EpisodeData[0].DifficultyData[diffIndex].Status == eStatus.COMPLETED)
            {
                // A finished difficulty shows its reward first. With replay it is unlocked again
                // and progression is reset.
                string title = string.Format(ScriptLocalization.Get("k_EVENT_COMPLETE_EPISODE"), eventData.league.name);
                Reward rewards = gameManager.CurrentEvent.m_episodeData.m_difficulty[eventData.AllianceModeData.CurrentDifficultyIndex].m_difficultyReward;
                PanelPopupItemReward popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward");
                List<RewardItem> itemList = Utility.GenerateValidRewardList(rewards.ItemList);
                popupRewards.ShowPopup(title, itemList);

                difficultyComplete = true;

                if (eventData.AllianceModeData.CanReplay)
                {
                    eventData.AllianceModeData.EpisodeData[0].DifficultyData[diffIndex].Status = eStatus.UNLOCKED;
                    eventData.AllianceModeData.ResetProgression();
                    PanelMenuEvents.OnEventsProgressResetEvent();
                }

                //GAMEBALANCE - BEGIN
                if (eventData.m_episodeData.m_IsBranchNode && !eventData.AllianceModeData.EpisodeData[0].DifficultyData[diffIndex].IsAllNodesCaptured())
                {
                    // A branching episode with nodes still uncaptured stays playable: the
                    // difficulty is unlocked again and its title fight reset.
                    eventData.AllianceModeData.EpisodeData[0].DifficultyData[diffIndex].Status = eStatus.UNLOCKED;
                    eventData.AllianceModeData.ResetTitleFight(diffIndex, eventData);
                }
                else if (
                    (!eventData.AllianceModeData.CanReplay && !eventData.m_episodeData.m_IsBranchNode && eventData.AllianceModeData.EpisodeData[0].DifficultyData[diffIndex].ReplayIterationIndex == 0)
                    || (eventData.PvEModeData.CanReplay && !eventData.m_episodeData.m_IsBranchNode && eventData.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].ReplayIterationIndex == 1)
                    || eventData.m_episodeData.m_IsBranchNode && eventData.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].IsAllNodesCaptured()
                )
                //GAMEBALANCE - END
                {
                    // The completion reward is granted in three cases: a first clear without
                    // replay on a linear episode, the first replayed clear (iteration 1) of a
                    // replayable linear episode, or a branching episode with all nodes captured.
                    // It is shown only when it has items, and only after the previous popup has
                    // closed.
                    rewards = eventData.m_episodeData.m_difficulty[diffIndex].m_completionReward;

                    if (rewards != null && rewards.ItemList != null && rewards.ItemList.Count > 0)
                    {
                        while (PopupManager.GetInstance.PopupActive)
                            yield return 0;

                        popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward");
                        itemList = Utility.GenerateValidRewardList(rewards.ItemList);
                        popupRewards.ShowPopup(ScriptLocalization.Get("k_POP_REWARDS_COMPLETION_TITLE"), itemList);
                    }
                }

                while (PopupManager.GetInstance.PopupActive)
                    yield return 0;
            }
        }

        // Overdrive rewards are displayed one after another, with each popup waited out, until
        // DisplayOverdriveRewards returns false.
        while (RewardAnalyser.DisplayOverdriveRewards())
        {
            while (PopupManager.GetInstance.PopupActive)
                yield return 0;
        }

        // Next state: a finished episode, or a finished difficulty in an event set, goes to the
        // list. Any other finished difficulty goes to episode select. With neither flag set the
        // state does not change.
        if (episodeComplete)
        {
            //blow off all events
            State = eEventsState.EVENTS;
        }
        else if (difficultyComplete && eventData.IsAllianceEventSet)
        {
            //blow off all events
            State = eEventsState.EVENTS;
        }
        else if (difficultyComplete)
        {
            State = eEventsState.SELECT_EPISODE;
        }

        //BEGIN GAMEBALANCE
        yield return new WaitForEndOfFrame();
        //END GAMEBALANCE
        OnEventsProgressComplete();
    }

    //-----------------------------------------------------
    protected override void OnEventsProgressReset()
    {
        // Resets are ignored while the panel is inactive or in transition.
        if (!base.Active || base.InTransition)
        {
            return;
        }

        nodeProgress = false;
        nodeProgressIndex = -1;
        nodeIndex = 0;

        // Node progress is rewound to the first node, and the current team's characters are
        // cleared.
        GameManager.Instance.MyPlayerData.CurrentTeam.ResetCharacters();

        // Coop and single-difficulty events always return to the list. Any other event returns to
        // it only from a selection state deeper than EVENTS.
        if (eventData != null && (eventData.IsCoopEventInAlliance || eventData.pveModeObjective == ePvEEventMode.SINGLE_DIFFICULTY))
        {
            State = eEventsState.EVENTS;
        }

        if (_state > eEventsState.EVENTS)
        {
            State = eEventsState.EVENTS;
        }
    }

    //-----------------------------------------------------
    protected override void OnEventsTimerCompleted()
    {
        // Handles an expired event. It needs eventData and its mode data to be set, because the
        // alliance team and the progression are reset before any branch is taken.
        if (!base.Active || base.InTransition)
        {
            return;
        }

        PanelMenuAlliance.Instance.panelHome.State = eAllianceHomeState.EVENTS;
        GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.ALLIANCE_EVENT).ResetCharacters();
        eventData.AllianceModeData.ResetProgression();

        if (eventData.pveModeObjective == ePvEEventMode.EVENT_SET)
        {
            // An event set whose league has fewer than 5 units of time remaining stops its timer.
            // Otherwise the set expires, the battle-group panel is notified and the player picks a
            // new group, while the mode data is kept.
            bool stopTimer = eventData.league.timeRemaining < 5;
            if (PanelMenuBattleGroupSelect.OnEventSetTimerExpiredEvent != null)
                PanelMenuBattleGroupSelect.OnEventSetTimerExpiredEvent(eventData, stopTimer);

            if (!stopTimer)
            {
                State = eEventsState.SELECT_BATTLEGROUP;
                return;
            }
        }

        OnAllianceEventsProgressResetEvent();

        // Completion is read before the mode data is cleared. The call at the end runs only if the
        // first episode had not been finished.
        bool eventIncomplete = eventData.AllianceModeData != null && eventData.AllianceModeData.EpisodeData[0].Status != eStatus.COMPLETED;

        // Dropping the mode data makes later checks in SelectEvent and SetCurrentEvent treat the
        // event as having no progress.
        eventData.AllianceModeData = null;
        CallOkPopup(ScriptLocalization.Get("k_EVENT_ENDED"), ScriptLocalization.Get("k_EVENT_ENDED_DESC"), "ok");

        if (eventIncomplete)
        {
            RGA.OnEventComplete();
        }
    }

    //-----------------------------------------------------
    protected override void OnNodeSelect(int node, int fight)
    {
        //GAMEBALANCE
        if (stateTransition || stateProgress || stateEnergy)
        {
            return;
        }

        // A team that can still be edited must be confirmed before any node is played.
        if (GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.ALLIANCE_EVENT).TeamEditable)
        {
            State = eEventsState.SELECT_TEAM;
            return;
        }

        // Node and fight indices are stored for squad select and for DelayedSquadSelect, which
        // index Nodes and m_nodeFightList with them.
        nodeIndex = node;
        fightIndex = fight;
        State = eEventsState.SELECT_SQUAD;
    }

    //-----------------------------------------------------
    protected override void OnSquadPreview()
    {
        base.OnSquadPreview();
    }

    //-----------------------------------------------------
    protected override void OnSquadSelectTeam(List<SquadInfo> squad)
    {
        // A null squad means the team picker was cancelled, so the panel returns to difficulty
        // select.
        if (squad != null)
        {
            // Any earlier save still running is stopped so that only one coroutine writes the
            // team.
            StopCoroutine("DelayedSquadSelectTeam");
            StartCoroutine("DelayedSquadSelectTeam", squad);
        }
        else
        {
            State = eEventsState.SELECT_EPISODE;
        }
    }

    //-----------------------------------------------------
    private IEnumerator DelayedSquadSelectTeam(List<SquadInfo> squad)
    {
        // stateEnergy blocks event selection, node selection and Back until the save finishes and
        // node select is shown.
        stateEnergy = true;
        // The slots are stored against the current alliance event's league id, and the progress is
        // saved before the whole save data is written.
        GameManager.Instance.MyPlayerData.CurrentTeam.SetCharactersForSlots(eGameMode.ALLIANCE_EVENT, squad, GameManager.Instance.CurrentAllianceEvent.league.id);
        eventData.SaveProgress();

        GameManager.Instance.MySaveData.Save();

        // One frame passes before node select opens.
        yield return 0;

        stateEnergy = false;
        State = eEventsState.SELECT_NODE;
    }

    //-----------------------------------------------------
    protected override void OnSquadSelect(List<CharacterDetails> squad)
    {
        // The squad must be non-empty with a non-null first entry. Anything else returns to node
        // select.
        if (squad != null && squad.Count > 0 && squad[0] != null)
        {
            StopCoroutine("DelayedSquadSelect");
            StartCoroutine("DelayedSquadSelect", squad);
        }
        else
        {
            State = eEventsState.SELECT_NODE;
        }
    }

    //-----------------------------------------------------
    private IEnumerator DelayedSquadSelect(List<CharacterDetails> squad)
    {
        // A blocker covers the menu while the fight is set up and the game state is changed.
        UIManager.Instance.ShowBlocker();

        // The fight is resolved as difficulty, then node, then fight. For example, difficulty 1,
        // node 2 and fight 0 pick the selected fight of the third node's first fight slot.
        GameManager.Instance.CurrentEpisode = episodeData;
        GameManager.Instance.CurrentEpisodeNode = episodeData.GetDifficulty((int)episodeDifficulty).Nodes[nodeIndex];
        GameManager.Instance.CurrentFight = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[fightIndex].GetSelectedFight();

        // The chosen squad becomes "Player1" and every opponent of the fight becomes "Player2".
        GameManager.Instance.MyTagManager.InitPlayerTagTeam(squad, "Player1");
        GameManager.Instance.MyTagManager.InitOpponentTagTeam(GameManager.Instance.CurrentFight.GetAllOpponents(), "Player2");

        UIManager.Instance.HidePlayer();
        UIManager.Instance.HideSquadSelect();
        // The prefight's lock timer ends here: the fight holds the lock until its end releases it.
        PanelMenuSquadSelect.OnCancelReleaseLockInvokeEvent();

        // The game state changes 0.75 seconds after the menu UI is hidden.
        yield return new WaitForSeconds(0.75f);

        GameManager.Instance.AttemptChangeState(eGameState.GAME);

        UIManager.Instance.HideBlocker();
    }

    //-----------------------------------------------------
    protected override void OnUpdateUserSaveDataSucccess(string userName, string tag)
    {
        // Save success only hides the connecting overlay, and only in alliance-event mode. The
        // null check avoids invoking an action that has no subscriber.
        if (GameManager.Instance.CurrentMode != eGameMode.ALLIANCE_EVENT)
        {
            return;
        }

        if (PanelConnecting.OnHideConnectEvent != null)
        {
            PanelConnecting.OnHideConnectEvent();
        }
    }

    //-----------------------------------------------------
    protected override void OnCoopEventGameScoresSuccess(RG_GameScores gameScores, string tag)
    {
        // Global and near-by replies share this handler, so the first successful reply of either
        // kind detaches all four callbacks before the coop nodes are refreshed.
        BriviTecMultiplayer.OnGetGlobalGameScoresSuccessEvent -= OnCoopEventGameScoresSuccess;
        BriviTecMultiplayer.OnGetGlobalGameScoresFailureEvent -= OnCoopEventGameScoresFailure;
        BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent -= OnCoopEventGameScoresSuccess;
        BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent -= OnCoopEventGameScoresFailure;

        PanelMenuNodeSelect.OnRefreshCoopNodesEvent();
    }

    //-----------------------------------------------------
    protected override void OnCoopEventGameScoresFailure(int errorCode, string errorMsg, string tag)
    {
        // A failed reply only detaches the callbacks, and the coop nodes are left as they were.
        BriviTecMultiplayer.OnGetGlobalGameScoresSuccessEvent -= OnCoopEventGameScoresSuccess;
        BriviTecMultiplayer.OnGetGlobalGameScoresFailureEvent -= OnCoopEventGameScoresFailure;
        BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent -= OnCoopEventGameScoresSuccess;
        BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent -= OnCoopEventGameScoresFailure;
    }

    //-----------------------------------------------------
    private void OnChatMessageReceivedEvent(RG_ChatChannel chatChannel)
    {
    }

    //-----------------------------------------------------
    private void OnButton_SeasonRewards()
    {
        // Opens the season rewards popup through a leaderboard load with rewards set. Nothing
        // happens during a transition or without a started season.
        if (InTransition)
            return;

        AllianceSeason allianceSeasonData = GameManager.Instance.ProgressionData.AllianceSeasonData;

        if (allianceSeasonData != null)
        {
            if (allianceSeasonData.activeSeason != null && allianceSeasonData.activeSeason.Status == RG_LeagueStatus.Started)
            {
                LoadLeaderboard(allianceSeasonData.activeSeason, true, false);
            }
        }
    }

    //-----------------------------------------------------
    private void OnButton_SeasonLeaderboard()
    {
        // Opens the plain season leaderboard popup, with the same transition and season checks as
        // the rewards button.
        if (InTransition)
            return;

        AllianceSeason allianceSeasonData = GameManager.Instance.ProgressionData.AllianceSeasonData;

        if (allianceSeasonData != null)
        {
            if (allianceSeasonData.activeSeason != null && allianceSeasonData.activeSeason.Status == RG_LeagueStatus.Started)
            {
                LoadLeaderboard(allianceSeasonData.activeSeason, false, false);
            }
        }
    }

    //-----------------------------------------------------
}
