/*
 * Runs the PvE event menu as a state machine. It lists the active PvE events, then takes the
 * player through difficulty (episode) selection, team setup, node selection and squad selection
 * before handing over to a fight. Other panels drive it through the public static actions, which
 * InitializePanel subscribes. Every state change goes through AttemptChangeState: it hides the
 * view of the current state, shows the view of the new one, and only then stores _state.
 * PrepareEnablePanel decides on each entry whether to resume node progress, lock the panel, or
 * re-show the stored state. Coroutines order the reward popups that follow a node result and the
 * save and hand-off into gameplay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BriviTec;
using NorneRex;

/// <summary>
/// Tracks the chosen event, episode, difficulty, node and fight between the selection steps, so
/// that later views and the fight setup read what earlier steps stored.
/// </summary>
public class PanelMenuEvents : PanelBase
{
	#region Events
	/// <summary>
	/// Raised with the tapped event and routed to OnSelectEvent, which ignores it while a
	/// transition, a progress sequence or a squad save is running.
	/// </summary>
	public static System.Action<EventData> OnSelectEventEvent;
	public static System.Action OnEventsBackEvent;
	public static System.Action OnEventsProgressEvent;
	/// <summary>
	/// Invoked without a null check in DelayedEventsProgress and OnEventsTimerCompleted, so it
	/// relies on the handler that InitializePanel subscribes.
	/// </summary>
	public static System.Action OnEventsProgressResetEvent;
	public static System.Action OnEventsTimerCompletedEvent;
	public static System.Action OnEventsRefreshEvent;
	/// <summary>
	/// Routed to OnEventsProgressBegin, which sets stateProgress and blocks input until
	/// OnEventsProgressComplete.
	/// </summary>
	public static System.Action OnEventsProgressBeginEvent;
	#endregion

	#region Member Variables
	/// <summary>
	/// Number of event tiles built up front by InitializeEvents; GetEventObject adds more when a
	/// list is longer.
	/// </summary>
	protected const int INIT_EVENTS = 5;
	/// <summary>
	/// Height of the scroll area; 48 is taken off it in the ResolutionX layout.
	/// </summary>
	protected const float HEIGHT_EVENTS = 872.0f;
	/// <summary>
	/// Horizontal step between consecutive event tiles in DisplayEvents.
	/// </summary>
	protected const float WIDTH_EVENTS = 460.0f;
	/// <summary>
	/// Extra gap inserted before every category group except the first.
	/// </summary>
	protected const float WIDTH_CATEGORY = 116.0f;

	public PanelBase panelEvents;
	public UIPanel panelEventsScroll;
	public UIWidget widgetEventsDrag;

	public GameObject objEvents;

	public UILabel labelEventsEmpty;

	/// <summary>
	/// Changed through AttemptChangeState, except in OnPopupLogin, which writes NONE directly so
	/// that the next enable runs the first-entry path.
	/// </summary>
	protected eEventsState _state = eEventsState.NONE;

	/// <summary>
	/// Cleared in PrepareDisablePanel and checked by the input handlers together with stateProgress
	/// and stateEnergy.
	/// </summary>
	protected bool stateTransition;
	/// <summary>
	/// True from OnEventsProgressBegin until OnEventsProgressComplete; meanwhile selection input is
	/// ignored and back shows a toast.
	/// </summary>
	protected bool stateProgress;
	/// <summary>
	/// True only while DelayedSquadSelectTeam stores and saves the squad; it blocks selection and
	/// back input for that time.
	/// </summary>
	protected bool stateEnergy;
	/// <summary>
	/// Cleared only by OnEventsProgressRewardComplete.
	/// </summary>
	protected bool stateProgressRewards;
	protected bool stateTutorial;

	protected eEventNodesState _stateNodes;

	/// <summary>
	/// Holds the total size of the last list given to DisplayEvents, or 0 when no tile was shown; a
	/// change in this value triggers a scroll reset.
	/// </summary>
	protected int eventCount;
	/// <summary>
	/// Number of team slots offered in team selection: the event's configured count, or the team's
	/// unlocked slot count when the config is negative.
	/// </summary>
	protected int eventSlots;

	protected EventData eventData;
	protected EpisodeData episodeData;
	protected eDifficulty episodeDifficulty;
	/// <summary>
	/// nodeIndex and fightIndex index into episodeData.m_difficulty[episodeDifficulty].Nodes and
	/// that node's m_nodeFightList.
	/// </summary>
	protected int nodeIndex;
	protected int fightIndex;

	/// <summary>
	/// Created only in the ResolutionX layout, and every use sits behind the same
	/// UIManager.ResolutionX check.
	/// </summary>
	protected PanelMenuEdgeObject edgeObject;
	/// <summary>
	/// Pool of tile components; index i is the tile used for the i-th shown event.
	/// </summary>
	protected List<PanelMenuEventsObject> eventObjects;

	/// <summary>
	/// Static, so the flag is shared by all instances and outlives the panel; through NodeProgress
	/// it asks the next PrepareEnablePanel to resume node selection at nodeProgressIndex.
	/// </summary>
	protected static bool nodeProgress;
	protected static int nodeProgressIndex;
	#endregion

	#region Properties
	/// <summary>
	/// Name of the tile prefab under the Menu prefab folder; a subclass can override it to load a
	/// different tile.
	/// </summary>
	public virtual string EventObjectPath	{ get { return "PanelMenuEventsObject"; } }
	/// <summary>
	/// True while either the base panel or this panel's own flag reports a transition.
	/// </summary>
	public bool StateTransition				{ get { return InTransition || stateTransition; } }

	public bool StateTutorial
	{
		get { return stateTutorial; }
		set { stateTutorial = value; }
	}

	public eEventsState State
	{
		get
		{
			return _state;
		}
		set
		{
			// The added false leaves the value unchanged: the change is instant while the panel is
			// inactive and animated while it is active.
			AttemptChangeState(value, !Active || false);
		}
	}

	public static bool NodeProgress
	{
		get { return nodeProgress; }
		set { nodeProgress = value; }
	}
	public static int NodeProgressIndex
	{
		get { return nodeProgressIndex; }
		set { nodeProgressIndex = value; }
	}
	#endregion

	#region Base Overrides
	/// <summary>
	/// Builds the tile pool and scroll area first, then subscribes this instance to its own static
	/// actions and to the save, score and clan callbacks.
	/// </summary>
	public override void InitializePanel()
	{
		InitializeEvents();

		panelEvents.Initialize();

		// These actions are static, so each handler added here stays attached until DestroyPanel
		// removes it.
		OnSelectEventEvent += OnSelectEvent;
		OnEventsBackEvent += OnEventsBack;
		OnEventsProgressEvent += OnEventsProgress;
		OnEventsProgressResetEvent += OnEventsProgressReset;
		OnEventsRefreshEvent += OnEventsRefresh;
		OnEventsTimerCompletedEvent += OnEventsTimerCompleted;
		OnEventsProgressBeginEvent += OnEventsProgressBegin;

		AsyncMessageManager.UpdateUserSaveDataSuccessEvent += OnUpdateUserSaveDataSucccess;

		AsyncMessageManager.UpdateUserSaveDataFailureEvent += OnUpdateUserSaveDataFailure;

		// Global and nearby score results share one pair of handlers, so either kind of result can
		// finish a co-op fetch.
		BriviTecMultiplayer.OnGetGlobalGameScoresSuccessEvent += OnCoopEventGameScoresSuccess;
		BriviTecMultiplayer.OnGetGlobalGameScoresFailureEvent += OnCoopEventGameScoresFailure;
		BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent += OnCoopEventGameScoresSuccess;
		BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent += OnCoopEventGameScoresFailure;
		BriviTecMultiplayer.OnClanInfoSuccessEvent += OnClanInfoSuccessEvent;
		BriviTecMultiplayer.OnClanInfoFailureEvent += OnClanInfoFailureEvent;
	}

	/// <summary>
	/// Removes the handlers listed below from the static actions and manager events, so that they
	/// stop calling into this instance.
	/// </summary>
	public override void DestroyPanel()
	{
		OnSelectEventEvent -= OnSelectEvent;
		OnEventsBackEvent -= OnEventsBack;
		OnEventsProgressEvent -= OnEventsProgress;
		OnEventsProgressResetEvent -= OnEventsProgressReset;
		OnEventsRefreshEvent -= OnEventsRefresh;
		OnEventsTimerCompletedEvent -= OnEventsTimerCompleted;

		AsyncMessageManager.UpdateUserSaveDataSuccessEvent -= OnUpdateUserSaveDataSucccess;

		AsyncMessageManager.UpdateUserSaveDataFailureEvent -= OnUpdateUserSaveDataFailure;

		BriviTecMultiplayer.OnGetGlobalGameScoresSuccessEvent -= OnCoopEventGameScoresSuccess;
		BriviTecMultiplayer.OnGetGlobalGameScoresFailureEvent -= OnCoopEventGameScoresFailure;
		BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent -= OnCoopEventGameScoresSuccess;
		BriviTecMultiplayer.OnGetNearByGameScoresFailureEvent -= OnCoopEventGameScoresFailure;
		BriviTecMultiplayer.OnClanInfoSuccessEvent -= OnClanInfoSuccessEvent;
		BriviTecMultiplayer.OnClanInfoFailureEvent -= OnClanInfoFailureEvent;
	}

	/// <summary>
	/// On every entry it checks the unlock rules, resumes node progress when asked to, syncs
	/// eventData with the manager's PvE event, and re-shows the view of the stored state; a LOCKED
	/// panel gets the lock or login screen instead.
	/// </summary>
	public override void PrepareEnablePanel(bool instant)
	{
		GameManager gm = GameManager.Instance;

		// The XP level is cast to int and compared with PvEEventUnlockLevel; a level equal to it
		// counts as unlocked.
		bool bLevelReqMet = (int)gm.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameManager.Instance.m_gameVariables.PvEEventUnlockLevel;

		// False when the AsyncGameManager instance does not exist yet, which leads to the login
		// prompt further down.
		bool noTguest = (AsyncGameManager.GetInstance != null) && AsyncGameManager.GetInstance.IsNoTGuest;

		// Set first, because OnUpdateUserSaveDataSucccess and the reward override in SelectEvent
		// check for PVE_EVENT mode.
		gm.CurrentMode = eGameMode.PVE_EVENT;

		PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);

		UIManager.Instance.ToggleCamera(MenuManager.CameraState.FIGHT);

		MenuManager.OnCameraBlurEvent(false);

		if (bLevelReqMet && noTguest)
		{
			// Resume path: the menu is hidden, NodeProgress was set, and a PvE event exists, so
			// node selection opens straight away at the stored index.
			if (UIManager.StateMenu == UIManager.MenuState.HIDE && nodeProgress && gm.PvEEventData != null)
			{
				nodeIndex = nodeProgressIndex;
				eventData = gm.PvEEventData;
				episodeDifficulty = (eDifficulty)gm.PvEEventData.PvEModeData.CurrentDifficultyIndex;

				// A negative stored index cancels the resume and falls through to the normal entry
				// logic.
				if (nodeIndex < 0)
					nodeProgress = false;
				else
				{
					episodeData = gm.PvEEventData.m_episodeData;

					// Raises stateProgress and the blocker before node select opens, so input
					// stays disabled until the progress sequence finishes.
					OnEventsProgressBegin();

					// The return skips the rest of the method: the state switch, the lock
					// handling, OnStateChange, the upgrade offer and the ad.
					AttemptChangeState(eEventsState.SELECT_NODE, instant);

					return;
				}
			}

			// With no event chosen, or a current event of another mode, it adopts the manager's
			// PvE event unless that event is Completed; otherwise a panel left in a selection
			// state falls back to the list.
			if (eventData == null || GameManager.Instance.CurrentEvent.mode != eGameMode.PVE_EVENT)
			{
				if (GameManager.Instance.PvEEventData != null && GameManager.Instance.PvEEventData.Status != BriviTecMultiplayer.RG_LeagueStatus.Completed)
				{
					eventData = GameManager.Instance.PvEEventData;

					// A reference comparison: SetCurrentEvent(false) selects the event and sets
					// the episode without choosing a next state.
					if ( eventData != GameManager.Instance.CurrentEvent)
						SetCurrentEvent(false);
				}
				else if (State > eEventsState.EVENTS)
				{
					AttemptChangeState(eEventsState.EVENTS, instant);

					return;
				}
			}
			else if (eventData != null && GameManager.Instance.PvEEventData != eventData)
			{
				// The panel's event and the manager's PvE event differ, so the panel's choice is
				// selected again.
				SetCurrentEvent(false);
			}

			// Re-shows the view of the stored state directly, without going through
			// AttemptChangeState, so _state keeps its value; only LOCKED changes, to EVENTS.
			switch (_state)
			{
				case eEventsState.LOCKED:
					AttemptChangeState(eEventsState.EVENTS, instant);
					break;

				// First entry: an ended event gives a popup and the list; otherwise
				// SetCurrentEvent(true) picks the starting state.
				case eEventsState.NONE:
					if (gm.PvEEventData != null && gm.PvEEventData.PvEModeData != null)
					{
						// IsEventEnded counts both the Completed and the None league status as
						// ended.
						if(IsEventEnded(GameManager.Instance.PvEEventData))
						{
							CallOkPopup(I2.Loc.ScriptLocalization.Get("k_EVENT_ENDED"), I2.Loc.ScriptLocalization.Get("k_EVENT_ENDED_DESC"), "ok");
							State = eEventsState.EVENTS;
							return;
						}
						
						if (eventData == null)
							eventData = GameManager.Instance.PvEEventData;
						
						SetCurrentEvent(true);
					}
					else
						State = eEventsState.EVENTS;
					break;

				case eEventsState.SELECT_EPISODE:
					UIManager.Instance.ShowDifficultySelect(eGameMode.PVE_EVENT, episodeData, 0, OnDifficultySelect);
					break;

				case eEventsState.SELECT_NODE:
					// Difficulty and node are read again from the saved mode data, replacing
					// whatever values the panel held.
					episodeDifficulty = (eDifficulty)eventData.PvEModeData.CurrentDifficultyIndex;

					nodeIndex = eventData.PvEModeData.CurrentNodeIndex;

					UIManager.Instance.ShowNodeSelect(eGameMode.PVE_EVENT, episodeData, 0, 0, episodeDifficulty, nodeIndex, nodeProgress, OnNodeSelect);
					break;

				case eEventsState.SELECT_TEAM:
					UIManager.Instance.ShowSquadSelectTeam(eGameMode.PVE_EVENT, episodeData, episodeDifficulty, eventSlots, eWalletMode.Normal, eventData.modeData, OnSquadSelectTeam, OnSquadPreview, null);
					break;

				case eEventsState.SELECT_SQUAD:
					// Re-opens squad select for the node and fight stored by OnNodeSelect;
					// episodeData must still be set.
					UIManager.Instance.ShowSquadSelect(eGameMode.PVE_EVENT, episodeDifficulty, gm.MyPlayerData.CurrentTeam.GetCharacters(), episodeData.m_difficulty[(int)episodeDifficulty].Nodes[nodeIndex], fightIndex, OnSquadSelect);
					break;

				case eEventsState.EVENTS:
					panelEvents.Enable(instant);

					// The edge panel exists only in the ResolutionX layout; an instant enable uses
					// no delay.
					if (UIManager.ResolutionX)
						edgeObject.EnableEdge(instant ? 0.0f : panelEvents.delayOn);

					LoadEvents();
					break;
			}

		}
		else
		{
			// Either rule failing locks the panel; AttemptChangeState has no view for LOCKED, so
			// the switch below shows one.
			if (_state != eEventsState.LOCKED)
				AttemptChangeState(eEventsState.LOCKED, instant);
		}

		switch(_state)
		{
			case eEventsState.LOCKED:
				// A level shortfall shows the lock message; a met level with no account shows a
				// login prompt, whose result goes to OnPopupLogin.
				if(!bLevelReqMet)
					PanelMenuLocked.OnShowLockedEvent(PanelMenuNavigation.NavigationState.EVENTS, instant);
				else
					PanelMenuLocked.OnShowLoginEvent(PanelMenuNavigation.NavigationState.EVENTS, instant, OnPopupLogin);
				break;
		}

		// Applied here because the restoring switch above does not call OnStateChange for the
		// state kept in _state.
		OnStateChange((int)State);

		// check & show upgrade popup if any
		if(PanelPopupUpgradeOffer.Valid(eGameMode.PVE_EVENT))
		{
			// Opens the upgrade offer on each entry where PanelPopupUpgradeOffer.Valid reports
			// true for this mode; button presses go to OnPopupUpgrade.
			PanelPopupUpgradeOffer popUpUpgradeOffer = PopupManager.GetInstance.ActivatePopUp<PanelPopupUpgradeOffer> ("PanelPopupUpgradeOffer", string.Empty, OnPopupUpgrade);
			popUpUpgradeOffer.ShowPopup();
		}
		RGAdSupportManager.ShowInterstitialAd_Delay("events");
	}

	public override void PrepareDisablePanel(bool instant)
	{
		// Clearing this flag makes the co-op and clan callbacks, which check it first, ignore late
		// results once the panel is leaving.
		PanelMenuNodeSelect.FetchingInProgress = false;

		if(PanelConnecting.OnHideConnectEvent != null)
			PanelConnecting.OnHideConnectEvent();

		// Hides only the view of the current state and keeps _state, so the next
		// PrepareEnablePanel can show the same step again.
		switch (_state)
		{
			case eEventsState.EVENTS:
				panelEvents.Disable(instant);

				if(UIManager.ResolutionX)
					edgeObject.DisableEdge(instant ? 0.0f : panelEvents.delayOff);
				break;

			case eEventsState.LOCKED:
				PanelMenuLocked.OnHideLockedEvent (false);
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

		if(stateTransition)
			stateTransition = false;
	}
	#endregion

	#region State Handling
	/// <summary>
	/// Takes the state as an int; it reports the substate to the menu and sets the stage background
	/// and background toggles for that state.
	/// </summary>
	protected virtual void OnStateChange(int state)
	{
		eEventsState estate = (eEventsState)state;

		// SELECT_NODE reports 0 while the team is locked; other states report their own value, and
		// a negative value is raised to 0.
		UIManager.OnMenuSubstateChangeEvent(estate == eEventsState.SELECT_NODE && !GameManager.Instance.MyPlayerData.CurrentTeam.TeamEditable ? 0 : Mathf.Max(0, state));

		// Squad select shows the arena of the current episode and reads episodeData, so
		// episodeData must be set before entering that state.
		if(estate != eEventsState.SELECT_SQUAD)
			MenuManager.OnStageBackgroundEvent(eGameMode.PVE_EVENT);
		else
			MenuManager.OnStageArenaEvent(episodeData.m_arenaType);

		switch(estate)
		{
			case eEventsState.SELECT_SQUAD:
				UIManager.Instance.ToggleBackground(false, false);
				break;

			case eEventsState.SELECT_TEAM:
				UIManager.Instance.ToggleBackground(true, false);
				break;

			default:
				// The second flag is off while a progress sequence is running.
				UIManager.Instance.ToggleBackground(true, !stateProgress);
				break;
		}
	}

	/// <summary>
	/// Requests for NONE are ignored. Otherwise it runs OnStateChange for the new state, hides the
	/// view of the current state, shows the view of the new one, and only then stores it. A request
	/// for the state already held closes and re-opens that view.
	/// </summary>
	protected virtual void AttemptChangeState(eEventsState newState, bool instant)
	{
		if (newState == eEventsState.NONE)
			return;

		OnStateChange((int)newState);

		switch (_state)
		{
			// Leaving NONE on first entry turns the edge panel off at once, before the new state
			// may enable it.
			case eEventsState.NONE:
				if(UIManager.ResolutionX)
					edgeObject.DisableEdge();
				break;

			case eEventsState.EVENTS:
				// The list is always hidden with animation, while the instant flag only changes
				// the edge delay.
				panelEvents.Disable(false);

				if(UIManager.ResolutionX)
					edgeObject.DisableEdge(instant ? 0.0f : panelEvents.delayOff);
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

		switch (newState)
		{
			case eEventsState.NONE:
				break;

			case eEventsState.EVENTS:
				panelEvents.Enable(false);

				if(UIManager.ResolutionX)
					edgeObject.EnableEdge(instant ? 0.0f : panelEvents.delayOn);

				LoadEvents();
				break;

			case eEventsState.SELECT_EPISODE:
				UIManager.Instance.ShowDifficultySelect(eGameMode.PVE_EVENT, episodeData, 0, OnDifficultySelect);
				break;

			case eEventsState.SELECT_NODE:
				// Uses the nodeIndex already held, unlike PrepareEnablePanel, so callers set it
				// first: SetCurrentEvent, SelectEpisode and OnNodeSelect all do.
				episodeDifficulty = (eDifficulty)eventData.PvEModeData.CurrentDifficultyIndex;

				UIManager.Instance.ShowNodeSelect(eGameMode.PVE_EVENT, episodeData, 0, 0, episodeDifficulty, nodeIndex, nodeProgress, OnNodeSelect);
				break;

			case eEventsState.SELECT_TEAM:
				UIManager.Instance.ShowSquadSelectTeam(eGameMode.PVE_EVENT, episodeData, episodeDifficulty, eventSlots, eWalletMode.Normal,  eventData.modeData, OnSquadSelectTeam, OnSquadPreview, null);
				break;

			case eEventsState.SELECT_SQUAD:
				// Needs a valid episodeData, difficulty, nodeIndex and fightIndex; OnNodeSelect
				// sets them before the narration step ends in this state.
				UIManager.Instance.ShowSquadSelect(eGameMode.PVE_EVENT, episodeDifficulty, GameManager.Instance.MyPlayerData.CurrentTeam.GetCharacters(), episodeData.m_difficulty[(int)episodeDifficulty].Nodes[nodeIndex], fightIndex, OnSquadSelect);
				break;
		}

		// Stored only after both switches, so the old-state switch above saw the previous value.
		_state = newState;

		if (_state != eEventsState.NONE)
			AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Transition", false);
	}
	#endregion
	#region Events Behaviour
	/// <summary>
	/// Loads the tile prefab and builds INIT_EVENTS tiles, then sizes the scroll clip, drag widget
	/// and collider. The ResolutionX layout is narrower and shorter and adds the edge panel. When
	/// the prefab is missing it logs and returns before the pool and scroll area are set up.
	/// </summary>
	protected virtual void InitializeEvents()
	{
		GameObject objPrefab;

		int i;
		int iTotal = INIT_EVENTS;

		objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/" + EventObjectPath);
		if(objPrefab == null)
		{
			Debug.LogError("No Event object!");
			return;
		}

		eventObjects = new List<PanelMenuEventsObject>();

		for(i = 0; i < iTotal; i++)
		{
			GameObject objEvent = NGUITools.AddChild(objEvents.gameObject, objPrefab);
			// Names run Event_00 to Event_04; GetEventObject keeps the same pattern for added
			// tiles.
			objEvent.name = "Event_" + i.ToString("00");

			eventObjects.Add(objEvent.GetComponent<PanelMenuEventsObject>());
			// Tiles built here get InitEvent(true), while tiles added later in GetEventObject get
			// InitEvent(false).
			eventObjects[i].InitEvent(true);
		}

		// Example: a relative width of 1920 in the ResolutionX layout gives a 1744-wide, 824-high
		// area; other layouts keep 1920 by 872.
		float bgWidth = UIManager.RelativeSize.x;

		float x;
		float y = HEIGHT_EVENTS;

		if (UIManager.ResolutionX)
		{
			bgWidth -= 176;
			y -= 48;

			edgeObject = NGUITools.AddChild(gameObject, Resources.Load <GameObject> ("03_UI_Assets/Prefabs/Menu/PanelMenuEdgeObject")).GetComponent <PanelMenuEdgeObject> ();
			edgeObject.InitEdge(UIManager.RelativeSize.x);

			// In the ResolutionX layout the tile row is scaled to 0.9 and raised by 24.
			objEvents.transform.localScale = Vector3.one * 0.9f;

			// nudge up slightly to align for landscap mode
			Vector3 v = objEvents.transform.localPosition;
			v.y += 24.0f;
			objEvents.transform.localPosition = v;
		}

		x = bgWidth;

		// The clip rect, the drag widget and its BoxCollider all take the same width and height,
		// so drags are caught over the whole visible area.
		panelEventsScroll.SetRect(0, 0, x, y);
		widgetEventsDrag.width = (int)x;
		widgetEventsDrag.height = (int)y;

		widgetEventsDrag.GetComponent<BoxCollider>().size = new Vector3(x, y);
	}
	
	/// <summary>
	/// Sorts and shows the active PvE events grouped by category, shows the empty label when
	/// nothing is visible, and otherwise takes the manager's current event as eventData when that
	/// event has PvE data.
	/// </summary>
	protected virtual void LoadEvents()
	{
		// Load Active Events
		GameManager.Instance.EventManager.SortEvents();

		List<EventData> events = GameManager.Instance.EventManager.GetEvents(eGameMode.PVE_EVENT);
		DisplayEvents(events, true);

		// eventCount was just updated by DisplayEvents, and it is 0 when every event was filtered
		// out.
		if(eventCount <= 0)
		{
			// no events display none // please wait
			labelEventsEmpty.enabled = true;
		}
		else
		{
			labelEventsEmpty.enabled = false;

			// Set Current Event if we have something to select on this page
			if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.PvEModeData != null)
			{
				eventData = (EventData)GameManager.Instance.CurrentEvent;
			}
		}
	}
	
	/// <summary>
	/// Lays the visible events out left to right, reusing pooled tiles, adds category gaps, hides
	/// unused tiles, and switches between a centered static row and a left-pinned draggable row
	/// depending on the total width.
	/// </summary>
	protected virtual void DisplayEvents(List<EventData> events, bool useCategory = false)
	{
		eEventCategory category;
		string categoryName;

		PanelMenuEventsObject event_obj;

		int total;
		int cntActual;
		int cntEvents;

		float visibleWidth;
		float edgeWidth;

		bool bFirstEvent;

		Vector3 pos = Vector3.zero;

		category = eEventCategory.NONE;
		categoryName = string.Empty;

		if(events != null)
			total = events.Count;
		else
			total = 0;

		cntEvents = 0;
		bFirstEvent = false;

		// The visible width leaves out the 176 covered by the edge panel in the ResolutionX
		// layout; InitializeEvents takes off the same amount.
		visibleWidth = UIManager.RelativeSize.x;

		if (UIManager.ResolutionX)
			edgeWidth = 176;
		else
			edgeWidth = 0.0f;

		visibleWidth -= edgeWidth;
				
		pos.x = 0;

		for(cntActual = 0; cntActual < total; cntActual++)
		{
			EventData ed = events[cntActual];

			// Null events, events with no time left and Completed leagues get no tile and no
			// position.
			if(ed  == null || ed.league.timeRemaining <= 0 || ed.league.Status == BriviTecMultiplayer.RG_LeagueStatus.Completed)
				continue;

			// Tiles are taken by visible count, so skipped events leave no gaps in the pool.
			event_obj = GetEventObject(cntEvents);
			
			// With categories on, a change of category sets the header name; every group after the
			// first is also pushed right by WIDTH_CATEGORY.
			if(useCategory && category != ed.category)
			{
				if(category != eEventCategory.NONE)
					pos.x += WIDTH_CATEGORY;
					
				category = ed.category;
				categoryName = GameVariables.GetEventCategoryName(category);
				
				bFirstEvent = true;
			}
			else
			{
				categoryName = string.Empty;
				bFirstEvent = false;
			}
			
			// Example: categories A, A, B put tiles at x 0, 460 and 1036, and the divider flag is
			// true only for the B tile. The first tile gets a name but never the flag. The index
			// passed is the position in the source list.
			event_obj.EnableEvent(cntActual, categoryName, (cntEvents > 0 && bFirstEvent), ed, pos);
			
			// After the loop pos.x is the width of the whole row, gaps included; for the example
			// above it is 1496.
			pos.x += WIDTH_EVENTS;
			
			cntEvents++;
		}
		
		// Clear remaining event objects
		for(cntActual = cntEvents; cntActual < eventObjects.Count; cntActual++)
			eventObjects[cntActual].DisableEvent();
		
		// The row is wider than the visible area, so dragging is turned on and the row starts at
		// the left edge. With a visible width of 1744 the row is placed at x = -872 + 230 = -642.
		if(pos.x > visibleWidth)
		{
			foreach(UIDragScrollView ev_drag in objEvents.GetComponentsInChildren<UIDragScrollView>())
				ev_drag.enabled = true;
			
			panelEventsScroll.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Left;
			objEvents.transform.localPosition = new Vector3(-visibleWidth / 2f + 230f, objEvents.transform.localPosition.y);
			
			widgetEventsDrag.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			foreach(UIDragScrollView ev_drag in objEvents.GetComponentsInChildren<UIDragScrollView>())
				ev_drag.enabled = false;
			
			panelEventsScroll.GetComponent<UIScrollView>().contentPivot = UIWidget.Pivot.Center;
			// A row that fits is centered; two tiles (pos.x 920) place the row at x = -460 + 230 =
			// -230.
			objEvents.transform.localPosition = new Vector3(-pos.x / 2f + 230f, objEvents.transform.localPosition.y);
			
			widgetEventsDrag.GetComponent<BoxCollider>().enabled = false;
		}
		
		// A change in the stored total resets the scroll position and restores the clip rect to
		// the height of the current layout.
		if(eventCount != total)
		{
			panelEventsScroll.GetComponent<UIScrollView>().ResetPosition();
			panelEventsScroll.SetRect(0, 0, visibleWidth, HEIGHT_EVENTS  - (UIManager.ResolutionX ? 48 : 0));
		}

		// Stores the source list's total rather than the number shown, unless nothing was shown.
		// Example: 5 events with 2 skipped store 5.
		eventCount = cntEvents == 0 ? 0 : total;
	}

	/// <summary>
	/// Returns the pooled tile at index, or loads the prefab and appends one new tile; callers ask
	/// for indices in order, so index equals Count whenever the pool grows.
	/// </summary>
	private PanelMenuEventsObject GetEventObject(int index)
	{
		PanelMenuEventsObject event_obj;
		
		if(eventObjects.Count > index)
			return eventObjects[index];

		GameObject objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/" + EventObjectPath);

		GameObject objEvent = NGUITools.AddChild(objEvents.gameObject, objPrefab);
		objEvent.name = "Event_" + index.ToString("00");

		event_obj = objEvent.GetComponent<PanelMenuEventsObject>();
		
		event_obj.InitEvent(false);
		eventObjects.Add(event_obj);

		return event_obj;
	}

	/// <summary>
	/// Reads the league's status, which is a separate field from data.Status that SelectEvent
	/// checks for UpComing.
	/// </summary>
	protected bool IsEventEnded(EventData data)
	{
		return data.league.Status == BriviTecMultiplayer.RG_LeagueStatus.Completed || data.league.Status == BriviTecMultiplayer.RG_LeagueStatus.None;
	}
	
	/// <summary>
	/// Checks, in order: network, ended league, finished episode, upcoming event, non-started
	/// league, and then the rarity, character, class, show-type and overdrive rules. The first
	/// failure shows a popup or returns. Only an event that passes every check becomes eventData
	/// and is entered, either at once or after the fee is charged.
	/// </summary>
	protected virtual void SelectEvent(EventData data)
	{
		GameManager gm = GameManager.Instance;

		// No network means a silent return; CheckNetworkAvailable is expected to report the
		// problem itself.
		if (!AsyncGameManager.GetInstance.CheckNetworkAvailable())
		{
			return;
		}

		if (IsEventEnded(data))
		{
			OnEventsTimerCompleted();
			return;
		}
		
		// event completed already
		if(data.PvEModeData != null && data.PvEModeData.EpisodeData[0].Status == eStatus.COMPLETED)
		{
			CallOkPopup(I2.Loc.ScriptLocalization.Get("k_NAV_EVENTS"), I2.Loc.ScriptLocalization.Get("k_EVENT_PROGRESSION_COMPLETE"), "ok");
			return;
		}
		
		if(data.Status == BriviTecMultiplayer.RG_LeagueStatus.UpComing)
		{
			CallOkPopup(I2.Loc.ScriptLocalization.Get("k_NAV_EVENTS"), I2.Loc.ScriptLocalization.Get("k_EVENT_UPCOMING_DESC"), "ok");
			return;
		}
		
		// Any league status other than Started that got past the checks above ends the method
		// without a message.
		if(data.league.Status != BriviTecMultiplayer.RG_LeagueStatus.Started)
			return;
		
		string narrationState = string.Empty;
		
		if(data.modeData.GetEligibilityRarity() && !gm.MyPlayerData.DoesContainCharacterWithRarities(data.modeData.rarityList))
		{
			string rarityEligible = string.Empty;
			
			// Builds a slash-joined list of required names, for example two rarities give "A/B",
			// and formats it into the localized message.
			for(int i = 0; i < data.modeData.rarityList.Count; i++)
				rarityEligible += (i > 0 ? "/" : string.Empty) + GameVariables.GetRarityName(data.modeData.rarityList[i]);
			
			CallIneligiblePopup(I2.Loc.ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_ELIGIBILITY_RARITY"), rarityEligible), string.Empty, eEligibilityType.RARITY, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
			
			// Every eligibility failure sends the same refusal report with "NO|0", no currency and
			// -1 before returning.
			RGA.OnEventsBegin(false, "NO|0", data, eCurrency.None, -1);
			
			return;
		}
		
		if(data.modeData.GetEligibilityCharacters() && !gm.MyPlayerData.DoesContainCharacterWithNames(data.modeData.characterList))
		{
			string charEligible = string.Empty;
			
			for(int i = 0; i < data.modeData.characterList.Count; i++)
				charEligible += (i > 0 ? "/" : string.Empty) + GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterByCharacterName(data.modeData.characterList[i]).GetNameDisplay();
			
			// The character rule passes eEligibilityType.NONE, so CallIneligiblePopup skips the
			// upsale offer and shows the plain popup.
			CallIneligiblePopup(I2.Loc.ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_ELIGIBILITY_CHARACTER"), charEligible), string.Empty, eEligibilityType.NONE, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
			
			RGA.OnEventsBegin(false, "NO|0", data, eCurrency.None, -1);
			
			return;
		}
		
		if(data.modeData.GetEligibilityColor() && !gm.MyPlayerData.DoesContainCharacterWithClasses(data.modeData.colorList))
		{
			string classEligible = string.Empty;
			
			for(int i = 0; i < data.modeData.colorList.Count; i++)
				classEligible += (i > 0 ? "/" : string.Empty) + GameVariables.GetClassName(data.modeData.colorList[i]);
			
			CallIneligiblePopup(I2.Loc.ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_ELIGIBILITY_CLASS"), classEligible), string.Empty, eEligibilityType.COLOR, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
			
			RGA.OnEventsBegin(false, "NO|0", data, eCurrency.None, -1);
			
			return;
		}
		
		if(data.modeData.GetEligibilityShowType() && !gm.MyPlayerData.DoesContainCharacterWithShowTypes(data.modeData.showTypeList))
		{
			string showEligible = string.Empty;
			
			for(int i = 0; i < data.modeData.showTypeList.Count; i++)
				showEligible += (i > 0 ? "/" : string.Empty) + GameVariables.GetShowTypeName(data.modeData.showTypeList[i]);
			
			CallIneligiblePopup(I2.Loc.ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_ELIGIBILITY_SHOW"), showEligible), string.Empty, eEligibilityType.SHOWTYPE, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
			
			RGA.OnEventsBegin(false, "NO|0", data, eCurrency.None, -1);
			
			return;
		}
		
		if(data.modeData.GetEligibilityOverDrive() && !gm.MyPlayerData.DoesContainCharacterWithOverdrives(data.modeData.overDriveList))
		{
			string odEligible = string.Empty;
			
			for(int i = 0; i < data.modeData.overDriveList.Count; i++)
				odEligible += (i > 0 ? "/" : string.Empty) + GameVariables.GetRarityName(data.modeData.overDriveList[i]);
			
			CallIneligiblePopup(I2.Loc.ScriptLocalization.Get("k_NO_ELIGIBLE_SUPERSTARS_TITLE"), string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_ELIGIBILITY_OVERDRIVE"), odEligible), string.Empty, eEligibilityType.OVERDRIVE, data.modeData.rarityList, data.modeData.colorList, data.modeData.showTypeList);
			
			RGA.OnEventsBegin(false, "NO|0", data, eCurrency.None, -1);
			
			return;
		}

		// Set only after every check has passed. The squad reset that follows runs in the same
		// call, before an asynchronous fee debit can finish.
		eventData = data;

		// bIsSelected marks an event that was already entered, and the fee is charged only when it
		// is false.
		if (!eventData.bIsSelected)
		{
			// Charge Event Entrance Fees
			if (data.modeData.costType == eCurrency.Gold || data.modeData.costType == eCurrency.Cash)
			{
					// Entry continues in OnEventCostDebited; a failed debit leaves the panel where
					// it is.
					gm.MyPlayerData.MyWallet.DebitCurrency(data.modeData.costType, data.modeData.cost, "PaidPVEEvent", 1, OnEventCostDebited);
			}
			else
			{
				SetCurrentEvent(true);
			}
		}
		else
			SetCurrentEvent(true);




		// [Character Selectivity Events]
		// reset squad, if different qualifier offered in event compared to last event play
		if(gm.MyPlayerData.m_lastPvELeagueId != data.league.id && data.modeData.GetEligibilityActive())
			gm.MyPlayerData.CurrentTeam.Reset();

		// Keep squad as is, touch required like end/loss etc
		else
			gm.MyPlayerData.CurrentTeam.ResetCharacters();

		// Reward overrides are applied only for team-select events while the game mode is
		// PVE_EVENT.
		if(data.IsTeamSelect &&
		   gm.CurrentMode == eGameMode.PVE_EVENT)
		   gm.MyPlayerData.MyPlayerTeamSystem.OverrideRewardsForPvE_Event(data);

	}
	
	/// <summary>
	/// Selects eventData with the event manager when it has started, and makes its episode current.
	/// With init it also reopens replayable difficulties and picks the next state: the list,
	/// resumed node selection, team selection or difficulty selection. eventData must be non-null,
	/// because the episode is read from it even when the league has not started.
	/// </summary>
	protected virtual void SetCurrentEvent(bool init)
	{
		if (eventData != null && eventData.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
		{
			if (eventData.mode == eGameMode.PVE_EVENT && eventData.pveModeObjective == ePvEEventMode.COOP && !eventData.bIsSelected)
			{
				// A co-op event that has not been entered yet is refused when the list returned
				// for started PvE events (with the third argument set to true) already contains a
				// co-op event.
				List<EventData> openEvents = GameManager.Instance.EventManager.GetEvents(eGameMode.PVE_EVENT, BriviTecMultiplayer.RG_LeagueStatus.Started, true);
				if (openEvents != null && openEvents.Count > 0)
				{
					if (openEvents.Find(x => x.pveModeObjective == ePvEEventMode.COOP) != null)
					{
						CallOkPopup(I2.Loc.ScriptLocalization.Get("k_EVENT_ACTIVE"), I2.Loc.ScriptLocalization.Get("k_MULTIPLE_CO_OP_EVENTS"), "ok");
						return;
					}
				}
			}

			GameManager.Instance.EventManager.SelectEvent(eventData);
		}
			
		// Sets both the manager's current episode and the local episodeData, even for an event
		// that has not started.
		GameManager.Instance.CurrentEpisode = episodeData = eventData.m_episodeData;
		
		if (init)
		{
			if (eventData.PvEModeData != null && eventData.PvEModeData.CanReplay)
			{
				// Walks difficulty indices 0 to 2; each one already played at least once is set
				// back to UNLOCKED and its title fight is reset.
				for (int j = 0; j < 3; j++)
				{
					if (eventData.PvEModeData.EpisodeData[0].DifficultyData[j].ReplayIterationIndex >= 1)
					{
						eventData.PvEModeData.EpisodeData[0].DifficultyData[j].Status = eStatus.UNLOCKED;
						eventData.PvEModeData.ResetTitleFight(j, eventData);
					}
				}
			}
			
			// A selected event whose episode is complete goes back to the list.
			if (eventData.bIsSelected && (eventData.PvEModeData != null && eventData.PvEModeData.EpisodeData[0].Status == eStatus.COMPLETED))
			{
				State = eEventsState.EVENTS;
			}
			else if (eventData.bIsSelected && !GameManager.Instance.MyPlayerData.CurrentTeam.TeamEditable && (eventData.PvEModeData.CurrentDifficultyIndex != -1 && eventData.PvEModeData.EpisodeData[0].DifficultyData[eventData.PvEModeData.CurrentDifficultyIndex].Status != eStatus.COMPLETED))
			{
				// Resume path: the event was entered, the team is locked, a difficulty is chosen
				// and not completed, so node selection opens at the saved node.
				if (eventData.coopTargets != null)
				{
					eventData.coopTargets.Participate(false);
				}
				
				nodeIndex = eventData.PvEModeData.CurrentNodeIndex;
				
				State = eEventsState.SELECT_NODE;
			}
			else
			{
				// Fresh start: node progress is cleared and node selection will begin at node 0.
				nodeProgress = false;
				nodeProgressIndex = -1;
				nodeIndex = 0;
				
				// Example: a ConfigSlotCount of -1 uses the unlocked slot count of the PvE team,
				// while 3 offers exactly 3 slots.
				eventSlots = eventData.PvEModeData.ConfigSlotCount < 0 ? GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVE_EVENT).GetUnlockedSlotCount() : eventData.PvEModeData.ConfigSlotCount;
				
				episodeData = GameManager.Instance.CurrentEpisode;
				
				if (eventData.pveModeObjective == ePvEEventMode.COOP)
				{
					// Co-op and single-difficulty events skip difficulty selection, fixing index 0
					// (EASY) and going straight to team selection.
					GetCoopEventLoeaderboards();
					episodeDifficulty = eDifficulty.EASY;
					eventData.PvEModeData.CurrentDifficultyIndex = 0;
					
					if (eventData.coopTargets != null)
					{
						eventData.coopTargets.Participate(false);
					}
					
					State = eEventsState.SELECT_TEAM;
				}
				else if (eventData.pveModeObjective == ePvEEventMode.SINGLE_DIFFICULTY)
				{
					episodeDifficulty = eDifficulty.EASY;
					eventData.PvEModeData.CurrentDifficultyIndex = 0;
					
					State = eEventsState.SELECT_TEAM;
				}
				else
					State = eEventsState.SELECT_EPISODE;
			}
		}
	}

	/// <summary>
	/// On a successful debit it enters the event and sends the entry report, with "YES" when the
	/// canReplaySameDifficulty entry equals "1" and "NO" in every other case; on failure nothing
	/// happens.
	/// </summary>
	protected void OnEventCostDebited(bool bSuccess)
	{
		if (bSuccess)
		{
			SetCurrentEvent(true);

			string narrationState = string.Empty;
			if (eventData.extra.ContainsKey("canReplaySameDifficulty") && eventData.extra["canReplaySameDifficulty"] != null && eventData.extra["canReplaySameDifficulty"].Equals("1"))
			{
				narrationState += "YES";
			}
			else
			{
				narrationState += "NO";
			}

			RGA.OnEventsBegin(true, narrationState, eventData, eventData.modeData.costType, eventData.modeData.cost);
		}
	}

	/// <summary>
	/// Applies a chosen difficulty after checking that an event is set, has not ended, and that
	/// this difficulty is not completed yet. It then resets node progress, works out the slots,
	/// moves to team selection and sets the traversal cost.
	/// </summary>
	protected virtual void SelectEpisode(eDifficulty difficulty)
	{
		// sanity check for force return
		if(eventData == null)
		{
			if(State != eEventsState.EVENTS)
				State = eEventsState.EVENTS;

			return;
		}

		if(GameManager.Instance.PvEEventData != null && IsEventEnded(GameManager.Instance.PvEEventData))
		{
			OnEventsTimerCompleted();
			return;
		}

		// The difficulty enum is cast to int and used as the index into DifficultyData; these
		// checks read the manager's PvE event, while the choice below is written to eventData.
		if(GameManager.Instance.PvEEventData != null && GameManager.Instance.PvEEventData.PvEModeData.EpisodeData[0].DifficultyData[(int)difficulty].Status == eStatus.COMPLETED)
		{
			CallOkPopup(I2.Loc.ScriptLocalization.Get("k_EVENT_ACTIVE"), I2.Loc.ScriptLocalization.Get("k_EVENT_DIFFICULTY_COMPLETE"), "ok");
			return;
		}

		// Branching episodes set their start and current node indices for this difficulty before
		// node selection uses them.
		if(GameManager.Instance.PvEEventData.m_episodeData.m_IsBranchNode)
		{
			GameManager.Instance.PvEEventData.SetStartNodeandCurrentNodeIndexForBranching((int)difficulty);
		}

		episodeDifficulty = difficulty;
		eventData.PvEModeData.CurrentDifficultyIndex = (int)episodeDifficulty;

		episodeData = GameManager.Instance.CurrentEpisode;

		nodeProgress = false;
		nodeProgressIndex = -1;
		nodeIndex = 0;
		
		eventSlots = eventData.PvEModeData.ConfigSlotCount < 0 ? GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVE_EVENT).GetUnlockedSlotCount() : eventData.PvEModeData.ConfigSlotCount;

		// The state change comes before SetOverrideTraversalCost, so the team view opens before
		// the cost override is applied.
		State = eEventsState.SELECT_TEAM;

		episodeData.SetOverrideTraversalCost((int)episodeDifficulty);
	}

	/// <summary>
	/// Calls the ineligible popup, or shows a character upsale offer instead.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="body">Body.</param>
	/// <param name="tag">Tag.</param>
	public void CallIneligiblePopup(string title, string body, string tag, eEligibilityType eligibility, List<eRarity> reqRarity, List<eCharacterColors> reqClass, List<eShowType> reqShowType)
	{

		// check for character upsale
		if(OfferManager.Instance.isIngameOfferEnable && eligibility != eEligibilityType.NONE)
		{
			// The eligibility type is cast to int for the offer condition; when an offer is shown,
			// the popup is skipped.
			CharacterUpsaleCondition condition =  new CharacterUpsaleCondition((int)eligibility, reqRarity, reqClass, reqShowType);
			if(OfferManager.Instance.AttemptOffer(eIngameOfferPlacement.EVENT_CHARACTER_UPSALE, condition, title))
			{
				//tracked higher up in event flow
				return;
			}
		}

		// Plain popup used when offers are off, for the NONE type, or when no offer was made.
		PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", tag, OnPopupButtonPressed);
		popup.ShowPopup(title, body, false);
	}
	
	/// <summary>
	/// All popups opened here send their button presses to OnPopupButtonPressed.
	/// </summary>
	public void CallOkPopup(string title, string body, string tag = "ok")
	{
		PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", tag, OnPopupButtonPressed);
		popup.ShowPopup(title, body, false);
	}
	
	public void CallYesNoPopup(string title, string body, string tag)
	{
		PanelPopupYesNo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo", tag, OnPopupButtonPressed);
		popup.ShowPopup(title, body);
	}
	
	/// <summary>
	/// Only the "Exit" tag acts: its right button returns to the list. Every popup is closed
	/// afterwards whatever its tag.
	/// </summary>
	private void OnPopupButtonPressed(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		PopUpBase popup = (PopUpBase)typeobj;
		
		switch(tag)
		{
			case "Exit":
				if(buttonclicktype == PopupButtonClick.RightButtonClick)
					State = eEventsState.EVENTS;
				
				break;
		}
		
		popup.ClosePopup();
	}
	
	/// <summary>
	/// A successful login clears the lock screen, writes NONE directly (AttemptChangeState ignores
	/// NONE), and re-runs PrepareEnablePanel, which then takes the first-entry path.
	/// </summary>
	private void OnPopupLogin(bool success)
	{
		if(PanelConnecting.OnHideConnectEvent != null)
			PanelConnecting.OnHideConnectEvent();

		if(success)
		{
			if(_state == eEventsState.LOCKED)
			{
				PanelMenuLocked.OnHideLockedEvent(false);
				_state = eEventsState.NONE;
			}

			PrepareEnablePanel(false);
		}
	}
	#endregion

	#region Events Server Callbacks	
	/// <summary>
	/// Ignores taps while a transition, progress sequence or squad save is running.
	/// </summary>
	protected virtual void OnSelectEvent(EventData data)
	{
		if(stateTransition || stateProgress || stateEnergy)
			return;
		
		SelectEvent(data);
	}
	
	/// <summary>
	/// Back handling for each state: a quit prompt on the list or lock screen, and otherwise a step
	/// back to the previous selection view. A progress sequence or active narration shows a toast
	/// instead.
	/// </summary>
	protected virtual void OnEventsBack()
	{
		if(stateTransition || stateEnergy)
			return;
		
		if(stateProgress || UIManager.Instance.NarrationActive)
		{
			UIManager.OnMenuShowToastEvent();
			return;
		}
		
		switch(_state)
		{
			case eEventsState.LOCKED:
			case eEventsState.EVENTS:
				UIManager.OnMenuQuitPopupEvent();
				break;
				
			case eEventsState.SELECT_EPISODE:
				// The state change comes first; the squad is then rebuilt from the configured PvE
				// slots when the event sets a positive slot count.
				State = eEventsState.EVENTS;


				// override team settings to the configured slot count
				if (GameManager.Instance.PvEEventData != null && GameManager.Instance.PvEEventData.PvEModeData.ConfigSlotCount > 0)
				{
					GameManager.Instance.MyPlayerData.CurrentTeam.InitializeCharacterSlots("CharacterSlotsPvE");
				}
				break;
				
			case eEventsState.SELECT_NODE:
				// Closes the node chat first. A co-op event whose player has no clan, or whose
				// progression has not loaded, leaves to the list and resets the team. An editable
				// team goes back to team selection. Otherwise quitting is passed to node select.
				if(UIManager.Instance.NodeSelectChatActive && PanelMenuNodeSelectChat.OnDisplayChatEvent != null)
				{
					PanelMenuNodeSelectChat.OnDisplayChatEvent(false, true, GameManager.Instance.CurrentAllianceEvent);
				}
				else if (GameManager.Instance.CurrentAllianceEvent != null &&(
							 GameManager.Instance.CurrentAllianceEvent.IsCoopEventInEvents && (!BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan || !GameManager.Instance.CurrentAllianceEvent.FightProgressionData.IsLoaded)
				))
				{
					State = eEventsState.EVENTS; // exit node selection
					GameManager.Instance.MyPlayerData.CurrentTeam.Reset();
				}
				else if(GameManager.Instance.MyPlayerData.CurrentTeam.TeamEditable)
						State = eEventsState.SELECT_TEAM;
				else
					PanelMenuNodeSelect.OnQuitEpisodeEvent();
				break;
				
			case eEventsState.SELECT_TEAM:
				// Closes the open character list first; otherwise co-op and single-difficulty
				// events, which have no difficulty step, return to the list.
				if(PanelMenuSquadSelectTeam.ListActive)
					PanelMenuSquadSelectTeam.OnListBackEvent();
				else
				{
					if(eventData!=null && (eventData.pveModeObjective == ePvEEventMode.COOP || eventData.pveModeObjective == ePvEEventMode.SINGLE_DIFFICULTY))
						State = eEventsState.EVENTS;
					else
						State = eEventsState.SELECT_EPISODE;
				}
				
				break;
				
			case eEventsState.SELECT_SQUAD:
				// Leaving squad select also frees assets that are no longer referenced.
				State = eEventsState.SELECT_NODE;
				Resources.UnloadUnusedAssets();
				break;
		}
	}
	
	/// <summary>
	/// Starts a progress sequence: selection input is ignored and the blocker stops touches until
	/// OnEventsProgressComplete.
	/// </summary>
	protected void OnEventsProgressBegin()
	{
		stateProgress = true;
		
		// stop outside touches as we are processing various animations
		UIManager.Instance.ShowBlocker();
	}

	/// <summary>
	/// After OnEventsProgressBegin it runs the reward sequence by name; without it, progress ends
	/// at once and an upgrade offer may open when no tutorial or popup is active.
	/// </summary>
	protected virtual void OnEventsProgress()
	{
		if(stateProgress)
			StartCoroutine("DelayedEventsProgress");
		else
		{
			OnEventsProgressComplete();
			if (TutorialManager.Tutorial == eTutorial.NONE && !PopupManager.GetInstance.PopupActive)
			{
				UpgradeOfferItem offer = GameManager.Instance.MyWareHouse.My_Upgrade_OfferData.GetUpgradeOffer(1, false);
				
				if (offer != null)
				{
					PanelPopupUpgradeOffer popUpUpgradeOffer = PopupManager.GetInstance.ActivatePopUp<PanelPopupUpgradeOffer> ("PanelPopupUpgradeOffer", string.Empty, OnPopupUpgrade);
					popUpUpgradeOffer.ShowPopup(offer, eGameMode.PVE_EVENT, false);
				}
			}
		}
	}

	/// <summary>
	/// Close only sends the report; the center button opens the store's currency category and
	/// closes; every other button just closes.
	/// </summary>
	private void OnPopupUpgrade(string tag, PopupButtonClick button, object obj)
	{
		PopUpBase popup = obj as PopUpBase;
		
		switch (button) 
		{
		case PopupButtonClick.CloseButtonClick:
			RGA.On_UpgradeItemPurchased("Close", false);
			break;
			
		case PopupButtonClick.CenterButtonClick:
			PanelMenuStore.OnStoreCategoryNavigationEvent (eItemCategory.CURRENCY, 0, true, false);
			UIManager.OnMenuUITransitionEvent (UIManager.MenuState.STORE);
			
			RGA.On_UpgradeItemPurchased("UnSuccessful", false);
			
			popup.ClosePopup ();
			break;
			
		case PopupButtonClick.RightButtonClick:
		default:
			
			popup.ClosePopup ();
			break;
		}
	}
	
	/// <summary>
	/// Waits for the node progress animation, then shows the difficulty reward and any completion
	/// reward one at a time, reopens replayable or partly captured difficulties, shows overdrive
	/// rewards, picks the next state, and ends the progress sequence one frame later.
	/// </summary>
	private IEnumerator DelayedEventsProgress()
	{
		bool episodeComplete = false;
		bool difficultyComplete = false;
		bool progressActive = true;

		// The callback clears progressActive, and the loop then polls once per frame until it
		// does.
		PanelMenuNodeSelect.OnProgressNodeEvent(() => { progressActive = false; });

		while(progressActive)
			yield return 0;

		// This local hides the field of the same name; it reads the manager's current event and
		// leaves the panel's field as it is.
		EventData eventData = GameManager.Instance.CurrentEvent;

		if(eventData != null && eventData.bIsSelected)
		{
			int diffIndex = eventData.PvEModeData != null ? eventData.PvEModeData.CurrentDifficultyIndex : -1;

			if(eventData.PvEModeData != null && diffIndex != -1)
			{
				if(eventData.PvEModeData.EpisodeData[0].Status == eStatus.COMPLETED)
				{
					string title = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_COMPLETE_EPISODE"), eventData.league.name);
					Reward rewards = eventData.m_episodeData.m_difficulty[diffIndex].m_difficultyReward;
					
					PanelPopupItemReward popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty);
					List<RewardItem> itemList = Utility.GenerateValidRewardList(rewards.ItemList);
					popupRewards.ShowPopup(title, itemList);
					
					// A finished episode clears bIsSelected, so a later SelectEvent treats the
					// event as not entered.
					eventData.bIsSelected = false;
					
					episodeComplete = true;
					
					rewards = eventData.m_episodeData.m_difficulty[diffIndex].m_completionReward;
					// The completion reward popup opens only after the difficulty reward popup has
					// closed.
					if(rewards != null && rewards.ItemList != null && rewards.ItemList.Count > 0)
					{
						// wait until previous popup closed
						while(PopupManager.GetInstance.PopupActive)
							yield return 0;
						
						popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty);
						itemList = Utility.GenerateValidRewardList(rewards.ItemList);
						popupRewards.ShowPopup(I2.Loc.ScriptLocalization.Get("k_POP_REWARDS_COMPLETION_TITLE"), itemList);
					}
					
					// wait until final popup closed
					while(PopupManager.GetInstance.PopupActive)
						yield return 0;
				}
				else if(eventData.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].Status == eStatus.COMPLETED)
				{
					string title = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_COMPLETE_EPISODE"), eventData.league.name);
					Reward rewards = eventData.m_episodeData.m_difficulty[diffIndex].m_difficultyReward;
					
					PanelPopupItemReward popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty);
					List<RewardItem> itemList = Utility.GenerateValidRewardList(rewards.ItemList);
					popupRewards.ShowPopup(title, itemList);
					
					difficultyComplete = true;
					
					if(eventData.PvEModeData.CanReplay)
					{
						eventData.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].Status = eStatus.UNLOCKED;
						eventData.PvEModeData.ResetTitleFight(diffIndex, eventData);
						eventData.PvEModeData.ResetProgression();
						// The reset action runs OnEventsProgressReset, which may change State
						// before the final state is chosen below.
						OnEventsProgressResetEvent();
					}

					// stop branching completion rewarding until complete branching network
					if(eventData.m_episodeData.m_IsBranchNode && !eventData.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].IsAllNodesCaptured())
					{
						eventData.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].Status = eStatus.UNLOCKED;
						eventData.PvEModeData.ResetTitleFight(diffIndex, eventData);
					}
					else if((!eventData.PvEModeData.CanReplay && !eventData.m_episodeData.m_IsBranchNode && eventData.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].ReplayIterationIndex == 0) || 
							(eventData.PvEModeData.CanReplay && !eventData.m_episodeData.m_IsBranchNode && eventData.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].ReplayIterationIndex == 1) ||
					        (eventData.m_episodeData.m_IsBranchNode && eventData.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].IsAllNodesCaptured()))
					{
						rewards = eventData.m_episodeData.m_difficulty[diffIndex].m_completionReward;
						if(rewards != null && rewards.ItemList != null && rewards.ItemList.Count > 0)
						{
							// wait until previous popup closed
							while(PopupManager.GetInstance.PopupActive)
								yield return 0;
							
							popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty);
							itemList = Utility.GenerateValidRewardList(rewards.ItemList);
							popupRewards.ShowPopup(I2.Loc.ScriptLocalization.Get("k_POP_REWARDS_COMPLETION_TITLE"), itemList);
						}
					}
					
					// wait until final popup closed
					while(PopupManager.GetInstance.PopupActive)
						yield return 0;
				}
			}
		}
		// Each true return means another overdrive popup was shown; the loop waits for it to close
		// and asks again until it returns false.
		while(RewardAnalyser.DisplayOverdriveRewards())
		{
			while(PopupManager.GetInstance.PopupActive)
				yield return 0;
		}
		
		// When nothing was completed the state stays as it is.
		if(episodeComplete)
			State = eEventsState.EVENTS;
		else
		if(difficultyComplete)
			State = eventData != null && eventData.pveModeObjective == ePvEEventMode.SINGLE_DIFFICULTY ? eEventsState.EVENTS : eEventsState.SELECT_EPISODE;
		
		// One frame passes before the sequence ends, so the state change above is applied first.
		yield return new WaitForEndOfFrame();
		
		OnEventsProgressComplete();
	}
	
	/// <summary>
	/// Clears both progress flags, removes the blocker, turns navigation back on and lets the menu
	/// check for a tutorial.
	/// </summary>
	protected void OnEventsProgressComplete()
	{
		stateProgress = false;
		nodeProgress = false;

		UIManager.Instance.HideBlocker();
		UIManager.Instance.ToggleNavigation(true, false);
		UIManager.Instance.GetMenuTutorialActive();
	}
	
	protected void OnEventsProgressRewardComplete()
	{
		stateProgressRewards = false;
	}
	
	/// <summary>
	/// Ignored while the panel is inactive or in transition. It clears node progress, rebuilds the
	/// configured PvE slots, sends co-op and single-difficulty events to the list, and moves any
	/// state past difficulty selection back to it.
	/// </summary>
	protected virtual void OnEventsProgressReset()
	{
		if (!Active || InTransition)
			return;
		
		nodeProgress = false;
		nodeProgressIndex = -1;
		nodeIndex = 0;
		
		// force squad back to the configured slot count for a fresh PVE_EVENT episode
		if ( GameManager.Instance.PvEEventData != null && GameManager.Instance.PvEEventData.PvEModeData.ConfigSlotCount > 0)
		{
			// Logged on every rebuild of the configured slots.
			Debug.LogError("Re-Initialzing Team = ");

			GameManager.Instance.MyPlayerData.CurrentTeam.InitializeCharacterSlots("CharacterSlotsPvE");
		}
		
		if (GameManager.Instance.CurrentAllianceEvent !=null)
		{
			if(GameManager.Instance.CurrentAllianceEvent.IsCoopEventInEvents || GameManager.Instance.CurrentAllianceEvent.pveModeObjective == ePvEEventMode.SINGLE_DIFFICULTY)
			{
				State = eEventsState.EVENTS;
			}
		}
		// A state set to EVENTS just above stays there as long as EVENTS is ordered below
		// SELECT_EPISODE, which the comparisons in this class expect.
		if(State > eEventsState.SELECT_EPISODE) // don't jump from EPISODE SELECT to NODE SELECT directly, special logic rules follow //
			State = eEventsState.SELECT_EPISODE;
	}
	
	/// <summary>
	/// Ignored while the panel is inactive or in transition. In a selection state it returns to the
	/// list, resets progression and the PvE team, fires the reset action, clears m_PvEMode and
	/// shows the ended popup; a completion report is sent for an unfinished episode.
	/// </summary>
	protected virtual void OnEventsTimerCompleted()
	{
		if (!Active || InTransition)
			return;
		
		if(State >= eEventsState.SELECT_EPISODE)
		{
			State = eEventsState.EVENTS;
			
			GameManager.Instance.CurrentEvent.PvEModeData.ResetProgression();
			GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVE_EVENT).ResetCharacters();
			OnEventsProgressResetEvent();
			GameManager.Instance.CurrentEvent.m_PvEMode = null;
			CallOkPopup(I2.Loc.ScriptLocalization.Get("k_EVENT_ENDED"), I2.Loc.ScriptLocalization.Get("k_EVENT_ENDED_DESC"), "ok");
		}
		
		if (GameManager.Instance.CurrentEvent.PvEModeData != null && GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].Status != eStatus.COMPLETED)
		{
			RGA.OnEventComplete(null, true);
		}
	}
	
	/// <summary>
	/// Reloads the tiles only while the list is showing and no transition is running.
	/// </summary>
	protected void OnEventsRefresh()
	{
		if (InTransition || State != eEventsState.EVENTS)
			return;
		
		LoadEvents();
	}
	
	protected void OnDifficultySelect(eDifficulty difficulty)
	{
		if(stateTransition || stateProgress || stateEnergy)
			return;

		SelectEpisode(difficulty);
	}
	
	/// <summary>
	/// A team that can still be edited must be confirmed first, so it goes back to team selection.
	/// Otherwise it stores node and fight and plays their narration, if any, before squad select.
	/// </summary>
	protected virtual void OnNodeSelect(int node, int fight)
	{
		if(stateTransition || stateProgress || stateEnergy)
			return;
		
		if(GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVE_EVENT).TeamEditable)
		{
			State = eEventsState.SELECT_TEAM;
			return;
		}

		nodeIndex = node;
		fightIndex = fight;

		// Looks up the narration for the chosen fight of the chosen node; an empty or null list
		// skips straight to squad select.
		List<NarrationDataDisplay> narrationList = PanelMenuNarration.GetNarrationData(episodeData.m_difficulty[(int)episodeDifficulty].Nodes[nodeIndex].m_nodeFightList[fightIndex]);

		if(narrationList != null && narrationList.Count > 0)
			UIManager.Instance.ShowNarration(narrationList, OnNarrationDisplay);
		else
			OnNarrationComplete();
	}
	
	/// <summary>
	/// Restarted by name, so repeated callbacks leave only one pending completion.
	/// </summary>
	private void OnNarrationDisplay()
	{
		StopCoroutine("DelayedNarrationDisplay");
		StartCoroutine("DelayedNarrationDisplay");
	}
	
	private IEnumerator DelayedNarrationDisplay()
	{
		yield return new WaitForEndOfFrame();
		
		OnNarrationComplete();
	}
	
	private void OnNarrationComplete()
	{
		State = eEventsState.SELECT_SQUAD;
	}
	
	protected virtual void OnSquadPreview()
	{
		State = eEventsState.SELECT_NODE;
	}
	
	/// <summary>
	/// A null squad means cancel and goes to difficulty selection; otherwise the squad is stored
	/// one frame later.
	/// </summary>
	protected virtual void OnSquadSelectTeam(List<SquadInfo> squad)
	{
		if(squad != null)
		{
			StopCoroutine("DelayedSquadSelectTeam");
			StartCoroutine("DelayedSquadSelectTeam", squad);
		}
		else
			State = eEventsState.SELECT_EPISODE;
	}
	
	/// <summary>
	/// Stores the squad for the current league and records that league as the last one played,
	/// which SelectEvent compares to choose a full team reset. It saves progress and save data, and
	/// node selection opens a frame later.
	/// </summary>
	private IEnumerator DelayedSquadSelectTeam(List<SquadInfo> squad)
	{
		stateEnergy = true;

		GameManager.Instance.MyPlayerData.CurrentTeam.SetCharactersForSlots(eGameMode.PVE_EVENT, squad, GameManager.Instance.CurrentEvent.league.id);
		GameManager.Instance.MyPlayerData.m_lastPvELeagueId = GameManager.Instance.CurrentEvent.league.id;
		
		GameManager.Instance.CurrentEvent.SaveProgress();
		GameManager.Instance.MySaveData.Save ();
		
		yield return 0;
		
		stateEnergy = false;
		
		State = eEventsState.SELECT_NODE;
	}
	
	/// <summary>
	/// Needs a non-empty squad with a non-null first member; anything else returns to node
	/// selection.
	/// </summary>
	protected virtual void OnSquadSelect(List<CharacterDetails> squad)
	{
		if(squad != null && squad.Count > 0 && squad[0] != null)
		{
			StopCoroutine("DelayedSquadSelect");
			StartCoroutine("DelayedSquadSelect", squad);
		}
		else
			State = eEventsState.SELECT_NODE;
	}
	
	/// <summary>
	/// Blocks input, caches the XP level, sets the current episode, node and fight, builds both tag
	/// teams, hides the menu views, waits 0.75 s and switches the game state to GAME.
	/// </summary>
	private IEnumerator DelayedSquadSelect(List<CharacterDetails> squad)
	{
		UIManager.Instance.ShowBlocker();

		GameManager.Instance.MyPlayerData.MyXpLevels.CacheXpLevelUp();

		GameManager.Instance.CurrentEpisode = episodeData;
		GameManager.Instance.CurrentEpisodeNode = episodeData.GetDifficulty((int)episodeDifficulty).Nodes[nodeIndex];
		// The selected variant of the stored fight is used, and its opponents form the opposing
		// team.
		GameManager.Instance.CurrentFight = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[fightIndex].GetSelectedFight();

		GameManager.Instance.MyTagManager.InitPlayerTagTeam(squad, "Player1");
		GameManager.Instance.MyTagManager.InitOpponentTagTeam(GameManager.Instance.CurrentFight.GetAllOpponents(), "Player2");
		
		UIManager.Instance.HidePlayer();
		UIManager.Instance.HideSquadSelect();
		
		yield return new WaitForSeconds(0.75f);
		
		GameManager.Instance.AttemptChangeState(eGameState.GAME);
		
		UIManager.Instance.HideBlocker();
	}
	#endregion

	#region Async Server Callbacks
	/// <summary>
	/// Acts only while the game mode is PvE event, closing the connecting panel after a save.
	/// </summary>
	protected virtual void OnUpdateUserSaveDataSucccess(string userName, string tag)
	{
		if (GameManager.Instance.CurrentMode != eGameMode.PVE_EVENT)
			return;
		
		if (PanelConnecting.OnHideConnectEvent != null)
		{
			PanelConnecting.OnHideConnectEvent();
		}
	}
	
	/// <summary>
	/// Closes the connecting panel after a failed save in every mode.
	/// </summary>
	protected void OnUpdateUserSaveDataFailure(string msg, string tag)
	{
		PanelConnecting.OnHideConnectEvent();
	}
	#endregion

	#region Pve Co-Op events callback (require coop logic part 2)

	/// <summary>
	/// Starts the leaderboard request for the current alliance event; the results arrive through
	/// the score handlers subscribed in InitializePanel.
	/// </summary>
	private void GetCoopEventLoeaderboards()
	{
		GameManager.Instance.EventManager.GetLeaderboards(GameManager.Instance.CurrentAllianceEvent, null, null, string.Empty);
	}


	/// <summary>
	/// Acts only during a node-select fetch, for the leaderboard whose description matches the
	/// event's ranked tag. While time remains it starts a follow-up request; when that returns
	/// true, the fetch flag and connecting panel are left for a later callback to finish. Otherwise
	/// it clears the flag, refreshes the node views and closes the connecting panel.
	/// </summary>
	protected virtual void OnCoopEventGameScoresSuccess(RG_GameScores gameScores, string tag)
	{
		RG_LeaderboardConfig leaderboard = GameManager.Instance.CurrentAllianceEvent != null ? GameManager.Instance.CurrentAllianceEvent.GetLeaderboard(gameScores.id) : null;

		// Check If it is CoOp Event
		if(GameManager.Instance.CurrentAllianceEvent != null && leaderboard != null && GameManager.Instance.CurrentAllianceEvent.ranked_lb_tag == leaderboard.description && PanelMenuNodeSelect.FetchingInProgress)
		{
			bool bEventSetRefresh = false;
			if (GameManager.Instance.CurrentAllianceEvent.league.timeRemaining > 0)
			{
				if (GameManager.Instance.CurrentAllianceEvent.IsCoopBased)
				{
					bEventSetRefresh = GameManager.Instance.CurrentAllianceEvent.coopTargets.RefreshCommonData(false);
				}
				else if (GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
				{
					bEventSetRefresh = GameManager.Instance.CurrentAllianceEvent.FightProgressionData.GetClanInfo();
				}
			}

			if (!bEventSetRefresh)
			{
				PanelMenuNodeSelect.FetchingInProgress = false;
				
				if (GameManager.Instance.CurrentAllianceEvent.IsCoopBased && PanelMenuNodeSelect.OnRefreshCoopNodesEvent != null)
				{
					PanelMenuNodeSelect.OnRefreshCoopNodesEvent();
				}
				if (GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet && PanelMenuNodeSelect.OnRefreshEventSetNodesEvent != null)
				{
					PanelMenuNodeSelect.OnRefreshEventSetNodesEvent();
				}
				
				if (PanelConnecting.OnHideConnectEvent != null)
				{
					PanelConnecting.OnHideConnectEvent();
				}

			}
		}
	}
	
	/// <summary>
	/// Same follow-up logic as the success handler, but on completion it only clears the fetch flag
	/// and closes the connecting panel, with no node refresh.
	/// </summary>
	protected virtual void OnCoopEventGameScoresFailure(int errorCode, string errorMsg, string tag)
	{
		Debug.LogError("OnCoopEventGameScoresFailure PanelMenuNodeSelect.FetchingInProgress = " + PanelMenuNodeSelect.FetchingInProgress);

		if (PanelMenuNodeSelect.FetchingInProgress)
		{
			bool bEventSetRefresh = false;

			if (GameManager.Instance.CurrentAllianceEvent.league.timeRemaining > 0)
			{
				if (GameManager.Instance.CurrentAllianceEvent.IsCoopBased)
				{
					bEventSetRefresh = GameManager.Instance.CurrentAllianceEvent.coopTargets.RefreshCommonData(false);
				}
				else if (GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
				{
					bEventSetRefresh = GameManager.Instance.CurrentAllianceEvent.FightProgressionData.GetClanInfo();
				}
			}
			
			if (!bEventSetRefresh)
			{
				PanelMenuNodeSelect.FetchingInProgress = false;
				
				if (PanelConnecting.OnHideConnectEvent != null)
				{
					PanelConnecting.OnHideConnectEvent();
				}
			}
		}
	}

	/// <summary>
	/// Ends a node-select fetch after the clan info arrives: it clears the flag, refreshes co-op or
	/// event-set nodes (only the first matching kind), and closes the connecting panel.
	/// </summary>
	void OnClanInfoSuccessEvent(RG_Clan clan, string tag)
	{
		Debug.LogError("OnClanInfoSuccessEvent PanelMenuNodeSelect.FetchingInProgress = " + PanelMenuNodeSelect.FetchingInProgress);
		if (PanelMenuNodeSelect.FetchingInProgress)

		{
			{
				PanelMenuNodeSelect.FetchingInProgress = false;
				
				if (GameManager.Instance.CurrentAllianceEvent.IsCoopBased && PanelMenuNodeSelect.OnRefreshCoopNodesEvent != null)
				{
					PanelMenuNodeSelect.OnRefreshCoopNodesEvent();
				}
				else if (GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet && PanelMenuNodeSelect.OnRefreshEventSetNodesEvent != null)
				{
					PanelMenuNodeSelect.OnRefreshEventSetNodesEvent();
				}
				
				if (PanelConnecting.OnHideConnectEvent != null)
				{
					PanelConnecting.OnHideConnectEvent();
				}
			}
		}
	}
	
	/// <summary>
	/// A failed clan request ends the fetch without refreshing nodes.
	/// </summary>
	void OnClanInfoFailureEvent(int errorCode, string errorMsg, string tag)
	{
		Debug.LogError("OnClanInfoFailureEvent PanelMenuNodeSelect.FetchingInProgress = " + PanelMenuNodeSelect.FetchingInProgress);
		if (PanelMenuNodeSelect.FetchingInProgress)
		{
			PanelMenuNodeSelect.FetchingInProgress = false;
			
			if (PanelConnecting.OnHideConnectEvent != null)
			{
				PanelConnecting.OnHideConnectEvent();
			}
		}
	}




	#endregion

}
