/*
 * Builds a reward from a given number of independently drawn random items.
 */
using UnityEngine;

public class RewardGenerator
{
    // a_seasonId is episode number sent from server 
    public Reward GetReward( int a_seasonId , int episodeId , int a_fightId , eDifficulty a_diffMode, int rewardItemCount)
    {
        Reward rwd = new Reward();

        // Only rewardItemCount shapes the result; the season, episode, fight and difficulty
        // arguments are not read. Items are appended without merging, so one category can appear
        // several times.
        for (int i = 0; i < rewardItemCount; i++)
        {
            RewardItem item = GetRandomRewardItem();
            rwd.AddRewardToList(item);
        }

        return rwd;
    }

    // Gets random reward item based on chances
    RewardItem GetRandomRewardItem()
    {
        RewardItem item =  new RewardItem() ;
        // The int overload of Random.Range excludes its upper bound, so any category from CURRENCY
        // up to but not including NUM can come out.
        item.ItemCat = (eItemCategory)UnityEngine.Random.Range( (int)eItemCategory.CURRENCY , (int)eItemCategory.NUM );

        // A category with no case here keeps the constructor defaults: subtypes 0, quantity 0,
        // probability 1. Upper bounds are exclusive here too, so cash is 10 to 29, refills 1 to 4,
        // the character SubType2 is 0 or 1, and shards are 20 to 39.
        switch( item.ItemCat )
        {
            case eItemCategory.CURRENCY:
                item.SubType1 = (int) eCurrencyType.CASH;
                item.Quantity = UnityEngine.Random.Range(10, 30);
                break;

            case eItemCategory.ENERGY_REFILLS:
                item.Quantity = UnityEngine.Random.Range(1, 5);
                break;

            case eItemCategory.CHARACTERS:
                item.SubType1 = 0;
                item.SubType2 = UnityEngine.Random.Range( 0 , 2 );
                item.Quantity = 1;
                break;

            case eItemCategory.CHAR_LEVELUP_MATERIAL :
                item.SubType1 = 1 ; 
                item.SubType2 = 1 ;
                item.Quantity = 1 ;
                break;

            case eItemCategory.CHAR_RANKUP_MATERIAL:
                item.SubType1 = 1;
                item.SubType2 = 2;
                item.Quantity = 1;
                break;

            case eItemCategory.HEAL_REVIVE_KIT:
                item.SubType1 = 0;
                item.Quantity = 1;
                break;

            case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                item.SubType1 = 0;
                item.Quantity = 1;
                break;

            case eItemCategory.BOOSTS:
                item.SubType1 = 1;
                item.Quantity = 1;
                break;
            
            case eItemCategory.GACHA:
                item.Quantity = 1;
                break;

            case eItemCategory.GACHA_SHARDS:
                item.Quantity = UnityEngine.Random.Range(20, 40);
                break;
        }

        return item;
    }
}
