/*
 * Drives the story-mode menu as a state machine that takes the player from choosing a story in a
 * horizontal carousel, through episode or difficulty selection, node, team and squad selection,
 * and finally starts a fight. The static Action fields are the inbound event hooks:
 * InitializePanel subscribes this instance's handlers and DestroyPanel removes them. Every screen
 * change goes through AttemptChangeState, which hides the outgoing screen, shows the incoming one
 * and only then records the new state, while PrepareEnablePanel re-shows whichever state was
 * current when the panel comes back. Selection indices are read from, and written back to, the
 * per-story progression data held by GameManager, mainly through RefreshData. After a fight, the
 * static nodeProgress fields put the panel into a progress mode in which DelayedStoryProgress
 * plays reward popups one after another, reports analytics, advances progression and returns to
 * the modes or episode screen.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelMenuStory : PanelBase {

	/// <summary>
	/// Static hooks other code invokes to reach the live panel; each stays null until
	/// InitializePanel subscribes, so invoking one with no subscriber throws unless the caller
	/// checks.
	/// </summary>
	public static Action OnStoryBackEvent;
	/// <summary>
	/// First argument becomes the StoryModeMgr story index (-1 selects the story returned by
	/// GetStory(-1)); the second is a season index, applied only when the story index is 0 or more.
	/// </summary>
	public static Action<int,int> OnStoryModeSelectEvent;
	/// <summary>
	/// Routed to ShiftModes, which expands or collapses the carousel entry for the given story
	/// index.
	/// </summary>
	public static Action<int,bool> OnStoryModeShiftEvent;
	/// <summary>
	/// Opens the season rewards popup for a story; indices of -1 or lower are ignored.
	/// </summary>
	public static Action<int> OnStoryModeRewardsEvent;
	/// <summary>
	/// Raised when the node-select view reports progress; it either runs the full
	/// DelayedStoryProgress sequence or finishes at once, depending on stateProgress.
	/// </summary>
	public static Action OnStoryProgressEvent;
	public static Action OnStoryProgressResetEvent;

	// INTRO TWEENS
	private const float TIME_MODE_SHIFT = 0.35f;
	
	// MODE PROPERTIES
	private const float HEIGHT_MODE = 768;
	/// <summary>
	/// Number of season mode objects built up front in InitModes, on top of the first and last mode
	/// objects.
	/// </summary>
	private const int INIT_MODES = 3;
	/// <summary>
	/// Width an expanded carousel entry occupies; the gap to WIDTH_MODE_INACTIVE, 1172 - 512 = 660,
	/// is the distance ShiftModes moves later entries.
	/// </summary>
	private const float WIDTH_MODE_ACTIVE = 1172;
	private const float WIDTH_MODE_INACTIVE = 512;

    [Header("Modes")]
	public PanelBase panelModes;
	/// <summary>
	/// Raised by 48 units in InitModes when UIManager.ResolutionX is set.
	/// </summary>
	public GameObject widgetModesScroll;
	/// <summary>
	/// Clipping panel of the carousel; its rect is sized to widthModes by HEIGHT_MODE and
	/// ShiftModes springs it to centre an entry.
	/// </summary>
	public UIPanel panelModesScroll;
	/// <summary>
	/// Drag area kept the same size as the clipping panel, both its widget width and its
	/// BoxCollider.
	/// </summary>
	public UIWidget widgetModesDrag;
	/// <summary>
	/// Parent of every mode object; its local position is set to offsetModes by LoadModes.
	/// </summary>
	public GameObject objModes;

    [Header("VFX")]
    public ParticleSpawnner vfxSeason;
    public ParticleSpawnner vfxEpisode;

	/// <summary>
	/// Set by LoadModes to count - 1, which equals the ExtendedStoryList count.
	/// </summary>
	private int countModes = 0;
	/// <summary>
	/// Visible carousel width: UIManager.RelativeSize.x, reduced by 176 when ResolutionX is set.
	/// </summary>
	private float widthModes = 0;
	/// <summary>
	/// Local position of objModes; LoadModes sets its x and ShiftModes adds it to entry positions
	/// when computing the scroll target.
	/// </summary>
	private Vector3 offsetModes;
	/// <summary>
	/// Created only when UIManager.ResolutionX is set, so every use of it sits behind the same
	/// check.
	/// </summary>
	private PanelMenuEdgeObject edgeObject;
	/// <summary>
	/// Slot 0 holds the GetStory(-1) entry and slot i + 1 the entry for story i; GetModeObject
	/// appends new slots on demand.
	/// </summary>
	private List<PanelMenuStoryModeObject> modeObjects;
	/// <summary>
	/// Kept outside modeObjects and always laid out after the last story entry, with index -2 and
	/// no story data.
	/// </summary>
	private PanelMenuStoryModeObject modeUnavailableObject;

	/// <summary>
	/// Starts at NONE; only AttemptChangeState assigns it, and never back to NONE.
	/// </summary>
	private eStoryState _state = eStoryState.NONE;
	private bool stateLoading;
	/// <summary>
	/// True from OnStoryProgressBegin until OnStoryProgressComplete; it blocks selections and back
	/// navigation, stops AttemptChangeState from calling StopAllCoroutines, and changes the
	/// background toggle in OnStateChange.
	/// </summary>
	private bool stateProgress;
	/// <summary>
	/// True for the single frame in which DelayedSquadSelectTeam stores and saves the chosen team;
	/// the input handlers ignore clicks while it is set.
	/// </summary>
	private bool stateEnergy;
	private bool stateProgressRewards;
	private bool stateTutorial;
	private bool starChestInit;
	private bool starChestEnabled = true;
	private int starAdd;
	private int starMax;

	/// <summary>
	/// Cached copy of StoryModeMgr.StoryIndex; -1 selects the story returned by GetStory(-1).
	/// Several methods read the manager directly into a local of the same name instead.
	/// </summary>
	private int storyIndex;
	/// <summary>
	/// seasonIndex, episodeIndex, seasonData, episodeData and episodeDifficulty are filled by
	/// RefreshData; RefreshData(true) can point them at the episode just finished rather than the
	/// current one.
	/// </summary>
	private int seasonIndex;
	private int episodeIndex;
	private int nodeIndex;
	/// <summary>
	/// Cast from the progression's CurrentDifficultyIndex and used as an index into
	/// episodeData.m_difficulty.
	/// </summary>
	private eDifficulty episodeDifficulty;
	private SeasonData seasonData;
	private EpisodeData episodeData;
	/// <summary>
	/// Fight within the selected node, set by OnNodeSelect and used by SELECT_SQUAD and
	/// DelayedSquadSelect.
	/// </summary>
	private int fightIndex;

	/// <summary>
	/// Static, so it outlives this instance and the fight; it is set from outside through
	/// NodeProgress and read by PrepareEnablePanel to enter progress mode.
	/// </summary>
	private static bool nodeProgress;
	/// <summary>
	/// Reset on every RefreshData call and set only when RefreshData(true) finds the episode index
	/// has wrapped into a new season.
	/// </summary>
	private static bool seasonProgress;
	/// <summary>
	/// Node to reopen after a fight; -1 means none, and PrepareEnablePanel then drops nodeProgress.
	/// </summary>
	private static int nodeProgressIndex = -1;
	/// <summary>
	/// Difficulty captured in DelayedSquadSelect before the fight so that RefreshData(true) can
	/// restore it afterwards.
	/// </summary>
	private static int nodeProgressDifficulty = 0;

	public bool StateTutorial
	{
		get{ return stateTutorial; }
		set{ stateTutorial = value; }
	}

	/// <summary>
	/// Setting State goes through AttemptChangeState; the change is instant exactly when the panel
	/// is not active.
	/// </summary>
	public eStoryState State
	{
		get{ return _state; }
		set
		{
			AttemptChangeState(value, (Active == false) || false);
		}
	}

	public eDifficulty Difficulty
	{
		get{ return episodeDifficulty; }
	}

	/// <summary>
	/// Writable from outside so other code can request the post-fight progress sequence on the next
	/// enable.
	/// </summary>
	public static bool NodeProgress
	{
		get{ return nodeProgress; }
		set{ nodeProgress = value; }
	}

	public static bool SeasonProgress
	{
		get{ return seasonProgress; }
	}

	public static int NodeProgressIndex
	{
		get{ return nodeProgressIndex; }
		set{ nodeProgressIndex = value; }
	}

	#region INITIALISE

	/// <summary>
	/// Builds the carousel objects before subscribing the static hooks. Each call adds another
	/// subscription, so it has to be paired one-to-one with DestroyPanel.
	/// </summary>
	public override void InitializePanel()
	{
		InitModes();

		OnStoryBackEvent += OnStoryBack;
		OnStoryModeSelectEvent += OnStoryModeSelect;
		OnStoryModeShiftEvent += OnStoryModeShift;
		OnStoryModeRewardsEvent += OnStoryModeRewards;
		OnStoryProgressEvent += OnStoryProgress;
		OnStoryProgressResetEvent += OnStoryProgressReset;
	}

	/// <summary>
	/// Removes exactly the handlers InitializePanel added; afterwards the hooks no longer reach
	/// this instance.
	/// </summary>
	public override void DestroyPanel()
	{
		OnStoryBackEvent -= OnStoryBack;
		OnStoryModeSelectEvent -= OnStoryModeSelect;
		OnStoryModeShiftEvent -= OnStoryModeShift;
		OnStoryModeRewardsEvent -= OnStoryModeRewards;
		OnStoryProgressEvent -= OnStoryProgress;
		OnStoryProgressResetEvent -= OnStoryProgressReset;
	}

	#endregion

	#region STATE MACHINE

	/// <summary>
	/// Runs each time the panel is shown. It first syncs GameManager's current mode, season and
	/// episode with saved progression, then either enters the post-fight progress flow or re-shows
	/// the screen of the current _state.
	/// </summary>
	public override void PrepareEnablePanel(bool instant)
	{
		GameManager gameManager = GameManager.Instance;

		storyIndex = gameManager.StoryModeMgr.StoryIndex;

		gameManager.CurrentMode = eGameMode.STORY_MODE;
		// Indexes SeasonList and _EpisodeData directly with the saved indices, so saved
		// progression must stay within the story's bounds.
		gameManager.CurrentSeason = gameManager.StoryModeMgr.GetStory( storyIndex ).SeasonList[ gameManager.ProgressionData.GetStoryModeData(storyIndex).CurrentSeasonIndex ];
		gameManager.CurrentEpisode = gameManager.CurrentSeason._EpisodeData[ gameManager.ProgressionData.GetStoryModeData(storyIndex).CurrentEpisodeIndex ];
		nodeIndex = gameManager.ProgressionData.GetStoryModeData(storyIndex).CurrentNodeIndex;

		gameManager.RateUsManager.ShowPopup();

		PanelMenuSubNavigation.OnSubNavigationNavEvent( -1, null, null );
		UIManager.Instance.ToggleCamera( MenuManager.CameraState.FIGHT );
		MenuManager.OnCameraBlurEvent( false );

		// The progress path is taken only when the menu is in the STORY state and nodeProgress was
		// set before the panel opened.
		if( UIManager.StateMenu == UIManager.MenuState.STORY )
		{
			if( nodeProgress )
			{
				nodeIndex = nodeProgressIndex;
				// A negative stored node means there is nothing to reopen, so the flag is cleared
				// and the normal flow below runs.
				if( nodeIndex < 0 )
				{
					nodeProgress = false;
				}
				else
				{
					// OnStoryProgressBegin runs before the state change so that RefreshData(true)
					// has already pointed the episode fields at the finished episode that
					// ShowNodeSelect displays. The return skips CheckForPopups, so no upgrade
					// popup interrupts the progress sequence.
					OnStoryProgressBegin();
					AttemptChangeState( eStoryState.SELECT_NODE, instant );
					return;
				}
			}
		}

		// For any screen past the carousel, progression may have changed while the panel was
		// hidden, so the fields are re-read before the screen is shown again.
		if( State != eStoryState.NONE && State != eStoryState.MODES )
		{
			RefreshData( false );
		}

		// The current state's screen is shown directly here because AttemptChangeState returns
		// early when the state does not change, and PrepareDisablePanel hid the screen while
		// leaving _state as it was.
		switch( _state )
		{
			// First open: a team that cannot be edited goes straight to node selection, with data
			// loaded first; otherwise the carousel is shown.
			case eStoryState.NONE:
			{
				if( gameManager.MyPlayerData.MyTeam.GetTeam( eGameMode.STORY_MODE ).TeamEditable == false )
				{
					RefreshData( false );
					AttemptChangeState( eStoryState.SELECT_NODE, instant );
				}
				else
				{
					AttemptChangeState( eStoryState.MODES, instant );
				}
			}
			break;

			case eStoryState.MODES:
			{
				if( UIManager.ResolutionX )
				{
					edgeObject.EnableEdge( instant ? 0f : panelModes.delayOn );
				}

				panelModes.Enable( instant );
				LoadModes();
			}
			break;

			case eStoryState.SELECT_EPISODE:
			{
				// Stories 0 and up show the episode list for the season; the story at -1 shows
				// difficulty selection for the current episode instead.
				if( storyIndex > -1 )
				{
					UIManager.Instance.ShowEpisodeSelect( eGameMode.STORY_MODE, seasonData, storyIndex, seasonIndex, OnEpisodeSelect );
				}
				else
				{
					UIManager.Instance.ShowDifficultySelect( eGameMode.STORY_MODE, episodeData, episodeIndex, OnDifficultySelect );
				}
			}
			break;

			case eStoryState.SELECT_NODE:
			{
				UIManager.Instance.ShowNodeSelect( eGameMode.STORY_MODE, episodeData, seasonIndex, episodeIndex, episodeDifficulty, nodeIndex, nodeProgress, OnNodeSelect );
			}
			break;

			case eStoryState.SELECT_TEAM:
			{
				UIManager.Instance.ShowSquadSelectTeam( eGameMode.STORY_MODE, episodeData, episodeDifficulty, 5, NorneRex.CurrencyType.Default, null, OnSquadSelectTeam, OnSquadPreview );
			}
			break;

			case eStoryState.SELECT_SQUAD:
			{
				// Needs nodeIndex and fightIndex to be valid for the current episode and
				// difficulty; both come from OnNodeSelect.
				UIManager.Instance.ShowSquadSelect( eGameMode.STORY_MODE, episodeDifficulty, gameManager.MyPlayerData.CurrentTeam.GetCharacters(), episodeData.m_difficulty[ (int)episodeDifficulty ].Nodes[ nodeIndex ], fightIndex, OnSquadSelect );
			}
			break;
		}

		// Reapplies the menu substate and backgrounds for the state that is now shown.
		OnStateChange( (int)State );
		this.CheckForPopups();
	}

	/// <summary>
	/// Hides only the screen of the current state and leaves _state unchanged, so
	/// PrepareEnablePanel can restore the same screen later.
	/// </summary>
	public override void PrepareDisablePanel(bool instant)
	{
		switch( _state )
		{
			case eStoryState.MODES:     panelModes.Disable( instant ); break;
			case eStoryState.SELECT_EPISODE:	UIManager.Instance.HideEpisodeSelect(); break;
			case eStoryState.SELECT_NODE:		UIManager.Instance.HideNodeSelect(); break;
			case eStoryState.SELECT_TEAM:	UIManager.Instance.HideSquadSelectTeam(); break;
			case eStoryState.SELECT_SQUAD:		UIManager.Instance.HideSquadSelect(); break;
		}
	}

	/// <summary>
	/// Order matters: the outgoing screen is hidden, the incoming one is shown, and _state is
	/// assigned last, so while the Show calls run _state still holds the old state.
	/// </summary>
	private void AttemptChangeState( eStoryState newState, bool instant )
	{
		// NONE is never entered, so once the first change has happened the panel always has a
		// screen state.
		if( newState == eStoryState.NONE )
		{
			return;
		}

		// Runs before the same-state check, so setting State to its current value still refreshes
		// the substate and backgrounds.
		OnStateChange( (int)newState );

		if( _state == newState )
		{
			return;
		}

		// Pending delayed steps for the old screen are cancelled, except during progress mode,
		// because DelayedStoryProgress sets State itself and must keep running.
		if( !stateProgress )
		{
			StopAllCoroutines();
		}

		switch( _state )
		{
			case eStoryState.MODES:
			{
				if( UIManager.ResolutionX )
				{
					edgeObject.DisableEdge( instant ? 0f : panelModes.delayOff );
				}

				panelModes.Disable( instant );
			}
			break;

			case eStoryState.SELECT_EPISODE:	UIManager.Instance.HideEpisodeSelect(); break;
			case eStoryState.SELECT_NODE:		UIManager.Instance.HideNodeSelect(); break;
			case eStoryState.SELECT_TEAM:	UIManager.Instance.HideSquadSelectTeam(); break;
			case eStoryState.SELECT_SQUAD:		UIManager.Instance.HideSquadSelect(); break;
		}

		switch( newState )
		{
			case eStoryState.NONE:
				break;

			case eStoryState.MODES:
			{
				if( UIManager.ResolutionX )
				{
					edgeObject.EnableEdge( instant ? 0f : panelModes.delayOn );
				}

				panelModes.Enable( instant );
				LoadModes();
			}
			break;

			case eStoryState.SELECT_EPISODE:
			{
				if( storyIndex > -1 )
				{
					UIManager.Instance.ShowEpisodeSelect( eGameMode.STORY_MODE, seasonData, storyIndex, seasonIndex, OnEpisodeSelect );
				}
				else
				{
					UIManager.Instance.ShowDifficultySelect( eGameMode.STORY_MODE, episodeData, episodeIndex, OnDifficultySelect );
				}
			}
			break;

			case eStoryState.SELECT_NODE:
			{
				UIManager.Instance.ShowNodeSelect( eGameMode.STORY_MODE, episodeData, seasonIndex, episodeIndex, episodeDifficulty, nodeIndex, nodeProgress, OnNodeSelect );
			}
			break;

			case eStoryState.SELECT_TEAM:
			{
				UIManager.Instance.ShowSquadSelectTeam( eGameMode.STORY_MODE, episodeData, episodeDifficulty, 5, NorneRex.CurrencyType.Default, null, OnSquadSelectTeam, OnSquadPreview );
			}
			break;

			case eStoryState.SELECT_SQUAD:
			{
				UIManager.Instance.ShowSquadSelect( eGameMode.STORY_MODE, episodeDifficulty, GameManager.Instance.MyPlayerData.CurrentTeam.GetCharacters(), episodeData.m_difficulty[ (int)episodeDifficulty ].Nodes[ nodeIndex ], fightIndex, OnSquadSelect );
			}
			break;
		}

		_state = newState;
	}

	private void OnStateChange( int state )
	{
		eStoryState subState = (eStoryState)state;

		// SELECT_NODE is reported as MODES unless the current team is editable; for example, with
		// a team that cannot be edited, node selection is announced to the menu as MODES.
		UIManager.OnMenuSubstateChangeEvent( ( subState != eStoryState.SELECT_NODE || (subState == eStoryState.SELECT_NODE && GameManager.Instance.MyPlayerData.CurrentTeam.TeamEditable == true) )? state: (int)eStoryState.MODES );

		// The squad screen shows the arena of the selected episode; every other state shows the
		// story-mode background.
		switch( subState )
		{
		case eStoryState.SELECT_TEAM:
			MenuManager.OnStageBackgroundEvent( eGameMode.STORY_MODE );
			break;
		case eStoryState.SELECT_SQUAD:
			MenuManager.OnStageArenaEvent( episodeData.m_arenaType );
			break;
		default:
			MenuManager.OnStageBackgroundEvent( eGameMode.STORY_MODE );
			break;
		}

		switch( subState )
		{
			case eStoryState.MODES:
			case eStoryState.SELECT_EPISODE:
			case eStoryState.SELECT_NODE:
			default:
				// During progress mode the second argument is false, unlike outside it.
				UIManager.Instance.ToggleBackground( true, !stateProgress );
				break;

			case eStoryState.SELECT_TEAM:
				UIManager.Instance.ToggleBackground( true, false );
				break;

			case eStoryState.SELECT_SQUAD:
				UIManager.Instance.ToggleBackground( false, false );
				break;
		}
	}
	#endregion
	
	#region DATA

	/// <summary>
	/// The parameter shadows the static nodeProgress. With false, every field follows the current
	/// progression; with true, the fields are moved back to the episode that was just played so
	/// that the progress view can show it.
	/// </summary>
	private void RefreshData( bool nodeProgress )
	{
		GameManager gameManager = GameManager.Instance;
		// Read fresh from the manager rather than from the field, so it picks up any story change
		// made elsewhere.
		int storyIndex = gameManager.StoryModeMgr.StoryIndex;
		
		seasonIndex = gameManager.ProgressionData.GetStoryModeData(storyIndex).CurrentSeasonIndex;
		seasonData = GameManager.Instance.StoryModeMgr.GetStory( storyIndex ).GetSeason( this.seasonIndex );
		gameManager.CurrentSeason = seasonData;
			
		this.episodeIndex = gameManager.ProgressionData.GetStoryModeData(storyIndex).CurrentEpisodeIndex;
		episodeData = gameManager.CurrentSeason._EpisodeData[ this.episodeIndex ];
			
		this.episodeDifficulty = (eDifficulty)gameManager.ProgressionData.GetStoryModeData(storyIndex).CurrentDifficultyIndex;
		// Cleared on every call; only the wrapped-episode branch below sets it again.
		PanelMenuStory.seasonProgress = false;

		int seasonlen = gameManager.CurrentSeason._EpisodeData.Count;
		if( storyIndex == -1 && gameManager.ProgressionData.GetStoryModeData( -1 ).IsDynamicEpisodeGenerationStarted )
		{
			seasonlen = gameManager.ProgressionData.GetStoryModeData( -1 ).CurrentSeasonLength;
		}

		if( nodeProgress )
		{
			// A previous episode index above the current one means play wrapped into a new season.
			// For example, previous 4 and current 0 means the finished episode 4 belongs to
			// PrevSeasonIndex, or to the current season when that is negative.
			if( gameManager.ProgressionData.GetStoryModeData(storyIndex).PrevEpisodeIndex > gameManager.ProgressionData.GetStoryModeData(storyIndex).CurrentEpisodeIndex )
			{
				int season = gameManager.ProgressionData.GetStoryModeData(storyIndex).PrevSeasonIndex;
				if( season < 0 )
				{
					season = gameManager.ProgressionData.GetStoryModeData(storyIndex).CurrentSeasonIndex;
				}
				this.episodeIndex = gameManager.ProgressionData.GetStoryModeData(storyIndex).PrevEpisodeIndex;
				// Both this branch and the next read episodes from gameManager.CurrentStory rather
				// than GetStory(storyIndex).
				episodeData = gameManager.CurrentStory.SeasonList[ season ]._EpisodeData[ this.episodeIndex ];
				seasonlen = gameManager.CurrentStory.SeasonList[ season ]._EpisodeData.Count;
				seasonIndex = season;
				seasonProgress = true;

                GameManager.Instance.MySaveData.Save( false, false );
			}
			else if( gameManager.ProgressionData.GetStoryModeData(storyIndex).PrevEpisodeIndex < gameManager.ProgressionData.GetStoryModeData(storyIndex).CurrentEpisodeIndex )
			{
				this.episodeIndex = gameManager.ProgressionData.GetStoryModeData(storyIndex).PrevEpisodeIndex;
				episodeData = gameManager.CurrentStory.SeasonList[ gameManager.ProgressionData.GetStoryModeData(storyIndex).CurrentSeasonIndex ]._EpisodeData[ this.episodeIndex ];
				
                GameManager.Instance.MySaveData.Save( false, false );
			}

			// Restores the difficulty DelayedSquadSelect recorded before the fight.
			this.episodeDifficulty = (eDifficulty)nodeProgressDifficulty;
		}
	}
	#endregion
	
	#region POPUP MANAGER

	/// <summary>
	/// Shows the upgrade offer only outside tutorials and only when PanelPopupUpgradeOffer.Valid
	/// reports one for story mode.
	/// </summary>
	private void CheckForPopups()
	{
		if( TutorialManager.Active == false )
		{
			if( PanelPopupUpgradeOffer.Valid( eGameMode.STORY_MODE ) )
			{
				PopupManager.GetInstance.ActivatePopUp<PanelPopupUpgradeOffer>( "PanelPopupUpgradeOffer", string.Empty, OnPopupUpgrade ).ShowPopup();
			}
		}
	}
	
	#endregion
	
	#region CONSTRUCT

	/// <summary>
	/// Builds the carousel once: a first object named 00_Mode from the mode prefab, INIT_MODES
	/// season objects named 01_Mode to 03_Mode, and a last object named 99_Mode that is kept apart
	/// as modeUnavailableObject.
	/// </summary>
	private void InitModes()
	{
		int i = 0;
		int count = INIT_MODES;

        var prefabMode = Resources.Load<GameObject>( "03_UI_Assets/Prefabs/Menu/PanelMenuStoryModeObject" );
		var prefab = Resources.Load<GameObject>( "03_UI_Assets/Prefabs/Menu/PanelMenuStoryModeSeasonObject" );

		GameObject obj;
		PanelMenuStoryModeObject modeObject = null;

		modeObjects = new List<PanelMenuStoryModeObject>();
		
		obj = NGUITools.AddChild(objModes.gameObject, prefabMode );
	    obj.name = "00_Mode";
	    modeObject = obj.GetComponent<PanelMenuStoryModeObject>();
	    modeObject.InitMode();
	    modeObjects.Add( modeObject );
			

		// The names use two-digit numbers, so (i+1).ToString("00") gives 01, 02, 03.
		for( i = 0; i < count; i++ )
		{
			obj = NGUITools.AddChild( objModes.gameObject, prefab );
			obj.name = (i+1).ToString("00") + "_Mode";
			modeObject = obj.GetComponent<PanelMenuStoryModeObject>();
			modeObject.InitMode();
			modeObjects.Add( modeObject );
		}
		
		obj = NGUITools.AddChild( objModes.gameObject, prefabMode );
		obj.name = "99_Mode";
		modeObject = obj.GetComponent<PanelMenuStoryModeObject>();
		modeObject.InitMode();
		modeUnavailableObject = modeObject;

		float viewX = UIManager.RelativeSize.x;
		Vector3 pos = Vector3.zero;
		// For example, with RelativeSize.x = 1920 and ResolutionX set, widthModes becomes 1920 -
		// 176 = 1744; otherwise it stays 1920.
		widthModes = viewX;

		if( UIManager.ResolutionX )
		{
			widthModes -= 176f;
			edgeObject = NGUITools.AddChild( gameObject, Resources.Load<GameObject>( "03_UI_Assets/Prefabs/Menu/PanelMenuEdgeObject" ) ).GetComponent<PanelMenuEdgeObject>();
			edgeObject.InitEdge( viewX );
			// The edge starts hidden; state changes into and out of MODES enable and disable it.
			edgeObject.DisableEdge();

			pos = widgetModesScroll.transform.localPosition;
			pos.y += 48f;
			widgetModesScroll.transform.localPosition = pos;
		}

		panelModesScroll.SetRect( 0, 0, widthModes, HEIGHT_MODE );

		// Widget width is an int, so it is rounded up, for example 1743.5 becomes 1744.
		widgetModesDrag.width = Mathf.CeilToInt( widthModes );
		widgetModesDrag.GetComponent<BoxCollider>().size = new Vector3( widthModes, HEIGHT_MODE );

		panelModes.Initialize();
	}

	/// <summary>
	/// Lays carousel entries out left to right by adding each entry's width to a running offset,
	/// then centres or left-aligns the row. Example: the default entry (512), one expanded story
	/// (1172), one collapsed story (512) and the unavailable entry (512) give offset 2708.
	/// </summary>
	private void LoadModes()
	{
		int i = 0;
		int count = 0;
		int currentIndex = -1;
		int storyCount = GameManager.Instance.StoryModeMgr.ExtendedStoryList.Count;
		float offset = 0;
		PanelMenuStoryModeObject modeObject = null;

		modeObject = GetModeObject( count );
		// Slot 0 always shows the story at index -1.
		modeObject.EnableMode( -1, offset, GameManager.Instance.StoryModeMgr.GetStory( -1 ) );
		offset += WIDTH_MODE_INACTIVE;
		count++;

		for( i = 0; i < storyCount; i++ )
		{
			modeObject = GetModeObject( count );
            Debug.Log( "Loading Story = " + i + " Season Count = " + GameManager.Instance.StoryModeMgr.GetStory( i ).SeasonList.Count );
			modeObject.EnableMode( i, offset, GameManager.Instance.StoryModeMgr.GetStory( i ) );
			offset += ( modeObject.Expanded )? WIDTH_MODE_ACTIVE: WIDTH_MODE_INACTIVE;
			count++;

			// currentIndex ends as the last story with a non-negative Index that is not Locked.
			if( modeObject.Index >= 0 && modeObject.Locked == false )
			{
				currentIndex = i;
			}
		}

		for( i = 0; i < modeObjects.Count; i++ )
		{
			modeObjects[ i ].EnableTag( false );
		}

		// The unavailable entry is placed after all stories, with index -2 and no story data.
		modeUnavailableObject.EnableMode( -2, offset, null );
		offset += WIDTH_MODE_INACTIVE;

		// Slots left over from an earlier, longer list are disabled, not destroyed.
		for( i = count; i < modeObjects.Count; i++ )
		{
			modeObjects[ i ].DisableMode();
		}

		// When the row is wider than the view it is anchored by the view width, otherwise by its
		// own width. With widthModes 1744 and offset 2708, x = -872 + 256 = -616; with offset
		// 1536, x = -768 + 256 = -512.
		if( offset > widthModes )
		{
			offsetModes.x = -widthModes / 2f +  256f;
		}
		else
		{
			offsetModes.x = -offset / 2f + 256f;
		}

		objModes.transform.localPosition = offsetModes;
		countModes = count - 1;
	}

	/// <summary>
	/// Expands or collapses the entry for story index (slot index + 1, since slot 0 is the default
	/// story), moves every later slot and the unavailable entry by 660 in the same direction, then
	/// springs the scroll panel to centre the entry.
	/// </summary>
	private void ShiftModes( int index, bool expand )
	{
		float delta = (expand)? WIDTH_MODE_ACTIVE - WIDTH_MODE_INACTIVE: -( WIDTH_MODE_ACTIVE - WIDTH_MODE_INACTIVE );
		PanelMenuStoryModeObject modeObject = null;
		Vector3 center;
		Vector3 end;

		modeObject = GetModeObject( index + 1 );
		modeObject.ExpandMode( expand, TIME_MODE_SHIFT );

		// Later slots move even if LoadModes disabled them.
		for( int i = index + 2; i < modeObjects.Count; i++ )
		{
			modeObjects[ i ].ShiftMode( delta, TIME_MODE_SHIFT );
		}

		modeUnavailableObject.ShiftMode( delta, TIME_MODE_SHIFT );

		center = offsetModes + modeObject.Center;
		end = offsetModes + modeUnavailableObject.Offset + ( new Vector3( modeUnavailableObject.Width - 256 - widthModes / 2f + 84f, 0 ) );

		// The target x is clamped between 0 and the right end of the unavailable entry, so
		// springing never scrolls past either edge.
		center.x = Mathf.Clamp( center.x, 0f, Mathf.Max( 0f, end.x ) );
		
		// The panel is sprung to the negated centre, with strength 8, so the entry ends up in
		// view.
		SpringPanel.Begin( panelModesScroll.cachedGameObject, -center, 8f );
	}

	/// <summary>
	/// Returns an existing slot, or creates one from the season prefab and appends it. Because Add
	/// appends, the new object lands at the requested index only when index equals Count, which
	/// holds for LoadModes since it asks for slots in order.
	/// </summary>
	private PanelMenuStoryModeObject GetModeObject( int index )
	{
		if( index < modeObjects.Count )
		{
			return modeObjects[ index ];
		}

		GameObject obj;
		PanelMenuStoryModeObject modeObject= null;

		var prefab = Resources.Load<GameObject>( "03_UI_Assets/Prefabs/Menu/PanelMenuStoryModeSeasonObject" );

		obj = NGUITools.AddChild( objModes.gameObject, prefab );
		obj.name = index.ToString("00") + "_Mode";
		modeObject = obj.GetComponent<PanelMenuStoryModeObject>();
		modeObject.InitMode();
		modeObjects.Add( modeObject );

		return modeObject;
	}
	#endregion

	#region ACTION

	private void SelectMode()
	{
		State = eStoryState.SELECT_EPISODE;
	}
	
	/// <summary>
	/// The difficulty is stored in progression before the state change, so the team screen shown by
	/// SELECT_TEAM already sees it; the traversal-cost override is applied afterwards.
	/// </summary>
	private void SelectDifficulty( eDifficulty difficulty )
	{
		this.episodeDifficulty = difficulty;
        GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentDifficultyIndex = (int)this.episodeDifficulty;
		State = eStoryState.SELECT_TEAM;

        episodeData.SetOverrideTraversalCost( (int)this.episodeDifficulty );
	}

	/// <summary>
	/// Stores the chosen episode and current difficulty in progression. Only stories 0 and up also
	/// update the Prev values that RefreshData(true) and DelayedStoryProgress later compare
	/// against.
	/// </summary>
	private void SelectEpisode( int index )
	{
		int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;

        GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentEpisodeIndex = index;
        GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentDifficultyIndex = (int)this.episodeDifficulty;

		if( storyIndex >= 0 )
		{
            GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).PrevEpisodeIndex = index;
            GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).PrevDifficultyIndex = (int)this.episodeDifficulty;
		}

        GameManager.Instance.CurrentEpisode = GameManager.Instance.CurrentSeason._EpisodeData[ GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentEpisodeIndex ];

		if( GameManager.Instance.StoryModeMgr.StoryIndex >= 0 )
		{
			StoryModeProgressionData storyModeProgressionData = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);
			SeasonDataList storyModeDetails = GameManager.Instance.StoryModeMgr.GetStory( GameManager.Instance.StoryModeMgr.StoryIndex );

			// When the saved node index is beyond the node count of the chosen episode and
			// difficulty, it is reset to 0. For example, saved node 7 with a difficulty of 5 nodes
			// gives 5 <= 7, so the node becomes 0. Each null or count check guards the next index.
			if( storyModeDetails.SeasonList != null && storyModeDetails.SeasonList.Count > storyModeProgressionData.CurrentSeasonIndex && storyModeDetails.SeasonList[storyModeProgressionData.CurrentSeasonIndex]._EpisodeData != null &&
				storyModeDetails.SeasonList[storyModeProgressionData.CurrentSeasonIndex]._EpisodeData.Count > storyModeProgressionData.CurrentEpisodeIndex &&  storyModeDetails.SeasonList[storyModeProgressionData.CurrentSeasonIndex]._EpisodeData[storyModeProgressionData.CurrentEpisodeIndex].m_difficulty != null &&
				storyModeDetails.SeasonList[ storyModeProgressionData.CurrentSeasonIndex ]._EpisodeData[ storyModeProgressionData.CurrentEpisodeIndex ].m_difficulty.Count > storyModeProgressionData.CurrentDifficultyIndex &&
				storyModeDetails.SeasonList[ storyModeProgressionData.CurrentSeasonIndex ]._EpisodeData[ storyModeProgressionData.CurrentEpisodeIndex ].m_difficulty[ storyModeProgressionData.CurrentDifficultyIndex ].Nodes != null &&
				storyModeDetails.SeasonList[ storyModeProgressionData.CurrentSeasonIndex ]._EpisodeData[ storyModeProgressionData.CurrentEpisodeIndex ].m_difficulty[ storyModeProgressionData.CurrentDifficultyIndex ].Nodes.Count <= storyModeProgressionData.CurrentNodeIndex)
            {
                storyModeProgressionData.CurrentNodeIndex = 0;
                this.nodeIndex = 0;
            }
        }

		// The fields are refreshed before the state change so that the team screen uses the newly
		// chosen episode.
		RefreshData( false );
		State = eStoryState.SELECT_TEAM;
        episodeData.SetOverrideTraversalCost( (int)this.episodeDifficulty );
	}

	#endregion

	#region EVENT

	/// <summary>
	/// Back handling: it is ignored while transitioning, loading or saving a team, a toast is shown
	/// during progress mode or narration, and otherwise it steps one screen back according to the
	/// current state.
	/// </summary>
	private void OnStoryBack()
	{
		if( InTransition || stateLoading || stateEnergy )
		{
			return;
		}

		if( stateProgress || UIManager.Instance.NarrationActive )
		{
			UIManager.OnMenuShowToastEvent();
			return;
		}

		switch( _state )
		{
		// On the carousel, back asks to quit instead of changing state.
		case eStoryState.MODES:
            UIManager.OnMenuQuitPopupEvent();
			break;

		case eStoryState.SELECT_EPISODE:
			State = eStoryState.MODES;
			break;

		case eStoryState.SELECT_NODE:
			if( GameManager.Instance.MyPlayerData.CurrentTeam.TeamEditable )
			{
				State = eStoryState.SELECT_TEAM;
			}
			else
			{
                UIManager.OnMenuQuitPopupEvent();
			}
			break;

		case eStoryState.SELECT_TEAM:
			// When the team list is open, back closes that list first rather than leaving the
			// screen.
			if( PanelMenuSquadSelectTeam.ListActive )
			{
				PanelMenuSquadSelectTeam.OnListBackEvent();
			}
			else
			{
				State = eStoryState.SELECT_EPISODE;
			}
			break;

		case eStoryState.SELECT_SQUAD:
			State = eStoryState.SELECT_NODE;
			// Leaving the squad screen frees Unity assets that are no longer referenced.
			Resources.UnloadUnusedAssets();
			break;
		}
	}

	/// <summary>
	/// Sets both the manager's story index and the cached field, then syncs the current season and
	/// episode before RefreshData reads them.
	/// </summary>
	private void OnStoryModeSelect( int index, int season )
	{
		GameManager.Instance.StoryModeMgr.StoryIndex = storyIndex = index;
		if( index > -1 )
		{
			GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentSeasonIndex = season;
		}
		GameManager.Instance.CurrentSeason = GameManager.Instance.StoryModeMgr.GetStory( storyIndex ).SeasonList[ GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentSeasonIndex ];
		if( index > -1 )
		{
            // The saved episode index is clamped into the season's range; for example, index 9 in
            // a season of 6 episodes becomes 5.
            GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentEpisodeIndex = Mathf.Clamp( GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentEpisodeIndex, 0, GameManager.Instance.CurrentSeason._EpisodeData.Count - 1 );
			GameManager.Instance.CurrentEpisode = GameManager.Instance.CurrentSeason._EpisodeData[ GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentEpisodeIndex ];
		}

		RefreshData( false );

		// For the story at -1, when a rival choice is valid but no rival has been chosen yet, the
		// rival popup is shown first and selection continues from OnPopupRivalChoice, then
		// OnPopupRivalChoiceInfo, then SelectMode.
		if( index <= -1 && GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentRivalCharacterValid == false && GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentRivalChoiceValid == true )
		{
			PopupManager.GetInstance.ActivatePopUp<PanelPopupRivalChoice>( "PanelPopupRivalChoice", string.Empty, OnPopupRivalChoice ).ShowPopup( GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentRivalChoice.Choices );
		}
		else
		{
			SelectMode();
		}
	}

	private void OnStoryModeShift( int index, bool expand )
	{
		if( InTransition )
		{
			return;
		}

		ShiftModes( index, expand );
	}

	/// <summary>
	/// Transitions and the story at -1 get no rewards popup; the title key is built from the index,
	/// for example index 2 gives k_STORY_SEASON_EX_2.
	/// </summary>
	private void OnStoryModeRewards( int index )
	{
		if( InTransition || index <= -1 )
		{
			return;
		}

		PopupManager.GetInstance.ActivatePopUp<PanelPopupSeasonRewards>( "PanelPopupSeasonRewards", string.Empty, null ).ShowPopup( ScriptLocalization.Get( string.Format( "k_STORY_SEASON_EX_{0}", index ) ), GameManager.Instance.StoryModeMgr.GetStory( index ) );
	}

	/// <summary>
	/// RefreshData(true) points the fields at the finished episode; the blocker stays up until
	/// OnStoryProgressComplete hides it.
	/// </summary>
	private void OnStoryProgressBegin()
	{
		this.RefreshData( true );

		stateProgress = true;
		UIManager.Instance.ShowBlocker();
	}

	/// <summary>
	/// In progress mode the sequence is started by name, so StopCoroutine with the same name could
	/// stop it. Otherwise progress ends at once and, outside tutorials and with no popup showing,
	/// an upgrade offer may be shown.
	/// </summary>
	private void OnStoryProgress()
	{
		if( stateProgress )
		{
			StartCoroutine( "DelayedStoryProgress" );
		}
		else
		{
			this.OnStoryProgressComplete();

			if( TutorialManager.Tutorial == eTutorial.NONE && PopupManager.GetInstance.PopupActive == false )
			{

				UpgradeOfferItem upgradeOffer = GameManager.Instance.MyWareHouse.My_Upgrade_OfferData.GetUpgradeOffer(1,false);
				if( upgradeOffer != null )
				{
					PopupManager.GetInstance.ActivatePopUp<PanelPopupUpgradeOffer>( "PanelPopupUpgradeOffer", string.Empty, OnPopupUpgrade ).ShowPopup(upgradeOffer,  eGameMode.STORY_MODE, false );
				}
				

			}
		}
	}

	/// <summary>
	/// The tag is parsed as the rival choice, with -1 when it cannot be parsed; only a valid choice
	/// is assigned and saved. The choice popup closes either way, and the info popup then shows the
	/// current rival, marked locked when its reward is missing or has no items.
	/// </summary>
	private void OnPopupRivalChoice( string tag, PopupButtonClick button, object obj )
	{
		PopUpBase popup = obj as PopUpBase;

		int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;

		int selectedRival = Utility.ParseStrToInt(tag, -1);
		if( selectedRival > -1 )
		{
            GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex ).AssignRivalForNewSeason( GameManager.Instance.CurrentSeason, selectedRival, false );
			GameManager.Instance.MySaveData.Save( false, false );
		}

		popup.ClosePopup( true );

		Reward reward = GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentRivalChoice.GetReward( GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentRivalCharacter );
		bool locked = reward == null || reward.ItemList == null || reward.ItemList.Count == 0;
		PopupManager.GetInstance.ActivatePopUp<PanelPopupRivalInfo>( "PanelPopupRivalInfo", string.Empty, OnPopupRivalChoiceInfo ).ShowPopup( GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentRivalCharacter, GameManager.Instance.ProgressionData.GetStoryModeData(this.storyIndex).CurrentRivalRarity, true, locked );
	}

	/// <summary>
	/// After the rival info popup, pending offers are checked and the flow moves on to episode
	/// selection.
	/// </summary>
	private void OnPopupRivalChoiceInfo( string tag, PopupButtonClick button, object obj )
	{
		this.CheckForPopups();

		this.SelectMode();
	}

	/// <summary>
	/// The centre button opens the currency store; the close button returns early, so ClosePopup is
	/// not called from here for it; any other button just closes the popup.
	/// </summary>
	private void OnPopupUpgrade( string tag, PopupButtonClick button, object obj )
	{
		PopUpBase popup = obj as PopUpBase;

		switch( button )
		{
		case PopupButtonClick.CenterButtonClick:
			PanelMenuStore.OnStoreCategoryNavigationEvent( eItemCategory.CURRENCY, 0, true, false );
			UIManager.OnMenuUITransitionEvent( UIManager.MenuState.STORE );
            RGA.On_UpgradeItemPurchased( "UnSuccessful", false, new NorneRex.CurrencyType());
            break;
		case PopupButtonClick.CloseButtonClick:
            RGA.On_UpgradeItemPurchased( "Close", false, new NorneRex.CurrencyType());
            return;
			
		}
		popup.ClosePopup( true );
	}

	/// <summary>
	/// Post-fight sequence. It waits for the node animation, shows reward popups one after another,
	/// updates statuses, sends analytics, resets progress data, returns to the right screen and
	/// finally may try an offer. Every popup step waits until no popup is active, so the popups
	/// never overlap.
	/// </summary>
	private IEnumerator DelayedStoryProgress()
	{
		GameManager gameManager = GameManager.Instance;
		int _storyIndex = gameManager.StoryModeMgr.StoryIndex;
		StoryModeProgressionData storyProgression = gameManager.ProgressionData.GetStoryModeData(_storyIndex );

		// Previous indices are read before any waiting because they are reset near the end of this
		// sequence.
		int episodePrev = storyProgression.PrevEpisodeIndex;
		int diffPrev = storyProgression.PrevDifficultyIndex;
		// Example: previous 2 and current 3 is an episode completion; previous 5 and current 0 is
		// a season completion. Equal indices mean neither, so only the node animation, state reset
		// and offers run.
		bool episodeComplete = episodePrev < storyProgression.CurrentEpisodeIndex;
		bool seasonComplete = episodePrev > storyProgression.CurrentEpisodeIndex;
		string title = string.Empty;
		bool showOffer = false;
		StoryOfferCondition cond = null;

		// For the story at -1, completing always counts as an unlock; for other stories it counts
		// only when the new episode or season was LOCKED before, so the unlock popup appears once.
		bool episodeCompletePopup = ( _storyIndex == -1 && episodeComplete ) || ( _storyIndex > -1 && episodeComplete && storyProgression.SeasonData[ storyProgression.CurrentSeasonIndex ].Episodes[ storyProgression.CurrentEpisodeIndex ].StatusPrev == eStatus.LOCKED );
		bool seasonCompletePopup = ( _storyIndex == -1 && seasonComplete ) || ( _storyIndex > -1 && seasonComplete && storyProgression.SeasonData[ storyProgression.CurrentSeasonIndex ].StatusPrev == eStatus.LOCKED );
		
		// True only when a next story exists and it has just turned from LOCKED to UNLOCKED.
		bool storyCompletePopup = ( _storyIndex > -1 && GameManager.Instance.ProgressionData.GetStoryModeDataValid(_storyIndex + 1) && GameManager.Instance.ProgressionData.GetStoryModeData(_storyIndex + 1).Status == eStatus.UNLOCKED && GameManager.Instance.ProgressionData.GetStoryModeData(_storyIndex + 1).StatusPrev == eStatus.LOCKED );

		bool progressActive = true;
		// The callback clears the local flag; the loop then waits frame by frame until the
		// node-select progress animation calls it.
		PanelMenuNodeSelect.OnProgressNodeEvent( delegate
		{
			progressActive = false;
		});

		while( progressActive )
		{
			yield return 0;
		}
			
		if( episodeComplete || seasonComplete )
		{
			// seasonIndex was set by RefreshData(true), so on a season wrap this reads the
			// finished season rather than the new one.
			Reward rewards = gameManager.CurrentStory.m_seasons[ seasonIndex ]._EpisodeData[ episodePrev ].m_difficulty[ diffPrev ].m_difficultyReward;
			Reward rivalRewards = null;

			if( seasonComplete && _storyIndex < 0 )
			{
				title = string.Format( ScriptLocalization.Get( "k_STORY_COMPLETE_SEASON" ), seasonIndex + 1 );
			}
			else
			{
				// episodeIndex holds the finished episode, so index 2 is shown as episode 3.
				title = string.Format( ScriptLocalization.Get( "k_STORY_COMPLETE_EPISODE" ), episodeIndex + 1 );
			}

			if( seasonComplete )
			{
                vfxSeason.PlayParticle();
				rivalRewards = storyProgression.GetPrevRivalReward();
				if( rivalRewards != null )
				{
					// The rival part is removed from the episode reward so that it can be shown in
					// its own popup below.
					rewards.RemoveReward( rivalRewards );
				}
			}
			else
			{
                vfxEpisode.PlayParticle();
			}

			if( AudioManager.Instance != null )
			{
				AudioManager.Instance.PlayAudio( eAudioSource.UI, "Fireworks", false );
			}

			yield return new WaitForSeconds( 0.5f );

			PanelPopupItemReward popupRewards = null;

			List<RewardItem> itemList = null;

			// The story at -1 always shows the reward popup; other stories show it only when the
			// finished difficulty's ReplayIterationIndex equals 1.
			if( _storyIndex == -1 || (_storyIndex > -1 && gameManager.m_progressionData.GetStoryModeData( storyIndex ).SeasonData[ seasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].ReplayIterationIndex == 1) )
			{
				popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>( "PanelPopupItemReward", string.Empty, null );
				itemList = Utility.GenerateValidRewardList( rewards.ItemList );
				popupRewards.ShowPopup( title, itemList );
				while( PopupManager.GetInstance.PopupActive )
				{
					yield return 0;
				}
			}

			if( seasonComplete )
			{
				if( rivalRewards != null && rivalRewards.GetValidRewardCount() > 0 )
				{
					PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>( "PanelPopupItemReward", string.Empty, null ).ShowPopup( ScriptLocalization.Get( "k_STORY_SEASON_RIVAL_REWARDS" ), rivalRewards.ItemList );
					while( PopupManager.GetInstance.PopupActive )
					{
						yield return 0;
					}
				}
			}

			if( _storyIndex >= 0 )
			{
				// Branch-node episodes unlock their season, difficulty and episode statuses and
				// then go through five completion rewards. Each reward is shown only while its
				// GivenNow flag is set and is cleared once shown, so no reward appears twice.
				if( gameManager.CurrentStory.m_seasons[ seasonIndex ]._EpisodeData[ episodePrev ].m_IsBranchNode == true )
				{
					if( seasonComplete )
					{
						storyProgression.SeasonData[ seasonIndex ].Status = eStatus.UNLOCKED;
						storyProgression.SeasonData[ seasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].Status = eStatus.UNLOCKED;
						storyProgression.SeasonData[ seasonIndex ].Episodes[ episodePrev ].Status = eStatus.UNLOCKED;
					}
					
					if( episodeComplete )
					{
						storyProgression.SeasonData[ seasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].Status = eStatus.UNLOCKED;
						storyProgression.SeasonData[ seasonIndex ].Episodes[ episodePrev ].Status = eStatus.UNLOCKED;
					}

					if( storyProgression.SeasonData[ seasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].IsAllNodesCaptured() && storyProgression.SeasonData[ seasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].m_Completion100RwdGivenNow )
					{
						rewards = gameManager.CurrentStory.m_seasons[ seasonIndex ]._EpisodeData[ episodePrev ].m_difficulty[ diffPrev ].m_completionReward;
						if( rewards != null && rewards.ItemList != null && rewards.ItemList.Count > 0 )
						{
							while( PopupManager.GetInstance.PopupActive )
							{
								yield return 0;
							}

							popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>( "PanelPopupItemReward", string.Empty, null );
							itemList = Utility.GenerateValidRewardList( rewards.ItemList );
							popupRewards.ShowPopup( ScriptLocalization.Get( "k_POP_EPISODE_REWARDS_COMPLETION_TITLE" ), itemList );
							storyProgression.SeasonData[ seasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].m_Completion100RwdGivenNow = false;
							while( PopupManager.GetInstance.PopupActive )
							{
								yield return 0;
							}
						}
					}

					if( seasonComplete )
					{
						if( storyProgression.SeasonData[ seasonIndex ].m_CompletionRwdGivenNow )
						{
							rewards = gameManager.CurrentStory.m_seasons[ seasonIndex ].m_completionReward;
							if( rewards != null && rewards.ItemList != null && rewards.ItemList.Count > 0 )
							{
								while( PopupManager.GetInstance.PopupActive )
								{
									yield return 0;
								}

								popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>( "PanelPopupItemReward", string.Empty, null );
								itemList = Utility.GenerateValidRewardList( rewards.ItemList );
								popupRewards.ShowPopup( string.Format( ScriptLocalization.Get( "k_STORY_COMPLETE_SEASON" ), ( seasonIndex + 1 ) ), itemList );
								storyProgression.SeasonData[ seasonIndex ].m_CompletionRwdGivenNow = false;
								while( PopupManager.GetInstance.PopupActive )
								{
									yield return 0;
								}
							}
						}
					}

					if( storyProgression.SeasonData[ seasonIndex ].IsAllNodesCaptured() && storyProgression.SeasonData[ seasonIndex ].m_Completion100RwdGivenNow )
					{
						rewards = gameManager.CurrentStory.m_seasons[ seasonIndex ].m_completionReward100;
						if( rewards != null && rewards.ItemList != null && rewards.ItemList.Count > 0 )
						{
							while( PopupManager.GetInstance.PopupActive )
							{
								yield return 0;
							}

							popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>( "PanelPopupItemReward", string.Empty, null );
							itemList = Utility.GenerateValidRewardList( rewards.ItemList );
							popupRewards.ShowPopup( ScriptLocalization.Get( "k_POP_SEASON_REWARDS_COMPLETION_TITLE" ), itemList );
							storyProgression.SeasonData[ seasonIndex ].m_Completion100RwdGivenNow = false;
							while( PopupManager.GetInstance.PopupActive )
							{
								yield return 0;
							}
						}
					}
					
					if( storyProgression.m_CompletionRwdGivenNow )
					{
						rewards = gameManager.CurrentStory.m_completionReward;
						if( rewards != null && rewards.ItemList != null && rewards.ItemList.Count > 0 )
						{
							while( PopupManager.GetInstance.PopupActive )
							{
								yield return 0;
							}

							popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>( "PanelPopupItemReward", string.Empty, null );
							itemList = Utility.GenerateValidRewardList( rewards.ItemList );
							popupRewards.ShowPopup( string.Format( ScriptLocalization.Get( "k_STORY_COMPLETE_TOUR" ), _storyIndex + 1 ), itemList );
							storyProgression.m_CompletionRwdGivenNow = false;
							while( PopupManager.GetInstance.PopupActive )
							{
								yield return 0;
							}
						}
					}
					
					if( storyProgression.m_Completion100RwdGivenNow )
					{
						rewards = gameManager.CurrentStory.m_completionReward100;
						if( rewards != null && rewards.ItemList != null && rewards.ItemList.Count > 0 )
						{
							while( PopupManager.GetInstance.PopupActive )
							{
								yield return 0;
							}

							popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>( "PanelPopupItemReward", string.Empty, null );
							itemList = Utility.GenerateValidRewardList( rewards.ItemList );
							popupRewards.ShowPopup( string.Format( ScriptLocalization.Get( "k_POP_SEASON_REWARDS_COMPLETION_TITLE_TOUR" ), seasonIndex + 1 ), itemList );
							storyProgression.m_Completion100RwdGivenNow = false;
							while( PopupManager.GetInstance.PopupActive )
							{
								yield return 0;
							}
						}
					}
				}
				else
				{
					// Other episodes unlock statuses the same way, but their 100 percent and
					// episode completion rewards also require ReplayIterationIndex to equal 1.
					if( seasonComplete )
					{
						storyProgression.SeasonData[ seasonIndex ].Status = eStatus.UNLOCKED;
					}

					if( episodeComplete )
					{
						storyProgression.SeasonData[ seasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].Status = eStatus.UNLOCKED;
						storyProgression.SeasonData[ seasonIndex ].Episodes[ episodePrev ].Status = eStatus.UNLOCKED;
					}

					if (storyProgression.SeasonData[seasonIndex].Episodes[episodePrev].DifficultyData[diffPrev].ReplayIterationIndex == 1 &&
						storyProgression.SeasonData[seasonIndex].m_Completion100RwdGivenNow)
					{
						rewards = gameManager.CurrentStory.m_seasons[seasonIndex].m_completionReward100;
						if (rewards != null && rewards.ItemList != null && rewards.ItemList.Count > 0)
						{
							while (PopupManager.GetInstance.PopupActive)
							{
								yield return 0;
							}

							popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);
							itemList = Utility.GenerateValidRewardList(rewards.ItemList);
							popupRewards.ShowPopup(ScriptLocalization.Get("k_POP_SEASON_REWARDS_COMPLETION_TITLE"), itemList);
							storyProgression.SeasonData[seasonIndex].m_Completion100RwdGivenNow = false;
							while (PopupManager.GetInstance.PopupActive)
							{
								yield return 0;
							}
						}
					}

					if (storyProgression.SeasonData[seasonIndex].Episodes[episodePrev].DifficultyData[diffPrev].ReplayIterationIndex == 1 &&
						storyProgression.SeasonData[seasonIndex].Episodes[episodePrev].DifficultyData[diffPrev].m_Completion100RwdGivenNow)
					{
						rewards = gameManager.CurrentStory.m_seasons[seasonIndex]._EpisodeData[episodePrev].m_difficulty[diffPrev].m_completionReward;
						if (rewards != null && rewards.ItemList != null && rewards.ItemList.Count > 0)
						{
							while (PopupManager.GetInstance.PopupActive)
							{
								yield return 0;
							}

							popupRewards = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);
							itemList = Utility.GenerateValidRewardList(rewards.ItemList);
							popupRewards.ShowPopup(ScriptLocalization.Get("k_POP_EPISODE_REWARDS_COMPLETION_TITLE"), itemList);
							storyProgression.SeasonData[seasonIndex].Episodes[episodePrev].DifficultyData[diffPrev].m_Completion100RwdGivenNow = false;
							while (PopupManager.GetInstance.PopupActive)
							{
								yield return 0;
							}
						}
					}
				}
			}

			while( PopupManager.GetInstance.PopupActive )
			{
				yield return 0;
			}

			// DisplayOverdriveRewards is called repeatedly while it returns true, waiting for each
			// popup it opens to close.
			while( RewardAnalyser.DisplayOverdriveRewards() )
			{
				while( PopupManager.GetInstance.PopupActive )
				{
					yield return 0;
				}
			}

			showOffer = true;
			// An offer after a season wrap refers to the previous season; for example, with
			// current season 2 the condition uses season 1.
			int offerSeasonIndex = storyProgression.CurrentSeasonIndex;
			if( storyProgression.PrevEpisodeIndex > storyProgression.CurrentEpisodeIndex )
			{
				offerSeasonIndex = storyProgression.CurrentSeasonIndex - 1;
			}
			cond = new StoryOfferCondition( offerSeasonIndex, storyProgression.PrevEpisodeIndex, storyProgression.PrevDifficultyIndex );


			Reward _RGARwd = new Reward();
			List<RewardItem> _RGARwdItemList = new List<RewardItem>();
			if( seasonComplete )
			{
				if( GameManager.Instance.StoryModeMgr.IsExtendedStory() )
				{
					// A completed season in an extended story reports the reward only on
					// ReplayIterationIndex 1 for its last episode; otherwise only the end event is
					// sent, with an empty list.
					if( gameManager.m_progressionData.GetStoryModeData( storyIndex ).SeasonData[ seasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].ReplayIterationIndex == 1 && episodePrev == storyProgression.SeasonData[ seasonIndex ].Episodes.Count - 1 )
					{
						_RGARwd = gameManager.CurrentStory.m_seasons[ seasonIndex ]._EpisodeData[ episodePrev ].m_difficulty[ diffPrev ].m_difficultyReward;

						if( _RGARwd != null && _RGARwd.ItemList != null && _RGARwd.ItemList.Count > 0 )
						{
							_RGARwdItemList = Utility.GenerateValidRewardList( _RGARwd.ItemList );
							RGA.OnSPVE_Episode_Reward_EXT( seasonIndex, episodePrev, storyProgression.PrevDifficultyIndex, _RGARwdItemList );
							RGA.OnSPVE_Episode_End_EXT( seasonIndex, episodePrev, storyProgression.PrevDifficultyIndex, _RGARwdItemList );
						}
					}
					else
					{
						RGA.OnSPVE_Episode_End_EXT( seasonIndex, episodePrev, storyProgression.PrevDifficultyIndex, _RGARwdItemList );
					}
				}
				else
				{
					if( seasonIndex == 0 && episodePrev == 1 )
					{
						RGA.On_FTUE_Season1_Complete(rewards);
						RGA.On_FTUE_Season1_Rewards(rewards);
					}

					RGA.OnPVE_Season_Reward( seasonIndex, episodePrev, diffPrev, itemList );
					RGA.OnPVE_Season_End( seasonIndex, episodePrev, diffPrev, itemList );
				}
			}
			else
			{
				if( GameManager.Instance.StoryModeMgr.IsExtendedStory() )
				{
					if( gameManager.m_progressionData.GetStoryModeData( storyIndex ).SeasonData[ seasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].ReplayIterationIndex == 1 )
					{
						_RGARwd = gameManager.CurrentStory.m_seasons[ seasonIndex ]._EpisodeData[ episodePrev ].m_difficulty[ diffPrev ].m_difficultyReward;

						if( _RGARwd != null && _RGARwd.ItemList != null && _RGARwd.ItemList.Count > 0 )
						{
							_RGARwdItemList = Utility.GenerateValidRewardList( _RGARwd.ItemList );
							RGA.OnSPVE_Episode_Reward_EXT( seasonIndex, episodePrev, diffPrev, _RGARwdItemList );
							RGA.OnSPVE_Episode_End_EXT( seasonIndex, episodePrev, diffPrev, _RGARwdItemList );
						}
					}
					else
					{
						RGA.OnSPVE_Episode_End_EXT( seasonIndex, episodePrev, diffPrev, _RGARwdItemList );
					}
				}
				else
				{
					if( seasonIndex == 0 && episodePrev == 0 )
					{
						RGA.On_FTUE_Episode1_Complete(rewards);
						RGA.On_FTUE_Episode1_Reward(rewards);
					}

					RGA.OnPVE_Episode_Reward( seasonIndex, episodePrev, diffPrev, itemList );
					RGA.OnPVE_Episode_End( seasonIndex, episodePrev, diffPrev, itemList );
				}
			}

			if( RGGameOfWhalesManager.IsGameOfWhalesEnable ) 
			{
				// Event names follow the story, 1-based: for StoryIndex 2 and seasonIndex 0,
				// "Story_Extended2_Season" receives "1".
				string defaultOrExtended = GameManager.Instance.StoryModeMgr.StoryIndex < 0 ? "Default" : "Extended" + GameManager.Instance.StoryModeMgr.StoryIndex;
				RGGameOfWhalesManager.SendUserEventData ("Story_" + defaultOrExtended + "_Season", (seasonIndex + 1).ToString());
				RGGameOfWhalesManager.SendUserEventData ("Story_" + defaultOrExtended + "_Season_Episode", (episodePrev + 1).ToString());
			}

			while( PopupManager.GetInstance.PopupActive )
			{
				yield return 0;
			}

			// A newly unlocked story takes precedence over episode or season unlock popups; its
			// StatusPrev is set to UNLOCKED so that this popup is shown once.
			if( storyCompletePopup )
			{
				PanelPopupEpisodeUnlocked popupUnlocked = PopupManager.GetInstance.ActivatePopUp<PanelPopupEpisodeUnlocked>( "PanelPopupEpisodeUnlocked", string.Empty, null );
				popupUnlocked.ShowPopup( _storyIndex + 1 );
				GameManager.Instance.ProgressionData.GetStoryModeData(_storyIndex + 1 ).StatusPrev = eStatus.UNLOCKED;
				while( PopupManager.GetInstance.PopupActive )
				{
					yield return 0;
				}
			}
			else if( episodeCompletePopup || seasonCompletePopup )
			{
				PanelPopupEpisodeUnlocked popupUnlocked = PopupManager.GetInstance.ActivatePopUp<PanelPopupEpisodeUnlocked>( "PanelPopupEpisodeUnlocked", string.Empty, null );
				popupUnlocked.ShowPopup( storyProgression.CurrentSeasonIndex, storyProgression.CurrentEpisodeIndex, seasonComplete );
				while( PopupManager.GetInstance.PopupActive )
				{
					yield return 0;
				}
			}
		}

		// Moves the fields back from the finished episode to current progression before the
		// screens change.
		this.RefreshData( false );

		yield return new WaitForEndOfFrame();

		// Clears the static progress request so that the next enable does not run the sequence
		// again.
		nodeProgress = false;
		nodeProgressIndex = -1;
		nodeProgressDifficulty = 0;

		if( episodeComplete || seasonComplete )
		{
			// Completion restarts at node 0; for stories 0 and up, title fights are reset when
			// their ReplayIterationIndex is above 0.
			storyProgression.CurrentNodeIndex = nodeIndex = 0;

			if( _storyIndex >= 0 )
			{
				storyProgression.ResetProgressionPrev();

				if( seasonComplete && storyProgression.SeasonData[ storyProgression.PrevSeasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].ReplayIterationIndex > 0 )
				{
					storyProgression.ResetTitleFight( _storyIndex, storyProgression.PrevSeasonIndex, episodePrev, diffPrev );
				}

				if( episodeComplete && storyProgression.SeasonData[ storyProgression.CurrentSeasonIndex ].Episodes[ episodePrev ].DifficultyData[ diffPrev ].ReplayIterationIndex > 0 )
				{
					storyProgression.ResetTitleFight( _storyIndex, storyProgression.CurrentSeasonIndex, episodePrev, diffPrev );
				}
			}

			// Prev is set equal to Current so that the next comparison starts with no completion.
			storyProgression.PrevEpisodeIndex = storyProgression.CurrentEpisodeIndex;
			storyProgression.PrevSeasonIndex = storyProgression.CurrentSeasonIndex;

			GameManager.Instance.MySaveData.Save( false, false );

			// State changes here do not stop this coroutine, because stateProgress is still true.
			// The story at -1 and season completions return to the carousel and expand the current
			// story; other episode completions return to episode selection and scroll to the new
			// episode.
			if( _storyIndex < 0 || seasonComplete )
			{
				State = eStoryState.MODES;

				yield return new WaitForSeconds( delayOn );

				if( GameManager.Instance.StoryModeMgr.StoryIndex > -1 )
				{
					ShiftModes( GameManager.Instance.StoryModeMgr.StoryIndex, true );
				}
			}
			else
			{
				State = eStoryState.SELECT_EPISODE;

				yield return new WaitForSeconds( delayOn );

				if( GameManager.Instance.StoryModeMgr.StoryIndex > -1 )
				{
					PanelMenuEpisodeSelect.OnViewEpisodeEvent( storyProgression.CurrentEpisodeIndex );
				}
			}
		}

		while( PopupManager.GetInstance.PopupActive )
		{
			yield return 0;
		}

		// Progress mode ends only after the screen change and after any popups have closed.
		OnStoryProgressComplete();

		if( seasonComplete )
		{
			while( PopupManager.GetInstance.PopupActive )
			{
				yield return 0;
			}

			CheckForPopups();
		}

		while( PopupManager.GetInstance.PopupActive )
		{
			yield return 0;
		}

		// When the last fight was a surprise fight, its offer is tried first; the story-end offer
		// is tried only when no surprise offer was shown, outside tutorials, with offers enabled,
		// and only after a completion.
		bool isSurpriseOffer = false;
		if( GameManager.Instance.CurrentEpisodeNode != null && GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[ GameManager.Instance.CurrentFightIndex ].m_fightType == eFightType.FIGHT_SURPRISE )
		{
			eCharacterNames characterName = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[ GameManager.Instance.CurrentFightIndex ].m_surpriseID;
			eRarity characterRarity = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[ GameManager.Instance.CurrentFightIndex ].m_surpriseRarity;
			SurpriseFightOfferCondition contidion = new SurpriseFightOfferCondition( characterName, (int)characterRarity );
			isSurpriseOffer = OfferManager.Instance.AttemptOffer( eIngameOfferPlacement.SURPRISE_FIGHT, contidion, string.Empty);
		}

		if( isSurpriseOffer == false && TutorialManager.Tutorial == eTutorial.NONE && OfferManager.Instance.isIngameOfferEnable && showOffer )
		{
			OfferManager.Instance.AttemptOffer( eIngameOfferPlacement.STORY_END, cond, string.Empty );
		}
	}

	/// <summary>
	/// Leaves progress mode: clears stateProgress, hides the blocker and turns navigation back on.
	/// </summary>
	private void OnStoryProgressComplete()
	{
		stateProgress = false;
		UIManager.Instance.HideBlocker();
		UIManager.Instance.ToggleNavigation( true, false );
		UIManager.Instance.GetMenuTutorialActive();
	}

	private void OnStoryProgressRewardComplete()
	{
		stateProgressRewards = false;
	}

	/// <summary>
	/// Only acts while the panel is active and not transitioning. It clears all node progress and
	/// falls back to episode selection from any state declared after SELECT_EPISODE in eStoryState.
	/// </summary>
	private void OnStoryProgressReset()
	{
		if( Active == false || InTransition )
		{
			return;
		}

		nodeIndex = 0;
		nodeProgressIndex = -1;
		nodeProgressDifficulty = 0;
		nodeProgress = false;

		if( _state > eStoryState.SELECT_EPISODE )
		{
			State = eStoryState.SELECT_EPISODE;
		}
	}

	private void OnDifficultySelect( eDifficulty diff )
	{
		if( InTransition || stateLoading || stateProgress || stateEnergy )
		{
			return;
		}

		SelectDifficulty( diff );
	}

	private void OnEpisodeSelect( int index )
	{
		if( InTransition || stateLoading || stateProgress || stateEnergy )
		{
			return;
		}

		SelectEpisode( index );
	}

	/// <summary>
	/// With an editable team, picking a node sends the player to team selection instead. Otherwise
	/// the node and fight are stored, and any narration for that fight is played before moving on.
	/// </summary>
	private void OnNodeSelect( int node, int fight )
	{
		if( InTransition || stateLoading || stateProgress || stateEnergy )
		{
			return;
		}

		if( GameManager.Instance.MyPlayerData.MyTeam.GetTeam( eGameMode.STORY_MODE ).TeamEditable )
		{
			State = eStoryState.SELECT_TEAM;
		}
		else
		{
			nodeIndex = node;
			fightIndex = fight;

			List<NarrationDataDisplay> narration = PanelMenuNarration.GetNarrationData( episodeData.m_difficulty[ (int)this.episodeDifficulty ].Nodes[ nodeIndex ].m_nodeFightList[ fightIndex ] );
			if( narration != null && narration.Count > 0 )
			{
				UIManager.Instance.ShowNarration( narration, OnNarrationDisplay );
			}
			else
			{
				OnNarrationComplete();
			}
		}
	}

	/// <summary>
	/// Stopping before starting keeps repeated callbacks from running two delayed displays at once.
	/// </summary>
	private void OnNarrationDisplay()
	{
		StopCoroutine( "DelayedNarrationDisplay" );
		StartCoroutine( "DelayedNarrationDisplay" );
	}

	/// <summary>
	/// A surprise fight with a known character and rarity that exists in the collection shows its
	/// popup first, and that popup leads to squad selection; otherwise squad selection opens
	/// directly.
	/// </summary>
	private void OnNarrationComplete()
	{
		NodeFight nodeFight = episodeData.m_difficulty[ (int)this.episodeDifficulty ].Nodes[ nodeIndex ].m_nodeFightList[ fightIndex ];
		if( nodeFight.m_fightType == eFightType.FIGHT_SURPRISE && nodeFight.m_surpriseID != eCharacterNames.None && nodeFight.m_surpriseRarity != eRarity.NONE )
		{
			CharacterDetails surprise = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter( nodeFight.m_surpriseID, nodeFight.m_surpriseRarity );
			if( surprise != null )
			{
				PanelPopupSurpriseFight popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupSurpriseFight>( "PanelPopupSurpriseFight", string.Empty, OnPopupSurprise );
				popup.ShowPopup( surprise );
				return;
			}
		}

		State = eStoryState.SELECT_SQUAD;
	}

	private void OnPopupSurprise( string tag, PopupButtonClick button, object obj )
	{
		State = eStoryState.SELECT_SQUAD;
	}

	/// <summary>
	/// Input is blocked for 0.25 s; the first node of the first episode adds the rival animation
	/// and 1.25 s more, while any other node waits one frame.
	/// </summary>
	private IEnumerator DelayedNarrationDisplay()
	{
		UIManager.Instance.ShowBlocker();
		yield return new WaitForSeconds( 0.25f );
		if( episodeIndex == 0 && nodeIndex == 0 )
		{
			PanelMenuNodeSelect.OnProgressRivalEvent();
			yield return new WaitForSeconds( 1.25f );
		}
		else
		{
			yield return new WaitForEndOfFrame();
		}
		UIManager.Instance.HideBlocker();

		OnNarrationComplete();
	}

	/// <summary>
	/// A null squad means the team screen was cancelled, so the flow goes back to episode
	/// selection.
	/// </summary>
	private void OnSquadSelectTeam( List<SquadInfo> squad )
	{
		if( squad != null )
		{
			StopCoroutine( "DelayedSquadSelectTeam" );
			StartCoroutine( "DelayedSquadSelectTeam", squad );
		}
		else
		{
			State = eStoryState.SELECT_EPISODE;
		}
	}

	private IEnumerator DelayedSquadSelectTeam( List<SquadInfo> squad  )
	{
        stateEnergy = true;

		GameManager.Instance.MyPlayerData.CurrentTeam.SetCharactersForSlots( eGameMode.STORY_MODE, squad, string.Empty );
		GameManager.Instance.MySaveData.Save( false, false );

        yield return 0;

        stateEnergy = false;
		State = eStoryState.SELECT_NODE;
	}

	private void OnSquadPreview()
	{
		State = eStoryState.SELECT_NODE;
	}

	/// <summary>
	/// A squad counts only when it is non-empty with a non-null first entry; anything else returns
	/// to node selection.
	/// </summary>
	private void OnSquadSelect( List<CharacterDetails> squad )
	{
		if( squad != null && squad.Count > 0 && squad[ 0 ] != null )
		{
			StopCoroutine( "DelayedSquadSelect" );
			StartCoroutine( "DelayedSquadSelect", squad );
		}
		else
		{
			State = eStoryState.SELECT_NODE;
		}
	}

	/// <summary>
	/// The difficulty is recorded in the static nodeProgressDifficulty so that RefreshData(true)
	/// can restore it after the fight. GameManager's current episode, node and fight and both tag
	/// teams are set up, then the game state switches after 0.75 s.
	/// </summary>
	private IEnumerator DelayedSquadSelect( List<CharacterDetails> squad )
	{
		UIManager.Instance.ShowBlocker();
		nodeProgressDifficulty = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentDifficultyIndex;
		GameManager.Instance.MyPlayerData.MyXpLevels.CacheXpLevelUp();
		GameManager.Instance.CurrentEpisode = this.episodeData;
		GameManager.Instance.CurrentEpisodeNode = this.episodeData.GetDifficulty( (int)this.episodeDifficulty ).Nodes[ this.nodeIndex ];
		GameManager.Instance.CurrentFight = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[ this.fightIndex ].GetSelectedFight();
		GameManager.Instance.MyTagManager.InitPlayerTagTeam( squad, "Player1" );
		GameManager.Instance.MyTagManager.InitOpponentTagTeam( GameManager.Instance.CurrentFight.GetAllOpponents(), "Player2" );
		UIManager.Instance.HidePlayer();
		UIManager.Instance.HideSquadSelect();

		yield return new WaitForSeconds( 0.75f );

		GameManager.Instance.AttemptChangeState( eGameState.GAME );
		UIManager.Instance.HideBlocker();
	}

	#endregion
}
