/*
 * Donation reward data. DonationRequestData is the editor asset, and DonationRequestDataWrapper
 * carries the same fields with the lookup. Each ItemRequestData group has XP, level and loyalty
 * ranges plus a filter that picks which range applies. Each group lists requests that pair a
 * RewardItem with a DonorReward. The lookup first keeps requests from groups whose chosen range
 * contains the donor's value, then returns the rewards of those whose item matches exactly.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This data should not be used during run time and should only be used to create/edit Data via the Editor and Serialize it.
/// </summary>
[CreateAssetMenu(fileName = "Donation Data", menuName = "Alliance/Donation Data File", order = 1)]
public class DonationRequestData : ScriptableObject
{
    public DonorConfig DonorConfig;
    public List<ItemRequestData> ItemRequestData = new List<ItemRequestData>();
}

[System.Serializable]
public class DonorConfig
{
    /// <summary>
    /// Holds three entries by default.
    /// </summary>
    public int[] DonorFilter = new int[3];
}

[System.Serializable]
public class DonorReward
{
    public long XPEarned;
    public long LoyaltyEarned;
}


[System.Serializable]
public class ItemRequestData
{
    public int MinXPRequired;
    public int MaxXPRequired;
    public int MinLevelRequired;
    public int MaxLevelRequired;
    public long MinLoyaltyRequired;
    public long MaxLoyaltyRequired;
    /// <summary>
    /// Chooses which of the three ranges above is tested. The other two ranges are ignored for this
    /// group.
    /// </summary>
    public eRequestFilter DonationFilter = eRequestFilter.LEVEL;
    public List<ItemRequest> ItemRequests = new List<ItemRequest>();
}

[System.Serializable]
public class ItemRequest
{
    public RewardItem Item;
    public DonorReward DonorReward;
}

[System.Serializable]
public class DonationRequestDataWrapper
{
    public DonorConfig DonorConfig;
    public List<ItemRequestData> ItemRequestData = new List<ItemRequestData>();

    /// <summary>
    /// The result is empty when nothing matches. It can hold several rewards when more than one
    /// eligible group lists the same item, and they come in group order.
    /// </summary>
    public List<DonorReward> GetDonorRewardForItem(RewardItem rewardItem, long xpValue, long loyaltyValue, int levelValue)
    {
        List<DonorReward> donorRewards = new List<DonorReward>();
        List<ItemRequest> elligibleRequests = new List<ItemRequest>();

        //Filter Item Requests
        for (int i = 0; i < ItemRequestData.Count; i++)
        {
            switch (ItemRequestData[i].DonationFilter)
            {
                case eRequestFilter.LEVEL:
                    if (Utility.ValueIsInBetweenInclusive(levelValue, ItemRequestData[i].MinLevelRequired, ItemRequestData[i].MaxLevelRequired))
                    {
                        elligibleRequests.AddRange(ItemRequestData[i].ItemRequests);
                    }
                    break;
                case eRequestFilter.XP:
                    if (Utility.ValueIsInBetweenInclusive((float)xpValue, ItemRequestData[i].MinXPRequired, ItemRequestData[i].MaxXPRequired))
                    {
                        elligibleRequests.AddRange(ItemRequestData[i].ItemRequests);
                    }
                    break;
                case eRequestFilter.TOTAL_LOYALTY:
                    if (Utility.ValueIsInBetweenInclusive((float)loyaltyValue, (float)ItemRequestData[i].MinLoyaltyRequired, (float)ItemRequestData[i].MaxLoyaltyRequired))
                    {
                        elligibleRequests.AddRange(ItemRequestData[i].ItemRequests);
                    }
                    // Filter values other than these three add no requests.
                    break;
            }
        }

        for (int i = 0; i < elligibleRequests.Count; i++)
        {
            // All four fields must be equal. A request for quantity 5 does not match an item of
            // quantity 3.
            if (rewardItem.ItemCat == elligibleRequests[i].Item.ItemCat
                && rewardItem.SubType1 == elligibleRequests[i].Item.SubType1
                && rewardItem.SubType2 == elligibleRequests[i].Item.SubType2
                && rewardItem.Quantity == elligibleRequests[i].Item.Quantity)
            {
                // Adds the configured DonorReward object itself, so changing an entry in the
                // result changes the configuration.
                donorRewards.Add(elligibleRequests[i].DonorReward);
            }
        }
        //Get Reward
        return donorRewards;
    }

}
