/*
 * Runs a squad selection screen with two views. The team view shows up to five slots, an opponent
 * summary, the team rating and a start button. The list view shows owned characters in a wrapping
 * grid, where the player picks who fills each slot. Callers open it with EnableTeamSelect or
 * EnableDefenseSelect, which store the mode, episode, callbacks and slot limit in fields that the
 * later handlers read. Static events raised by child objects send taps to OnListSelect,
 * OnTeamSelect, OnTeamSelectIndex and OnTeamSynergy. Picks are held in the list view's own slots
 * until SelectList copies them into the stored team, and SelectTeam then passes the finished squad
 * to the caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using Facebook.Unity;

/// <summary>
/// Depends on PanelBase for Enable, Disable, InTransition and the InitializePanel, DestroyPanel and
/// PrepareDisablePanel lifecycle that drives setup and teardown here.
/// </summary>
public class PanelMenuSquadSelectTeam : PanelBase
{
	/// <summary>
	/// Carries a list cell index to OnListSelect. These events are static, so cells and slots can
	/// raise them without holding a reference to this panel.
	/// </summary>
	public static System.Action<int> OnListSelectEvent		= null;
	/// <summary>
	/// Carries an index into teamObjects. OnTeamSelect either opens an info popup for a filled slot
	/// or opens the list to fill that slot.
	/// </summary>
	public static System.Action<int> OnTeamSelectEvent		= null;
	/// <summary>
	/// Carries an index into listSelectedObjects, the list view's own slots. Indexes at or above
	/// teamMax are ignored.
	/// </summary>
	public static System.Action<int> OnTeamSelectIndexEvent	= null;
	/// <summary>
	/// Carries an index into teamObjects for the synergy popup. Out-of-range indexes are ignored.
	/// </summary>
	public static System.Action<int> OnTeamSynergyEvent		= null;
	
	/// <summary>
	/// Receives the filled, active team slots in slot order when the player starts.
	/// </summary>
	public delegate void TeamSelectCallback(List<SquadInfo> ids);
	/// <summary>
	/// Receives the single pick made while choosing one PvP defense slot.
	/// </summary>
	public delegate void DefenseSelectCallback(SquadInfo id);
	public delegate void TeamPreviewCallback();
	/// <summary>
	/// Called with true when the list view shows and false when the team view returns.
	/// </summary>
	public delegate void ListToggleCallback(bool active);
	
	#region REFERENCES
	
	/// <summary>
	/// Number of team slots and list-view slots that are created. LoadTeamSelected, SelectList and
	/// GetNextEmptySquad index both lists up to teamMax, so teamMax has to stay at or below this
	/// count.
	/// </summary>
	private const int INIT_TEAM					= 5;
	
	
	/// <summary>
	/// Set by EnableDefenseSelect, cleared after its first use in SelectList, and also cleared by
	/// PrepareDisablePanel.
	/// </summary>
	private DefenseSelectCallback	_callbackDefense	= null;
	/// <summary>
	/// Set by EnableTeamSelect and called from SelectTeam. PrepareDisablePanel clears it.
	/// </summary>
	private TeamSelectCallback		_callbackTeam		= null;
	/// <summary>
	/// Whether this is set decides whether buttonPreview is visible.
	/// </summary>
	private TeamPreviewCallback		_callbackPreview	= null;
	/// <summary>
	/// Called from EnableList each time the view switches.
	/// </summary>
	private ListToggleCallback		_callbackList		= null;
	
	
	[Header("Top")]
	public PanelBase			panelTeam			= null;
	
	public UIPanel				panelOpponents		= null;
	public GameObject			objReq				= null;
	/// <summary>
	/// Shows the number of required nodes passed to LoadOpponents as countReq.
	/// </summary>
	public PanelMenuSquadSelectOpponentObject
								oppReq				= null;
	/// <summary>
	/// Opponent counts by gender, taken from the non-null opponent details.
	/// </summary>
	public PanelMenuSquadSelectOpponentObject
								oppMale				= null;
	public PanelMenuSquadSelectOpponentObject
								oppFemale			= null;
	/// <summary>
	/// Holds the six colour count objects built by InitOpponents.
	/// </summary>
	public UIGrid				gridOpponents		= null;
	/// <summary>
	/// Shows recommendedRating, the episode target rating.
	/// </summary>
	public UILabel				labelRatingTarget	= null;
	public UILabel				labelRatingTotal	= null;
	public UILabel				labelRatingTotalTitle = null;
	public UIPanel				panelSquad			= null;
	public UIGrid				gridTeam			= null;
	/// <summary>
	/// Used for the rating labels when totalRating reaches recommendedRating. colorRatingInvalid is
	/// used when it falls short.
	/// </summary>
	public Color				colorRatingValid;
	public Color				colorRatingInvalid;
	
	/// <summary>
	/// Start button. Its alpha drops to 0.25 when the team cannot be started.
	/// </summary>
	public UIWidget				widgetButton		= null;
	public GameObject			buttonPreview		= null;
	public GameObject			buttonRewards		= null;
	public GameObject			buttonFree			= null;
	public UILabel				labelFree			= null;
	/// <summary>
	/// Shown in place of buttonFree when the entry has a currency cost above zero.
	/// </summary>
	public GameObject			buttonCost			= null;
	public UILabel				labelCost			= null;
	public UISprite				spriteCost			= null;
	public UISprite				spriteCostButton	= null;
	
	[Header("Bottom")]
	public PanelBase			panelList			= null;
	public GameObject			objScroll			= null;
	public UIScrollView			scrollList			= null;
	/// <summary>
	/// Wrapping grid that reuses the listObjects cells. It calls WrapSquadSelect when a row scrolls
	/// into view.
	/// </summary>
	public UIGridWrap			gridList			= null;
	public UIWidget				dragList			= null;
	public GameObject			objSelect			= null;
	public GameObject			buttonList			= null;
	public UILabel				labelListSelect		= null;
	public UISprite				spriteSelectBtn		= null;
	/// <summary>
	/// Moved under the first list cell, which matches the null entry at the front of
	/// listCharacters. It is only shown while row 0 is visible.
	/// </summary>
	public GameObject			objGetMore			= null;
	public GameObject			objScrollbar		= null;
	/// <summary>
	/// Holds the list view's own slot objects, which keep picks until SelectList commits them.
	/// </summary>
	public UIGrid				gridSelected		= null;
	
	#endregion
	
	#region VARIABLES
	
	public ParticleSpawnner		vfxListToggle		= null;
	
	/// <summary>
	/// Static, so its value is shared by every instance. It is true while the list view is showing,
	/// and it decides which subpanel PrepareDisablePanel hides.
	/// </summary>
	private static bool			_listActive			= false;
	public static bool			ListActive			{ get { return _listActive; } }
	
	/// <summary>
	/// The list-view slot that the next pick goes into. A value of -1 means none, for example when
	/// every slot up to teamMax is filled.
	/// </summary>
	private int					teamIndex			= -1;
	
	/// <summary>
	/// Upper limit on list cells LoadSquadSelect fills. OnListFilterToggle sets it to a whole
	/// number of rows.
	/// </summary>
	private int					listMax				= 999;
	
	private eGameMode			gameMode			= eGameMode.NONE;
	private EpisodeData			episodeData			= null;
	private eDifficulty			episodeDifficulty	= eDifficulty.EASY;
	private ModeData			modeData			= null;
	private EventData			eventData			= null;
	private List<CharacterDetails>
								defenseData			= null;
	/// <summary>
	/// The defense slot being edited. A character already in the defense list is eligible only when
	/// it sits at this index.
	/// </summary>
	private int					defenseIndex		= 0;
	/// <summary>
	/// Number of usable slots. It limits staging, committing and synergy checks.
	/// </summary>
	private int					teamMax				= 0;
	/// <summary>
	/// List cell index whose character is in the cooldown popup. It is set back to -1 once the
	/// popup or the spend result is handled.
	/// </summary>
	private int					cooldownIndex		= 0;
	private List<PanelMenuSquadSelectTeamObject>
								teamObjects			= null;
	private List<PanelMenuSquadSelectOpponentObject>
								opponentObjects		= null;
	/// <summary>
	/// Owned characters that pass the filters and eligibility, in sort order, with a null at index
	/// 0 for the get-more cell.
	/// </summary>
	private List<COwnedCharacter>
								listCharacters		= null;
	private List<PanelMenuSquadSelectListObject>
								listObjects			= null;
	private List<PanelMenuSquadSelectTeamListObject>
								listSelectedObjects	= null;
	
	/// <summary>
	/// True while unselected list cells are greyed and their colliders are off. LoadSquadSelect and
	/// WrapSquadSelect apply the same greying again to cells they refill.
	/// </summary>
	private bool				teamSelectFull		= false;
	
	/// <summary>
	/// FilterSort
	/// </summary>
	private PanelMenuFilterObject						filterObj		= null;
	/// <summary>
	/// Only the first active entry is used. InitFilter starts it with RATING active and direction
	/// 1, which sorts descending.
	/// </summary>
	private Dictionary<eFilterSort, FilterSortInfo>		filterSort		= null;
	/// <summary>
	/// A key that is present limits the list to its listed values. A missing key means that
	/// attribute is not filtered.
	/// </summary>
	private Dictionary<eFilterType, List<int>>			filterTypes		= null;
	
	/// <summary>
	/// Range Assistance
	/// </summary>
	private int					recommendedRating	= 0;
	/// <summary>
	/// Rating of the committed team, set to 0 when GetTeamRating is not positive.
	/// </summary>
	private int					totalRating			= 0;
	private float				opponentRating		= 0;
	/// <summary>
	/// Number of eligible characters that pass the filters. It sets the list button's alpha and
	/// gates OnButton_SelectList.
	/// </summary>
	private int					visibleCharacters	= 0;
	private bool				validCharacters		= false;
	
	#endregion
	
	#region PANEL
	
	/// <summary>
	/// Sizes the list from UIManager.RelativeSize, then builds the object pools and subscribes to
	/// events. gridList.maxPerLine is set before InitializeList runs because the pool size is four
	/// rows of maxPerLine cells.
	/// </summary>
	public override void InitializePanel()
	{
		float invokeWidth			= UIManager.RelativeSize.x;
		float listLower				= 0f;
		float listInitial			= 224f;
		float listShown				= 814f;
		float listBackScroll		= 24f;
		
		// The list starts at full width. When ResolutionX is set, 192 is trimmed from the width,
		// the list panel moves up 48, and the shown height, drag area and scrollbar each shrink by
		// 48.
		float listWidth				= (invokeWidth);
		
		if(UIManager.ResolutionX)
		{
			listWidth				-= 192f;
			listLower				+= 48f;
			listShown				-= 48f;
			
			listBackScroll			+= 22f;
			UIScrollBarWrap scrollBar	= objScrollbar.GetComponent<UIScrollBarWrap>();
			scrollBar.widgetForeground.height	-= (int)listLower;
			scrollBar.widgetBackground.height	-= (int)listLower;
			
			dragList.height			-= (int)listLower;
			
			listInitial				-= 32f;
			
			Vector3 posList								= panelList.transform.localPosition;
			posList.y									+= listLower;
			panelList.transform.localPosition			= posList;
			
			posList										= objScroll.transform.localPosition;
			posList.y									-= 24f;
			objScroll.transform.localPosition			= posList;
		}
		
		//Initialize Panels
		panelTeam.Initialize(true);
		panelList.Initialize(true);

		//Initialize Grid
		gridList.maxPerLine							= Mathf.FloorToInt(listWidth / gridList.cellWidth);
		// Centres the row: with 5 cells of width 200 the x offset is (5 - 1) * -200 / 2 = -400.
		gridList.transform.localPosition			= new Vector3((((float)gridList.maxPerLine - 1) * -gridList.cellWidth) / 2f, listInitial);
		
		// Four rows, matching the four rows of cells InitializeList creates. WrapSquadSelect
		// refills a row as it wraps.
		gridList.Init(4, listShown, WrapSquadSelect);
		scrollList.ResetPosition();
		scrollList.GetComponent<UIPanel>().SetRect(0, 0, listWidth, listShown);
		
		// The drag area covers the full width rather than the trimmed list width, so drags beside
		// the grid still scroll it.
		dragList.SetDimensions((int)invokeWidth, (int)listShown);
		dragList.ResizeCollider();
		dragList.SetDirty();
		
		vfxListToggle.InitParticle();
		
		//Initialize Settings
		objScrollbar.transform.localPosition		= new Vector3(((float)listWidth / 2f) - listBackScroll, 0);
		
		InitializeTeam();
		InitOpponents();
		
		// InitializeList reads gridList.maxPerLine, so it has to run after the grid setup above.
		// InitFilter hands gridList and scrollList to the filter object.
		InitializeList();
		InitializeListTeam();
		
		InitFilter();
		
		//Initialize Event Listeners
		OnListBackEvent								+= OnListBack;
		
		OnListSelectEvent							+= OnListSelect;
		OnTeamSelectEvent							+= OnTeamSelect;
		OnTeamSelectIndexEvent						+= OnTeamSelectIndex;
		OnTeamSynergyEvent							+= OnTeamSynergy;
	}
	
	public override void DestroyPanel()
	{
		OnListBackEvent								-= OnListBack;
		
		OnListSelectEvent							-= OnListSelect;
		OnTeamSelectEvent							-= OnTeamSelect;
		OnTeamSelectIndexEvent						-= OnTeamSelectIndex;
		OnTeamSynergyEvent							-= OnTeamSynergy;
	}
	
	/// <summary>
	/// Hides whichever view is showing and drops the caller callbacks. In PvP defense it also takes
	/// the grey off every list cell.
	/// </summary>
	public override void PrepareDisablePanel(bool instant)
	{
		if(_listActive)
		{
			panelList.Disable(instant);
		}
		else
		{
			panelTeam.Disable(instant);
		}
		
		// With these cleared, a list or team action after closing cannot report to the caller that
		// opened the panel.
		_callbackDefense							= null;
		_callbackTeam								= null;
		_callbackList								= null;
		
		if(gameMode == eGameMode.PVP_DEFENSE)
		{
			EnableUnSelectedCharacters();
		}
	}
	
	#endregion
	
	#region TEAM
	
	/// <summary>
	/// Creates INIT_TEAM team slots, each with a squad visual as a child. It returns before
	/// creating the list if either prefab fails to load.
	/// </summary>
	private void InitializeTeam()
	{
		int i										= 0;
		int imax									= INIT_TEAM;
		
		GameObject prefabSqObj						= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject");
		GameObject prefabTeamObj					= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadSelectTeamObject");
		PanelMenuSquadSelectTeamObject panelTeamObj	= null;

		if(prefabSqObj == null) { Debug.LogError("No PanelMenuSquadObject!");		return; }
		if(prefabTeamObj == null) { Debug.LogError("No PanelMenuSquadSelectTeamObject!");	return; }
		teamObjects									= new List<PanelMenuSquadSelectTeamObject>();
		
		//Create Grid Objects
		GameObject obj								= null;
		for(i = 0; i < imax; ++i)
		{
			obj										= NGUITools.AddChild(gridTeam.gameObject, prefabTeamObj);
			obj.name								= i + "_Team";
			panelTeamObj							= obj.GetComponent<PanelMenuSquadSelectTeamObject>();
			panelTeamObj.InitTeam(i, NGUITools.AddChild(panelTeamObj.objSquad, prefabSqObj).GetComponent<PanelMenuSquadObject>());
			
			teamObjects.Add(panelTeamObj);
		}
	}
	
	/// <summary>
	/// Prepares the team view for a mode. It stores the context, fills each slot from the stored
	/// team, loads the opponent summary for episode modes, sets up the cost or free button, and
	/// refreshes synergy and rating. Example: with slots 3 and 4 unlocked, teamMax is 3, slots 3
	/// and 4 are hidden, and slot 2 would show its unlock requirement if it were locked.
	/// </summary>
	public void EnableTeamSelect(eGameMode mode, EpisodeData data, eDifficulty diff, int slots, NorneRex.dm cost, ModeData mData,
								 TeamSelectCallback callback, TeamPreviewCallback callbackPreview, ListToggleCallback callbackList)
	{
		int i										= 0;
		int imax									= teamObjects.Count;
		// A negative slots value means every slot, so -1 gives slotMax 5.
		int slotMax									= (slots > -1) ? slots : imax;
		
		GameManager		gameManager					= GameManager.Instance;
		CharacterDetails characterDetails			= null;
		
		gameMode									= mode;
		episodeData									= data;
		episodeDifficulty							= diff;
		modeData									= mData;
		defenseData									= null;
		// Kept only for tag-mode PvP events. List filling reads its IsSponsored flag to turn off
		// cooldowns and badges.
		eventData									= (gameMode == eGameMode.PVP_EVENT && PanelMenuVersus.Mode == eVersusMode.TAG) ? GameManager.Instance.CurrentEvent : null;

		if(mode == eGameMode.PVP_EVENT || mode == eGameMode.PVP_RIVAL)
		{
			// PvP event and rival teams are emptied before they are read back below; teamMax keeps
			// them to the requested slot count.
			GameManager.Instance.MyPlayerData.MyTeam.GetTeam(gameMode).ResetPvPCharacters(mode, slots);
		}
		// teamMax is capped by both the slots asked for and the slots the player has unlocked. A
		// negative slots value counts as every slot, the same as slotMax.
		teamMax										= Mathf.Min(slotMax, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetUnlockedSlotCount());
		
		//Team Load
		for(i = 0; i < imax; ++i)
		{
			if(i < slotMax)
			{
				if(GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).IsSlotUnlocked(i))
				{
					characterDetails			= GameManager.Instance.MyPlayerData.MyTeam.GetTeam(mode).GetCharacterForSlot(i);
					
					// A stored character that is not eligible in this mode shows as an empty slot.
					// The stored team itself is not changed here.
					if(!IsCharacterEligible(characterDetails))
					{
						teamObjects[i].EnableTeam(eCharacterNames.None, eRarity.NONE, true);
					}
					else
					{
						teamObjects[i].EnableTeam(characterDetails.m_eNames, characterDetails.CharacterRarity, characterDetails.m_IsMale);
					}
				}
				else
				{
					// A locked slot within range shows what unlocks it.
					teamObjects[i].DisableTeam(gameManager.MyPlayerData.MyTeam.GetTeam(gameMode).GetSlotUnlock(i));
				}
			}
			else
			{
				// Slots beyond slotMax are hidden.
				teamObjects[i].DisableTeam();
			}
		}
		gridTeam.enabled							= true;
		gridTeam.Reposition();

		//Opponent Data
		switch(mode)
		{
			case eGameMode.STORY_MODE:
			case eGameMode.PVE_EVENT:
			case eGameMode.PVP_RIVAL:
			case eGameMode.ALLIANCE_EVENT:
			{
				if(episodeData == null)
				{
					panelOpponents.cachedGameObject.SetActive(false);
					break;
				}

				// Numbers each node's fights before the eligibility count and opponent list are
				// read.
				for(i = 0; i < episodeData.m_difficulty[(int)episodeDifficulty].Nodes.Count; i++)
				{
					episodeData.m_difficulty[(int)episodeDifficulty].Nodes[i].SetFights(i);
				}
				
				// The requirement count comes from node eligibility, and the colour and gender
				// counts come from all opponents at this difficulty.
				LoadOpponents(episodeData.GetAllNodeEligibilityCount((eEpisodeDifficulty)diff), episodeData.GetAllOpponents(diff));

				panelOpponents.cachedGameObject.SetActive(true);
				break;
			}
			
			default:
			{
				panelOpponents.cachedGameObject.SetActive(false);
				break;
			}
		}
		
		//Misc Set
		_callbackTeam								= callback;
		_callbackPreview							= callbackPreview;
		_callbackList								= callbackList;
		
		//Enable List
		EnableList(false, true);

		EnableTutorial();
		
		// Sets up the cost button. Total width is the label width plus the icon width times its
		// parent scale. For example, 80 + 40 * 1.5 = 140 puts the label at +70, the icon at -70,
		// and the button width at max(140, 292) = 292.
		if(cost.m_key != NorneRex.eCurrency.None && cost.m_value > 0)
		{
			labelCost.text							= ((int)cost.m_value).ToString();
			
			spriteCost.spriteName					= PanelMenuItemObject.GetCurrencyIcon(cost.m_key, true);
			spriteCost.MakePixelPerfect();
			
			float width								= labelCost.width + (spriteCost.width * spriteCost.transform.parent.localScale.x);
			
			labelCost.transform.localPosition		= new Vector3(width / 2f, 0f);
			spriteCost.transform.parent.localPosition
													= new Vector3(-width / 2f, 0f);
			
			spriteCostButton.GetComponent<UIWidget>().width
													= Mathf.Max((int)width, 292);
			
			buttonCost.SetActive(true);
			buttonFree.SetActive(false);
		}
		else
		{
			// PvP events show find match at font size 38. Other modes show begin at size 48.
			labelFree.text							= ScriptLocalization.Get((gameMode == eGameMode.PVP_EVENT) ? "k_BUTTON_FINDMATCH" : "k_BUTTON_BEGIN");
			labelFree.fontSize						= (gameMode == eGameMode.PVP_EVENT) ? 38 : 48;
			
			buttonCost.SetActive(false);
			buttonFree.SetActive(true);
		}
		
		//Button Reward
		UpdateTeamButton();

		// The rewards button appears only in story and PvE event modes.
		buttonRewards.SetActive(gameMode == eGameMode.STORY_MODE || gameMode == eGameMode.PVE_EVENT);
		buttonPreview.SetActive(_callbackPreview != null);

		// Each slot checks synergy against the whole team, limited to the first teamMax slots.
		for(i = 0; i < teamObjects.Count; ++i)
		{
			teamObjects[i].CheckSynergy(teamObjects, teamMax);
		}

		RefreshTeamRating();
	}

	/// <summary>
	/// Sets up a single-slot pick for one PvP defense position and goes straight to the list view.
	/// Episode, mode data and opponents are cleared. The current defender at index, which can be
	/// null, is placed in the first list-view slot.
	/// </summary>
	public void EnableDefenseSelect(eGameMode mode, List<CharacterDetails> defense, int index,
									DefenseSelectCallback callback, ListToggleCallback callbackList)
	{
		gameMode									= mode;
		episodeData									= null;
		episodeDifficulty							= eDifficulty.EASY;
		modeData									= null;
		
		defenseData									= defense;
		defenseIndex								= index;
		
		teamIndex									= 0;
		teamMax										= 1;
		// Fills the first list-view slot and hides the rest, because teamMax is 1 here.
		LoadTeamSelected(defense[index]);
		
		_callbackDefense							= callback;
		_callbackPreview							= null;
		_callbackList								= callbackList;
		
		buttonRewards.SetActive(false);
		buttonPreview.SetActive(false);
		
		// With init set, LoadSquadSelect skips LoadTeamSelected() for PvP defense, so the slot
		// filled above stays.
		LoadSquadSelect(true);
	}
	
	/// <summary>
	/// Collects active slots that hold a character, in slot order, and does nothing if there are
	/// none. PvP events also need every slot up to teamMax filled with one gender only. It then
	/// passes the squad to the caller and logs the start for analytics by mode.
	/// </summary>
	private void SelectTeam()
	{
		int i										= 0;
		
		List<SquadInfo> select						= new List<SquadInfo>();
		for(i = 0; i < teamObjects.Count; ++i)
		{
			if(teamObjects[i].gameObject.activeSelf && teamObjects[i].ID != eCharacterNames.None && teamObjects[i].Rarity != eRarity.NONE)
			{
				select.Add(new SquadInfo(teamObjects[i].ID, teamObjects[i].Rarity));
			}
		}

		// select is always a new list here, so only the empty case returns.
		if(select == null || select.Count <= 0)
        {
            return;
        }
		
		if(gameMode == eGameMode.PVP_EVENT)
		{
			if(!GetEligibleVersus())
			{
				CallOkPopup(ScriptLocalization.Get("k_POP_SQUAD_INELIGIBLE_TITLE"), ScriptLocalization.Get("k_POP_SQUAD_INELIGIBLE_MIX"));
				return;
			}
				
			if(select.Count < teamMax)
			{
				return;
			}
		}
		
        if(_callbackTeam != null)
        {
            _callbackTeam(select);
        }

		// Event analytics string: "YES|difficulty|replay iteration" when replays are allowed,
		// otherwise "NO|0".
		string teamInfo = string.Empty;
		switch (gameMode)
		{
		case eGameMode.PVP_RIVAL:
			RGA.OnRivalFightBegin (teamObjects, totalRating, recommendedRating);
			break;
		case eGameMode.STORY_MODE:
			if(GameManager.Instance.StoryModeMgr.IsExtendedStory())
			{
				RGA.OnSPveBeginEpisode_EXT((totalRating < recommendedRating), false, null);
			}
			else
			{
				RGA.OnPveBeginEpisode((totalRating < recommendedRating), false, null);
			}
			
			break;
		case eGameMode.PVE_EVENT:
			if (GameManager.Instance.CurrentEvent.PvEModeData.CanReplay)
			{
				// Reads the replay iteration of the first episode at the event's current
				// difficulty.
				int _replayIndex = GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex].ReplayIterationIndex;
				teamInfo += "YES|" + ((eDifficulty)GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex).ToString() + "|" + _replayIndex;
			}
			else
				teamInfo += "NO|0";

			RGA.OnEventsBegin(true, teamInfo,null,NorneRex.eCurrency.None, -1f);
			break;
		case eGameMode.ALLIANCE_EVENT:
			if (GameManager.Instance.CurrentAllianceEvent.AllianceModeData.CanReplay)
			{
				int _replayIndex = GameManager.Instance.CurrentAllianceEvent.AllianceModeData.EpisodeData[0].DifficultyData[GameManager.Instance.CurrentAllianceEvent.AllianceModeData.CurrentDifficultyIndex].ReplayIterationIndex;
				teamInfo += "YES|" + ((eDifficulty)GameManager.Instance.CurrentAllianceEvent.AllianceModeData.CurrentDifficultyIndex).ToString() + "|" + _replayIndex;
			}
			else
				teamInfo += "NO|0";

			RGA.OnEventsBegin(true, teamInfo, null,NorneRex.eCurrency.None, -1f);
			break;
		}

		// Check if team is edited
		if (OfferManager.Instance.isIngameOfferEnable) {
			OfferManager.Instance.isTeamEdited = true;
		}
	}
	
	/// <summary>
	/// Starts the first team tutorial in story mode only when it is not complete, more than two
	/// slots are unlocked, some unlocked slot is empty, and the player owns at least as many
	/// characters as unlocked slots. Example: 3 unlocked, 2 filled, 5 owned starts it.
	/// </summary>
	private void EnableTutorial()
	{
		if(gameMode != eGameMode.STORY_MODE)												{ return; }
		if(GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.TEAM_1))	{ return; }
    
		int slotMax									= GameManager.Instance.MyPlayerData.MyTeam.GetTeam(gameMode).GetUnlockedSlotCount();
		if(slotMax > 2 && GameManager.Instance.MyPlayerData.MyTeam.GetTeam(gameMode).GetNonEmptySlotCount() < slotMax &&
		   GameManager.Instance.MyPlayerData.GetOwnedCharacters().Count >= slotMax)
		{
			TutorialManager.Instance.StartMenuTutorial(eTutorial.TEAM_1);
		}
	}

	/// <summary>
	/// Returns the first list cell that is valid and not selected, or null when none matches.
	/// </summary>
	public PanelMenuSquadSelectListObject GetSelectListObject()
	{
		return listObjects.Find(x => x.Selected == false && x.Valid == true);
	}

	/// <summary>
	/// Returns the first unlocked slot that holds no valid character, or null.
	/// </summary>
	public PanelMenuSquadSelectTeamObject GetTeamObject()
	{
		return teamObjects.Find(x => x.CheckValid() == false && x.Locked == false);
	}
	#endregion

	#region OPPONENTS

	/// <summary>
	/// Builds six colour count objects. LoadOpponents gives object i the colour value i + 1.
	/// </summary>
	private void InitOpponents()
	{
		int i																	= 0;
		int imax																= 7;
		
		GameObject prefabOppObj													= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadSelectOpponentObject");
		PanelMenuSquadSelectOpponentObject panelOppObj							= null;
		
		if(prefabOppObj == null) { Debug.LogError("No PanelMenuSquadSelectOpponentObject!");		return; }
		opponentObjects															= new List<PanelMenuSquadSelectOpponentObject>();

		//Create Grid Objects
		GameObject obj															= null;
		// Starting at 1 gives six objects, named 1_Opponent to 6_Opponent.
		for(i = 1; i < imax; ++i)
		{
			obj																	= NGUITools.AddChild(gridOpponents.gameObject, prefabOppObj);
			obj.name															= i + "_Opponent";
			panelOppObj															= obj.GetComponent<PanelMenuSquadSelectOpponentObject>();
			opponentObjects.Add	(panelOppObj);
		}
		gridOpponents.Reposition();
	}
	
	/// <summary>
	/// Counts non-null opponents by colour and by gender, then shows the counts along with the
	/// requirement count. Both ratings come from the episode's target rating for the current
	/// difficulty. Only called when episodeData is set.
	/// </summary>
	private void LoadOpponents(int countReq, List<CharacterDetails> details)
	{
		int		i																= 0;
		int		imax															= 0;
		int		iMale															= 0;
		int		iFemale															= 0;
		float	ratingAverage													= 0f;
		eCharacterColors
				colorType														= eCharacterColors.TRANSPERENT;
		
		//Custom Data
		Dictionary<eCharacterColors, int>
				dictColorCount													= new Dictionary<eCharacterColors, int>();
		
		for(i = 0; i < details.Count; ++i)
		{
			if(details[i] == null)
			{
				continue;
			}
			
			colorType															= details[i].CharacterColor;
			if(dictColorCount.ContainsKey(colorType))
			{
				dictColorCount[colorType]										+= 1;
			}
			else
			{
				dictColorCount.Add(colorType, 1);
			}

			ratingAverage														+= (float)details[i].CharRating;

			if(details[i].m_IsMale)			{ iMale += 1; }
			else							{ iFemale += 1; }
			
			imax += 1;
		}
		
		//Assign Count
		if(objReq.activeSelf != (countReq > 0))
		{
			objReq.SetActive(countReq > 0);
		}
		oppReq.SetOpponent(countReq);
		oppMale.SetOpponent(iMale);
		oppFemale.SetOpponent(iFemale);
		
		imax																	= opponentObjects.Count;
		for(i = 0; i < imax; ++i)
		{
			// Colours that no opponent has show a count of 0.
			colorType															= (eCharacterColors)(i + 1);
			opponentObjects[i].SetOpponent(colorType, dictColorCount.ContainsKey(colorType)? dictColorCount[colorType] : 0);
		}
		
		//Opponent Rating
		opponentRating															= episodeData.GetTargetRating(episodeDifficulty);
		
		//Recommended Rating
		recommendedRating														= episodeData.GetTargetRating(episodeDifficulty);
		labelRatingTarget.text													= recommendedRating.ToString();
	}
	
	#endregion
	
	#region LIST

	/// <summary>
	/// Creates four rows of maxPerLine list cells, named with two-digit indexes, each with a squad
	/// visual child.
	/// </summary>
	private void InitializeList()
	{
		int i																	= 0;
		int imax																= 4 * gridList.maxPerLine;

		GameObject prefabSqObj													= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadListObject");
		GameObject prefabListObj												= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadSelectListObject");
		PanelMenuSquadSelectListObject panelListObj								= null;

		if(prefabSqObj == null) { Debug.LogError("No PanelMenuSquadListObject!");			return; }
		if(prefabListObj == null) { Debug.LogError("No PanelMenuSquadSelectListObject!");	return; }
		listObjects																= new List<PanelMenuSquadSelectListObject>();
		
		//Create Grid Objects
		GameObject obj															= null;
		for(i = 0; i < imax; ++i)
		{
			obj																	= NGUITools.AddChild(gridList.gameObject, prefabListObj);
			obj.name															= i.ToString("00") + "_List";
			panelListObj														= obj.GetComponent<PanelMenuSquadSelectListObject>();
			panelListObj.InitList(NGUITools.AddChild(panelListObj.objSquad, prefabSqObj).GetComponent<PanelMenuSquadListObject>());
			
			listObjects.Add(panelListObj);
		}
		
		//Get More Move to Best Slot
		objGetMore.transform.parent												= listObjects[0].transform;
		objGetMore.transform.localPosition										= Vector3.zero;
	}
	
	/// <summary>
	/// Creates INIT_TEAM list-view slots and halves their scale on low-width screens.
	/// </summary>
	private void InitializeListTeam()
	{
		int i																	= 0;
		int imax																= INIT_TEAM;
		
		GameObject prefabSqObj													= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject");
		GameObject prefabTeamObj												= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadSelectTeamListObject");
		PanelMenuSquadSelectTeamListObject panelTeamObj							= null;
		
		if(prefabSqObj == null) { Debug.LogError("No PanelMenuSquadObject!");		return; }
		if(prefabTeamObj == null) { Debug.LogError("No PanelMenuSquadSelectTeamListObject!");	return; }
		listSelectedObjects														= new List<PanelMenuSquadSelectTeamListObject>();
		
		//Create Grid Objects
		GameObject obj															= null;
		for(i = 0; i < imax; ++i)
		{
			obj																	= NGUITools.AddChild(gridSelected.gameObject, prefabTeamObj);
			obj.name															= i.ToString("00") + "_Team";
			panelTeamObj														= obj.GetComponent<PanelMenuSquadSelectTeamListObject>();
			panelTeamObj.InitTeam(i, NGUITools.AddChild(panelTeamObj.objSquad, prefabSqObj).GetComponent<PanelMenuSquadObject>());
			
			listSelectedObjects.Add(panelTeamObj);
		}

		if(UIManager.LowWidth)
		{
			gridSelected.transform.localScale									= Vector3.one * 0.5f;
		}
	}

	/// <summary>
	/// Adds up the owned details of each valid slot into a team rating. A rating that is not
	/// positive becomes 0. The label turns to the invalid colour when below target; for example,
	/// 950 against 1000 is invalid.
	/// </summary>
	private void RefreshTeamRating()
	{
		CharacterDetails details	= null;
		List<CharacterDetails> team	= new List<CharacterDetails>();
		for(int i = 0; i < teamObjects.Count; ++i)
		{
			if(teamObjects[i].CheckValid())
			{
				details				= GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[i].ID, teamObjects[i].Rarity);
				team.Add(details);
			}
		}

		int teamRating				= (int)CharacterDetails.GetTeamRating(team);

		if(teamRating > 0)
		{
			totalRating				= teamRating;
		}
		else
		{
			totalRating				= 0;	
		}

		Color ratingColor			= (totalRating >= recommendedRating) ? colorRatingValid : colorRatingInvalid;
		labelRatingTotalTitle.color	= ratingColor;
		labelRatingTotal.color		= ratingColor;
		labelRatingTotal.text		= totalRating.ToString();
	}

	/// <summary>
	/// true shows the list and hides the team view, and false does the reverse. The hiding side
	/// skips animation when init is set. It records the state, notifies the caller, and takes the
	/// grey off list cells when returning to the team view.
	/// </summary>
	private void EnableList(bool enable, bool init)
	{
		//Panels
		if(!enable)
		{
			panelTeam.Enable(false);
		}
		else
		{
			panelTeam.Disable(init);
		}
		
		if(enable)
		{
			panelList.Enable(false);
		}
		else
		{
			panelList.Disable(init);
		}
		
		//Call List Callback
		_listActive									= enable;
		if(_callbackList != null)					{ _callbackList(_listActive); }
		
		if(!enable)
		{
			EnableUnSelectedCharacters();
		}
	}
	
	/// <summary>
	/// Switches to the list view and, on init, copies the team into the list-view slots. It then
	/// sorts the owned characters and keeps those that pass the filters, the gender rule and
	/// eligibility. It fills the visible cells and updates totals, scroll position and navigation.
	/// </summary>
	private void LoadSquadSelect(bool init)
	{
		visibleCharacters							= 0;
		
		GameManager gm								= GameManager.Instance;
		List<COwnedCharacter> data					= gm.MyPlayerData.GetOwnedCharacters();
		int i										= 0;
		int imax									= data.Count;
		int loopMax									= 0;
		int listInverse								= 1;
		
		//Init Call
		EnableList(true, init);
		// PvP defense keeps the slot that EnableDefenseSelect filled, instead of copying from
		// teamObjects.
		if(init && gameMode != eGameMode.PVP_DEFENSE)
		{
			LoadTeamSelected();
		}
		
		//Get Sort
		eFilterSort sortKey							= eFilterSort.RATING;
		// The first active entry in dictionary order decides the sort. If none is active, RATING
		// with direction 1 is used.
		foreach(KeyValuePair<eFilterSort, FilterSortInfo> entry in filterSort)
		{
			if(!entry.Value.Active)					{ continue; }
			
			sortKey									= entry.Key;
			listInverse								= entry.Value.Direction;
			break;
		}

		if(listCharacters == null)
		{
			listCharacters = new List<COwnedCharacter>();
		}
		else
		{
			listCharacters.Clear();
		}
		
		//Set Order
		switch(sortKey)
		{
			// A negative direction sorts ascending. Any other value sorts descending.
			case eFilterSort.LEVEL:
				data								= (listInverse < 0) ?
													  data.OrderBy(x => (int)x.Character.CurrentLevel).ToList() : data.OrderByDescending(x => (int)x.Character.CurrentLevel).ToList();
				break;

			case eFilterSort.RANK:
				data								= (listInverse < 0) ?
													  data.OrderBy(x => (int)x.Character.CurrentRank).ToList() : data.OrderByDescending(x => (int)x.Character.CurrentRank).ToList();
				break;

			case eFilterSort.RATING:
				data								= (listInverse < 0) ?
													  data.OrderBy(x => (float)x.Character.CharRating).ToList() : data.OrderByDescending(x => (float)x.Character.CharRating).ToList();
				break;

			case eFilterSort.TIER:
				data								= (listInverse < 0) ?
													  data.OrderBy(x => (int)x.Character.CharacterRarity).ToList() : data.OrderByDescending(x => (int)x.Character.CharacterRarity).ToList();
				break;
		}
		
		//Set List
		for(i = 0; i < imax; ++i)
		{
			//Filter Settings
			if(filterTypes.ContainsKey(eFilterType.CLASS) && !filterTypes[eFilterType.CLASS].Contains((int)data[i].Character.CharacterColor))
			{
				continue;
			}
			
			if(filterTypes.ContainsKey(eFilterType.TIER) && !filterTypes[eFilterType.TIER].Contains((int)data[i].CharacterRarity))
			{
				continue;
			}
			
			if(filterTypes.ContainsKey(eFilterType.TYPE) && !data[i].Character.GetCharacterShow(filterTypes[eFilterType.TYPE]))
			{
				continue;
			}
			
			if(filterTypes.ContainsKey(eFilterType.GENDER) && !data[i].Character.GetCharacterGender(filterTypes[eFilterType.GENDER]))
			{
				continue;
			}
			
			// PvP defense only lists male characters.
			if(gameMode == eGameMode.PVP_DEFENSE &&
			   !data[i].Character.m_IsMale)
			{
				continue;
			}
			
			if(i < imax)
			{
				if(IsCharacterEligible(data[i].CharacterName, data[i].CharacterRarity,
				   data[i].Character.CharacterColor, data[i].Character.m_ShowList, data[i].CharacterRarity, (int)data[i].Character.OverDriveLevel))
				{
					visibleCharacters				+= 1;
					listCharacters.Add(data[i]);
				}
			}
		}
		// Reserves the first cell for the get-more button, so Count is one more than
		// visibleCharacters.
		listCharacters.Insert(0, null);
		
		//Load List
		loopMax										= Mathf.Min(new int[3]{listCharacters.Count, listObjects.Count, listMax});
		for(i = 0; i < loopMax; ++i)
		{
			// Sponsored tag events show no cooldowns and no badges.
			if(eventData == null || !eventData.IsSponsored)
			{
				listObjects[i].Squad.ToggleCooldown(gameMode);
			}
			else
			{
				listObjects[i].Squad.ToggleCooldown(eGameMode.NONE);
			}

			if(listCharacters[i] != null)
			{
				listObjects[i].EnableList(i, listCharacters[i].CharacterName, listCharacters[i].CharacterRarity, listCharacters[i].Character.m_IsMale);
				
				// Characters already in a list-view slot show as selected. While teamSelectFull is
				// set, those stay tappable and all other cells are greyed with their colliders
				// off.
				if(IsCharacterInSelection(listCharacters[i].CharacterName, listCharacters[i].CharacterRarity))
				{
					listObjects[i].SelectList(true, true);
					if(teamSelectFull)
					{
						listObjects[i].Squad.EnableSquadInactive(false);
						listObjects[i].GetComponent<Collider>().enabled = true;
					}
				}
				else if(teamSelectFull)
				{
					listObjects[i].Squad.EnableSquadInactive(true);
					listObjects[i].GetComponent<Collider>().enabled = false;
				}

				if(eventData == null || !eventData.IsSponsored)
				{
					listObjects[i].Squad.ToggleBadges(gameMode, listCharacters[i].CharacterName, listCharacters[i].CharacterRarity);
				}
				else
				{
					listObjects[i].Squad.ResetBadges();
				}
			}
			else
			{
				listObjects[i].HideList(true);
			}
		}
		
		i											= loopMax;
		// Cells beyond what was filled are turned off.
		for(i = loopMax; i < listObjects.Count; ++i)
		{
			listObjects[i].DisableList();
		}
		
		filterObj.FilterTotal(listCharacters.Count, 0, 1);
		
		// Gives the wrap grid the total entry count so it can size the scroll range.
		gridList.Reposition(listCharacters.Count, 0);
		scrollList.ResetPosition();
		
		objGetMore.SetActive(true);
		
		UpdateListButton();

		if(PanelMenuNavigation.OnRefreshNavigationEvent != null)
		{
			PanelMenuNavigation.OnRefreshNavigationEvent(PanelMenuNavigation.NavigationState.SQUAD);
		}
	}
	
	/// <summary>
	/// Refills one row of cells, starting at cell index, from the entries starting at row times
	/// maxPerLine. Example: with maxPerLine 5, index 10 and row 6, cells 10 to 14 show entries 30
	/// to 34, and cells past the end are turned off.
	/// </summary>
	private void WrapSquadSelect(int index, int row)
	{
		int i =										0;
		
		// Clamped so the row never runs past the cell pool.
		int indexStart =							Mathf.Clamp(index + gridList.maxPerLine, 0, listObjects.Count);
		int indexRow =								row * gridList.maxPerLine;
		int indexMax =								(listCharacters != null) ? listCharacters.Count : 0;

		for(i = index; i < indexStart; ++i)
		{
			if(indexRow < indexMax)
			{
				if(eventData == null || !eventData.IsSponsored)
				{
					listObjects[i].Squad.ToggleCooldown(gameMode);
				}
				else
				{
					listObjects[i].Squad.ToggleCooldown(eGameMode.NONE);
				}

				// Only entry 0 is null, and its cell is hidden so the get-more button shows there.
				if(listCharacters[indexRow] != null)
				{
					listObjects[i].EnableList(i, listCharacters[indexRow].CharacterName, listCharacters[indexRow].CharacterRarity, listCharacters[indexRow].Character.m_IsMale);

					if(IsCharacterInSelection(listCharacters[indexRow].CharacterName, listCharacters[indexRow].CharacterRarity))
					{
						listObjects[i].SelectList(true, true);
						if(teamSelectFull)
						{
							listObjects[i].Squad.EnableSquadInactive(false);
							listObjects[i].GetComponent<Collider>().enabled = true;
						}
					}
					else if(teamSelectFull)
					{
						listObjects[i].Squad.EnableSquadInactive(true);
						listObjects[i].GetComponent<Collider>().enabled = false;
					}

					if(eventData == null || !eventData.IsSponsored)
					{
						listObjects[i].Squad.ToggleBadges(gameMode, listCharacters[indexRow].CharacterName, listCharacters[indexRow].CharacterRarity);
					}
					else
					{
						listObjects[i].Squad.ResetBadges();
					}
				}
				else
				{
					listObjects[i].HideList(true);
				}
			}
			else
			{
				listObjects[i].DisableList();
			}
			++indexRow;
		}
		

		// The get-more button is only visible while row 0 is in view.
		if(row == 0 && !objGetMore.activeSelf)
		{
			objGetMore.SetActive(true);
		}
		else if(row > 0 && objGetMore.activeSelf)
		{
			objGetMore.SetActive(false);
		}
		
		if(PanelMenuNavigation.OnRefreshNavigationEvent != null)
		{
			PanelMenuNavigation.OnRefreshNavigationEvent(PanelMenuNavigation.NavigationState.SQUAD);
		}
	}
	
	/// <summary>
	/// Puts one character, or an empty slot when null, into the first list-view slot, and hides the
	/// other slots.
	/// </summary>
	private void LoadTeamSelected(CharacterDetails details)
	{
		//Load Data
		if(details != null)
		{
			listSelectedObjects[0].EnableTeam(details, true);
		}
		else
		{
			listSelectedObjects[0].EnableTeam(true);
		}
		
		int i										= 1;
		for(i = 1; i < listSelectedObjects.Count; ++i)
		{
			listSelectedObjects[i].DisableTeam();
		}
		gridSelected.enabled						= true;
		gridSelected.Reposition();
	}
	
	/// <summary>
	/// Copies the first teamMax team slots into the list-view slots, highlights the one at
	/// teamIndex, and hides the rest.
	/// </summary>
	private void LoadTeamSelected()
	{
		int i										= 0;
		int teamCount								= teamMax;
		
		for(i = 0; i < teamCount; i++)
		{
			if(teamObjects[i].CheckValid())
			{
				listSelectedObjects[i].EnableTeam(new SquadInfo(teamObjects[i].ID, teamObjects[i].Rarity), (i == teamIndex));
			}
			else
			{
				listSelectedObjects[i].EnableTeam((i == teamIndex));
			}
		}
		
		for(i = teamCount; i < listSelectedObjects.Count; ++i)
		{
			listSelectedObjects[i].DisableTeam();
		}
		gridSelected.enabled						= true;
		gridSelected.Reposition();
	}
	
	/// <summary>
	/// A null detail counts as not eligible.
	/// </summary>
	private bool IsCharacterEligible(CharacterDetails details)
	{
		if(details == null)
		{
			return false;
		}
		
		return IsCharacterEligible(details.CharNameEnum, details.CharacterRarity, details.CharacterColor, details.m_ShowList, details.CharacterRarity, (int)details.OverDriveLevel);
	}

	/// <summary>
	/// In PvP defense, a character already in the defense list is eligible only when it is the one
	/// at defenseIndex. Characters in the rival team are excluded. All modes then apply the mode's
	/// eligibility rules.
	/// </summary>
	private bool IsCharacterEligible(eCharacterNames id, eRarity rarity, eCharacterColors type, List<eShowType> a_showTypeList, eRarity overDriveRarity, int overDriveLevel)
	{
		switch(gameMode)
		{
			case eGameMode.PVP_DEFENSE:
			{
				if(IsCharacterInDefense(id, rarity))
				{
					return IsCharacterInDefenseSelected(id, rarity);
				}

				if(GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_RIVAL).IsCharacterInTeam(id, rarity, true))
				{
					return false;
				}
				break;
			}
		}

		if(IsCharacterInvalid(rarity, type, a_showTypeList, overDriveRarity, overDriveLevel, id))
		{
			return false;
		}
		
		return true;
	}
	
	private bool IsCharacterInSelection(eCharacterNames id, eRarity rarity)
	{
		SquadInfo info							= SquadInfo.Default;
		foreach(PanelMenuSquadSelectTeamListObject squad in listSelectedObjects)
		{
			info										= squad.Info;
			if((info.ID == id) && (info.Rarity == rarity))
			{
				return true;
			}
		}

		return false;
	}
	
	private bool IsCharacterInDefenseSelected(eCharacterNames id, eRarity rarity)
	{
		if(defenseData == null)
		{
			return false;
		}
		
		// True only when this character's first match in the defense list is at defenseIndex.
		return (defenseData.FindIndex(x => x != null && x.CharNameEnum == id && x.CharacterRarity == rarity) == defenseIndex);
	}
	
	private bool IsCharacterInDefense(eCharacterNames id, eRarity rarity)
	{
		if(defenseData == null)					{ return false; }
		
		for(int i = 0; i < defenseData.Count; ++i)
		{
			if(defenseData[i] == null)			{ continue; }
			if(defenseData[i].CharNameEnum != id || defenseData[i].CharacterRarity != rarity)
			{
				continue;
			}
			return true;
		}
		return false;
	}
	
	private bool IsCharacterInvalid(eRarity rarity, eCharacterColors type, List<eShowType> a_showTypeList, eRarity overDriveRarity, int overDriveLevel, eCharacterNames a_characterName)
	{
		// With no mode data, nothing is ruled out.
		if(modeData == null)																	{ return false; }
		
		return !modeData.GetEligible(rarity, type, a_showTypeList, overDriveRarity, overDriveLevel, a_characterName);
	}
	
	/// <summary>
	/// In PvP defense this always returns false. Other modes check every team slot.
	/// </summary>
	private bool IsCharacterInTeam(eCharacterNames id, eRarity rarity)
	{
		if(gameMode != eGameMode.PVP_DEFENSE)
		{
			for(int i = 0; i < teamObjects.Count; ++i)
			{
				if(teamObjects[i].CheckTeam(id, rarity))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Commits the list-view slots. PvP defense reports the first slot once and closes the list.
	/// Other modes write each slot into the stored team, redraw the team slots, rerun rating and
	/// synergy, and log PvP picks for analytics.
	/// </summary>
	private void SelectList()
	{
		int i										= 0;
		
		//Set Selected
		List<SquadInfo> select						= new List<SquadInfo>();
		for(i = 0; i < teamMax; ++i)
		{
			select.Add(listSelectedObjects[i].Info);
		}

		if(gameMode == eGameMode.PVP_DEFENSE)
		{
			if(_callbackDefense	!= null)			{ _callbackDefense(select[0]); _callbackDefense = null; }
			
			teamIndex								= -1;
			EnableList(false, false);
		}
		else
		{
			float teamRating						= 0.0f;
			Team squadTeam							= GameManager.Instance.MyPlayerData.MyTeam.GetTeam(gameMode);
			CharacterDetails details				= null;

			for(i = 0; i < select.Count; ++i)
			{
				details								= GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(select[i].ID, select[i].Rarity);
				// Details can be null for an empty list-view slot. The slot is written as null,
				// and its team slot is drawn with the male flag set to true.
				squadTeam.SetCharacterForSlot(details, i);
				teamObjects[i].EnableTeam(select[i].ID, select[i].Rarity, (details == null || details.m_IsMale));
			}

			RefreshTeamRating();

			for(i = 0; i < teamObjects.Count; ++i)
			{
				teamObjects[i].CheckSynergy(teamObjects, teamMax);
				teamRating							+= teamObjects[i].CheckRating();
			}

			//Update Team Button
			UpdateTeamButton();
			
			switch (gameMode) 
			{
			case eGameMode.PVP_EVENT:
				if (PanelMenuVersus.Mode == eVersusMode.SINGLE) 
				{
					RGA.OnPVP_Add_Superstar (GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails (select [0].ID, select [0].Rarity), false, null, null);
				} 
				else if (PanelMenuVersus.Mode == eVersusMode.TAG) 
				{
					// Tag mode logs two or three picked characters, depending on how many slots
					// were committed.
					if (select.Count == 2)
						RGA.OnPVP_Add_Superstar (GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails (select [0].ID, select [0].Rarity), true, GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails (select [1].ID, select [1].Rarity), null);
					else if (select.Count == 3)
						RGA.OnPVP_Add_Superstar (GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails (select [0].ID, select [0].Rarity), true, GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails (select [1].ID, select [1].Rarity), GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails (select [2].ID, select [2].Rarity));
				}
				break;
			}
			
			EnableList(false, false);
		}
	}
	
	/// <summary>
	/// True only when at least one slot is filled and every filled slot has the same gender.
	/// Example: two male gives true, one male and one female gives false, and none gives false.
	/// </summary>
	private bool GetEligibleVersus()
	{
		int i										= 0;

		int	male									= 0;
		int female									= 0;
		for(i = 0; i < teamObjects.Count; ++i)
		{
			if(teamObjects[i].ID == eCharacterNames.None || teamObjects[i].Rarity == eRarity.NONE) { continue; }
			
			if(teamObjects[i].Male)	{ male += 1;	}
			else					{ female += 1;	}
		}
		
		if(male > 0 && female > 0)		{ return false; }
		
		return (male > 0 || female > 0);
	}
	#endregion
	
	#region FILTER
	
	/// <summary>
	/// Adds the filter object under the list panel with RATING active and direction 1. It keeps the
	/// same dictionaries and calls back into OnListFilterToggle and OnListFilter.
	/// </summary>
	private void InitFilter()
	{
		GameObject prefabFilterObj								= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuFilterObject");

		GameObject filter										= NGUITools.AddChild(panelList.gameObject, prefabFilterObj);
		filterSort												= new Dictionary<eFilterSort, FilterSortInfo>();
		filterSort												.Add(eFilterSort.RATING,	new FilterSortInfo(true, 1));
		filterTypes												= new Dictionary<eFilterType, List<int>>();
		filterObj												= filter.GetComponent<PanelMenuFilterObject>();
		filterObj.InitFilters(eFilterMode.SQUAD_SELECT, filterSort, filterTypes, scrollList, gridList, null,
		                      OnListFilterToggle, OnListFilter);
	}

	/// <summary>
	/// Rounds the cell count down to whole rows of gridMax. For example, 20 cells with 6 per row
	/// gives 18, and when toggled on, cells 18 and 19 are turned off.
	/// </summary>
	private void OnListFilterToggle(bool toggle, int gridMax, float time)
	{
		listMax												= Mathf.FloorToInt((float)listObjects.Count / (float)gridMax) * gridMax;
		if(toggle)
		{
			//Hide Bottom Objects
			for(int i = listMax, imax = listObjects.Count; i < imax; ++i)
			{
				listObjects[i].DisableList();
			}
		}
	}
	
	/// <summary>
	/// Stores the new settings and reloads without init, so the current picks stay in place.
	/// </summary>
	private void OnListFilter(Dictionary<eFilterSort, FilterSortInfo> sort, Dictionary<eFilterType, List<int>> types)
	{
		filterSort												= sort;
		filterTypes												= types;
		
		LoadSquadSelect(false);
	}
	
	#endregion
	
	#region PRIVATE CALLBACKS
	
	public static System.Action			OnListBackEvent				= null;
	/// <summary>
	/// Closes the filter first if it is open. Otherwise it leaves the list view without committing
	/// picks.
	/// </summary>
	private void OnListBack()
	{
		if(filterObj.FilterActive)
		{
			filterObj.FilterToggle(false);
		}
		else if(_listActive)
		{
			EnableList(false, false);
			EnableUnSelectedCharacters();
		}
	}
	
	/// <summary>
	/// An index of -1 only updates the list button. Otherwise it toggles the cell, first checking
	/// in PvP modes, except sponsored tag events, for an active cooldown or for the character being
	/// used in defense or rivals. Selecting fills the current slot and moves to the next empty one.
	/// Deselecting empties that character's slot and makes it current.
	/// </summary>
	private void OnListSelect(int index)
	{
		int prevIndex								= teamIndex;
		
		if(index > -1)
		{
			if(gameMode == eGameMode.PVP_EVENT || gameMode == eGameMode.PVP_RIVAL || gameMode == eGameMode.PVP_DEFENSE)
			{
				if(PanelMenuVersus.Mode != eVersusMode.TAG || GameManager.Instance.CurrentEvent == null || !GameManager.Instance.CurrentEvent.IsSponsored)
				{
					COwnedCharacter owned					= GameManager.Instance.MyPlayerData.GetOwnedCharacter(listObjects[index].ID, listObjects[index].Rarity);
					if(owned != null)
					{
						// A TimeInSeconds of -1 skips the cooldown check. Any remaining time opens
						// the cooldown popup and stops the selection.
						if(owned.PVPCoolDownTimer.TimeInSeconds != (-1) && owned.PVPCoolDownTimer.TimeLeftInSeconds > 0)
						{
							cooldownIndex				= index;
							PanelPopupCooldown panel	= PopupManager.GetInstance.ActivatePopUp<PanelPopupCooldown>("PanelPopupCooldown", string.Empty, OnPopupCooldown);
							panel.ShowPopup(owned, new NorneRex.dm(GameVariables.Instance.m_PvPConfig.CooldownCostType, owned.CalculateCoolDownCost()));
							return;
						}
						else
						{
							if(gameMode != eGameMode.PVP_DEFENSE && 
							   GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).IsCharacterInTeam(owned.Character, false))
							{
								CallOkPopup(ScriptLocalization.Get("k_POP_SQUAD_DEFEND_TITLE"), string.Format(ScriptLocalization.Get("k_POP_SQUAD_DEFEND_DESC"), owned.Character.GetNameDisplay()));
								return;
							}
							else if(gameMode != eGameMode.PVP_RIVAL &&
									GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eVersusMode.RIVALS).IsCharacterInTeam(owned.Character, true))
							{
								CallOkPopup(ScriptLocalization.Get("k_POP_SQUAD_RIVALS_TITLE"), string.Format(ScriptLocalization.Get("k_POP_SQUAD_RIVALS_DESC"), owned.Character.GetNameDisplay()));
								return;
							}
						}
					}
				}
			}
			
			listObjects[index].SelectList(!listObjects[index].Selected, false);
			if(listObjects[index].Selected)
			{
				// If the current slot already holds a character, that character's cell is
				// deselected, so the new pick replaces it.
				SquadInfo squad									= listSelectedObjects[teamIndex].Info;
				if(squad.Valid)
				{
					PanelMenuSquadSelectListObject exchange		= listObjects.Find(x => x.ID == squad.ID && x.Rarity == squad.Rarity);
				 	if(exchange != null)
					{
						exchange.SelectList(false, false);
					}
				}
				
				SquadInfo setSquad								= new SquadInfo(listObjects[index].ID, listObjects[index].Rarity);
				listSelectedObjects[teamIndex].EnableTeam(setSquad, false);
				
				// Becomes -1 when every slot up to teamMax is filled.
				teamIndex										= GetNextEmptySquad();
			}
			else
			{
				int i											= 0;
				SquadInfo squad									= SquadInfo.Default;
				for(i = 0; i < listSelectedObjects.Count; ++i)
				{
					squad										= listSelectedObjects[i].Info;
					if(listObjects[index].ID == squad.ID && listObjects[index].Rarity == squad.Rarity)
					{
						listSelectedObjects[i].EnableTeam(true);
						teamIndex								= i;
						break;
					}
				}
			}
			
			//Select Objects
			if(prevIndex >= 0 && prevIndex != teamIndex)
			{
				listSelectedObjects[prevIndex].HighlightTeam(false);
			}
			
			if(teamIndex >= 0)
			{
				listSelectedObjects[teamIndex].HighlightTeam(true);
			}

			// With no empty slot left, unselected cells are greyed so only a selected cell can be
			// tapped to free a slot.
			if(teamIndex < 0)
			{
				DisableUnSelectedCharacters();
			}
			else
			{
				EnableUnSelectedCharacters();
			}
		}
		
		//Update Button
		UpdateListButton();
	}

	/// <summary>
	/// PvP events need a same-gender team to light the start button. Other modes need any filled
	/// slot.
	/// </summary>
	private void UpdateTeamButton()
	{
		if(gameMode == eGameMode.PVP_EVENT)
		{
			widgetButton.alpha						= GetEligibleVersus() ? 1f : 0.25f;
		}
		else
		{
			widgetButton.alpha						= teamObjects.FindAll(x => x.ID != eCharacterNames.None && x.Rarity != eRarity.NONE).Count > 0 ? 1f : 0.25f;
		}
	}

	/// <summary>
	/// PvP defense keeps its own label. Every mode dims the button when no characters are visible.
	/// </summary>
	private void UpdateListButton()
	{
		switch(gameMode)
		{
			case eGameMode.PVP_DEFENSE:					break;
			default:
			{
				if(visibleCharacters > 0)
				{
					labelListSelect.text				= ScriptLocalization.Get("k_BUTTON_SELECT");
					labelListSelect.width				= 264;
					spriteSelectBtn.width				= 292;
				}
				break;
			}
		}
		
		UIWidget widgetList							= buttonList.GetComponent<UIWidget>();
		widgetList.alpha							= (visibleCharacters > 0) ? 1f : 0.25f;
	}
	
	/// <summary>
	/// Ignored during transitions. It blocks alliance events that the player joined through another
	/// clan. A slot whose stored character matches what is shown opens an info popup tagged with
	/// the slot index. Otherwise it opens the list for that slot.
	/// </summary>
	private void OnTeamSelect(int index)
	{
		if(InTransition)		{ return; }

		if(gameMode == eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentAllianceEvent != null && 
		   GameManager.Instance.CurrentAllianceEvent.ClanMismatch)
		{
			PanelPopupOk popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", null, OnPopupOkButtonPressed);
			popup.ShowPopup("Not Eligible", " You were already playing this event through different clan!", false);
			return;
		}

		CharacterDetails details				= GameManager.Instance.MyPlayerData.MyTeam.GetTeam(gameMode).GetCharacterForSlot(index);
		if(details != null && details.CharNameEnum == teamObjects[index].ID && details.CharacterRarity == teamObjects[index].Rarity)
		{
			PanelPopupTeamInfo panel			= PopupManager.GetInstance.ActivatePopUp<PanelPopupTeamInfo>("PanelPopupTeamInfo", index.ToString(), OnPopupTeamInfo);
			panel.ShowPopup(gameMode, details, true);
		}
		else
		{
			OnTeamSelectAdd(index);
		}
	}

	/// <summary>
	/// Makes the slot current, refreshes the list button, and opens the list with init.
	/// LoadTeamSelected then highlights this slot again from teamIndex.
	/// </summary>
	private void OnTeamSelectAdd(int index)
	{
		if(teamIndex >= 0)
		{
			listSelectedObjects[teamIndex].HighlightTeam(false);
		}

		teamIndex									= index;
		if(teamIndex >= 0)
		{
			listSelectedObjects[teamIndex].HighlightTeam(true);
		}
		
		OnListSelect(-1);
		
		LoadSquadSelect(true);
	}

	/// <summary>
	/// The popup tag holds the slot index. Left reopens the list for that slot, right opens the
	/// owned character's screen, and close does nothing here.
	/// </summary>
	private void OnPopupTeamInfo(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		PopUpBase popupObj	= (PopUpBase)typeobj;
		int index			= -1;
		int.TryParse(tag, out index);

		switch(buttonclicktype)
		{
			case PopupButtonClick.CloseButtonClick:
				break;
			case PopupButtonClick.LeftButtonClick:
				if(index > -1)
				{
					OnTeamSelectAdd(index);
				}
				popupObj.ClosePopup(true);
				break;
			case PopupButtonClick.RightButtonClick:
				if(index > -1)
				{
					CharacterDetails ownedDetails = GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[index].ID, teamObjects[index].Rarity);
					if(ownedDetails != null)
					{
						UIManager.Instance.ShowSquad(ownedDetails);
					}
				}
				popupObj.ClosePopup(true);
				break;

			default:
			{
				popupObj.ClosePopup(true);
				break;
			}
		}
	}
	
	/// <summary>
	/// Moves the highlight to a list-view slot below teamMax. If the cells were greyed because
	/// every slot was full, they are enabled again so a replacement can be picked.
	/// </summary>
	private void OnTeamSelectIndex(int index)
	{
		if(InTransition)		{ return; }
		
		if(index < teamMax)
		{
			if(teamIndex >= 0)
			{
				listSelectedObjects[teamIndex].HighlightTeam(false);
			}

			teamIndex									= index;
			if(teamIndex >= 0)
			{
				listSelectedObjects[teamIndex].HighlightTeam(true);

				if(teamSelectFull)
				{
					EnableUnSelectedCharacters();
				}
			}
		}
	}

	/// <summary>
	/// Gathers owned details for every team slot that resolves to a character and shows the synergy
	/// popup for the chosen slot.
	/// </summary>
	private void OnTeamSynergy(int index)
	{
		if(InTransition)	{ return; }
		if(index < 0 || index >= teamObjects.Count) { return; }

		List<CharacterDetails> list		= new List<CharacterDetails>();
		CharacterDetails details		= null;
		for(int i = 0; i < teamObjects.Count; ++i)
		{
			details						= GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[i].ID, teamObjects[i].Rarity);
			if(details != null)
			{
				list.Add(details);
			}
		}

		PanelPopupSynergy panel			= PopupManager.GetInstance.ActivatePopUp<PanelPopupSynergy>("PanelPopupSynergy", string.Empty, null);
		panel.ShowPopup(teamObjects[index].ID, teamObjects[index].Rarity, list);
	}
	
	/// <summary>
	/// Center spends currency to clear the cooldown, and the result goes to OnCooldownSuccess.
	/// Right enables the cell without changing the cooldown, and left cancels. Every branch except
	/// spend resets cooldownIndex here.
	/// </summary>
	private void OnPopupCooldown(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		PopUpBase popupObj							= (PopUpBase)typeobj;
		switch(buttonclicktype)
		{
			case PopupButtonClick.CenterButtonClick:																		//Spend
				COwnedCharacter owned				= GameManager.Instance.MyPlayerData.GetOwnedCharacter(listObjects[cooldownIndex].ID, listObjects[cooldownIndex].Rarity);
				if(owned != null)
				{
					GameManager.Instance.MyPlayerData.MyWallet.SpendAmount(GameVariables.Instance.m_PvPConfig.CooldownCostType,
					                                                       owned.CalculateCoolDownCost(), "PVPCooldown", 1, OnCooldownSuccess);
				}
				popupObj.ClosePopup(true);
				return;																										//OnCooldownSuccess resets cooldownIndex, later when cash is short
			case PopupButtonClick.RightButtonClick:																			//Skip
				vfxListToggle.PlayParticle(listObjects[cooldownIndex].transform.position);
				listObjects[cooldownIndex].Squad.EnableSquadAll();
				popupObj.ClosePopup(true);
				break;
				
			case PopupButtonClick.LeftButtonClick:																			//Cancel
				popupObj.ClosePopup(true);
				break;
		}
		cooldownIndex								= -1;
	}
	
	private void OnPopupOkButtonPressed(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		switch(buttonclicktype)
		{
			case PopupButtonClick.CloseButtonClick:	break;
			default:
			{
				((PopUpBase)typeobj).ClosePopup(true);
				break;
			}
		}
	}
	
	/// <summary>
	/// On success, logs the spend, resets the character's PvP cooldown and enables its cell. The
	/// index is reset whether or not the spend succeeded.
	/// </summary>
	private void OnCooldownSuccess(bool success)
	{
		if(success)
		{
			COwnedCharacter owned					= GameManager.Instance.MyPlayerData.GetOwnedCharacter(listObjects[cooldownIndex].ID, listObjects[cooldownIndex].Rarity);
			if(owned != null)
			{
				RGA.OnPVP_SuperStarExhausted(PanelMenuVersus.Mode, owned.Character, GameVariables.Instance.m_PvPConfig.CooldownCostType, owned.CalculateCoolDownCost());
				owned.ResetPVPCoolDownTimer();
			}
			vfxListToggle.PlayParticle(listObjects[cooldownIndex].transform.position);
			listObjects[cooldownIndex].Squad.EnableSquadAll();
		}
		cooldownIndex								= -1;
	}
	#endregion
	
	#region PUBLIC CALLBACKS

	/// <summary>
	/// Opens the store on the gacha category.
	/// </summary>
	private void OnButton_GetMore()
	{
		PanelMenuStore.OnStoreCategoryNavigationEvent(eItemCategory.GACHA, -1, true, false);
		UIManager.OnMenuUITransitionEvent(UIManager.MenuState.STORE);
	}
	
	/// <summary>
	/// Does nothing when no characters are visible. With no slot filled, it shows a mode-specific
	/// popup. PvP defense stops only when the slot being cleared holds the last defender, and other
	/// modes apart from tag events stop after the popup.
	/// </summary>
	private void OnButton_SelectList()
	{
		if(visibleCharacters > 0)
		{
			if(GetTotalSelectedSquad() == 0)
			{
				if(gameMode == eGameMode.PVP_DEFENSE)
				{
					if(defenseData[defenseIndex] != null && GetTotalDefenseSquad() == 1)
					{
						CallOkPopup(ScriptLocalization.Get("k_POP_VS_TEAM_EMPTY"), ScriptLocalization.Get("k_POP_VS_TEAM_EMPTY_DESC"));
						return;
					}
				}
				else if(gameMode == eGameMode.PVP_EVENT && PanelMenuVersus.Mode == eVersusMode.TAG)
				{
					if(teamMax == 3)
					{
						CallOkPopup(ScriptLocalization.Get("k_POP_TAG_TEAM_EMPTY_TITLE"), ScriptLocalization.Get("k_POP_TAG_TEAM_EMPTY_DESC_3V3"));
					}
					else
					{
						CallOkPopup(ScriptLocalization.Get("k_POP_TAG_TEAM_EMPTY_TITLE"), ScriptLocalization.Get("k_POP_TAG_TEAM_EMPTY_DESC"));
					}
				}
				else
				{
					CallOkPopup(ScriptLocalization.Get("k_POP_TEAM_EMPTY_TITLE"), ScriptLocalization.Get("k_POP_TEAM_EMPTY_DESC"));
					return;
				}
			}
			
			SelectList();
		}
	}
	
	/// <summary>
	/// The right button goes ahead with the selection, and close leaves the popup to close itself.
	/// </summary>
	private void OnPopupSelectEmpty(string tag, PopupButtonClick buttonType, object typeobj)
	{
		PopUpBase popupObj							= (PopUpBase)typeobj;
		switch(buttonType)
		{
			case PopupButtonClick.CloseButtonClick:			break;
			case PopupButtonClick.RightButtonClick:
			{
				SelectList();
				popupObj.ClosePopup(true);
				break;
			}
			default:					popupObj.ClosePopup(true);				break;
		}
	}
	
	private void OnButton_ReqInfo()
	{
		// Only available when an episode is loaded.
		if(InTransition || episodeData == null)		{ return; }
		PanelPopupOk popup			= PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupOkButtonPressed);
		popup.ShowPopup(ScriptLocalization.Get("k_SQUAD_SELECT_OPP_REQ_TITLE"), ScriptLocalization.Get("k_SQUAD_SELECT_OPP_REQ"), false);
	}
	
	private void OnButton_ClassInfo()
	{
		if(InTransition || episodeData == null)		{ return; }
		PopupManager.GetInstance.ActivatePopUp<PopUpBase>("PanelPopupClassAdvantage", string.Empty, null);
	}
	
	private void OnButton_Preview()
	{
		if(InTransition)			{ return; }
		
		if(_callbackPreview != null)
		{
            _callbackPreview();
		}
	}
	
	/// <summary>
	/// Story mode titles the popup with the current episode number, counting from 1. A completion
	/// reward section is added only when the difficulty has one.
	/// </summary>
	private void OnButton_Rewards()
	{
		if(InTransition)			{ return; }
		
		PanelPopupRewards popup		= null;
		switch(gameMode)
		{
            case eGameMode.STORY_MODE:
            popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupRewards>("PanelPopupRewards", string.Empty, null);
            if (episodeData.GetDifficulty((int)episodeDifficulty).m_completionReward != null)
            {                
                popup.ShowPopup(string.Format(ScriptLocalization.Get("k_EPISODE_REWARDS"), (GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentEpisodeIndex + 1)), ScriptLocalization.Get("k_POP_REWARDS_EPISODE_COMPLETION"),
                                episodeData.GetDifficulty((int)episodeDifficulty).m_difficultyReward.ItemList, ScriptLocalization.Get("k_POP_REWARDS_COMPLETION_FULL"),
                                episodeData.GetDifficulty((int)episodeDifficulty).m_completionReward.ItemList);
            }
            else
            {
                popup.ShowPopup(string.Format(ScriptLocalization.Get("k_EPISODE_REWARDS"), (GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentEpisodeIndex + 1)),
                                episodeData.GetDifficulty((int)episodeDifficulty).m_difficultyReward.ItemList);
            }
				break;
            case eGameMode.PVE_EVENT:
				popup			= PopupManager.GetInstance.ActivatePopUp<PanelPopupRewards>("PanelPopupRewards", string.Empty, null);
				if(episodeData.GetDifficulty((int)episodeDifficulty).m_completionReward != null)
                {
					popup.ShowPopup(ScriptLocalization.Get("k_EVENT_REWARDS"), ScriptLocalization.Get("k_POP_REWARDS_COMPLETION"),
									episodeData.GetDifficulty((int)episodeDifficulty).m_difficultyReward.ItemList, ScriptLocalization.Get("k_POP_REWARDS_COMPLETION_FULL"),
									episodeData.GetDifficulty((int)episodeDifficulty).m_completionReward.ItemList);
				}
                else
                {
					popup.ShowPopup(ScriptLocalization.Get("k_EVENT_REWARDS"),
									episodeData.GetDifficulty((int)episodeDifficulty).m_difficultyReward.ItemList);					
				}
				break;
		}
	}
	
	/// <summary>
	/// Needs at least one active, filled slot. Outside PvP events, a team rating below the
	/// recommended one shows a warning popup first. Otherwise the team starts straight away.
	/// </summary>
	private void OnButton_SelectTeam()
	{
		bool valid = false;
		for(var i = 0; i < teamObjects.Count; ++i)
		{
			if(teamObjects[i].gameObject.activeSelf && teamObjects[i].ID != eCharacterNames.None && teamObjects[i].Rarity != eRarity.NONE)
			{
				valid	= true;
				break;
			}
		}

		if(!valid)			{ return; }

        if (gameMode != eGameMode.PVP_EVENT && totalRating < recommendedRating)
        {
			PanelPopupRatingMismatch popup		= PopupManager.GetInstance.ActivatePopUp<PanelPopupRatingMismatch>("PanelPopupRatingWarning", string.Empty, OnPopupRatingMismatch);
			popup.ShowPopup(totalRating, recommendedRating);
		}
		else
		{
			SelectTeam();
		}
	}
	
	/// <summary>
	/// Left logs story analytics with the current squad without starting, and right starts the
	/// team. Every button then closes the popup.
	/// </summary>
	private void OnPopupRatingMismatch(string tag, PopupButtonClick buttonType, object typeobj)
	{
		PopUpBase popupObj							= (PopUpBase)typeobj;
		switch(buttonType)
		{
            case PopupButtonClick.LeftButtonClick:
					{
						if (gameMode == eGameMode.STORY_MODE)
						{
							List<SquadInfo> select						= new List<SquadInfo>();
							for(int i = 0; i < teamObjects.Count; ++i)
							{
								if(teamObjects[i].gameObject.activeSelf && teamObjects[i].ID != eCharacterNames.None && teamObjects[i].Rarity != eRarity.NONE)
								{
									select.Add(new SquadInfo(teamObjects[i].ID, teamObjects[i].Rarity));
								}
							}

							if (GameManager.Instance.StoryModeMgr.IsExtendedStory())
							{
								RGA.OnSPveBeginEpisode_EXT((totalRating < recommendedRating), true, select);
							}
							else
							{
                            	RGA.OnPveBeginEpisode((totalRating < recommendedRating), true, select);
							}
						}	
						break;
					}
                case PopupButtonClick.RightButtonClick:	      SelectTeam(); 						break;
		}
		
		popupObj.ClosePopup(true);
	}
	
	/// <summary>
	/// Returns the first list-view slot below teamMax that has no ID or no rarity, or -1 when all
	/// are filled.
	/// </summary>
	private int GetNextEmptySquad()
	{
		int i										= 0;
		int teamCount								= teamMax;
		
		SquadInfo squad								= SquadInfo.Default;
		for(i = 0; i < teamMax; ++i)
		{
			squad									= listSelectedObjects[i].Info;
			if(squad.ID == eCharacterNames.None || squad.Rarity == eRarity.NONE)
			{
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Counts valid list-view slots up to teamMax.
	/// </summary>
	private int GetTotalSelectedSquad()
	{
		int i										= 0;
		int total									= 0;
		
		for(i = 0; i < teamMax; ++i)
		{
			if(listSelectedObjects[i].Info.Valid)
			{
				total								+= 1;
			}
		}
		return total;
	}
	
	/// <summary>
	/// Counts non-null defense entries with valid info, or 0 when there is no defense list.
	/// </summary>
	private int GetTotalDefenseSquad()
	{
		if(defenseData == null)						{ return 0; }
		
		int i										= 0;
		int total									= 0;
		
		for(i = 0; i < defenseData.Count; ++i)
		{
			if(defenseData[i] != null)
			{
				if(defenseData[i].Info.Valid)
				{
					total							+= 1;
				}
			}
		}
		
		return total;
	}
	#endregion
	
	/// <summary>
	/// Greys unselected cells and turns off their colliders, and sets the flag so refilled cells
	/// get the same greying.
	/// </summary>
	private void DisableUnSelectedCharacters()
	{
		foreach(PanelMenuSquadSelectListObject squad in listObjects)
		{
			if(squad.Selected == false)
			{
				squad.Squad.EnableSquadInactive(true);
				squad.GetComponent<BoxCollider>().enabled = false;
			}
		}
		teamSelectFull = true;
	}

	/// <summary>
	/// Takes the grey off every cell and turns its collider back on, selected or not.
	/// </summary>
	private void EnableUnSelectedCharacters()
	{
		foreach(PanelMenuSquadSelectListObject squad in listObjects)
		{
			squad.Squad.EnableSquadInactive(false);
			squad.GetComponent<BoxCollider>().enabled = true;
		}
		teamSelectFull = false;
	}

	/// <summary>
	/// True when any entry in the list has the given rarity.
	/// </summary>
	private bool IsCharacterWithRaritySelected(List<SquadInfo> squadInfoList, eRarity a_rarity)
	{
		foreach(SquadInfo squad in squadInfoList)
		{
			if(squad.Rarity == a_rarity)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// True when any entry's master character has the given class colour.
	/// </summary>
	private bool IsCharacterWithClassSelected(List<SquadInfo> squadInfoList, eCharacterColors a_color)
	{
		foreach(SquadInfo squad in squadInfoList)
		{
			if(GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(squad.ID, squad.Rarity, true).CharacterColor == a_color)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Shows a single-button message popup tagged "ok".
	/// </summary>
	public void CallOkPopup(string title, string body)
	{
		PanelPopupOk popup			= PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "ok", OnPopupButtonPressed);
		popup.ShowPopup(title, body, false);
	}
	
	private void OnPopupButtonPressed(string tag, PopupButtonClick buttonType, object typeobj)
	{
		PopUpBase popupObj							= (PopUpBase)typeobj;
		switch(buttonType)
		{
			case PopupButtonClick.CloseButtonClick:			break;
			default:					popupObj.ClosePopup(true);				break;
		}
	}
}
