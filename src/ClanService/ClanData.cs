/*
 * Serializable settings edited in the Unity inspector. They cover clan loyalty per battle, member
 * limits, creation cost, donation expiry and per-click donation count, plus per-trophy-bucket
 * donation rules that give a count for each item kind. Header and Space attributes only change the
 * inspector layout.
 */
using UnityEngine;
using System;
namespace ClanService
{
    [Serializable]
    public class ClanRulesData
    {
        [Header("Loyalty Details")][Space]
        public uint loyaltyPerVictory;               //loyalty expected per battle victory
        public uint loyaltyPerLoss;                  //loyalty expected per battle loss

        [Header("--------------------------------------------------")]
        [Space]
        [Header("Creation Rules")]
        public ClanCreatRules createRules;        

        [Header("Cost Details")]
        public NorneRex.eCurrency costType = NorneRex.eCurrency.Cash;
        /// <summary>
        /// Charged in the currency chosen by costType.
        /// </summary>
        public int cost = 1000;

        [Header("--------------------------------------------------")]
        [Header("Donation Rules")]
        [Space][Header("Request expiry time (in seconds)")]
        public long donatedCardExpiry = 8640;   //in seconds time of expiry of request
        [Space][Header("Amount donatable at a time")]
        public int oneClickdonatecount = 1;           //how many cards can be donated by one click.

    }
    [Serializable]
    public class DonationRequestRule
    {
        public string slotID;

        [Header("                                    Min                   Max")]
        public Vector2 MinMaxLevel; //For which trophy counts does this rule apply to

        public int healKit;
        public int reviveKit;
        public int boost;

        /// <summary>
        /// Minimum is inclusive and maximum is exclusive. With x 0 and y 100, trophy counts 0 and
        /// 99 match but 100 does not.
        /// </summary>
        public bool IsInsideMyBucket(int trophyCount)
        {
            return trophyCount >= MinMaxLevel.x && trophyCount < MinMaxLevel.y;
        }
        /// <summary>
        /// Categories other than heal/revive kits and boosts give 0.
        /// </summary>
        public int GetCardCount(RewardItem item)
        {
            switch (item.ItemCat)
            {
                case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                    // Matches by substring of the subtype's enum name. HEAL is tested first, so a
                    // name containing both words returns healKit.
                    if (((eAllianceHealKitType)item.SubType1).ToString().Contains("HEAL"))
                        return healKit;
                    else if (((eAllianceHealKitType)item.SubType1).ToString().Contains("REVIVE"))
                        return reviveKit;
                    return 0;
                case eItemCategory.BOOSTS:
                    return boost;
            }
            return 0;
        }

    }
    [Serializable]
    public class ClanCreatRules
    {
        [Header("Max members per Clan")][Space]
        public int clanMaxMembers;
        [Header("Min members per Clan")][Space]
        public int clanMinMembers;
    }
}
