using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Tuning row for one tier and colour, looked up from the warehouse level-up collection and copied
/// into owned instances.
/// </summary>
[System.Serializable]
public class LevelUpMaterial : StoreItem
{
	public eTierType m_tier;
	public eCharacterColors m_color;
	public ObscuredInt m_xp;
	public ObscuredInt m_classBonusXp;
	public ObscuredInt m_maxQty;

	public LevelUpMaterial() : base(eItemCategory.CHAR_LEVELUP_MATERIAL)
	{
	}

	/// <summary>
	/// Constructor sets properties of this upgrade mat based on json list
	/// </summary>
	/// <param name="tierTypes">upgrade type e.g. silver, gold, etc.</param>
	public LevelUpMaterial(eTierType tierTypes, eCharacterColors characterColor) : base(eItemCategory.CHAR_LEVELUP_MATERIAL)
	{
		// Throws if the collection has no row for this tier and colour, since the result is
		// dereferenced unchecked.
		LevelUpMaterial material = GameManager.Instance.MyWareHouse.MyLevelUpCollection.GetLevelUpMaterial(tierTypes, characterColor);
		m_tier = material.m_tier;
		m_color = material.m_color;
		m_xp = material.m_xp;
		m_classBonusXp = material.m_classBonusXp;
		// m_ItemKey is not copied here; it is built later by InitItem from category, tier and
		// colour.
		m_maxQty = material.m_maxQty;
		m_SellingCost = material.m_SellingCost;
		m_SellingCostType = material.m_SellingCostType;
	}

	/// <summary>
	/// Copy constructor from reference
	/// </summary>
	/// <param name="material"></param>
	public LevelUpMaterial(LevelUpMaterial material) : base(eItemCategory.CHAR_LEVELUP_MATERIAL)
	{
		m_tier = material.m_tier;
		m_color = material.m_color;
		m_xp = material.m_xp;
		m_classBonusXp = material.m_classBonusXp;
		// Unlike the lookup constructor, this one also copies the item key, so the copy needs no
		// InitItem to be priced.
		m_ItemKey = material.m_ItemKey;
		m_maxQty = material.m_maxQty;
		m_SellingCost = material.m_SellingCost;
		m_SellingCostType = material.m_SellingCostType;
	}

    /// <summary>
    /// Destructor
    /// </summary>
    ~LevelUpMaterial()
    {}

	public override void InitItem()
	{
		// Key parts are lower-cased enum names joined by dots, in the order category, tier,
		// colour; pricing rows must use the same order.
		m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_tier.ToString().ToLower() + "." + m_color.ToString().ToLower();
		m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, new MyDelegate.DelegateVoid(OnSetStoreItemReff));
	}

	// param needed for GetPricingToolItem
	private void OnSetStoreItemReff()
	{
		// Re-fetches with itself as callback, so each notification refreshes m_StoreItemRef and
		// registers again.
		m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, new MyDelegate.DelegateVoid(OnSetStoreItemReff));
	}

	/// <summary>
	/// Returns class bonus xp or normal xp
	/// </summary>
	/// <param name="a_CharColor"></param>
	/// <returns></returns>
	public ObscuredInt GetXP(eCharacterColors a_CharColor)
	{
		// Matching colour gets the class bonus XP instead of, not on top of, the base XP.
		return ((m_color == a_CharColor) ? m_classBonusXp : m_xp);
	}

	/// <summary>
	/// Gets class bonus
	/// </summary>
	/// <param name="a_characterColor"></param>
	/// <returns></returns>
	public ObscuredInt GetClassBonus(eCharacterColors a_characterColor)
	{
		if (a_characterColor == m_color)
		{
			return m_classBonusXp;
		}
		// A mismatched colour yields zero, unlike GetXP, which falls back to base XP.
		return 0;
	}
}
