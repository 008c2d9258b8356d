/*
 * Defines boost items for the BOOSTS store category: a base type with an ID, a type, parameters, a
 * duration, character filters and a timer, and four subclasses for HP, attack, super and XP. A
 * copy built from a template gets its own timer. ActivateBoost starts the timer from the
 * multiplayer clock and notifies quest and achievement listeners. UpdateBoostTimer removes the
 * boost from the player's inventory once the timer goes negative. The HP, attack and super
 * subclasses raise a stat by m_Param1 percent for characters that pass
 * CheckIfCharMatchesConditions.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Marked Serializable, so Unity can serialize the public fields of instances.
/// </summary>
[Serializable]
public class BoostBase : StoreItem
{
    public eBoostID m_eBoostID;
    public eBoostType m_eBoostType;

    /// <summary>
    /// The boost subclasses read m_Param1 as a percentage: 10 gives a multiplier of 1.1.
    /// </summary>
    public ObscuredFloat m_Param1;
    public ObscuredFloat m_Param2;
    /// <summary>
    /// This is the active time in seconds; ActivateBoost casts it to long, which drops any
    /// fraction.
    /// </summary>
    public ObscuredFloat m_ActiveDuration;

    /// <summary>
    /// These are the filters used by CheckIfCharMatchesConditions; MAX for color, MAX or NONE for
    /// rarity, and the key "NONE" each let every character through.
    /// </summary>
    public eCharacterColors m_eEffectiveCharColor;
    public eRarity m_eEffectiveCharRarity;
    public string m_strEffectiveCharKey;

    public int m_InventoryMaxCount;

    /// <summary>
    /// This is the expiry timer; every constructor creates its own instance.
    /// </summary>
    protected BriviTecTimer m_BoostTimer;

    /// <summary>
    /// Sets the category to BOOSTS through StoreItem and creates the timer; the subclasses'
    /// parameterless constructors chain here.
    /// </summary>
    public BoostBase()
        : base(eItemCategory.BOOSTS)
    {
        m_BoostTimer = new BriviTecTimer();
    }

    /// <summary>
    /// Copies the definition and pricing fields from the template and creates a separate timer, so
    /// activating the copy does not touch the template.
    /// </summary>
    public BoostBase(BoostBase a_Boost)
        : base(eItemCategory.BOOSTS)
    {
        m_eBoostID = a_Boost.m_eBoostID;
        m_eBoostType = a_Boost.m_eBoostType;

        m_Param1 = a_Boost.m_Param1;
        m_Param2 = a_Boost.m_Param2;
        m_ActiveDuration = a_Boost.m_ActiveDuration;

        m_eEffectiveCharColor = a_Boost.m_eEffectiveCharColor;
        m_eEffectiveCharRarity = a_Boost.m_eEffectiveCharRarity;
        m_strEffectiveCharKey = a_Boost.m_strEffectiveCharKey;

        m_InventoryMaxCount = a_Boost.m_InventoryMaxCount;

        m_CostType = a_Boost.m_CostType;
        m_CostAmount = a_Boost.m_CostAmount;
        m_SellingCost = a_Boost.m_SellingCost;
        m_SellingCostType = a_Boost.m_SellingCostType;

        m_BoostTimer = new BriviTecTimer();
    }

    public BriviTecTimer BoostTimer
    {
        get { return m_BoostTimer; }
    }

    ~BoostBase()
    {

    }

    /// <summary>
    /// The key is the lowercased category and ID joined by a dot: BOOSTS with HP_BOOST_1 gives
    /// "boosts.hp_boost_1". OnSetStoreItemReff is passed as the callback.
    /// </summary>
    public override void InitItem()
    {
        m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_eBoostID.ToString().ToLower();
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    /// <summary>
    /// Fetches the store reference again for the same key and passes itself back as the callback.
    /// </summary>
    void OnSetStoreItemReff()
    {
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    /// <summary>
    /// Uses BoostCollection.GetBoostClassType to classify the ID; the result is true only if that
    /// check is true and the character passes the filters.
    /// </summary>
    public bool GetClassBoostValid(CharacterDetails a_char)
    {
        bool isClass = BoostCollection.GetBoostClassType(m_eBoostID);
        return (isClass && CheckIfCharMatchesConditions(a_char));
    }
    /// <summary>
    /// True only when that same check is false and the character passes the filters.
    /// </summary>
    public bool GetSuperBoostValid(CharacterDetails a_char)
    {
        bool isClass = BoostCollection.GetBoostClassType(m_eBoostID);
        return (!isClass && CheckIfCharMatchesConditions(a_char));
    }
    /// <summary>
    /// Each of the three filters must pass, and each passes for every character when set to its
    /// wildcard. A specific key must equal GetCharacterKey exactly, without trimming. For example,
    /// rarity MAX, color MAX and key "NONE" accept anyone. m_strEffectiveCharKey must not be null,
    /// because Trim is called on it.
    /// </summary>
    protected bool CheckIfCharMatchesConditions(CharacterDetails a_char)
    {
        bool match = false;
        bool rarityMatch = false;
        bool colMatch = false;
        if (((m_eEffectiveCharColor != eCharacterColors.MAX) &&(m_eEffectiveCharColor == a_char.CharacterColor)) || m_eEffectiveCharColor == eCharacterColors.MAX)
        { match = true; }
        if (m_eEffectiveCharRarity == eRarity.MAX || m_eEffectiveCharRarity == eRarity.NONE
            || ((m_eEffectiveCharRarity != eRarity.MAX && m_eEffectiveCharRarity != eRarity.NONE) && (m_eEffectiveCharRarity == a_char.CharacterRarity)))
        { rarityMatch = true; }
        if ((m_strEffectiveCharKey.Trim()!="NONE" && m_strEffectiveCharKey == a_char.GetCharacterKey()) || m_strEffectiveCharKey.Trim()=="NONE")
        { colMatch = true; }
        if (match && rarityMatch && colMatch)
        { return true; }
        return false;
    }

    /// <summary>
    /// Sets the timer target to the current multiplayer time plus the duration: at 500 s with a
    /// duration of 60 s the target is 560. It then calls the quest callback with BOOSTS and a count
    /// of 1, and the achievement callback with this boost, each only if it is set.
    /// </summary>
    public void ActivateBoost()
    {
        Debug.Log("Boost activated ... Id = "+ m_eBoostID.ToString() + " Param 1 = "+m_Param1);
        m_BoostTimer.TimeInSeconds = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds + (long)m_ActiveDuration;
        if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null) {
            GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.BOOSTS, 1);
        }
        if (GameManager.Instance.AchivementManager.m_BoostUsed != null) {
            GameManager.Instance.AchivementManager.m_BoostUsed(this);
        }
    }
    /// <summary>
    /// A negative result from UpdateTime counts as expiry and removes the boost by ID from the
    /// player's active boosts.
    /// </summary>
    public void UpdateBoostTimer()
    {
        float time = m_BoostTimer.UpdateTime();
        if (time < 0)
        {
            Debug.Log("Boost timer Expired for : " + m_eBoostID.ToString());
            GameManager.Instance.MyPlayerData.MyPlayerInventory.RemoveActiveBoost(m_eBoostID);
        }
    }
    /// <summary>
    /// Gives a display rank: classic boosts 1–4, XL boosts 5–8 and class boosts 9–14; any other ID
    /// gets 99, so it sorts after them in ascending order.
    /// </summary>
    public static int GetBoostOrder(eBoostID id)
    {
        switch (id)
        {
            // Classic boosts
            case eBoostID.ATK_BOOST_1: return 1;
            case eBoostID.HP_BOOST_1: return 2;
            case eBoostID.XP_BOOST_1: return 3;
            case eBoostID.SUPER_BOOST_1: return 4;

            // Double XL boosts
            case eBoostID.ATK_BOOST_XL_1: return 5;
            case eBoostID.HP_BOOST_XL_1: return 6;
            case eBoostID.XP_BOOST_XL_1: return 7;
            case eBoostID.SUPER_BOOST_XL_1: return 8;

            // Class Boosts
            case eBoostID.SUPER_BOOST_BRAWLER_1: return 9;
            case eBoostID.SUPER_BOOST_WILDCARD_1: return 10;
            case eBoostID.SUPER_BOOST_TECHNICAL_1: return 11;
            case eBoostID.SUPER_BOOST_POWERHOUSE_1: return 12;
            case eBoostID.SUPER_BOOST_HIGHFLYER_1: return 13;
            case eBoostID.SUPER_BOOST_SHOWMAN_1: return 14;
        }

        return 99;
    }
    /// <summary>
    /// Ranks the types ATK 1, HP 2, XP 3 and SUPER 4, and gives 99 to any other type.
    /// </summary>
    public static int GetBoostTypeOrder(eBoostType type)
    {
        switch (type)
        {
            case eBoostType.ATK_BOOST: return 1;
            case eBoostType.HP_BOOST: return 2;
            case eBoostType.XP_BOOST: return 3;
            case eBoostType.SUPER_BOOST: return 4;
        }

        return 99;
    }

}

/// <summary>
/// Scales HP by m_Param1 percent for characters that pass the filters.
/// </summary>
public class HP_Boost : BoostBase
{
    public HP_Boost()
    {

    }
    public HP_Boost(BoostBase a_Boost)
        : base(a_Boost)
    {
        m_eBoostID = a_Boost.m_eBoostID;
        m_eBoostType = a_Boost.m_eBoostType;

        m_Param1 = a_Boost.m_Param1;
        m_Param2 = a_Boost.m_Param2;
        m_ActiveDuration = a_Boost.m_ActiveDuration;

        m_eEffectiveCharColor = a_Boost.m_eEffectiveCharColor;
        m_eEffectiveCharRarity = a_Boost.m_eEffectiveCharRarity;
        m_strEffectiveCharKey = a_Boost.m_strEffectiveCharKey;

        m_InventoryMaxCount = a_Boost.m_InventoryMaxCount;

        m_BoostTimer = new BriviTecTimer();
    }

    ~HP_Boost()
    {
    }

    /// <summary>
    /// With m_Param1 = 30 and HP 1000, a matching character gets 1000 × 1.3 = 1300; a non-matching
    /// character gets 1000.
    /// </summary>
    public float GetBoostedHP(float a_HP, CharacterDetails a_char)
    {
        if (CheckIfCharMatchesConditions(a_char))
            return ((a_HP) * (1 + (float)m_Param1/100));
        return a_HP;
    }
}

/// <summary>
/// Scales damage by m_Param1 percent for characters that pass the filters.
/// </summary>
public class ATK_Boost : BoostBase
{
    public ATK_Boost()
    {

    }
    public ATK_Boost(BoostBase a_Boost)
        : base(a_Boost)
    {
        m_eBoostID = a_Boost.m_eBoostID;
        m_eBoostType = a_Boost.m_eBoostType;

        m_Param1 = a_Boost.m_Param1;
        m_Param2 = a_Boost.m_Param2;
        m_ActiveDuration = a_Boost.m_ActiveDuration;

        m_eEffectiveCharColor = a_Boost.m_eEffectiveCharColor;
        m_eEffectiveCharRarity = a_Boost.m_eEffectiveCharRarity;
        m_strEffectiveCharKey = a_Boost.m_strEffectiveCharKey;

        m_InventoryMaxCount = a_Boost.m_InventoryMaxCount;

        m_BoostTimer = new BriviTecTimer();
    }

    ~ATK_Boost()
    {
    }

    /// <summary>
    /// With m_Param1 = 25, 40 damage becomes 50 for a matching character; otherwise it stays 40.
    /// </summary>
    public float GetBoostedDamage(float a_damage, CharacterDetails a_CharDetails)
    {
        if (CheckIfCharMatchesConditions(a_CharDetails))
            return ((a_damage) * (1 + (float)m_Param1 / 100));
        return a_damage;
    }
}

/// <summary>
/// Raises both HP and damage by the same m_Param1 percentage.
/// </summary>
public class SuperBoost : BoostBase
{
    public SuperBoost()
    {

    }
    public SuperBoost(BoostBase a_Boost)
        : base(a_Boost)
    {
        m_eBoostID = a_Boost.m_eBoostID;
        m_eBoostType = a_Boost.m_eBoostType;

        m_Param1 = a_Boost.m_Param1;
        m_Param2 = a_Boost.m_Param2;
        m_ActiveDuration = a_Boost.m_ActiveDuration;

        m_eEffectiveCharColor = a_Boost.m_eEffectiveCharColor;
        m_eEffectiveCharRarity = a_Boost.m_eEffectiveCharRarity;
        m_strEffectiveCharKey = a_Boost.m_strEffectiveCharKey;

        m_InventoryMaxCount = a_Boost.m_InventoryMaxCount;

        m_BoostTimer = new BriviTecTimer();
    }

    ~SuperBoost()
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
/// Keeps the copied definition and its own timer but adds no stat calculation.
/// </summary>
public class XP_Boost : BoostBase
{
    public XP_Boost()
    {

    }
    public XP_Boost(BoostBase a_Boost)
        : base(a_Boost)
    {
        m_eBoostID = a_Boost.m_eBoostID;
        m_eBoostType = a_Boost.m_eBoostType;

        m_Param1 = a_Boost.m_Param1;
        m_Param2 = a_Boost.m_Param2;
        m_ActiveDuration = a_Boost.m_ActiveDuration;

        m_eEffectiveCharColor = a_Boost.m_eEffectiveCharColor;
        m_eEffectiveCharRarity = a_Boost.m_eEffectiveCharRarity;
        m_strEffectiveCharKey = a_Boost.m_strEffectiveCharKey;

        m_InventoryMaxCount = a_Boost.m_InventoryMaxCount;

        m_BoostTimer = new BriviTecTimer();
    }

    ~XP_Boost()
    {
    }
}
