/*
 * Drives the pre-fight squad selection screen. EnableSquadSelect receives the player's team, the
 * episode node and the fight index, prepares opponent stats and health, and then shows either the
 * single versus view or the tag view with up to three versus slots. Roster and slot taps arrive
 * through static Action events subscribed in InitializePanel. They update the shared selection
 * state: selectIndex into selectDetails, and each versusTagObjs[i].TeamIndex. After each change
 * the win-chance meter and the fight or invalid buttons are refreshed. InitializePanel must run
 * before EnableSquadSelect, because it builds the five roster entries and three tag slots that the
 * later methods index, and FightSquad hands the chosen fighters to the stored callback once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PanelMenuSquadSelect : PanelBase
{
	#region Variables
	/// <summary>
	/// Static events let roster entries, slots and store screens reach the subscribed panel without
	/// a reference to it. InitializePanel adds these handlers with += and DestroyPanel removes
	/// them.
	/// </summary>
	public static Action<int> OnSquadSelectEvent;
	public static Action<int> OnSquadSelectTagEvent;
    public static Action<SquadInfo> OnSquadSetEvent;
    public static Action<ItemInfo> OnSquadItemPurchaseEvent;
    /// <summary>
    /// InitializePanel assigns this one with = rather than +=, so it holds only the most recently
    /// initialized panel's handler, and DestroyPanel leaves it in place.
    /// </summary>
    public static Action OnCancelReleaseLockInvokeEvent;

    /// <summary>
    /// Receives the final fighters from FightSquad: one entry for single and surprise fights, or
    /// one per filled tag slot in slot order for tag fights.
    /// </summary>
    public delegate void SquadSelectCallback(List<CharacterDetails> squad);
	/// <summary>
	/// FightSquad sets this to null after invoking it once, so a second Fight press does nothing
	/// until EnableSquadSelect stores a new callback.
	/// </summary>
	private SquadSelectCallback _callback;

	/// <summary>
	/// Copied from the node fight in EnableSquadSelect. Almost every branch in the panel switches
	/// on it: single versus tag, heal, upgrade and which meter to use.
	/// </summary>
	eFightType selectFight = eFightType.NONE;

	/// <summary>
	/// Controls whether the heal button is shown. It also decides whether picking an injured
	/// character for a tag slot offers a revive popup or only an OK notice.
	/// </summary>
	bool healEnabled = true;

	public PanelBase panelSingle;
	public UISprite spriteMeter;
	public GameObject objVS;

	public PanelBase panelTag;
	public UISprite spriteMeterTag;
	public UIGrid gridVSTag;

	public PanelBase panelTeam;
	public UIGrid gridActions;
	public GameObject buttonHeal;
	public GameObject buttonUpgrade;
	public GameObject objTagBlocker;
	public UIGrid gridTeam;
	public GameObject buttonFight;
	public GameObject buttonFightInvalid;
	public UILabel labelFightInvalid;

	public GameObject playerPFXTemplate;
	public GameObject opponentPFXTemplate;
	private ParticleSystem playerPFX;
	private ParticleSystem opponentPFX;

	//dragging
	private bool stateDrag;

	//index data
	private int selectIndex;
	/// <summary>
	/// Index into selectNode.m_nodeFightList of the fight being prepared. OnBoostExpire and the
	/// rewards popup read it again after setup. selectIndex, by contrast, is the roster index of
	/// the current pick, and -1 means no pick.
	/// </summary>
	private int selectFightIndex;
	private eGameMode selectMode;
	private eDifficulty selectDifficulty;
	/// <summary>
	/// Node whose fight list, eligibility rules and reward lists drive the panel. EnableSquadSelect
	/// sets it before any loading starts.
	/// </summary>
	private EpisodeNode selectNode;
	/// <summary>
	/// Set by EnableOpponents. GetEligible rejects roster members of the wrong gender when this is
	/// MALE or FEMALE, and lets both genders through for MIX.
	/// </summary>
	private eFightGender selectFightGender;
	/// <summary>
	/// In FIGHT_SURPRISE the player fights as this character, built at maximum rank from the node's
	/// surprise ID and rarity, instead of a roster member.
	/// </summary>
	private CharacterDetails surpriseDetails;

	//details
	private List<CharacterDetails> selectDetails;
	/// <summary>
	/// Opponent list of the selected fight. In single fights only index 0 is used by the meter and
	/// the versus view.
	/// </summary>
	private List<CharacterDetails> opponentDetails;

	/// <summary>
	/// Weights used only by the tag meter. The 1v1 meter reads its weights from GameVariables
	/// instead.
	/// </summary>
	private const float METER_RATINGSCALAR = 1.25f;
	private const float METER_HEALTHSCALAR = 1.1f;

	//loading
	bool loadedPlayer;
	/// <summary>
	/// Reset in EnableSquadSelect. The preview callbacks use these flags to play the "Entry" stage
	/// animation only once both the player and opponent models have loaded, whichever finishes
	/// last.
	/// </summary>
	bool loadedOpponent;

	/// <summary>
	/// Set to true while a player model swap is running. OnUnitPreviewPlayer clears it, and
	/// DelayedLoadPreview waits for that before finishing.
	/// </summary>
	bool selectTransition;
	/// <summary>
	/// Stays true for the whole DelayedLoadPreview run. LoadPreview and DelayedWaitPreview check it
	/// so that only one swap sequence plays at a time.
	/// </summary>
	bool selectActive;

    /// <summary>
    /// Set when the player leaves the title offer popup for the store. The next EnableSquadSelect
    /// clears it and shows the offer again, unless a forced revive popup takes priority.
    /// </summary>
    bool offerActive;

	/// <summary>
	/// versusObj is the single-fight view. Each tag slot holds a TeamIndex into selectDetails, or
	/// -1 when empty. selectObjects are the five roster entries, indexed the same way as the team
	/// list.
	/// </summary>
	PanelMenuSquadSelectVersusObject versusObj;
	List<PanelMenuSquadSelectVersusTagObject> versusTagObjs;
	List<PanelMenuSquadSelectObject> selectObjects;

	//heal
	public TweenScale healBtnCTA;
	#endregion

	#region Initialization
	/// <summary>
	/// InitTeam runs before the gridTeam scale is set below, so the scale it passes to each roster
	/// entry is whatever the grid had before this method changed it.
	/// </summary>
	public override void InitializePanel()
	{
        //versus objects
        InitTeam();
		InitVersus();

		//team actions
		gridActions.transform.localScale = Vector3.one * (UIManager.LowWidth ? 0.8f : 1f);
		gridActions.transform.localPosition = new Vector3 (UIManager.LowWidth ? -64f : -12f, 0f);

		gridTeam.transform.localScale = Vector3.one * (UIManager.LowWidth ? 0.65f : 0.7f);
		buttonFight.transform.localPosition = new Vector3(UIManager.LowWidth ? 64f : 0f, 0f);
		buttonFightInvalid.transform.localPosition = new Vector3(UIManager.LowWidth ? 64f : 0f, 0f);

		//block tag select before selecting attacker
		objTagBlocker.SetActive(false);

		// The on-positions are raised before Initialize runs, so each panel's shown position
		// already includes the 48-unit offset.
		if(UIManager.ResolutionX) 
		{
			panelTeam.posOn.y += 48f;
			panelTag.posOn.y += 48f;
			panelSingle.posOn.y += 48f;
        }

        //panels
        panelTeam.Initialize(true);
		panelTag.Initialize(true);
		panelSingle.Initialize(true);

		//subscriptions
		PlayerInventory.OnBoostExpireEvent += OnBoostExpire;
		OnSquadSelectEvent += OnSquadSelect;
		OnSquadSelectTagEvent += OnSquadSelectTag;
		OnSquadSetEvent += OnSquadSet;
		OnSquadItemPurchaseEvent += OnSquadItemPurchase;
        OnCancelReleaseLockInvokeEvent = OnCancelReleaseLockInvoke;
    }

    public override void DestroyPanel()
	{
		//unsubscriptions
		PlayerInventory.OnBoostExpireEvent -= OnBoostExpire;
		OnSquadSelectEvent -= OnSquadSelect;
		OnSquadSelectTagEvent -= OnSquadSelectTag;
		OnSquadSetEvent -= OnSquadSet;
		OnSquadItemPurchaseEvent -= OnSquadItemPurchase;
	}

	/// <summary>
	/// Schedules the "prefight" interstitial with a one-second delay, and hides the connecting
	/// overlay if something is listening for that event.
	/// </summary>
	public override void PrepareEnablePanel (bool instant)
	{
        RGAdSupportManager.ShowInterstitialAd_Delay("prefight", 1f);
        if (PanelConnecting.OnHideConnectEvent != null) PanelConnecting.OnHideConnectEvent();
	}

	/// <summary>
	/// Clears both model previews by showing the default squad. It plays "ExitMenu" instead of
	/// "Exit" while the UI block is active.
	/// </summary>
	public override void PrepareDisablePanel (bool instant)
	{
		//unit select clear
		if (MenuManager.OnUnitPlayerPreviewEvent != null) MenuManager.OnUnitPlayerPreviewEvent(SquadInfo.Default, MenuManager.CameraState.FIGHT, null);
		if (MenuManager.OnUnitOpponentPreviewEvent != null) MenuManager.OnUnitOpponentPreviewEvent(SquadInfo.Default, MenuManager.CameraState.FIGHT, null);
		selectTransition = selectActive = false;

		//anim exit
		if (MenuManager.OnStageAnimEvent != null) MenuManager.OnStageAnimEvent(UIManager.Instance.BlockActive ? "ExitMenu" : "Exit");

		// An active blocker means a roster pick is waiting for a tag slot. The pick and the slot
		// highlights are cleared so the panel reopens with nothing pending.
		if (objTagBlocker.activeSelf) 
		{
			if(selectIndex >= 0) selectObjects[selectIndex].HighlightSelect(false, true);
			selectIndex = -1;
			for(int i=0; i<versusTagObjs.Count; i++) versusTagObjs[i].HighlightPlayer(false, true);
			objTagBlocker.SetActive(false);
		}

		if (panelSingle.Active) panelSingle.Disable(instant);
		if (panelTag.Active) panelTag.Disable(instant);

		panelTeam.Disable(instant);
		// Stops the preview coroutines and the coop score refresh loop that EnableSquadSelect may
		// have started.
		StopAllCoroutines();
	}

    /// <summary>
    /// Adds one versus view under objVS and three tag slots under gridVSTag. Each slot receives the
    /// squad prefab and starts empty with TeamIndex -1. LoadTag later disables slots beyond the
    /// opponent count.
    /// </summary>
    private void InitVersus()
	{
		int i;

		// LoadTag indexes these slots by opponent index, so a tag fight can show at most three
		// opponents.
		int setsTag = 3;

		GameObject objChild;
		GameObject objPrefab;


		GameObject objPrefabSquad = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject");
		
		PanelMenuSquadSelectVersusTagObject tagObject = null;
		
		// load versus object
		objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadSelectVersusObject");
		objChild = NGUITools.AddChild(objVS, objPrefab);
		objChild.name = "Versus";
		
		versusObj = objChild.GetComponent<PanelMenuSquadSelectVersusObject>();
		
		// load versus tag objects
		versusTagObjs = new List<PanelMenuSquadSelectVersusTagObject>();
		
		objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadSelectVersusTagObject");
		for(i=0; i<setsTag; i++)
		{
			//instantiate object, name, initialize
			objChild = NGUITools.AddChild(gridVSTag.gameObject, objPrefab);
			objChild.name = i+"_Versus";
			
			tagObject = objChild.GetComponent<PanelMenuSquadSelectVersusTagObject>();
			tagObject.InitTag(i, objPrefabSquad);
			tagObject.TeamIndex = -1;
			versusTagObjs.Add(tagObject);
		}
	}
	
	/// <summary>
	/// Creates the five roster entries, named 0_Squad to 4_Squad. Each entry gets its own squad
	/// view, instantiated under its objSquad and passed into InitSelect.
	/// </summary>
	private void InitTeam()
	{
		int i;
		
		// EnableSquadSelect indexes selectObjects by team slot, so the team list is read only up
		// to this size.
		int teamSize = 5;
		
		GameObject objChild;
		GameObject objPrefab;
		
		
		// get asset reference
		
		objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadSelectObject");
		
		GameObject objPrefabSquad = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject");

		PanelMenuSquadSelectObject selectObject = null;
		
		
		// initialize select objects
		selectObjects = new List<PanelMenuSquadSelectObject>();

		float scaleParent = gridTeam.transform.localScale.x;
		for(i=0; i<teamSize; i++)
		{
			//instantiate object, name, initialize
			objChild = NGUITools.AddChild(gridTeam.gameObject, objPrefab);
			objChild.name = i+"_Squad";
			
			selectObject = objChild.GetComponent<PanelMenuSquadSelectObject>();
			selectObject.InitSelect(i, scaleParent, NGUITools.AddChild(selectObject.objSquad, objPrefabSquad).GetComponent<PanelMenuSquadObject>());

			selectObjects.Add(selectObject);
		}
	}
	#endregion

	#region Enable
	/// <summary>
	/// Main entry point. It prepares the opponents, fills the roster, stores the selection context,
	/// sets up the action buttons, and loads the single or tag view. It then handles the forced
	/// revive, the title offer, and the coop or alliance timers.
	/// </summary>
	public void EnableSquadSelect(eGameMode mode, eDifficulty diff, List<CharacterDetails> team, EpisodeNode nodeData, int fightIndex, SquadSelectCallback callback) 
	{
		int countPlayers = 0;
		int countPlayersAlive = 0;

		// Surprise fights ignore the roster: the player fights as the node's surprise character,
		// so the roster loop below is skipped.
		bool surprise = nodeData.m_nodeFightList[fightIndex].m_fightType == eFightType.FIGHT_SURPRISE;

		// These flags are reset before EnableOpponents and the previews start, so the preview
		// callbacks see a fresh load.
		loadedPlayer = loadedOpponent = false;
		// Must run before the roster loop, because EnableSelect receives this opponent data and
		// the class-bonus calculation inside updates the team's stats.
		OpponentData opponent = EnableOpponents(mode, team, nodeData, fightIndex, nodeData.m_nodeFightList[fightIndex].m_fightType);

		if (surprise == false)  // single pick
		{
			// Skips null entries and entries with no rarity or name. Each valid member counts
			// toward countPlayers, and toward countPlayersAlive if its health factor is above
			// zero.
			for(int i=0; i<team.Count; i++) 
			{
				if (team[i] == null) continue;
				if (team[i].CharacterRarity == eRarity.NONE) continue;
				if (team[i].CharNameEnum == eCharacterNames.None) continue;

				// Copies the saved slot health into the character before EnableSelect reads it, so
				// the roster shows the injury carried over from earlier fights.
				GameManager.Instance.MyPlayerData.CurrentTeam.GetCharacterForSlot(i).CurrentHealth = GameManager.Instance.MyPlayerData.CurrentTeam.GetHealthForSlot(i);
                selectObjects[i].EnableSelect(team[i], opponent, FightBase.GetFightTagAny(nodeData.m_nodeFightList[fightIndex].m_fightType), GetEligible(team[i], nodeData));

				countPlayers++;
				if(team[i].CurrentHealthFactor > 0f) countPlayersAlive++;
			}
		}
        
            
        //empty slots
		for(int i=countPlayers; i<selectObjects.Count; i++) selectObjects[i].DisableSelect();

        

        // The grid is enabled and laid out again after its entries were enabled or disabled.
        gridTeam.enabled = true;
		gridTeam.Reposition();

		selectMode = mode;
		selectDifficulty = diff;
		selectFight = nodeData.m_nodeFightList[fightIndex].m_fightType;
		selectFightIndex = fightIndex;
		selectDetails = team;
		selectNode = nodeData;
		_callback = callback;
        


        //action
        bool showUpgrade = true;

		// Heal is off for surprise fights by default. PvE and alliance events override this with
		// the event's heal-revive flag, and heal stays on when no event is set. PvP events always
		// turn heal off.
		healEnabled = (selectFight != eFightType.FIGHT_SURPRISE);
		switch(mode)
		{
		case eGameMode.PVE_EVENT:
		case eGameMode.ALLIANCE_EVENT:
			healEnabled = (GameManager.Instance.CurrentEvent == null || GameManager.Instance.CurrentEvent.IsHealReviveEnabled);
			break;
		case eGameMode.PVP_EVENT:
			healEnabled = false;
			break;
		}

		// The upgrade button shows only for fights that are neither surprise nor any tag type.
		showUpgrade = (selectFight != eFightType.FIGHT_SURPRISE) && (FightBase.GetFightTagAny(selectFight) == false);

		// SetActive is called only when the state actually changes.
		if (buttonHeal.activeSelf != healEnabled) buttonHeal.SetActive(healEnabled);
		if (buttonUpgrade.activeSelf != showUpgrade) buttonUpgrade.SetActive(showUpgrade);
		
		gridActions.Reposition();

		//opponents
		if (FightBase.GetFightSingle(selectFight))
		{
			LoadSingle(nodeData.m_nodeFightList[fightIndex].GetSelectedFight().GetAllOpponents());
		}
		else 
		{
			LoadTag(nodeData.m_nodeFightList[fightIndex].GetSelectedFight().GetAllOpponents());
		}
		
		// force revive
		if (countPlayersAlive <= 0 && surprise == false && healEnabled) 
		{
			eHealKitType kitType = (countPlayers > 1 ? eHealKitType.TEAM_REVIVE_KIT : eHealKitType.REVIVE_KIT);
			StoreDataItem item = GameManager.Instance.MyStoreDataManager.GetStoreDataItem(new ItemInfo(eItemCategory.HEAL_REVIVE_KIT, (int)kitType, 0, 0, 0));
			if(item != null)
			{
				PanelPopupStoreItemInfo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupStoreItemInfo>("PanelPopupStoreItemInfo", string.Empty, null);
				popup.ShowPopup (item, item.GetItemCost(item.m_bPriceDiscountActive), ScriptLocalization.Get("k_POP_SQUAD_INJURED_TITLE"));
			}
		}
        else if (offerActive == true)
        {
            offerActive = false;
            AttemptTitleOffer(true);
        }

        if (GameManager.IsNetworkConnected())
        {
            if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.FightProgressionData != null)
            {
                // For a coop event in the matching mode on a coop node, the score refresh loop
                // starts for the user's target. StopCoroutine runs first so only one loop is
                // active.
                if ((GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && GameManager.Instance.CurrentAllianceEvent.IsCoopEventInEvents)||(GameManager.Instance.CurrentMode == eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentAllianceEvent.IsCoopEventInAlliance))
                {
                    int currentFightInCoopEvent = GameManager.Instance.CurrentAllianceEvent.FightProgressionData.Fight;

                    CooperativeTarget userTarget = GameManager.Instance.CurrentAllianceEvent.coopTargets.GetTargetByFightIndex(currentFightInCoopEvent);
                    if (GameManager.Instance.CurrentAllianceEvent.coopTargets.CurrentTarget != null && userTarget != null && GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
                    {
                        StopCoroutine("DelayedRefreshScores");
                        StartCoroutine("DelayedRefreshScores", userTarget);
                    }
                }
                else if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.FightProgressionData != null && GameManager.Instance.CurrentMode == eGameMode.ALLIANCE_EVENT && GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
                {
                    // A held alliance lock allows a 60-second window. Example: 45 seconds elapsed
                    // schedules the release in 15 seconds; 75 elapsed gives 0, so the release is
                    // scheduled without delay.
                    if (GameManager.Instance.CurrentAllianceEvent.FightProgressionData.AcquiredLock != null)
                    {
                        int timeElapsed = (int)(GameManager.Instance.CurrentAllianceEvent.FightProgressionData.AcquiredLock.TimeElapsedSec);
                        int timeRemaining = timeElapsed >= 60 ? 0 : 60 - timeElapsed;

						Debug.LogError(" TimeRemaining = " + timeRemaining + " timeElapsed = " + timeElapsed);
						Invoke("ReleaseLockAndMovetoNodeSelect", timeRemaining);
                    }
                    else
                    {
						Debug.LogError(" AcquiredLock is null = ");
                    }
                }
            }
        }
	}

	/// <summary>
	/// Prepares opponent characters for the fight. In PvP modes it first chooses the fight variant
	/// and opponents. It then loads and initializes each opponent's stats, sets health from saved
	/// progress, and sets selectFightGender. It returns the single opponent's data, or null when it
	/// uses the list.
	/// </summary>
	OpponentData EnableOpponents(eGameMode mode, List<CharacterDetails> team, EpisodeNode nodeData, int fightIndex, eFightType fightType)
	{
		int i;
		OpponentData data = null;

		if (mode == eGameMode.PVP_EVENT || mode == eGameMode.PVP_RIVAL)
		{
			if (PanelMenuVersus.Mode == eVersusMode.SINGLE)
			{
				nodeData.m_nodeFightList[fightIndex].SetFightType(0,0);
				data = nodeData.m_nodeFightList[fightIndex].GetSelectedFight().GetOpponent(0,0);
			}	
			else if (PanelMenuVersus.Mode == eVersusMode.TAG)
			{
				// TAG versus mode appends two opponents to m_opponentList instead of replacing it,
				// so the list grows by two each time this branch runs.
				nodeData.m_nodeFightList[fightIndex].SetFightType(0,0);
				nodeData.m_nodeFightList[fightIndex].m_opponentList.Add(nodeData.m_nodeFightList[fightIndex].GetSelectedFight().GetOpponent(0,0));
				nodeData.m_nodeFightList[fightIndex].m_opponentList.Add(nodeData.m_nodeFightList[fightIndex].GetSelectedFight().GetOpponent(0,1));
			}
			else if (PanelMenuVersus.Mode == eVersusMode.RIVALS) 
			{
				data = nodeData.m_nodeFightList[fightIndex].GetSelectedFight().GetOpponent(0,0);
			}
		}
		else if (fightType == eFightType.FIGHT_1v1 || fightType == eFightType.FIGHT_1v1_TITLE)
		{
			data = nodeData.m_nodeFightList[fightIndex].m_opponentList[0];
		}

		// This switch uses the node fight's m_fightType, not the fightType parameter; the two are
		// the same value at both call sites.
		switch(nodeData.m_nodeFightList[fightIndex].m_fightType)
		{
		case eFightType.FIGHT_1v1:
		case eFightType.FIGHT_1v1_TITLE:
            // The team's class bonus is computed against the first opponent of the selected fight
            // before that opponent's stats are initialized below.
            CharacterDetails.CalculatePlayerClassBonusStat_1v1(team, nodeData.m_nodeFightList[fightIndex].GetSelectedFight().GetAllOpponents()[0]);
            
            // Opponent characters are fetched from the master collection by name and rarity only
            // when not already attached, so later calls reuse the same object.
            if (data.m_characterDetails == null)
			{
				data.m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(data.m_eName, data.m_eRarityType);
			}

			// Opponents with an override pass explicit health, damage and override type. Others
			// are initialized from rank, level, multiplier and overdrive level only.
			if(data.m_overrideType != eOpponentOverride.NONE)
			{
				data.m_characterDetails.InitCharacterDetailsForRankAndLevel(data.m_rank, data.m_level, data.m_overridenHealth, data.m_overridenDamage, data.m_overrideType, data.m_statMultiplier);           
			}
			else
			{
                data.m_characterDetails.InitCharacterDetailsForRankAndLevel(data.m_rank, data.m_level, data.m_statMultiplier, data.m_OverDrivelevel);
            }

			// PvP event opponents keep the health set during initialization. Every other mode
			// loads saved health for this fight and opponent index.
			if (mode != eGameMode.PVP_EVENT)
			{
				data.m_characterDetails.CurrentHealth = GetOpponentHealth(mode, fightIndex, 0);
			}

			// A 1v1 limits the roster to the opponent's gender.
			selectFightGender = (data.m_characterDetails.m_IsMale == true) ? eFightGender.MALE : eFightGender.FEMALE;
			break;
		default:
			List<OpponentData> opponents = nodeData.m_nodeFightList[fightIndex].m_opponentList;

			for(i=0; i<opponents.Count; i++) 
			{
				if (opponents[i].m_characterDetails == null)
				{
					opponents[i].m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(opponents[i].m_eName, opponents[i].m_eRarityType);
				}

				if (mode == eGameMode.PVP_EVENT)
				{
					if (GameManager.Instance.CurrentEvent != null)
					{
                        // Sponsored PvP events use the exact-rank initializer; other events use
                        // the standard one.
                        if (GameManager.Instance.CurrentEvent.IsSponsored)
                        {
							opponents[i].m_characterDetails.InitCharacterDetailsForExactRankAndLevel(opponents[i].m_rank, opponents[i].m_level, opponents[i].m_statMultiplier, opponents[i].m_OverDrivelevel);
                        }
                        else
                        {
							opponents[i].m_characterDetails.InitCharacterDetailsForRankAndLevel(opponents[i].m_rank, opponents[i].m_level, opponents[i].m_statMultiplier, opponents[i].m_OverDrivelevel);
                        }
					}
					else 
					{
						Debug.LogError ("Current event not set for GameMode PvP Event");
					}
				}
				else 
				{
					opponents[i].m_characterDetails.InitCharacterDetailsForRankAndLevel(opponents[i].m_rank, opponents[i].m_level, opponents[i].m_statMultiplier, opponents[i].m_OverDrivelevel);
				}

				if (mode != eGameMode.PVP_EVENT)
				{
					opponents[i].m_characterDetails.CurrentHealth = GetOpponentHealth(mode, fightIndex, i);
				}
			}

			// Mixed tag types allow both genders. Otherwise any female opponent makes the fight
			// FEMALE, and an all-male list makes it MALE. Example: opponents male, male, female
			// give FEMALE.
			selectFightGender = FightBase.GetFightTagMix(fightType) ? eFightGender.MIX : (opponents.Exists(x=>x.m_characterDetails != null && x.m_characterDetails.m_IsMale == false) ? eFightGender.FEMALE : eFightGender.MALE);
			break;
		}

		// data stays null for non-1v1 fights and for TAG versus mode. LoadTag works from the
		// opponent list instead.
		return data;
	}

	/// <summary>
	/// Returns the saved health for opponent index in the given fight of the current node, looked
	/// up per mode. Modes not listed return 1.0.
	/// </summary>
	float GetOpponentHealth(eGameMode mode, int fight, int index)
	{
		switch(mode)
		{
		case eGameMode.STORY_MODE:
			return GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).GetOpponentHealth(GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentNodeIndex, fight, index);

		case eGameMode.PVE_EVENT:
			// Coop events use target scores instead of saved node health.
			if (GameManager.Instance.CurrentEvent.IsCoopEventInEvents)	//coop check
			{
				return GetCoopNodeOpponentHealth(fight, index);
			}
			return GameManager.Instance.CurrentEvent.PvEModeData.GetOpponentHealth(GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex, fight, index);

		case eGameMode.PVP_RIVAL:
			return GameManager.Instance.ProgressionData.PvPRivalData.GetOpponentHealth(GameManager.Instance.ProgressionData.PvPRivalData.CurrentNodeIndex, fight, index);

		// Alliance events check coop first, then event sets. Only after both does it fall back to
		// health saved in the alliance event's PvE data, using the alliance node index.
		case eGameMode.ALLIANCE_EVENT:
			if (GameManager.Instance.CurrentAllianceEvent.IsCoopEventInAlliance)	//coop check
			{
				return GetCoopNodeOpponentHealth(fight, index);
			}

			if (GameManager.Instance.CurrentAllianceEvent.IsAllianceEventSet)
			{
				return GetOpponentHealthForEventSet(fight, index);
			}
	
			return GameManager.Instance.CurrentAllianceEvent.PvEModeData.GetOpponentHealth(GameManager.Instance.CurrentAllianceEvent.AllianceModeData.CurrentNodeIndex, fight, index);

		default:
			return 1.0f;
		}
	}

	/// <summary>
	/// On a coop node, the opponent's starting health is its full Health minus the target's score
	/// while the target is not completed. The result is also stored in NodeStartHealth. Example:
	/// 50000 health with a 12000 score returns 38000.
	/// </summary>
	float GetCoopNodeOpponentHealth(int a_fight, int a_index)
	{
		int nodeIndex = GameManager.Instance.CurrentAllianceEvent.PvEModeData.CurrentNodeIndex;
		int difficultyIndex = GameManager.Instance.CurrentAllianceEvent.PvEModeData.CurrentDifficultyIndex;

		// Non-coop nodes fall back to health saved in the alliance event's PvE data.
		if (GameManager.Instance.CurrentAllianceEvent.m_episodeData.GetDifficulty(difficultyIndex).Nodes[nodeIndex].m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
		{
			GameManager.Instance.CurrentAllianceEvent.PvEModeData.NodeStartHealth = (int)GameManager.Instance.CurrentAllianceEvent.m_episodeData.GetDifficulty(difficultyIndex).Nodes[nodeIndex].m_nodeFightList[a_fight].m_opponentList[a_index].m_characterDetails.Health;
			CooperativeTarget coopTargetSelected = GameManager.Instance.CurrentAllianceEvent.coopTargets.GetTargetByFightIndex(nodeIndex);
			// Completed targets subtract nothing, so the opponent starts at full Health.
			if (coopTargetSelected != null && coopTargetSelected.Status < CooperativeTarget.eStatus.completed)
			{
				GameManager.Instance.CurrentAllianceEvent.PvEModeData.NodeStartHealth -= (int)coopTargetSelected.Score;
			}

			return GameManager.Instance.CurrentAllianceEvent.PvEModeData.NodeStartHealth;
		}
		return GameManager.Instance.CurrentAllianceEvent.PvEModeData.GetOpponentHealth(nodeIndex, a_fight, a_index);

	}

	/// <summary>
	/// Starting health for event-set nodes is the first opponent's base m_health minus the battle
	/// group's total score for this node, keyed by the node index as a string. Example: 100000
	/// minus 25000 gives 75000; a missing key means full health. The result is the same for every
	/// fight and index passed in.
	/// </summary>
	float GetOpponentHealthForEventSet(int a_fight, int a_index)
	{
        AllianceEventProgressionData allianceProgressionData = GameManager.Instance.CurrentAllianceEvent.AllianceModeData;
        string currentNodeId = allianceProgressionData.CurrentNodeIndex.ToString();
		int difficultyIndex = allianceProgressionData.CurrentDifficultyIndex;
		int totalScore = 0;
		if (allianceProgressionData.CurrentBattleGroup.userBattleGroupScore.ContainsKey(currentNodeId))
		{
			totalScore = allianceProgressionData.CurrentBattleGroup.userBattleGroupScore[currentNodeId].TotalScore;
		}
        allianceProgressionData.NodeStartHealth = GameManager.Instance.CurrentAllianceEvent.m_episodeData.m_difficulty[difficultyIndex].Nodes[allianceProgressionData.CurrentNodeIndex].m_nodeFightList[0].m_opponentList[0].m_health - totalScore;
		Debug.LogError("##AEV totalScore = " + totalScore + " NodeStartHealth = " + allianceProgressionData.NodeStartHealth + " NodeId = " + currentNodeId + " diffIndex = " + difficultyIndex);
        return allianceProgressionData.NodeStartHealth;
	}
    #endregion

    #region Load Squads

    /// <summary>
    /// Shows the single and team panels and hides the tag panel instantly. Both fight buttons are
    /// hidden until a pick or the surprise branch decides which one shows.
    /// </summary>
    private void LoadSingle(List<CharacterDetails> oppDetails)
	{
		//panel views
		panelSingle.Enable(false);
		panelTag.Disable(true);
		panelTeam.Enable(false);

		buttonFight.SetActive(false);
		buttonFightInvalid.SetActive(false);

        //view opponent
        if (selectFight == eFightType.FIGHT_SURPRISE)
		{
            surpriseDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(selectNode.m_nodeFightList[selectFightIndex].m_surpriseID, selectNode.m_nodeFightList[selectFightIndex].m_surpriseRarity);
			surpriseDetails.InitCharacterDetailsForMaxRankAndLevel();
			surpriseDetails.CurrentHealth = surpriseDetails.Health;

			CharacterDetails.CalculateOpponentClassBonusStat_1v1(oppDetails[0], surpriseDetails);

			MenuManager.OnUnitPlayerPreviewEvent(surpriseDetails.Info, MenuManager.CameraState.FIGHT, OnUnitPreviewPlayer);
            
            versusObj.EnableVersus(surpriseDetails, (int)surpriseDetails.m_ClassBonus, oppDetails[0], (int)oppDetails[0].m_ClassBonus);
            
            SetMeter_1v1(surpriseDetails, oppDetails[0]);

			buttonFight.SetActive(true);
		}
		else
		{
			// Picks the best eligible roster member. If none is eligible, -1 becomes 0, so roster
			// slot 0 is shown.
			int defaultIndex = DefaultSelection_1v1(oppDetails[0]);
            
			if (defaultIndex < 0) defaultIndex = 0;

			// Must be set before SelectSquad, which reads opponentDetails for the meter and the
			// versus view.
			opponentDetails = oppDetails;
			SelectSquad(defaultIndex, true);
            

            // SelectSquad fills the versus view only for 1v1 and title types. This call covers
            // both sides for every single type.
            versusObj.EnableVersus(selectDetails[selectIndex], (int)selectDetails[selectIndex].m_ClassBonus, oppDetails[0], (int)oppDetails[0].m_ClassBonus);
		}

		// The opponent preview loads alongside the player's. Its callback plays "Entry" if the
		// player model finished first.
		MenuManager.OnUnitOpponentPreviewEvent(oppDetails[0].Info, MenuManager.CameraState.FIGHT, OnUnitPreviewOpponent);
	}

	/// <summary>
	/// Walks the roster in order. The first eligible member that meets a heal or revive tutorial
	/// condition wins at once and starts that tutorial. Otherwise the highest 1v1 meter value wins,
	/// and strict &gt; keeps the earliest member on ties. Returns -1 when nobody is eligible.
	/// </summary>
	int DefaultSelection_1v1(CharacterDetails _opp)
	{
		float matchScore = -100f;
		int retVal = -1;

		for(int i=0; i<selectDetails.Count; i++) 
		{
			if (selectDetails[i] == null) continue;

			if (!GetEligible(selectDetails[i], selectNode))
			{
				continue;
			}

			// Heal tutorial case: health factor above 0 and at most 0.5, for example 0.4. No
			// tutorial may be running, HEAL_1 must not be done, and the heal button must be
			// visible.
			if (selectDetails [i].CurrentHealthFactor <= 0.5f && selectDetails [i].CurrentHealthFactor > 0f
				&& TutorialManager.Tutorial == eTutorial.NONE
				&& GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete (eTutorial.HEAL_1) == false
				&& buttonHeal.activeSelf == true) 
			{
				//start heal tutorial
				TutorialManager.Instance.StartMenuTutorial (eTutorial.HEAL_1);
				return i;
			}

			// Revive tutorial case: a dead member, under the same conditions, with REVIVE_1 not
			// yet done.
			if (selectDetails [i].CurrentHealthFactor <= 0f 
				&& TutorialManager.Tutorial == eTutorial.NONE
				&& GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete (eTutorial.REVIVE_1) == false
				&& buttonHeal.activeSelf == true)  
			{
				//start revive tutorial
				TutorialManager.Instance.StartMenuTutorial (eTutorial.REVIVE_1);
				return i;				
			}

			// Each candidate's class bonus is recalculated against the opponent before scoring,
			// except in PvP events.
			if (GameManager.Instance.CurrentMode != eGameMode.PVP_EVENT)
			{
				CharacterDetails.CalculateOpponentClassBonusStat_1v1(_opp, selectDetails[i]);
			}

			float newScore = GetMeterValue_1v1(selectDetails[i], _opp);
			// The starting score of -100 is below the -99 given to dead members, so any eligible
			// member can become the default.
			if (newScore > matchScore) 
			{
				matchScore = newScore;
				retVal = i;
			}
		}
		
		return retVal;
	}

	/// <summary>
	/// Fills the tag slots automatically. Eligible members are ranked by 1v1 meter value against
	/// the first opponent, then assigned by slot order or by matching gender. Each placement goes
	/// through SelectSquadTag, so the meter and buttons follow from the last one.
	/// </summary>
	void LoadTag(List<CharacterDetails> oppDetails)
	{
		int totalSets = oppDetails.Count;
		// Number of player slots the fight type uses for this opponent count. Slots past it show
		// an opponent with no player.
		int totalActive = FightBase.GetFightPlayers(selectFight, oppDetails.Count);

		selectIndex = -1;
		buttonFight.SetActive(false);
		buttonFightInvalid.SetActive(false);
        

        opponentDetails = oppDetails;

		//sort for default selection
		List<CharacterDetails> sortedPlayers = new List<CharacterDetails> (selectDetails);
		sortedPlayers.RemoveAll(x => x == null || !GetEligible(x, selectNode));
		// The comparator compares y before x, so the best matchup comes first.
		sortedPlayers.Sort(delegate(CharacterDetails x, CharacterDetails y) {
			return GetMeterValue_1v1(y, oppDetails[0]).CompareTo(GetMeterValue_1v1(x, oppDetails[0]));
		});

		// All slots are cleared first, because SelectSquadTag swaps against whatever TeamIndex
		// values are still set.
		for(int i=0; i<versusTagObjs.Count; i++) 
		{
			versusTagObjs[i].TeamIndex = -1;
		}

		//sort by gender
		List<CharacterDetails> sortedMales = new List<CharacterDetails>(sortedPlayers.FindAll(x => x.m_IsMale == true));
		List<CharacterDetails> sortedFemales = new List<CharacterDetails>(sortedPlayers.FindAll(x => x.m_IsMale == false));

		if (FightBase.GetFightTagMix(selectFight) == false)
		{
			// Slot i gets the i-th ranked member if that member is alive. Otherwise the slot is
			// left empty for the player to fill.
			for(int i=0; i<totalSets; i++) 
			{
				versusTagObjs[i].EnableTag();
				versusTagObjs[i].EnableOpponent(oppDetails[i]);

				if (i < totalActive)
				{
					if (i < sortedPlayers.Count && sortedPlayers[i] != null && sortedPlayers[i].CurrentHealth > 0f)
					{
						// Maps the ranked character back to its roster index by name and rarity,
						// because SelectSquadTag takes a roster index.
						SelectSquadTag(i, selectDetails.FindIndex(x=>x.m_eNames == sortedPlayers[i].m_eNames && x.CharacterRarity == sortedPlayers[i].CharacterRarity));
					}
					else 
					{
						versusTagObjs[i].TeamIndex = -1;
						versusTagObjs[i].EnablePlayer(null);
					}
				}
				else 
				{
					versusTagObjs[i].DisablePlayer();
				}
			}
		} 
		else 
		{
			// Each slot takes the next living member of its opponent's gender. Example: opponents
			// male, female, male with males [A, B] and females [C] fill the slots A, C, B.
			int indexMale = 0, indexFemale = 0;
			
			for(int i=0; i<totalSets; i++) 
			{
				versusTagObjs[i].EnableTag();
				versusTagObjs[i].EnableOpponent(oppDetails[i]);
				
				if (oppDetails[i].m_IsMale)
				{
					if (indexMale < sortedMales.Count && sortedMales[indexMale] != null && sortedMales[indexMale].CurrentHealth > 0f)
					{
						SelectSquadTag(i, selectDetails.FindIndex(x=>x.m_eNames == sortedMales[indexMale].m_eNames && x.CharacterRarity == sortedMales[indexMale].CharacterRarity));
						indexMale++;
					}
					else 
					{
						versusTagObjs[i].TeamIndex = -1;
						versusTagObjs[i].EnablePlayer(null);
					}
				}
				else
				{
					if (indexFemale < sortedFemales.Count && sortedFemales[indexFemale] != null && sortedFemales[indexFemale].CurrentHealth > 0f)
					{
						SelectSquadTag(i, selectDetails.FindIndex(x=>x.m_eNames == sortedFemales[indexFemale].m_eNames && x.CharacterRarity == sortedFemales[indexFemale].CharacterRarity));
						indexFemale++;
					}
					else 
					{
						versusTagObjs[i].TeamIndex = -1;
						versusTagObjs[i].EnablePlayer(null);
					}
				}
			}

		}

		// Slots beyond the opponent count are disabled.
		for(int i=totalSets; i<versusTagObjs.Count; i++) versusTagObjs[i].DisableTag();

		gridVSTag.enabled = true;
		gridVSTag.Reposition();

		// Handicap layouts shift the first two player figures 28 units left and down by half or a
		// full grid cell height. All other types shift only left.
		switch(selectFight)
		{
		case eFightType.FIGHT_HANDICAP:
			versusTagObjs[0].ShiftPlayer(new Vector3(-28f, -gridVSTag.cellHeight/2f));
			versusTagObjs[1].ShiftPlayer(new Vector3(-28f, 0f));
			break;
			
		case eFightType.FIGHT_1v3_HANDICAP:
			versusTagObjs[0].ShiftPlayer(new Vector3(-28f, -gridVSTag.cellHeight));
			versusTagObjs[1].ShiftPlayer(new Vector3(-28f, 0f));
			break;
			
		case eFightType.FIGHT_2v3_HANDICAP:
			versusTagObjs[0].ShiftPlayer(new Vector3(-28f, -gridVSTag.cellHeight/2f));
			versusTagObjs[1].ShiftPlayer(new Vector3(-28f, -gridVSTag.cellHeight/2f));
			break;
			
		default:
			versusTagObjs[0].ShiftPlayer(new Vector3(-28f, 0f));
			versusTagObjs[1].ShiftPlayer(new Vector3(-28f, 0f));
			break;
		}

		//panels
		panelSingle.Disable(true);
		panelTag.Enable(false);
		panelTeam.Enable(false);

		//camera for tag
		if (MenuManager.OnStageAnimEvent != null) MenuManager.OnStageAnimEvent("Entry");
	}
    #endregion
    #region Actions

    /// <summary>
    /// Moves the roster highlight and records the pick; -1 only clears it. For 1v1 types it updates
    /// class bonuses, the versus view, the meter and the preview. In PvP it sets the shard reward,
    /// and in every case it decides which fight button shows.
    /// </summary>
    void SelectSquad(int index, bool instant=false)
	{
		//visual
		if (selectIndex > -1) selectObjects[selectIndex].HighlightSelect(false, instant);
		if (index > -1) selectObjects[index].HighlightSelect(true, instant);

		selectIndex = index;

		// index check
		if (selectIndex == -1)
		{
			return;
		}

		//heal button animation
		if (selectDetails[index] != null && selectDetails[index].CurrentHealth <= 0f)
		{
			healBtnCTA.enabled = true;
			healBtnCTA.PlayForward();
		}
		else
		{
			healBtnCTA.enabled = false;
			healBtnCTA.cachedTransform.localScale = new Vector3(1f, 1f, 1f);
		}

		//update data
		//team details
		switch(selectFight)
		{
		case eFightType.FIGHT_1v1:
		case eFightType.FIGHT_1v1_TITLE:
			// The opponent's bonus against the pick and the team's bonus against the opponent are
			// both recalculated, except in PvP events.
			if (GameManager.Instance.CurrentMode != eGameMode.PVP_EVENT)
			{
				CharacterDetails.CalculateOpponentClassBonusStat_1v1(opponentDetails[0], selectDetails[selectIndex]);
				CharacterDetails.CalculatePlayerClassBonusStat_1v1(selectDetails, opponentDetails[0]);
			}

            versusObj.EnablePlayer(selectDetails[selectIndex], (int)selectDetails[selectIndex].m_ClassBonus);
            versusObj.EnableEnemy(opponentDetails[0], (int)opponentDetails[0].m_ClassBonus);
			SetMeter_1v1(selectDetails[selectIndex], opponentDetails[0]);
            
            LoadPreview(instant);
			break;
		}

		//show drain/injury
		if (selectMode == eGameMode.PVP_EVENT || selectMode == eGameMode.PVP_RIVAL)
		{
			switch(PanelMenuVersus.Mode)
			{
			case eVersusMode.SINGLE:
				PanelMenuVersus.ModeShards = GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.CalculatePvP1v1ShardsRewardPoints(selectDetails[index], opponentDetails[0]);
				break;

			case eVersusMode.RIVALS:
				PanelMenuVersus.ModeShards = GameManager.Instance.ProgressionData.PvPRivalData.CalculatePvPRivalsShardsRewardPoints(selectDetails[index], opponentDetails[0]);
				break;
			}
		}
		
		///button actions
		if (GameManager.Instance.MyPlayerData.CurrentTeam.GetHealthForSlot(index) <= 0f || !selectNode.GetEligibleGender(new List<CharacterDetails>{selectDetails[selectIndex]}))
		{
			buttonFight.SetActive(false);
			buttonFightInvalid.SetActive(true);
			labelFightInvalid.text = ScriptLocalization.Get("k_SQUAD_SELECT_INVALID");
            
		}
		else
		{
			buttonFight.SetActive(true);
			buttonFightInvalid.SetActive(false);
		}
	}

	/// <summary>
	/// Puts roster member index into tag slot tagIndex. If that member already sits in another
	/// slot, it trades places with the slot's previous occupant. The method then rebuilds the
	/// selected list, the meter and the fight buttons. A dead member opens a popup instead and
	/// changes nothing.
	/// </summary>
	void SelectSquadTag(int tagIndex, int index)
	{
		// index check
		if (tagIndex <= -1 || index <= -1)
		{
			return;
		}

		List<CharacterDetails> selectedTag = new List<CharacterDetails> ();

		//insufficient
		if (selectDetails[index].CurrentHealth <= 0f)
		{
			if(healEnabled)
			{
				PanelPopupYesNo popupRevive = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo", index.ToString(), OnPopupRevive);
				popupRevive.ShowPopup (ScriptLocalization.Get("k_POP_SQUAD_INJURED_TITLE_2"), string.Format(ScriptLocalization.Get("k_POP_SQUAD_INJURED_DESC"), selectDetails[index].GetNameDisplay()));
			}
			else
			{
				PanelPopupOk popupRevive = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", string.Empty, OnPopupRevive);
				popupRevive.ShowPopup (ScriptLocalization.Get("k_POP_SQUAD_INJURED_TITLE_2"), string.Format(ScriptLocalization.Get("k_POP_SQUAD_INJURED_INVALID")));
			}
			versusTagObjs[tagIndex].HighlightPlayer(false);
			return;
		}

		int i, count=0;

		//data
		int indexSwap = versusTagObjs[tagIndex].TeamIndex;
		versusTagObjs[tagIndex].TeamIndex = index;
		versusTagObjs[tagIndex].EnablePlayer(selectDetails[index]);

		//empty slot
		for(i=0; i<versusTagObjs.Count; i++) 
		{
			if(i == tagIndex) continue;

			if (versusTagObjs[i].TeamIndex == index) 
			{
				if (indexSwap > -1) 
				{
					versusTagObjs[i].TeamIndex = indexSwap;
					versusTagObjs[i].EnablePlayer(selectDetails[indexSwap]);
				}
				else 
				{
					versusTagObjs[i].TeamIndex = -1;
					versusTagObjs[i].EnablePlayer(null);
				}
			}
		}

		// Counts the filled slots in order. The first dead occupant resets count to 0 and stops,
		// so the fight button stays invalid and selectedTag holds only the members before it.
		for(i=0; i<versusTagObjs.Count; i++) 
		{
			if (versusTagObjs[i].TeamIndex > -1) 
			{

				if (GameManager.Instance.MyPlayerData.CurrentTeam.GetHealthForSlot(versusTagObjs[i].TeamIndex) <= 0f)
				{
					count = 0;
					break;
				}
				else 
				{
					selectedTag.Add(selectDetails[versusTagObjs[i].TeamIndex]);
				}

				count++;
			}
		}

		//show injury
		if (selectMode == eGameMode.PVP_EVENT && PanelMenuVersus.Mode == eVersusMode.TAG)
		{
			PanelMenuVersus.ModeShards = GameManager.Instance.EventManager.CurrentEvent.PvPTagModeData.CalculatePvPTagShardsRewardPoints();
		}

		SetMeterTag(selectedTag, opponentDetails);

		// Mixed tag fights need every player slot filled. Other tag fights need at least one.
		if (FightBase.GetFightTagMix(selectFight) == true)
		{
			if (count == FightBase.GetFightPlayers(selectFight, opponentDetails.Count))
			{
                buttonFight.SetActive(true);
                buttonFightInvalid.SetActive(false);
			}
			else 
			{
				buttonFight.SetActive(false);
				buttonFightInvalid.SetActive(true);
				labelFightInvalid.text = ScriptLocalization.Get("k_SQUAD_SELECT_INVALID_MIX");
			}
		}
		else if (count > 0)
		{
            buttonFight.SetActive(true);
            buttonFightInvalid.SetActive(false);
        }
		else
		{
			buttonFight.SetActive(false);
			buttonFightInvalid.SetActive(true);
			labelFightInvalid.text = ScriptLocalization.Get("k_SQUAD_SELECT_INVALID");
		}
	}

	/// <summary>
	/// Close returns without calling ClosePopup. The right button opens healing for the roster
	/// index parsed from the tag, or for index 0 when the tag does not parse, as with the OK
	/// popup's empty tag. Any other button only closes the popup.
	/// </summary>
	private void OnPopupRevive(string tag, PopupButtonClick button, object obj)
	{
		PopUpBase popup = (PopUpBase)obj;
		
		switch(button)
		{
		case PopupButtonClick.CloseButtonClick:
			return;

		case PopupButtonClick.RightButtonClick:
			int indexSelect=0;
			if(int.TryParse(tag, out indexSelect))
			{
				UIManager.Instance.ShowItems(indexSelect, selectDetails, eItemsState.HEAL_REVIVE);
			}
			else 
			{
				UIManager.Instance.ShowItems(0, selectDetails, eItemsState.HEAL_REVIVE);
			}
			break;
		}
		
		popup.ClosePopup();
	}
    #endregion
    #region Actions: Buttons
    /// <summary>
    /// Tag types open the squad screen for every member above 0.01 health. Other types open only
    /// the current pick, and do nothing while nothing is picked.
    /// </summary>
    void UpgradeSquad()
	{
		switch(selectFight)
		{
        case eFightType.FIGHT_TAG:
        case eFightType.FIGHT_TAG_TITLE:
        case eFightType.FIGHT_2v2_MIX_TAG:
        case eFightType.FIGHT_3v3:
            for (int i = 0; i < selectDetails.Count; i++)
            {
                if (selectDetails[i] != null && selectDetails[i].CurrentHealth > 0.01f)
                {
                    UIManager.Instance.ShowSquad(selectDetails[i]);
                }
            }
            break;

        default:
			if (selectIndex < 0) return;
            
			UIManager.Instance.ShowSquad(selectDetails[selectIndex]);
			break;
		}
		RGA.screenName = "Prefight_Screen";
	}

	/// <summary>
	/// Blocks the fight and fires the timer event when a PvE event's league time has run out.
	/// Otherwise it builds the team for the fight type, checks the node's gender rule, plays the
	/// start sound, and invokes the callback once.
	/// </summary>
	void FightSquad()
	{
		//check for event expiry
		if (GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league.timeRemaining <= 0)
		{
            Debug.LogError("Event expired");
            PanelMenuEvents.OnEventsTimerCompletedEvent();
            return;
		}

		//confirm input
		List<CharacterDetails> teamSelect = new List<CharacterDetails> ();

		if (selectFight == eFightType.FIGHT_SURPRISE)
		{
			teamSelect.Add (surpriseDetails);
		}
		else if (FightBase.GetFightSingle(selectFight)) 
		{
			teamSelect.Add (selectDetails[selectIndex]);
		}
		else if (FightBase.GetFightTagAny(selectFight))
		{
			// Tag teams are collected in slot order, skipping empty slots.
			for(int i=0; i<versusTagObjs.Count; i++) 
			{
				if (versusTagObjs[i].TeamIndex > -1) teamSelect.Add(selectDetails[versusTagObjs[i].TeamIndex]);
			}
		}
		
		//final gender condition
		if (!selectNode.GetEligibleGender(teamSelect))
		{
            return;
		}

		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Fight_Start");
		if (_callback != null) 
		{
			_callback(teamSelect);
		}
		_callback = null;
	}
	
	/// <summary>
	/// Applies the fight's gender filter first, then the node's own eligibility rules.
	/// </summary>
	bool GetEligible(CharacterDetails details, EpisodeNode nodeData)
	{
		// check gender
		switch(selectFightGender)
		{
		case eFightGender.MALE:
			if (details.m_IsMale == false) return false;
			break;
			
		case eFightGender.FEMALE:
			if (details.m_IsMale == true) return false;
			break;
		}
		
		return nodeData.GetEligible(details);
	}
    #endregion

    #region Meter
    /// <summary>
    /// Rotates the needle 80 degrees per unit of meter value. Example: 0.25 gives 20 degrees. A
    /// value of exactly -1 pins it at -100 degrees.
    /// </summary>
    void SetMeter_1v1(CharacterDetails playerDetails, CharacterDetails opponentDetails)
	{
		float meterValue = 0.5f;
		
		meterValue = GetMeterValue_1v1(playerDetails, opponentDetails);

		if (meterValue == -1f)
		{
			spriteMeter.cachedTransform.localRotation = Quaternion.Euler(0f, 0f, -100f);
		}
		else 
		{
			spriteMeter.cachedTransform.localRotation = Quaternion.Euler(0f, 0f, meterValue * 80f);
		}
	}

	/// <summary>
	/// Each side's health and class-bonus rating is divided by the constant maxima. Its share of
	/// the combined total minus 0.5 is then scaled by a constant, and the two results are added.
	/// Example: player health 600 against 400 gives a share of 0.6, so 0.1 times the health
	/// constant. Equal sides give 0. Null or ineligible players score -999, and dead players score
	/// -99.
	/// </summary>
	float GetMeterValue_1v1(CharacterDetails playerDetails, CharacterDetails opponentDetails)
	{
		if (playerDetails == null || !GetEligible(playerDetails, selectNode))
		{
			return -999f;
		}

		if (playerDetails.CurrentHealth <= 0f)
		{
			return -99f;
		}

		float playerHealth		= playerDetails.CurrentHealth / GameVariables.Instance.TeamConstants.meterHealthMax;
		float playerRating		= playerDetails.m_CharRatingClassBonus / GameVariables.Instance.TeamConstants.meterRatingMax;
	
		float opponentHealth	= opponentDetails.CurrentHealth / GameVariables.Instance.TeamConstants.meterHealthMax;
		float opponentRating	= opponentDetails.m_CharRatingClassBonus / GameVariables.Instance.TeamConstants.meterRatingMax;

		float healthResult = 0f;
		float ratingResult = 0f;

		healthResult = ((playerHealth / (playerHealth + opponentHealth)) - 0.5f) * GameVariables.Instance.TeamConstants.meterHealthConstant;			
		ratingResult = ((playerRating / (playerRating + opponentRating)) - 0.5f) * GameVariables.Instance.TeamConstants.meterRatingConstant;

		return healthResult + ratingResult;
	}

	/// <summary>
	/// Sums raw health and CharRating over each side, without class bonus. Each share of the total
	/// minus 0.5 is scaled by the tag constants. Example: 3000 against 1000 health gives (0.75 -
	/// 0.5) × 1.1 = 0.275; equal ratings add 0.
	/// </summary>
	float GetMeterValue_Tag(List<CharacterDetails> playerDetails, List<CharacterDetails> opponentDetails)
	{
		float meterValue = 0f;

		float playerHealth		= 0f;
		float playerRating		= 0f;
		float opponentHealth	= 0f;
		float opponentRating	= 0f;
		
		foreach(CharacterDetails pDetail in playerDetails) 
		{
			playerHealth += pDetail.CurrentHealth;
			playerRating += pDetail.CharRating;
		}
		
		foreach(CharacterDetails oDetail in opponentDetails) 
		{
			opponentHealth += oDetail.CurrentHealth;
			opponentRating += oDetail.CharRating;			
		}

		float healthResult = 0f;
		float ratingResult = 0f;

		healthResult = ((playerHealth / (playerHealth + opponentHealth)) - 0.5f) * METER_HEALTHSCALAR;
		ratingResult = ((playerRating / (playerRating + opponentRating)) - 0.5f) * METER_RATINGSCALAR;

		meterValue = healthResult + ratingResult;

		return meterValue;
	}

	/// <summary>
	/// Rotates the tag needle 70 degrees per unit. Example: 0.275 gives 19.25 degrees.
	/// </summary>
	void SetMeterTag(List<CharacterDetails> playerDetails, List<CharacterDetails> opponentDetails)
	{
		float meterValue = 0.5f;

		meterValue = GetMeterValue_Tag(playerDetails, opponentDetails);
		
		spriteMeterTag.cachedTransform.localRotation = Quaternion.Euler(0f, 0f, meterValue * 70f);
	}
    #endregion

    #region Preview
    /// <summary>
    /// An instant load replaces the model at once. With no swap running, the slide-out sequence
    /// starts. During a swap, DelayedWaitPreview is restarted so only the latest pick is loaded
    /// afterwards.
    /// </summary>
    void LoadPreview(bool instant)
	{
		if(instant)
		{
			MenuManager.OnUnitPlayerPreviewEvent(selectDetails[selectIndex].Info, MenuManager.CameraState.FIGHT, OnUnitPreviewPlayer);
        }
		else if(selectActive == false)
		{
			StartCoroutine("DelayedLoadPreview");
		}
		else 
		{
			StopCoroutine("DelayedWaitPreview");
			StartCoroutine("DelayedWaitPreview");
		}
	}

	/// <summary>
	/// Slides the current model out and waits 0.5 seconds before requesting the new one. It then
	/// waits until OnUnitPreviewPlayer clears selectTransition, and 0.5 seconds more before
	/// allowing the next swap.
	/// </summary>
	IEnumerator DelayedLoadPreview()
	{
		selectActive = selectTransition = true;
		MenuManager.OnStageAnimEvent("PlayerSlideOut");
		yield return new WaitForSeconds(0.5f);

		MenuManager.OnUnitPlayerPreviewEvent(selectDetails[selectIndex].Info, MenuManager.CameraState.FIGHT, OnUnitPreviewPlayer); 

		while(selectTransition) yield return 0;
		
		yield return new WaitForSeconds(0.5f);
		selectActive = false;
		
		yield break;
	}
	
	/// <summary>
	/// Reads selectIndex only after the running swap ends. Rapid taps therefore load only the final
	/// pick, and nothing loads if that model is already shown.
	/// </summary>
	IEnumerator DelayedWaitPreview()
	{
		while(selectActive) yield return 0;
		if(MenuManager.Instance.UnitPlayer.IsUnit(selectDetails[selectIndex].GetCharacterPrefab(true)) == false) LoadPreview(false);
	}
    #endregion

    #region Receivers

    /// <summary>
    /// On the first player load after the opponent is ready, this plays "Entry". Later loads play
    /// "PlayerSlideIn". If the opponent is not loaded yet, nothing plays here and the opponent's
    /// callback plays "Entry".
    /// </summary>
    void OnUnitPreviewPlayer(MenuCharacterBase charBase)
	{
		if (loadedOpponent && !loadedPlayer) 
		{
			MenuManager.OnStageAnimEvent("Entry");
		}
		else if (loadedOpponent && loadedPlayer) 
		{
			MenuManager.OnStageAnimEvent("PlayerSlideIn");
		}

		loadedPlayer = true;
		selectTransition = false;
	}

	/// <summary>
	/// Plays "Entry" only when the player model finished loading first.
	/// </summary>
	void OnUnitPreviewOpponent(MenuCharacterBase charBase)
	{
		if (loadedPlayer && !loadedOpponent) 
		{
			MenuManager.OnStageAnimEvent("Entry");
		}
		
		loadedOpponent = true;
	}

	/// <summary>
	/// Rebuilds stats and the meter after a boost ends, ignoring calls while hidden or before the
	/// first EnableSquadSelect. Single fights re-run EnableOpponents to recompute stats and class
	/// bonuses. Tag fights refresh the slots and the roster, and compute the meter from slot
	/// members whose saved health is above zero.
	/// </summary>
	void OnBoostExpire()
	{
		if (!Active) return;
		if(selectDetails == null) return;

		//refresh meter after30s item expire
		if (selectNode.m_nodeFightList[selectFightIndex].m_fightType == eFightType.FIGHT_SURPRISE)
		{
			versusObj.EnablePlayer(surpriseDetails, (int)surpriseDetails.m_ClassBonus);
			SetMeter_1v1(surpriseDetails, opponentDetails[0]);
		}
		else if (FightBase.GetFightSingle(selectFight)) 
		{
			if (selectIndex < 0 || selectIndex >= selectDetails.Count) return;

			OpponentData opponent = EnableOpponents(selectMode, selectDetails, selectNode, selectFightIndex, selectFight);
			
			versusObj.EnablePlayer(selectDetails[selectIndex], (int)selectDetails[selectIndex].m_ClassBonus);
			
			for(int j=0; j<selectObjects.Count; j++) 
			{
				if (j >= selectDetails.Count || selectDetails[j] == null) continue;
				selectObjects[j].EnableSelect(selectDetails[j], opponent, false, GetEligible(selectDetails[j], selectNode));
			}

			SetMeter_1v1(selectDetails[selectIndex], opponentDetails[0]);
		}
		else 
		{
			for(int i=0; i<versusTagObjs.Count; i++) 
			{
				if (versusTagObjs[i].TeamIndex < 0) continue;

				versusTagObjs[i].EnablePlayer(selectDetails[versusTagObjs[i].TeamIndex]); 
			}
			
			for(int j=0; j<selectObjects.Count; j++) 
			{
				if (j >= selectDetails.Count || selectDetails[j] == null) continue;
				selectObjects[j].EnableSelect(selectDetails[j], null, true, GetEligible(selectDetails[j], selectNode));
			}

			//show injury
			List<CharacterDetails> details = new List<CharacterDetails>();
			for(int i=0; i<versusTagObjs.Count; i++) 
			{
				if (versusTagObjs[i].TeamIndex > -1)
				{
					if (GameManager.Instance.MyPlayerData.CurrentTeam.GetHealthForSlot(versusTagObjs[i].TeamIndex) > 0f)
					{
						details.Add(selectDetails[versusTagObjs[i].TeamIndex]);
					}
				}
			}

			SetMeterTag(details, opponentDetails);
		}
	}
    #endregion

    #region Input
    /// <summary>
    /// Single fights ignore a repeat tap and otherwise select the member. FIGHT_HANDICAP drops the
    /// member straight into slot 0. Other tag fights make the tap a pending pick: slots of the
    /// matching gender are highlighted and the blocker is shown. Tapping the same member again
    /// cancels the pick.
    /// </summary>
    private void OnSquadSelect(int index)
	{
		if(InTransition == true) return;

		if(FightBase.GetFightSingle(selectFight)) 
		{
			//no change
			if(index == selectIndex) return;

			if (selectDetails[index] != null && selectDetails[index].CurrentHealth <= 0f)
			{
				healBtnCTA.enabled = true;
				healBtnCTA.PlayForward();
			}
			else
			{
				healBtnCTA.enabled = false;
				healBtnCTA.cachedTransform.localScale = new Vector3(1f, 1f, 1f);
			}

            SelectSquad(index);

        }
		else if (selectFight == eFightType.FIGHT_HANDICAP)
		{
			selectIndex = index;
			OnSquadSelectTag(0);
		}
		else 
		{
			if (index == selectIndex)
			{
				selectObjects[index].HighlightSelect(false);
				selectIndex = -1;

				for(int i=0; i<versusTagObjs.Count; i++) 
				{
					versusTagObjs[i].HighlightPlayer(false);
				}
				
				objTagBlocker.SetActive(false);
			}
			else 
			{
				// When switching pending picks, the blocker is already active, so only the
				// highlights change.
				if (selectIndex >= 0)
				{
					selectObjects[selectIndex].HighlightSelect(false);

					for(int i=0; i<versusTagObjs.Count; i++) 
					{
						versusTagObjs[i].HighlightPlayer(selectDetails[index].m_IsMale == true && versusTagObjs[i].Gender == eFightGender.MALE || selectDetails[index].m_IsMale == false && versusTagObjs[i].Gender == eFightGender.FEMALE);
					}
				}
				else 
				{
					for(int i=0; i<versusTagObjs.Count; i++) 
					{
						versusTagObjs[i].HighlightPlayer(selectDetails[index].m_IsMale == true && versusTagObjs[i].Gender == eFightGender.MALE || selectDetails[index].m_IsMale == false && versusTagObjs[i].Gender == eFightGender.FEMALE);
					}
					
					objTagBlocker.SetActive(true);
				}
				
				selectIndex = index;

				selectObjects[selectIndex].HighlightSelect(true);
			}
		}
	}

	/// <summary>
	/// With a pending pick, the member goes into the tapped slot and the pick is cleared. Without
	/// one, tapping a filled slot opens the team info popup, with the roster index as its tag.
	/// </summary>
	private void OnSquadSelectTag(int tagIndex)
	{
		if(InTransition == true) return;

		//select from roster
		if(selectIndex > -1) 
		{
			selectObjects[selectIndex].HighlightSelect(false, true);
			for(int i=0; i<versusTagObjs.Count; i++) 
			{
				versusTagObjs[i].HighlightPlayer(false);
			}

			objTagBlocker.SetActive(false);

			SelectSquadTag(tagIndex, selectIndex);
			selectIndex = -1;
		}
		//deselect from team
		else 
		{
			int index = versusTagObjs[tagIndex].TeamIndex;
			CharacterDetails teamDetails = (index >= 0 && index < selectDetails.Count ? selectDetails[index] : null);
			if (teamDetails == null) return;

			PanelPopupTeamInfo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupTeamInfo>("PanelPopupTeamInfo", index.ToString(), OnPopupTeamInfo);
			popup.ShowPopup (selectMode, teamDetails);
		}
	}

	/// <summary>
	/// The local selectDetails here is a single character taken from the mode's team by slot index,
	/// not the panel's list. Left opens healing, right opens the squad screen, and close returns
	/// without ClosePopup.
	/// </summary>
	void OnPopupTeamInfo(string tag, PopupButtonClick buttonclicktype, object typeobj)
	{
		PopUpBase popup = (PopUpBase)typeobj;
		
		int index = -1;
		CharacterDetails selectDetails = null;
		
		if(int.TryParse(tag, out index))
		{
			selectDetails = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(selectMode).GetCharacterForSlot(index);
		}

		switch(buttonclicktype)
		{
		case PopupButtonClick.CloseButtonClick:
			return;

		case PopupButtonClick.LeftButtonClick:
			if (selectDetails != null) UIManager.Instance.ShowItems(index, GameManager.Instance.MyPlayerData.MyTeam.GetTeam(selectMode).GetCharacters(), eItemsState.HEAL_REVIVE);
			break;
			
		case PopupButtonClick.RightButtonClick:
			if (selectDetails != null) UIManager.Instance.ShowSquad(selectDetails);
			break;
		}
		
		popup.ClosePopup();	
	}

	/// <summary>
	/// Finds the roster entry whose squad matches the character ID and rarity. Only 1v1 and title
	/// fights switch to it.
	/// </summary>
	void OnSquadSet(SquadInfo info)
	{
		if(InTransition == true) return;

		int index = selectObjects.FindIndex(delegate (PanelMenuSquadSelectObject obj) {
			return obj.Squad.CharID == info.ID && obj.Squad.Rarity == info.Rarity;
		});

		//no change
		if(index == selectIndex) return;

		//not found
		if(index < 0) return;

		switch(selectFight)
		{
		case eFightType.FIGHT_1v1:
		case eFightType.FIGHT_1v1_TITLE:
			SelectSquad(index);
			break;
		}
	}

	/// <summary>
	/// Boost purchases open the boost list at index 0. Team heal kits open healing with index -1.
	/// Single kits use the current pick, and a tag fight with no pick falls back to index 0.
	/// </summary>
	void OnSquadItemPurchase(ItemInfo item)
	{
		if (InTransition || Active == false) return;
        switch (item.Item)
		{
		case eItemCategory.BOOSTS:
			UIManager.Instance.ShowItems (0, selectDetails, eItemsState.BOOST);
			break;

		case eItemCategory.HEAL_REVIVE_KIT:
			bool healKit = HealthReviveKitCollection.GetHealKitTeam((eHealKitType)item.Subtype1);
			int index = healKit ? -1 : selectIndex;
			if (!healKit && index == -1 && FightBase.GetFightSingle(selectFight) == false) 
			{
				index = 0;
			}

			UIManager.Instance.ShowItems (index, selectDetails, eItemsState.HEAL_REVIVE);
			break;
		}
	}
    #endregion

    #region Input: Buttons
    /// <summary>
    /// The popup title shows episode and node numbers counted from 1 in story mode. Event and PvP
    /// modes use the reward text, and other modes leave the title empty.
    /// </summary>
    void OnButton_Rewards()
	{
		if (InTransition) return;
		string title = string.Empty;

		switch (selectMode)
		{
		case eGameMode.STORY_MODE:
			title = string.Format (ScriptLocalization.Get("k_EPISODE_MATCH_LABEL"), GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentEpisodeIndex + 1, GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentNodeIndex + 1);
			break;
			
		case eGameMode.PVE_EVENT:
		case eGameMode.PVP_EVENT:
		case eGameMode.PVP_RIVAL:
			title = ScriptLocalization.Get("k_PVP_REWARD_TEXT");
			break;
		}
		
		PanelPopupRewards popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupRewards>("PanelPopupRewards", string.Empty, null);
		popup.ShowPopup(title, selectMode, selectDifficulty,  selectNode.m_nodeFightList[selectFightIndex].m_reward.ItemList, selectNode.m_nodeFightList[selectFightIndex].m_beltBonusReward.ItemList);
	}
	
	void OnButton_Heal()
	{
		if (InTransition) return;

		UIManager.Instance.ShowItems(selectIndex, selectDetails, eItemsState.HEAL_REVIVE);
	}
	
	void OnButton_Boosts()
	{
		if (InTransition) return;
		UIManager.Instance.ShowItems(0, selectDetails, eItemsState.BOOST);
	}
	
	void OnButton_Upgrade()
	{
		if (InTransition) return;
        
		UpgradeSquad();
	}
	
	/// <summary>
	/// If a title offer popup opens, the fight waits for the player's choice in OnPopupTitle.
	/// </summary>
	void OnButton_Fight()
	{
		if (InTransition) return;
        
		if (AttemptTitleOffer(false)) return;

		FightSquad();
	}
    #endregion

    #region Title Offer
    /// <summary>
    /// Runs only when title offers are enabled and the fight is a title type. The offer comes from
    /// story progress or the current PvE event, and other modes have none. Returns true only when a
    /// valid offer's popup was shown.
    /// </summary>
    bool AttemptTitleOffer(bool instant)
	{
        //validate
        if (GameManager.Instance.MyWareHouse.My_Title_Match_OfferData.isTitleOfferEnable && FightBase.GetFightTitle(selectFight))
		{
            //check offer
            TitleMatchOfferItem offerItem = null;

			switch (selectMode)
			{
			case eGameMode.STORY_MODE:
				offerItem = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).GetSeasonTitleOffer();
				break;
				
			case eGameMode.PVE_EVENT:
				offerItem = GameManager.Instance.CurrentEvent.PvEModeData.TitleOfferItem;
				break;
			}
			
            //validate offer
            if (offerItem != null && offerItem.Valid) 
			{
                PopupManager.GetInstance.ActivatePopUp<PanelPopupTitleOffer>("PanelPopupTitleOffer", string.Empty, OnPopupTitle).ShowPopup(offerItem, instant);
                return true;
            }
		}

        return false;
    }

	/// <summary>
	/// Close returns without ClosePopup. Left continues into FightSquad. Center opens the currency
	/// store and sets offerActive, so the offer returns on the next EnableSquadSelect. Right saves
	/// PvE event progress.
	/// </summary>
	void OnPopupTitle(string tag, PopupButtonClick button, object obj)
	{
		PopUpBase popup = (PopUpBase)obj;
		
		switch(button)
		{
		case PopupButtonClick.CloseButtonClick:
			RGA.On_TitleItemPurchased("Close", false, new NorneRex.dm());
			return;
			
		case PopupButtonClick.LeftButtonClick:
	        RGA.On_TitleItemPurchased("Continue", false, new NorneRex.dm());

            FightSquad();
            break;
			
		case PopupButtonClick.CenterButtonClick:
            offerActive = true;
            //show items
            PanelMenuStore.OnStoreCategoryNavigationEvent(eItemCategory.CURRENCY, 0, true, false);
			UIManager.OnMenuUITransitionEvent(UIManager.MenuState.STORE);
			RGA.On_TitleItemPurchased("UnSuccessful", false, new NorneRex.dm());

            break;
			
		case PopupButtonClick.RightButtonClick:
			if (selectMode == eGameMode.PVE_EVENT) GameManager.Instance.CurrentEvent.SaveProgress();
			break;
		}
		
		popup.ClosePopup();	
	}
    #endregion
    #region Coop Refresh

    /// <summary>
    /// Runs until stopped by StopCoroutine or StopAllCoroutines. Each round waits on unscaled time,
    /// starting from delayOn and then CoopEventAutoRefreshTime. While the league runs it refreshes
    /// coop data, then after 2 seconds fetches leaderboards. It shows the defeated popup when the
    /// current target no longer matches the user's target and no other popup is open.
    /// </summary>
    IEnumerator DelayedRefreshScores(CooperativeTarget a_userTarget)
    {
		float timer = delayOn;
		while (true)
		{
			Debug.Log(" DelayedRefreshScores ");
			while (timer > 0f)
			{
				timer -= Time.unscaledDeltaTime;
				yield return 0;
			}
			timer = GameManager.Instance.CoopEventAutoRefreshTime;
			if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.IsCoopBased)
			{
				if (GameManager.Instance.CurrentAllianceEvent.league.timeRemaining > 0)
				{
                    GameManager.Instance.CurrentAllianceEvent.coopTargets.RefreshCommonData();
				}
				yield return new WaitForSeconds(2f);
				GameManager.Instance.EventManager.GetLeaderboards(GameManager.Instance.CurrentAllianceEvent, null, null);
				if (!PopupManager.GetInstance.PopupActive && GameManager.Instance.CurrentAllianceEvent.coopTargets != null && GameManager.Instance.CurrentAllianceEvent.coopTargets.CurrentTarget!=null && a_userTarget != null)
				{
				    if(GameManager.Instance.CurrentAllianceEvent.coopTargets.CurrentTarget.ID != a_userTarget.ID)
					ShowUGEDefeatedPopup();
				}
				yield return new WaitForEndOfFrame();
			}
		}
    }

    /// <summary>
    /// Closing this popup sends the player back to the events screen through OnUGEDefeatedPopup.
    /// </summary>
    public void ShowUGEDefeatedPopup()
	{
		Debug.LogError("###COOP CurrentTarget.Status = " + GameManager.Instance.CurrentAllianceEvent.coopTargets.CurrentTarget.Status.ToString());
		PanelPopupOk panelPopupOk = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "UGEDefeated", OnUGEDefeatedPopup);
		panelPopupOk.ShowPopup(ScriptLocalization.Get("k_UGE_DEFEATED_HEADER"), ScriptLocalization.Get("k_UGE_DEFEATED_TEXT"));
	}

	private void OnUGEDefeatedPopup(string tag, PopupButtonClick button, object obj)
	{
		PopUpBase panelPopup = (PopUpBase)obj;
		panelPopup.ClosePopup();
		PanelMenuEvents.OnEventsBackEvent();
	}
    #endregion
    #region Alliance Lock
	/// <summary>
	/// Releases the fight lock named from the league ID plus a fixed suffix, then returns to the
	/// alliance events screen.
	/// </summary>
	private void ReleaseLockAndMovetoNodeSelect()
    {
        BriviTec.BriviTecMultiplayer.Instance.ReleaseLock(GameManager.Instance.CurrentAllianceEvent.league.id + "<<Fight>>_");
        PanelMenuAllianceEvents.OnAllianceEventsBackEvent();
    }

    /// <summary>
    /// Cancels a pending lock release scheduled by EnableSquadSelect.
    /// </summary>
    void OnCancelReleaseLockInvoke()
    {
        CancelInvoke("ReleaseLockAndMovetoNodeSelect");
    }
    #endregion
}
