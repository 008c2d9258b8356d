/*
 * Shows the level-up popup and animates it. ShowLevelUp opens it when the XP data reports a
 * level-up. ShowPopup then builds up to three reward items and starts DelayedLevelUp. That
 * coroutine first runs DelayedTallyExperience, which fills the XP bar from the previous values
 * through each level gained. It then runs DelayedRewards, which swaps the XP panel for the reward
 * grid. stateAnim stays true for the whole chain, and the escape, close and center handlers return
 * early while it is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupLevelUp : PopUpBase {
	/// <summary>
	/// Base tally time in seconds. Each extra level gained adds 80% of it to the total (see
	/// DelayedTallyExperience).
	/// </summary>
	private const float TIME_TALLY = 0.75f;
	private const int COUNT_REWARDS = 3;
	
	public UILabel labelLevelTitle;
	public UILabel labelLevel;
	public ParticleSpawnner vfxLevelUp;

	public GameObject objExperience;
	public UIProgressBar barExperience;
	public UILabel labelExperience;

	public GameObject objRewards;
	public UIGrid gridRewards;
	public ParticleSpawnner vfxRewards;

	public UILabel labelClose;

	/// <summary>
	/// Set in ShowPopup and cleared at the end of DelayedLevelUp.
	/// </summary>
	private bool stateAnim = false;
	private List<PanelMenuItemObject> itemObjects;
	
	/// <summary>
	/// Returns true only when a level-up was pending and the popup was opened, so a caller can move
	/// on to other popups on false. ShowPopup reads PreviousXpLevel, PreviousXP and LevelUpRewards
	/// before CacheXpLevelUp runs; keep that order.
	/// </summary>
	public static bool ShowLevelUp(PopupManager.PopupManagerButtonDelegate callback) {
		if(GameManager.Instance.MyPlayerData.MyXpLevels.GetXpLevelUp() == true) {
			PanelPopupLevelUp popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupLevelUp>("PanelPopupLevelUp", "LevelUp", callback);
			popup.ShowPopup(GameManager.Instance.MyPlayerData.MyXpLevels.PreviousXpLevel, GameManager.Instance.MyPlayerData.MyXpLevels.PreviousXP, GameManager.Instance.MyPlayerData.MyXpLevels.LevelUpRewards);
			GameManager.Instance.MyPlayerData.MyXpLevels.CacheXpLevelUp();
			return true;
		}
		return false;
	}

	public void ShowPopup(int levelPrev, long xpPrev, List<RewardItem> rewards) {
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
		
		InitRewards(rewards);
		vfxLevelUp.InitParticle();
		vfxRewards.InitParticle();

		labelClose.enabled = false;
		stateAnim = true;

		if(gameObject.activeInHierarchy) {
			StartCoroutine(DelayedLevelUp(GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel, levelPrev, GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXp, xpPrev));
		}
	}

	private void InitRewards(List<RewardItem> rewards) {
		if(rewards == null || rewards.Count <= 0) {
			return;
		}

		int count = 0;
		// The first three rewards are taken and only then sorted. With five rewards, the fourth
		// and fifth are dropped no matter how they would sort.
		int rewardCount = Mathf.Min(rewards.Count, COUNT_REWARDS);
		GameObject objReward = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		PanelMenuItemObject reward = null;

		List<ItemInfo> itemInfos = new List<ItemInfo>();
		itemObjects = new List<PanelMenuItemObject>();

		for(count = 0;count < rewardCount;count++) {
			itemInfos.Add(new ItemInfo(rewards[count]));
		}
		itemInfos.Sort((ItemInfo x,ItemInfo y) => { return x.Compare(y); } );

		for(count = 0;count < rewardCount;count++) {
			reward = NGUITools.AddChild(gridRewards.gameObject,objReward).GetComponent<PanelMenuItemObject>();
			reward.name = "Reward_"+count;
			reward.InitItem(false);
			reward.EnableItem(itemInfos[count]);
			// Colliders start off and are turned back on by DelayedRewards once the grid is shown.
			reward.GetComponent<Collider>().enabled = false;

			itemObjects.Add(reward);
		}
		gridRewards.enabled = true;

		gridRewards.Reposition();
	}
	
	private IEnumerator DelayedLevelUp(int level, int levelPrev, long xp, long xpPrev) {
		yield return StartCoroutine(DelayedTallyExperience(level, levelPrev, xp, xpPrev));
		yield return StartCoroutine(DelayedRewards(level));

		labelClose.enabled = true;
		restrictBackbutton = false;
		stateAnim = false;
	}

	private IEnumerator DelayedTallyExperience(int level, int levelPrev, long xp, long xpPrev) {
		// Total XP to animate across all levels: the span from the previous level to the current
		// one, minus what was already earned, plus progress into the new level. If GetXpRequired
		// gives 100, xpPrev is 40 and xp is 20, total is 80.
		float total = GameManager.Instance.MyPlayerData.MyXpLevels.GetXpRequired(levelPrev,level) - xpPrev + xp;

		float width = 0f;
		// For one level gained this is 0.75 + 1 × 0.75 × 0.8 = 1.35 s. Each segment below gets a
		// share of it in proportion to its XP.
		float timeTotal = TIME_TALLY + ((level - levelPrev) * TIME_TALLY * 0.8f);
		float time = 0f;
		int levelDisplay = levelPrev;
		int levelTarget = GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
		float xpDisplay = xpPrev;
		float xpLimit = GameManager.Instance.MyPlayerData.MyXpLevels.GetXpLimit(levelDisplay);
		float stepVal = 0f;
		int levelMax = GameManager.Instance.MyPlayerData.MyXpLevels.GetXpLevelMax();

		labelLevel.text = levelPrev.ToString();
		// Places title and number symmetrically at ±width/2 with a 10-unit gap. This is redone
		// after each text change because printedSize depends on the text.
		width = labelLevelTitle.printedSize.x + labelLevel.printedSize.x + 10f;
		labelLevelTitle.cachedTransform.localPosition = new Vector3(-width/2f,0);
		labelLevel.cachedTransform.localPosition = new Vector3(width/2f,0);

		labelExperience.text = string.Format("{0} / {1}", Mathf.FloorToInt(xpDisplay), Mathf.FloorToInt(xpLimit));
		barExperience.Set(xpDisplay/xpLimit,false);
		
		yield return new WaitForSeconds(0.5f);

		while(levelDisplay < level) {
			// Continuing the example with a limit of 100, the first segment fills 60 XP in 1.35 ×
			// 60/80 ≈ 1.01 s. A zero-width segment gives 0/0 = NaN, which fails stepVal > 0f, so
			// the inner loop is skipped.
			time = timeTotal * ((xpLimit - xpDisplay) / total);
			stepVal = (xpLimit - xpDisplay) / time;
			while(xpDisplay < xpLimit && stepVal > 0f) {
				// Unscaled delta time keeps the fill speed independent of Time.timeScale. Min
				// clamps the last frame to the limit.
				xpDisplay = Mathf.Min(xpDisplay + (stepVal * Time.unscaledDeltaTime), xpLimit);
				labelExperience.text = string.Format("{0} / {1}", Mathf.FloorToInt(xpDisplay), Mathf.FloorToInt(xpLimit));
				barExperience.Set(xpDisplay/xpLimit,true);
				yield return 0;
			}

			levelDisplay ++;
			xpLimit = GameManager.Instance.MyPlayerData.MyXpLevels.GetXpLimit(levelDisplay);
			// Each new level restarts the bar at 0. The max level instead shows a full bar and the
			// localized max text.
			barExperience.Set((levelDisplay < levelMax ? 0f:1f),false);
			xpDisplay = 0f;
			labelExperience.text = (levelDisplay < levelMax ? string.Format("{0} / {1}", Mathf.FloorToInt(xpDisplay), Mathf.FloorToInt(xpLimit)):I2.Loc.ScriptLocalization.Get("k_MAX"));
			labelLevel.text = levelDisplay.ToString();
			vfxLevelUp.PlayParticle();
			AudioManager.Instance.PlayAudio(eAudioSource.UI, "Upgrade_Level");
			
			width = labelLevelTitle.printedSize.x + labelLevel.printedSize.x + 10f;
			labelLevelTitle.cachedTransform.localPosition = new Vector3(-width/2f,0);
			labelLevel.cachedTransform.localPosition = new Vector3(width/2f,0);

			if(levelDisplay < level) {
				yield return new WaitForSeconds(0.25f);
			}
		}

		// Final partial segment into the current level. It is skipped at max level.
		time = timeTotal * ((xp - xpDisplay) / total);
		stepVal = (xp - xpDisplay) / time;
		if(stepVal > 0f && levelDisplay < levelMax) {
			while(xpDisplay < xp) {
				xpDisplay = Mathf.Min(xpDisplay + (stepVal * Time.unscaledDeltaTime), xp);
				labelExperience.text = string.Format("{0} / {1}", Mathf.FloorToInt(xpDisplay), Mathf.FloorToInt(xpLimit));
				barExperience.Set(xpDisplay/xpLimit,true);
				yield return 0;
			}
		}
		// The final text comes from the XP data rather than the floored animated value, so
		// rounding in the tally never shows.
		labelExperience.text = (levelDisplay < levelMax ? string.Format("{0} / {1}", GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXp, GameManager.Instance.MyPlayerData.MyXpLevels.GetNextXpLevel()):"MAX");
		labelLevel.text = levelTarget.ToString();
		barExperience.Set((float)xp/(float)xpLimit,true);

		width = labelLevelTitle.printedSize.x + labelLevel.printedSize.x + 10f;
		labelLevelTitle.cachedTransform.localPosition = new Vector3(-width/2f,0);
		labelLevel.cachedTransform.localPosition = new Vector3(width/2f,0);

		yield return 0;
	}

	private IEnumerator DelayedRewards(int level) {
		// With no rewards built, the chain goes straight to enabling the close label.
		if(itemObjects == null || itemObjects.Count <= 0) {
			yield break;
		}
		
		yield return new WaitForSeconds(1f);
		objExperience.SetActive(false);
		objRewards.SetActive(true);
		
		for(int count = 0;count < itemObjects.Count;count++) {
			vfxRewards.PlayParticle(itemObjects[count].transform.position);
			itemObjects[count].GetComponent<Collider>().enabled = true;
			yield return 0;
		}
		AudioManager.Instance.PlayAudio(eAudioSource.UI, "Upgrade_Level");
		yield return new WaitForSeconds(0.5f);

		for(int count = 0;count < itemObjects.Count;count++) {
			itemObjects[count].GetComponent<Collider>().enabled = true;
		}
	}

	public override void EscapeKeyHandler() {
		if(stateAnim == true) {
			return;
		}
		base.EscapeKeyHandler();
	}

	protected override void OnButton_Close() {
		if(stateAnim == true) {
			return;
		}
		base.OnButton_Close();
	}

	protected override void OnButton_Center() {
		if(stateAnim == true) {
			return;
		}
		base.OnButton_Center();
	}
}
