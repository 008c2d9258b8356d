/*
 * Holds the VIP level table and converts spending into VIP points, a level, and that level's
 * rewards. Level n reads entry n−1, so level 0 means below the first threshold and gets no
 * rewards. Load replaces the table from a JSON text file through iCDNUnityJSON when one parses,
 * and Save hands it back under the same path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VipItem
{
    public int m_level;
    public int m_pointThreshold;
    public Reward m_Rewards = new Reward();
    public bool hasCharacterReward = false;
    public RewardItem m_characterRewards = new RewardItem();
}

[Serializable]
public class VIPSystemCollection : ScriptableObject
{
    public List<VipItem> m_VipItemList;
    /// <summary>
    /// Seconds in a day: 24 * 60 * 60 = 86400.
    /// </summary>
    public int m_dayLength = 24 * 60 * 60;
    public int m_VipPointsPerDollar = 175;
    public RewardItem m_ClubCharacter = new RewardItem();

	public static string AssetPath = "VIPSystem/";

    //CTOR
    public VIPSystemCollection()
    {
        // Starts the list empty so Count is safe to read before Load fills it.
        if (m_VipItemList == null)
            m_VipItemList = new List<VipItem>();
    }

    //====================================================
    public void Init()
    {
        this.Load();
    }
	
	[ContextMenu("Save")]
	public void Save()
	{
		VIPSystemCollectionWrapper wrapper = new VIPSystemCollectionWrapper();
		wrapper.m_VipItemList = m_VipItemList;
		iCDNUnityJSON l_json = new iCDNUnityJSON();
		l_json.SetObject(wrapper, AssetPath+"vip_system.txt",typeof(VIPSystemCollectionWrapper));
	}
	
	[ContextMenu("Load")]
	public void Load()
	{
		iCDNUnityJSON l_json = new iCDNUnityJSON();
		VIPSystemCollectionWrapper l_dataJson = (VIPSystemCollectionWrapper)l_json.GetObject(AssetPath+"vip_system.txt", typeof(VIPSystemCollectionWrapper) );
		
		if( l_dataJson != null ) 
		{
			m_VipItemList = l_dataJson.m_VipItemList;
		}
	}
	
    //====================================================
    public int GetVIPpointsFromDollars(float value)
    {
        // Rounds to the nearest point with halves going to even, so 1.5 × 175 = 262.5 gives 262.
        return Mathf.RoundToInt(value * m_VipPointsPerDollar);;
    }

    //====================================================
    public int GetVipLevel(int points)
    {
        // Returns the index of the first threshold above points, or Count when there is none. With
        // thresholds 100 and 500, 50 gives 0, 100 gives 1 and 600 gives 2. Thresholds must be in
        // ascending order.
        for (int i = 0; i < m_VipItemList.Count; ++i)
            if (points < m_VipItemList[i].m_pointThreshold)
                return i;

        return m_VipItemList.Count;
    }

    //====================================================
    public List<RewardItem> GetDailyRewards(int vipLevel)
    {
        if (vipLevel > 0 && vipLevel <= m_VipItemList.Count)
        {
            // Returns the list of a new Reward built from the level's items, not the stored Reward
            // itself.
            Reward copy = new Reward(m_VipItemList[vipLevel - 1].m_Rewards.ItemList);
            return copy.ItemList;
        }
        return null;
    }

    public RewardItem GetExclusiveCharacter(int vipLevel)
    {
        if (vipLevel > 0)
        {
            if (vipLevel <= m_VipItemList.Count)
            {
                // Counts only a flagged reward with both subtypes non-negative, and the caller
                // gets a new RewardItem built from it.
                if (m_VipItemList[vipLevel-1].hasCharacterReward
                    && m_VipItemList[vipLevel-1].m_characterRewards.SubType1 >= 0 
                    && m_VipItemList[vipLevel-1].m_characterRewards.SubType2 >= 0)
                {
                    return new RewardItem(m_VipItemList[vipLevel-1].m_characterRewards);
                }
            }
        }
        return null;
    }
}
