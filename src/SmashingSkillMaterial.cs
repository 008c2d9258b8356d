/*
 * Represents a smashing skill material store item identified by rarity and character colour, with
 * an obscured maximum quantity. The constructors either copy another instance or pull a template
 * from the warehouse collection. InitItem turns category, rarity and colour into a lowercase
 * dotted key and fetches the pricing item, re-fetching through the same callback.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class SmashingSkillMaterial : StoreItem
{
    public eRarity m_eRarity = eRarity.NONE;
    public eCharacterColors m_eWrestlerCat;

    public ObscuredInt m_maxQty;

    public SmashingSkillMaterial() : base(eItemCategory.SKILL_MATERIAL_SMASH)
    {

    }

    public SmashingSkillMaterial(eRarity a_Rarity, eCharacterColors a_WreslerCat)
        : base(eItemCategory.SKILL_MATERIAL_SMASH)
    {
        // The rarity and colour pair must be in the collection, since a null result is read at
        // once below.
        SmashingSkillMaterial reff = GameManager.Instance.MyWareHouse.SmashingSkillsCollection.GetSmashingSkillsCopy(a_Rarity, a_WreslerCat);

        m_eRarity = reff.m_eRarity;
        m_eWrestlerCat = reff.m_eWrestlerCat;
        m_maxQty = reff.m_maxQty;
    }

    public SmashingSkillMaterial(SmashingSkillMaterial mat) : base(eItemCategory.SKILL_MATERIAL_SMASH)
    {
        m_eRarity = mat.m_eRarity;
        m_eWrestlerCat = mat.m_eWrestlerCat;
        m_maxQty = mat.m_maxQty;        
    }

    ~SmashingSkillMaterial()
    {

    }

    public override void InitItem()
    {
        m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_eRarity.ToString().ToLower() + "." +
            m_eWrestlerCat.ToString().ToLower();

        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    private void OnSetStoreItemReff()
    {
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }
}
