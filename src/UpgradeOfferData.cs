/*
 * Holds weighted reward groups for upgrade offers and builds randomized offers from them, with a
 * cooldown between offers. Save and Load move the groups to and from a JSON text file, and
 * Initialize reads the enable flag and the cooldown minutes from plugin variables. GetUpgradeOffer
 * checks the cooldown, then draws a group, a tier and a reward by weight. When the result is valid
 * it stamps the display time in PlayerPrefs, and CanShowOffer reads that time on the next request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ZalreLia;
using System;

public class UpgradeOfferData : ScriptableObject
{
	public List<UpgradeRewardGroup> m_listUpgradeRewardGroup;

	private string AssetPath = "UpgradeOffer/";

	public bool isUpgradeOfferEnable = true;
	/// <summary>
	/// Cooldown length in minutes; 3 is passed as the fallback when Initialize parses the remote
	/// value.
	/// </summary>
	private int offerDurationInMins = 3;

	public UpgradeOfferData()
	{
		m_listUpgradeRewardGroup = new List<UpgradeRewardGroup>();
	}

	public void Initialize()
	{
		isUpgradeOfferEnable = PluginsManager.GetVariableValue("ENABLE_UPGRADE_OFFERS") == "1";
		offerDurationInMins = Utility.ParseStrToInt(PluginsManager.GetVariableValue("UPGRADE_OFFERS_DURATION_MINS"), offerDurationInMins);
	}

	[ContextMenu("Save")]
	public void Save()
	{
		UpgradeOfferDataDataWrapper l_Wrapper = new UpgradeOfferDataDataWrapper() { m_ListOfTiers = m_listUpgradeRewardGroup };
		iCDNUnityJSON l_Json = new iCDNUnityJSON();
		l_Json.SetObject(l_Wrapper, AssetPath + "UpgradeOfferRewards.txt", typeof(UpgradeOfferDataDataWrapper));
	}

	[ContextMenu("Load")]
	public void Load()
	{
		iCDNUnityJSON l_Json = new iCDNUnityJSON();
		UpgradeOfferDataDataWrapper l_Wrapper = (UpgradeOfferDataDataWrapper)l_Json.GetObject(AssetPath + "UpgradeOfferRewards.txt", typeof(UpgradeOfferDataDataWrapper));

		if (l_Wrapper != null)
		{
			m_listUpgradeRewardGroup = l_Wrapper.m_ListOfTiers;
		}
	}


	public void Load(string type)
	{
		iCDNUnityJSON l_Json = new iCDNUnityJSON();
		UpgradeOfferDataDataWrapper l_Wrapper = (UpgradeOfferDataDataWrapper)l_Json.GetObject(AssetPath + "UpgradeOfferRewards.txt", typeof(UpgradeOfferDataDataWrapper));

		if (l_Wrapper != null)
		{
			m_listUpgradeRewardGroup = l_Wrapper.m_ListOfTiers;
		}
	}

	/// <summary>
	/// force skips only the cooldown; the level pre-check and the Valid test still apply. Null
	/// comes back on cooldown, when no tier in this asset fits the level, or when the built item
	/// isn't Valid.
	/// </summary>
	public UpgradeOfferItem GetUpgradeOffer(int count, bool force)
	{
		if (!force && !CanShowOffer())
		{
			return null;
		}

		int t_currCount = 0;
		int t_loopCount = 0;

		int t_currentLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;

		UpgradeOfferItem offerItem = new UpgradeOfferItem();

		// The draws use the warehouse's group list, while the level pre-check scans this asset's
		// own list.
		List<UpgradeRewardGroup> list = GameManager.Instance.MyWareHouse.My_Upgrade_OfferData.m_listUpgradeRewardGroup;
		UpgradeRewardGroup group = null;
		UpgradeTier tier = null;
		RewardItemOption generatedReward = null;
		float t_groupTotalWeight = list.Sum(obj => obj.m_Weight);

		float t_tierTotalWeight = 0;
		float t_totalRewardWeight = 0;

		if (!GetValidTiers(t_currentLevel))
		{
			return null;
		}

		// Attempts that hit an out-of-range tier or a reward already in the offer still count
		// toward the 9999 cap, so the offer can end with fewer than count rewards.
		while (t_currCount < count && t_loopCount < 9999)
		{
			t_loopCount++;

			group = GetRandomGroup(t_groupTotalWeight, list);
			t_tierTotalWeight = group.m_ListOfTiers.Sum(obj => obj.m_Weight);

			tier = GetRandomTier(t_tierTotalWeight, group.m_ListOfTiers);
			if ((t_currentLevel < tier.m_XpRequired) || (tier.m_XpMaxCap > 0 && t_currentLevel > tier.m_XpMaxCap))
			{
				continue;
			}

			t_totalRewardWeight = group.m_RewardList.m_rewardItemOptionList.Sum(obj => obj.m_probability);
			generatedReward = GetRandomReward(t_totalRewardWeight, group.m_RewardList.m_rewardItemOptionList);

			if (offerItem.RewardsItemList.Find(x => x.Equals(generatedReward.m_rewardItem)) == null)
			{
				offerItem.CostBase += group.m_CostBase;
				offerItem.CostTotal += tier.m_GoldValue;

				offerItem.RewardTiers.Add(tier.m_ValueTier);
				offerItem.RewardsItemList.Add(generatedReward.GetRewardItem());
				t_currCount++;
			}
		}

		// Only a Valid offer starts the cooldown, so a failed build can be retried at once.
		if (offerItem.Valid)
		{
			LastOfferDisplayTime = GameManager.TimeInSeconds;
			return offerItem;
		}

		return null;
	}

	/// <summary>
	/// Walks running weight sums until one reaches a draw from 0 to the total, both ends included;
	/// with weights 1 and 3, a draw of 2.5 picks the second, since 1 &lt; 2.5 &lt;= 4.
	/// </summary>
	private UpgradeRewardGroup GetRandomGroup(float totalWeight, List<UpgradeRewardGroup> list)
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

	private UpgradeTier GetRandomTier(float totalWeight, List<UpgradeTier> list)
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
	/// True if any tier of any group admits the level; a cap of 0 means no upper XP bound, and a
	/// nonzero cap is inclusive.
	/// </summary>
	private bool GetValidTiers(int level)
	{
		for (int i = 0; i < m_listUpgradeRewardGroup.Count; i++)
		{
			for (int j = 0; j < m_listUpgradeRewardGroup[i].m_ListOfTiers.Count; j++)
			{
				int reqXP = m_listUpgradeRewardGroup[i].m_ListOfTiers[j].m_XpRequired;
				int maxCap = m_listUpgradeRewardGroup[i].m_ListOfTiers[j].m_XpMaxCap;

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

	/// <summary>
	/// Stored as a string because PlayerPrefs has no 64-bit integer setter; 0 is passed as the
	/// fallback for a missing or unparsable value.
	/// </summary>
	public long LastOfferDisplayTime
	{
		get
		{
			return Utility.ParseStrToInt64(PlayerPrefs.GetString("UPGRADE_OFFER_DISPLAY_TIME"), 0);
		}
		set
		{
			PlayerPrefs.SetString("UPGRADE_OFFER_DISPLAY_TIME", value.ToString());
		}
	}

	private bool CanShowOffer()
	{
		// The offer is allowed once the elapsed time reaches the cooldown in seconds: with 3
		// minutes that is 180, so a last display at 1000 blocks offers until 1180.
		return (GameManager.TimeInSeconds - LastOfferDisplayTime) >= TimeSpan.FromMinutes(offerDurationInMins).TotalSeconds;
	}
}

[System.Serializable]
public class UpgradeOfferDataDataWrapper
{
	public List<UpgradeRewardGroup> m_ListOfTiers;
}


[System.Serializable]
public class UpgradeRewardGroup
{
	public int m_CostBase = 0;
	public float m_Weight = 0;

	public List<UpgradeTier> m_ListOfTiers = new List<UpgradeTier>();
	public RewardList m_RewardList = new RewardList();
}


[System.Serializable]
public class UpgradeTier
{
	public int m_ValueTier = 0;
	public int m_XpRequired = 0;
	public int m_XpMaxCap = 0;
	public int m_GoldValue = 0;
	public float m_Weight = 0;
}

public class UpgradeOfferItem
{
	public bool isPurchased;
	public int CostBase;
	public int CostTotal;
	public List<int> RewardTiers;
	public List<RewardItem> RewardsItemList;

	/// <summary>
	/// This check ignores isPurchased, unlike the title offer item; it fails only on a zero cost,
	/// an empty reward list or a null reward.
	/// </summary>
	public bool Valid
	{
		get
		{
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

	public UpgradeOfferItem()
	{
		CostBase = 0;
		CostTotal = 0;
		RewardTiers = new List<int>();
		RewardsItemList = new List<RewardItem>();
	}

	~UpgradeOfferItem()
	{
		RewardsItemList = null;
		RewardTiers = null;
	}
}
