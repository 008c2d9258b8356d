/*
 * Reports alliance and GOW offer activity as analytics events from the RGA partial class. Each
 * public method returns at once when BlockAllRGA is set. Otherwise it builds one parameter string
 * and sends it through ZalreLia.ZalreLiaManager.SendAnalyticsEvent, then passes the same event
 * name and data to PrintEventLogs. Alliance events fill fixed positional slots through
 * GetCompleteParamString. GOW events join per-offer strings from GetGOWOfferString, each prefixed
 * with ";".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;

public partial class RGA
{
    #region RGAnalytics Functions

    /***********************
    ALLIANCE
    ************************/
    public static void OnCreateAlliance(string allianceName, string tag, string allianceType, bool isIcon,
                                          int xpEarned, string allianceDesc,
                                          float amount = 0, NorneRex.eCurrency curr = NorneRex.eCurrency.None)
    {
        // When BlockAllRGA is set, nothing is built, sent or logged.
        if (BlockAllRGA)
        {
            return;
        }

        // GetCompleteParamString takes eleven positional values. Unused positions get string.Empty
        // so the remaining values keep their slots. isIcon goes through BoolEvaluator and XP
        // through GetXPStatus before being placed.
        string hospString = GetCompleteParamString(allianceName, tag, allianceType, BoolEvaluator(isIcon),
                                                   string.Empty, string.Empty, GetXPStatus(xpEarned), string.Empty, allianceDesc, 
                                                   string.Empty, string.Empty);

        // A positive amount paid in Gold or Cash is reported as a spend: SinkStr is appended to
        // the parameters, followed by the currency, the amount and the matching current balance.
        if (amount > 0)
        {
            if (curr == NorneRex.eCurrency.Gold)
            {
                // The event carries the currency as its enum integer, while the log line below
                // prints the enum name.
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Create_Alliance", hospString + SinkStr, ((int)curr).ToString(), amount.ToString(), GetGoldBalance());
                PrintEventLogs(MethodInfo.GetCurrentMethod().Name, "Create_Alliance", hospString + SinkStr, NorneRex.eCurrency.Gold.ToString(), amount.ToString(), GetGoldBalance());
            }
            else if (curr == NorneRex.eCurrency.Cash)
            {
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Create_Alliance", hospString + SinkStr, ((int)curr).ToString(), amount.ToString(), GetCashBalance());
                PrintEventLogs(MethodInfo.GetCurrentMethod().Name, "Create_Alliance", hospString + SinkStr, NorneRex.eCurrency.Cash.ToString(), amount.ToString(), GetCashBalance());
            }
        }
        else
        {
            // A zero or negative amount sends the plain event with no currency, amount or balance
            // fields.
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Create_Alliance", hospString);
            PrintEventLogs(MethodInfo.GetCurrentMethod().Name, "Create_Alliance", hospString);
        }
    }

    public static void OnLeaveAlliance(string allianceName, string tag, string allianceType, bool isIcon,
                                         int xpEarned, string allianceDesc)
    {
        if (BlockAllRGA)
        {
            return;
        }

        string hospString = GetCompleteParamString(allianceName, tag, allianceType, BoolEvaluator(isIcon),
                                                   string.Empty, string.Empty, GetXPStatus(xpEarned), string.Empty, allianceDesc,
                                                   string.Empty, string.Empty);

        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Leave_Alliance", hospString);
        PrintEventLogs(MethodInfo.GetCurrentMethod().Name, "Leave_Alliance", hospString);
    }

    public static void OnAllianceMembers(string allianceName, string tag, string allianceType, int noOfMembers, int xpEarned,
                                         int loyalityPoints)
    {
        if (BlockAllRGA)
        {
            return;
        }
        // Here the fourth and fifth slots hold the member count and loyalty points as text, where
        // alliance create and leave put the icon flag and an empty value.
        string hospString = GetCompleteParamString(allianceName, tag, allianceType, noOfMembers.ToString(), loyalityPoints.ToString(),
                                                   string.Empty, GetXPStatus(xpEarned), string.Empty, string.Empty, string.Empty,
                                                   string.Empty);

        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Alliance_Members", hospString);
        PrintEventLogs(MethodInfo.GetCurrentMethod().Name, "Alliance_Members", hospString);
    }

    public static void OnAllianceRequestedItems(RewardItem item, int xpAmount = 0)
    {
        if (BlockAllRGA)
        {
            return;
        }

        // The alliance name comes from the current clan on the multiplayer singleton, not from a
        // parameter, and is reused as the tag.
        string allianceName = BriviTec.BriviTecMultiplayer.Instance.Clan.name;
        string allianceTag, itemAmount;

        allianceTag = allianceName;
        // A null item leaves the item text and category empty, but xpAmount is still sent. For
        // example, a null item with xpAmount 50 puts "|50" in the second slot.
        itemAmount = item != null ? GetItemNameQty(item) : string.Empty; 
        string itemCat = item != null ? item.ItemCat.ToString() : string.Empty;
            
        // The item name and quantity and the XP amount share the second slot, joined by "|". The
        // item category goes in the third slot.
        string tempString = GetCompleteParamString(allianceTag, itemAmount + "|" + xpAmount.ToString(), itemCat, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                                   string.Empty, string.Empty);

        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Alliance_Request_Items", tempString);
        PrintEventLogs(MethodInfo.GetCurrentMethod().Name, "Alliance_Request_Items", tempString);
    }

    public static void OnAllianceDonateItems(RewardItem item, int xpAmount = 0)
    {
        if (BlockAllRGA)
        {
            return;
        }

        // Donations are built the same way as requests and differ only in the event name.
        string allianceName = BriviTec.BriviTecMultiplayer.Instance.Clan.name;
        string allianceTag, itemAmount;

        allianceTag = allianceName;
        itemAmount = item != null ? GetItemNameQty(item) : string.Empty;
        string itemCat = item != null ? item.ItemCat.ToString() : string.Empty;

        string tempString = GetCompleteParamString(allianceTag, itemAmount + "|" + xpAmount.ToString(), itemCat, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                                   string.Empty, string.Empty);

        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Alliance_Donate_Items", tempString);
        PrintEventLogs(MethodInfo.GetCurrentMethod().Name, "Alliance_Donate_Items", tempString);
    }

    /***********************
   GOW
   ************************/

    public static void OnLaunchGOWOffers()
    {
        if (BlockAllRGA)
        {
            return;
        }

        List<StoreDataItem> list = GameManager.Instance.MyStoreDataManager.GetAllStoreDataItemGOW(true);
        // With no GOW store items, no event is sent.
        if (list.Count <= 0) return;

        string gowString = string.Empty;
        // At most the first ten offers are included. Each one is prefixed with ";", so two offers
        // give ";A;B" and the string always starts with ";".
        for (int i = 0; i < 10 && i < list.Count; i++)
        {
            gowString += ";" + GetGOWOfferString(list[i]);
        }

        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("GOW_Offers", gowString);
        PrintEventLogs(MethodInfo.GetCurrentMethod().Name, "GOW_Offers", gowString);
    }

    public static void OnGOWOffers(StoreDataItem storeItem)
    {
        if (BlockAllRGA)
        {
            return;
        }

        // The leading ";" matches the launch event's format, so both methods send "GOW_Offers"
        // data with the same layout.
        string gowString = ";" + GetGOWOfferString(storeItem);
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("GOW_Offers", gowString);
        PrintEventLogs(MethodInfo.GetCurrentMethod().Name, "GOW_Offers", gowString);
    }

    #endregion


    /// <summary>
    /// Joins four values with "|": the item ID, the seconds left until m_EndTime measured from
    /// GameManager.TimeInSeconds, the bonus quantity as a percentage of the store item's quantity,
    /// and the discount. For example, m_QtyBonus 5 on a quantity of 20 gives 5*100/20 = 25.
    /// </summary>
    static string GetGOWOfferString(StoreDataItem storeItem)
    {
        return storeItem.m_ItemID
        + "|" + (storeItem.m_EndTime - GameManager.TimeInSeconds)
        + "|" + (storeItem.m_QtyBonus * 100) / storeItem.m_StoreItemRef.Quantity 
        + "|" + storeItem.m_StoreItemRef.Discount;
    }
}
