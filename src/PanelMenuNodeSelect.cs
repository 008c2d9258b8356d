using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;

using BriviTec;

public class PanelMenuNodeSelect : PanelBase
{
	/// <summary>
	/// Static events let other panels and node views reach the live panel without holding a
	/// reference; InitializePanel adds this instance's handlers and DestroyPanel removes them, so a
	/// destroyed panel stops receiving them.
	/// </summary>
	public static System.Action <int> 			OnSelectNodeEvent;
	public static System.Action <int> 			OnSelectTeamEvent;
	public static System.Action					OnQuitEpisodeEvent;
	public static System.Action <System.Action>	OnProgressNodeEvent;
	public static System.Action					OnProgressRivalEvent;
	public static System.Action					OnRefreshCoopNodesEvent;
	public static System.Action <List<RG_GameScore>> OnDisplayPlayerListEvent;
	public static System.Action OnBattleGroupPreviewEvent;
	public static System.Action OnTansitionToPrefightForAllianceEventSetEvent;
	public static System.Action OnRefreshEventSetNodesEvent;
	
	/// <summary>
	/// Localization key templates for extended-story titles, filled with story, season and episode
	/// indices by LoadInfo; for example story 2, season 0 gives k_STORY_SEASON_EX_SEASON_2_0.
	/// </summary>
	const string KEY_SEASON_TITLE = @"k_STORY_SEASON_EX_SEASON_{0}_{1}";
	const string KEY_EPISODE_TITLE = @"k_STORY_SEASON_EX_EPISODE_{0}_{1}_{2}";
	/// <summary>
	/// Signature of the caller's continuation: it receives the chosen node index and fight index,
	/// or -1 and -1 when the player asks to edit the team.
	/// </summary>
	public delegate void NodeCallback(int node, int fight);

	/// <summary>
	/// Stored by EnableNodeSelect and set to null right after it is invoked, so one
	/// EnableNodeSelect call leads to at most one callback no matter how many selections follow.
	/// </summary>
	private NodeCallback _callback;

	// Layout Objects
	public	GameObject				tweenTop;
	public	GameObject				objTop;
	public	GameObject				objStory;
	public	UILabel					labelStorySeason;
	public	UILabel					labelStoryEpisode;
	public	GameObject				objEvent;
	public	UILabel					labelEvent;
	public	UILabel					labelEventTimer;
	public	GameObject				objRival;
	public	UILabel					labelRivalName;
	public	UILabel					labelRivalAlliance;
	public	UILabel					labelRivalLevel;
	public	GameObject				tweenBottom;
	public	GameObject				objNodes;
	public	GameObject				objScroll;
	public	UIPanel					panelNodeScroll;
	public	UIWidget				widgetScrollBkg;
	public	UIWidget				widgetDrag;
	public	UIPanel					panelTeam;

	public	GameObject				objTeam;
	public	UIGrid					gridTeam;
	public	UISprite				spriteTeamBkg;
	public	UISprite				spriteTeam;
	public 	GameObject              buttonQuit;
	public	GameObject				buttonTeam;
	public	GameObject				buttonZoom;
	public	UILabel					labelZoom;
	public 	GameObject              buttonCheat;

	public	GameObject				objCornerLeft;
	public	PanelMenuNodeSelectBeltObject	beltBonus;
	public	PanelMenuNodeSelectRivalObject	rivalObject;
	public	PanelMenuNodeSelectChatObject	chatObject;

	public	GameObject				objCornerRight;
	public	PanelMenuNodeSelectShardObject	shardObject;
	public	PanelMenuNodeSelectBoxObject	boxObject;

	public	ParticleSpawnner		vfxNodeLineTrail;
	public	ParticleSpawnner		vfxEnergy;

	// Node Delay
	WaitForSeconds WaitForSeconds_One = new WaitForSeconds(1.0f);

	// Node Data
	eGameMode					mode;
	EpisodeData					episodeData;
	eDifficulty					episodeDifficulty;
	int							seasonIndex;
	int							episodeIndex;
	int							nodeIndex;
	int							fightIndex;
	int							nodeCount;
	/// <summary>
	/// Node chosen during an alliance event set while the fight lock is pending;
	/// OnTansitionToPrefightForAllianceEventSet reads it when that event is raised.
	/// </summary>
	int							allianceEventSetNodeIndex;
	/// <summary>
	/// True when the panel is shown right after a node was played; LoadNodes then marks the current
	/// node active and holds its successors locked, so DelayedProgressNode can reveal them with an
	/// animation.
	/// </summary>
	bool						nodeProgress;
	/// <summary>
	/// Copied from the episode's branch flag; it selects authored 2D positions, free scrolling and
	/// zoom instead of a horizontal strip.
	/// </summary>
	bool						nodeBranching;
	/// <summary>
	/// Static, so the chosen zoom level survives between episodes and panel instances.
	/// </summary>
	static eNodeZoom			nodeBranchZoom = eNodeZoom.ZOOM_MEDIUM;
	/// <summary>
	/// Set while a selection or progress animation runs; DelayedSelectNode refuses to start another
	/// while it is true, and PrepareDisablePanel clears it along with the blocker.
	/// </summary>
	bool						nodeTransitionActive;
	/// <summary>
	/// True while the team is still editable; nodes are then shown locked and requirement
	/// highlights are marked not eligible, so taps only explain requirements.
	/// </summary>
	bool						previewActive;
	/// <summary>
	/// Branch map extents in node-local units: x and z are minus and plus half the largest node x,
	/// while y and w are the lowest and highest node y, both ranges including 0.
	/// </summary>
	Vector4						nodeBranchBounds;

	/// <summary>
	/// Zoom steps for branch maps; MAX is only a wrap marker used by OnButton_Zoom.
	/// </summary>
	enum eNodeZoom : int
	{
		ZOOM_SMALL = 0,
		ZOOM_MEDIUM,
		ZOOM_LARGE,
		MAX
	}

	/// <summary>
	/// Node views created up front; GetNodeObject adds more when an episode has more nodes.
	/// </summary>
	const int					INIT_NODES = 20;
	/// <summary>
	/// Extra vertical room added to the branch scroll background height, reduced by 48 on
	/// ResolutionX layouts.
	/// </summary>
	const float					BRANCH_BUFFER = 1024.0f;
	/// <summary>
	/// Vertical shift applied to the branch background centre and to the y target in
	/// DelayedCenterNode.
	/// </summary>
	const float					BRANCH_OFFSET = 64.0f;
	/// <summary>
	/// Seconds between flips of the requirement and ability pulse in DelayedUpdateToggleNodes.
	/// </summary>
	const float					TIME_CYCLE = 2.5f;
	const float					TIME_TRANSITION = 0.25f;
	const float					TIME_REWARD = 0.5f;
	const float					TIME_UNLOCK = 0.25f;
	const float					TIME_PROGRESS = 0.25f;
	const float					TIME_CENTER = 0.5f;

	// Node UI
	float						nodeScaleInit = 1.0f;
	/// <summary>
	/// Mode or zoom scale, multiplied with nodeScaleInit to give the node container's local scale.
	/// </summary>
	float						nodeScale = 1.0f;
	float						nodeBranchBuffer = BRANCH_BUFFER;
	float						nodeBranchOffset = BRANCH_OFFSET;
	/// <summary>
	/// Resting local position of the node container captured at init; SetNodeScrolling adds
	/// nodeOffset to it.
	/// </summary>
	Vector3						nodePos;
	Vector3						nodeOffset;
	/// <summary>
	/// Pool of node views indexed like the episode's node list; loops over it skip views whose
	/// Index is below zero.
	/// </summary>
	List<PanelMenuNodeSelectObject>	nodeObjects;

	// Team Data
	List<PanelMenuNodeSelectTeamObject> teamObjects;
	/// <summary>
	/// Distinct players seen on co-op nodes, filled by DelayedRefreshCoopNodes and cleared by
	/// RefreshNodes; OnDisplayPlayerList merges it into the global contribution list.
	/// </summary>
	List<PlayerContribution> coopPlayerList;

	// Frequency Event Data
	private bool bIsValidEvent = true;
	/// <summary>
	/// Static flag shared by all fetch coroutines. It is set when a leaderboard or clan request
	/// goes out, and cleared when a node redraw finishes or the panel is enabled or disabled. While
	/// it is true, non-forced score refreshes skip their request.
	/// </summary>
	static bool m_bFetchingInProgress = false;

	private string m_acquireLockTag = string.Empty;
	private static PanelMenuNodeSelect _instance;

	/// <summary>
	/// Set in InitializePanel and cleared in DestroyPanel, so it is null while no panel exists.
	/// </summary>
	public static PanelMenuNodeSelect Instance
	{
		get{ return _instance; }
	}
	
	public static bool FetchingInProgress
	{
		get{ return m_bFetchingInProgress; }
		set{ m_bFetchingInProgress = value; }
	}
	
	#region Overrides
	/// <summary>
	/// Runs once per panel: caches the instance, builds the pooled node and team views, sizes the
	/// drag area and team strip to the screen width and subscribes all handlers.
	/// </summary>
	public override void InitializePanel()
	{
		_instance = this;

		float wide = UIManager.RelativeSize.x;
		float tall = 672;

		// Populate Nodes
		InitializeNodes();
		InitializeTeam();

		shardObject.InitShards();
		boxObject.InitBox();
		rivalObject.InitRival();
		vfxNodeLineTrail.InitParticle();

		// Set element sizes
		widgetDrag.width 			= (int)wide;
		// The team strip sprite is 128 wider than the screen so its edges stay off-screen.
		spriteTeam.width			= (int)wide + 128;

		// Init Node Variables
		nodeScaleInit 				= nodeScale = 1.0f;
		nodeBranchBuffer			= BRANCH_BUFFER;
		nodeBranchOffset			= BRANCH_OFFSET;
		nodePos 					= objNodes.transform.localPosition;
		nodeOffset					= Vector3.zero;
		m_acquireLockTag = string.Empty;
		
		// Set Resolution Variance
		if (UIManager.ResolutionX)
		{
			Vector3 pos = panelTeam.cachedTransform.localPosition;
			pos.y += 48.0f;
			panelTeam.cachedTransform.localPosition = pos;
			
			pos = objScroll.transform.localPosition;
			pos.y += 24.0f;
			objScroll.transform.localPosition = pos;

			pos = objCornerLeft.transform.localPosition;
			pos.x += 88.0f;
			objCornerLeft.transform.localPosition = pos;

			pos = objCornerRight.transform.localPosition;
			pos.x -= 88.0f;
			objCornerRight.transform.localPosition = pos;

			pos = buttonZoom.transform.localPosition;
			pos.x += 88.0f;
			buttonZoom.transform.localPosition = pos;
			
			// Nodes then start at 0.9 scale, and the branch buffer, branch offset and clip height
			// each lose 48.
			nodeScaleInit = 0.9f;
			nodeBranchBuffer -= 48.0f;
			nodeBranchOffset -= 48.0f;
			tall -= 48.0f;
		}
		
		// Set after the resolution branch so the reduced height applies; for example, a width of
		// 1280 gives a 1280×672 clip, or 1280×624 on ResolutionX.
		panelNodeScroll.SetRect(0f, 0f, wide, tall);

		// Subscribe Events
		OnSelectNodeEvent += OnSelectNode;
		OnSelectTeamEvent += OnSelectTeam;
		OnQuitEpisodeEvent += OnQuitEpisode;
		OnProgressNodeEvent += OnProgressNode;
		OnProgressRivalEvent += OnProgressRival;
		OnRefreshCoopNodesEvent += OnRefreshCoopNodes;
		OnDisplayPlayerListEvent += OnDisplayPlayerList;
		OnBattleGroupPreviewEvent += OnBattleGroupPreview;
		OnTansitionToPrefightForAllianceEventSetEvent += OnTansitionToPrefightForAllianceEventSet;

		BriviTecMultiplayer.OnChatChannelsRefreshedEvent += OnChatChannelsRefreshedEvent;
		BriviTecMultiplayer.OnJoinChatServerSuccessEvent += OnJoinChatServerSuccessEvent;
		
		PanelMenuNodeSelectChat.OnChatUnreadEvent += OnChatUnread;
		OnRefreshEventSetNodesEvent += OnRefreshEventSetNodes;
		
		// Created after the subscriptions and cleared on each RefreshNodes.
		coopPlayerList = new List<PlayerContribution>();
	}
	
	/// <summary>
	/// Clears the static instance and removes every handler added in InitializePanel, so static
	/// events no longer reach this destroyed panel.
	/// </summary>
	public override void DestroyPanel()
	{
		_instance = null;

		// Unsubscribe Events
		OnSelectNodeEvent -= OnSelectNode;
		OnSelectTeamEvent -= OnSelectTeam;
		OnQuitEpisodeEvent -= OnQuitEpisode;
		OnProgressNodeEvent -= OnProgressNode;
		OnProgressRivalEvent -= OnProgressRival;
		OnRefreshCoopNodesEvent -= OnRefreshCoopNodes;
		OnDisplayPlayerListEvent -= OnDisplayPlayerList;
		
		BriviTecMultiplayer.OnJoinChatServerSuccessEvent -= OnJoinChatServerSuccessEvent;		
		PanelMenuNodeSelectChat.OnChatUnreadEvent -= OnChatUnread;
		BriviTecMultiplayer.OnChatChannelsRefreshedEvent -= OnChatChannelsRefreshedEvent;
		OnRefreshEventSetNodesEvent -= OnRefreshEventSetNodes;
		OnBattleGroupPreviewEvent -= OnBattleGroupPreview;
		OnTansitionToPrefightForAllianceEventSetEvent -= OnTansitionToPrefightForAllianceEventSet;	

	}

	/// <summary>
	/// Slides the top and bottom groups to rest, either instantly or over delayOn, and drops any
	/// stale fetch flag so the first refresh can run.
	/// </summary>
	public override void PrepareEnablePanel(bool instant)
	{		
		TweenPosition.Begin(tweenTop, instant ? 0.0f : delayOn, Vector3.zero).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(tweenBottom, instant ? 0.0f : delayOn, Vector3.zero).method = UITweener.Method.EaseInOut;
		FetchingInProgress =  false;
	}

	/// <summary>
	/// Stops score polling and, if a selection was mid-flight, releases the transition lock and the
	/// blocker it raised so neither stays on after the panel leaves; the groups then slide 2048
	/// units off the top and bottom.
	/// </summary>
	public override void PrepareDisablePanel(bool instant)
	{	
		StopCoroutine("DelayedRefreshScores");
		FetchingInProgress =  false;
	
		if (nodeTransitionActive)
		{
			nodeTransitionActive = false;
			UIManager.Instance.HideBlocker();
		}

		TweenPosition.Begin(tweenTop, instant ? 0.0f : delayOff, new Vector3(0f, 2048f)).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(tweenBottom, instant ? 0.0f : delayOff, new Vector3(0f, -2048f)).method = UITweener.Method.EaseInOut;

	}

	/// <summary>
	/// Chat is enabled only after the enable tween completes, and only when IsChatConnected holds.
	/// </summary>
	public override void CompleteEnablePanel()
	{
		RefreshChat();
	}

	#endregion


	#region Panel Methods

	// Master method to call to init Node Select panel
	// This panel handles all game modes/difficulties
	public void EnableNodeSelect(eGameMode m, EpisodeData data, int seasonIdx, int epIndex, eDifficulty diff, int nIndex, bool progress, NodeCallback callback)
	{
		mode = m;
		episodeData = data;
		seasonIndex = seasonIdx;
		episodeIndex = epIndex;
		episodeDifficulty = diff;
		nodeIndex = nIndex;
		nodeProgress = progress;
		GameManager.Instance.CurrentEpisode = data;

		// Init Shards
		EpisodeNode node = episodeData.GetDifficulty((int)episodeDifficulty).Nodes[nodeIndex];
		eNodeType type = node.m_nodeType;
		shardObject.SetShards(mode, episodeDifficulty, progress, EpisodeNode.GetNodeFight(type));

		// Init Box Rewards
		boxObject.SetRewardBoxes(0);

		// Init Belt Bonus
		beltBonus.InitBelt(mode);

		// Init Rival
		if (mode == eGameMode.STORY_MODE && seasonIdx > 0 && !PanelMenuStory.SeasonProgress && 
			(epIndex > 0 || nIndex + (progress ? 1 : 0) > 0))
		{

			// The rival shows only in story mode from the second season on, outside season
			// progress, and once the player is past the very first node: with epIndex 0 and nIndex
			// 0 it appears only when progress is true (0 + 1 > 0).
			StoryModeProgressionData pdata = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);
			rivalObject.EnableRival(pdata.CurrentRivalCharacter, pdata.CurrentRivalRarity, false);

		}
		else
		{
			rivalObject.DisableRival();
		}

		// Init Labels
		LoadInfo(data, seasonIdx, epIndex);

		// Load Nodes
		LoadNodes(true);

		// Load Team
		LoadTeam();

		// Save Callback
		_callback = callback;
		
		// Online only: the two event branches below decide whether node data can be shown now or
		// must wait for a clan join or a leaderboard fetch.
		if (GameManager.IsNetworkConnected())
		{
			if ( GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && 
				    GameManager.Instance.CurrentAllianceEvent.IsCoopEventInEvents && GameManager.Instance.CurrentAllianceEvent.league.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
			{
				// Without a clan, a group-based league first needs its group list; when the list
				// is present, the event manager tries to auto-join. DelayedJoinClan then polls
				// from the current time for about 30 seconds.
				if (!BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
				{
					FetchingInProgress = true;
					PanelConnecting.OnDisplayConnectEvent( I2.Loc.ScriptLocalization.Get("k_CONNECT_STATS") );

					if (!BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan )
					{
						if (GameManager.Instance.CurrentAllianceEvent.league.bIsGroupingBased && GameManager.Instance.CurrentAllianceEvent.league.bIsUserGroupingBased)
						{
							if (GameManager.Instance.CurrentAllianceEvent.league.groupInfo == null || GameManager.Instance.CurrentAllianceEvent.league.groupInfo.Count == 0)
							{
								BriviTecMultiplayer.Instance.GetLeagueGroup(GameManager.Instance.CurrentAllianceEvent.league,
								                                            GameManager.Instance.CurrentAllianceEvent.league.id);
							}
							else
							{
								GameManager.Instance.EventManager.TryAutoJoiningClan(GameManager.Instance.CurrentAllianceEvent);
							}
						}
					}
					
					StopCoroutine("DelayedJoinClan");
					StartCoroutine("DelayedJoinClan", GameManager.TimeInSeconds);
				}
				else if (GameManager.Instance.CurrentAllianceEvent.FightProgressionData != null && 
				         !GameManager.Instance.CurrentAllianceEvent.FightProgressionData.IsLoaded)
				{
					// The clan is joined but fight progress is not loaded: a forced score refresh
					// fetches it on every cycle, and DelayedJoinClan waits for the load before
					// drawing nodes.
					FetchingInProgress = false;
					StopCoroutine("DelayedRefreshScores");
					StartCoroutine("DelayedRefreshScores", true);
					StopCoroutine("DelayedJoinClan");					
					StartCoroutine("DelayedJoinClan", GameManager.TimeInSeconds);
				}
				else
				{
					// Everything is already loaded, so nodes refresh right away and regular
					// non-forced score polling starts.
					UIManager.Instance.UpdateChatStatus();
					RefreshNodes(true);
				}
			}
			else if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentMode == eGameMode.ALLIANCE_EVENT && 
				         GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
			{
				// Event sets set the fetch flag only long enough to raise the connecting display,
				// then start forced event-set polling and an immediate node redraw.
				FetchingInProgress = true;
				PanelConnecting.OnDisplayConnectEvent( I2.Loc.ScriptLocalization.Get("k_CONNECT_STATS") );
				FetchingInProgress = false;
				StopCoroutine("DelayedRefreshAllianceEventSetScores");
				StartCoroutine("DelayedRefreshAllianceEventSetScores", true);
				OnRefreshEventSetNodes();
			}
		}
	}
	/// <summary>
	/// Refreshes co-op or event-set overlays only when the current event is running, selected, uses
	/// this exact episode and is co-op or an event set; in every other case chat is just hidden.
	/// </summary>
	private void RefreshNodes(bool bRefreshScores = true)
	{
		if (mode == eGameMode.PVE_EVENT || mode == eGameMode.ALLIANCE_EVENT)
		{
			if (GameManager.Instance.CurrentAllianceEvent != null && 
			    GameManager.Instance.CurrentAllianceEvent.Status == BriviTecMultiplayer.RG_LeagueStatus.Started && 
			    GameManager.Instance.CurrentAllianceEvent.IsSelected &&
			    GameManager.Instance.CurrentEpisode == GameManager.Instance.CurrentAllianceEvent.m_episodeData &&
			    ( GameManager.Instance.CurrentAllianceEvent.IsCoopBased || GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet ))
			{
				// The player list is rebuilt from scratch by the next DelayedRefreshCoopNodes
				// pass.
				coopPlayerList.Clear();
				if (IsChatConnected)
				{
					chatObject.EnableChat();
				}
				else
				{
					chatObject.DisableChat();
				}
				OnRefreshCoopNodes();
				if (bRefreshScores)
				{
					StopCoroutine("DelayedRefreshScores");
					StartCoroutine("DelayedRefreshScores", false);
				}
			}
			else
				chatObject.DisableChat();
		}
		else
			chatObject.DisableChat();

	}
	

	/// <summary>
	/// Fills the top banner for the current mode and chooses which of the story, event and rival
	/// groups is visible; only alliance events move the banner, 116 units down.
	/// </summary>
	private void LoadInfo(EpisodeData data, int seasonIndex, int episodeIndex)
	{
		Vector3 topPos = Vector3.zero;

		switch (mode)
		{
			case eGameMode.STORY_MODE:

				int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;
				// A negative story index uses numbered labels. The episode total comes from the
				// season data when the previous episode index is past the current one; otherwise
				// it comes from CurrentSeasonLength, falling back to the season data when that
				// length is 0. For example, episodeIndex 2 in a 6-episode season passes 3 and 6 to
				// k_EPISODE_NUM.
				if(storyIndex < 0)
				{
					labelStorySeason.text = string.Format(ScriptLocalization.Get("k_SEASON_NUM"), seasonIndex + 1);
					int ep = episodeIndex + 1;
					int count = 0;
					StoryModeProgressionData pdata = GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex);
					if(pdata.PrevEpisodeIndex > pdata.CurrentEpisodeIndex)
					{
						count = pdata.SeasonData[seasonIndex].Episodes.Count;
						labelStoryEpisode.text = string.Format(ScriptLocalization.Get("k_EPISODE_NUM"), ep, count);
					}
					else
					{
						count = (pdata.CurrentSeasonLength == 0) ? pdata.SeasonData[seasonIndex].Episodes.Count : pdata.CurrentSeasonLength;
						labelStoryEpisode.text = string.Format(ScriptLocalization.Get("k_EPISODE_NUM"), ep, count);
					}

				}
				else
				{
					// Other stories use per-story localized titles prefixed with the one-based
					// number; for example, season index 0 gives "1: " followed by the text for the
					// season key built from the template.
					labelStorySeason.text = string.Format("{0}: {1}", seasonIndex + 1, ScriptLocalization.Get (string.Format (KEY_SEASON_TITLE, storyIndex, seasonIndex)));
					labelStoryEpisode.text = string.Format("{0}: {1}", episodeIndex + 1, ScriptLocalization.Get (string.Format (KEY_EPISODE_TITLE, storyIndex, seasonIndex, episodeIndex)));
				}

				objStory.SetActive(true);
				objEvent.SetActive(false);
				objRival.SetActive(false);

				break;

			case eGameMode.PVE_EVENT:

				// The timer coroutine restarts only when an event exists; without one the label
				// text stays empty.
				labelEvent.text = (GameManager.Instance.CurrentEvent != null) ? GameManager.Instance.CurrentEvent.league.name : string.Empty;
				if (GameManager.Instance.CurrentEvent != null)
				{
					StopCoroutine("DelayedUpdateEventTimer");
					StartCoroutine("DelayedUpdateEventTimer");
				}
				objStory.SetActive(false);
				objEvent.SetActive(true);
				objRival.SetActive(false);

				break;

			case eGameMode.ALLIANCE_EVENT:

				labelEvent.text = (GameManager.Instance.CurrentAllianceEvent != null) ? GameManager.Instance.CurrentAllianceEvent.league.name : string.Empty;
				if (GameManager.Instance.CurrentAllianceEvent != null)
				{
					StopCoroutine("DelayedUpdateAllianceEventTimer");
					StartCoroutine("DelayedUpdateAllianceEventTimer");
				}
				objStory.SetActive(false);
				objEvent.SetActive(true);
				objRival.SetActive(false);

				topPos.y = -116.0f;

				break;

			case eGameMode.PVP_RIVAL:

				PvPOpponentUserData opponent = GameManager.Instance.ProgressionData.PvPRivalData.OpponentData;
				// Guest opponents get the localized placeholder name instead of their user name; a
				// missing opponent shows an empty name and level 0.
				string name = (opponent != null && opponent.User != null) ? AsyncGameManager.GetInstance.GetUserName(opponent.User) : string.Empty;
				if ( opponent != null && opponent.User != null && opponent.User.bIsGuest)
					name = I2.Loc.ScriptLocalization.Get ("k_NO_FB_NAME");
				labelRivalName.text = name;
				labelRivalAlliance.text = string.Empty;
				labelRivalLevel.text = string.Format(ScriptLocalization.Get("k_LEVEL_LABEL"), (opponent != null) ? opponent.XpLevel : 0);

				// Readjust Layout based on Data
				if (string.IsNullOrEmpty(labelRivalAlliance.text))
				{
					labelRivalName.cachedTransform.localPosition = new Vector3(0.0f, 24.0f);
					labelRivalLevel.cachedTransform.localPosition = new Vector3(0.0f, -24.0f);
				}
				else
				{
					labelRivalName.cachedTransform.localPosition = new Vector3(0.0f, 36.0f);
					labelRivalLevel.cachedTransform.localPosition = new Vector3(0.0f, -44.0f);
				}

				objStory.SetActive(false);
				objEvent.SetActive(false);
				objRival.SetActive(true);

				break;

			default:

				objStory.SetActive(false);
				objEvent.SetActive(false);
				objRival.SetActive(false);

				break;
		}

		objTop.transform.localPosition = topPos;
	}
	
	/// <summary>
	/// Refreshes the event countdown once a second; the do-while draws at least once, and the loop
	/// ends after it shows 00:00 when time runs out.
	/// </summary>
	private IEnumerator DelayedUpdateEventTimer()
	{
		double timeRemaining = 0d;

		do
		{
			timeRemaining = GameManager.Instance.CurrentEvent.league.timeRemaining;
			labelEventTimer.text = timeRemaining > 0 ? BriviTecMultiplayer.FormattedTime((long)timeRemaining) : "00:00";
			
			yield return WaitForSeconds_One;
		}
		while (timeRemaining > 0);
	}

	/// <summary>
	/// Works like DelayedUpdateEventTimer, but counts down the active event set when the alliance
	/// event has one, and advances that set on each tick.
	/// </summary>
	private IEnumerator DelayedUpdateAllianceEventTimer()
	{
		double timeRemaining = 0d;
		EventData eventData = GameManager.Instance.CurrentAllianceEvent;

		do
		{
			timeRemaining = eventData.IsAllianceEventSet ? eventData.AllianceModeData.ActiveEventSet.TimeRemaining : eventData.league.timeRemaining;
			labelEventTimer.text = timeRemaining > 0 ? BriviTecMultiplayer.FormattedTime((long)timeRemaining) : "00:00";
			
			if (eventData.IsAllianceEventSet)
			{
				eventData.AllianceModeData.UpdateActiveEventSet();
			}
			yield return WaitForSeconds_One;
		}
		while (timeRemaining > 0);
	}

	#endregion

	#region Node Methods

	/// <summary>
	/// Loads the node prefab and the three child prefabs each node needs, then creates INIT_NODES
	/// pooled nodes named with two-digit indices (00_Node to 19_Node) so they sort in order. A
	/// missing node prefab logs an error and leaves the pool uncreated.
	/// </summary>
	private void InitializeNodes()
	{
		// Load prefab
		GameObject pfNode = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuNodeSelectObject");
		if (pfNode == null)
		{
			Debug.LogError("No PanelMenuNodeSelectObject!");
			return;
		}
		GameObject pfCha = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		GameObject pfSqu = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject");
		GameObject pfLine = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuNodeSelectLineObject");

		// Loop through Nodes and init
		nodeObjects = new List<PanelMenuNodeSelectObject>();
		for (int i = 0; i < INIT_NODES; i++)
		{
			GameObject obj = NGUITools.AddChild(objNodes.gameObject, pfNode);
			obj.name = i.ToString("00") + "_Node";
			PanelMenuNodeSelectObject nodeObj = obj.GetComponent<PanelMenuNodeSelectObject>();

			nodeObj.InitNode(pfCha, pfSqu, pfLine);
			nodeObjects.Add(nodeObj);
		}

	}

	/// <summary>
	/// Binds every episode node to a pooled view and sets each view's status from saved progress.
	/// It then fixes lines, highlights, scale and scroll, and centres on the furthest reached node.
	/// With init true it also builds each node's fight data first.
	/// </summary>
	private void LoadNodes(bool init)
	{
		int i;

		int index = 0;
		int count;
		// The difficulty enum value doubles as the index into the episode's difficulty list.
		int energy = (int)episodeDifficulty;
		// Clamped to at least 1 before being passed to every node.
		int max = Mathf.Max(1, episodeData.GetDifficulty(energy).m_traversalCost_Override);
		int nextNode = 0;
		float width = 0.0f;
		Vector3 pos = Vector3.zero;
		// Load Node Data
		List<EpisodeNode> nData = episodeData.GetDifficulty(energy).Nodes;
		PanelMenuNodeSelectObject node = null;
		eStatus status = eStatus.MAX;
		// A team that is still editable means preview mode, in which all nodes show locked.
		previewActive = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).TeamEditable;
		nodeBranching = episodeData.m_IsBranchNode;

		if (nData == null)
		{
			Debug.LogError("No EpisodeNode data!");
			return;
		}
		count = nData.Count;

		// Create Nodes
		for (i = 0; i < count; i++)
		{
			// Initialize ability/character data
			if (init)
			{
				nData[i].SetFights(i);
			}

			// Get position from branch node
			if (nodeBranching)
			{
				pos = (Vector3)nData[i].m_positions;
			}

			// Get Node Object based on index
			node = GetNodeObject(index);
			// Branch maps place each node at its authored position. Linear maps pass the previous
			// node's position and width, which are updated at the bottom of the loop, so
			// EnableNode lays the nodes out one after another.
			node.EnableNode(i, count, max, pos, width, nData[i]);

			// Set Line Status
			if (nodeProgress)
			{
				// Returning from a played node: that node becomes ACTIVE, its successors are held
				// LOCKED so DelayedProgressNode can reveal their real status with an animation,
				// and completed nodes elsewhere show INACTIVE.
				if (i == nodeIndex)
				{
					node.UpdateNode(eStatus.ACTIVE, false);
					nextNode = i;
				}
				else if (GetNodeNext(nodeIndex, i, nData))
				{
					node.UpdateNode(eStatus.LOCKED, false);
				}
				else
				{
					status = GetNodeStatus(i);
					node.UpdateNode((status == eStatus.COMPLETED) ? eStatus.INACTIVE : status, false);
				}
			}
			else
			{
				status = GetNodeStatus(i);
				// Otherwise a completed node shows INACTIVE only once the path has moved beyond
				// it, as decided by GetNodeInactive.
				if(previewActive)
					node.UpdateNode(eStatus.LOCKED, false);
				else
					node.UpdateNode((status == eStatus.COMPLETED && GetNodeInactive(nodeIndex, i, nData) ) ? eStatus.INACTIVE : status, false);

				// nextNode ends on the last node in list order that is completed, active or
				// unlocked; for the statuses completed, completed, active, locked it is 2.
				if (status == eStatus.COMPLETED || status == eStatus.ACTIVE || status == eStatus.UNLOCKED)
					nextNode = i;
			}

			if (!nodeBranching)
			{
				pos = node.transform.localPosition;
				width = node.Width;
			}
			
			index++;
		}

		// Disable any unused nodes
		for (i = index; i < nodeObjects.Count; i++)
		{
			nodeObjects[i].DisableNode();
		}
		
		UpdateGiantNodes(nData);
		
		// Complete Line Previous
		SetNodeCompletePrevious();

		// Highlight toggle nodes
		if (!nodeProgress)
		{
			// Outside progress, the locked requirement and ability nodes pulse; during progress,
			// requirements are only validated, because DelayedProgressNode starts the pulse itself
			// once the reveal is done.
			UpdateToggleNodes(nData);
		}
		// Or validate requirement nodes
		else
		{
			ValidateRequirementNodes(nData);
		}

		// Node-level dynamic abilities are applied once per node; see HandleDynamicNodeAbility.
		HandleDynamicNodeAbility(nData);
		// Save data
		nodeCount = index;
		// The furthest reached node becomes the game's current episode node.
		GameManager.Instance.CurrentEpisodeNode = episodeData.GetDifficulty(energy).Nodes[nextNode];

		// Update Node Scaling
		switch (mode)
		{
			// Alliance events shrink nodes to 0.85 and shift them down 48, or 64 on ResolutionX;
			// other modes use full scale and lower linear maps by 128.
			case eGameMode.ALLIANCE_EVENT:

				nodeScale = 0.85f;
				nodeOffset.y = UIManager.ResolutionX ? -64.0f : -48.0f;

				break;

			default:

				nodeScale = 1.0f;
				nodeOffset = nodeBranching ? Vector3.zero : new Vector3(0.0f, -128.0f);

				break;
		}

		SetNodeScrolling();

		nextNode = (nextNode > -1) ? nextNode : count - 1;
		// Centring waits for the end of the frame in DelayedCenterNode, after the layout above has
		// applied.
		CenterNode(nextNode);
	}

	/// <summary>
	/// Switches the scroll view between free movement for branch maps and horizontal movement with
	/// child snapping for linear ones, and shows the zoom button and background only for branch
	/// maps. It then places the container at its resting position plus nodeOffset.
	/// </summary>
	private void SetNodeScrolling()
	{
		// Update Drag UIPanel component based on branching
		panelNodeScroll.GetComponent<UIScrollView>().movement = nodeBranching ? UIScrollView.Movement.Unrestricted : UIScrollView.Movement.Horizontal;
		
		// Toggle UICenterOnChild component
		objNodes.GetComponent<UICenterOnChild>().enabled = !nodeBranching;

		// Toggle Zoom usage
		if (buttonZoom.activeSelf != nodeBranching)
		{
			buttonZoom.SetActive(nodeBranching);
		}

		// Toggle Background
		if (spriteTeamBkg.enabled != nodeBranching)
		{
			spriteTeamBkg.enabled = nodeBranching;
		}

		// Get mins & maxes from Node Objects
		if (nodeBranching)
		{
			// Scans live nodes for the largest x and for the y range; the y bounds start at 0, so
			// the origin row is always inside them.
			int i;
			float xMax = 0.0f;
			float yMin = 0.0f, yMax = 0.0f;
			Vector3 nPos;

			for (i = 0; i < nodeObjects.Count; i++)
			{
				if (nodeObjects[i].Index < 0) continue;
				
				nPos = nodeObjects[i].Pos;

				if (nPos.x > xMax)
				{
					xMax = nPos.x;
				}
				
				// Find order of magnitude
				if (nPos.y > yMax)
				{
					yMax = nPos.y;
				}
				else if (nPos.y < yMin)
				{
					yMin = nPos.y;
				}
				
			}

			// The width is spread evenly around 0; for example, xMax 2000, yMin -300 and yMax 500
			// give (-1000, -300, 1000, 500).
			nodeBranchBounds.Set(-xMax / 2.0f, yMin, xMax / 2.0f, yMax);
			// Applying the stored zoom here sets scale and background but leaves the scroll offset
			// alone, since the zoom has not changed.
			ScaleNodeScrolling(nodeBranchZoom);
		}
		// Provide Default
		else
		{
			objNodes.transform.localScale = Vector3.one * nodeScaleInit * nodeScale;
		}

		
		objNodes.transform.localPosition = nodePos + nodeOffset;
	}

	/// <summary>
	/// Sets the node scale for a zoom step and resizes the branch background to cover the map plus
	/// one screen. Example at medium (0.65), init scale 1, a 1280-wide screen and bounds (-1000,
	/// -300, 1000, 500): screenW ≈ 1969.2 and scrollW ≈ 3969.2, so the width is 3970, the height is
	/// 800 + 1024 = 1824, and the centre sits at x 1000 and y 100 + 64 = 164.
	/// </summary>
	private void ScaleNodeScrolling(eNodeZoom zoom)
	{
		// The current clip offset is converted to unscaled map units before nodeScale changes, so
		// it can be rescaled to the same map point below.
		Vector3 offset = (Vector3)(panelNodeScroll.clipOffset / nodeScale);
		// Momentum is cleared so a fling in progress does not carry across the scale change.
		panelNodeScroll.GetComponent<UIScrollView>().currentMomentum = Vector3.zero;
		
		switch (zoom)
		{
		case eNodeZoom.ZOOM_SMALL:
			nodeScale = 0.4f;
			labelZoom.text = "50%";

			break;
			
		case eNodeZoom.ZOOM_MEDIUM:
			nodeScale = 0.65f;
			labelZoom.text = "100%";
			
			break;
			
		case eNodeZoom.ZOOM_LARGE:
			nodeScale = 0.9f;
			labelZoom.text = "150%";
			
			break;

		default:
			break;
		}

		float screenW = UIManager.RelativeSize.x / nodeScale / nodeScaleInit;
		float scrollW = screenW + (Mathf.Abs(nodeBranchBounds.x) + Mathf.Abs(nodeBranchBounds.z));
		float scrollH = (Mathf.Abs(nodeBranchBounds.y) + Mathf.Abs(nodeBranchBounds.w)) + nodeBranchBuffer;

		widgetScrollBkg.cachedTransform.localPosition = new Vector3((scrollW / 2.0f) - (screenW / 2.0f), Mathf.Lerp(nodeBranchBounds.y, nodeBranchBounds.w, 0.5f) + nodeBranchOffset);
		widgetScrollBkg.width = Mathf.CeilToInt(scrollW);
		widgetScrollBkg.height = Mathf.CeilToInt(scrollH);
		
		// Only a real change of zoom moves the view; for example, a clip offset of 260 at 0.65 is
		// 400 map units, which becomes 360 at 0.9. The spring is disabled so it does not pull the
		// panel back.
		if (zoom != nodeBranchZoom)
		{
			nodeBranchZoom = zoom;
			offset *= nodeScale;
			panelNodeScroll.clipOffset = (Vector2)offset;
			panelNodeScroll.cachedTransform.localPosition = -offset;
			panelNodeScroll.GetComponent<SpringPanel>().enabled = false;
		}
		
		objNodes.transform.localScale = Vector3.one * nodeScaleInit * nodeScale;
	}

	/// <summary>
	/// Marks the lines on the path already travelled as complete. Branch maps in PvE events,
	/// alliance events and story mode read the traversed path from progress, while story and PvE
	/// linear maps and other modes pass an empty list. Alliance event sets read the path for the
	/// current battle group's map index when one exists.
	/// </summary>
	private void SetNodeCompletePrevious()
	{
		int i;
		List<int> traverse = null;
		switch (mode)
		{
		case eGameMode.PVE_EVENT:

			if (nodeBranching)
			{
				traverse = GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[(int)episodeDifficulty].GetTraversedPathNodeList();

			}
			else
			{
				traverse = new List<int>();
			}

			break;

		case eGameMode.ALLIANCE_EVENT:

			{
				EventData eData = GameManager.Instance.CurrentAllianceEvent;
				int diffIndex = (int)episodeDifficulty;
				if (nodeBranching)
				{
					if (eData.IsAllianceEventSet)
					{
						if (eData.AllianceModeData.CurrentBattleGroup != null)
						{
							diffIndex = eData.AllianceModeData.CurrentBattleGroup.m_mapIndex;
						}
					}
					traverse = eData.AllianceModeData.EpisodeData[0].DifficultyData[diffIndex].GetTraversedPathNodeList();

				}
			}
			break;

		case eGameMode.STORY_MODE:

			int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;
			if (nodeBranching)
			{
				traverse = GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).SeasonData[seasonIndex]
					.Episodes[episodeIndex].DifficultyData[(int)episodeDifficulty].GetTraversedPathNodeList();
			}
			else
			{
				traverse = new List<int>();
			}
			
			break;

		default:

			traverse = new List<int>();
			break;
		}

		for (i = 0; i < nodeObjects.Count; i++)
		{
			if (nodeObjects[i].Index < 0) continue;
			nodeObjects[i].SetLinesCompletePrevious(traverse);
		}
	}

	/// <summary>
	/// Restarts centring by name so the latest request wins; coroutines cannot start on an inactive
	/// object, so an inactive panel skips it.
	/// </summary>
	private void CenterNode(int index)
	{
		StopCoroutine("DelayedCenterNode");
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine("DelayedCenterNode", index);
		}
	}

	/// <summary>
	/// Waits for the end of the frame so node positions are current, then springs the scroll panel
	/// until the node sits at the view centre. Example: Pos (800, 200), init scale 1, scale 0.65
	/// and offset 64 on a branch map give the target (-520, -171.6); linear maps keep y at 0.
	/// </summary>
	IEnumerator DelayedCenterNode(int index)
	{
		yield return new WaitForEndOfFrame();

		GameObject obj = panelNodeScroll.cachedGameObject;
		float x = -nodeObjects[index].Pos.x * nodeScaleInit * nodeScale;
		float y = nodeBranching ? -nodeObjects[index].Pos.y - nodeBranchOffset : 0.0f;

		SpringPanel.Begin(obj, new Vector3(x, y * nodeScale), 12.0f);
	}

	/// <summary>
	/// Returns the pooled view for index, creating and registering a new one when the pool is too
	/// short and init is true. With init false, a missing index returns null, which lets the pulse
	/// loop read views without growing the pool. New nodes are appended, so the index lines up when
	/// requests grow by one, as they do in LoadNodes.
	/// </summary>
	public PanelMenuNodeSelectObject GetNodeObject(int index, bool init = true)
	{
		// Check if Nodes are already initialized
		if (nodeObjects.Count > index)
		{
			return nodeObjects[index];
		}
		// Initialize
		else if (init)
		{
			// Load prefab -> Add Child
			GameObject obj = NGUITools.AddChild(objNodes.gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuNodeSelectObject"));
			obj.name = index.ToString("00") + "_Node";
			PanelMenuNodeSelectObject nodeObj = obj.GetComponent<PanelMenuNodeSelectObject>();
			
			// Init Node -> Save
			nodeObj.InitNode(Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject"), 
			                  Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject"),
			                  Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuNodeSelectLineObject"));
			nodeObjects.Add(nodeObj);
			
			// Return newly initialized node
			return nodeObj;
		}
		
		// Return with no initialization (i.e., false)
		return null;
	}

	/// <summary>
	/// Reads a node's saved status from the progression store for the current mode; unknown modes
	/// report LOCKED.
	/// </summary>
	public eStatus GetNodeStatus(int index)
	{
		switch (mode)
		{
			case eGameMode.STORY_MODE:

				int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;
				return GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).GetNodeStatus(storyIndex, seasonIndex, episodeIndex, (int)episodeDifficulty, index);

			case eGameMode.PVE_EVENT:

				return GameManager.Instance.CurrentEvent.PvEModeData.GetNodeStatus(episodeIndex, (int)episodeDifficulty, index);

			case eGameMode.PVP_RIVAL:

				return GameManager.Instance.ProgressionData.PvPRivalData.GetNodeStatus(index);

			case eGameMode.ALLIANCE_EVENT:

				return GameManager.Instance.CurrentAllianceEvent.AllianceModeData.GetNodeStatus(0, (int)episodeDifficulty, index);

			default:

				return eStatus.LOCKED;
		}
	}

	/// <summary>
	/// Successor test: on branch maps, a child of the current node; on linear maps, exactly the
	/// next index (current 3 gives node 4).
	/// </summary>
	private bool GetNodeNext(int indexCurrent, int index, List<EpisodeNode> nodes)
	{
		return (nodeBranching) ? nodes[indexCurrent].m_childrenID.Contains(index) : index == indexCurrent + 1;
	}

	/// <summary>
	/// Decides whether a completed node shows INACTIVE: on branch maps, when any child has a status
	/// after COMPLETED in enum order; on linear maps, when a next node exists and is not UNLOCKED.
	/// Example: node 2 completed with node 3 ACTIVE gives true.
	/// </summary>
	private bool GetNodeInactive(int indexCurrent, int index, List<EpisodeNode> nodes)
	{
		if (nodeBranching)
		{
			return (nodes[index].m_children.Find(x => (GetNodeStatus(x.m_id) > eStatus.COMPLETED)) != null);
		}
		else
		{
			return ((index + 1 < nodes.Count) && (GetNodeStatus(index + 1) != eStatus.UNLOCKED));
		}
	}
	
	/// <summary>
	/// First filter for taps. Expired PvE events raise the timer-complete event, and index -1 (edit
	/// team) goes straight to the callback. In preview only requirement or ability popups appear,
	/// co-op events may resync instead of selecting, and anything else starts DelayedSelectNode.
	/// </summary>
	private void SelectNode(int index)
	{
		if (mode == eGameMode.PVE_EVENT && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league.timeRemaining <= 0)
		{
			PanelMenuEvents.OnEventsTimerCompletedEvent();
			return;
		}
		// Attempt to auto-pack
		if (index < 0)
		{
			_callback(-1, -1);
		}
		else if (GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).TeamEditable)
		{
			// Show range
			if (nodeObjects[index].GetRequirements())
			{
				EpisodeNode nodeData = episodeData.GetDifficulty((int)episodeDifficulty).Nodes[index];
				string info = nodeData.GetEligibilityInfo(nodeData.m_nodeType == eNodeType.EMPTY_NODE);
				if (!string.IsNullOrEmpty(info))
				{
					PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupButtonPressed).ShowPopup(ScriptLocalization.Get("k_NODE_REQ_TITLE"), info, false);
				}
			}
			else if (nodeObjects[index].GetAbilities())
			{
				EpisodeNode nodeData = episodeData.GetDifficulty((int)episodeDifficulty).Nodes[index];
				var ability = nodeData.GetAbility().m_ability;
				var character = nodeData.GetAllOpponentsList().Find(x => x.m_characterDetails.GetAbilityByKey(ability) != null).m_characterDetails;

				PopupManager.GetInstance.ActivatePopUp<PanelPopupAbilityNode>("PanelPopupAbilityNode", string.Empty, OnPopupButtonPressed).ShowPopup("MATCH ABILITY", character.GetAbilityByKey(ability));
			}
		}
		else
		{
			if (GameManager.Instance.CurrentAllianceEvent != null &&
				GameManager.Instance.CurrentAllianceEvent.FightProgressionData != null)
			{
				if ( (GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && 
					      GameManager.Instance.CurrentAllianceEvent.IsCoopEventInEvents) ||
				    (GameManager.Instance.CurrentMode == eGameMode.ALLIANCE_EVENT && 
					       GameManager.Instance.CurrentAllianceEvent.IsCoopEventInAlliance))
				{
					// In co-op events, nodes whose status comes after ACTIVE in enum order ignore
					// taps.
					if (nodeObjects[index].Status > eStatus.ACTIVE)
						return;

					// When the local node lags behind the shared fight index, the tap resyncs
					// instead of selecting: a wait timestamp is stamped unless the node was played
					// recently, and scores refresh.
					if (GameManager.Instance.CurrentAllianceEvent.PvEModeData.CurrentNodeIndex < GameManager.Instance.CurrentAllianceEvent.FightProgressionData.Fight)
					{
						if (!GameManager.Instance.CurrentAllianceEvent.PvEModeData.IsRecentlyPlayed)
						{
							GameManager.Instance.CurrentAllianceEvent.PvEModeData.WaitingForTimestamp = GameManager.TimeInSeconds;
							GameManager.Instance.CurrentAllianceEvent.PvEModeData.FightProgressTimeStamp = GameManager.TimeInSeconds;
						}
						
						StopCoroutine("DelayedRefreshScores");
						StartCoroutine("DelayedRefreshScores", false);
						return;
					}

					if (GameManager.Instance.CurrentAllianceEvent.FightProgressionData != null && 
						!GameManager.Instance.CurrentAllianceEvent.FightProgressionData.IsLoaded)
					{
						StopCoroutine("DelayedRefreshScores");
						StartCoroutine("DelayedRefreshScores", true);
						return;
					}
				}
			}

			// Restarted by name so a second tap replaces a pending selection instead of running
			// twice.
			StopCoroutine("DelayedSelectNode");
			StartCoroutine("DelayedSelectNode", index);
		}
	}
	
	/// <summary>
	/// Full selection sequence: playability and time checks, eligibility, energy spend and
	/// transition, the event-set lock, analytics, then resolution by node type. Every exit after
	/// the blocker is raised lowers it and clears nodeTransitionActive; the event-set lock wait
	/// lowers both before it leaves.
	/// </summary>
	private IEnumerator DelayedSelectNode (int index)
	{
		// Cache Member Variables
		GameManager gameManager = GameManager.Instance;
		bool activeChanged = false;
		
		// Check Playable Node
		if (!GetNodePlayable(index))
		{
			// Attempt to Show Requirements
			if (nodeObjects[index].Status == eStatus.LOCKED)
			{
				if (nodeObjects[index].GetRequirements())
				{
					EpisodeNode nodeData = episodeData.GetDifficulty((int)episodeDifficulty).Nodes[index];
					string info = nodeData.GetEligibilityInfo(nodeData.m_nodeType == eNodeType.EMPTY_NODE);
					if (!string.IsNullOrEmpty(info))
					{
						PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupButtonPressed).ShowPopup(ScriptLocalization.Get("k_NODE_REQ_TITLE"), info, false);
					}
				}
				else
				{
					EpisodeNode node = episodeData.GetDifficulty((int)episodeDifficulty).Nodes[index];
					if (node.GetAbility() != null)
					{
						var ability = node.GetAbility().m_ability;
						var character = node.GetAllOpponentsList().Find(x => x.m_characterDetails.GetAbilityByKey(ability) != null).m_characterDetails;
						
						PopupManager.GetInstance.ActivatePopUp<PanelPopupAbilityNode>("PanelPopupAbilityNode", string.Empty, OnPopupButtonPressed).ShowPopup("MATCH ABILITY", character.GetAbilityByKey(ability));
					}
				}
			}
			
			yield break;
		}
		
		// Check for extended time in PvE Events
		if (mode == eGameMode.PVE_EVENT && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league.timeRemaining <= 0)
		{
			PanelMenuEvents.OnEventsTimerCompletedEvent();
			yield break;
		}
		// Alliance events end when the league time runs out, or when an active event set (status
		// past NONE) has no time left.
		if (mode == eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentAllianceEvent != null)
		{
			EventData ev = GameManager.Instance.CurrentAllianceEvent;
			if ((ev.IsAllianceEventSet && 
			     ev.AllianceModeData.ActiveEventSet.Status > eEventSetStatus.NONE && 
			     ev.AllianceModeData.ActiveEventSet.TimeRemaining <= 0.0f) ||
			    ev.league.timeRemaining <= 0)
			{
				PanelMenuAllianceEvents.OnAllianceEventsTimerCompletedEvent();
				yield break;
			}
		}


		// A running transition makes this tap a no-op before the blocker is raised.
		if (InTransition || nodeTransitionActive)
		{
			yield break;
		}

		// The blocker goes up first, then the coroutine waits for the end of the frame and one
		// more frame before reading node data.
		UIManager.Instance.ShowBlocker();
		yield return new WaitForEndOfFrame();
		
		yield return 0;
		EpisodeNode nodeData2 = episodeData.GetDifficulty((int)episodeDifficulty).Nodes[index];
		// Set Node Transition Match Locked
		nodeTransitionActive = true;
		// Receives the reason text when the current team fails the node's entry rules.
		string info2 = string.Empty;

		
		// Check node eligibility for the team
		if (!nodeData2.GetEligible(gameManager.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterListForTeam(), nodeData2.m_nodeType == eNodeType.EMPTY_NODE, out info2))
		{
			// Show Not Eligible Popup
			PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupButtonPressed).ShowPopup(ScriptLocalization.Get("k_NODE_REQ_TITLE"), info2, false);
			
			// Restore Node Transition
			nodeTransitionActive = false;
			UIManager.Instance.HideBlocker();
			
			// RGA
			if (mode == eGameMode.STORY_MODE)
			{
				// Failure analytics are sent only for story and PvE modes, and only when the node
				// has entry requirements.
				if (gameManager.StoryModeMgr.IsExtendedStory())
				{
					if (nodeData2.m_entryEligibility.GetValid())
						RGA.OnSPveNodeRequirement_EXT(nodeData2, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterListForTeam(), index);
				}
				else
				{
					if (nodeData2.m_entryEligibility.GetValid())
						RGA.OnPveNodeRequirement(nodeData2, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterListForTeam());
				}
			}
			else if (mode == eGameMode.PVE_EVENT)
			{
				if (nodeData2.m_entryEligibility.GetValid())
					RGA.OnEvents_Node_Requirement(nodeData2, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterListForTeam(), index);
			}
			
			yield break;
		}
		
		// Reset Toggle
		ResetToggleNodes();
		
		// Use energy if node is not active
		if (!GetNodeActive(index))
		{
			// A negative override means the episode cost applies: override -1 with episode cost 5
			// costs 5, and override 0 makes the step free. Nodes that are already active cost
			// nothing, so returning to them skips this block.
			int traversalCost = (nodeData2.OverridenTraversalCost >= 0) ? nodeData2.OverridenTraversalCost : episodeData.m_traversalCost;

			// Get Energy for Mode
			ModeSpecificEnergy modeEnergy = gameManager.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(mode);
			if (modeEnergy.AttemptConsumeEnergy(traversalCost))
			{
				if (PanelMenuPlayer.OnEnergyConsumeEvent != null)
				{
					PanelMenuPlayer.OnEnergyConsumeEvent( traversalCost, modeEnergy.m_eModeType);
				}

				// Node Transition
				vfxEnergy.PlayParticle(nodeObjects[index].labelNode.cachedTransform.position);
				nodeObjects[index].labelNode.enabled = false;

				// The transition is awaited before SetNodeActive, and both still see nodeIndex as
				// the previous node, which SetNodeActive uses to update branch siblings.
				yield return StartCoroutine(DelayedTransitionNode(nodeIndex, index, nodeData2));
				
				// Set Active
				activeChanged = true;
				SetNodeActive(index);
			}
			// Not Enough Energy
			else
			{
				// Without enough energy the selection is abandoned and the mode's energy screen
				// opens.
				nodeTransitionActive = false;
				UIManager.Instance.ShowEnergy(modeEnergy.m_eModeType);
				UIManager.Instance.HideBlocker();
				yield break;
			}
		}
		
		if (GameManager.Instance.CurrentMode == eGameMode.ALLIANCE_EVENT &&
			GameManager.Instance.CurrentAllianceEvent != null && 
			GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
		{
			EventData ev = GameManager.Instance.CurrentAllianceEvent;
			AllianceEventProgressionData allianceEventData = ev.AllianceModeData;
		
			// Event sets share fight progress: the player either moves to a new index or
			// reacquires the lock on the same one. The selection continues only if the lock is
			// held now; otherwise OnTansitionToPrefightForAllianceEventSet can finish the fight
			// case later from allianceEventSetNodeIndex.
			if(ev.FightProgressionData.Fight != index)
			{
				ev.FightProgressionData.MoveToFightIndex(index);
			}
			else
			{
				ev.FightProgressionData.AcquireLockForFight();
			}
			allianceEventSetNodeIndex = index;
			UIManager.Instance.HideBlocker();
			nodeTransitionActive = false;
			
			if (!ev.FightProgressionData.IsNodeLockAcquired){
				yield break;
			}
		}
		
		// RGA
		int currPVENodeIdx = -1;
		if (mode == eGameMode.STORY_MODE)
		{
			if (gameManager.StoryModeMgr.IsExtendedStory())
			{
				// Extended-story title fights on an end node generate a title offer for the
				// current season before the selection analytics go out.
				if (nodeData2.m_eBranchNodeType == eBranchNodeType.END_NODE &&
				    nodeData2.m_nodeFightList != null && nodeData2.m_nodeFightList.Count > 0)
				{
					if (nodeData2.m_nodeFightList[0].m_fightType == eFightType.FIGHT_1v1_TITLE ||
					    nodeData2.m_nodeFightList[0].m_fightType == eFightType.FIGHT_TAG_TITLE ||
					    nodeData2.m_nodeFightList[0].m_fightType == eFightType.FIGHT_3v3_TAG_TITLE ||
					    nodeData2.m_nodeFightList[0].m_fightType == eFightType.FIGHT_TITLE_MODIFIED)  
					{
						int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;
						GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).GenerateTitleOfferForExtStoryTitleFight (storyIndex, GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentSeasonIndex);
					}
				}

				RGA.OnSPveNodeSelection_EXT(nodeData2.m_nodeReward, episodeData.m_traversalCost, index);
				if (nodeData2.m_entryEligibility.GetValid())
					RGA.OnSPveNodeRequirement_EXT(nodeData2, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterListForTeam(), index);
			}
			else { 				
				RGA.OnPveNodeSelection(nodeData2.m_nodeReward, episodeData.m_traversalCost);
			
				if (nodeData2.m_entryEligibility.GetValid()) //needed to check this here too, because of book-keeping err
					RGA.OnPveNodeRequirement(nodeData2, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterListForTeam());
			}
		}
		else if (mode == eGameMode.PVE_EVENT)
		{
			// Captured before SaveNodeIndex changes it, so linear PvE analytics report the node
			// being left.
			currPVENodeIdx = GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex;
		}
		
		// Progress Events Node Data
		if ( mode == eGameMode.PVE_EVENT || mode == eGameMode.ALLIANCE_EVENT )
		{
			// Co-op events record participation for any selection that gets this far.
			if ( GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.IsCoopBased)
			{
				GameManager.Instance.CurrentAllianceEvent.coopTargets.Participate();	
			}		
		}
		
		// Initial Node Checks based on Node Data
		switch (nodeData2.m_nodeType)
		{
		case eNodeType.FIGHT_REWARD:
			
			// Fight nodes save the node, reset the fight index and hand off to the callback once;
			// the caller then runs the fight.
			nodeIndex = index;
			gameManager.CurrentEpisodeNode = nodeData2;
			SaveNodeIndex(nodeIndex);
			
			// If node is not played or available, invoke callback and return home
			gameManager.CurrentFightIndex = fightIndex = 0;
			if (_callback != null)
			{
				_callback(nodeIndex, fightIndex);
				_callback = null;
			}
			
			break;
			
		case eNodeType.ALLIANCE_COOP_NODE:
			
			nodeIndex = index;
			gameManager.CurrentEpisodeNode = nodeData2;
			SaveNodeIndex(nodeIndex);
			
			// If node is not played or available, invoke callback and return home
			gameManager.CurrentFightIndex = fightIndex = 0;
			// A co-op node whose shared target is already completed is resolved in place: progress
			// is applied, the node completes, rewards are shown, and the coroutine waits until
			// every popup closes before unlocking the next nodes. An open target goes to the
			// callback like a fight.
			if (GameManager.Instance.CurrentAllianceEvent != null  && GameManager.Instance.CurrentAllianceEvent.IsCoopBased)
			{
				CooperativeTarget currentTarget = GameManager.Instance.CurrentAllianceEvent.coopTargets.GetTargetByFightIndex(gameManager.CurrentAllianceEvent.FightProgressionData.Fight);
				if (currentTarget != null)
				{
					if (currentTarget.Status >= CooperativeTarget.eStatus.completed)
					{
						PanelMenuPlayer.OnToggleTallyEvent(false);
						SaveNodeIndex(nodeIndex);
						HandleNodeProgress(nodeIndex);
						gameManager.CurrentFightIndex = fightIndex = 0;
						activeChanged = true;
						nodeObjects[nodeIndex].UpdateNode(eStatus.COMPLETED, true);

						PanelPopupItemReward popupReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);

						List<RewardItem> rwList = Utility.GenerateValidRewardList(nodeData2.m_nodeReward.ItemList);	
						popupReward.ShowPopup(ScriptLocalization.Get("k_Coop_Node_Rewards").ToUpper(), rwList);
						
						while (PopupManager.GetInstance.PopupActive)
						{
							yield return 0;
						}
						
						yield return StartCoroutine(DelayedRewardNode(index));
						UIManager.Instance.ToggleNavigation(true);			
					}
					else if (_callback != null)
					{
						_callback(nodeIndex, fightIndex);
						_callback = null;
					}
				}
			}
			else if (_callback != null)
			{
				_callback(nodeIndex, fightIndex);
				_callback = null;
			}
			
			break;
			
		case eNodeType.REWARD_ONLY:
			
			// Reward-only nodes progress immediately, show a popup only when the valid reward list
			// is not empty, and wait for it to close before revealing the next nodes.
			nodeIndex = index;
			gameManager.CurrentEpisodeNode = nodeData2;
			PanelMenuPlayer.OnToggleTallyEvent(false);
			SaveNodeIndex(nodeIndex);
			HandleNodeProgress(nodeIndex);
			
			gameManager.CurrentFightIndex = fightIndex = 0;
			activeChanged = true;
			
			
			// Node Rewards - SHOW POPUP, THEN PROGRESS
			List<RewardItem> _rwList = Utility.GenerateValidRewardList(nodeData2.m_nodeReward.ItemList);
			if (_rwList != null && _rwList.Count > 0)
			{
				PanelPopupItemReward popupReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);
				popupReward.ShowPopup(ScriptLocalization.Get("k_PATH_REWARD").ToUpper(), _rwList);
				
				while (PopupManager.GetInstance.PopupActive)
				{
					yield return 0;
				}
			}
			
			yield return StartCoroutine(DelayedRewardNode(index));
			UIManager.Instance.ToggleNavigation(true);
			
			break;
			
		case eNodeType.EMPTY_NODE:
			
			// Empty nodes progress and reveal the next nodes with navigation disabled.
			nodeIndex = index;
			gameManager.CurrentEpisodeNode = nodeData2;
			SaveNodeIndex(nodeIndex);
			HandleNodeProgress(nodeIndex);
			
			// Complete for Badge
			gameManager.CurrentFightIndex = fightIndex = 0;
			activeChanged = true;
			
			// Boost
			UIManager.Instance.ToggleNavigation(false);
			yield return StartCoroutine(DelayedRewardNode(index));
			UIManager.Instance.ToggleNavigation(true);
			
			break;
			
		case eNodeType.REWARD_BOX:
			
			// Reward boxes run the box step, then the same reveal as empty nodes.
			nodeIndex = index;
			gameManager.CurrentEpisodeNode = nodeData2;
			SaveNodeIndex(nodeIndex);
			HandleNodeProgress(nodeIndex);
			
			// Complete for Badge
			gameManager.CurrentFightIndex = fightIndex = 0;
			activeChanged = true;
			
			// Boost
			UIManager.Instance.ToggleNavigation(false);
			yield return StartCoroutine(DelayedRewardBoxNode(index, nodeData2));
			yield return StartCoroutine(DelayedRewardNode(index));
			UIManager.Instance.ToggleNavigation(true);
			
			break;
			
		case eNodeType.CHOICE_NODE:
			
			// Show Popup
			PanelPopupNodeChoice popupChoice = PopupManager.GetInstance.ActivatePopUp<PanelPopupNodeChoice>("PanelPopupNodeChoice", index.ToString(), OnPopupNodeChoice);
			// The popup tag carries the node index as text; OnPopupNodeChoice parses it back and
			// maps the left button to fight 0 and the right button to fight 1.
			popupChoice.ShowPopup(mode, episodeDifficulty, nodeData2.m_nodeFightList[0], nodeData2.m_nodeFightList[1]);
			
			break;
		}
		
		// Save Progress
		if (activeChanged)
		{
			// Saves once when this selection changed progress state.
			gameManager.MySaveData.Save(false, false);
		}
		
		// Toggle Node Requirement Data
		UpdateToggleNodes(episodeData.m_difficulty[(int)episodeDifficulty].Nodes);
		
		// RGA
		if (mode == eGameMode.PVE_EVENT)
		{
			if (activeChanged)
			{
				GameManager.Instance.CurrentEvent.SaveProgress();
			}
			
			// Branch maps report the saved node index; linear maps report the index captured
			// before the move.
			if (nodeBranching)
			{
				RGA.OnEvents_Node_Selection(nodeData2.m_nodeReward, GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex, episodeData.m_traversalCost);
			}
			else
			{
				RGA.OnEvents_Node_Selection(nodeData2.m_nodeReward, currPVENodeIdx, episodeData.m_traversalCost);
			}
			
			// Also sends out required node data
			if (nodeData2.m_entryEligibility.GetValid())
				RGA.OnEvents_Node_Requirement(nodeData2, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterListForTeam(), index);
			
		}
		
		// Restore Node Transition
		nodeTransitionActive = false;
		UIManager.Instance.HideBlocker();
		
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Completes an event-set selection once the fight lock arrives: only fight nodes are handed to
	/// the callback, and other node types just lower the blocker.
	/// </summary>
	private void OnTansitionToPrefightForAllianceEventSet()
	{
		// Cache Member Variables
		GameManager gameManager = GameManager.Instance;
		EpisodeNode nodeData2 = episodeData.GetDifficulty((int)episodeDifficulty).Nodes[allianceEventSetNodeIndex];
		switch (nodeData2.m_nodeType)
		{
			case eNodeType.FIGHT_REWARD:
				
				nodeIndex = allianceEventSetNodeIndex;
				gameManager.CurrentEpisodeNode = nodeData2;
				SaveNodeIndex(nodeIndex);
				
				// If node is not played or available, invoke callback and return home
				gameManager.CurrentFightIndex = fightIndex = 0;
				if (_callback != null)
				{
					_callback(nodeIndex, fightIndex);
					_callback = null;
				}
				
			break;
		}
		UIManager.Instance.HideBlocker();
	}
	/// <summary>
	/// Animates the step from indexPrev to index over two TIME_TRANSITION waits (0.5 s in all) with
	/// navigation off. The old node dims and branch siblings become invalid, then the target flares
	/// from its first completed parent and settles UNLOCKED for co-op, empty and box nodes, or
	/// ACTIVE otherwise.
	/// </summary>
	private IEnumerator DelayedTransitionNode(int indexPrev, int index, EpisodeNode nodeData)
	{
		UIManager.Instance.ToggleNavigation(false);
		
		// Inactive-ize only if prev is not equal index
		if (indexPrev != index)
		{
			nodeObjects[indexPrev].UpdateNode(eStatus.INACTIVE, true);
		}
		// Otherwise inactive-ize prev - 1 BUT only if !nodeBranching
		else if (!nodeBranching && index > 0)
		{
			// Re-entering the same node on a linear map dims the node before it instead.
			nodeObjects[index - 1].UpdateNode(eStatus.INACTIVE, true);
		}

		// Invalidize siblings
		if (nodeBranching)
		{
			// Children that become unreachable once index is taken are invalidated. For each of
			// them, the lines into its own children that are not themselves invalid are
			// invalidated at that parent's slot, so shared children keep their other lines.
			List<int> invalid = nodeObjects[indexPrev].Data.GetInvalidChildren(index);
			for (int i = 0; i < invalid.Count; i++)
			{
				nodeObjects[invalid[i]].UpdateNode(eStatus.INVALID, true);

				// For each sibling, also inactive the lines of siblings that parent those siblings
				List<int> children = nodeObjects[invalid[i]].Data.m_childrenID.FindAll(x => !invalid.Contains(x));
				for (int j = 0; j < children.Count; j++)
				{
					nodeObjects[children[j]].UpdateLine(nodeObjects[children[j]].Data.m_parentID.IndexOf(invalid[i]), eStatus.INVALID);
				}
			}
		}

		// Update progression node for flare
		PanelMenuNodeSelectObject nodeObj = nodeObjects[index];
		CenterNode(index);
		// FindIndex returns -1 when no parent is completed, which is clamped to slot 0.
		nodeObj.TransitionNode(TIME_TRANSITION, (nodeBranching) ? Mathf.Max(0, nodeObj.Data.m_parents.FindIndex(x => GetNodeStatus(x.m_id) == eStatus.COMPLETED)) : 0);
		yield return new WaitForSeconds(TIME_TRANSITION);

		// Update new node from flare
		nodeObj.UpdateNode((nodeData.m_nodeType == eNodeType.ALLIANCE_COOP_NODE || nodeData.m_nodeType == eNodeType.EMPTY_NODE || nodeData.m_nodeType == eNodeType.REWARD_BOX) 
		                   ? eStatus.UNLOCKED : eStatus.ACTIVE, true);
		yield return new WaitForSeconds(TIME_TRANSITION);
		
		UIManager.Instance.ToggleNavigation(true);
	}


	private IEnumerator DelayedRewardBoxNode(int index, EpisodeNode nodeData)
	{
		// Reward Box
		int total = 0;
		if (total > 0)
		{
			// Get Node Object
			PanelMenuNodeSelectObject nodeObj = nodeObjects.Find(x => x.Index == index);
			
			// Get Rewards
			boxObject.AddRewardBox(nodeObj, (eTierType)(nodeObj.Item.Info.Subtype1), nodeObj.Item.Info.Quantity, total);
			do
			{
				yield return 0;
			}
			while (boxObject.TweenActive);
		}
	}
	/// <summary>
	/// Reveals what comes after a resolved node. Branch maps unlock its children ordered by
	/// ascending y, sorting the node's child list in place, centring each one 0.5 s apart. Linear
	/// maps unlock index + 1 after 0.25 s. With no child or next node, for example index 4 of 5,
	/// the episode is finished and the mode's progress-begin event and progress screen fire.
	/// </summary>
	private IEnumerator DelayedRewardNode(int index)
	{
		if (nodeBranching)
		{
			PanelMenuNodeSelectObject nodeObj = nodeObjects.Find(x => x.Index == index);
			if (nodeObj != null)
			{
				// Cache node children
				EpisodeNode nodeData = nodeObj.Data;
				if (nodeData != null && nodeData.m_children.Count > 0)
				{
					List<EpisodeNode> childNodes = nodeData.m_children;
					if (childNodes != null)
					{
						// Sort nodes by y axis
						childNodes.Sort( (x, y) => (x.m_positions.y).CompareTo(y.m_positions.y));
					}
					
					int max = (childNodes != null) ? childNodes.Count : 0;
					for (int i = 0; i < max; i++)
					{
						// Get node object
						nodeObj = nodeObjects.Find(x => x.Index == childNodes[i].m_id);

						if (nodeObj != null)
						{
							CenterNode(nodeObj.Index);
							nodeObj.UpdateNode(eStatus.UNLOCKED, true);
							yield return new WaitForSeconds(TIME_REWARD);
						}
					}
					
					yield break;
				}
			}
		}
		else if (index + 1 < nodeCount)
		{
			// Center on node
			CenterNode(index + 1);
			
			// Tween on node
			nodeObjects[index + 1].UpdateNode(eStatus.UNLOCKED, true);
			yield return new WaitForSeconds(TIME_UNLOCK);

			yield break;
		}

		switch (GameManager.Instance.CurrentMode)
		{
		case eGameMode.PVE_EVENT:
			PanelMenuEvents.OnEventsProgressBeginEvent();
			break;
			
		case eGameMode.ALLIANCE_EVENT:
			PanelMenuAllianceEvents.OnAllianceEventsProgressBeginEvent();
			break;
		}

		UIManager.Instance.AttemptShowProgress (false);
	}

	/// <summary>
	/// Left and right pick fight 0 or 1 of the node named in the tag; close or an unparsable tag
	/// gives -1. The popup closes first, and only a valid index saves the node, sets the fight and
	/// calls the callback once.
	/// </summary>
	private void OnPopupNodeChoice(string tag, PopupButtonClick button, object obj)
	{
		// Cache member variables
		int index = -1;
		int fightIndex = -1;
		GameManager gameManager = GameManager.Instance;
		
		// React to button press
		switch (button)
		{
		case PopupButtonClick.LeftButtonClick:
			
			// Parse node based on tag
			if (int.TryParse(tag, out index))
			{
				fightIndex = 0;
			}
			else
			{
				index = -1;
			}
			
			break;
			
		case PopupButtonClick.RightButtonClick:
			
			// Parse node based on tag
			if (int.TryParse(tag, out index))
			{
				fightIndex = 1;
			}
			else
			{
				index = -1;
			}
			
			break;
			
		case PopupButtonClick.CloseButtonClick:
			
			// Return
			fightIndex = index = -1;
			break;
		}
		
		// Close popup
		((PopUpBase)obj).ClosePopup();
		
		// With a valid selection, set, save and callback
		if (index > -1)
		{
			nodeIndex = index;
			gameManager.CurrentEpisodeNode = episodeData.GetDifficulty((int)episodeDifficulty).Nodes[nodeIndex];
			SaveNodeIndex(nodeIndex);
			gameManager.CurrentFightIndex = this.fightIndex = fightIndex;
			if (_callback != null)
			{
				_callback(nodeIndex, this.fightIndex);
				_callback = null;
			}
		}
	}
	
	/// <summary>
	/// Both this helper and GetNodeActive ask the current mode's progression store; modes without
	/// one answer false.
	/// </summary>
	private bool GetNodePlayable(int index)
	{
		switch (mode)
		{
		case eGameMode.STORY_MODE: 
			return GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).GetNodePlayable(index);
		case eGameMode.PVE_EVENT: 
			return GameManager.Instance.CurrentEvent.PvEModeData.GetNodePlayable(index);
		case eGameMode.PVP_RIVAL: 
			return GameManager.Instance.ProgressionData.PvPRivalData.GetNodePlayable(index);
		case eGameMode.ALLIANCE_EVENT:
			return GameManager.Instance.CurrentAllianceEvent.AllianceModeData.GetNodePlayable(index);
		default: return false;
		}
	}
	
	private bool GetNodeActive(int index)
	{
		switch (mode)
		{
		case eGameMode.STORY_MODE: 
			return GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).GetNodeActive(index);
		case eGameMode.PVE_EVENT: 
			return GameManager.Instance.CurrentEvent.PvEModeData.GetNodeActive(index);
		case eGameMode.PVP_RIVAL:
			return GameManager.Instance.ProgressionData.PvPRivalData.GetNodeActive(index);
		case eGameMode.ALLIANCE_EVENT:
			return GameManager.Instance.CurrentAllianceEvent.AllianceModeData.GetNodeActive(index);
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Writes the node index to the mode's progression and to the menu panel's static progress
	/// index used to restore the screen; alliance events share the events panel's index.
	/// </summary>
	private void SaveNodeIndex(int index)
	{
		switch (mode)
		{
		case eGameMode.STORY_MODE: 
			GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentNodeIndex = index;
			PanelMenuStory.NodeProgressIndex = index; // Restore progression based on progressed node
			break;
			
		case eGameMode.PVE_EVENT: 
			GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex = index;
			PanelMenuEvents.NodeProgressIndex = index; // Restore progression based on progressed node
			break;
			
		case eGameMode.PVP_RIVAL: 
			GameManager.Instance.ProgressionData.PvPRivalData.CurrentNodeIndex = index;
			PanelMenuVersus.ModeProgressIndex = index;
			break;
		case eGameMode.ALLIANCE_EVENT:
			GameManager.Instance.CurrentAllianceEvent.AllianceModeData.CurrentNodeIndex = index;
			PanelMenuEvents.NodeProgressIndex = index;
			break;
		}
	}
	/// <summary>
	/// Must run while nodeIndex still holds the node being left, since branch maps mark the other
	/// children of that node: story uses its default status, PvE uses INVALID, and alliance uses
	/// LOCKED inside event sets and INVALID otherwise.
	/// </summary>
	private void SetNodeActive(int index)
	{
		switch (mode)
		{
		case eGameMode.STORY_MODE: 
			int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;
			GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).SetNodeActive(index);
			
			if (nodeBranching)
			{
				GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).SetBranchNodeActiveStatus(nodeIndex, index);
			}
			
			break;
			
		case eGameMode.PVE_EVENT: 
			GameManager.Instance.CurrentEvent.PvEModeData.SetNodeActive(index);
			
			if (nodeBranching)
			{
				GameManager.Instance.CurrentEvent.PvEModeData.SetBranchNodeActiveStatus(nodeIndex, index, eStatus.INVALID);
			}
			
			break;
			
		case eGameMode.PVP_RIVAL:
			GameManager.Instance.ProgressionData.PvPRivalData.SetNodeActive(index);
			break;
		case eGameMode.ALLIANCE_EVENT:
			GameManager.Instance.CurrentAllianceEvent.AllianceModeData.SetNodeActive(index);
			eStatus cptnStatus = GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet ? eStatus.LOCKED : eStatus.INVALID;
			if (nodeBranching)
			{
				GameManager.Instance.CurrentAllianceEvent.AllianceModeData.SetBranchNodeActiveStatus(nodeIndex, index, cptnStatus);
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Advances the mode's progression for a node resolved without a fight and clears the menu's
	/// NodeProgress flag; PvE also saves event progress, and PvP does nothing.
	/// </summary>
	private void HandleNodeProgress(int index)
	{
		switch (mode)
		{
		case eGameMode.STORY_MODE: 
			int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;
			GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).HandleStoryModeProgression(true);

            // Set Progress to false once its used and saved in progression
            PanelMenuStory.NodeProgress = false;

			break;

		case eGameMode.PVE_EVENT: 
			GameManager.Instance.CurrentEvent.PvEModeData.HandlePvEModeProgression(true);
			GameManager.Instance.CurrentEvent.SaveProgress();
            
			// Set Progress to false once its used and saved in progression
			PanelMenuEvents.NodeProgress = false;
			break;

		case eGameMode.PVP_RIVAL: 
			break;
		case eGameMode.ALLIANCE_EVENT:
			GameManager.Instance.CurrentAllianceEvent.AllianceModeData.HandleAllianceEventProgression(true);
			
			// Set Progress to false once its used and saved in progression
			PanelMenuEvents.NodeProgress = false;
			break;
		}
	}

	/// <summary>
	/// Forfeits the episode: resets the mode's progress and team characters, raises the mode's
	/// reset event and saves. PvE needs the network, and when it is missing the method shows a
	/// floating message and returns before the save.
	/// </summary>
	private void ResetProgress()
	{
		switch (mode)
		{
		case eGameMode.STORY_MODE: 
			GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).ResetProgression();
			GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).ResetCharacters();
			PanelMenuStory.OnStoryProgressResetEvent();
			break;
		case eGameMode.PVE_EVENT: 

			// If NOT available, show 'not available' popup and return
			if (!GameManager.Instance.IsNetworkAvailable)
			{
				FloatingText.Show(I2.Loc.ScriptLocalization.Get("k_POP_NETWORK_INACTIVE"), Color.red, 3.0f);
				return;
			}

			GameManager.Instance.CurrentEvent.PvEModeData.ResetProgression();
			GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).ResetCharacters();
			PanelMenuEvents.OnEventsProgressResetEvent();
			break;
		case eGameMode.PVP_RIVAL: 
			GameManager.Instance.ProgressionData.PvPRivalData.IsPvPRivalSessionOn = false;
			GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).ResetCharacters();
			PanelMenuVersus.OnVersusProgressResetEvent();
			break;

		case eGameMode.ALLIANCE_EVENT: 
			GameManager.Instance.CurrentAllianceEvent.AllianceModeData.ResetProgression();
			GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).ResetCharacters();
			PanelMenuAllianceEvents.OnAllianceEventsProgressResetEvent();
			break;
		}
		
		GameManager.Instance.MySaveData.Save(false, false);
	}

	#endregion
	#region Team Methods

	/// <summary>
	/// Builds five team slots, each holding a squad view child; a missing prefab logs an error and
	/// leaves the list uncreated.
	/// </summary>
	private void InitializeTeam()
	{
		// Internal assignments
		int i, max = 5;
		GameObject pfTeam = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuNodeSelectTeamObject");
		GameObject pfSqu = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject");
		if (pfTeam == null || pfSqu == null)
		{
			Debug.LogError("PanelMenuNodeSelect -> Error loading TeamObjects");
			return;
		}

		// Create Players around 
		teamObjects = new List<PanelMenuNodeSelectTeamObject>();
		for (i = 0; i < max; i++)
		{
			// Load prefab -> Add Child
			GameObject obj = NGUITools.AddChild(gridTeam.gameObject, pfTeam);
			obj.name = "Team_" + i;
			PanelMenuNodeSelectTeamObject teamObj = obj.GetComponent<PanelMenuNodeSelectTeamObject>();
			
			// Init Squad
			teamObj.InitTeam(NGUITools.AddChild(teamObj.objSquad, pfSqu).GetComponent<PanelMenuSquadObject>());
			
			// Save Team
			teamObjects.Add(teamObj);
		}
	}
	
	/// <summary>
	/// Shows either the edit-team prompt (editable team) or the locked-in squad. Squad slots are
	/// filled densely, skipping empty characters, but each keeps its real slot index so popups
	/// reach the right character.
	/// </summary>
	private void LoadTeam()
	{
		// Cache Memeber Variables
		int i;
		int count = 0;
		GameManager gameManager = GameManager.Instance;
		
		// Check if we are in Node selection or Team selection
		if (gameManager.MyPlayerData.MyTeam.GetTeam(mode).TeamEditable)
		{
			// Disable Team objects
			for (i = 0; i < teamObjects.Count; i++)
			{
				teamObjects[i].DisableTeam();
			}
			
			// Toggle Gridlay for Text & Team
			if (nodeProgress && panelTeam.cachedGameObject.activeSelf)
			{
				// While returning from a played node, the team panel stays hidden.
				panelTeam.cachedGameObject.SetActive(false);
			}
			else if (!nodeProgress && !panelTeam.cachedGameObject.activeSelf)
			{
				panelTeam.cachedGameObject.SetActive(true);
			}
			
			// Toggle EDIT TEAM text
			objTeam.SetActive(false);
			
			// Toggle EDIT TEAM button
			if (!buttonTeam.activeSelf)
			{
				buttonTeam.SetActive(true);
			}
		}
		else
		{			
			// Update Teams
			List<CharacterDetails> teams = gameManager.MyPlayerData.MyTeam.GetTeam(mode).GetCharacters();
			int activeCount = 0;
			int max = teams.Count;
			for (i = 0; i < max; i++)
			{
				// Loop until team available
				if (teams[i] == null)
				{
					continue;
				}
				
				// Enable/Activate Squad
				teamObjects[activeCount].EnableTeam(i, teams[i]);
				activeCount++;
				
				// Count non-empty health
				if (teams[i].CurrentHealthFactor > 0)
				{
					count++;
				}
			}
			
			// Disable unused Squad objects
			for (i = activeCount; i < teamObjects.Count; i++)
			{
				teamObjects[i].DisableTeam();
			}
			
			// Update Grid Layout
			gridTeam.enabled = true;
			gridTeam.Reposition();
			
			// The quit button sits to the left of the centred grid: a cellWidth of 160 with 3
			// members gives w = 384 and x = -192 - 92 = -284.
			float w = (gridTeam.cellWidth - 32.0f) * activeCount;
			
			// Reposition Quit Stone
			buttonQuit.transform.localPosition = new Vector3(-w / 2.0f - 92.0f, 0.0f);
			
			// If no member has health left, the quit button pulses between scale 1 and 1.25 every
			// 0.5 s; otherwise a zero-length tween to 1 stops any earlier pulse.
			if (count > 0)
			{
				TweenScale.Begin(buttonQuit, 0.0f, Vector3.one);
			}
			else
			{
				buttonQuit.transform.localScale = Vector3.one;
				TweenScale tweenQuit = TweenScale.Begin(buttonQuit, 0.5f, Vector3.one * 1.25f);
				tweenQuit.style = UITweener.Style.PingPong;
				tweenQuit.method = UITweener.Method.EaseIn;
			}
			
			// Toggle Gridlayout for Text & Team
			if (!panelTeam.cachedGameObject.activeSelf)
			{
				panelTeam.cachedGameObject.SetActive(true);
			}
			
			// Toggle 'EDIT TEAM' text
			if (!objTeam.activeSelf)
			{
				objTeam.SetActive(true);
			}
			
			// Toggle 'EDIT TEAM' button
			if (buttonTeam.activeSelf)
			{
				buttonTeam.SetActive(false);
			}			

			// Offer Manager Ingame Offer
			if (OfferManager.Instance.isIngameOfferEnable && OfferManager.Instance.isTeamEdited)
			{
				// In-game offers follow only a team edit, and isTeamEdited is cleared at the end
				// so the same edit cannot trigger an offer twice.
				if (mode == eGameMode.STORY_MODE || mode == eGameMode.PVE_EVENT)
				{
					eIngameOfferPlacement ingameOfferPlacement = eIngameOfferPlacement.EVENT_START;
					IngameOfferCondition ingameOfferCondition = null;
					
					switch (mode)
					{
					case eGameMode.STORY_MODE:
						ingameOfferPlacement = eIngameOfferPlacement.STORY_START;
						ingameOfferCondition = new StoryStartOfferCondition(GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentSeasonIndex, GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentEpisodeIndex);
						break;
						
					case eGameMode.PVE_EVENT:
						ingameOfferPlacement = eIngameOfferPlacement.EVENT_START;
						ingameOfferCondition = new EventStartOfferCondition(GameManager.Instance.PvEEventData.league.id, GameManager.Instance.PvEEventData.PvEModeData.CurrentDifficultyIndex);
						break;
					}
					
					OfferManager.Instance.AttemptOffer(ingameOfferPlacement, ingameOfferCondition);
				}
			}
		}

		// Event-set objectives hide the quit button in both team states.
		if (GameManager.Instance.CurrentAllianceEvent != null &&
		    GameManager.Instance.CurrentAllianceEvent.pveModeObjective == ePvEEventMode.EVENT_SET)
		{
			buttonQuit.SetActive(false);
		}
		else
		{
			buttonQuit.SetActive(true);
		}
		
		OfferManager.Instance.isTeamEdited = false;
	}

	/// <summary>
	/// Opens the team info popup for a filled slot, passing the slot index as the tag.
	/// </summary>
	private void SelectTeam(int index)
	{
		// Check character data is available
		CharacterDetails chData = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterForSlot(index);
		if (chData == null)
		{
			return;
		}
		
		// Show popup
		PanelPopupTeamInfo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupTeamInfo>("PanelPopupTeamInfo", index.ToString(), OnPopupTeamInfo);
		popup.ShowPopup(mode, chData);
	}

	/// <summary>
	/// Close returns without calling ClosePopup here. The left button opens heal and revive items
	/// for the slot and the right button opens the squad screen; both then close the popup, like
	/// any other button.
	/// </summary>
	private void OnPopupTeamInfo(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		//Cache Memeber Variables
		PopUpBase pop = (PopUpBase)typeobj;
		int index = -1;
		CharacterDetails chData = null;
		
		// Parse Index
		if (int.TryParse(tag, out index))
		{
			chData = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterForSlot(index);
		}
		
		// React based on what was pressed
		switch (buttonclicktype)
		{
		case PopupButtonClick.CloseButtonClick:
			// -> NO ITEM
			return;
			
		case PopupButtonClick.LeftButtonClick:
			// -> HEAL SINGLE
			if (chData != null)
			{
				UIManager.Instance.ShowItems(index, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacters(), eItemsState.HEAL_REVIVE);
			}
			// Close popup
			break;

		case PopupButtonClick.RightButtonClick:
			// -> SQUAD
			if (chData != null)
			{
				UIManager.Instance.ShowSquad(chData);
			}
			// Close popup
			break;
			
		default: 
			// No Item -> Close popup
			break;
		}
		
		// Close popup
		pop.ClosePopup();
	}

	#endregion
	#region View Action Methods

	/// <summary>
	/// Syncs giant-opponent health bars in story mode, co-op or giant PvE events and co-op alliance
	/// events. Each live giant node reads the first opponent of its first fight, copies that
	/// opponent's saved health from the mode's progression and redraws the bar. Pool index i
	/// matches the node list because LoadNodes fills the pool in order.
	/// </summary>
	private void UpdateGiantNodes(List<EpisodeNode> nodeData)
	{
		if (mode == eGameMode.STORY_MODE ||
			(mode == eGameMode.PVE_EVENT && (GameManager.Instance.CurrentEvent.IsCoopEventInEvents  || GameManager.Instance.CurrentEvent.pveModeObjective == ePvEEventMode.UNSTOPPABLE_GIANT)) ||
			(mode == eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentAllianceEvent.IsCoopEventInAlliance))
		{
			CharacterDetails character = null;
			OpponentData opponentData = null;

			float health = 0.0f;
			int i;

			for (i = 0; i < nodeObjects.Count; i++)
			{
				if (nodeObjects[i].Index < 0) continue;
				if (nodeObjects[i].GetGiantNode() && nodeData != null && nodeData.Count > i)
				{
					opponentData = nodeData[i].m_nodeFightList[0].m_opponentList[0];
					character = nodeData[i].m_nodeFightList[0].m_opponentList[0].m_characterDetails;

					if (character == null)
					{
						continue;
					}

					// Sync UI with Model
					switch (mode)
					{
					case eGameMode.STORY_MODE:

						character.CurrentHealth = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).GetOpponentHealth(i, 0, 0);

						break;

					case eGameMode.PVE_EVENT:

						character.CurrentHealth = GameManager.Instance.PvEEventData.PvEModeData.GetOpponentHealth(i, 0, 0);

						break;
						
					case eGameMode.ALLIANCE_EVENT:
						
						character.CurrentHealth = GameManager.Instance.CurrentAllianceEvent.AllianceModeData.GetOpponentHealth(i, 0, 0);
						
						break;

					default:

						break;
					}

					float chFactor = (character.CurrentHealthFactor > 0.99f) ? 1.0f : (float)character.CurrentHealthFactor;
					health = Mathf.Max(Mathf.Ceil(character.m_HealthClassBonus * chFactor), 0.0f);
					if (nodeObjects[i] != null)
					{
						nodeObjects[i].UpdateGiantNode(character.CurrentHealth, character.Health);
					}
				}
			}
		}
	}

	/// <summary>
	/// Stops the pulse and clears requirement and ability highlights before a selection changes
	/// statuses.
	/// </summary>
	private void ResetToggleNodes()
	{
		int i;
		List<PanelMenuNodeSelectObject> nodeList = null;

		StopCoroutine("DelayedUpdateToggleNodes");
		
		// Reset Requirement Nodes
		nodeList = nodeObjects.FindAll(x => x.GetRequirements());
		for (i = 0; i < nodeList.Count; i++)
		{
			nodeList[i].ResetRequirements();
		}
		
		// Reset Ability Nodes
		nodeList = nodeObjects.FindAll(x => x.GetAbilities());
		for (i = 0; i < nodeList.Count; i++)
		{
			nodeList[i].ResetAbilities();
		}


	}
	
	/// <summary>
	/// Restarted by name so only one pulse loop runs at a time.
	/// </summary>
	private void UpdateToggleNodes(List<EpisodeNode> nodeData)
	{
		StopCoroutine("DelayedUpdateToggleNodes");
		StartCoroutine("DelayedUpdateToggleNodes", nodeData);
	}
	
	/// <summary>
	/// Collects live nodes whose status comes before UNLOCKED in enum order and that carry
	/// requirements or abilities. Requirement nodes are also marked eligible or not for the current
	/// team, and never eligible in preview. With none found the coroutine ends; otherwise it flips
	/// their highlight every 2.5 s until stopped.
	/// </summary>
	private IEnumerator DelayedUpdateToggleNodes(List<EpisodeNode> nodeData)
	{
		// Get Lock Nodes
		List<int> reqNodes = new List<int>();
		List<int> abilityNodes = new List<int>();
		string info = string.Empty;
		int i;
		
		for (i = 0; i < nodeObjects.Count; i++)
		{
			if (nodeObjects[i].Index < 0) continue;
			
			if (nodeObjects[i].Status < eStatus.UNLOCKED)
			{
				if (nodeObjects[i].GetRequirements())
				{
					reqNodes.Add(nodeObjects[i].Index);
					
					// Validate Requirements
					nodeObjects[i].ValidateRequirements(!previewActive && nodeData[i].GetEligible(GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterListForTeam(), (nodeObjects[i].Type == eNodeType.EMPTY_NODE), out info));
				}
			}
		}
		
		for (i = 0; i < nodeObjects.Count; i++)
		{
			if (nodeObjects[i].Index < 0) continue;
			
			if (nodeObjects[i].Status < eStatus.UNLOCKED)
			{
				if (nodeObjects[i].GetAbilities())
				{
					abilityNodes.Add(nodeObjects[i].Index);
				}
			}
		}

		// If no nodes to iterate on, return
		if (reqNodes.Count <= 0 && abilityNodes.Count <= 0)
		{
			yield break;
		}
		
		// Iterate Nodes in Cycle
		float timer = TIME_CYCLE;
		float timerMax = TIME_CYCLE;
		bool toggle = false;
		// Runs without end; ResetToggleNodes or the next UpdateToggleNodes stops it by name.
		while (true)
		{
			timer -= Time.deltaTime;
			
			// Tween
			if (timer <= 0.0f)
			{
				toggle = !toggle;
				
				// Pulsate Requirement Nodes
				for (i = 0; i < reqNodes.Count; i++)
				{
					GetNodeObject(reqNodes[i], false).ToggleRequirements(toggle);
				}
				
				// Pulsate Ability Nodes
				for (i = 0; i < abilityNodes.Count; i++)
				{
					GetNodeObject(abilityNodes[i], false).ToggleAbility(toggle);
				}
				
				// Reset
				timer = timerMax;
			}
			
			yield return 0;
		}
	}

	/// <summary>
	/// Applies the same eligibility marking as the pulse loop without pulsing; LoadNodes uses it
	/// while returning from a played node.
	/// </summary>
	private void ValidateRequirementNodes(List<EpisodeNode> nodeData)
	{
		int i;
		string info = string.Empty;

		for (i = 0; i < nodeObjects.Count; i++)
		{
			if (nodeObjects[i].Index < 0) continue;
			
			if (nodeObjects[i].Status < eStatus.UNLOCKED)
			{
				if (nodeObjects[i].GetRequirements())
				{
					// Validate Requirements
					nodeObjects[i].ValidateRequirements(!previewActive && nodeData[i].GetEligible(GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterListForTeam(), (nodeObjects[i].Type == eNodeType.EMPTY_NODE), out info));
				}
			}
		}
	}

	/// <summary>
	/// Waits for the clan join and loaded fight progress, checking every 5 s and giving up once
	/// more than 30 s have passed since timestamp, so the wait lasts at most about 35 s. It
	/// re-raises the connecting display when no fetch is running, then hides it and clears the
	/// flag. On success the nodes refresh, starting score polling only if the clan was not joined
	/// at the start; otherwise the events panel backs out.
	/// </summary>
	IEnumerator DelayedJoinClan(long timestamp)
	{
    	bool IsInitiallyLoaded = GameManager.Instance.CurrentAllianceEvent.FightProgressionData.IsLoaded;
		bool IsInitiallyJoinedClan = BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan;

		while (!BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan || !GameManager.Instance.CurrentAllianceEvent.FightProgressionData.IsLoaded)
		{
			if (GameManager.TimeInSeconds - timestamp > 30)
			{
				break;
			}
			
			if (!FetchingInProgress && GameManager.IsNetworkConnected() && !PopupManager.GetInstance.PopupActive)
			{
				FetchingInProgress = true;
				PanelConnecting.OnDisplayConnectEvent( I2.Loc.ScriptLocalization.Get("k_CONNECT_STATS") );
			}
			yield return new UnityEngine.WaitForSeconds(5);
		}

		if (PanelConnecting.OnHideConnectEvent != null)
		{
        	PanelConnecting.OnHideConnectEvent();
		}
        FetchingInProgress = false;

		if (BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan && GameManager.Instance.CurrentAllianceEvent.FightProgressionData.IsLoaded)
		{
			RefreshNodes(!IsInitiallyJoinedClan);
		}
		else if (PanelMenuEvents.OnEventsBackEvent != null)
		{
			PanelMenuEvents.OnEventsBackEvent();
		}
		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// Periodic co-op score refresh that waits delayOn in unscaled time, so a paused time scale
	/// does not stall it, then repeats every CoopEventAutoRefreshTime. A leaderboard fetch goes out
	/// when the scores are 3 s old or more, or when forced. Scores under 3 s old instead refresh
	/// the shared co-op data while the league runs, and if nothing is left in flight the nodes
	/// redraw at once. bForced stays fixed for the loop's lifetime.
	/// </summary>
	IEnumerator DelayedRefreshScores(bool bForced)
	{

		float timer = delayOn;

		while (true)
		{
			Debug.Log(" m_bClanInfoFetchingInProgress " + FetchingInProgress);

			while(timer >0)
			{
				timer -= Time.unscaledDeltaTime;
				yield return 0;
			}
			timer = GameManager.Instance.CoopEventAutoRefreshTime;

			if (!FetchingInProgress || bForced)
			{
				if (GameManager.Instance.CurrentAllianceEvent.IsCoopBased || GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
				{
					bool  bLeaderboardRecentlyUpdated  = false;
					RG_GameScores scores = GameManager.Instance.CurrentAllianceEvent.league.leaderboardConfigs[0].gameScores;
					bLeaderboardRecentlyUpdated = (scores != null) && (BriviTecMultiplayer.Instance.TimeInSeconds - scores.timestamp) < 3;

					if (  !bLeaderboardRecentlyUpdated ||  bForced )
					{
						Debug.Log("#### DelayedRefreshScores");
						FetchingInProgress = true;
						if (!UIManager.Instance.NodeSelectChatActive && !PopupManager.GetInstance.PopupActive && PanelConnecting.OnDisplayConnectEvent != null)
						{
							PanelConnecting.OnDisplayConnectEvent( I2.Loc.ScriptLocalization.Get("k_CONNECT_STATS") );
						}
						GameManager.Instance.EventManager.GetLeaderboards(GameManager.Instance.CurrentAllianceEvent);
					}
					else
					{
						if (GameManager.Instance.CurrentAllianceEvent.league.timeRemaining > 0)
						{
							FetchingInProgress = GameManager.Instance.CurrentAllianceEvent.coopTargets.RefreshCommonData(false);
							if ( FetchingInProgress && !UIManager.Instance.NodeSelectChatActive && !PopupManager.GetInstance.PopupActive && PanelConnecting.OnDisplayConnectEvent != null)
							{
								PanelConnecting.OnDisplayConnectEvent( I2.Loc.ScriptLocalization.Get("k_CONNECT_STATS") );
							}
							Debug.Log("#### RefreshCommonData" + FetchingInProgress );
						}
						if (!FetchingInProgress)
						{
							OnRefreshCoopNodes();
						}
					}				
					yield return new WaitForEndOfFrame();
				}
			}
		}
	}
	/// <summary>
	/// Event-set twin of DelayedRefreshScores with the same timing and 3 s freshness rule, but
	/// fresh scores trigger a clan info request and the redraw goes through OnRefreshEventSetNodes.
	/// </summary>
	IEnumerator DelayedRefreshAllianceEventSetScores(bool bForced)
	{
		
		float timer = delayOn;
		
		while (true)
		{
			Debug.Log(" m_bClanInfoFetchingInProgress " + FetchingInProgress);
			
			while(timer >0)
			{
				timer -= Time.unscaledDeltaTime;
				yield return 0;
			}
			timer = GameManager.Instance.CoopEventAutoRefreshTime;
			
			if (!FetchingInProgress || bForced)
			{
				if (GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
				{
					bool  bLeaderboardRecentlyUpdated  = false;
					RG_GameScores scores = GameManager.Instance.CurrentAllianceEvent.league.leaderboardConfigs[0].gameScores;
					bLeaderboardRecentlyUpdated = (scores != null) && (BriviTecMultiplayer.Instance.TimeInSeconds - scores.timestamp) < 3;
					
					if (  !bLeaderboardRecentlyUpdated ||  bForced )
					{
						Debug.Log("#### DelayedRefreshScores");
						FetchingInProgress = true;
						if (!UIManager.Instance.NodeSelectChatActive && !PopupManager.GetInstance.PopupActive && PanelConnecting.OnDisplayConnectEvent != null)
						{
							PanelConnecting.OnDisplayConnectEvent( I2.Loc.ScriptLocalization.Get("k_CONNECT_STATS") );
						}
						GameManager.Instance.EventManager.GetLeaderboards(GameManager.Instance.CurrentAllianceEvent);
					}
					else
					{
						if (GameManager.Instance.CurrentAllianceEvent.league.timeRemaining > 0)
						{
							FetchingInProgress = GameManager.Instance.CurrentAllianceEvent.FightProgressionData.GetClanInfo();		
							if (FetchingInProgress && !UIManager.Instance.NodeSelectChatActive && !PopupManager.GetInstance.PopupActive && PanelConnecting.OnDisplayConnectEvent != null)
							{
								PanelConnecting.OnDisplayConnectEvent( I2.Loc.ScriptLocalization.Get("k_CONNECT_STATS") );
							}
							Debug.Log("#### RefreshCommonData" + FetchingInProgress );
						}
						if (!FetchingInProgress)
						{
							OnRefreshEventSetNodes();
						}
					}				
					yield return new WaitForEndOfFrame();
				}
			}
		}
	}
	/// <summary>
	/// After a 0.2 s grace period, redraws which players stand on which event-set node; it stops
	/// early when no battle group is selected (difficulty index below 0).
	/// </summary>
	IEnumerator DelayedRefreshAllianceEventSetNodes()
	{
		// Give a small grace period to allow the game to sync with server
		yield return new WaitForSeconds(0.2f);
		if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
		{
			// Cancel update, battle group data is not available
			if (GameManager.Instance.CurrentAllianceEvent.AllianceModeData != null && 
			    GameManager.Instance.CurrentAllianceEvent.AllianceModeData.CurrentDifficultyIndex < 0)
			{
				yield break;
			}
			
			string username = AsyncGameManager.GetInstance != null ? AsyncGameManager.GetInstance.GetUserName() : string.Empty;
			
			string facebookId = BriviTecMultiplayer.Instance.CurrentPlayer.IsFBLinked ? BriviTecMultiplayer.Instance.CurrentPlayer.login.FB_ID : string.Empty;
			RG_LeaderboardConfig fightLBConfig = null;
			RG_LeaderboardConfig qualifyLBConfig = null;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(16);
			// Each leaderboard is classed as fight scores or not, and the last match of each kind
			// is kept.
			foreach (RG_LeaderboardConfig config in GameManager.Instance.CurrentAllianceEvent.league.leaderboardConfigs)
			{
				bool bIsFightScore = GameManager.Instance.CurrentAllianceEvent.IsFightScores(config.gameScores);
				if (bIsFightScore)
				{
					fightLBConfig = config;
				}
				else
				{
					qualifyLBConfig = config;
				}
			}
			
			// reset the state of all the allliance event set nodes
			for (int nodeIndex = 0; nodeIndex < nodeObjects.Count; nodeIndex++)
			{
				if (nodeObjects[nodeIndex].Index < 0) continue;
				
				// Reset Clan Node State
				nodeObjects[nodeIndex].ResetCoopNode();
				
				// Update Clan Node Data
				List<RG_GameScore> inclusives = new List<RG_GameScore>();
				
				// Determine cycle count based on Fight scores
				if (fightLBConfig != null && fightLBConfig.gameScores != null && fightLBConfig.gameScores.global != null)
				{
					int max = (int)fightLBConfig.gameScores.totalEntries;
					
					// This node iterates over only entries that we have, to not cycle thousands of records
					foreach (RG_GameScore gameScore in fightLBConfig.gameScores.global)
					{
						// The integer part of a score is the node it sits on, clamped into the
						// pool: score 3.9 goes to node 3, and with 20 pooled views score 25 goes
						// to node 19. Negative scores are skipped.
						int iNodeIndex = Mathf.FloorToInt (gameScore.score);
						
						if (iNodeIndex < 0) continue;
						
						if (Mathf.Clamp(iNodeIndex, 0, nodeObjects.Count - 1) == nodeIndex)
						{
							inclusives.Add(gameScore);
						}
					}
					
					// A copy is passed because inclusives is cleared right after.
					nodeObjects[nodeIndex].SetUsersAtNode(new List<RG_GameScore>(inclusives));
				}
				inclusives.Clear();
				inclusives = null;
			}
			
			// The connecting display is hidden and the fetch flag cleared only when an event set
			// was processed.
			if (PanelConnecting.OnHideConnectEvent != null)
			{
				PanelConnecting.OnHideConnectEvent();
			}
			FetchingInProgress = false;
		}
	}
	/// <summary>
	/// Co-op version of the node redraw. Besides placing players by score, it records each newly
	/// seen player in coopPlayerList, refreshes the shared target shown on co-op nodes, and
	/// requests the clan member list when that list holds fewer members than the leaderboard has
	/// entries. It is skipped while a fetch is running, but the connecting display and fetch flag
	/// are cleared on every exit.
	/// </summary>
	IEnumerator DelayedRefreshCoopNodes()
	{
		// Give a small grace period to allow the game to sync with server
		yield return new WaitForSeconds(0.2f);

		if (GameManager.Instance.CurrentAllianceEvent != null && !FetchingInProgress)
		{
			if (GameManager.Instance.CurrentAllianceEvent.IsCoopBased || GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
			{
				string username = AsyncGameManager.GetInstance != null ? AsyncGameManager.GetInstance.GetUserName() : string.Empty;
				
				string facebookId = BriviTecMultiplayer.Instance.CurrentPlayer.IsFBLinked ? BriviTecMultiplayer.Instance.CurrentPlayer.login.FB_ID : string.Empty;
				RG_LeaderboardConfig fightLBConfig = null;
				RG_LeaderboardConfig qualifyLBConfig = null;
				
				foreach (RG_LeaderboardConfig config in GameManager.Instance.CurrentAllianceEvent.league.leaderboardConfigs)
				{
					bool bIsFightScore = GameManager.Instance.CurrentAllianceEvent.IsFightScores(config.gameScores);
					if (bIsFightScore)
					{
						fightLBConfig = config;
					}
					else
					{
						qualifyLBConfig = config;
					}
				}
				
				// Iterate only by the nodes, don't iterate through all gamescores uncessarily as scoring is done in bulk
				for (int nodeIndex = 0; nodeIndex < nodeObjects.Count; nodeIndex++)
				{
					if (nodeObjects[nodeIndex].Index < 0) continue;
					
					// Reset Clan Node State
					nodeObjects[nodeIndex].ResetCoopNode();
					
					// Update Clan Node Data
					List<RG_GameScore> inclusives = new List<RG_GameScore>();
					
					// Determine cycle count based on Fight scores
					if (fightLBConfig != null && fightLBConfig.gameScores != null && fightLBConfig.gameScores.global != null)
					{
						int max = (int)fightLBConfig.gameScores.totalEntries;
						
						// This node iterates over only entries that we have, to not cycle thousands of records
						foreach (RG_GameScore gameScore in fightLBConfig.gameScores.global)
						{
							int iNodeIndex = Mathf.FloorToInt (gameScore.score);
							
							if (iNodeIndex < 0) continue;
							
							if (Mathf.Clamp(iNodeIndex, 0, nodeObjects.Count - 1) == nodeIndex)
							{
								inclusives.Add(gameScore);
								// Each player is added once, matched by user name.
								if (coopPlayerList.Find(x=> gameScore.IsMatched(x.UserName)) == null)
								{
									coopPlayerList.Add(new PlayerContribution(gameScore.userName, 0, gameScore.name, gameScore.country));
								}
							}
						}
						if (nodeObjects[nodeIndex].Type == eNodeType.ALLIANCE_COOP_NODE)
						{
							CooperativeTarget toBeDisplayedTarget = GameManager.Instance.CurrentAllianceEvent.coopTargets.GetTargetByFightIndex(nodeIndex);
							nodeObjects[nodeIndex].UpdateCoopNodes(nodeIndex, toBeDisplayedTarget);
						}
						nodeObjects[nodeIndex].SetUsersAtNode(new List<RG_GameScore>(inclusives));
					}
					inclusives.Clear();
					inclusives = null;
				}
				
				if (fightLBConfig != null && fightLBConfig.gameScores != null && 
				    fightLBConfig.gameScores.totalEntries > 0 &&
				    BriviTecMultiplayer.Instance.Clan != null && 
				    BriviTecMultiplayer.Instance.Clan.members.Count < fightLBConfig.gameScores.totalEntries)
				{
					BriviTecMultiplayer.Instance.GetClanMembers();
				}
			}
		}
		if (PanelConnecting.OnHideConnectEvent != null)
		{
			PanelConnecting.OnHideConnectEvent();
		}
		FetchingInProgress = false;
	}
	
	/// <summary>
	/// Only an active panel redraws; restarting the coroutine merges calls made within its 0.2 s
	/// delay into one pass.
	/// </summary>
	private void OnRefreshCoopNodes()
	{
		if (Active)
		{
			RefreshChat();
			StopCoroutine("DelayedRefreshCoopNodes");
		    StartCoroutine("DelayedRefreshCoopNodes");
		}
	}
	private void OnRefreshEventSetNodes()
	{
		if (Active)
		{
			RefreshChat();
			StopCoroutine("DelayedRefreshAllianceEventSetNodes");
		    StartCoroutine("DelayedRefreshAllianceEventSetNodes");
		}
	}
	/// <summary>
	/// Chat shows only for a started co-op event in PvE mode, with chat enabled, the clan joined
	/// with a live chat connection, and the team locked in.
	/// </summary>
	private bool IsChatConnected
	{
		get
		{
			return GameManager.Instance.IsCoopEventChatEnabled && GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && 
				    GameManager.Instance.CurrentAllianceEvent != null &&
				    GameManager.Instance.CurrentAllianceEvent.IsCoopEventInEvents && GameManager.Instance.CurrentAllianceEvent.league.Status == BriviTecMultiplayer.RG_LeagueStatus.Started &&
				    BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan && BriviTecMultiplayer.Instance.CurrentPlayer.clan.IsChatConnected && 
				    !GameManager.Instance.MyPlayerData.CurrentTeam.TeamEditable;
		}
	}
	private void RefreshChat()
	{
		if (IsChatConnected)
		{
			chatObject.EnableChat();
		}
	}
	/// <summary>
	/// For co-op events, merges players seen on nodes into the global contribution list by
	/// case-insensitive name match, adding new names and updating the country of known ones, then
	/// shows that list with the clicked node's scores. Event sets show only the scores.
	/// </summary>
	private void OnDisplayPlayerList(List<RG_GameScore> a_gameScores)
	{

		if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.IsCoopBased)
		{
			List<CoopPlayerStats> globalList = GameManager.Instance.CurrentAllianceEvent.coopTargets.GetTotalPlayerList();

			foreach (PlayerContribution player in coopPlayerList)
			{
				CoopPlayerStats coopPlayer = null;
				if( globalList != null && globalList.Count > 0)
					coopPlayer = globalList.Find(x=> x.UserName.ToLower() == player.UserName.ToLower());
				if(coopPlayer == null)
					globalList.Add(new CoopPlayerStats(player));
				else
					coopPlayer.Country = player.country;
			}

			PanelPopupNodePlayers nodePop =  PopupManager.GetInstance.ActivatePopUp<PanelPopupNodePlayers>("PanelPopupNodePlayers", string.Empty, null);
			nodePop.ShowPopup( I2.Loc.ScriptLocalization.Get("k_POP_TEAM_NODE_TITLE"), globalList, a_gameScores);
		}
		else if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
		{
			PanelPopupNodePlayers nodePop =  PopupManager.GetInstance.ActivatePopUp<PanelPopupNodePlayers>("PanelPopupNodePlayers", string.Empty, null);
			nodePop.ShowPopup( I2.Loc.ScriptLocalization.Get("k_POP_TEAM_NODE_TITLE"), a_gameScores);
		}
	}
	/// <summary>
	/// Battle group previews hide the edit-team button.
	/// </summary>
	private void OnBattleGroupPreview()
	{
		buttonTeam.SetActive(false);
	}

	#endregion
	#region View Action Methods

	/// <summary>
	/// Taps made during a panel transition are dropped.
	/// </summary>
	private void OnSelectNode(int index)
	{
		// Prevent from being clicked when a transition is happening
		if (InTransition)
		{
			return;
		}
		// Select team node
		SelectNode(index);
	}
	
	private void OnSelectTeam(int index)
	{
		// Prevent from being clicked when a transition is happening
		if (InTransition)
		{
			return;
		}
		// Select team node
		SelectTeam(index);
	}
	
	/// <summary>
	/// Routes through SelectNode with -1, which invokes the callback with -1 and -1.
	/// </summary>
	private void OnButton_EditTeam()
	{
		// Prevent from being clicked when a transition is happening
		if (InTransition)
		{
			return;
		}
		
		// Invoke a manual node index refresh
		SelectNode(-1);
	}

	private void OnQuitEpisode()
	{
		// Base OnQuitEpisode - reverts team and clears variables & badge
		OnButton_Quit();
	}

	private void OnProgressNode(System.Action callback)
	{
		StartCoroutine("DelayedProgressNode", callback);
	}

	/// <summary>
	/// Post-fight reveal: waits for any centring spring to settle, locks transitions, flares the
	/// played node to its saved status and waits for the shard tally. It then reveals the children
	/// (by ascending y, 0.5 s apart) or the next node with their saved status, restarts the
	/// requirement pulse, and unlocks transitions before calling back.
	/// </summary>
	private IEnumerator DelayedProgressNode(System.Action callback)
	{
		SpringPanel spring = panelNodeScroll.GetComponent<SpringPanel>();
		while (spring != null && spring.enabled)
		{
			yield return 0;
		}

		// Lock transitions
		nodeTransitionActive = true;

		// Neck Flare
		yield return new WaitForSeconds(TIME_TRANSITION);
		nodeObjects[nodeIndex].UpdateNode(GetNodeStatus(nodeIndex), true);
		yield return new WaitForSeconds(TIME_UNLOCK);

		// Tally Shards; wait for completions
		shardObject.TallyShards(nodeObjects[nodeIndex], mode, episodeDifficulty);
		do
		{
			yield return 0;
		}
		while (shardObject.TallyActive);

		if (nodeBranching)
		{
			// Cache node children
			List<EpisodeNode> childNodes = nodeObjects[nodeIndex].Data.m_children;
			if (childNodes != null)
			{
				// Sort nodes by y axis
				childNodes.Sort( (x, y) => (x.m_positions.y).CompareTo(y.m_positions.y));
			}

			int max = (childNodes != null) ? childNodes.Count : 0;
			for (int i = 0; i < max; i++)
			{
				// Center on child node
				CenterNode(childNodes[i].m_id);

				// Neck Flare
				nodeObjects[childNodes[i].m_id].UpdateNode(GetNodeStatus(childNodes[i].m_id), true);
				yield return new WaitForSeconds(TIME_REWARD);
			}
		}
		else if (nodeIndex + 1 < nodeCount)
		{
			// Center on node
			CenterNode(nodeIndex + 1);

			// Neck Flare
			nodeObjects[nodeIndex + 1].UpdateNode(GetNodeStatus(nodeIndex + 1), true);
			yield return new WaitForSeconds(TIME_UNLOCK);
		}

		// Cache node requirements
		UpdateToggleNodes(episodeData.GetDifficulty((int)episodeDifficulty).Nodes);

		// Unlock transitions
		nodeTransitionActive = false;
		if (callback != null)
		{
			callback();
		}
	}

	private void OnProgressRival()
	{
		StoryModeProgressionData pdata = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);
		rivalObject.EnableRival(pdata.CurrentRivalCharacter, pdata.CurrentRivalRarity, true);
	}

	/// <summary>
	/// Cycles small, medium, large and back to small, on branch maps only.
	/// </summary>
	private void OnButton_Zoom()
	{
		// Skip for non-branch nodes
		if (InTransition || !nodeBranching)
		{
			return;
		}

		// Cycle zoom
		eNodeZoom zoom = nodeBranchZoom + 1;
		if (zoom == eNodeZoom.MAX) zoom = eNodeZoom.ZOOM_SMALL;

		ScaleNodeScrolling(zoom);
	}
	
	/// <summary>
	/// Asks the player to confirm leaving; the title and text depend on the mode, with co-op PvE
	/// events using the alliance wording.
	/// </summary>
	private void OnButton_Quit()
	{
		// Prevent from being clicked when a transition is happening
		if (InTransition)
		{
			return;
		}
		
		// Setup strings
		string title = string.Empty, info = string.Empty;
		switch (mode)
		{
		case eGameMode.STORY_MODE:
			title = I2.Loc.ScriptLocalization.Get("k_POP_QUIT_EPISODE");
			info = I2.Loc.ScriptLocalization.Get("k_POP_QUIT_EPISODE_INFO");
			break;
		case eGameMode.PVE_EVENT:
			if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.IsCoopBased)
			{
				title = I2.Loc.ScriptLocalization.Get("k_POP_QUIT_ALLIANCE_EVENT");
				info = I2.Loc.ScriptLocalization.Get("k_POP_QUIT_ALLIANCE_EVENT_INFO");
			}
			else
			{
				title = I2.Loc.ScriptLocalization.Get("k_POP_QUIT_EVENT");
				info = I2.Loc.ScriptLocalization.Get("k_POP_QUIT_EVENT_INFO");	
			}
			break;
		case eGameMode.PVP_RIVAL:
			title = I2.Loc.ScriptLocalization.Get("k_POP_QUIT_RIVAL");
			info = I2.Loc.ScriptLocalization.Get("k_POP_QUIT_RIVAL_INFO");
			break;
		case eGameMode.ALLIANCE_EVENT:
			title = I2.Loc.ScriptLocalization.Get("k_POP_QUIT_ALLIANCE_EVENT");
			info = I2.Loc.ScriptLocalization.Get("k_POP_QUIT_ALLIANCE_EVENT_INFO");
			break;
		}
		
		// Show popup
		PanelPopupYesNo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo", "Quit", OnPopupButtonPressed);
		popup.ShowPopup(title, info, I2.Loc.ScriptLocalization.Get("k_BUTTON_CANCEL"), I2.Loc.ScriptLocalization.Get("k_BUTTON_QUIT"), false);
	}
	
	/// <summary>
	/// Shared popup handler. For the Quit tag, the right button forfeits (analytics, then
	/// ResetProgress) and the left button cancels with analytics only, and both close the popup.
	/// For other tags, such as the requirement and ability popups, the close button returns without
	/// ClosePopup and other buttons close it.
	/// </summary>
	private void OnPopupButtonPressed(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		// Cached Member Variables
		PopUpBase pop = (PopUpBase)typeobj;
		
		// Handle based on tag
		switch (tag)
		{
		case "Quit":

			// Handle based on button press
			switch (buttonclicktype)
			{
			case PopupButtonClick.RightButtonClick:
				
				// Forfeit
				switch (mode)
				{
				case eGameMode.STORY_MODE: 
					if (GameManager.Instance.StoryModeMgr.IsExtendedStory())
					{
						RGA.OnSPVE_Exit_Episode_EXT(true, true);
					}
					else
					{
						RGA.OnPVE_Exit_Episode(true, true);
					}
					break;

				case eGameMode.PVE_EVENT: 
					RGA.OnEvent_Exit_Episode(true, true);
					break;
				}

				ResetProgress();
				
				break;
				
			case PopupButtonClick.LeftButtonClick:
				
				// RGA
				switch (mode)
				{
				case eGameMode.STORY_MODE: 
					if (GameManager.Instance.StoryModeMgr.IsExtendedStory())
					{
						RGA.OnSPVE_Exit_Episode_EXT(true, false);
					}
					else
					{
						RGA.OnPVE_Exit_Episode(true, false);
					}
					break;
					
				case eGameMode.PVE_EVENT: 
					RGA.OnEvent_Exit_Episode(true, false);
					break;
				}
				
				break;
			}
			
			break;
		
		default:
			if (buttonclicktype == PopupButtonClick.CloseButtonClick)
			{
				return;
			}
			break;
		}
		
		pop.ClosePopup();
	}

	#endregion

	#region Chat
	
	/// <summary>
	/// Opens the chat panel with the current alliance event, or null, when chat is enabled and no
	/// transition is running.
	/// </summary>
	private void OnButton_Chat()
	{
		if (InTransition || !GameManager.Instance.IsCoopEventChatEnabled)
			return;

		EventData data = (GameManager.Instance.CurrentAllianceEvent != null) ? GameManager.Instance.CurrentAllianceEvent : null;

		if (PanelMenuNodeSelectChat.OnDisplayChatEvent != null)
		{
			PanelMenuNodeSelectChat.OnDisplayChatEvent(true, true, data);
		}
	}
	#endregion

	#region OnButton_Cheat
	private void OnButton_Cheat()
	{
		UIManager.Instance.ShowAICheatMenu();
	}
	#endregion

	/// <summary>
	/// The chat callbacks enable the chat widget only while the panel is active and the chat
	/// conditions hold.
	/// </summary>
	private void OnJoinChatServerSuccessEvent(List<RG_ChatChannel> channels, string tag)
	{
		if (Active && IsChatConnected)
		{
			chatObject.EnableChat();
		}
	}
	private void OnChatChannelsRefreshedEvent(List<RG_ChatChannel> channels)
	{
		if (Active && IsChatConnected )
		{
			chatObject.EnableChat();
		}	
	}
	private void OnChatUnread(int count)
	{
		chatObject.SetBadge(count);
	}
	/// <summary>
	/// Applies each node's dynamic abilities to its opponents once; the per-node flag keeps a
	/// reload of the same episode from stacking them.
	/// </summary>
	private void HandleDynamicNodeAbility(List<EpisodeNode> a_nodes)
	{
		for (int nodeIndex = 0; nodeIndex < a_nodes.Count; nodeIndex++)
		{
			if (!a_nodes[nodeIndex].m_isDynamicAbilityLoaded)
			{
				AddDynamicAbility(a_nodes[nodeIndex].m_dynamicAbility, a_nodes[nodeIndex].GetAllOpponentsList(), true);
				a_nodes[nodeIndex].m_isDynamicAbilityLoaded = true;
			}					
		}
	}
	
	/// <summary>
	/// Adds every opponent-targeted ability group to each opponent that has character details and
	/// records it in the node or episode list, then refreshes abilities on all opponents. A null or
	/// empty opponent list does nothing.
	/// </summary>
	private void AddDynamicAbility(DynamicAbility a_abilities, List<OpponentData> a_opponentList, bool a_isNodeAbility)
	{
		DynamicAbilityGroup abilityGroup;
		if (a_opponentList == null || a_opponentList.Count <= 0)
			return;
		
		// for each group
		for (int groupIndex = 0; groupIndex < a_abilities.m_abilityGroupList.Count; groupIndex++)
		{
			abilityGroup = a_abilities.m_abilityGroupList[groupIndex];
			
			// for each list
			if (abilityGroup.m_isForOpponent)
			{
				for (int opponentIndex = 0; opponentIndex < a_opponentList.Count; opponentIndex++)
				{
					if (a_opponentList[opponentIndex] != null && a_opponentList[opponentIndex].m_characterDetails != null)
					{
						a_opponentList[opponentIndex].m_characterDetails.AddDynamicAbility(abilityGroup, a_isNodeAbility);
						if (a_isNodeAbility)
						{
							a_opponentList[opponentIndex].m_nodeAbilityList.Add(abilityGroup);
						}
						else
						{
							a_opponentList[opponentIndex].m_episodeAbilityList.Add(abilityGroup);
						}
					}
				}
			}
		}
		
		for (int opponentIndex = 0; opponentIndex < a_opponentList.Count; opponentIndex++)
		{
			a_opponentList[opponentIndex].m_characterDetails.RefreshCharAbilities();
		}
	}

	/// <summary>
	/// Episode-wide version: applies the difficulty's ability groups to every node's opponents as
	/// episode abilities, then sets the difficulty flag so this runs once.
	/// </summary>
	private void HandleDynamicEpisodeAbility(EpisodeDifficulty a_difficulty, List<EpisodeNode> a_nodes)
	{
		if (!a_difficulty.m_isDynamicAbilityLoaded)
		{
			for (int nodeIndex = 0; nodeIndex < a_nodes.Count; nodeIndex++)
			{
				AddDynamicAbility(a_difficulty.m_dynamicAbility, a_nodes[nodeIndex].GetAllOpponentsList(), false);
			}		
			a_difficulty.m_isDynamicAbilityLoaded = true;
		}

	}
}
