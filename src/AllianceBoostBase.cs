/*
 * Defines store boost items for alliances: a base type holding an ID, a type, two numeric
 * parameters, a duration, character filters, an inventory cap and a timer, plus four subclasses
 * for HP, attack, super and XP boosts. Copies are made from a template boost through the copy
 * constructors, and each copy gets a fresh timer. ActivateAllianceBoost sets that timer from the
 * multiplayer clock. UpdateAlllianceBoostTimer later removes the boost from the player's inventory
 * once the timer reports a negative value. The HP, attack and super subclasses scale a stat by
 * m_Param1 percent, but only for characters that pass CheckIfCharMatchesConditions.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Marked Serializable, so Unity can serialize the public fields of instances, including those held
/// in AllianceBoostCollection's list.
/// </summary>
[Serializable]
public class AllianceBoostBase : StoreItem
{
    public eAllianceBoostID m_eAllianceBoostID;
    public eAllianceBoostType m_eAllianceBoostType;

    /// <summary>
    /// m_Param1 is read as a percentage by the boost calculations, so 25 means a multiplier of
    /// 1.25.
    /// </summary>
    public ObscuredFloat m_Param1;
    public ObscuredFloat m_Param2;
    /// <summary>
    /// This is the number of seconds added to the multiplayer clock on activation; the long cast in
    /// ActivateAllianceBoost drops any fraction.
    /// </summary>
    public ObscuredFloat m_ActiveDuration;

    /// <summary>
    /// These are the character filters checked by CheckIfCharMatchesConditions;
    /// eCharacterColors.MAX, eRarity.MAX or eRarity.NONE, and the key "NONE" each act as a wildcard
    /// that accepts any character.
    /// </summary>
    public eCharacterColors m_eEffectiveCharColor;
    public eRarity m_eEffectiveCharRarity;
    public string m_strEffectiveCharKey;

    public int m_InventoryMaxCount;

    /// <summary>
    /// This is the expiry timer; every constructor creates a new one, so no two instances share it.
    /// </summary>
    protected BriviTecTimer m_AllianceBoostTimer;

    /// <summary>
    /// Sets the category to ALLIANCE_BOOSTS through StoreItem and creates the timer; the
    /// subclasses' parameterless constructors rely on this.
    /// </summary>
    public AllianceBoostBase()
        : base(eItemCategory.ALLIANCE_BOOSTS)
    {
        m_AllianceBoostTimer = new BriviTecTimer();
    }

    /// <summary>
    /// Copies the template's definition and pricing fields but gives the copy a new timer, so
    /// activating the copy leaves the template's timer untouched.
    /// </summary>
    public AllianceBoostBase(AllianceBoostBase a_AllianceBoost)
        : base(eItemCategory.ALLIANCE_BOOSTS)
    {
        m_eAllianceBoostID = a_AllianceBoost.m_eAllianceBoostID;
        m_eAllianceBoostType = a_AllianceBoost.m_eAllianceBoostType;

        m_Param1 = a_AllianceBoost.m_Param1;
        m_Param2 = a_AllianceBoost.m_Param2;
        m_ActiveDuration = a_AllianceBoost.m_ActiveDuration;

        m_eEffectiveCharColor = a_AllianceBoost.m_eEffectiveCharColor;
        m_eEffectiveCharRarity = a_AllianceBoost.m_eEffectiveCharRarity;
        m_strEffectiveCharKey = a_AllianceBoost.m_strEffectiveCharKey;

        m_InventoryMaxCount = a_AllianceBoost.m_InventoryMaxCount;

        m_CostType = a_AllianceBoost.m_CostType;
        m_CostAmount = a_AllianceBoost.m_CostAmount;
        m_SellingCost = a_AllianceBoost.m_SellingCost;
        m_SellingCostType = a_AllianceBoost.m_SellingCostType;

        m_AllianceBoostTimer = new BriviTecTimer();
    }

    public BriviTecTimer AllianceBoostTimer
    {
        get { return m_AllianceBoostTimer; }
    }

    ~AllianceBoostBase()
    {

    }

    /// <summary>
    /// Builds the pricing key from the lowercased category and ID names: ALLIANCE_BOOSTS with
    /// ALLIANCE_HP_BOOST_1 gives "alliance_boosts.alliance_hp_boost_1". It then looks up the store
    /// reference and passes OnSetStoreItemReff as the callback.
    /// </summary>
    public override void InitItem()
    {
        m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_eAllianceBoostID.ToString().ToLower();
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    /// <summary>
    /// Repeats the same lookup for the same key and passes itself again as the callback, so
    /// m_StoreItemRef is fetched again each time GetPricingToolItem invokes it.
    /// </summary>
    void OnSetStoreItemReff()
    {
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    /// <summary>
    /// True only for the six class super boost IDs listed in
    /// AllianceBoostCollection.GetBoostClassType, and only when the character also passes the
    /// filters.
    /// </summary>
    public bool GetClassAllianceBoostValid(CharacterDetails a_char)
    {
        bool isClass = AllianceBoostCollection.GetBoostClassType(m_eAllianceBoostID);
        return (isClass && CheckIfCharMatchesConditions(a_char));
    }
    /// <summary>
    /// The opposite split: true for any ID outside those six, again only when the character passes
    /// the filters.
    /// </summary>
    public bool GetSuperAllianceBoostValid(CharacterDetails a_char)
    {
        bool isClass = AllianceBoostCollection.GetBoostClassType(m_eAllianceBoostID);
        return (!isClass && CheckIfCharMatchesConditions(a_char));
    }
    /// <summary>
    /// All three filters must pass: color, rarity and key. Each one passes for every character when
    /// set to its wildcard. For example, color MAX, rarity NONE and key "NONE" accept anyone. The
    /// same settings with a specific key accept only the character whose GetCharacterKey returns
    /// that exact, untrimmed string. m_strEffectiveCharKey must not be null, because Trim is called
    /// on it.
    /// </summary>
    protected bool CheckIfCharMatchesConditions(CharacterDetails a_char)
    {
        bool match = false;
        bool rarityMatch = false;
        bool colMatch = false;
        if (((m_eEffectiveCharColor != eCharacterColors.MAX) && (m_eEffectiveCharColor == a_char.CharacterColor)) || m_eEffectiveCharColor == eCharacterColors.MAX)
        { match = true; }
        if (m_eEffectiveCharRarity == eRarity.MAX || m_eEffectiveCharRarity == eRarity.NONE
            || ((m_eEffectiveCharRarity != eRarity.MAX && m_eEffectiveCharRarity != eRarity.NONE) && (m_eEffectiveCharRarity == a_char.CharacterRarity)))
        { rarityMatch = true; }
        if ((m_strEffectiveCharKey.Trim() != "NONE" && m_strEffectiveCharKey == a_char.GetCharacterKey()) || m_strEffectiveCharKey.Trim() == "NONE")
        { colMatch = true; }
        if (match && rarityMatch && colMatch)
        { return true; }
        return false;
    }

    /// <summary>
    /// The timer target becomes the current multiplayer time plus the duration: at 1000 s with a
    /// duration of 3600.9 s the target is 4600. After that, one ALLIANCE_BOOSTS item use is
    /// reported to the quest callback, but only if a handler is subscribed.
    /// </summary>
    public void ActivateAllianceBoost()
    {
        Debug.Log("Boost activated ... Id = " + m_eAllianceBoostID.ToString() + " Param 1 = " + m_Param1);
        m_AllianceBoostTimer.TimeInSeconds = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds + (long)m_ActiveDuration;
        if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
        {
            GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.ALLIANCE_BOOSTS, 1);
        }
    }
    /// <summary>
    /// A negative value from UpdateTime is taken as expiry; the boost is then removed by ID from
    /// the player's active alliance boosts.
    /// </summary>
    public void UpdateAlllianceBoostTimer()
    {
        float time = m_AllianceBoostTimer.UpdateTime();
        if (time < 0)
        {
            Debug.Log("Boost timer Expired for : " + m_eAllianceBoostID.ToString());
            GameManager.Instance.MyPlayerData.MyPlayerInventory.RemoveActiveAllianceBoost(m_eAllianceBoostID);
        }
    }
    /// <summary>
    /// Gives a display rank: classic boosts get 1–4, XL boosts 5–8 and class boosts 9–14. Any other
    /// ID gets 99, which places it after all listed IDs in an ascending sort.
    /// </summary>
    public static int GetAllianceBoostOrder(eAllianceBoostID id)
    {
        switch (id)
        {
            // Classic boosts
            case eAllianceBoostID.ALLIANCE_ATK_BOOST_1: return 1;
            case eAllianceBoostID.ALLIANCE_HP_BOOST_1: return 2;
            case eAllianceBoostID.ALLIANCE_XP_BOOST_1: return 3;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_1: return 4;

            // Double XL boosts
            case eAllianceBoostID.ALLIANCE_ATK_BOOST_XL_1: return 5;
            case eAllianceBoostID.ALLIANCE_HP_BOOST_XL_1: return 6;
            case eAllianceBoostID.ALLIANCE_XP_BOOST_XL_1: return 7;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_XL_1: return 8;

            // Class Boosts
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_BRAWLER_1: return 9;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_WILDCARD_1: return 10;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_TECHNICAL_1: return 11;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_POWERHOUSE_1: return 12;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_HIGHFLYER_1: return 13;
            case eAllianceBoostID.ALLIANCE_SUPER_BOOST_SHOWMAN_1: return 14;
        }

        return 99;
    }
    /// <summary>
    /// Ranks the types the same way (ATK 1, HP 2, XP 3, SUPER 4); any other type, including NONE,
    /// gets 99.
    /// </summary>
    public static int GetAllianceBoostTypeOrder(eAllianceBoostType type)
    {
        switch (type)
        {
            case eAllianceBoostType.ALLIANCE_ATK_BOOST: return 1;
            case eAllianceBoostType.ALLIANCE_HP_BOOST: return 2;
            case eAllianceBoostType.ALLIANCE_XP_BOOST: return 3;
            case eAllianceBoostType.ALLIANCE_SUPER_BOOST: return 4;
        }

        return 99;
    }

}

/// <summary>
/// Multiplies HP by 1 + m_Param1/100 for characters that pass the filters and returns it unchanged
/// for all others.
/// </summary>
public class Alliance_HP_Boost : AllianceBoostBase
{
    public Alliance_HP_Boost()
    {

    }
    public Alliance_HP_Boost(AllianceBoostBase a_AllianceBoost)
        : base(a_AllianceBoost)
    {
        m_eAllianceBoostID = a_AllianceBoost.m_eAllianceBoostID;
        m_eAllianceBoostType = a_AllianceBoost.m_eAllianceBoostType;

        m_Param1 = a_AllianceBoost.m_Param1;
        m_Param2 = a_AllianceBoost.m_Param2;
        m_ActiveDuration = a_AllianceBoost.m_ActiveDuration;

        m_eEffectiveCharColor = a_AllianceBoost.m_eEffectiveCharColor;
        m_eEffectiveCharRarity = a_AllianceBoost.m_eEffectiveCharRarity;
        m_strEffectiveCharKey = a_AllianceBoost.m_strEffectiveCharKey;

        m_InventoryMaxCount = a_AllianceBoost.m_InventoryMaxCount;

        m_AllianceBoostTimer = new BriviTecTimer();
    }

    ~Alliance_HP_Boost()
    {
    }

    /// <summary>
    /// With m_Param1 = 20 and HP 500, a matching character gets 500 × 1.2 = 600, while a character
    /// that fails the filters gets 500 back. A negative m_Param1 lowers the value.
    /// </summary>
    public float GetBoostedHP(float a_HP, CharacterDetails a_char)
    {
        if (CheckIfCharMatchesConditions(a_char))
            return ((a_HP) * (1 + (float)m_Param1/100));
        return a_HP;
    }
}

/// <summary>
/// Applies the same percentage formula to damage instead of HP.
/// </summary>
public class Alliance_ATK_Boost : AllianceBoostBase
{
    public Alliance_ATK_Boost()
    {

    }
    public Alliance_ATK_Boost(AllianceBoostBase a_AllianceBoost)
        : base(a_AllianceBoost)
    {
        m_eAllianceBoostID = a_AllianceBoost.m_eAllianceBoostID;
        m_eAllianceBoostType = a_AllianceBoost.m_eAllianceBoostType;

        m_Param1 = a_AllianceBoost.m_Param1;
        m_Param2 = a_AllianceBoost.m_Param2;
        m_ActiveDuration = a_AllianceBoost.m_ActiveDuration;

        m_eEffectiveCharColor = a_AllianceBoost.m_eEffectiveCharColor;
        m_eEffectiveCharRarity = a_AllianceBoost.m_eEffectiveCharRarity;
        m_strEffectiveCharKey = a_AllianceBoost.m_strEffectiveCharKey;

        m_InventoryMaxCount = a_AllianceBoost.m_InventoryMaxCount;

        m_AllianceBoostTimer = new BriviTecTimer();
    }

    ~Alliance_ATK_Boost()
    {
    }

    /// <summary>
    /// With m_Param1 = 50, 80 damage becomes 80 × 1.5 = 120 for a matching character.
    /// </summary>
    public float GetBoostedDamage(float a_damage, CharacterDetails a_CharDetails)
    {
        if (CheckIfCharMatchesConditions(a_CharDetails))
            return ((a_damage) * (1 + (float)m_Param1 / 100));
        return a_damage;
    }
}

/// <summary>
/// Applies the single m_Param1 percentage to both HP and damage, so one value drives both stats.
/// </summary>
public class AllianceSuperBoost : AllianceBoostBase
{
    public AllianceSuperBoost()
    {

    }
    public AllianceSuperBoost(AllianceBoostBase a_AllianceBoost)
        : base(a_AllianceBoost)
    {
        m_eAllianceBoostID = a_AllianceBoost.m_eAllianceBoostID;
        m_eAllianceBoostType = a_AllianceBoost.m_eAllianceBoostType;

        m_Param1 = a_AllianceBoost.m_Param1;
        m_Param2 = a_AllianceBoost.m_Param2;
        m_ActiveDuration = a_AllianceBoost.m_ActiveDuration;

        m_eEffectiveCharColor = a_AllianceBoost.m_eEffectiveCharColor;
        m_eEffectiveCharRarity = a_AllianceBoost.m_eEffectiveCharRarity;
        m_strEffectiveCharKey = a_AllianceBoost.m_strEffectiveCharKey;

        m_InventoryMaxCount = a_AllianceBoost.m_InventoryMaxCount;

        m_AllianceBoostTimer = new BriviTecTimer();
    }

    ~AllianceSuperBoost()
    {
    }

    public float GetBoostedHP(float a_HP, CharacterDetails a_char)
    {
        if (CheckIfCharMatchesConditions(a_char))
            return ((a_HP) * (1 + (float)m_Param1 / 100));
        return a_HP;
    }
    public float GetBoostedDamage(float a_damage, CharacterDetails a_CharDetails)
    {
        if (CheckIfCharMatchesConditions(a_CharDetails))
            return ((a_damage) * (1 + (float)m_Param1 / 100));
        return a_damage;
    }
}

/// <summary>
/// Carries the copied definition and its own timer but adds no calculation of its own.
/// </summary>
public class Alliance_XP_Boost : AllianceBoostBase
{
    public Alliance_XP_Boost()
    {

    }
    public Alliance_XP_Boost(AllianceBoostBase a_AllianceBoost)
        : base(a_AllianceBoost)
    {
        m_eAllianceBoostID = a_AllianceBoost.m_eAllianceBoostID;
        m_eAllianceBoostType = a_AllianceBoost.m_eAllianceBoostType;

        m_Param1 = a_AllianceBoost.m_Param1;
        m_Param2 = a_AllianceBoost.m_Param2;
        m_ActiveDuration = a_AllianceBoost.m_ActiveDuration;

        m_eEffectiveCharColor = a_AllianceBoost.m_eEffectiveCharColor;
        m_eEffectiveCharRarity = a_AllianceBoost.m_eEffectiveCharRarity;
        m_strEffectiveCharKey = a_AllianceBoost.m_strEffectiveCharKey;

        m_InventoryMaxCount = a_AllianceBoost.m_InventoryMaxCount;

        m_AllianceBoostTimer = new BriviTecTimer();
    }

    ~Alliance_XP_Boost()
    {
    }
}
