/*
 * Defines serializable configuration holders for episode AI weights, class and belt bonuses, and
 * PvP find cost, reward, cooldown and matchmaking settings, plus ItemInfo, one descriptor that
 * many item sources are converted into. Each ItemInfo constructor reads its source's category and
 * subtypes, looks up derived numbers such as heal values, energy units or tiers from
 * GameManager.Instance.MyWareHouse or static collection helpers, and then writes everything
 * through SetItem. The Equals overloads and Compare then match and sort those descriptors.
 * StashItemInfo pairs one descriptor with an owned item and its stash index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only public fields and no logic. Fields with initializers give a new instance its defaults, and
/// the rest start at zero or false. The same kinds of weights and limits repeat under Story, Event,
/// Versus, Rivals and Alliance prefixes, alongside unprefixed general ones.
/// </summary>
[System.Serializable]
// These configs depict different types of games. (1v1, Free for All, Tag Team) 
// This is an Episode AI Config 
public class EPISODE_AI_CONFIG
{
	public bool UseNewAIDifficulty;		
	public float StoryNewWinLossWeight;
	public int StoryNewMaxWinLossDiff;
	public float StoryNewAIRandomWeight;
	public float EventNewWinLossWeight;
	public int EventNewMaxWinLossDiff;
	public float EventNewXpLevelWeight;
	public float VersusNewXpLevelWeight;
	public float VersusNewDifficultyWeight;
	public float RivalsNewXpLevelWeight;
	public float RivalsNewDifficultyWeight;
	public float AllianceRivalsNewXpLevelWeight;
	public float AllianceRivalsNewDifficultyWeight;
    public float ClassBonusWeight;
    public float AIDiffSetWeight;
    public float AIRandomWeight;
	public int CharRatingDiffMin;
    public float CharStar1Diff;

    //Event
    public float EventClassBonusWeight;
    public float EventAIDiffSetWeight;
    public float EventAIRandomWeight;
    public int EventCharRatingDiffMin;

    //Versus
    public float VersusClassBonusWeight;
    public float VersusAIDiffSetWeight;
    public float VersusAIRandomWeight;
    public float VersusLastChancePercent;
    public int VersusMinWinLossStreak;
    public int VersusCharRatingDiffMin;

    //Rivals
    public float RivalsClassBonusWeight;
    public float RivalsAIDiffSetWeight;
    public float RivalsAIRandomWeight;
    public int RivalsMinWinLossStreak;
    public int RivalsCharRatingDiffMin;

    //Alliance
    public float AllianceClassBonusWeight;
    public float AllianceAIDiffSetWeight;
    public float AllianceAIRandomWeight;
    public int AllianceCharRatingDiffMin;
    /// <summary>
    /// MinCombinedRating and MaxCombinedRating default to 70 and 225. The remaining initialized
    /// fields below also hold their defaults until another value is assigned or deserialized.
    /// </summary>
    public int MinCombinedRating = 70;
    public int MaxCombinedRating = 225;

    public float StoryNewWinRateWeight = 0.1f;
    public float StoryNewStreakWeight = 1.0f;
    public int StoryNewMaxStreak = 10;
    public float StoryNewXpLevelWeight = 0.2f;
    public float StoryNewRatingDiffWeight = 0.75f;
    public float StoryNewOppRatingWeight = 0.25f;
    public float StoryNewDifficultyWeight = 0.2f;
    public float StoryNewStarDiffWeight = 0.1f;
    public float StoryNewStarRatingWeight = 0.4f;
    
    public float EventNewWinRateWeight = 0.2f;
    public float EventNewStreakWeight = 1.0f;
    public int EventNewMaxStreak = 10;
    public float EventNewRatingDiffWeight = 0.6f;
    public float EventNewOppRatingWeight = 0.1f;
    public float EventNewDifficultyWeight = 0.2f;
    public float EventNewStarDiffWeight = 0.4f;
    public float EventNewStarRatingWeight = 0.1f;
    public float EventNewAIRandomWeight = 0.05f;
    
    public float VersusNewWinRateWeight = 0.3f;
    public float VersusNewStreakWeight = 0.4f;
    public float VersusNewWinLossWeight = 0.6f;
    public int VersusNewMaxStreak = 10;
    public int VersusNewMaxWinLossDiff = 50;
    public float VersusNewRatingDiffWeight = 0.6f;
    public float VersusNewOppRatingWeight = 0.5f;
    public float VersusNewStarDiffWeight = 0.2f;
    public float VersusNewStarRatingWeight = 0.1f;
    public float VersusNewAIRandomWeight = 0.1f;
    
    public float RivalsNewWinRateWeight = 0.3f;
    public float RivalsNewStreakWeight = 0.4f;
    public float RivalsNewWinLossWeight = 0.6f;
    public int RivalsNewMaxStreak = 10;
    public int RivalsNewMaxWinLossDiff = 50;
    public float RivalsNewRatingDiffWeight = 0.5f;
    public float RivalsNewOppRatingWeight = 0.1f;
    public float RivalsNewStarDiffWeight = 0.1f;
    public float RivalsNewStarRatingWeight = 0.1f;
    public float RivalsNewAIRandomWeight = 0.1f;
    
    public float AllianceRivalsNewWinRateWeight = 0.3f;
    public float AllianceRivalsNewStreakWeight = 0.4f;
    public float AllianceRivalsNewWinLossWeight = 0.6f;
    public int AllianceRivalsNewMaxStreak = 10;
    public int AllianceRivalsNewMaxWinLossDiff = 50;
    public float AllianceRivalsNewRatingDiffWeight = 0.5f;
    public float AllianceRivalsNewOppRatingWeight = 0.1f;
    public float AllianceRivalsNewStarDiffWeight = 0.1f;
    public float AllianceRivalsNewStarRatingWeight = 0.1f;
    public float AllianceRivalsNewAIRandomWeight = 0.1f;

    public float WinLossStreakWeight = 0.3f;
	public float XpLevelWeight = 0.1f;
	public float RatingDiffWeight = 0.2f;
	public float OppRatingWeight = 0.25f;
	public float StarRatingWeight = 0.1f;
	public float EpisodeIndexWeight = 0.05f;
	public float DifficultyWeight = 0.05f;
	/// <summary>
	/// The general streak bounds default to a symmetric -6 to 6, while the Event pair below
	/// defaults to -1 to 7.
	/// </summary>
	public int MinWinLossStreak = -6;
	public int MaxWinLossStreak = 6;
	public int CharRatingDiffMax = 250;
	public int CharRatingOppMin = 50;
	public int CharRatingOppMax = 2000;
	/// <summary>
	/// The star diff defaults step up evenly as 0.33, 0.66 and 1.0, and CharStar1Diff above has no
	/// initializer, so it starts at 0.
	/// </summary>
	public float CharStar2Diff = 0.33f;
	public float CharStar3Diff = 0.66f;
	public float CharStar4Diff = 1.0f;
    public float CharStarHeroDiff = 0.5f;
    public int XPLevelMin = 1;
    public int XPLevelMax = 20;
 
    public float EventWinLossStreakWeight = 0.3f;
    public float EventXpLevelWeight = 0.1f;
    public float EventRatingDiffWeight = 0.2f;
    public float EventOppRatingWeight = 0.25f;
    public float EventStarRatingWeight = 0.1f;
    public float EventEpisodeIndexWeight = 0.05f;
    public float EventDifficultyWeight = 0.05f;
    public int EventMinWinLossStreak = -1;
    public int EventMaxWinLossStreak = 7;
    public int EventCharRatingDiffMax = 250;
  
    public float VersusWinLossStreakWeight = 0.3f;
    public float VersusXpLevelWeight = 0.1f;
    public float VersusRatingDiffWeight = 0.2f;
    public float VersusOppRatingWeight = 0.25f;
    public float VersusStarRatingWeight = 0.1f;
    public float VersusDifficultyWeight = 0.05f;
    public int VersusMaxWinLossStreak = 5;
    public int VersusCharRatingDiffMax = 250;


    public float RivalsWinLossStreakWeight = 0.3f;
    public float RivalsXpLevelWeight = 0.1f;
    public float RivalsRatingDiffWeight = 0.2f;
    public float RivalsOppRatingWeight = 0.25f;
    public float RivalsStarRatingWeight = 0.1f;
    public float RivalsDifficultyWeight = 0.05f;
    public int RivalsMaxWinLossStreak = 5;
    public int RivalsCharRatingDiffMax = 250;

    public float AllianceWinLossStreakWeight = 0.3f;
    public float AllianceXpLevelWeight = 0.1f;
    public float AllianceRatingDiffWeight = 0.2f;
    public float AllianceOppRatingWeight = 0.25f;
    public float AllianceStarRatingWeight = 0.1f;
    public float AllianceEpisodeIndexWeight = 0.05f;
    public float AllianceDifficultyWeight = 0.05f;
    public int AllianceMinWinLossStreak = -6;
    public int AllianceMaxWinLossStreak = 6;
    public int AllianceCharRatingDiffMax = 250;
}


// This is a Class Bonus Config
[System.Serializable]
public class CLASS_BONUS_CONFIG
{
    /// <summary>
    /// Holds two StatBoost values side by side, one named positive and one named negative, with
    /// nothing here that applies them.
    /// </summary>
    public StatBoost PositiveBonus;
    public StatBoost NegativeBonus;
}

// This is a Belt Power Config
[System.Serializable]
public class BELT_BONUS_CONFIG
{
    /// <summary>
    /// A plain pair of numbers, a float multiplier and an int duration, with no defaults, so both
    /// start at 0.
    /// </summary>
    public float Multiplier;
    public int ActiveDuration;
}

// This is a pvp config
[System.Serializable]
public class PVP_CONFIG
{
	public NorneRex.eCurrency CooldownCostType;
	/// <summary>
	/// CooldownTime defaults to 240, and the scaling range 300 to 7200 matches the 1Star and 4Star
	/// defaults below.
	/// </summary>
	public int CooldownTime = 240;
	public float CooldownCostAmountPerMinute = 0.5f;
	public bool useCoolDownScaling = true;
	public float CoolDownTimeMin = 300f;
	public float CoolDownTimeMax = 7200f;
	public float CoolDownXPMin = 5f;
	public float CoolDownXPMax = 20f;
	public int CoolDown1Star = 300;                //300 is 5 minutes
	public int CoolDown2Star = 1800;
	public int CoolDown3Star = 3600;
	public int CoolDown4Star = 7200;
	public int CoolDownHero = 1800;
}

// This is a 1v1 match config
[System.Serializable]
public class PVP_1v1_CONFIG
{
    /// <summary>
    /// Find cost defaults to 10 Cash. The min and max pairs below default to symmetric ranges
    /// around zero, such as -50 to 50 for rating and points and -25 to 25 for shards.
    /// </summary>
    public NorneRex.eCurrency FindCostType = NorneRex.eCurrency.Cash;
    public int FindCostAmount = 10;
    public int BaseRespectPoints = 100;
    public int BaseShards = 125;
    public float MinRating = -50.0f;
    public float MaxRating = 50.0f;
    public float PointsMin = -50f;
    public float PointsMax = 50f;
    public float ShardsMin = -25f;
    public float ShardsMax = 25f;
    public float BotsRatingvariation = 0.1f;
    public float PlayerMatchMakingVariations = 0.1f;
    public string ModeBgImageNameOrURL;
}

// This is a Tag Team Game Config
[System.Serializable]
public class PVP_TAG_CONFIG
{
    public NorneRex.eCurrency FindCostType = NorneRex.eCurrency.Cash;
    public int FindCostAmount = 10;
    public int BaseRespectPoints = 100;
    public int BaseShards = 125;
    public float MinRating = -50.0f;
    public float MaxRating = 50.0f;
    public float PointsMin = -50f;
    public float PointsMax = 50f;
    public float ShardsMin = -25f;
    public float ShardsMax = 25f;
    /// <summary>
    /// The winstreak cap of 10 and step of 0.1 are plain numbers here, with no code in this class
    /// that combines them.
    /// </summary>
    public int MaxCapWinsteakMultiplier_Tag = 10;
    public float WinsteakMultiplier_Tag = 0.1f;
    /// <summary>
    /// Starts as an empty list, so a newly constructed config has no multiplier rows until some are
    /// added or deserialized.
    /// </summary>
    public List<PVP_TAG_MULTIPLIERS> TagMultiplerTable = new List<PVP_TAG_MULTIPLIERS>();
}

// This is a Rivals match config
[System.Serializable]
public class PVP_RIVALS_CONFIG
{
    public NorneRex.eCurrency FindCostType = NorneRex.eCurrency.Cash;
    public int FindCostAmount = 10;
    public int BaseRespectPoints = 100;
    public int BaseShards = 125;
    public float MinRating = -50.0f;
    public float MaxRating = 50.0f;
    public float PointsMin = -50f;
    public float PointsMax = 50f;
    public float ShardsMin = -25f;
    public float ShardsMax = 25f;

    /// <summary>
    /// Beyond the fields shared with the 1v1 and tag configs, Rivals adds a node traversal cost
    /// (default 1) and a level requirement (default 5).
    /// </summary>
    public int NodeTraversalCost = 1;
    public float BotsRatingvariation = 0.1f;
    public float PlayerMatchMakingVariations = 0.1f;

    public int LevelRequirement = 5;
    public string ModeBgImageNameOrURL;
}

/// <summary>
/// One row of PVP_TAG_CONFIG.TagMultiplerTable, holding an int winsteak key and a float multiplier
/// with a min/max range.
/// </summary>
[System.Serializable]
public class PVP_TAG_MULTIPLIERS
{
    public int Winsteak;
    public float Multiplier;
    public float MinRange;
    public float MaxRange;
}

/// <summary>
/// Pairs an XP level with an energy amount, as two ints with no defaults.
/// </summary>
[System.Serializable]
public class PLAYER_ENERGY
{
    public int PlayerXPLevel;
    public int PlayerEnergy;
}

/// <summary>
/// AllowedCountries is kept as a single string, and this class does not parse it.
/// </summary>
[System.Serializable]
public class ALLIANCE_DATA
{
    public bool AllowInAllCountries;
    public string AllowedCountries;
}

/// <summary>
/// Reduces rewards, gacha drops, store entries and owned inventory records to the same eight
/// fields. The source-based constructors set QuantityMax to 0, while the owned-item constructors
/// copy that item's inventory cap into it.
/// </summary>
public class ItemInfo
{
	public eItemCategory Item;
	public int Subtype1;
	public int Subtype2;
	public int Value;
	public int Quantity;
	public int QuantityMax;
	public int Tier;
	/// <summary>
	/// Among the constructors, only the GachaItem one copies a flag from its source (isRecursive).
	/// Every other constructor sets this to false.
	/// </summary>
	public bool Recursive;

	/// <summary>
	/// Builds a descriptor directly from raw values. Quantity is fixed at 1 and QuantityMax at 0,
	/// and Value is 0 unless v is passed.
	/// </summary>
	public ItemInfo(eItemCategory i, int s1 = 0, int s2 = 0, int v = 0, int t = 0)
	{
		SetItem(i, s1, s2, v);
		Quantity = 1;
		QuantityMax = 0;
		Tier = t;
		Recursive = false;
	}

	/// <summary>
	/// Converts a reward entry, filling Value and Tier according to its category. Categories with
	/// no case, and CHAR_OUTFIT, keep Value 0, Tier 0 and the reward's own Quantity.
	/// </summary>
	public ItemInfo(RewardItem i)
	{
		int _Value = 0;
		int _Quantity = i.Quantity;
		int _Tier = 0;

		//set item based on which type
		switch (i.ItemCat)
		{
            case eItemCategory.CHARACTERS:
                {
                    // Characters take their tier straight from SubType2, so a reward with SubType2
                    // = 3 yields Tier 3.
                    _Tier = i.SubType2;
                    break;
                }

            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                {
                    // Value becomes the XP of the level-up material found by tier (SubType1) and
                    // color (SubType2), truncated to int by the cast.
                    _Value = (int)GameManager.Instance.MyWareHouse.MyLevelUpCollection.GetLevelUpMaterial((eTierType)i.SubType1, (eCharacterColors)i.SubType2).m_xp;
                    _Tier = i.SubType1;
                    break;
                }
            case eItemCategory.CHAR_RANKUP_MATERIAL:
                {
                    _Tier = i.SubType1;
                    break;
                }
            case eItemCategory.CURRENCY:
                {
                    // The amount moves from Quantity into Value and Quantity collapses to 1, so
                    // 500 of a currency becomes Value 500, Quantity 1. Equals relies on this when
                    // it ignores Value for CURRENCY and XP.
                    _Value = i.Quantity;
                    _Quantity = 1;
                    break;
                }
            case eItemCategory.XP:
            case eItemCategory.ALLIANCE_LOYALTY_POINTS:
                {
                    _Value = i.Quantity;
                    _Quantity = 1;
                    break;
                }
            case eItemCategory.HEAL_REVIVE_KIT:
                {
                    _Value = (int)GameManager.Instance.MyWareHouse.MyHealKitMasterCollection.GetHealReviveKitRef((eHealKitType)i.SubType1).m_HealValue;
                    // This overwrites the source's SubType2 with the kit's value type before
                    // SetItem reads it, so the stored Subtype2 reflects the kit definition rather
                    // than the incoming subtype.
                    i.SubType2 = (int)GameManager.Instance.MyWareHouse.MyHealKitMasterCollection.GetHealReviveKitRef((eHealKitType)i.SubType1).m_HealReviveKitValueType;
                    _Tier = HealthReviveKitCollection.GetHealKitTier((eHealKitType)i.SubType1);
                    break;
                }
            case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                {
                    _Value = (int)GameManager.Instance.MyWareHouse.MyAllianceHealKitMasterCollection.GetAllianceHealReviveKitRef((eAllianceHealKitType)i.SubType1).m_HealValue;
                    i.SubType2 = (int)GameManager.Instance.MyWareHouse.MyAllianceHealKitMasterCollection.GetAllianceHealReviveKitRef((eAllianceHealKitType)i.SubType1).m_AllianceHealReviveKitValueType;
                    _Tier = AllianceHealthReviveKitCollection.GetAllianceHealKitTier((eAllianceHealKitType)i.SubType1);
                    break;
                }
            case eItemCategory.ENERGY_REFILLS:
                {
                    // Any SubType2 outside 0..2 is forced to 0 before the lookup, so SubType2 = 5
                    // or -1 is read as mode 0.
                    if (i.SubType2 < 0 || i.SubType2 >= 3)			//IAP is only mode that can be bought, catching errors
                    {
                        i.SubType2 = 0;
                    }

                    // Value is the refill's energy units for that type and mode, and Tier comes
                    // from the static tier helper, which is keyed on type only.
                    _Value = (int)GameManager.Instance.MyWareHouse.MyEnergyRefillsCollection.GetEnergyRefillsRef((eEnergyRefillsTypes)i.SubType1, (eEnergyMode)i.SubType2).m_EnergyUnits;
                    _Tier = EnergyRefillsCollection.GetEnergyRefillTier((eEnergyRefillsTypes)i.SubType1);
                    break;
                }
            case eItemCategory.BOOSTS:
                {
                    _Tier = BoostCollection.GetBoostTier((eBoostID)i.SubType1);					
					break;
				}
            case eItemCategory.CHAR_OUTFIT:
                {
                    break;
                }
        }

		// SetItem runs after the switch so that any rewritten SubType2 and the computed Value are
		// the ones stored.
		SetItem(i.ItemCat, i.SubType1, i.SubType2, _Value);
		Quantity = _Quantity;
		QuantityMax = 0;
		Tier = _Tier;
		Recursive = false;
	}

    /// <summary>
    /// Follows the same per-category mapping as the reward constructor, but it has no
    /// ALLIANCE_LOYALTY_POINTS case and it copies the drop's isRecursive flag.
    /// </summary>
    public ItemInfo(GachaItem i)
    {
        int _Value = 0;
        int _Quantity = i.Quantity;
        int _Tier = 0;

        //set item based on which type
        switch (i.ItemCat)
        {
            case eItemCategory.CHARACTERS:
                {
                    _Tier = i.SubType2;
                    break;
                }

            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                {
                    _Value = (int)GameManager.Instance.MyWareHouse.MyLevelUpCollection.GetLevelUpMaterial((eTierType)i.SubType1, (eCharacterColors)i.SubType2).m_xp;
                    _Tier = i.SubType1;
                    break;
                }
            case eItemCategory.CHAR_RANKUP_MATERIAL:
                {
                    _Tier = i.SubType1;
                    break;
                }
            case eItemCategory.CURRENCY:
                {
                    _Value = i.Quantity;
                    _Quantity = 1;
                    break;
                }
            // XP is collapsed like currency, so the amount ends up in Value with Quantity 1.
            case eItemCategory.XP:
                {
                    _Value = i.Quantity;
                    _Quantity = 1;
                    break;
                }
            case eItemCategory.HEAL_REVIVE_KIT:
                {
                    _Value = (int)GameManager.Instance.MyWareHouse.MyHealKitMasterCollection.GetHealReviveKitRef((eHealKitType)i.SubType1).m_HealValue;
                    i.SubType2 = (int)GameManager.Instance.MyWareHouse.MyHealKitMasterCollection.GetHealReviveKitRef((eHealKitType)i.SubType1).m_HealReviveKitValueType;
                    _Tier = HealthReviveKitCollection.GetHealKitTier((eHealKitType)i.SubType1);
                    break;
                }
            case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                {
                    _Value = (int)GameManager.Instance.MyWareHouse.MyAllianceHealKitMasterCollection.GetAllianceHealReviveKitRef((eAllianceHealKitType)i.SubType1).m_HealValue;
                    i.SubType2 = (int)GameManager.Instance.MyWareHouse.MyAllianceHealKitMasterCollection.GetAllianceHealReviveKitRef((eAllianceHealKitType)i.SubType1).m_AllianceHealReviveKitValueType;
                    _Tier = AllianceHealthReviveKitCollection.GetAllianceHealKitTier((eAllianceHealKitType)i.SubType1);
                    break;
                }
            case eItemCategory.ENERGY_REFILLS:
                {
                    if (i.SubType2 < 0 || i.SubType2 >= 3)			//IAP is only mode that can be bought, catching errors
                    {
                        i.SubType2 = 0;
                    }

                    _Value = (int)GameManager.Instance.MyWareHouse.MyEnergyRefillsCollection.GetEnergyRefillsRef((eEnergyRefillsTypes)i.SubType1, (eEnergyMode)i.SubType2).m_EnergyUnits;
                    _Tier = EnergyRefillsCollection.GetEnergyRefillTier((eEnergyRefillsTypes)i.SubType1);
                    break;
                }
            case eItemCategory.BOOSTS:
                {
                    _Tier = BoostCollection.GetBoostTier((eBoostID)i.SubType1);
                    break;
                }
			case eItemCategory.CHAR_OUTFIT:
				{
					break;
				}
		}

        SetItem(i.ItemCat, i.SubType1, i.SubType2, _Value);
        Quantity = _Quantity;
        QuantityMax = 0;
        Tier = _Tier;
        Recursive = i.isRecursive;
    }
    
    /// <summary>
    /// Builds a descriptor for a store entry. The base quantity comes from the referenced store
    /// item, and the entry's SubType and ItemCat drive the category mapping.
    /// </summary>
    public ItemInfo(StoreDataItem i ,bool display)
    {
        IStore storeItem = i.m_StoreItemRef;

        int _Value = 0;
        int _Quantity = storeItem.Quantity;

        int bonusQuantity;
        // The bonus counts only while m_bQtyBonusActive is set. For example, a base of 100 with an
        // active bonus of 20 gives 120, and an inactive bonus gives 100.
        if (i.m_bQtyBonusActive)
            bonusQuantity = i.m_QtyBonus;
        else
            bonusQuantity = 0;

        _Quantity = _Quantity + bonusQuantity;
            
        int _Tier = 0;

        //set item based on which type
        switch (i.ItemCat)
        {
            case eItemCategory.CHARACTERS:
                {
                    _Tier = i.SubType2;
                    break;
                }

            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                {
                    _Value = (int)GameManager.Instance.MyWareHouse.MyLevelUpCollection.GetLevelUpMaterial((eTierType)i.SubType1, (eCharacterColors)i.SubType2).m_xp;
                    _Tier = i.SubType1;
                    break;
                }
            case eItemCategory.CHAR_RANKUP_MATERIAL:
                {
                    _Tier = i.SubType1;
                    break;
                }
            case eItemCategory.CURRENCY:
            case eItemCategory.XP:
                {
                    // The amount moves into Value only when display is true, so Value 120 with
                    // Quantity 1 for display. Otherwise Value stays 0 and Quantity keeps the full
                    // 120.
                    if (display)
                    {
                        _Value = _Quantity;
                        _Quantity = 1;
                    }

                    break;
                }
            case eItemCategory.HEAL_REVIVE_KIT:
                {
                    _Value = (int)GameManager.Instance.MyWareHouse.MyHealKitMasterCollection.GetHealReviveKitRef((eHealKitType)i.SubType1).m_HealValue;
					i.SubType2 = (int)GameManager.Instance.MyWareHouse.MyHealKitMasterCollection.GetHealReviveKitRef((eHealKitType)i.SubType1).m_HealReviveKitValueType;
					_Tier = HealthReviveKitCollection.GetHealKitTier((eHealKitType)i.SubType1);
                    break;
                }
            case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                {
                    _Value = (int)GameManager.Instance.MyWareHouse.MyAllianceHealKitMasterCollection.GetAllianceHealReviveKitRef((eAllianceHealKitType)i.SubType1).m_HealValue;
                    i.SubType2 = (int)GameManager.Instance.MyWareHouse.MyAllianceHealKitMasterCollection.GetAllianceHealReviveKitRef((eAllianceHealKitType)i.SubType1).m_AllianceHealReviveKitValueType;
                    _Tier = AllianceHealthReviveKitCollection.GetAllianceHealKitTier((eAllianceHealKitType)i.SubType1);
                    break;
                }
            case eItemCategory.ENERGY_REFILLS:
                {
                   
                    if (i.SubType2 < 0 || i.SubType2 >= 3)			//IAP is only mode that can be bought, catching errors
                    {
                        i.SubType2 = 0;
                    }

                    _Value = (int)GameManager.Instance.MyWareHouse.MyEnergyRefillsCollection.GetEnergyRefillsRef((eEnergyRefillsTypes)i.SubType1, (eEnergyMode)i.SubType2).m_EnergyUnits;
                    _Tier = EnergyRefillsCollection.GetEnergyRefillTier((eEnergyRefillsTypes)i.SubType1);
                    break;
                }
            case eItemCategory.BOOSTS:
                {
                    _Tier = BoostCollection.GetBoostTier((eBoostID)i.SubType1);
                    break;
                }
			case eItemCategory.CHAR_OUTFIT:
				{
					break;
				}
        }

        SetItem(i.ItemCat, i.SubType1, i.SubType2, _Value);
        Quantity = _Quantity;
        QuantityMax = 0;
        Tier = _Tier;
        Recursive = false;
    }

	/// <summary>
	/// Describes an owned level-up material: tier goes to Subtype1 and Tier, color goes to
	/// Subtype2, material XP goes to Value, and QuantityMax is the material's cap.
	/// </summary>
	public ItemInfo(OwnedLevelUpMaterial levelMat)
	{
		SetItem(levelMat.m_eCategory, (int)levelMat.m_LevelUpMaterial.m_tier, (int)levelMat.m_LevelUpMaterial.m_color, (int)levelMat.m_LevelUpMaterial.m_xp);
		Quantity = 1;
		QuantityMax = (int)levelMat.m_LevelUpMaterial.m_maxQty;
		Tier = (int)levelMat.m_LevelUpMaterial.m_tier;
		Recursive = false;
	}

	/// <summary>
	/// Rank-up materials store tier and material type only, so Value stays at SetItem's default of
	/// 0.
	/// </summary>
	public ItemInfo(OwnedRankUpMaterial rankMat)
	{
		SetItem(rankMat.m_eCategory, (int)rankMat.m_RankUpMaterial.m_tier, (int)rankMat.m_RankUpMaterial.m_MatType);
		Quantity = 1;
		QuantityMax = (int)rankMat.m_RankUpMaterial.m_maxQty;
		Tier = (int)rankMat.m_RankUpMaterial.m_tier;
		Recursive = false;
	}
    
    /// <summary>
    /// Subtype1 holds the raw rarity, while Tier is rarity plus one, so a rarity that casts to 0
    /// shows as Tier 1. The three skill material constructors below follow the same pattern.
    /// </summary>
    public ItemInfo(OwnedOverDriveMaterial odMat)
    {
        SetItem(odMat.m_eCategory, (int)odMat.m_OverDriveMaterial.m_eRarity, (int)odMat.m_OverDriveMaterial.m_eWrestlerCat);
        Quantity = 1;
        QuantityMax = (int)odMat.m_OverDriveMaterial.m_maxQty;
        Tier = (int)odMat.m_OverDriveMaterial.m_eRarity + 1;
        Recursive = false;
    }

    public ItemInfo(OwnedSmashingSkillMaterial skillSmashMat)
    {
        SetItem(skillSmashMat.m_eCategory, (int)skillSmashMat.m_SmashingSkillMaterial.m_eRarity, (int)skillSmashMat.m_SmashingSkillMaterial.m_eWrestlerCat);
        Quantity = 1;
        QuantityMax = (int)skillSmashMat.m_SmashingSkillMaterial.m_maxQty;
        Tier = (int)skillSmashMat.m_SmashingSkillMaterial.m_eRarity + 1;
        Recursive = false;
    }
    public ItemInfo(OwnedStyleSkillMaterial styleSkillMat)
    {
        SetItem(styleSkillMat.m_eCategory, (int)styleSkillMat.m_StyleSkillMaterial.m_eRarity, (int)styleSkillMat.m_StyleSkillMaterial.m_eWrestlerCat);
        Quantity = 1;
        QuantityMax = (int)styleSkillMat.m_StyleSkillMaterial.m_maxQty;
        Tier = (int)styleSkillMat.m_StyleSkillMaterial.m_eRarity + 1;
        Recursive = false;
    }

    public ItemInfo(OwnedStealSkillMaterial skillStealMat)
    {
        SetItem(skillStealMat.m_eCategory, (int)skillStealMat.m_StealSkillMaterial.m_eRarity, (int)skillStealMat.m_StealSkillMaterial.m_eWrestlerCat);
        Quantity = 1;
        QuantityMax = (int)skillStealMat.m_StealSkillMaterial.m_maxQty;
        Tier = (int)skillStealMat.m_StealSkillMaterial.m_eRarity + 1;
        Recursive = false;
    }
    
    /// <summary>
    /// Subtype1 and Subtype2 hold the refill type and mode as stored on the owned record, without
    /// the 0..2 clamp that the reward, gacha and store paths apply.
    /// </summary>
    public ItemInfo(OwnedEnergyRefills energyRefill)
    {
        SetItem(energyRefill.m_eCategory, (int)energyRefill.m_eEnergyRefillsTypes, (int)energyRefill.m_eEnergyMode, (int)energyRefill.m_EnergyRefillsRef.m_EnergyUnits);
        Quantity = 1;
        QuantityMax = (int)energyRefill.m_EnergyRefillsRef.m_MaxUnits;
        Tier = (int)EnergyRefillsCollection.GetEnergyRefillTier(energyRefill.m_eEnergyRefillsTypes);
        Recursive = false;
    }

    public ItemInfo(OwnedHealReviveKit healRevive) 
    {
        SetItem(healRevive.m_eCategory, (int)healRevive.m_eHealthKitType, (int)healRevive.m_HealthKitRef.m_HealReviveKitValueType, (int)healRevive.m_HealthKitRef.m_HealValue);
        Quantity = 1;
        QuantityMax = (int)healRevive.m_HealthKitRef.m_HealReviveKitMaxLimit;
        Tier = (int)HealthReviveKitCollection.GetHealKitTier(healRevive.m_eHealthKitType);
        Recursive = false;
    }

    public ItemInfo(AllianceOwnedHealReviveKit healRevive)
    {
        SetItem(healRevive.m_eCategory, (int)healRevive.m_eAllianceHealthKitType, (int)healRevive.m_AllianceHealthKitRef.m_AllianceHealReviveKitValueType, (int)healRevive.m_AllianceHealthKitRef.m_HealValue);
        Quantity = 1;
        QuantityMax = (int)healRevive.m_AllianceHealthKitRef.m_AllianceHealReviveKitMaxLimit;
        Tier = (int)AllianceHealthReviveKitCollection.GetAllianceHealKitTier(healRevive.m_eAllianceHealthKitType);
        Recursive = false;
    }

    public ItemInfo(OwnedBoostInfo boost) 
    {
        SetItem(boost.m_eCategory, (int)boost.m_eBoostID, (int)boost.m_BoostBaseRef.m_eBoostType);
        Quantity = 1;
        QuantityMax = (int)boost.m_BoostBaseRef.m_InventoryMaxCount;
        Tier = (int)BoostCollection.GetBoostTier(boost.m_eBoostID);
        Recursive = false;
    }

    /// <summary>
    /// Only the difficulty type is stored. Tier is never assigned, so it keeps the int default of
    /// 0.
    /// </summary>
    public ItemInfo(OwnedAutoWinTicket ownedTicket)
    {
        SetItem(ownedTicket.m_eCategory, (int)ownedTicket.m_AutoWinTicket.m_diffType);
        Quantity = 1;
        QuantityMax = (int)ownedTicket.m_AutoWinTicket.m_maxQty;
        Recursive = false;
    }

	/// <summary>
	/// Outfits store -1 in both Subtype2 and Tier, and QuantityMax comes from the warehouse-wide
	/// outfit cap rather than from the owned record.
	/// </summary>
	public ItemInfo(OwnedCharOutfit ownedoutfit)
	{
		SetItem(ownedoutfit.m_eCategory, (int)ownedoutfit.m_Outfit.m_eOutFitID, -1);
		Quantity = 1;
		QuantityMax = (int)GameManager.Instance.MyWareHouse.CharOutFits.m_InventoryMaxCount;
		Tier = -1;
		Recursive = false;
	}

    /// <summary>
    /// Sets only the identity and Value fields. Arguments that are left out become 0, so callers
    /// that pass two or three arguments get Value 0.
    /// </summary>
    public void SetItem(eItemCategory i, int s1 = 0, int s2 = 0, int v = 0)
	{
		Item = i;
		Subtype1 = s1;
		Subtype2 = s2;
		Value = v;
	}
    
	/// <summary>
	/// For CURRENCY and XP, Value is left out of the match, so 100 and 500 of the same currency
	/// subtype are equal. Every other category must also agree on Value.
	/// </summary>
	public override bool Equals(object obj)
	{
		var compare = obj as ItemInfo;
		if (compare == null)
		{
			return false;
		}
        else
        {
            if (Item == eItemCategory.CURRENCY || Item == eItemCategory.XP)
                return (Item == compare.Item) && (Subtype1 == compare.Subtype1) && (Subtype2 == compare.Subtype2);
            else
			    return (Item == compare.Item) && (Subtype1 == compare.Subtype1) && (Subtype2 == compare.Subtype2) && (Value == compare.Value);
        }
    }

	/// <summary>
	/// A Subtype1 of -1 on this descriptor acts as a wildcard that matches any store SubType1.
	/// Subtype2 and Value are not compared.
	/// </summary>
	public bool Equals(StoreDataItem item)
	{
        if (item == null)
        {
            return false;
        }
        else
            return (Item == item.ItemCat) && ((Subtype1 == -1) || (Subtype1 == item.SubType1));
    }

	/// <summary>
	/// Matches category and both subtypes only, so Value and Quantity differences are ignored.
	/// </summary>
	public bool Equals(GachaItem item)
	{
		if (item == null)
		{
			return false;
		}
		else
			return (Item == item.ItemCat) && (Subtype1 == item.SubType1) && (Subtype2 == item.SubType2);
	}

	public bool Equals(RewardItem item)
	{
		if (item == null)
		{
			return false;
		}
		else
			return (Item == item.ItemCat) && (Subtype1 == item.SubType1) && (Subtype2 == item.SubType2);
	}
    
    public int Compare(ItemInfo info2)
    {
        return Compare(this, info2);
    }

    //Compares two Info objects to determine which one should come first when sorting
    public static int Compare(ItemInfo info1, ItemInfo info2)
    {
        if (info1.Item != info2.Item)
            return ItemBase.GetItemOrder(info1.Item).CompareTo(ItemBase.GetItemOrder(info2.Item));
            
        // Characters order by Subtype2 descending, so Subtype2 5 sorts before 3, because
        // 5.CompareTo(3) is positive when info1 holds 3.
        if (info1.Item == eItemCategory.CHARACTERS && info2.Item == eItemCategory.CHARACTERS)
            return info2.Subtype2.CompareTo(info1.Subtype2);
        // Gacha items order by Gacha.GetOrder of their type ascending, and this return skips the
        // subtype and quantity checks below.
        if (info1.Item == eItemCategory.GACHA && info2.Item == eItemCategory.GACHA)
            return Gacha.GetOrder((GachaType)info1.Subtype1).CompareTo(Gacha.GetOrder((GachaType)info2.Subtype1));
        
        // For other categories, higher Subtype1 sorts first, then higher Subtype2.
        if (info1.Subtype1 != info2.Subtype1)
            return info2.Subtype1.CompareTo(info1.Subtype1);
        if (info1.Subtype2 != info2.Subtype2)
            return info2.Subtype2.CompareTo(info1.Subtype2);
        
        // This check runs only after both subtypes have tied, so two currencies of one type put
        // the larger Value first, for example 500 before 100.
        if (info1.Item == eItemCategory.CURRENCY && info2.Item == eItemCategory.CURRENCY)
        {
            if (info1.Subtype1 == info2.Subtype1)
            {
                return info2.Value.CompareTo(info1.Value);
            }
            else
            {
                return info1.Subtype1.CompareTo(info2.Subtype1); //Order Currency by type first
            }
        }
        // Any other tie falls back to higher Quantity first, and 0 means the two items are fully
        // equivalent for sorting.
        return info2.Quantity.CompareTo(info1.Quantity);
    }

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override string ToString()
	{
		// Produces text such as "Item: CURRENCY, 0, 0, 500, x1", where the enum name is followed
		// by the subtypes, the value and the quantity.
		return "Item: "+Item+", " +Subtype1 +", "+Subtype2 +", " +Value +", x" +Quantity;
	}
}

//ItemInfo with index position in stash
public class StashItemInfo
{
	/// <summary>
	/// Ties a stash position to the owned item and the descriptor read from it.
	/// </summary>
	public int Index;							//Index of item according to stash
	public OwnedItem Item;
	public ItemInfo Info;
	
	/// <summary>
	/// Reads item.Info once, keeps that reference, and sets its QuantityMax to 0 right away. A null
	/// item throws here.
	/// </summary>
	public StashItemInfo(int i, OwnedItem item)
	{
		Index = i;
		Item = item;
		Info = item.Info;
		Info.QuantityMax = 0;
	}

    /// <summary>
    /// Clears both references when the finalizer runs.
    /// </summary>
    ~StashItemInfo()
    {
        Item = null;
        Info = null;
    }
}
