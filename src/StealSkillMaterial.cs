/*
 * Defines a steal skill material store item keyed by rarity and character colour, carrying an
 * obscured maximum quantity. It is built from a template found in the warehouse steal collection
 * or copied field by field from another instance. InitItem forms a lowercase key of category,
 * rarity and colour before requesting its pricing item, passing a callback that repeats that
 * request.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class StealSkillMaterial : StoreItem
{
    public eRarity m_eRarity = eRarity.NONE;
    public eCharacterColors m_eWrestlerCat;

    public ObscuredInt m_maxQty;

    public StealSkillMaterial() : base(eItemCategory.SKILL_MATERIAL_STEAL)
    {

    }

    public StealSkillMaterial(eRarity a_Rarity, eCharacterColors a_WreslerCat)
        : base(eItemCategory.SKILL_MATERIAL_STEAL)
    {
        // A matching template is required, because a missing pair returns null and the reads below
        // use it.
        StealSkillMaterial reff = GameManager.Instance.MyWareHouse.StealSkillsCollection.GetStealSkillsCopy(a_Rarity, a_WreslerCat);

        m_eRarity = reff.m_eRarity;
        m_eWrestlerCat = reff.m_eWrestlerCat;
        m_maxQty = reff.m_maxQty;
    }

    public StealSkillMaterial(StealSkillMaterial mat) : base(eItemCategory.SKILL_MATERIAL_STEAL)
    {
        this.m_eRarity = mat.m_eRarity;
        this.m_eWrestlerCat = mat.m_eWrestlerCat;
        this.m_maxQty = mat.m_maxQty;
    }

    ~StealSkillMaterial()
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
