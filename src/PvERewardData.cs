/*
 * Holds story-mode reward data as XP-level brackets, each with three difficulties of four reward
 * lists and a weighted option table for rival rewards. It loads and saves through iCDNUnityJSON
 * using a wrapper object. GetStoryRivalRewards chains a bracket lookup for the player's current
 * level into weighted random draws from that bracket's option table.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvERewardData : ScriptableObject
{
	public List<XPLevelRewardData> m_xpLevelRewardDataList;
	public static string AssetPath = "Reward/StoryModeRewardCollection";

    public PvERewardData ()
	{
		m_xpLevelRewardDataList = new List<XPLevelRewardData>();
		XPLevelRewardData _rw = new XPLevelRewardData();		
		m_xpLevelRewardDataList.Add(_rw);
	}
	
	
	/// <summary>
	/// Returns the first bracket whose inclusive range holds the current XP level, or 0 when none
	/// does, so unmatched levels use the first bracket.
	/// </summary>
	public int GetRewardIndexForCurrentXpLevel()
	{
		int xpLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
		int index = 0;
		foreach(XPLevelRewardData _d in m_xpLevelRewardDataList)
		{
			if(_d.m_startXPLevel <= xpLevel && _d.m_endXPLevel >= xpLevel)
			{
				return index;
			}
			index++;
		}
		return 0;
	}

    /// <summary>
    /// Picks the bracket for the current level and draws count rewards from it; the result is an
    /// empty list when that bracket's option table is empty or all its weights are zero.
    /// </summary>
    public List<RewardItem> GetStoryRivalRewards(int count)
    {
        return m_xpLevelRewardDataList[GetRewardIndexForCurrentXpLevel()].GetStoryModeRivalRewardList(count);
    }

	/// <summary>
	/// Replaces the bracket list with the one read from AssetPath plus .txt, leaving it as it is
	/// when the read returns null.
	/// </summary>
	public void Load(string type)
	{
		iCDNUnityJSON unityJSON = new iCDNUnityJSON();
		PvERewardDataWrapper l_wrapperfullPath = (PvERewardDataWrapper)unityJSON.GetObject(AssetPath + ".txt", typeof(PvERewardDataWrapper));
		
		if(l_wrapperfullPath != null)
		{
			this.m_xpLevelRewardDataList = l_wrapperfullPath.m_RewardList;
		}
	}
	
	[ContextMenu("Save")]
	public void Save()
	{
		PvERewardDataWrapper l_wrapperfullPath = new PvERewardDataWrapper();
		l_wrapperfullPath.m_RewardList = m_xpLevelRewardDataList;
		iCDNUnityJSON unityJSON = new iCDNUnityJSON();
		unityJSON.SetObject(l_wrapperfullPath, AssetPath + ".txt", typeof(PvERewardDataWrapper));
	}
	
	[ContextMenu("Load")]
	public void Load()
	{
		Load(name);
	}
	
}

[System.Serializable]
public class XPLevelRewardData
{
	public List<RewardDifficulty> m_difficulty;
	
	public int m_startXPLevel;
	public int m_endXPLevel;

    public List<RewardItemOption> m_storyModeRivalRewardList = new List<RewardItemOption>();

    /// <summary>
    /// Seeds levels 0-160 with three difficulties; the rival option table starts empty from its
    /// field initializer.
    /// </summary>
    public XPLevelRewardData(int startLevel = 0, int endLevel = 160)
	{
		m_startXPLevel = startLevel;
		m_endXPLevel = endLevel;
		m_difficulty = new List<RewardDifficulty>();
		
		for(int i=0;i<=2;i++)
		{
			RewardDifficulty _rw = new RewardDifficulty();
			m_difficulty.Add(_rw);
		}
	}

    /// <summary>
    /// Weighted roulette: each draw rolls a float from 0 up to the summed m_probability values and
    /// takes the first option whose running total passes the roll. With weights 1 and 3 the total
    /// is 4, and a roll of 2.5 fails against 1 but passes against 4, so the second option is
    /// chosen.
    /// </summary>
    public List<RewardItem> GetStoryModeRivalRewardList(int count)
    {
        int l_iCurrent = -1;
        RewardItem l_Item = null;
        List<RewardItem> l_ItemList = new List<RewardItem>();
        float l_fTotalPercent = 0;
        float l_fWeight = 0;

        foreach (RewardItemOption l_ReItem in m_storyModeRivalRewardList)
        {
            l_fTotalPercent += l_ReItem.m_probability;
        }

        // Each iteration is an independent draw, so the same option can be returned several times.
        for(l_iCurrent = 0; l_iCurrent < count; l_iCurrent++)
        {
            float l_fPercent = UnityEngine.Random.Range(0.0f, l_fTotalPercent);
            l_fWeight = 0.0f;

            foreach (RewardItemOption l_ReItem in m_storyModeRivalRewardList)
            {
                l_fWeight += l_ReItem.m_probability;

                // The test is strict less-than, so with a total of zero every roll is 0 and
                // nothing matches, leaving an empty or zero-weight table with no rewards.
                if (l_fPercent < l_fWeight)
                {
                    l_Item = l_ReItem.GetRewardItem();

                    // Integer Random.Range excludes its max, so the +1 makes maxCount reachable:
                    // min 2 and max 4 give 2, 3 or 4.
                    if (l_ReItem.m_rewardOptionType == eRewardItemOptionType.REWARD_POOL)
                        l_Item.Quantity = UnityEngine.Random.Range(l_ReItem.minCount, l_ReItem.maxCount + 1);

                    l_ItemList.Add(l_Item);
                    break;
                }
            }
        }

        return l_ItemList;
    }
}

[System.Serializable]
public class RewardDifficulty
{
	public List<RewardList> m_rewardTypes;
	public List<RewardList>m_VIPRewadTypes = new List<RewardList>();
	
	/// <summary>
	/// Four empty reward lists per difficulty, one more than the PvE event variant; the VIP lists
	/// start empty.
	/// </summary>
	public RewardDifficulty()
	{
		m_rewardTypes = new List<RewardList>();
		
		for(int i=0;i<4;i++)
		{
			RewardList _rw = new RewardList();
			m_rewardTypes.Add(_rw);
		}
	}
}

[System.Serializable]
public class PvERewardDataWrapper
{
	public List<XPLevelRewardData> m_RewardList;
}
