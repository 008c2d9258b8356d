/*
 * Holds weighted reward groups for title match offers and builds randomized offers from them. Save
 * and Load move the group list to and from a JSON text file through iCDNUnityJSON, and Initialize
 * sets the enable flag from a plugin variable. GenerateTitleOffer checks that some tier fits the
 * player's XP level. It then repeatedly draws a group, a tier within it and a reward within the
 * group, each by weight, and adds their costs and reward to a TitleMatchOfferItem. That item packs
 * its fields into one delimited string and parses them back in the same order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalreLia;

public class TitleOfferData : ScriptableObject
{
	public List<TitleRewardGroup> m_listTitleRewardGroup;

	private string AssetPath = "TitleOffer/";

	public bool isTitleOfferEnable = true;

	public TitleOfferData()
	{
		m_listTitleRewardGroup = new List<TitleRewardGroup>();
	}

	public void Initialize()
	{
		// Any variable value other than exactly "1" turns offers off.
		isTitleOfferEnable = PluginsManager.GetVariableValue("ENABLE_TITLE_MATCH_OFFERS") == "1";
	}

	[ContextMenu("Save")]
	public void Save()
	{
		TitleOfferDataDataWrapper l_Wrapper = new TitleOfferDataDataWrapper() { m_ListOfTiers = m_listTitleRewardGroup };
		iCDNUnityJSON l_Json = new iCDNUnityJSON();
		l_Json.SetObject(l_Wrapper, AssetPath + "TitleOfferRewards.txt", typeof(TitleOfferDataDataWrapper));
	}

	[ContextMenu("Load")]
	public void Load()
	{
		iCDNUnityJSON l_Json = new iCDNUnityJSON();
		TitleOfferDataDataWrapper l_Wrapper = (TitleOfferDataDataWrapper)l_Json.GetObject(AssetPath + "TitleOfferRewards.txt", typeof(TitleOfferDataDataWrapper));

		if (l_Wrapper != null)
		{
			m_listTitleRewardGroup = l_Wrapper.m_ListOfTiers;
		}
	}


	public void Load(string type)
	{
		iCDNUnityJSON l_Json = new iCDNUnityJSON();
		TitleOfferDataDataWrapper l_Wrapper = (TitleOfferDataDataWrapper)l_Json.GetObject(AssetPath + "TitleOfferRewards.txt", typeof(TitleOfferDataDataWrapper));

		if (l_Wrapper != null)
		{
			m_listTitleRewardGroup = l_Wrapper.m_ListOfTiers;
		}
	}

	/// <summary>
	/// Returns null when no tier in this asset's groups fits the level, yet the draws use the group
	/// list held by the warehouse's title offer data. Otherwise the item is returned as built, and
	/// it can hold fewer than count rewards if the attempts run out first.
	/// </summary>
	public TitleMatchOfferItem GenerateTitleOffer(int count)
	{
		int t_currCount = 0;
		int t_loopCount = 0;
		int t_currentLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;

		TitleMatchOfferItem offerItem = new TitleMatchOfferItem();

		List<TitleRewardGroup> list = GameManager.Instance.MyWareHouse.My_Title_Match_OfferData.m_listTitleRewardGroup;
		TitleRewardGroup group = null;
		TierRewards tier = null;
		RewardItemOption generatedReward = null;
		float t_groupTotalWeight = list.Sum(obj => obj.m_Weight);

		float t_tierTotalWeight = 0;
		float t_totalRewardWeight = 0;

		if (!GetValidTiers(t_currentLevel))
		{
			return null;
		}

		// Each pass counts as an attempt whether or not it adds a reward, so out-of-range tiers
		// and repeated rewards still use up the 9999 cap.
		while (t_currCount < count && t_loopCount < 9999)
		{
			t_loopCount++;

			group = GetRandomGroup(t_groupTotalWeight, list);
			t_tierTotalWeight = group.m_ListOfTiers.Sum(obj => obj.m_Weight);

			tier = GetRandomTier(t_tierTotalWeight, group.m_ListOfTiers);
			// The cap is inclusive here, matching the level check, so a level equal to the cap
			// is admitted.
			if ((t_currentLevel < tier.m_XpRequired) || (tier.m_XpMaxCap > 0 && t_currentLevel > tier.m_XpMaxCap))
			{
				continue;
			}

			t_totalRewardWeight = group.m_RewardList.m_rewardItemOptionList.Sum(obj => obj.m_probability);
			generatedReward = GetRandomReward(t_totalRewardWeight, group.m_RewardList.m_rewardItemOptionList);

			// A reward item equal to one already in the offer is dropped; only new items add costs
			// and raise the count.
			if (offerItem.RewardsItemList.Find(x => x.Equals(generatedReward.m_rewardItem)) == null)
			{
				// Costs accumulate across picks: groups with base 100 and 50 and tiers with gold
				// 200 and 120 give CostBase 150 and CostTotal 320.
				offerItem.CostBase += group.m_CostBase;
				offerItem.CostTotal += tier.m_GoldValue;

				offerItem.RewardTiers.Add(tier.m_ValueTier);
				offerItem.RewardsItemList.Add(generatedReward.GetRewardItem());
				t_currCount++;
			}
		}

		return offerItem;
	}

	/// <summary>
	/// Walks running weight sums until one reaches a draw from 0 to the total, both ends included.
	/// With weights 2, 3 and 5, a draw of 4.2 passes 2 and stops at 5, picking the second entry. A
	/// draw of exactly 0 picks a leading zero-weight entry. The same walk picks tiers and rewards
	/// below.
	/// </summary>
	private TitleRewardGroup GetRandomGroup(float totalWeight, List<TitleRewardGroup> list)
	{
		float t_randomNo = UnityEngine.Random.Range(0, totalWeight);
		float t_weightSum = 0;

		for (int i = 0; i < list.Count; ++i)
		{
			t_weightSum += list[i].m_Weight;
			if (t_randomNo <= t_weightSum)
				return list[i];
		}

		return null;
	}

	private TierRewards GetRandomTier(float totalWeight, List<TierRewards> list)
	{
		float t_randomNo = UnityEngine.Random.Range(0, totalWeight);
		float t_weightSum = 0;

		for (int i = 0; i < list.Count; ++i)
		{
			t_weightSum += list[i].m_Weight;
			if (t_randomNo <= t_weightSum)
				return list[i];
		}

		return null;
	}

	private RewardItemOption GetRandomReward(float totalWeight, List<RewardItemOption> list)
	{
		float t_randomNo = UnityEngine.Random.Range(0, totalWeight);
		float t_weightSum = 0;

		for (int i = 0; i < list.Count; ++i)
		{
			t_weightSum += list[i].m_probability;
			if (t_randomNo <= t_weightSum)
				return list[i];
		}

		return null;
	}

	/// <summary>
	/// True as soon as any tier of any group admits the level: at least its required XP and, when
	/// the cap isn't 0, at most the cap, so 0 means no upper bound.
	/// </summary>
	private bool GetValidTiers(int level)
	{
		for (int i = 0; i < m_listTitleRewardGroup.Count; i++)
		{
			for (int j = 0; j < m_listTitleRewardGroup[i].m_ListOfTiers.Count; j++)
			{
				int reqXP = m_listTitleRewardGroup[i].m_ListOfTiers[j].m_XpRequired;
				int maxCap = m_listTitleRewardGroup[i].m_ListOfTiers[j].m_XpMaxCap;

				if (level >= reqXP)
				{
					if ((maxCap == 0) || (level <= maxCap))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
}

[System.Serializable]
public class TitleOfferDataDataWrapper
{
	public List<TitleRewardGroup> m_ListOfTiers;
}


[System.Serializable]
public class TitleRewardGroup
{
	public int m_CostBase = 0;
	public float m_Weight = 0;

	public List<TierRewards> m_ListOfTiers = new List<TierRewards>();
	public RewardList m_RewardList = new RewardList();
}


[System.Serializable]
public class TierRewards
{
	public int m_ValueTier = 0;
	public int m_XpRequired = 0;
	public int m_XpMaxCap = 0;
	public int m_GoldValue = 0;
	public float m_Weight = 0;
}

public class TitleMatchOfferItem
{
	/// <summary>
	/// Field separator for Pack and Load; the numeric fields and the '|'-joined tier list never
	/// contain ';', so splitting on it finds their boundaries.
	/// </summary>
	private const string _offSep = "02;";

	public bool isPurchased;
	public int CostBase;
	public int CostTotal;
	public List<int> RewardTiers;
	public List<RewardItem> RewardsItemList;

	public bool Valid
	{
		get
		{
			if (isPurchased)
			{
				return false;
			}
			if (CostBase == 0 || CostTotal == 0)
			{
				return false;
			}
			if (RewardsItemList.Count <= 0)
			{
				return false;
			}
			if (RewardsItemList.FindAll(x => x == null).Count > 0)
			{
				return false;
			}
			return true;
		}
	}

	public TitleMatchOfferItem()
	{
		isPurchased = false;
		CostBase = 0;
		CostTotal = 0;
		RewardTiers = new List<int>();
		RewardsItemList = new List<RewardItem>();
	}

	~TitleMatchOfferItem()
	{
		RewardsItemList = null;
		RewardTiers = null;
	}

	/// <summary>
	/// Writes the purchased flag, both costs, the '|'-joined tiers and the '|'-joined packed
	/// rewards, each followed by the separator. Unpurchased, with costs 150 and 320 and tiers 1 and
	/// 2, this gives 002;15002;32002;1|202; followed by the rewards and a final separator.
	/// </summary>
	public string Pack()
	{
		return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}",
			isPurchased ? "1" : "0",
			_offSep,
			CostBase,
			_offSep,
			CostTotal,
			_offSep,
			string.Join("|", RewardTiers.Select(x => x.ToString()).ToArray()),
			_offSep,
			string.Join("|", RewardsItemList.Select(x => x.Pack()).ToArray()),
			_offSep);
	}

	/// <summary>
	/// Reads fields back in Pack's order as far as the split goes; absent fields keep their current
	/// values, and the empty piece after the trailing separator is ignored.
	/// </summary>
	public void Load(string data)
	{
		if (!string.IsNullOrEmpty(data))
		{
			var offSep = new[] { _offSep };

			var dataArr = data.Split(offSep, StringSplitOptions.None);

			if (dataArr != null)
			{
				int t_idx = 0;

				if (dataArr.Length > t_idx)
					isPurchased = dataArr[t_idx++] == "1";

				if (dataArr.Length > t_idx)
					CostBase = Utility.ParseStrToInt(dataArr[t_idx++]);

				if (dataArr.Length > t_idx)
					CostTotal = Utility.ParseStrToInt(dataArr[t_idx++]);

				if (dataArr.Length > t_idx)
					RewardTiers = dataArr[t_idx++].Split('|').Select(x => Utility.ParseStrToInt(x)).ToList();

				if (dataArr.Length > t_idx)
					RewardsItemList = dataArr[t_idx++].Split('|').Select(x =>
					{
						RewardItem t_rewardItem = new RewardItem();
						t_rewardItem.Load(x);
						return t_rewardItem;
					}
					).ToList();
			}
		}
	}
}
