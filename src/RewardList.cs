/*
 * Turns a configured list of reward options into the items actually granted. GetRewardItemList
 * adds every option whose probability is exactly 1, then makes at most one weighted pick among the
 * rest. Each option yields its item through GetRewardItem. That item is either a fixed RewardItem
 * or a gacha item that GetGachaItemForReward draws at random from a pool, limited by the player's
 * XP level.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RewardList
{
    public List<RewardItemOption> m_rewardItemOptionList;
    public RewardList()
    {
        m_rewardItemOptionList = new List<RewardItemOption>();
    }

    public List<RewardItem> GetRewardItemList()
    {
        List<RewardItem> rewardItemList = new List<RewardItem>();
        float totalProbability = 0.0f;

        foreach(RewardItemOption option in m_rewardItemOptionList)
        {
            //if probability == 1f then item should always be picked as reward
            if(option.m_probability == 1f)
            {
                RewardItem rewardItem = option.GetRewardItem();
                rewardItemList.Add(rewardItem);
            }
            else
            {
                totalProbability += option.m_probability;
            }
        }

        // The roll lies between 0 and the summed weight, inclusive at both ends, and the first
        // option whose running sum exceeds it wins. Example: weighted options 0.2 and 0.3 total
        // 0.5, and a roll of 0.35 passes the first and picks the second. A roll equal to the
        // total, or a total of 0, picks nothing.
        float rewardGenerator = UnityEngine.Random.Range(0.0f , totalProbability);
        
        totalProbability = 0.0f;
        foreach(RewardItemOption option in m_rewardItemOptionList)
        {
            //if probability == 1f then item should always be picked as reward
            if(option.m_probability == 1f)
            {
                continue;
            }

            totalProbability += option.m_probability;
            if(rewardGenerator < totalProbability)
            {
                RewardItem rewardItem = option.GetRewardItem();
                if (rewardItem == null)
                    break;

                // For pools this overwrites the quantity GetGachaItemRewardItem already rolled,
                // using the same inclusive minCount to maxCount range.
                if (option.m_rewardOptionType == eRewardItemOptionType.REWARD_POOL) 
                {
                    rewardItem.Quantity = Random.Range(option.minCount , option.maxCount + 1);
                }

                rewardItemList.Add(rewardItem);
                break;
            }
        }

        return rewardItemList;
    }
}

[System.Serializable]
public class RewardItemOption
{
    public eRewardItemOptionType m_rewardOptionType;
    
    public float m_probability;

    public RewardItem m_rewardItem;

    public eGachaItemPoolType m_rewardPoolType;
    /// <summary>
    /// minCount and maxCount are inclusive bounds for the quantity rolled for a pool option.
    /// </summary>
    public int minCount;
    public int maxCount;

    public RewardItemOption()
    {
        m_rewardOptionType = eRewardItemOptionType.REWARD_ITEM;
        m_rewardItem = new RewardItem();
        m_probability = 1.0f;

        minCount = maxCount = 1;
    }

    /// <summary>
    /// Returns null for any other option type, and for a pool that yields nothing; the guaranteed
    /// pass adds the result as it is, the weighted pick skips a null.
    /// </summary>
    public RewardItem GetRewardItem()
    {
        if(m_rewardOptionType == eRewardItemOptionType.REWARD_ITEM)
        {
            // Returns the configured instance itself rather than a copy, so changes made to it
            // through the result also change this option.
            return m_rewardItem;
        }
        else if (m_rewardOptionType == eRewardItemOptionType.REWARD_POOL) 
        {
            return GetGachaItemRewardItem(m_rewardPoolType, minCount, maxCount);
        }
        return null;
    }

    public static RewardItem GetGachaItemRewardItem(eGachaItemPoolType a_poolType, int min, int max)
    {
        GachaItem gachaItem = GetGachaItemForReward(a_poolType);
        if (gachaItem != null)
        {
            // Category and subtypes come from the gacha item. Random.Range(min, max + 1) makes max
            // inclusive, so 1 and 3 give 1, 2 or 3.
            return new RewardItem(gachaItem.ItemCat, gachaItem.SubType1, gachaItem.SubType2, gachaItem.Quantity) { Quantity = Random.Range(min, max + 1)  };
        }

        return null;
    }

    public static GachaItem GetGachaItemForReward(eGachaItemPoolType a_poolType)
    {
        GachaPool gachaPool = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaPoolReference(a_poolType);
        if (gachaPool == null)
        {
            Debug.LogError("POOL TYPE: " + a_poolType + " - NOT FOUND!");
            return null;
        }

        List<GachaItem> availableGachaItemList = new List<GachaItem>();
        //getting gachaitem list based on player xplevel
        for(int gachaItemIndex = 0; gachaItemIndex < gachaPool.m_GachaItem.Count; ++gachaItemIndex)
        {
            //HOTFIX: REMOVE XPLEVELMAXCAP < XPLEVELREQUIRED CASE!
            if (gachaPool.m_GachaItem[gachaItemIndex].XpLevelRequired > gachaPool.m_GachaItem[gachaItemIndex].XpLevelMaxCap && gachaPool.m_GachaItem[gachaItemIndex].XpLevelMaxCap != -1)
            {
                // A cap that is not -1 and sits below the required level is raised to that level
                // in the pool data itself, so the change lasts for later calls. Example: required
                // 10 and cap 5 becomes cap 10, available only at level 10.
                gachaPool.m_GachaItem[gachaItemIndex].XpLevelMaxCap = gachaPool.m_GachaItem[gachaItemIndex].XpLevelRequired;
            }

            // An item is available when the player's level is at least XpLevelRequired and at most
            // XpLevelMaxCap. A cap of -1 allows any level from the requirement up.
            if (gachaPool.m_GachaItem[gachaItemIndex].XpLevelRequired <= (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel)
            {
                if (gachaPool.m_GachaItem[gachaItemIndex].XpLevelMaxCap >= (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel ||
                    gachaPool.m_GachaItem[gachaItemIndex].XpLevelMaxCap == -1) //if it's -1 , that means no xplevel cap
                {
                    availableGachaItemList.Add(gachaPool.m_GachaItem[gachaItemIndex]);
                }
            }
        }


        int totalWeight = 0;
        for ( int i = 0 ; i < availableGachaItemList.Count; i++ )
        {
            totalWeight += availableGachaItemList[ i ].m_Weight;
        }

        int randomValue = 0;
        // Draws an integer from 1 to totalWeight inclusive, and the first item whose running
        // weight reaches it is returned. Example: weights 2 and 3 send rolls 1 and 2 to the first
        // item and rolls 3 to 5 to the second.
        int rewardGenerator = Random.Range( 1 , totalWeight + 1 ) ;

        for ( int j = 0 ; j < availableGachaItemList.Count ; j++ )
        {
            randomValue += availableGachaItemList[ j ].m_Weight; 
            
            if (randomValue >= rewardGenerator)
            {
                return availableGachaItemList[ j ] ;
            }
       
        }

        // Reached when no running sum meets the roll, as with a total weight of 0. It falls back
        // to the first available item, then to the first pool item regardless of level, else
        // returns null.
        if (availableGachaItemList != null && availableGachaItemList.Count >= 1 )
        {
            return availableGachaItemList[ 0 ];
        }
        else if (availableGachaItemList != null && availableGachaItemList.Count == 0 && gachaPool.m_GachaItem != null&& gachaPool.m_GachaItem.Count > 0 )
        {
                return gachaPool.m_GachaItem[ 0 ] ;
        }

        return null;
    }
}
