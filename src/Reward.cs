/*
 * Holds the item list for one reward and edits it in place. It can merge another reward by
 * matching items, remove amounts, scale and randomize quantities, and resolve per-item
 * probabilities. The probability methods mark chosen items with Probability exactly 1 and sort
 * them to the front. GetValidRewardCount counts those items, and RemoveReward walks only that many
 * leading entries, so a reward to subtract should first go through ApplyProbabilityToReward or
 * DisableSpecialRewardItems. When merging or removing, a negative subtype on an entry of this list
 * matches any value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Reward
{
    [SerializeField]
    private List<RewardItem>    m_ItemList;

    public List<RewardItem>    ItemList
    {
        get { return m_ItemList; }
    }

    public Reward()
    {
        m_ItemList = new List<RewardItem>();
    }
    /// <summary>
    /// Copies the references into a new list, so the items themselves stay shared with the caller's
    /// list and later quantity changes show in both.
    /// </summary>
    public Reward(List<RewardItem> _ItemList)
    {
        m_ItemList = new List<RewardItem>();
        for(int i=0; i<_ItemList.Count; ++i)
        {
            m_ItemList.Add(_ItemList[i]);
        }
    }

	~Reward () 
	{
        m_ItemList = null;
	}
    
    public void AddRewardToList(RewardItem _item)
    {
        if (m_ItemList == null)
        {
            m_ItemList = new List<RewardItem>();
        }

        m_ItemList.Add(_item);
    }

    public void AddRewardToReward(Reward _rwd)
    {
        if (m_ItemList == null)
        {
            m_ItemList = new List<RewardItem>();
        }
        if(_rwd == null || _rwd.ItemList == null)
        {
            return;
        }

        int i;
        int listCount = _rwd.ItemList.Count;
        int index = -1;

        RewardItem item = null;
        RewardItem itemAdd = null;

        // An incoming item matches the first entry of the same category whose subtypes each equal
        // the incoming ones or are negative. Its quantity is added there, otherwise a copy is
        // appended. Example: a list holding CURRENCY/CASH 10, merged with CURRENCY/CASH 5, ends
        // with one entry of 15.
        for (i = 0; i < listCount; ++i)
        {
            itemAdd = _rwd.m_ItemList[i];
            if (itemAdd == null)
            {
                continue;
            }

            index = m_ItemList.FindIndex(x => (x.ItemCat == itemAdd.ItemCat) &&
                                          (x.SubType1 < 0 || x.SubType1 == itemAdd.SubType1) &&
                                          (x.SubType2 < 0 || x.SubType2 == itemAdd.SubType2));
            if (index > -1)
            {
                item = m_ItemList[index];
                item.Quantity += itemAdd.Quantity;
            }
            else
            {
                m_ItemList.Add(new RewardItem(itemAdd));
            }
        }
    }

    /// <summary>
    /// Appends each item as it is, without the matching and summing done by AddRewardToReward.
    /// </summary>
    public void AddRewardsToReward(List<RewardItem> items)
    {
        foreach (var item in items)
        {
            AddRewardToList(item);
        }
    }

    public void RemoveReward( Reward _rwd )
    {
        if ( m_ItemList == null || _rwd == null || _rwd.m_ItemList == null )
        {
            return;
        }
        int i;
        // Counts only the entries of _rwd with Probability exactly 1, which the sorting methods
        // place first.
        int listCount = _rwd.GetValidRewardCount();
        int index = 0;

        RewardItem item = null;
        RewardItem itemRemove = null;
        for( i = 0; i < listCount; ++i )
        {
            itemRemove = _rwd.m_ItemList[ i ];
            if( itemRemove == null )
            {
                continue;
            }

            index = m_ItemList.FindIndex(x => (x.ItemCat == itemRemove.ItemCat) &&
                                          (x.SubType1 < 0 || x.SubType1 == itemRemove.SubType1) &&
                                          (x.SubType2 < 0 || x.SubType2 == itemRemove.SubType2)
                                          );
            if( index > -1 )
            {
                item = m_ItemList[ index ];
                if( item == null )
                {
                    continue;
                }
                // An entry whose quantity drops to zero or below is removed. Any amount beyond
                // that entry's quantity is not carried to another entry.
                item.Quantity -= itemRemove.Quantity;
                if( item.Quantity <= 0 )
                {
                    m_ItemList.RemoveAt(index);
                }
            }
        }
    }

    public void RemoveRewardFromList( int a_index )
    {
        // An index at or beyond Count is ignored.
        if( m_ItemList != null && m_ItemList.Count > a_index )
        {
            m_ItemList.RemoveAt( a_index );
        }
    }

    public void ApplyVarianceToCashRewards()
    {
        foreach (RewardItem r in m_ItemList)
        {
            if (r.ItemCat == eItemCategory.CURRENCY && r.SubType1 == (int)eCurrencyType.CASH)
            {              
                // Adds a random share between minus and plus the configured percentage, truncated
                // toward zero. Example: quantity 100, variance 10, roll 5.5 gives 100 + (int)5.5 =
                // 105.
                int cashAdj = r.Quantity + (int)(((float)r.Quantity) * Random.Range(-GameManager.Instance.m_gameVariables.CashRewardVariancePercentage, GameManager.Instance.m_gameVariables.CashRewardVariancePercentage) / 100);
                r.Quantity = cashAdj;
            }
        }
    }

    public void ApplyProbabilityToReward()
    {
        // Makes a roulette pick over the items not already at 1. Gold currency and XP are forced
        // to 1 and take no part. The first other item whose running sum of probabilities reaches
        // the roll becomes 1. Example: A 0.3, B 0.7, roll 0.5 leaves A at 0.3 and sets B to 1. If
        // the sum stays below the roll, nothing is picked.
        float randomRewardChance = Random.Range(0.0f, 1.0f);
        float totalWeightage = 0f;
        bool rolled = false;

        for (int i = 0; i < m_ItemList.Count; i++)
        {
            if (m_ItemList[i].Probability == 1.0f)
                continue;

            if ((m_ItemList[i].ItemCat == eItemCategory.CURRENCY && m_ItemList[i].SubType1 == (int)eCurrencyType.GOLD) || m_ItemList[i].ItemCat == eItemCategory.XP)
                m_ItemList[i].Probability = 1.0f;
            else if (!rolled)
            {
                totalWeightage += m_ItemList[i].Probability;
                if (randomRewardChance <= totalWeightage)
                {
                    m_ItemList[i].Probability = 1.0f;
                    rolled = true;
                }
            }
        }

        // OrderByDescending keeps the existing order among equal probabilities, so guaranteed
        // items move to the front in their former order.
        m_ItemList = m_ItemList.OrderByDescending(o => o.Probability).ToList<RewardItem>();
    }

    public void ApplyChoiceNodeMultiplier()
    {
        foreach (RewardItem r in m_ItemList)
        {
            if (r.ItemCat == eItemCategory.CURRENCY || r.ItemCat == eItemCategory.XP)
            {
                // Scales and rounds to the nearest integer, so a quantity of 10 with multiplier
                // 1.5 becomes 15.
                float inc = r.Quantity * GameManager.Instance.m_gameVariables.StoryModeConfig.ChoiceNodeRewardMultiplier;
                r.Quantity = Mathf.RoundToInt(inc);
            }
        }
    }

    public void DisableSpecialRewardItems()
    {
        Debug.Log(" DisableSpecialRewardItems count = " + m_ItemList.Count);
        for (int j = 0; j < m_ItemList.Count; j++)
        {
            if (m_ItemList[j].ItemCat == eItemCategory.CURRENCY || m_ItemList[j].ItemCat == eItemCategory.XP)
            {
                m_ItemList[j].Probability = 1.0f;
            }
            else
            {
                // Probability 0 keeps the item out of GetValidRewardCount and, after the sort,
                // behind every currency and XP entry.
                m_ItemList[j].Probability = 0.0f;
            }
            Debug.Log(" m_ItemList[j].ItemCat = " + m_ItemList[j].ItemCat);
        }
        m_ItemList = m_ItemList.OrderByDescending(o => o.Probability).ToList<RewardItem>();
    }

    public int GetValidRewardCount()
    {
        int validRewardCount = 0;
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            if (m_ItemList[i].Probability == 1.0f)
            {
                validRewardCount++;
            }
        }
        return validRewardCount;
    }

    public bool ValidateReward()
    {
        // Only items other than currency and XP must sum to exactly 1, and a reward with none of
        // them is valid. Example: 0.5 and 0.5 pass, 0.5 and 0.25 fail, and a running sum above 1
        // fails at once.
        float probabilitySum = 0;

        bool isValidateSumOf1 = false;
        foreach (RewardItem rewardItem in m_ItemList)
        {
            if (rewardItem.ItemCat != eItemCategory.CURRENCY && rewardItem.ItemCat != eItemCategory.XP)
            {
                isValidateSumOf1 = true;
                probabilitySum += rewardItem.Probability;
                if (probabilitySum > 1.0f)
                    return false;
            }
        }
        if(isValidateSumOf1 == false)
            return true;


        return probabilitySum == 1.0f;
    }

}
