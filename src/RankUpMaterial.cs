using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Store item for a rank-up material, keyed by tier and material type.
/// </summary>
[Serializable]
public class RankUpMaterial : StoreItem
{
	public eRankUpMaterialTypes m_MatType;
	public eTierType m_tier;				  // tier type
	public ObscuredInt m_maxQty;			  // max qty
	public ObscuredInt m_partLimit;
	
	public RankUpMaterial() : base(eItemCategory.CHAR_RANKUP_MATERIAL)
	{
	}
	
	/// <summary>
	/// Constructor sets properties of this upgrade mat based on json list
	/// </summary>
	/// <param name="tierType">upgrade type e.g. silver, gold, etc.</param>
	public RankUpMaterial(eTierType tierType, eRankUpMaterialTypes a_MatType) : base(eItemCategory.CHAR_RANKUP_MATERIAL)
	{
		// Throws on a missing tier and type row, as the lookup result is not checked.
		RankUpMaterial material = GameManager.Instance.MyWareHouse.MyRankUpMatCollection.GetRankupMaterial(tierType, a_MatType);
		m_tier = material.m_tier;
		m_MatType = material.m_MatType;
		m_maxQty = material.m_maxQty;
		m_partLimit = material.m_partLimit;
		// Copies the key built by the collection's InitItem, so this is set only if that load ran.
		m_ItemKey = material.m_ItemKey;		

		m_SellingCost = material.m_SellingCost;
		m_SellingCostType = material.m_SellingCostType;
	}
	
	/// <summary>
	/// Copy constructor from reference
	/// </summary>
	/// <param name="material"></param>
	public RankUpMaterial(RankUpMaterial material) : base(eItemCategory.CHAR_RANKUP_MATERIAL)
	{
		m_tier = material.m_tier;
		m_MatType = material.m_MatType;
		m_maxQty = material.m_maxQty;
		m_partLimit = material.m_partLimit;
		m_ItemKey = material.m_ItemKey;		

		m_SellingCost = material.m_SellingCost;
		m_SellingCostType = material.m_SellingCostType;
	}
		
	/// <summary>
	/// Destructor
	/// </summary>
	~RankUpMaterial()
	{}

	public override void InitItem()
	{
		// Same key layout as LevelUpMaterial with material type in the colour slot, e.g.
		// category.tier.type, all lower case.
		m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_tier.ToString().ToLower() + "." + m_MatType.ToString().ToLower();
		m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, new MyDelegate.DelegateVoid(OnSetStoreItemReff));
	}
	
	// param needed for GetPricingToolItem
	private void OnSetStoreItemReff()
	{
		// Keeps m_StoreItemRef current by registering itself again each time it is called.
		m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, new MyDelegate.DelegateVoid(OnSetStoreItemReff));
	}
}
