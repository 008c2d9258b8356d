/*
 * Defines a heal or revive kit sold as a store item, plus the enum that tags its heal value as
 * flat or a percentage. The copy constructor builds a new kit from a master entry. InitItem
 * derives the pricing key from the category and kit type, then asks GameManager for the
 * pricing-tool item, passing a callback that repeats that same request.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public enum eHealKitValueType
{
    FLAT,
    PERCENTAGE,
}

[System.Serializable]
public class HealReviveKit : StoreItem
{
    public eHealKitType m_eHealReviveKitType;
    public eHealKitValueType m_HealReviveKitValueType;
    public ObscuredInt m_HealValue;
    public int m_HealReviveKitMaxLimit;

    // We need custom constructor and a deep copy because
    // reviveKit and healKits all use the same data to create items. .e.g 5 kits of HealKit (shortname="HealKit")
    public HealReviveKit(): base(eItemCategory.HEAL_REVIVE_KIT)
    {
    }

    /// <summary>
    /// Copies the kit fields, item key and selling cost; m_StoreItemRef is not copied here.
    /// </summary>
    public HealReviveKit(HealReviveKit a_KitToCopy): base(eItemCategory.HEAL_REVIVE_KIT)
    {
        m_eHealReviveKitType = a_KitToCopy.m_eHealReviveKitType;
        m_HealReviveKitValueType = a_KitToCopy.m_HealReviveKitValueType;
        m_HealValue = a_KitToCopy.m_HealValue;
        m_HealReviveKitMaxLimit = a_KitToCopy.m_HealReviveKitMaxLimit;
        m_ItemKey = a_KitToCopy.m_ItemKey;

        m_SellingCost = a_KitToCopy.m_SellingCost;
        m_SellingCostType = a_KitToCopy.m_SellingCostType;
    }
    
    ~HealReviveKit()
    { 
    }
    
	public void ConsumeHealthKit(CharacterDetails character)
	{
	}

    public override void InitItem()
    {
        // Both parts are lowercased enum names joined by a dot. With category HEAL_REVIVE_KIT and
        // type HEAL_KIT_XL, the key is heal_revive_kit.heal_kit_xl.
        m_ItemKey = this.m_ItemCategory.ToString().ToLower() + "." + this.m_eHealReviveKitType.ToString().ToLower();

        // Get Reference
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    private void OnSetStoreItemReff()
    {
        // Repeats the lookup with the same key and passes itself as the callback again, so every
        // invocation refreshes m_StoreItemRef.
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }
}
