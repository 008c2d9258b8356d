/*
 * Describes an overdrive material store item keyed by rarity and character colour, with an
 * overdrive level count and a maximum quantity held in ObscuredInt. An instance is either a copy
 * of another material or is filled from a template found in the warehouse collection by rarity and
 * colour. InitItem builds a lowercase dotted key from category, rarity and colour and asks
 * GameManager for the pricing item, passing a callback that repeats the same lookup.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class OverDriveMaterial : StoreItem
{
    public eRarity m_eRarity = eRarity.NONE;
    public eCharacterColors m_eWrestlerCat;
    public ObscuredInt m_iOverDriveLevels = 1;
    public ObscuredInt m_maxQty;

    public OverDriveMaterial() : base(eItemCategory.OVERDRIVE_MATERIAL)
    {

    }

    public OverDriveMaterial(eRarity a_Rarity, eCharacterColors a_WreslerCat) 
        : base(eItemCategory.OVERDRIVE_MATERIAL)
    {
        // The rarity and colour pair must exist in the collection, because the lookup returns null
        // otherwise and reff is read right away.
        OverDriveMaterial reff = GameManager.Instance.MyWareHouse.ODMatCollection.GetOverDriveMaterialCopy(a_Rarity, a_WreslerCat);
        m_eRarity = reff.m_eRarity;
        m_eWrestlerCat = reff.m_eWrestlerCat;
        m_iOverDriveLevels = reff.m_iOverDriveLevels;
        m_maxQty = reff.m_maxQty;
        m_SellingCost = reff.m_SellingCost;
        m_SellingCostType = reff.m_SellingCostType;
    }

    public OverDriveMaterial(OverDriveMaterial mat) : base(eItemCategory.OVERDRIVE_MATERIAL)
    {
        m_eRarity = mat.m_eRarity;
        m_eWrestlerCat = mat.m_eWrestlerCat;
        m_iOverDriveLevels = mat.m_iOverDriveLevels;
        m_maxQty = mat.m_maxQty;
        m_SellingCost = mat.m_SellingCost;
        m_SellingCostType = mat.m_SellingCostType;
    }


    ~OverDriveMaterial()
    {

    }

    public override void InitItem()
    {
        // With category OVERDRIVE_MATERIAL, rarity STAR_1 and colour TRANSPERENT the key becomes
        // "overdrive_material.star_1.transperent".
        m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_eRarity.ToString().ToLower() + "." +
             m_eWrestlerCat.ToString().ToLower();
       
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    private void OnSetStoreItemReff()
    {
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    ObscuredInt GetAppliedOverDriveLevel(eRarity a_rarity, eCharacterColors a_WrestlerCat)
    {
        // The level count comes back only when rarity matches and this material is TRANSPERENT,
        // which accepts any colour passed, or has the same colour; every other case gives 0.
        if (m_eRarity == a_rarity)
        {
            if (m_eWrestlerCat == eCharacterColors.TRANSPERENT)
            {
                return m_iOverDriveLevels;
            }
            else if(m_eWrestlerCat == a_WrestlerCat)
            {
                return m_iOverDriveLevels;
            }
        }
        return 0;
    }
}
