/*
 * Builds and animates the end-of-fight results screen, showing either a victory panel with the
 * reward list and an optional belt bonus or a defeat panel with a mode-specific message.
 * PrepareEnablePanel picks the outcome from the winner's player number, then LoadVictory or
 * LoadDefeat fills the widgets while the continue buttons stay hidden. CompleteEnablePanel then
 * starts the reveal coroutines and shows the button once they finish. The eight reward slots are
 * created once in InitializePanel and reused on every showing. LoadBelt must run before the reward
 * lookup because beltCurrent decides whether belt bonus rewards are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PanelGameResults : PanelBase
{
	#region Required Variables

	// Constants
	private const int INIT_REWARDS		= 8;

	#endregion

	#region Declaration

	public TweenPosition		objTween;							// Tween
	public TweenPosition		objNPC;								// Tween NPC

	[Header("Victory")]

	public GameObject			objVictory;							// Victory Object
	public UITexture			textureBackground;					// Background Texture
	public UILabel				labelRewards;						// Rewards Label

	public GameObject			objBelt;							// Belt Object
	public UISprite				spriteBelt;							// Belt Sprite
	public UILabel				labelBelt;							// Belt Label

	public GameObject			objBeltProgress;					// Belt Progress Object
	public UISprite				spriteBeltProgress;					// Belt Progress Sprite
	public UISprite				spriteBeltProgressBkg;				// Belt Progress Background Sprite
	public ParticleSpawnner		vfxBeltProgress;					// Belt Progress Particle

	public UIGrid				gridRewards;						// Rewards Grid
	public GameObject			objButtonVictory;					// Victory Button Object
	public Color 				colorRaw;							// Raw Victory Color
	public Color 				colorSmackdown;						// Smackdown Victory Color
	public Color 				colorMayhem;						// Mayhem Victory Color
	public Color 				colorDORTEDEX;							// DORTEDEX Victory Color
	public Color 				colorDefault;						// Default Victory Color

	[Header("Defeat")]

	public GameObject			objDefeat;							// Defeat Object
	public UILabel				labelDefeat;						// Defeat Label
	public GameObject			objButtonDefeat;					// Defeat Object

	#endregion

	#region Variables

	/// <summary>
	/// Number of slots filled by the last LoadRewards call; DelayedDisplayRewards animates only
	/// this many.
	/// </summary>
	private int					rewardCount;						// Rewards Count
	private List<PanelMenuItemObject>	rewardObjects;				// Rewards Objects
	/// <summary>
	/// True when player 1 won; set in PrepareEnablePanel and read again in CompleteEnablePanel.
	/// </summary>
	private bool				stateVictory;						// Victory State
	private bool 				stateAnim;							// Animation State
	/// <summary>
	/// True when an active belt was found and the current fight is a title fight; it turns on the
	/// belt progress animation before the rewards.
	/// </summary>
	private bool 				beltProgress;						// Belt Progress State
	/// <summary>
	/// Belt bonus chosen by LoadBelt, or null when none applies; it gates the belt bonus rewards
	/// and the countdown coroutine.
	/// </summary>
	private BeltBonus			beltCurrent;						// Current Belt Bonus

	#endregion

	public override void InitializePanel()
	{
		InitRewards ();
	}

	public override void DestroyPanel()
	{
		if (rewardObjects != null) { rewardObjects.Clear (); }
		rewardObjects = null;
		beltCurrent = null;
	}

	public override void PrepareEnablePanel(bool instant)
	{
		if (AudioManager.Instance != null) 
		{
			AudioManager.Instance.PlayAudio (eAudioSource.UI_STATE, "Panel_Open");
		}
		// Victory means player number 1 is the winner; any other winner shows the defeat panel.
		stateVictory = LevelManager.Instance.Winner.playerNum == 1;
		if (stateVictory) {
			// Each continue button stays hidden until its reveal has finished, in
			// DelayedDisplayRewards for victory or CompleteEnablePanel for defeat.
			objButtonVictory.SetActive (false);
			LoadVictory ();
		} 
		else 
		{
			objButtonDefeat.SetActive (false);
			LoadDefeat ();
		}
		objTween.ResetToBeginning ();
		objTween.PlayForward ();
		objNPC.ResetToBeginning ();
		// The NPC tween is always rewound but only plays forward on victory, so it stays at its
		// start on defeat.
		if (stateVictory) { objNPC.PlayForward (); }
	}
	
	public override void CompleteEnablePanel()
	{
		if (stateVictory) {
			DisplayRewards ();
			if (beltCurrent != null) 
			{
				// The countdown runs only when LoadBelt found a belt; it ends and hides the belt
				// once the belt stops being active.
				StartCoroutine ("DelayedUpdateBelt", beltCurrent);
			}
		} 
		else 
		{
			objButtonDefeat.SetActive (true);
			stateAnim = false;
		}
		RGAdSupportManager.ShowInterstitialAd("FightEnd");
	}

	// Victory: Load
	private void LoadVictory()
	{
		EpisodeNode episode = GameManager.Instance.CurrentEpisodeNode;
		eGameMode gameMode = GameManager.Instance.CurrentMode;
		List<RewardItem> beltRewards = null;

		switch (GameManager.Instance.CurrentEpisode.m_arenaType) 
		{
		case eArenaType.RAW:
			textureBackground.color = colorRaw;
			break;
		case eArenaType.SMACKDOWN:
			textureBackground.color = colorSmackdown;
			break;
		case eArenaType.MAYHEM:
			textureBackground.color = colorMayhem;
			break;
		case eArenaType.DORTEDEX_NETWORK:
			textureBackground.color = colorDORTEDEX;
			break;
		default:
			textureBackground.color = colorDefault;
			break;
		}

		// LoadBelt must come first: it sets beltCurrent, which the switch below checks before
		// reading the fight's belt bonus rewards.
		LoadBelt (gameMode);

		switch (gameMode) 
		{
		case eGameMode.PVP_EVENT:
		case eGameMode.PVP_RIVAL:
			eGameMode mode = gameMode;
			// PvP modes always read rewards from the first fight in the node, whereas other modes
			// use the current fight index.
			List<RewardItem> rewards = Utility.GenerateValidRewardList (episode.m_nodeFightList [0].m_reward.ItemList);
			List<RewardItem> vipRewards = null;
			List<RewardItem> mapRewards = beltCurrent != null ? Utility.GenerateValidRewardList(episode.m_nodeFightList[0].m_beltBonusReward.ItemList) : null;
			LoadRewards(mode, rewards, mapRewards, vipRewards);
			break;
		default:
			// Without an episode or fights, only the base entry from LoadRewards (shards or
			// sponsored points) is shown.
			if (episode != null && episode.m_nodeFightList.Count > 0) 
			{
				eGameMode mode2 = gameMode;
				List<RewardItem> rewards2 = Utility.GenerateValidRewardList (episode.m_nodeFightList [GameManager.Instance.CurrentFightIndex].m_reward.ItemList);
				List<RewardItem> mapRewards2 = beltCurrent != null ? Utility.GenerateValidRewardList(episode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_beltBonusReward.ItemList) : null;
				LoadRewards(mode2, rewards2, mapRewards2, beltRewards);
			} 
			else 
			{
				LoadRewards(gameMode, null, null, beltRewards);
			}
			break;
		}
		objVictory.SetActive (true);
		objDefeat.SetActive (false);
	}

	// Defeat: Load
	private void LoadDefeat()
	{
		EpisodeNode episode = GameManager.Instance.CurrentEpisodeNode;
		switch (GameManager.Instance.CurrentMode) 
		{
		case eGameMode.STORY_MODE:
			// Title fights get their own defeat text; every other story fight uses the generic
			// story message.
			switch (episode.m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_fightType) 
			{
			case eFightType.FIGHT_1v1_TITLE:
			case eFightType.FIGHT_TAG_TITLE:
				labelDefeat.text = I2.Loc.ScriptLocalization.Get("k_RESULT_DEFEAT_TITLE");
				break;
			default:
				labelDefeat.text = I2.Loc.ScriptLocalization.Get("k_RESULT_DEFEAT_STORY");
				break;
			}
			break;
		case eGameMode.PVP_EVENT:
			switch (PanelMenuVersus.Mode) 
			{
			case eVersusMode.SINGLE:
				labelDefeat.text = I2.Loc.ScriptLocalization.Get("k_RESULT_DEFEAT_1V1");
				break;
			case eVersusMode.TAG:
				labelDefeat.text = I2.Loc.ScriptLocalization.Get("k_RESULT_DEFEAT_TAG");
				break;
			}
			break;
		case eGameMode.PVP_RIVAL:
			PvPOpponentUserData pvpRivalCurrent = GameManager.Instance.ProgressionData.PvPRivalData.OpponentData;
			string pvpRivalName = (pvpRivalCurrent != null && pvpRivalCurrent.User != null) ? AsyncGameManager.GetInstance.GetUserName(pvpRivalCurrent.User) : string.Empty;
			// Guest rivals show the localized placeholder name instead of their user name.
			if (pvpRivalCurrent != null && pvpRivalCurrent.User != null && pvpRivalCurrent.User.bIsGuest)
			{
				pvpRivalName = I2.Loc.ScriptLocalization.Get("k_NO_FB_NAME");
			}
			labelDefeat.text = string.Format(I2.Loc.ScriptLocalization.Get("k_RESULT_DEFEAT_RIVAL"), pvpRivalName);
			break;
		case eGameMode.PVE_EVENT:
			labelDefeat.text = I2.Loc.ScriptLocalization.Get("k_RESULT_DEFEAT_EVENT");
			break;
		// Other modes leave labelDefeat with whatever text it already had.
		default:
			break;
		}
		objVictory.SetActive (false);
		objDefeat.SetActive (true);
	}

	private void InitRewards()
	{
		int i;
		int count = INIT_REWARDS;
		// Each slot is a child of the reward grid, so the grid lays them out when LoadRewards
		// repositions it.
		GameObject prefab = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject", typeof(GameObject)) as GameObject;
		PanelMenuItemObject obj = null;
		rewardObjects = new List<PanelMenuItemObject>();
		for (i=0; i<count; i++) {
			obj = NGUITools.AddChild(gridRewards.gameObject, prefab).GetComponent<PanelMenuItemObject>();
			obj.name = "Reward_" + i;
			obj.InitItem(true);
			rewardObjects.Add(obj);
		}
	}

	// Reward: Load 
	private void LoadRewards(eGameMode mode, List<RewardItem> rewards, List<RewardItem> beltRewards, List<RewardItem> vipRewards)
	{
		int i;
		int n = 0;
		List<ItemInfo> list = new List<ItemInfo>();
		ItemInfo info = null;
		ItemInfo itemNew = null;

		// The first entry is sponsored event points for tag matches in a sponsored PvP event,
		// otherwise gacha shards whose type comes from the mode and whose quantity comes from the
		// mode and difficulty.
		if (mode == eGameMode.PVP_EVENT && PanelMenuVersus.Mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsSponsored)
		{
			info = new ItemInfo (eItemCategory.SPONSORED_EV_POINTS, -1, 0, PanelMenuVersus.ModePoints, 0);
			list.Add (info);
		} 
		else 
		{
			info = new ItemInfo (eItemCategory.GACHA_SHARDS, (int)Gacha.GetGachaType(mode), 0, 0, 0);
			info.Quantity = Gacha.GetFightRewardShards(mode, (eDifficulty)GameManager.Instance.GetDifficulty());
			list.Add (info);
		}

		if (rewards != null) 
		{
			for (i=0; i<rewards.Count; i++) {
				itemNew = new ItemInfo (rewards [i]);
				// A reward matching an entry already listed is merged: currency and XP add to
				// Value, other items add to Quantity, so duplicates share one slot.
				info = list.Find (x => x.Equals (itemNew));
				if (info != null) {
					if (itemNew.Item == eItemCategory.CURRENCY || itemNew.Item == eItemCategory.XP) {
						info.Value += itemNew.Value;
					} else {
						info.Quantity += itemNew.Quantity;
					}
				} else {
					list.Add (itemNew);
				}
				// n counts every reward read, merged or not; it is the boundary for the title
				// frame below.
				n++;
			}
		}

		// Sorting happens before the belt rewards are appended, so belt rewards always stay after
		// the sorted regular items.
		list = list.OrderBy (x => ItemBase.GetItemOrder (x.Item)).ToList ();

		if (beltRewards != null) 
		{
			for (i=0; i<beltRewards.Count; i++) 
			{
				list.Add (new ItemInfo (beltRewards [i]));
			}
		}

		// rewardCount advances only for non-null entries, so the filled slots stay contiguous from
		// index 0.
		rewardCount = 0;
		for (i=0; i<list.Count; i++) 
		{
			if (list [i] == null) { continue; }
			if (i >= rewardObjects.Count) { break; }
			rewardObjects [rewardCount].EnableItem (list [i]);
			// Slots start invisible and unclickable; DelayedLoadItem fades them in and
			// DelayedDisplayRewards enables the colliders afterwards.
			rewardObjects [rewardCount].GetComponent<UIWidget> ().alpha = 0;
			rewardObjects [rewardCount].GetComponent<Collider> ().enabled = false;
			// Entries past index n get the title frame; for example, with the base item plus three
			// unmerged rewards, n is 3 and an appended belt reward at index 4 is framed.
			if (i > n) { rewardObjects [rewardCount].Frame = PanelMenuItemObject.eItemFrame.TITLE; }
			rewardCount++;
		}
		for (i=rewardCount; i<rewardObjects.Count; i++) {
			rewardObjects [i].DisableItem ();
		}

		// The grid is enabled and repositioned so that the slots disabled above do not leave gaps.
		gridRewards.enabled = true;
	    gridRewards.Reposition();
	}

	public GameObject GetRewardObject(int i)
	{
		// The index is clamped into the slot range, so with eight slots a request for 10 returns
		// slot 7; a slot that is not active in the hierarchy gives null.
		int rewardNum = Mathf.Clamp (i, 0, rewardObjects.Count - 1);
		if (rewardObjects [rewardNum].gameObject.activeInHierarchy) 
		{
			return rewardObjects [rewardNum].gameObject;
		}
		return null;
	}

	// Rewards: Display 
	private void DisplayRewards()
	{
		StartCoroutine("DelayedDisplayRewards");
	}

	/// <summary>
	/// Plays the belt progress animation first when beltProgress is set, then reveals the filled
	/// slots one after another and finally enables clicks and the continue button.
	/// </summary>
	private IEnumerator DelayedDisplayRewards()
	{
		if (beltProgress) 
		{
			objBeltProgress.SetActive (true);
			// The backdrop is sized 20 units larger than the relative screen size in each
			// direction so that it covers the whole view.
			spriteBeltProgressBkg.width = (int)UIManager.RelativeSize.x + 20;
			spriteBeltProgressBkg.height = (int)UIManager.RelativeSize.y + 20;
			TweenAlpha.Begin (objBeltProgress, 0.5f, 1.0f, 0.0f).method = UITweener.Method.EaseInOut;
			yield return new WaitForSeconds(1.25f);
			TweenAlpha.Begin (spriteBeltProgressBkg.cachedGameObject, 0.25f, 0.0f, 0.0f);
			// The belt icon shrinks to a quarter of its size while moving to the world position of
			// the belt slot, so it appears to fly into it.
			TweenScale.Begin (spriteBeltProgress.cachedTransform.parent.gameObject, 0.25f, Vector3.one * 0.25f).method = UITweener.Method.Linear;
			TweenPosition.Begin (spriteBeltProgress.cachedTransform.parent.gameObject, 0.25f, spriteBelt.cachedTransform.parent.position, true).method = UITweener.Method.EaseIn;
			yield return new WaitForSeconds(0.25f);
			vfxBeltProgress.PlayParticle ();
			// objBelt was left transparent by EnableBelt for title fights, and it becomes visible
			// here as the icon arrives.
			TweenAlpha.Begin (objBelt, 0.0f, 1.0f, 0.0f);
			objBeltProgress.SetActive (false);
			AudioManager.Instance.PlayAudio (eAudioSource.UI, "Upgrade_Level");
			// Belt sequence totals 1.25 + 0.25 + 0.75 = 2.25 seconds before the first reward
			// appears.
			yield return new WaitForSeconds (0.75f);
		} 
		for (int i=0; i<rewardCount; i++) 
		{
			StartCoroutine("DelayedLoadItem", rewardObjects [i].gameObject);
			// Slots start 0.075 seconds apart, so eight slots take 0.6 seconds to begin, plus a
			// 0.125 second pause before the colliders are enabled.
			yield return new WaitForSeconds (0.075f);
		}
		yield return new WaitForSeconds (0.125f);
		for (int i=0; i<rewardCount; i++) 
		{
			rewardObjects [i].GetComponent<Collider> ().enabled = true;
		}
		stateAnim = false;
		objButtonVictory.SetActive (true);
	}

	private IEnumerator DelayedLoadItem(GameObject obj)
	{
		// Pops the item from 0.2 scale up to 1.2 and back to 1 while its alpha fades from 0 to 1
		// over 0.25 seconds.
		obj.transform.localScale = Vector3.one * 0.2f;
		TweenScale.Begin (obj, 0.125f, Vector3.one * 1.2f);
		TweenAlpha.Begin (obj, 0.25f, 1.0f, 0.0f);
		yield return new WaitForSeconds (0.125f);
		TweenScale.Begin (obj, 0.125f, Vector3.one);
	}

	// Belt: Load
	private void LoadBelt(eGameMode mode)
	{
		GameManager gm = GameManager.Instance;
		// The first active belt that fits the mode wins: the WC belt for story mode or the ICC
		// belt for PvE events; with no match the belt UI is hidden at once.
		if (gm.MyPlayerData.ActiveBeltBonus != null && gm.MyPlayerData.ActiveBeltBonus.BonusList != null && gm.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0) 
		{
			foreach (BeltBonus belt in gm.MyPlayerData.ActiveBeltBonus.BonusList) 
			{
				// valid belt
				if (!belt.IsActive ()) { continue; }
				// belt type
				if (belt.BeltType == eBeltTypes.WC_Belt && mode == eGameMode.STORY_MODE) 
				{
					EnableBelt (belt);
					return;
				} 
				// belt type
				if (belt.BeltType == eBeltTypes.ICC_Belt && mode == eGameMode.PVE_EVENT) 
				{
					EnableBelt (belt);
					return;
				}
			}
		}
		DisableBelt (true);
	}

	private void EnableBelt(BeltBonus belt)
	{
		beltCurrent = belt;
		// Title fights set beltProgress, which leaves the belt transparent until
		// DelayedDisplayRewards reveals it.
		beltProgress = FightBase.GetFightTitle (GameManager.Instance.CurrentEpisodeNode.m_nodeFightList [GameManager.Instance.CurrentFightIndex].m_fightType);
		TweenAlpha.Begin (objBelt, 0.0f, beltProgress ? 0.0f : 1.0f, 0.0f);
		objBelt.SetActive (true);
		// With a belt shown, the label and grid sit at y 264 and 24, instead of the 224 and 56
		// that DisableBelt uses.
		TweenPosition.Begin (labelRewards.cachedGameObject, 0.0f, new Vector3(0.0f, 264.0f)).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin (gridRewards.gameObject, 0.0f, new Vector3(0.0f, 024.0f)).method = UITweener.Method.EaseInOut;
	}

	private void DisableBelt(bool instant)
	{
		beltCurrent = null;
		objBelt.SetActive (false);
		// instant snaps the layout into place; otherwise it eases over 0.5 seconds, which is what
		// happens when a belt runs out while the panel is open.
		TweenPosition.Begin (labelRewards.cachedGameObject, instant ? 0.0f : 0.5f, new Vector3(0.0f, 224.0f)).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin (gridRewards.gameObject, instant ? 0.0f : 0.5f, new Vector3(0.0f, 056.0f)).method = UITweener.Method.EaseInOut;
	}

	private IEnumerator DelayedUpdateBelt(BeltBonus beltBonus)
	{
		while (beltBonus != null && beltBonus.IsActive()) 
		{
			// Updates the label every frame as minutes and seconds, so 125 seconds left shows as
			// 02:05.
			TimeSpan t = TimeSpan.FromSeconds((long)beltBonus.BeltTimer.TimeLeftInSeconds);
			labelBelt.text = t.Minutes.ToString("#00") + ":" + t.Seconds.ToString("#00");
			yield return 0;
		}
		DisableBelt (false);
	}

	private void OnButton_Continue()
	{
		// Continue is ignored during a panel transition or while a tutorial is active.
		if (InTransition) { return; }
		if (TutorialManager.Active) { return; }
		GameManager.Instance.AttemptChangeState(eGameState.MENU);
	}

	void OnDestroy() {
		if (textureBackground != null) {
			// Unloads the background texture asset when the panel is destroyed.
			Resources.UnloadAsset(textureBackground.mainTexture);
			textureBackground = null;
		}
	}
}
