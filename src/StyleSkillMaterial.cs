using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// This class is to represent the Style Skill Material inventory item.
/// 
/// Contains all the necessary information required by the tons of other classes, components or UI elements
/// that need to know about Style Skill Material items and their details and states.
/// </summary>
[Serializable]
public class StyleSkillMaterial : StoreItem {

	//-----------------SerializeFields----------------
	public eCharacterColors m_eWrestlerCat;

	//-----------DATA FOR UPGRADING---------------
	public ObscuredInt m_maxQty;

	public eRarity m_eRarity = eRarity.NONE;

	//-----------------------------------------
	// Constructor / Destructor
	public StyleSkillMaterial() : base(eItemCategory.SKILL_MATERIAL_STYLE) {

	}

	/// <summary>
	/// Takes its values from the warehouse style-skill collection, which is the authoritative
	/// source; a rarity and colour pair missing there returns null, and reading it throws.
	/// </summary>
	public StyleSkillMaterial(eRarity a_Rarity, eCharacterColors a_WreslerCat) : base(eItemCategory.SKILL_MATERIAL_STYLE) {

		//DataCollection is Authoritative. All data should come from there only
		StyleSkillMaterial a = GameManager.Instance.MyWareHouse.StyleSkillsCollection.GetStyleSkillsCopy (a_Rarity, a_WreslerCat);
		m_eRarity = a.m_eRarity;
		m_eWrestlerCat = a.m_eWrestlerCat;
		m_maxQty = a.m_maxQty;
	}

	/// <summary>
	/// Copies only rarity, colour and max quantity, so a copy never shares its fields with the
	/// catalogue entry it came from.
	/// </summary>
	public StyleSkillMaterial(StyleSkillMaterial mat) : base(eItemCategory.SKILL_MATERIAL_STYLE) {

		m_eRarity = mat.m_eRarity;
		m_eWrestlerCat = mat.m_eWrestlerCat;
		m_maxQty = mat.m_maxQty;
	}

	~StyleSkillMaterial() {
		
	}

	public override void InitItem () {
		// Builds a lowercase key "category.rarity.colour" that is looked up in the pricing tool,
		// so renaming an enum value changes the key.
		m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_eRarity.ToString().ToLower() + "." + m_eWrestlerCat.ToString().ToLower();
		m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
	}

	/// <summary>
	/// Retries the pricing lookup when the callback fires and passes itself again, so a reference
	/// that was not ready can be filled in later.
	/// </summary>
	void OnSetStoreItemReff() {
		m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
	}

}
