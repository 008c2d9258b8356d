/*
 * Defines the data shapes for in-game offers: IngameOfferItem is a serializable record of one
 * offer's settings, targeting limits and conditional values, and the IngameOfferCondition
 * subclasses each carry the few values for one kind of trigger. The conditions share an empty base
 * class, so code can hold any of them through that one type, and the kinds that carry no data
 * differ only by their type. The items are the records that IngameOfferCollection keeps in its
 * list and writes to and reads from its JSON file.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

[Serializable]
public class IngameOfferItem
{
    /// <summary>
    /// Starts at -1, so a new item added by AddIngameOfferCollection is found by GetIngameOfferItem
    /// only if some eIngameOfferId value casts to -1.
    /// </summary>
    public int m_OfferId = -1;
    public int m_OfferPlacement = 2;
    public int m_Count = 1;
    public int m_SessionFreq = 1;
    public List<StoreDataItem> m_lstStoreDataItem;

    public int m_maxLifeTimeCount;
    public int m_lifeTimeFrequency;
    public float m_DurationHrs;
    public int m_minLevel;
    public int m_maxLevel;
    public int m_playerType;
    public int fromAmt;
    public int toAmt;
    public float m_ActiveHrs;
    public float m_CoolDownHrs;

    public int m_InstalledDays_Type; // range or equal
    public int m_InstalledDays_Range1;
    public int m_InstalledDays_Range2;
    public int m_InactiveDays;
    public long m_fromEpoch;
    public long m_toEpoch;
    // CONDITIONAL VARIABLES
    public int m_SeasonNo;
    public int m_UnlockedEpisode;
    public int m_Rarity;
    /// <summary>
    /// These lists are created at declaration, so a newly constructed item has empty lists rather
    /// than null ones.
    /// </summary>
    public List<int> m_RarityList = new List<int>();
    public bool m_isClassSpecific;
    public List<int> m_ColorList = new List<int>();
    public List<int> m_showTypeList = new List<int>();
    public int m_StarSuperstarRank = 2;
    public int m_StarSuperstarClass;
    public string m_ImageUrl;
    public int m_StoryStartSeasonNo;
    public int m_StoryStartEpisode;
    public string m_EventId;
    public int m_EventDifficulty;
    public string m_PurchasedProductId;
    public List<int> m_TierList = new List<int>();
    public bool m_isOfferNotPurchased;
    public int m_eligibility;
    public eCharacterNames eCharName;

    public IngameOfferItem()
    {
        // The store item list is created here so every new item can take entries without a null
        // check.
        m_lstStoreDataItem = new List<StoreDataItem>();
    }
}

public class IngameOfferCondition
{
    /// <summary>
    /// Holds no data; each subclass adds the values for one kind of offer trigger.
    /// </summary>
    public IngameOfferCondition() { }
}

public class StoryOfferCondition : IngameOfferCondition
{
    public int m_UnlockedSeason;
    public int m_UnlockedEpisode;

    public StoryOfferCondition(int a_UnlockedSeason, int a_UnlockedEpisode ,int a_Difficulty)
    {
        m_UnlockedSeason = a_UnlockedSeason;
        m_UnlockedEpisode = a_UnlockedEpisode;
    }
}

public class VaultOfferCondition : IngameOfferCondition
{
    public int m_StarSuperstarRarity;
    public int m_StarSuperstarClass;

    public VaultOfferCondition(int a_StarSuperstartUnlocked, int a_StarSuperstarClass)
    {
        // The first argument is stored as the rarity value, so callers pass the unlocked rarity
        // first and the class second.
        m_StarSuperstarRarity = a_StarSuperstartUnlocked;
        m_StarSuperstarClass = a_StarSuperstarClass;
    }
}

public class HomeScreenOfferCondition : IngameOfferCondition
{
    /// <summary>
    /// Carries no values; the subclass type alone marks the home screen trigger.
    /// </summary>
    public HomeScreenOfferCondition() { }
}

public class FtueEndOfferCondition : IngameOfferCondition
{
    public FtueEndOfferCondition() { }
}

public class StoryStartOfferCondition : IngameOfferCondition
{
    public int m_Season;
    public int m_Episode;
    public StoryStartOfferCondition(int a_Season, int a_Episode)
    {
        m_Season = a_Season;
        m_Episode = a_Episode;
    }
}

public class EventStartOfferCondition : IngameOfferCondition
{
    public string m_leagueId;
    public int m_Difficulty;
    public EventStartOfferCondition(string a_leagueId, int a_Difficulty)
    {
        m_leagueId = a_leagueId;
        m_Difficulty = a_Difficulty;
    }
}

public class PaidUserOfferCondition : IngameOfferCondition
{
    public PaidUserOfferCondition() { }
}
public class CharacterUpsaleCondition : IngameOfferCondition
{
    public int m_eligibility;
    public List<eRarity> m_RarityList;
    public List<eCharacterColors> m_ColorList;
    public List<eShowType> m_showTypeList;
    /// <summary>
    /// The four lists are kept by reference, not copied, so later changes a caller makes to them
    /// show up in this condition.
    /// </summary>
    public CharacterUpsaleCondition(int a_eligibility, List<eRarity> a_RarityList, List<eCharacterColors> a_ColorList, List<eShowType> a_showTypeList)
    {
        m_eligibility = a_eligibility;
        m_RarityList = a_RarityList;
        m_ColorList = a_ColorList;
        m_showTypeList = a_showTypeList;
    }
}

public class CharacterRankUpCondition : IngameOfferCondition
{
    public int m_StarSuperstarRarity;
    public int m_StarSuperstarClass;
    public int m_StarSuperstarRank;
    /// <summary>
    /// Arguments go in the order rarity, class, rank into the three fields of the same order.
    /// </summary>
    public CharacterRankUpCondition(int a_StarSuperstartUnlocked, int a_StarSuperstarClass, int a_StarSuperstarRank)
    {
        m_StarSuperstarRarity = a_StarSuperstartUnlocked;
        m_StarSuperstarClass = a_StarSuperstarClass;
        m_StarSuperstarRank = a_StarSuperstarRank;
    }
}

public class CharacterOverdriveAndSkillCondition : IngameOfferCondition
{
    public int m_StarSuperstarRarity;
    public int m_StarSuperstarClass;
    public CharacterOverdriveAndSkillCondition(int a_StarSuperstartUnlocked, int a_StarSuperstarClass)
    {
        m_StarSuperstarRarity = a_StarSuperstartUnlocked;
        m_StarSuperstarClass = a_StarSuperstarClass;
    }
}

public class SurpriseFightOfferCondition : IngameOfferCondition
{
    public eCharacterNames m_eCharName;
    public int m_Rarity;
    public SurpriseFightOfferCondition(eCharacterNames a_eCharName, int a_Rarity)
    {
        m_eCharName = a_eCharName;
        m_Rarity = a_Rarity;
    }
}
