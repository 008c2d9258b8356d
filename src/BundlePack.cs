/*
 * Defines a store item in the ITEM_BUNDLE category that holds a bundle type and a list of
 * GachaItem rewards. Its item key combines the category and the bundle type. GetSprite maps a
 * bundle type to a sprite name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BundlePack : StoreItem
{
	public eBundleCollectionType m_eBundleCollectionType;  // e.g  BRONZE SILVER GOLD COMMON etc
	public List<GachaItem>		 m_BundleItems;

	public BundlePack():base(eItemCategory.ITEM_BUNDLE)
	{
		m_BundleItems = new List<GachaItem>();
	}

	public BundlePack(eBundleCollectionType bundleType):base(eItemCategory.ITEM_BUNDLE)
	{
		m_BundleItems  = new List<GachaItem>();
		this.m_eBundleCollectionType = bundleType;
	}

	public void AddbundleItems()
	{
		m_BundleItems.Add(new GachaItem());
	}
	public override void InitItem()
	{
		// With BUNDLE_3 and the category ITEM_BUNDLE, this gives "ITEM_BUNDLE|BUNDLE_3".
		this.m_ItemKey = m_ItemCategory.ToString() + '|' + m_eBundleCollectionType.ToString();
	}


	public List<GachaItem> GetBundleItemList()
	{
		// Returns the live list, so changes made by callers alter this pack.
		return this.m_BundleItems;
	}
	public static string GetSprite( eBundleCollectionType type)
	{
		switch( type )
		{
		case eBundleCollectionType.BUNDLE_1: return "BundleCommon";
		case eBundleCollectionType.BUNDLE_2: return "BundleBronze";
		case eBundleCollectionType.BUNDLE_3: return "BundleSilver";
		case eBundleCollectionType.BUNDLE_4: return "BundleGold";
		}

		// Any type not listed above falls back to the common sprite.
		return "BundleCommon";
	}
}
