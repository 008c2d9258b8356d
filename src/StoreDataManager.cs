/*
 * Loads the store catalog asset, links every catalog entry to its pricing data, and answers the
 * store screen's lookups about sections, items, badges and news-feed entries. Initialize clones
 * the asset, attaches PricingTool items, sorts each group by pricing order, parses the Extra_1 and
 * Extra_2 strings into schedule and targeting fields, and builds the product-to-purchase-type map,
 * in that order, because each later step reads the references the first step sets. The Validate
 * methods then recompute visibility, purchase, discount and bonus flags against server time, and
 * the queries read those flags. Daily and in-game offer items from GameManager's warehouse join in
 * when their plugin variables are "1", and section index 0 acts as a synthetic featured section.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalreLia.Utilities;
using ZalreLia.PricingTool;

/// <summary>
/// Holds the store state for one session; the constructor does nothing, so Initialize must run
/// before any query, since most methods dereference m_StoreData without a null check.
/// </summary>
public class StoreDataManager
{
	/// <summary>
	/// Runtime clone of the StoreData resource, made in Initialize; sorting and added groups change
	/// only this copy, not the loaded asset.
	/// </summary>
	public StoreData m_StoreData;
	/// <summary>
	/// Pricing data fetched from PricingTool in UpdateWithPricingTool; offer items look up their
	/// references here when they have none.
	/// </summary>
	public ZalreLia.PricingTool.ItemCollection m_ItemCollection;
	public bool m_IsSaleTagOn;
	public bool m_BadgeDiscountItemCount;
	public bool m_StoreVisited;

	/// <summary>
	/// Item ID to purchase type for products that count as purchases, filled by
	/// GetIAPItemsIDsAndPurchaseType; the first entry seen for an ID wins, and Initialize does not
	/// clear it, so repeated calls only add new IDs.
	/// </summary>
	public Dictionary<string, ZalreLia.Billing.RGPurchaseType> m_ProductInfoDict = new Dictionary<string, ZalreLia.Billing.RGPurchaseType>();
	/// <summary>
	/// Set in Initialize from the DISABLE_SLASHED_PRICING plugin variable.
	/// </summary>
	public bool m_DisableSlashedPricing;
	/// <summary>
	/// News-feed entries keyed by item ID, filled while SetParam2Parameters parses field 10 and
	/// refreshed by ValidateStoreNewsFeed.
	/// </summary>
	public Dictionary<string, StoreNewsFeedData> m_ValidNewsFeedList = new Dictionary<string, StoreNewsFeedData>();

	public StoreDataManager()
	{

	}

	/// <summary>
	/// Sets up the store in the order the data depends on: pricing references first, then sorting
	/// by pricing order, then string parsing and the product map, which all skip or log items whose
	/// reference is still null.
	/// </summary>
	public void Initialize()
	{
        // Cleared first because SetParam2Parameters only adds IDs that are not yet present, so
        // stale entries from an earlier call would otherwise survive.
        m_ValidNewsFeedList.Clear();

		// Instantiate returns a copy of the loaded asset, so the edits that follow do not reach
		// the asset itself.
		m_StoreData = (StoreData)GameObject.Instantiate (Resources.Load ("13_ItemCollections/StoreData/StoreData", typeof(StoreData)));
		m_StoreData.Init ();
		UpdateWithPricingTool (); 
		ArrangeWithAscendingOrder (); 
		UpdateParam1Parameters (); 
		GetIAPItemsIDsAndPurchaseType ();

		// Only the exact string "1" turns slashed pricing off; any other value leaves it on.
		if(ZalreLia.PluginsManager.GetVariableValue("DISABLE_SLASHED_PRICING") == "1")
		{
			m_DisableSlashedPricing = true;
		}
		else
		{
			m_DisableSlashedPricing = false;
		}
	}

	/// <summary>
	/// Replaces m_ItemCollection and attaches a pricing item to each store entry by its item ID;
	/// the rest of the file treats a null reference as an entry without pricing data.
	/// </summary>
	public void UpdateWithPricingTool()
	{
		m_ItemCollection = PricingTool.GetItems();

		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
					ZalreLia.PricingTool.Item tempItem = m_ItemCollection.GetItem(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_ItemID);
					// Catalog entries are always overwritten, so a re-run picks up the new
					// collection, unlike offer items below, which keep a reference they already
					// have.
					m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_StoreItemRef = tempItem;
					// Only bundle and gacha catalog entries fetch server images, while every
					// enabled offer item below does so when its image is on the server.
					if (m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].ItemCat == eItemCategory.ITEM_BUNDLE || m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].ItemCat == eItemCategory.GACHA)
					{
						if(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].isImageUploadedOnServer())
						{
							DownloadImageFromSerever(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k]);
						}
					}
				}
			}
		}

		// Daily offers are linked only when the plugin variable is exactly "1"; otherwise they
		// keep whatever references they had.
		if(ZalreLia.PluginsManager.GetVariableValue("ENABLE_DAILY_OFFERS") == "1")
		{
			for (int i = 0; i < GameManager.Instance.MyWareHouse.MyDailyOfferCollection.m_StoreDailyOfferItemList.Count; i++)
			{
				DailyOfferItem dailyOfferItem = GameManager.Instance.MyWareHouse.MyDailyOfferCollection.m_StoreDailyOfferItemList[i];
				if(dailyOfferItem != null && dailyOfferItem.m_StoreDataItem != null)
				{
					if(dailyOfferItem.m_StoreDataItem.m_StoreItemRef == null)
					{
						dailyOfferItem.m_StoreDataItem.m_StoreItemRef = m_ItemCollection.GetItem(dailyOfferItem.m_StoreDataItem.m_ItemID);
					}
					
					if(dailyOfferItem.m_StoreDataItem.isImageUploadedOnServer())
					{
						DownloadImageFromSerever(dailyOfferItem.m_StoreDataItem);
					}
				}
			}
		}

		// In-game offers can hold several store items each, and each one is linked and given its
		// image separately.
		if(ZalreLia.PluginsManager.GetVariableValue("ENABLE_INGAME_OFFERS") == "1")
		{
			for (int i = 0; i < GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList.Count; i++)
			{
				IngameOfferItem ingameOfferItem = GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList[i];
				if(ingameOfferItem != null && ingameOfferItem.m_lstStoreDataItem != null)
				{
					 for(int j = 0; j < ingameOfferItem.m_lstStoreDataItem.Count; j++)
					 {
						if(ingameOfferItem.m_lstStoreDataItem[j].m_StoreItemRef == null)
						{
							ingameOfferItem.m_lstStoreDataItem[j].m_StoreItemRef = m_ItemCollection.GetItem(ingameOfferItem.m_lstStoreDataItem[j].m_ItemID);
						}
						
						if(ingameOfferItem.m_lstStoreDataItem[j].isImageUploadedOnServer())
						{
							DownloadImageFromSerever(ingameOfferItem.m_lstStoreDataItem[j]);
						}
					 }
					
				}
			}
		}
	}

	/// <summary>
	/// Parses the Extra_1 and Extra_2 strings of every catalog entry; offer items are not parsed
	/// here. Both parsers log an error and skip items that have no pricing reference, so
	/// UpdateWithPricingTool must run first.
	/// </summary>
	public void UpdateParam1Parameters()
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
					SetParam1Parameters(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k]); 
					SetParam2Parameters(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k]); 
				}
			}
		}
	}

	/// <summary>
	/// Reorders each group by the pricing item's Order, ascending; entries without a pricing
	/// reference go to the end in their original relative order, since OrderBy is stable and Concat
	/// keeps the order of its source. Example: orders 3, null, 1 become 1, 3, null.
	/// </summary>
	public void ArrangeWithAscendingOrder()
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				List<StoreDataItem> unsortedList = m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList;
				
                var windows = unsortedList.Where( m => m.m_StoreItemRef != null)
                    .OrderBy(m => m.m_StoreItemRef.Order);
                
                var doors = unsortedList.Where( m => m.m_StoreItemRef == null);
                
                List<StoreDataItem> sortedList = windows.Concat(doors).ToList();
				
				// ToList makes a new list, so any code holding the old list keeps the unsorted
				// order.
				m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList = sortedList;
			}
		}
	}

	/// <summary>
	/// Adds to m_ProductInfoDict each item whose m_PurchaseType is above zero or whose pricing item
	/// has Price3 equal to 1; an item matched only by Price3 with m_PurchaseType 0 is stored as the
	/// purchase type cast from 0.
	/// </summary>
	public void GetIAPItemsIDsAndPurchaseType()
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
                    // Catalog entries need a pricing reference to be counted, while offer items
                    // below also qualify without one when m_PurchaseType is positive.
                    if(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_StoreItemRef != null)
                    {
                        if(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_PurchaseType > 0 || m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_StoreItemRef.Price3 == 1)
                        {
                            // Duplicate IDs across sections or offers are skipped, so Add never
                            // throws and the first purchase type seen stays.
                            if(!m_ProductInfoDict.ContainsKey(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_ItemID))
                            {
                                m_ProductInfoDict.Add(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_ItemID, (ZalreLia.Billing.RGPurchaseType)m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_PurchaseType);
                            }
                        }
                    }
				}
			}
		}

		if(ZalreLia.PluginsManager.GetVariableValue("ENABLE_DAILY_OFFERS") == "1")
		{
			for (int i = 0; i < GameManager.Instance.MyWareHouse.MyDailyOfferCollection.m_StoreDailyOfferItemList.Count; i++)
			{
				DailyOfferItem dailyOfferItem = GameManager.Instance.MyWareHouse.MyDailyOfferCollection.m_StoreDailyOfferItemList[i];
				if(dailyOfferItem != null && dailyOfferItem.m_StoreDataItem != null)
				{
					if(dailyOfferItem.m_StoreDataItem.m_PurchaseType > 0 || (dailyOfferItem.m_StoreDataItem.m_StoreItemRef != null && dailyOfferItem.m_StoreDataItem.m_StoreItemRef.Price3 == 1))
					{
						if(!m_ProductInfoDict.ContainsKey(dailyOfferItem.m_StoreDataItem.m_ItemID))
						{
							m_ProductInfoDict.Add(dailyOfferItem.m_StoreDataItem.m_ItemID, (ZalreLia.Billing.RGPurchaseType)dailyOfferItem.m_StoreDataItem.m_PurchaseType);
						}
					}
				}
			}
		}

		if(ZalreLia.PluginsManager.GetVariableValue("ENABLE_INGAME_OFFERS") == "1")
		{
			for (int i = 0; i < GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList.Count; i++)
			{
				IngameOfferItem ingameOfferItem = GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList[i];
				if(ingameOfferItem != null && ingameOfferItem.m_lstStoreDataItem != null)
				{
					 for(int j = 0; j < ingameOfferItem.m_lstStoreDataItem.Count; j++)
					 {
						if(ingameOfferItem.m_lstStoreDataItem[j].m_PurchaseType > 0 || (ingameOfferItem.m_lstStoreDataItem[j].m_StoreItemRef != null && ingameOfferItem.m_lstStoreDataItem[j].m_StoreItemRef.Price3 == 1))
						{
							if(!m_ProductInfoDict.ContainsKey(ingameOfferItem.m_lstStoreDataItem[j].m_ItemID))
							{
                                m_ProductInfoDict.Add(ingameOfferItem.m_lstStoreDataItem[j].m_ItemID, (ZalreLia.Billing.RGPurchaseType)ingameOfferItem.m_lstStoreDataItem[j].m_PurchaseType);
							}
						}
					 }
					
				}
			}
		}
	}

	/// <summary>
	/// Linear search in section, group and item order; returns the first entry whose category and
	/// both subtypes match, so after sorting, the lower Order wins within a group, and null means
	/// no match.
	/// </summary>
	public StoreDataItem GetStoreDataItem(ItemInfo info)
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
					if (m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList [k].ItemCat == info.Item && m_StoreData.m_StoreSectionList [i].m_StoreSectionGroup [j].m_StoreDataItemList [k].SubType1 == info.Subtype1 && m_StoreData.m_StoreSectionList [i].m_StoreSectionGroup [j].m_StoreDataItemList [k].SubType2 == info.Subtype2) 
					{
						return m_StoreData.m_StoreSectionList [i].m_StoreSectionGroup [j].m_StoreDataItemList [k];
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// False when no entry matches; otherwise the entry's own GetItemValid result with default
	/// arguments.
	/// </summary>
	public bool GetStoreDataItemValid(ItemInfo info)
	{
		StoreDataItem item = GetStoreDataItem (info); 
		if (item != null) 
		{
			return item.GetItemValid (); 
		}

		return false;
	}

	/// <summary>
	/// Exact, case-sensitive ID match over catalog entries only; offer items are found through
	/// SearchStoreDataItem.
	/// </summary>
	public StoreDataItem GetStoreDataItem(string id)
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
					if (m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList [k].m_ItemID == id) 
					{
						return m_StoreData.m_StoreSectionList [i].m_StoreSectionGroup [j].m_StoreDataItemList [k];
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Uses the same three-part test as GetStoreDataItemGOW and GetAllStoreDataItemGOW; change all
	/// three together or they will disagree about which item is shown.
	/// </summary>
	public bool GetStoreDataItemGOWValid()
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
					if(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_GOW_IsOfferItem && m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_GOW_IsOfferItemVisible
                        && m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].GetItemValid(false, true))
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Returns the first catalog entry that passes the same test as GetStoreDataItemGOWValid, or
	/// null.
	/// </summary>
	public StoreDataItem GetStoreDataItemGOW()
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
					if(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_GOW_IsOfferItem && m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_GOW_IsOfferItemVisible
                        && m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].GetItemValid(false, true))
					{
						return m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k];
					}
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Collects every catalog entry flagged by Extra_2 field 11 that is visible and passes
	/// GetItemValid(false, true); with init true each flagged entry is revalidated against server
	/// time first, otherwise the test reads flags left by the last validation.
	/// </summary>
	public List<StoreDataItem> GetAllStoreDataItemGOW(bool init)
	{
		List<StoreDataItem> m_GOWItemList = new List<StoreDataItem>();
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
					if(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_GOW_IsOfferItem)
					{
						if(init)
						{
							Validate_Release_Visbility_Discount_Bonus(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k]);
						}

						if(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].m_GOW_IsOfferItemVisible
                            && m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].GetItemValid(false, true))
                        {
							m_GOWItemList.Add(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k]);
						}
					}
				}
			}
		}
		
		return m_GOWItemList;
	}
        
	/// <summary>
	/// Looks in the catalog first, then in in-game offers holding exactly one store item, then in
	/// daily offers, returning the first hit or null.
	/// </summary>
	public StoreDataItem SearchStoreDataItem(string productId)
	{
		StoreDataItem storeDataItem = this.GetStoreDataItem(productId);
		if(storeDataItem == null && GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList != null)
		{
			// Offers with more than one store item are never matched by ID here.
			IngameOfferItem ingameOfferItem = GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList.Find((IngameOfferItem obj) => obj.m_lstStoreDataItem.Count == 1 && obj.m_lstStoreDataItem[0].m_ItemID == productId);
			if (ingameOfferItem != null)
			{
				storeDataItem = ingameOfferItem.m_lstStoreDataItem[0];
			}
		}
		if (storeDataItem == null && GameManager.Instance.MyWareHouse.MyDailyOfferCollection != null)
		{
			DailyOfferItem dailyOfferItem = GameManager.Instance.MyWareHouse.MyDailyOfferCollection.m_StoreDailyOfferItemList.Find((DailyOfferItem obj) => obj.m_StoreDataItem.m_ItemID == productId);
			if (dailyOfferItem != null)
			{
				storeDataItem = dailyOfferItem.m_StoreDataItem;
			}
		}
		return storeDataItem;
	}

	/// <summary>
	/// Returns the live list from the catalog, so changes made by the caller affect the store data;
	/// null when the section or group index is out of range.
	/// </summary>
	public List<StoreDataItem> GetStoreDataItems(int section, int group)
	{
		if (m_StoreData != null && m_StoreData.m_StoreSectionList != null && 
            section >= 0 && m_StoreData.m_StoreSectionList.Count > section && m_StoreData.m_StoreSectionList [section].m_StoreSectionGroup != null && 
            m_StoreData.m_StoreSectionList [section].m_StoreSectionGroup.Count > group)
		{
			return m_StoreData.m_StoreSectionList [section].m_StoreSectionGroup [group].m_StoreDataItemList; 
		}

		return null; 
	}

	/// <summary>
	/// Returns the index of the first section holding an item that GetItemMatch accepts, with that
	/// section's display; -1 and NONE when nothing matches.
	/// </summary>
	public int GetStoreSection(eItemCategory item, int subType1, out eStoreDisplay display)
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
					if (m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].GetItemMatch(item, subType1))
					{
						display = m_StoreData.m_StoreSectionList[i].m_StoreSectionDisplay; 
						return i;
					}
				}
			}
		}

		display = eStoreDisplay.NONE; 
		return -1; 
	}

	/// <summary>
	/// Like the category lookup, but a product found only among single-item in-game offers or daily
	/// offers maps to the offer section with display IAP.
	/// </summary>
	public int GetStoreSection(string productID, out eStoreDisplay display)
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
					if (m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].GetItemMatch(productID))
					{
						display = m_StoreData.m_StoreSectionList[i].m_StoreSectionDisplay; 
						return i; 
					}
				}
			}
		}
		if (GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList != null)
		{
			IngameOfferItem ingameOfferItem = GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList.Find((IngameOfferItem obj) => obj.m_lstStoreDataItem.Count == 1 && obj.m_lstStoreDataItem[0].m_ItemID == productID);
			if (ingameOfferItem != null)
			{
				display = eStoreDisplay.IAP;
				return GetStoreSectionOffer();
			}
		}
		if (GameManager.Instance.MyWareHouse.MyDailyOfferCollection != null)
		{
			DailyOfferItem dailyOfferItem = GameManager.Instance.MyWareHouse.MyDailyOfferCollection.m_StoreDailyOfferItemList.Find((DailyOfferItem obj) => obj.m_StoreDataItem.m_ItemID == productID);
			if (dailyOfferItem != null)
			{
				display = eStoreDisplay.IAP;
				return GetStoreSectionOffer();
			}
		}

		display = eStoreDisplay.NONE; 
		return -1; 
	}

	/// <summary>
	/// Picks the first section flagged as default that is valid for the display; failing that, the
	/// first valid section from index 1 on, which skips the featured section 0; failing both, 1.
	/// Example: with no defaults, section 1 empty and section 2 valid, the result is 2.
	/// </summary>
	public int GetStoreSectionDefault(eStoreDisplay display)
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			if (m_StoreData.m_StoreSectionList [i].m_StoreSectionDefault && GetStoreSectionValid(i, display)) 
			{
				return i; 
			}
		}

		for (int i = 1; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			if (GetStoreSectionValid(i,display)) 
			{
				return i; 
			}
		}

		return 1;
	}

	/// <summary>
	/// Index of the first section flagged as the offer section, or 1 when no section has the flag.
	/// </summary>
	public int GetStoreSectionOffer()
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			if (m_StoreData.m_StoreSectionList [i].m_StoreSectionOffer) 
			{
				return i; 
			}
		}

		return 1; 
	}

	/// <summary>
	/// Section 0 builds one synthetic group holding every featured item from sections valid for the
	/// display; higher indexes return the section's live group list, and negative or too-large
	/// indexes return null.
	/// </summary>
	public List<StoreSectionGroup> GetStoreSectionGroups(int section, eStoreDisplay display)
	{
		if (section <= -1) 
		{
			return null; 
		}
		else if (section == 0) 
		{
			List<StoreDataItem> featureList = new List<StoreDataItem>(); 

			for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
			{
				if (!m_StoreData.m_StoreSectionList [i].ValidDisplay(display)) 
				{
					continue;
				}

				for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
				{
					for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
					{
						if (m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList [k].m_IsFeatured) 
						{
							featureList.Add (m_StoreData.m_StoreSectionList [i].m_StoreSectionGroup [j].m_StoreDataItemList [k]);  
						}
					}
				}
			}

			// A new group is built on each call, so the featured list reflects current
			// m_IsFeatured values but is not kept anywhere.
			return new List<StoreSectionGroup>() { new StoreSectionGroup(featureList) }; 
		}
		else
		{
			if (m_StoreData != null && m_StoreData.m_StoreSectionList != null && m_StoreData.m_StoreSectionList.Count > section)
			{
				return m_StoreData.m_StoreSectionList [section].m_StoreSectionGroup; 
			}
		}

		return null; 
	}

	/// <summary>
	/// True when the section has at least one valid item for the display, or when it is the offer
	/// section and OfferManager reports an available offer. Section 0 checks every display-valid
	/// section with GetItemValid(true); other sections use GetItemValid() with default arguments.
	/// </summary>
	public bool GetStoreSectionValid(int section, eStoreDisplay display = eStoreDisplay.NONE)
	{
		if (section == 0) 
		{
			for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
			{
				if (!m_StoreData.m_StoreSectionList [i].ValidDisplay(display)) 
				{
					continue;
				}

				for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
				{
					for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
					{
                        if (m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k].GetItemValid(true))
                        {
							return true; 
						}
					}
				}
			}
		}
		else
		{
			if (section < m_StoreData.m_StoreSectionList.Count && m_StoreData.m_StoreSectionList [section].m_StoreSectionGroup != null)
			{
				if (!m_StoreData.m_StoreSectionList [section].ValidDisplay(display)) 
				{
					// A display mismatch returns false here, before the offer check below can run.
					return false;
				}

				for (int i = 0; i < m_StoreData.m_StoreSectionList[section].m_StoreSectionGroup.Count; i++)
				{
					for (int j = 0; j < m_StoreData.m_StoreSectionList[section].m_StoreSectionGroup[i].m_StoreDataItemList.Count; j++)
					{
						if (m_StoreData.m_StoreSectionList[section].m_StoreSectionGroup[i].m_StoreDataItemList [j].GetItemValid()) 
						{
							return true; 
						}
					}
				}
			}
		}

		if (section < m_StoreData.m_StoreSectionList.Count && m_StoreData.m_StoreSectionList [section].m_StoreSectionGroup != null) 
		{
			// Reached when no item was valid; the offer section still counts as valid while offers
			// exist.
			if(section == GetStoreSectionOffer() && OfferManager.Instance.IsAnyOfferAvailable())
            {
				// Adds one empty group when there are none, so GetStoreSectionGroups returns a
				// non-empty list for the offer section; since it only adds at zero, repeated calls
				// add at most one group.
				if(m_StoreData.m_StoreSectionList[section].m_StoreSectionGroup.Count == 0)
				{
					m_StoreData.m_StoreSectionList [section].m_StoreSectionGroup.Add(new StoreSectionGroup()); 
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts items that are valid and have a valid timer; section 0 counts across all sections
	/// without the display filter that GetStoreSectionValid applies. With init true each counted
	/// item is revalidated first.
	/// </summary>
	public int GetStoreSectionBadge(int section, bool init)
	{
		int count = 0; 

		if (section == 0) 
		{
			for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
			{
				for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
				{
					for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
					{
						if(init)
						{
							Validate_Release_Visbility_Discount_Bonus(m_StoreData.m_StoreSectionList [i].m_StoreSectionGroup [j].m_StoreDataItemList [k]);
						}

						if (m_StoreData.m_StoreSectionList [i].m_StoreSectionGroup [j].m_StoreDataItemList [k].GetItemValid(true) && m_StoreData.m_StoreSectionList [i].m_StoreSectionGroup [j].m_StoreDataItemList [k].GetItemTimerValid())
                        {
							count++;
						}
					}
				}
			}
		}
		else
		{
			if (section < m_StoreData.m_StoreSectionList.Count && m_StoreData.m_StoreSectionList [section].m_StoreSectionGroup != null)
			{
				for (int i = 0; i < m_StoreData.m_StoreSectionList[section].m_StoreSectionGroup.Count; i++)
				{
					for (int j = 0; j < m_StoreData.m_StoreSectionList[section].m_StoreSectionGroup[i].m_StoreDataItemList.Count; j++)
					{
						if(init)
						{
							Validate_Release_Visbility_Discount_Bonus(m_StoreData.m_StoreSectionList [section].m_StoreSectionGroup [i].m_StoreDataItemList [j]);
						}

                        if (m_StoreData.m_StoreSectionList[section].m_StoreSectionGroup[i].m_StoreDataItemList[j].GetItemValid() && 
                            m_StoreData.m_StoreSectionList [section].m_StoreSectionGroup [i].m_StoreDataItemList [j].GetItemTimerValid())
                        {
							count++;
						}
					}
				}
			}
		}

		return count; 
	}

	/// <summary>
	/// Parses Extra_1 as semicolon-separated fields: release time, featured flag, timer type name,
	/// start time, end time, quantity bonus, custom tag, then optional purchase limit, minimum and
	/// maximum XP level, and the ads flag. Fields 1 to 6 are read without a length check, so the
	/// string needs at least seven fields. Example: "-1;YES;VISIBILITY;1000;2000;;HOT" gives
	/// release -1, featured, timer VISIBILITY, start 1000, end 2000, bonus -1, tag "HOT", and
	/// leaves the optional fields unchanged.
	/// </summary>
	public void SetParam1Parameters(StoreDataItem item)
	{
		if (item.m_StoreItemRef == null) 
		{
            Debug.LogError("NULL StoreRef: " + item.m_ItemID);
			return;
		}

		if (String.IsNullOrEmpty (item.m_StoreItemRef.Extra_1)) 
		{
			return;
		}

		string param1string = item.m_StoreItemRef.Extra_1;

		string[] param1Split = param1string.Split (';');

		// An empty field 0 leaves m_ReleaseTime as it was;
		// Validate_Release_Visbility_Discount_Bonus treats -1 as no release gate.
		if (!String.IsNullOrEmpty(param1Split [0])) 
		{
			item.m_ReleaseTime = System.Convert.ToInt64 (param1Split[0]);
		}

		// Contains is a case-sensitive substring test, so any field holding "YES" counts as
		// featured.
		if (param1Split [1].Contains ("YES")) 
		{
			item.m_IsFeatured = true;
		}
		else
		{
			item.m_IsFeatured = false; 
		}

		// Enum.Parse is case-sensitive here and throws on an empty or unknown name.
		item.m_eItemTimerType = (eItemTimerType)System.Enum.Parse (typeof(eItemTimerType), param1Split [2]); 

		if (!String.IsNullOrEmpty(param1Split [3])) 
		{
			item.m_StartTime = System.Convert.ToInt64 (param1Split[3]);
		}
		else
		{
			// Empty start, end, bonus, limit and XP fields become -1, while Convert throws on a
			// non-numeric value.
			item.m_StartTime = -1; 
		}

		if (!String.IsNullOrEmpty(param1Split [4])) 
		{
			item.m_EndTime = System.Convert.ToInt64 (param1Split[4]);
		}
		else
		{
			item.m_EndTime = -1; 
		}

		if (!String.IsNullOrEmpty(param1Split [5])) 
		{
			item.m_QtyBonus = System.Convert.ToInt32 (param1Split[5]);
		}
		else
		{
			item.m_QtyBonus = -1;
		}

		item.m_CustomTag = param1Split [6]; 

		// Fields 7 to 10 are optional; a shorter string leaves those item values untouched.
		if (param1Split.Length > 7)
		{
			if (!String.IsNullOrEmpty (param1Split[7])) 
			{
				item.m_PurchaseLimitCount = System.Convert.ToInt32 (param1Split [7]);
			} 
			else 
			{
				item.m_PurchaseLimitCount = -1; 
			}
		}

		if (param1Split.Length > 8)
		{
			if (!String.IsNullOrEmpty (param1Split[8])) 
			{
				item.m_PurchaseEligibleMinXpLevel = System.Convert.ToInt32 (param1Split [8]);
			} 
			else 
			{
				item.m_PurchaseEligibleMinXpLevel = -1; 
			}
		}

		if (param1Split.Length > 9)
		{
			if (!String.IsNullOrEmpty (param1Split[9])) 
			{
				item.m_PurchaseEligibleMaxXpLevel = System.Convert.ToInt32 (param1Split [9]);
			} 
			else 
			{
				item.m_PurchaseEligibleMaxXpLevel = -1; 
			}
		}

		if (param1Split.Length > 10)
		{
			if (!String.IsNullOrEmpty (param1Split[10]))
            {
				if(param1Split[10].Contains("YES"))
                {
					item.m_IsAvailableOnAds = true;
				}
				else
                {
					item.m_IsAvailableOnAds = false; 
				}
			}
            else
            {
				item.m_IsAvailableOnAds = false; 
			}
		}
	}

	/// <summary>
	/// Parses Extra_2 as semicolon-separated targeting fields, each optional, where a missing or
	/// empty field leaves the item's value unchanged: spender type, spending min and max,
	/// install-day min and max, weekday, character rarity, color and rank, country tiers, news-feed
	/// ID, and two "YES" flags. An empty string or exactly "-1" skips parsing entirely.
	/// </summary>
	public void SetParam2Parameters(StoreDataItem item)
	{
		if (item.m_StoreItemRef == null) 
		{
            Debug.LogError("NULL StoreRef: " + item.m_ItemID);
			return;
		}

		if (String.IsNullOrEmpty (item.m_StoreItemRef.Extra_2)) 
		{
			return;
		}

		if (item.m_StoreItemRef.Extra_2 == "-1") 
		{
			return;
		}

		string param2string = item.m_StoreItemRef.Extra_2;
		string[] param1Split = param2string.Split (';');

		if(param1Split.Length > 0 && !String.IsNullOrEmpty (param1Split[0]) )
		{
			item.m_playerSpenderType = (ePlayerSpendingType)System.Enum.Parse(typeof(ePlayerSpendingType), param1Split[0]);
		}

		if(param1Split.Length > 1 && !String.IsNullOrEmpty (param1Split[1]) )
		{
			item.m_spendingMin = System.Convert.ToInt32(param1Split[1]);
		}

		if(param1Split.Length > 2 && !String.IsNullOrEmpty (param1Split[2]) )
		{
			item.m_spendingMax = System.Convert.ToInt32(param1Split[2]);
		}

		if(param1Split.Length > 3 && !String.IsNullOrEmpty (param1Split[3]) )
		{
			item.m_InstallDaysMin = System.Convert.ToInt32 (param1Split [3]);
		}

		if(param1Split.Length > 4 && !String.IsNullOrEmpty (param1Split[4]) )
		{
			item.m_InstallDaysMax = System.Convert.ToInt32 (param1Split [4]);
		}

		if(param1Split.Length > 5 && !String.IsNullOrEmpty (param1Split[5]) )
		{
			// The weekday name is parsed as System.DayOfWeek and stored as its integer, so
			// "Monday" gives 1.
			item.m_dayOfWeek = (int)((System.DayOfWeek)System.Enum.Parse(typeof(System.DayOfWeek) , param1Split[5].Trim()));
		}

		if(param1Split.Length > 6 && !String.IsNullOrEmpty (param1Split[6]) )
		{
			item.m_charRarity = (int)((eRarity)System.Enum.Parse(typeof(eRarity) , param1Split[6].Trim()));
		}

		if(param1Split.Length > 7 && !String.IsNullOrEmpty (param1Split[7]) )
		{
			item.m_charColor = (int)((eCharacterColors)System.Enum.Parse(typeof(eCharacterColors) , param1Split[7].Trim()));
		}

		if(param1Split.Length > 8 && !String.IsNullOrEmpty (param1Split[8]) )
		{
			item.m_charRank = System.Convert.ToInt32(param1Split[8]);
		}

		if(param1Split.Length > 9 && !String.IsNullOrEmpty (param1Split[9]) )
		{
			// A new list replaces any earlier one; tiers are comma-separated enum names, and blank
			// entries such as the one in "A,,B" are skipped.
			item.countryTierList = new List<int>();

			string[] tierList = param1Split[9].Trim().Split(',');
			for(int i = 0; i < tierList.Length; i++)
			{
				if(!String.IsNullOrEmpty (tierList[i].Trim()) )
				{
					item.countryTierList.Add((int)((eTierOfCountry)System.Enum.Parse(typeof(eTierOfCountry) , tierList[i].Trim())));
				}
			}
		}

		//NEWSFEED id
		if(param1Split.Length > 10 && !String.IsNullOrEmpty (param1Split[10]) )
		{
			if (!String.IsNullOrEmpty (param1Split[10])) 
			{
				item.m_NewsFeedID = Utility.ParseStrToInt (param1Split [10], 0);
			}
            
			// Only positive IDs register a news-feed entry, and its status starts false until
			// ValidateStoreNewsFeed runs.
			if(item.m_NewsFeedID > 0)
			{
				StoreNewsFeedData data = new StoreNewsFeedData();
				data.m_NewsFeedID = item.m_NewsFeedID;
				data.m_StoreDataItem = item;
				data.m_Status = false;

				// Keyed by item ID, so the first registration of an item wins and later parses do
				// not replace it.
				if (!m_ValidNewsFeedList.ContainsKey (item.m_ItemID)) 
				{
					m_ValidNewsFeedList.Add (item.m_ItemID, data);
				}
			}
		}

		if(param1Split.Length > 11 && !String.IsNullOrEmpty (param1Split[11]) )
		{
			// Parsed before field 12 because the check below reads this flag.
			item.m_GOW_IsOfferItem = param1Split[11].Contains("YES");
		}

		if(param1Split.Length > 12 && !String.IsNullOrEmpty (param1Split[12]) )
		{
			item.m_GOW_KeepInStore = param1Split[12].Contains("YES");

			// RGGameOfWhalesManager.CheckForGOWOffer is called only when field 12 is present and
			// non-empty, the item is flagged by field 11, and the manager is enabled.
			if(item.m_GOW_IsOfferItem && RGGameOfWhalesManager.IsGameOfWhalesEnable)
			{
				RGGameOfWhalesManager.CheckForGOWOffer(item);
			}
		}
	}

	/// <summary>
	/// Revalidates each registered item and sets its status to true only when it is visible,
	/// purchasable and valid, and, for items flagged by field 11, also visible through
	/// m_GOW_IsOfferItemVisible. Entries are changed in place, so the dictionary is not altered
	/// during enumeration.
	/// </summary>
	public void ValidateStoreNewsFeed()
	{
		foreach(KeyValuePair<string, StoreNewsFeedData> entry in m_ValidNewsFeedList)
        {
			Validate_Release_Visbility_Discount_Bonus(entry.Value.m_StoreDataItem);

			if(entry.Value.m_StoreDataItem.m_bIsProductVisble && entry.Value.m_StoreDataItem.m_bIsPurschaseEnabled && entry.Value.m_StoreDataItem.GetItemValid())
            {
				entry.Value.m_Status = true; 


                if(entry.Value.m_StoreDataItem.m_GOW_IsOfferItem && !entry.Value.m_StoreDataItem.m_GOW_IsOfferItemVisible)
                {
                    entry.Value.m_Status = false; 
                }
			}
            else
            {
				entry.Value.m_Status = false; 
			}
		}
    }
        
	/// <summary>
	/// Several items may share one news-feed ID; the result is true if any of them has status true,
	/// because the !status guard stops later entries from overwriting it. Example: statuses false,
	/// true, false for ID 5 give true; an unknown ID gives false.
	/// </summary>
	public bool IsValidStoreNewsFeed(int id)
	{
		bool status = false;
		foreach(KeyValuePair<string, StoreNewsFeedData> entry in m_ValidNewsFeedList)
		{
			if(entry.Value.m_NewsFeedID == id && !status)
			{
				status = entry.Value.m_Status;
			}
		}

		return status;
    }
    
	/// <summary>
	/// Recomputes timing flags for every catalog entry, then for daily and in-game offer items when
	/// their plugin variables are "1", filling a missing pricing reference before each offer item
	/// is validated.
	/// </summary>
	public void Validate_Init()
	{
		for (int i = 0; i < m_StoreData.m_StoreSectionList.Count; i++)
		{
			for (int j = 0; j < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup.Count; j++)
			{
				for (int k = 0; k < m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList.Count; k++)
				{
					Validate_Release_Visbility_Discount_Bonus(m_StoreData.m_StoreSectionList[i].m_StoreSectionGroup[j].m_StoreDataItemList[k]);
				}
			}
		}

		if(ZalreLia.PluginsManager.GetVariableValue("ENABLE_DAILY_OFFERS") == "1")
		{
			for (int i = 0; i < GameManager.Instance.MyWareHouse.MyDailyOfferCollection.m_StoreDailyOfferItemList.Count; i++)
			{
				DailyOfferItem dailyOfferItem = GameManager.Instance.MyWareHouse.MyDailyOfferCollection.m_StoreDailyOfferItemList[i];
				if(dailyOfferItem != null && dailyOfferItem.m_StoreDataItem != null)
				{
					if(dailyOfferItem.m_StoreDataItem.m_StoreItemRef == null)
					{
						dailyOfferItem.m_StoreDataItem.m_StoreItemRef = m_ItemCollection.GetItem(dailyOfferItem.m_StoreDataItem.m_ItemID);
					}

                   Validate_Release_Visbility_Discount_Bonus(dailyOfferItem.m_StoreDataItem);
				}
			}
		}
			
		if(ZalreLia.PluginsManager.GetVariableValue("ENABLE_INGAME_OFFERS") == "1")
		{
			for (int i = 0; i < GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList.Count; i++)
			{
				IngameOfferItem ingameOfferItem = GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList[i];
				if(ingameOfferItem != null && ingameOfferItem.m_lstStoreDataItem != null)
				{
					 for(int j = 0; j < ingameOfferItem.m_lstStoreDataItem.Count; j++)
					 {
						if(ingameOfferItem.m_lstStoreDataItem[j].m_StoreItemRef == null)
						{
							ingameOfferItem.m_lstStoreDataItem[j].m_StoreItemRef = m_ItemCollection.GetItem(ingameOfferItem.m_lstStoreDataItem[j].m_ItemID);
						}
						
						Validate_Release_Visbility_Discount_Bonus(ingameOfferItem.m_lstStoreDataItem[j]);
					 }
					
				}
			}
		}
	}
        
	/// <summary>
	/// Recomputes the visibility, purchase, discount and quantity-bonus flags and the countdown
	/// text from the server time in BriviTecMultiplayer.Instance.TimeInSeconds. It returns early,
	/// leaving every flag unchanged, when that instance, the item or its pricing reference is null.
	/// </summary>
	public void Validate_Release_Visbility_Discount_Bonus(StoreDataItem storeDataItem)
    {
		string formattedTime = string.Empty;
		if(BriviTec.BriviTecMultiplayer.Instance == null)
        {
			return; 
		}

		if (storeDataItem == null) 
		{
			return;
		}

		if (storeDataItem.m_StoreItemRef == null) 
		{
			return;
		}

		// Base values come from the pricing item and the parsed bonus; the QUANTITY_BONUS and
		// PRICE_DISCOUNT cases below override them with their time windows.
		if (storeDataItem.m_StoreItemRef.IsOnDiscount) 
		{
			storeDataItem.m_bPriceDiscountActive = true; 
		}
		else
		{
			storeDataItem.m_bPriceDiscountActive = false; 
		}

		if (storeDataItem.m_QtyBonus > 0) 
		{
			storeDataItem.m_bQtyBonusActive = true; 
		}
		else
		{
			storeDataItem.m_bQtyBonusActive = false; 
		}

        // A release time of -1 means no release gate, so only the start and end window applies.
        if (storeDataItem.m_ReleaseTime == -1)
        {
            switch (storeDataItem.m_eItemTimerType)
			{
				case eItemTimerType.NONE:
				
                storeDataItem.m_bIsProductVisble = true;
				storeDataItem.m_bIsPurschaseEnabled = true;

				formattedTime = string.Empty;

				break;

				case eItemTimerType.VISIBILITY:

				// The window is inclusive at both ends. Example: start 1000, end 2000, now 1500
				// makes the item visible and purchasable, with the countdown built from 500
				// seconds.
				if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds >= storeDataItem.m_StartTime && storeDataItem.m_EndTime >= BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds)
				{
					storeDataItem.m_bIsProductVisble = true;
					storeDataItem.m_bIsPurschaseEnabled = true;

					formattedTime = BriviTec.BriviTecMultiplayer.FormattedTime(storeDataItem.m_EndTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
					
				}
				else if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds < storeDataItem.m_StartTime && storeDataItem.m_EndTime > BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds)
				{
					storeDataItem.m_bIsProductVisble = false;
					storeDataItem.m_bIsPurschaseEnabled = false; 

					formattedTime = string.Empty;
				}
				else if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds > storeDataItem.m_StartTime && storeDataItem.m_EndTime < BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds)
				{
					storeDataItem.m_bIsProductVisble = false;
					storeDataItem.m_bIsPurschaseEnabled = false; 

					formattedTime = string.Empty;
						
					if(storeDataItem.m_inhouseSubscription)
					{
						SavedSubscription savedSubscription = GameManager.Instance.ProgressionData.SubscriptionSaveData.GetSubscription(storeDataItem.m_ItemID);
						if(savedSubscription != null && savedSubscription.GetStatus(GameManager.TimeInSeconds) != eSubscriptionState.INACTIVE)
						{
							storeDataItem.m_bIsProductVisble = true;
							storeDataItem.m_bIsPurschaseEnabled = true; 
							formattedTime = string.Empty;
						}
					}
				}
				
				break;

				// Always shown and purchasable; only the bonus flag follows the start and end
				// window.
				case eItemTimerType.QUANTITY_BONUS:
				
                storeDataItem.m_bIsProductVisble = true;
				storeDataItem.m_bIsPurschaseEnabled = true;

				if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds >= storeDataItem.m_StartTime && storeDataItem.m_EndTime >= BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds)
				{
					formattedTime = BriviTec.BriviTecMultiplayer.FormattedTime(storeDataItem.m_EndTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
					storeDataItem.m_bQtyBonusActive = true; 
				}
				else
				{
					storeDataItem.m_bQtyBonusActive = false; 
				}

				break;

				// Always shown and purchasable; only the discount flag follows the window,
				// replacing the IsOnDiscount value set above.
				case eItemTimerType.PRICE_DISCOUNT:

                storeDataItem.m_bIsProductVisble = true;
				storeDataItem.m_bIsPurschaseEnabled = true;
				
				
				if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds >= storeDataItem.m_StartTime && storeDataItem.m_EndTime >= BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds)
				{
					formattedTime = BriviTec.BriviTecMultiplayer.FormattedTime(storeDataItem.m_EndTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
					storeDataItem.m_bPriceDiscountActive = true; 
				}
				else
				{
					storeDataItem.m_bPriceDiscountActive = false; 
				}

				break;
			}
		}
		else
		{
			switch (storeDataItem.m_eItemTimerType)
			{
				// With a release time, the item is shown before release but cannot be bought, and
				// the countdown runs to the release.
				case eItemTimerType.NONE:

				storeDataItem.m_bIsProductVisble = true;

				if (BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds < storeDataItem.m_ReleaseTime)
				{
					formattedTime = BriviTec.BriviTecMultiplayer.FormattedTime(storeDataItem.m_ReleaseTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
					storeDataItem.m_bIsPurschaseEnabled = false;
				}
				else
				{
					storeDataItem.m_bIsPurschaseEnabled = true;
				}

				break;

				// Here the window opens at the release time rather than m_StartTime. Before
				// release the item is shown but not purchasable, with a countdown to release;
				// after the end it is hidden.
				case eItemTimerType.VISIBILITY:

				if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds >= storeDataItem.m_ReleaseTime && storeDataItem.m_EndTime >= BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds)
				{
					storeDataItem.m_bIsProductVisble = true;
					storeDataItem.m_bIsPurschaseEnabled = true;
					
					formattedTime = BriviTec.BriviTecMultiplayer.FormattedTime(storeDataItem.m_EndTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
				}
				else if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds < storeDataItem.m_ReleaseTime && storeDataItem.m_EndTime > BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds)
				{
					formattedTime = BriviTec.BriviTecMultiplayer.FormattedTime(storeDataItem.m_ReleaseTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
					storeDataItem.m_bIsProductVisble = true;
					storeDataItem.m_bIsPurschaseEnabled = false; 
				}
				else if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds > storeDataItem.m_ReleaseTime && storeDataItem.m_EndTime < BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds)
				{
					storeDataItem.m_bIsProductVisble = false;
					storeDataItem.m_bIsPurschaseEnabled = false; 
				}
				
				break;

				// Purchase follows the release time and the bonus follows the start and end
				// window; when both apply, the end countdown overwrites the release one. Example:
				// release 3000, start 1000, end 5000, now 2000 disables purchase and shows the
				// 3000 seconds left until the end.
				case eItemTimerType.QUANTITY_BONUS:
				
                storeDataItem.m_bIsProductVisble = true;

				if (BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds < storeDataItem.m_ReleaseTime)
				{
					formattedTime = BriviTec.BriviTecMultiplayer.FormattedTime(storeDataItem.m_ReleaseTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
					storeDataItem.m_bIsPurschaseEnabled = false;
				}
				else
				{
					storeDataItem.m_bIsPurschaseEnabled = true;
				}

				if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds >= storeDataItem.m_StartTime && storeDataItem.m_EndTime >= BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds)
				{
					formattedTime = BriviTec.BriviTecMultiplayer.FormattedTime(storeDataItem.m_EndTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
					storeDataItem.m_bQtyBonusActive = true; 
				}
				else
				{
					storeDataItem.m_bQtyBonusActive = false; 
				}

				break;

				// Same gating as QUANTITY_BONUS, but applied to the discount flag.
				case eItemTimerType.PRICE_DISCOUNT:

                storeDataItem.m_bIsProductVisble = true;

				if (BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds < storeDataItem.m_ReleaseTime)
				{
					formattedTime = BriviTec.BriviTecMultiplayer.FormattedTime(storeDataItem.m_ReleaseTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
					storeDataItem.m_bIsPurschaseEnabled = false;
				}
				else
				{
					storeDataItem.m_bIsPurschaseEnabled = true;
				}

				if(BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds >= storeDataItem.m_StartTime && storeDataItem.m_EndTime >= BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds)
				{
					formattedTime = BriviTec.BriviTecMultiplayer.FormattedTime(storeDataItem.m_EndTime - BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds);
					storeDataItem.m_bPriceDiscountActive = true; 
				}
				else
				{
					storeDataItem.m_bPriceDiscountActive = false; 
				}

				break;
			}
		}

		// Always assigned, so the text is empty whenever no branch produced a countdown.
		storeDataItem.m_timeDisplay = formattedTime;
	}
		
	private void AuthenticateData(StoreDataItem item, string param1str)
    {
	}

	/// <summary>
	/// Passes the item's m_Icon to RGImageUtil.DownloadImagesFromUrl; the callback ignores its
	/// integer argument, so this class does not track the download's result.
	/// </summary>
	private void DownloadImageFromSerever(StoreDataItem _item)
    {
		RGImageUtil.DownloadImagesFromUrl(_item.m_Icon, (int callBack) =>
		{
			return;
		});
	}
}
