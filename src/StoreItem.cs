/*
 * Store item that adds hidden purchase-cost fields, a linked Item reference, and a selling price
 * that defaults to 10 Cash.
 */
using UnityEngine;
using ZalreLia.PricingTool;

[System.Serializable]
public class StoreItem : ItemBase
{
	// Cost values
	[SO]
	[HideInInspector]
	public int m_CostType;
	
	[SO]
	[HideInInspector]
	public int m_CostAmount;
	
	public Item m_StoreItemRef;

	[SerializeField]
	public NorneRex.eCurrency m_SellingCostType = NorneRex.eCurrency.Cash;
	[SerializeField]
	public int m_SellingCost = 10;

	public StoreItem ( eItemCategory _ItemCat ) : base( _ItemCat )
	{
	}
	~StoreItem(){}
}
