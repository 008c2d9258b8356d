/*
 * Shows a reward popup in one of three layouts, each reached through its own ShowPopup overload: a
 * single list in the episode section, a fight list plus a belt list, or two captioned lists in the
 * fight section. Every overload plays the popup sound, sets the title, passes its lists through
 * Utility.GenerateValidRewardList, hands them to the matching LoadRewards and hides the NPC sprite
 * on low-width displays. Each loader instantiates the PanelMenuItemObject prefab once per reward
 * under a grid and repositions that grid. It then shows one of objEpisode and objFight and hides
 * the other. The two-list loaders fall back to a single-grid loader when their second list is
 * empty.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

using I2.Loc;

public class PanelPopupRewards : PopUpBase
{
	// Rewards
	public UILabel		labelTitle;
	
	/// <summary>
	/// objEpisode and objFight are alternative sections: the last step of each loader shows one and
	/// hides the other.
	/// </summary>
	public GameObject	objEpisode;
	public UIGrid		gridEpisodeRewards;
	public UIPanel		panelEpisodes;
	
	public GameObject	objFight;
	public UILabel		labelFightRewards;
	public UIGrid		gridFightRewards;
	/// <summary>
	/// The belt label and grid also hold the second list of the captioned overload.
	/// </summary>
	public UILabel		labelBeltRewards;
	public UIGrid		gridBeltRewards;


	// NPC
	public UISprite	spriteNPC;
	

	public void ShowPopup(string title, List<RewardItem> rewards)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);

		// Set title
		labelTitle.text = title;

		// Generate reward list
		List<RewardItem> list = Utility.GenerateValidRewardList(rewards);

		// Load rewards
		LoadRewards(list);

		// Hide big NPC if small display
		spriteNPC.enabled = !UIManager.LowWidth;
	}
	/// <summary>
	/// Single-list loader, used by the first overload and as the fallback of the captioned one. A
	/// null list yields no items, but the episode section is still shown.
	/// </summary>
	private void LoadRewards(List<RewardItem> rewards)
	{
		int i;
		int resultsMax			= 0;
		int rewardCount			= (rewards == null)? 0 : rewards.Count;

		GameObject rewardObj	= null;
		GameObject origRewardObj= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		PanelMenuItemObject rewardItem = null;		

		// Generate rewards list
		List<ItemInfo> rewardsTmp = new List<ItemInfo>();
		for(i = 0; i < rewardCount; i++)
			rewardsTmp.Add(new ItemInfo(rewards[i]));

		// Order rewards by type
		rewardsTmp = rewardsTmp.OrderBy(x => ItemBase.GetItemOrder(x.Item)).ToList();

		for(i = 0; i < rewardCount; i++)
		{
			// Create reward
			rewardObj	= NGUITools.AddChild(gridEpisodeRewards.gameObject, origRewardObj);
			// The index is zero-padded, e.g. 7 becomes "007_Reward", so object names sort in
			// display order.
			rewardObj.name = i.ToString("000") + "_Reward";
			rewardItem	= rewardObj.GetComponent<PanelMenuItemObject>();

			rewardItem.InitItem(false);
			rewardItem.EnableItem(rewardsTmp[i]);

			resultsMax++;
		}
		gridEpisodeRewards.enabled = true;
		gridEpisodeRewards.Reposition();

		// Layout depends on how many rows the items fill. With maxPerLine 5, 4 items take the
		// first branch, 8 take the second, and 11 take the last, where the scroll view is reset to
		// its start.
		if(resultsMax <= gridEpisodeRewards.maxPerLine)
		{
			// One line
			gridEpisodeRewards.transform.localPosition			= Vector3.zero;
			// The scroll view is snapped to zero drag so a single row is not left scrolled.
			panelEpisodes.GetComponent<UIScrollView>().SetDragAmount(0f,0f, true);
		}
		else if(resultsMax <= gridEpisodeRewards.maxPerLine * 2)
		{
			// Two lines
			gridEpisodeRewards.transform.localPosition			= gridEpisodeRewards.transform.localPosition.x * (new Vector3(0f, 1f, 1f));
		}
		else
		{
			// Multiples lines, 3 lines+
			panelEpisodes.GetComponent<UIScrollView>().ResetPosition();
		}

		objFight.SetActive(false);
		objEpisode.SetActive(true);
	}

	/// <summary>
	/// Fight-result overload: mode and diff choose the extra item placed among the regular rewards,
	/// and a non-empty beltRewards switches to the fight/belt layout.
	/// </summary>
	public void ShowPopup(string title, eGameMode mode, eDifficulty diff, List<RewardItem> rewards, List<RewardItem> beltRewards)
	{
		// Set title
		labelTitle.text = title;

		// Music
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);

		// Load rewards
		LoadRewards(mode, diff, Utility.GenerateValidRewardList(rewards), Utility.GenerateValidRewardList(beltRewards));

		// Hide big NPC if small display
		spriteNPC.enabled = !UIManager.LowWidth;
	}
	/// <summary>
	/// Episode-section loader for fight results. Unlike the plain loader, it always adds one
	/// generated item, so even a null rewards list shows one entry.
	/// </summary>
	private void LoadRewards(eGameMode mode, eDifficulty diff, List<RewardItem> rewards)
	{
		int i;
		int resultsMax			= 0;
		int rewardCount			= (rewards == null)? 0 : rewards.Count;

		GameObject rewardObj	= null;
		GameObject origRewardObj= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		PanelMenuItemObject rewardItem = null;		

		// Generate rewards list
		List<ItemInfo> rewardsTmp = new List<ItemInfo>();
		ItemInfo item = null;
		
		// The sponsored-points item is used only for a PvP event in tag mode whose current event
		// is sponsored and has tag-mode data. Any other combination gets a gacha shards item
		// instead.
		if(mode == eGameMode.PVP_EVENT && PanelMenuVersus.Mode == eVersusMode.TAG && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsSponsored && GameManager.Instance.CurrentEvent.PvPTagModeData != null)
		{
			item = new ItemInfo(eItemCategory.SPONSORED_EV_POINTS, -1, 0, GameManager.Instance.CurrentEvent.PvPTagModeData.CalculatePvPTagRewardPoints(), 0);
			rewardsTmp.Add(item);
		}
		else
		{
			// The shard item's sub-id is the gacha type for this mode, and its quantity comes from
			// Gacha.GetFightRewardShards for mode and diff.
			item = new ItemInfo(eItemCategory.GACHA_SHARDS, (int)Gacha.GetGachaType(mode), 0, 0, 0);
			item.Quantity	= Gacha.GetFightRewardShards(mode, diff);
			rewardsTmp.Add(item);
		}

		for(i = 0; i < rewardCount; i++)
			rewardsTmp.Add(new ItemInfo(rewards[i]));

		// Order rewards by type
		rewardsTmp = rewardsTmp.OrderBy(x => ItemBase.GetItemOrder(x.Item)).ToList();

		for(i = 0; i < rewardsTmp.Count; i++)
		{
			// Create reward
			rewardObj	= NGUITools.AddChild(gridEpisodeRewards.gameObject, origRewardObj);
			rewardObj.name = i + "_Reward";
			rewardItem	= rewardObj.GetComponent<PanelMenuItemObject>();

			rewardItem.InitItem(false);
			rewardItem.EnableItem(rewardsTmp[i]);

			resultsMax++;
		}
		gridEpisodeRewards.enabled = true;
		gridEpisodeRewards.Reposition();

		if(resultsMax <= gridEpisodeRewards.maxPerLine)
		{
			// One line
			gridEpisodeRewards.transform.localPosition			= Vector3.zero;
			panelEpisodes.GetComponent<UIScrollView>().SetDragAmount(0f,0f, true);
		}
		else if(resultsMax <= gridEpisodeRewards.maxPerLine * 2)
		{
			// Two lines
			gridEpisodeRewards.transform.localPosition			= gridEpisodeRewards.transform.localPosition.x * (new Vector3(0f, 1f, 1f));
		}
		else
		{
			// Multiples lines, 3 lines+
			panelEpisodes.GetComponent<UIScrollView>().ResetPosition();
		}

		objFight.SetActive(false);
		objEpisode.SetActive(true);
	}
	/// <summary>
	/// Fight/belt loader. The fight grid gets the generated shards item plus at most the first 6
	/// rewards, so up to 7 entries. The belt grid gets at most the first 6 belt rewards.
	/// </summary>
	private void LoadRewards(eGameMode mode, eDifficulty diff, List<RewardItem> rewards, List<RewardItem> beltRewards)
	{
		// Display rewards if no belt
		if(beltRewards == null || beltRewards.Count <= 0)
		{
			// With no belt rewards, the episode layout is used instead, and the 6-item cap does
			// not apply.
			LoadRewards(mode, diff, rewards);
			return;
		}

		int i;
		int rewardCount			= (rewards == null)? 0 : Mathf.Min(rewards.Count, 6);
		int beltCount			= (beltRewards == null)? 0 : Mathf.Min(beltRewards.Count, 6);

		GameObject rewardObj	= null;
		GameObject origRewardObj= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		PanelMenuItemObject rewardItem = null;		

		List<ItemInfo> rewardsTmp = new List<ItemInfo>();
		ItemInfo item = null;
		
		// Generate fight rewards list
		item = new ItemInfo(eItemCategory.GACHA_SHARDS, (int)Gacha.GetGachaType(mode), 0, 0, 0);
		item.Quantity	= Gacha.GetFightRewardShards(mode, (eDifficulty)GameManager.Instance.GetDifficulty());
		rewardsTmp.Add(item);

		for(i = 0; i < rewardCount; i++)
			rewardsTmp.Add(new ItemInfo(rewards[i]));

		// Order rewards by type
		rewardsTmp = rewardsTmp.OrderBy(x => ItemBase.GetItemOrder(x.Item)).ToList();

		// Create fight rewards
		for(i = 0; i < rewardsTmp.Count; i++)
		{
			// Create reward
			rewardObj	= NGUITools.AddChild(gridFightRewards.gameObject, origRewardObj);
			rewardObj.name = i + "_Reward";
			rewardItem	= rewardObj.GetComponent<PanelMenuItemObject>();

			rewardItem.InitItem(false);
			rewardItem.EnableItem(rewardsTmp[i]);
		}
		gridFightRewards.enabled = true;
		gridFightRewards.Reposition();

		// Create belt rewards
		for(i = 0; i < beltCount; i++)
		{
			// Create reward
			rewardObj	= NGUITools.AddChild(gridBeltRewards.gameObject, origRewardObj);
			rewardObj.name = i + "_Reward";
			rewardItem	= rewardObj.GetComponent<PanelMenuItemObject>();

			rewardItem.InitItem(false);
			rewardItem.EnableItem(new ItemInfo(beltRewards[i]));
			rewardItem.Frame = PanelMenuItemObject.eItemFrame.TITLE;
		}
		gridBeltRewards.enabled = true;
		gridBeltRewards.Reposition();


		objFight.SetActive(true);
		objEpisode.SetActive(false);
	}

	/// <summary>
	/// Two-list overload with a caption for each list. When altRewards filters down to nothing, the
	/// captions go unused and the first list appears in the episode section.
	/// </summary>
	public void ShowPopup(string title, string titleRewards, List<RewardItem> rewards, string titleAltRewards, List<RewardItem> altRewards)
	{
		// Set title
		labelTitle.text = title;

		// Music
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);

		// Load rewards
		LoadRewards(titleRewards, Utility.GenerateValidRewardList(rewards), titleAltRewards, Utility.GenerateValidRewardList(altRewards));

		// Hide big NPC if small display
		spriteNPC.enabled = !UIManager.LowWidth;
	}
	/// <summary>
	/// Both lists are capped at 6 items and sorted by item order. The first fills the fight grid
	/// and the second fills the belt grid.
	/// </summary>
	private void LoadRewards(string titleRewards, List<RewardItem> rewards, string titleAltRewards, List<RewardItem> altRewards)
	{
		// Display rewards if no belt
		if(altRewards == null || altRewards.Count <= 0)
		{
			LoadRewards(rewards);
			return;
		}

		int i;
		int rewardCount			= (rewards == null)? 0 : Mathf.Min(rewards.Count, 6);
		int altCount			= (altRewards == null)? 0 : Mathf.Min(altRewards.Count, 6);

		GameObject rewardObj	= null;
		GameObject origRewardObj= Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		PanelMenuItemObject rewardItem = null;		

		List<ItemInfo> rewardsTmp = new List<ItemInfo>();

		// Generate rewards list
		for(i = 0; i < rewardCount; i++)
			rewardsTmp.Add(new ItemInfo(rewards[i]));

		// Order rewards by type
		rewardsTmp = rewardsTmp.OrderBy(x => ItemBase.GetItemOrder(x.Item)).ToList();

		// Create rewards
		for(i = 0; i < rewardsTmp.Count; i++)
		{
			// Create reward
			rewardObj	= NGUITools.AddChild(gridFightRewards.gameObject, origRewardObj);
			rewardObj.name = i + "_Reward";
			rewardItem	= rewardObj.GetComponent<PanelMenuItemObject>();

			rewardItem.InitItem(false);
			rewardItem.EnableItem(rewardsTmp[i]);
		}
		gridFightRewards.enabled = true;
		gridFightRewards.Reposition();

		// Generate rewards list
		rewardsTmp.Clear();
		for(i = 0; i < altCount; i++)
			rewardsTmp.Add(new ItemInfo(altRewards[i]));

		// Order rewards by type
		rewardsTmp = rewardsTmp.OrderBy(x => ItemBase.GetItemOrder(x.Item)).ToList();

		// Create alt rewards
		for(i = 0; i < altCount; i++)
		{
			// Create reward
			rewardObj	= NGUITools.AddChild(gridBeltRewards.gameObject, origRewardObj);
			rewardObj.name = i + "_Reward";
			rewardItem	= rewardObj.GetComponent<PanelMenuItemObject>();

			rewardItem.InitItem(false);
			rewardItem.EnableItem(rewardsTmp[i]);
		}
		gridBeltRewards.enabled = true;
		gridBeltRewards.Reposition();

		// Enable
		objFight.SetActive(true);
		objEpisode.SetActive(false);
		
		// The captions are set only on this path; the fallback above returns before reaching them.
		labelFightRewards.text	= titleRewards;
		labelBeltRewards.text	= titleAltRewards;
	}
}
