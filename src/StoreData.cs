/*
 * Describes the store catalog as serializable data: items sit in groups, groups in sections, and a
 * ScriptableObject holds the section list and moves it to and from JSON under AssetPath through
 * iCDNUnityJSON. Each StoreDataItem is linked at runtime to a pricing item (m_StoreItemRef), which
 * is not serialized. While that link is null, the item's cost falls back to a default, its
 * discount reads as zero and GetItemValid rejects it. GetItemValid decides whether the item shows,
 * using the player's XP level, install age, purchase count, ad state, spending, weekday, owned
 * characters and country tier. GetItemTimerValid then checks its time window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StoreDataItem : ItemBase
{

	[System.NonSerialized]
	public ZalreLia.PricingTool.Item m_StoreItemRef = null;
	public string PackName;
	public string m_ItemID;
	public string m_Icon;
	public bool m_EditItemID;
	public bool m_PopupItem = true;
	public int m_PurchaseType;
	public int m_SubscriptionDays;
	public bool m_IsAutoRenewable;
	public bool m_IsFeatured = false;
	public bool m_HideItem;
	public bool m_AdOnlyItem;
	[System.NonSerialized]
	public UnityEngine.Texture m_textureURL;

	public int m_subType1;
	public int m_subType2;

	public long m_ReleaseTime;
	public long m_StartTime;
	public long m_EndTime;
	/// <summary>
	/// The -1 defaults here and below mean "no rule"; GetItemValid only applies a limit when the
	/// value is above -1 (or, for m_dayOfWeek, not -1).
	/// </summary>
	public int m_PurchaseLimitCount = -1;
	public int m_PurchaseEligibleMinXpLevel = -1;
	public int m_PurchaseEligibleMaxXpLevel = -1;
	public int m_QtyBonus;
	public string m_CustomTag;
	public string m_devPayload = string.Empty;
	public string m_timeDisplay = string.Empty;
	public int m_InstallDaysMin = -1;
	public int m_InstallDaysMax = -1;
	public int m_dayOfWeek = -1;
	public int m_charRarity = -1;
	public int m_charColor = -1;
	public int m_charRank = -1;
	public int m_NewsFeedID = -1;
	public eItemTimerType m_eItemTimerType;
	public bool m_IsAvailableOnAds;
	public bool m_bIsProductVisble;
	public bool m_bIsPurschaseEnabled;
	public bool m_bPriceDiscountActive = false;
	public bool m_bQtyBonusActive = false;
    public ePlayerSpendingType m_playerSpenderType;
    public int m_spendingMin;
    public int m_spendingMax;
    public bool m_inhouseSubscription;
    public int m_inhouseSubscriptionDays;
    public eSubscriptionState m_subscriptionState = eSubscriptionState.INACTIVE;
    /// <summary>
    /// A null or empty list lets every country tier through; otherwise the player's tier must
    /// appear in it.
    /// </summary>
    public List<int> countryTierList;
    #region OFFER SECTION
    /// <summary>
    /// An offer item is hidden only when it is neither kept in the store nor currently visible as
    /// an offer.
    /// </summary>
    public bool m_GOW_IsOfferItem;
	public bool m_GOW_IsOfferItemVisible;
	public bool m_GOW_KeepInStore;
	public int m_GOW_cached_QtyBonus;
	public bool m_GOW_cached_IsOnDiscount;
	public string m_GOW_cached_Discount;
	public string m_OfferTag;
    #endregion


    /// <summary>
    /// Parameterless form used by AddStoreDataItems and by deserialization; the category starts as
    /// NONE.
    /// </summary>
    public StoreDataItem() : base(eItemCategory.NONE)
	{
		
	}

	public StoreDataItem(eItemCategory type, int type1, int type2) : base(type)
	{
		SubType1 = type1;
		SubType2 = type2;
	}

	public int SubType1 { get => m_subType1; set { m_subType1 = value; } }
	public int SubType2 { get => m_subType2; set { m_subType2 = value; } }
	/// <summary>
	/// The first Price field above zero picks the currency, checked in the order Price1 gems,
	/// Price2 gold, Price3 real money (InApp). Price4 gives a fixed 999 gold, and a missing
	/// reference or no positive price gives 5000 gold.
	/// </summary>
	public NorneRex.dm GetItemCost(bool discount)
	{
		if (m_StoreItemRef == null)
		{
			return new NorneRex.dm(NorneRex.eCurrency.Gold, 5000);
		}

		if (m_StoreItemRef.Price1 > 0)
		{
			// The discount is applied only when the caller asks for it and m_bPriceDiscountActive
			// is also set.
			return new NorneRex.dm(NorneRex.eCurrency.Gems, discount ? GetItemDiscountCost(m_StoreItemRef.Price1) : m_StoreItemRef.Price1);
		}

		if (m_StoreItemRef.Price2 > 0)
		{
			return new NorneRex.dm(NorneRex.eCurrency.Gold, discount ? GetItemDiscountCost(m_StoreItemRef.Price2) : m_StoreItemRef.Price2);
		}

		if (m_StoreItemRef.Price3 > 0)
		{
			return new NorneRex.dm(NorneRex.eCurrency.InApp, discount ? GetItemDiscountCost(m_StoreItemRef.Price3) : m_StoreItemRef.Price3);
		}

		if (m_StoreItemRef.Price4 > 0)
		{
			return new NorneRex.dm(NorneRex.eCurrency.Gold, 999);
		}

		return new NorneRex.dm(NorneRex.eCurrency.Gold, 5000);
	}

    /// <summary>
    /// Scales the amount by the parsed discount percent, e.g. amt 100 with Discount "20" gives 100
    /// * (1 - 0.2) = 80; with the flag off, the amount comes back unchanged.
    /// </summary>
    public float GetItemDiscountCost(float amt)
	{
		if (!m_bPriceDiscountActive)
			return amt;
					
		return amt * (1f - (GetItemDiscount() / 100f));
	}
  
    /// <summary>
    /// Reads the percent from the pricing item's Discount string; a null reference or a string that
    /// fails to parse gives 0.
    /// </summary>
    public float GetItemDiscount()
	{
		float dublDisc = 0f;
		if (m_StoreItemRef != null)
		{
			if (float.TryParse(m_StoreItemRef.Discount, out dublDisc))
				 return dublDisc;
		}

		return 0f;
	}

	public bool GetItemMatch(string productID)
	{
		return m_ItemID == productID;
	}

	public bool GetItemMatch(eItemCategory type, int subType1)
	{
		// A subType1 of -1 matches any SubType1 within the category.
		return m_ItemCategory == type && (subType1 == -1 || SubType1 == subType1);
	}

	/// <summary>
	/// Compares server seconds from BriviTecMultiplayer with the item's times; all window bounds
	/// are inclusive. With m_ReleaseTime -1, only VISIBILITY, PRICE_DISCOUNT and QUANTITY_BONUS can
	/// pass, and only inside [m_StartTime, m_EndTime]. With a release time set, every type passes
	/// before release, but VISIBILITY also needs now &lt; m_EndTime. After release, VISIBILITY runs
	/// from release to end, the bonus and discount types use the start/end window, and NONE fails.
	/// Example for VISIBILITY: release 100 and end 200; timer 150 passes, timer 250 fails.
	/// </summary>
	public bool GetItemTimerValid()
	{
		long timer = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds;

		if (m_ReleaseTime == -1)
		{
			switch (m_eItemTimerType)
			{
				case eItemTimerType.VISIBILITY:
					if (timer >= m_StartTime && timer <= m_EndTime)
						return true;
					break;

				case eItemTimerType.PRICE_DISCOUNT:
				case eItemTimerType.QUANTITY_BONUS:
					if (timer >= m_StartTime && timer <= m_EndTime)
						return true;
					break;
			}
		}
		else
		{
			switch (m_eItemTimerType)
			{
				case eItemTimerType.NONE:
					if (timer < m_ReleaseTime)
						return true;
                  
					break;

				case eItemTimerType.VISIBILITY:
					if (timer >= m_ReleaseTime && timer <= m_EndTime)
					{
						return true;
					}
					else if (timer < m_ReleaseTime && timer < m_EndTime)
					{
						return true;
					}
					break;

				case eItemTimerType.QUANTITY_BONUS:
					if (timer < m_ReleaseTime)
					{
						return true;
					}
					else if (timer >= m_StartTime && timer <= m_EndTime)
						return true;
					break;

				case eItemTimerType.PRICE_DISCOUNT:
					if (timer < m_ReleaseTime)
					{
						return true;
					}
					else if (timer >= m_StartTime && timer <= m_EndTime)
						return true;
					break;
			}
		}

		return false;
	}

    /// <summary>
    /// A chain of early returns in which the first failing rule hides the item. This is not a pure
    /// query: the weekday rule rewrites the item's timer type and window, and later
    /// GetItemTimerValid calls depend on that.
    /// </summary>
    public bool GetItemValid(bool featured = false, bool init = false)
	{
		if (featured)
		{
			if (!m_IsFeatured)
			{
				return false;
			}
		}

		if (m_HideItem)
		{
			return false;
		}

		if (!m_bIsProductVisble)
		{
			return false;
		}

        if ((m_StoreItemRef == null || !m_StoreItemRef.IsOnSale))
		{
			return false;
		}

		if (m_GOW_IsOfferItem && !m_GOW_KeepInStore && !m_GOW_IsOfferItemVisible)
		{
			return false;
		}

        int condition1 = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
        if (m_PurchaseEligibleMinXpLevel > -1 && condition1 < m_PurchaseEligibleMinXpLevel)
        {
            return false;
        }

        if (m_PurchaseEligibleMaxXpLevel > -1 && condition1 > m_PurchaseEligibleMaxXpLevel)
        {
            return false;
        }

        // Measured from midnight of the current day, so the count can be fractional and can fall
        // slightly below a whole number of days.
        double installedDays = (OfferManager.DateTimeNow.Date - GameManager.Instance.GetInstallDateTime()).TotalDays;
        if (m_InstallDaysMin > -1 && installedDays < m_InstallDaysMin)
            return false;

        if (m_InstallDaysMax > -1 && installedDays > m_InstallDaysMax)
            return false;

        if (m_PurchaseLimitCount > -1 && GameManager.Instance.ProgressionData.StoreData.GetPurchaseCount(m_ItemID) >= m_PurchaseLimitCount)
		{
			return false;
		}

		// Ad-only items other than gold need init set and a rewarded video ready. Ad-only gold is
		// handled next, using CanShowFreeGold instead. With init false, every ad-only item offered
		// on ads is hidden.
		if (m_IsAvailableOnAds && m_AdOnlyItem)
		{
			if (!(ItemCat == eItemCategory.CURRENCY && SubType1 == (int)NorneRex.eCurrency.Gold))
			{
				if (!(init && GetItemAdAvailable()))
				{
					return false;
				}
			}
		}

		if (m_IsAvailableOnAds && m_AdOnlyItem && ItemCat == eItemCategory.CURRENCY && SubType1 == (int)NorneRex.eCurrency.Gold)
		{
			if (!(init && AdMonetizationVariables.Instance.CanShowFreeGold()))
			{
				return false;
			}
		}

        // NPU items are only for players who have spent nothing.
        if (m_playerSpenderType == ePlayerSpendingType.NPU && GameManager.Instance.MyPlayerData.m_totalAmountSpent > 0)
        {
            return false;
        }

        // PU needs spending strictly above m_spendingMin and at most m_spendingMax, where a max of
        // 0 removes the cap. Example: min 0 and max 0 admit any spend above 0.
        if (m_playerSpenderType == ePlayerSpendingType.PU)
        {
            if (GameManager.Instance.MyPlayerData.m_totalAmountSpent > m_spendingMin &&
                (GameManager.Instance.MyPlayerData.m_totalAmountSpent <= m_spendingMax || m_spendingMax == 0))
            {

            }
            else
            {
                return false;
            }
        }

        // On the matching weekday, turns the item into a VISIBILITY window ending at the end of
        // the shifted day. Example: shifted time 18:00 leaves 6 h, so m_EndTime = now + 21600 s.
        // On other days the item is hidden.
        if (m_dayOfWeek != -1)
        {
            if (m_dayOfWeek == (int)OfferManager.ShiftedTime.DayOfWeek)
            {
                m_eItemTimerType = eItemTimerType.VISIBILITY;
                TimeSpan remaining = TimeSpan.FromHours(24) - OfferManager.ShiftedTime.TimeOfDay;
                m_StartTime = 0;
                m_EndTime = OfferManager.TimeInSeconds + (long)remaining.TotalSeconds;
            }
            else
                return false;
        }

        // Hides the item once the player already owns a matching character. With no colour and no
        // rank, only rarity is checked. A colour alone adds class to the check. A colour and a
        // rank above 0 check the exact character at rank - 1. Any other combination skips the
        // check.
        if (m_charRarity > -1)
        {
            if (m_charColor <= 0 && m_charRank < 0)
            {
                if (GameManager.Instance.MyPlayerData.DoesContainCharacterWithRarity((eRarity)m_charRarity))
                {
                    return false;
                }

            }
            else if (m_charColor > 0 && m_charRank < 0)
            {
                if (GameManager.Instance.MyPlayerData.DoesContainCharacterWithRarityAndClass((eRarity)m_charRarity, (eCharacterColors)m_charColor))
                {
                    return false;
                }

            }
            else if (m_charColor > 0 && m_charRank > 0)
            {
                if (GameManager.Instance.MyPlayerData.DoesContainCharacter((eRarity)m_charRarity, (eCharacterColors)m_charColor, m_charRank - 1))
                {
                    return false;
                }
            }
        }

        if (countryTierList != null && countryTierList.Count > 0)
        {
            bool found = false;
            for (int i = 0; i < countryTierList.Count; i++)
            {
                if (!found && (int)GameManager.Instance.m_countryTier == countryTierList[i])
                {
                    found = true;
                }
            }
            if(!found)
            {
                return false;
            }
        }
        
        return true;
	}

	/// <summary>
	/// Only gold currency and heal/revive kits map to a placement; every other category, or an item
	/// not offered on ads, gives an empty string.
	/// </summary>
	public string GetItemAdPlacement()
	{
		if (!m_IsAvailableOnAds)
		{
			return string.Empty;
		}

		switch (ItemCat)
		{
			case eItemCategory.CURRENCY:
				return (SubType1 == (int)NorneRex.eCurrency.Gold) ? "FreeGold" : string.Empty;

			case eItemCategory.HEAL_REVIVE_KIT:
				{
					return (HealthReviveKitCollection.GetHealKitRevive((eHealKitType)SubType1)) ? "FreeReviveKit" : "FreeHealthKit";
				}
				
			
		}
		return string.Empty;
	}

	/// <summary>
	/// Needs both the placement's monetization entry enabled and a video ready for that placement.
	/// </summary>
	public bool GetItemAdAvailable()
	{
		string adPlacement = GetItemAdPlacement();

		if (string.IsNullOrEmpty(adPlacement))
		{
			return false;
		}

		MONETIZATION_DATA temp = AdMonetizationVariables.Instance.GetAdMonetizationItem(adPlacement);

		return (temp.IsEnable && RGAdSupportManager.IsVideoAvailable(adPlacement));
	}

	/// <summary>
	/// True when the icon string contains "http" and the linked pricing item is on sale.
	/// </summary>
	public bool isImageUploadedOnServer()
	{
		if (!string.IsNullOrEmpty(m_Icon) && m_StoreItemRef != null && m_StoreItemRef.IsOnSale && m_Icon.Contains("http"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sets SubType1 from a_value parsed as a GachaType, with GachaType.MAX passed to
	/// Utility.ParseEnum.
	/// </summary>
	public void CallBack_SubType1_GachaType(string a_value, int a_optional)
	{
		SubType1 = (int)Utility.ParseEnum(GachaType.MAX, a_value);
	}
}


[System.Serializable]
public class StoreSection
{
    public string m_StoreSectionID;
	public bool m_StoreSectionDefault;
	public bool m_StoreSectionOffer;

	public List<StoreSectionGroup> m_StoreSectionGroup;

	public eStoreDisplay m_StoreSectionDisplay = eStoreDisplay.ALL;

	public StoreSection()
	{
		m_StoreSectionGroup = new List<StoreSectionGroup>();
	}

	public void AddStoreGroup()
	{
		m_StoreSectionGroup.Add(new StoreSectionGroup());
	}

	/// <summary>
	/// ALL on either side always matches; a NONE section matches only an ALL request; otherwise the
	/// two values must be equal.
	/// </summary>
	public bool ValidDisplay(eStoreDisplay display)
	{
		if (m_StoreSectionDisplay == eStoreDisplay.ALL || display == eStoreDisplay.ALL) return true;
		if (m_StoreSectionDisplay == eStoreDisplay.NONE) return false;

		return display == m_StoreSectionDisplay;
	}

}

[System.Serializable]
public class StoreSectionGroup
{
    public string m_StoreGroupID;

    public List<StoreDataItem> m_StoreDataItemList;

	public StoreSectionGroup()
	{
		m_StoreDataItemList = new List<StoreDataItem>();
	}

	public StoreSectionGroup(List<StoreDataItem> items)
	{
		m_StoreDataItemList = items;
	}

	public void AddStoreDataItems()
	{
		m_StoreDataItemList.Add(new StoreDataItem());
	}

	/// <summary>
	/// Counts items at positions 0 to index inclusive whose category and SubType1 equal the given
	/// item's. Example: [gold, gems, gold] with index 2 and a gold item gives 2. An index at or
	/// past the list count throws.
	/// </summary>
	public int GetItemCount(int index, StoreDataItem item)
	{
		int itemCount = 0;

		for (int i = 0; i <= index; i++ )
		{
			if (m_StoreDataItemList[i].ItemCat == item.ItemCat && m_StoreDataItemList[i].SubType1 == item.SubType1)
			{
				itemCount++;
			}
		}

		return itemCount;
	}
}

[System.Serializable]
public class StoreData : ScriptableObject
{
	public List<StoreSection> m_StoreSectionList;

	/// <summary>
	/// Guarantees a list exists so AddStoreDataSection can append before any Load.
	/// </summary>
	public StoreData()
	{
		if(m_StoreSectionList == null)
		{
			m_StoreSectionList = new List<StoreSection>();
		}
	}

	/// <summary>
	/// Each new section starts with one empty group.
	/// </summary>
	public void AddStoreDataSection()
	{
		StoreSection stindx = new StoreSection();
		m_StoreSectionList.Add(stindx);

		stindx.AddStoreGroup();
	}

	public void Init()
	{
		Load();
	}

	public void LoadOfferSectionReference()
	{
	}

	/// <summary>
	/// Only an asset named "StoreData" writes store_data.txt; any other name writes
	/// store_data_test.txt. The list is wrapped in StoreDataWrapper so it serializes as one object.
	/// </summary>
	[ContextMenu("Save")]
	public void Save()
	{
        string filename = "store_data.txt";
        if (name.Equals("StoreData"))
        {
            filename = "store_data.txt";
        }
        else
        {
            filename = "store_data_test.txt";
        }

        StoreDataWrapper myWrapper = new StoreDataWrapper();
        myWrapper.m_StoreSectionList = m_StoreSectionList;

        iCDNUnityJSON jsonRead = new iCDNUnityJSON();
        jsonRead.SetObject(myWrapper, (AssetPath + filename), typeof(StoreDataWrapper));
    }

	[ContextMenu("Load")]
	public void Load()
	{
        string filename = "store_data.txt";

        iCDNUnityJSON jsonRead = new iCDNUnityJSON();
        StoreDataWrapper myWrapper = (StoreDataWrapper)jsonRead.GetObject((AssetPath + filename), typeof(StoreDataWrapper));

        if (myWrapper != null)
        {
            m_StoreSectionList = myWrapper.m_StoreSectionList;
        }
    }

    /// <summary>
    /// A folder prefix joined directly with the file name, so it keeps its trailing slash.
    /// </summary>
    public static string AssetPath = "StoreData/";
}


[System.Serializable]
public class StoreDataWrapper
{
    public List<StoreSection> m_StoreSectionList;
}


public class StoreNewsFeedData
{
    public int m_NewsFeedID;
    public bool m_Status;
    public StoreDataItem m_StoreDataItem;
}
