/*
 * Builds and sends analytics events for store tab clicks and for purchase attempts, failures and
 * game-currency purchases, and reports how many of an item the player holds for use in those
 * events. Each sender follows the same path: it returns at once when BlockAllRGA is set, collapses
 * a semicolon-separated devPayload into an underscore-joined order id for non-subscription events,
 * fills an empty tab name from the current screen and an empty event name with "Store", packs
 * positional fields through GetCompleteParamString, then sends with
 * ZalreLiaManager.SendAnalyticsEvent and logs the same data through PrintEventLogs. The
 * game-currency sender also picks item fields per category and passes cost values and a currency
 * balance.
 */
using System;
using ZalreLia;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using System.Runtime.CompilerServices;

public partial class RGA
{

    #region RGA BALANCING PARAMS

    /// <summary>
    /// This function checks how much of the item the player has left
    /// </summary>
    /// <param name="item"></param> item category you wnt to check how much they have left
    /// <returns></returns> int value of param
    public static int GetItemQuantity(ItemInfo item)
    {
        // Starts at zero so categories with no case here, such as CHARACTERS or CURRENCY, report
        // only the stash count added at the end.
        int val = 0;

        // Subtype1 and Subtype2 are plain numbers read as a different enum in each category, and
        // each cast must match the order of the inventory getter's parameters, for example tier
        // then colour for level-up materials.
        switch (item.Item)
        {
            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetLevelUpMaterialCount((eTierType)item.Subtype1, (eCharacterColors)item.Subtype2);
                break;
            case eItemCategory.CHAR_RANKUP_MATERIAL:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetRankUpMaterialCount((eTierType)item.Subtype1, (eRankUpMaterialTypes)item.Subtype2);
                break;
            case eItemCategory.ENERGY_REFILLS:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetEnergyRefillsCount((eEnergyRefillsTypes)item.Subtype1, (eEnergyMode)item.Subtype2);
                break;
            case eItemCategory.HEAL_REVIVE_KIT:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetHealReviveKitCount((eHealKitType)item.Subtype1);
                break;
            case eItemCategory.BOOSTS:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetBoostCount((eBoostID)item.Subtype1);
                break;
            case eItemCategory.OVERDRIVE_MATERIAL:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetOverDriveMaterialCount((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
                break;
            case eItemCategory.SKILL_MATERIAL_SMASH:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetSmashingSkillMaterialCount((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
                break;
            case eItemCategory.SKILL_MATERIAL_STEAL:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetStealSkillMaterialCount((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
                break;
            case eItemCategory.SKILL_MATERIAL_STYLE:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetStyleSkillMaterialCount((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
                break;
            case eItemCategory.AUTO_WIN_TICKET:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAutoWinTicketCount((eEpisodeDifficulty)item.Subtype1);
                break;
            default:
                break;
        }
        // Adds the stash count to the inventory count, so 3 in the inventory and 2 in the stash
        // returns 5.
        return val + GetStashItemCount(item);
    }

    /// <summary>
    /// This function checks how much of the gacha item the player has left
    /// </summary>
    /// <param name="item"></param> gacha item category you wnt to check how much they have left
    /// <returns></returns> int value of param
    public static int GetItemQuantity(GachaItem item)
    {
        // Same mapping as the ItemInfo overload but reads ItemCat, SubType1 and SubType2 from a
        // GachaItem; any category added to one switch has to be added to the other or the two
        // overloads will disagree.
        int val = 0;
        switch (item.ItemCat)
        {
            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetLevelUpMaterialCount((eTierType)item.SubType1, (eCharacterColors)item.SubType2);
                break;
            case eItemCategory.CHAR_RANKUP_MATERIAL:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetRankUpMaterialCount((eTierType)item.SubType1, (eRankUpMaterialTypes)item.SubType2);
                break;
            case eItemCategory.ENERGY_REFILLS:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetEnergyRefillsCount((eEnergyRefillsTypes)item.SubType1, (eEnergyMode)item.SubType2);
                break;
            case eItemCategory.HEAL_REVIVE_KIT:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetHealReviveKitCount((eHealKitType)item.SubType1);
                break;
            case eItemCategory.BOOSTS:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetBoostCount((eBoostID)item.SubType1);
                break;
            case eItemCategory.OVERDRIVE_MATERIAL:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetOverDriveMaterialCount((eRarity)item.SubType1, (eCharacterColors)item.SubType2);
                break;
            case eItemCategory.SKILL_MATERIAL_SMASH:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetSmashingSkillMaterialCount((eRarity)item.SubType1, (eCharacterColors)item.SubType2);
                break;
            case eItemCategory.SKILL_MATERIAL_STEAL:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetStealSkillMaterialCount((eRarity)item.SubType1, (eCharacterColors)item.SubType2);
                break;
            case eItemCategory.SKILL_MATERIAL_STYLE:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetStyleSkillMaterialCount((eRarity)item.SubType1, (eCharacterColors)item.SubType2);
                break;
            case eItemCategory.AUTO_WIN_TICKET:
                val = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAutoWinTicketCount((eEpisodeDifficulty)item.SubType1);
                break;
            default:
                break;
        }
        // As in the other overload, a category with no case still returns its stash count.
        return val + GetStashItemCount(item);
    }

    #endregion RGA BALANCING PARAMS

    /// <summary>
    /// Sends a "Store" event in which only the tab name, XP level and source screen are filled; the
    /// empty strings keep every other field in its position in GetCompleteParamString.
    /// </summary>
    public static void StoreTabButtonClicks(string tabIDName)
    {
        // When BlockAllRGA is set nothing is sent or logged.
        if (BlockAllRGA) return;
        var rgaData = GetCompleteParamString(tabIDName, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
          GetXPLevel(), string.Empty, GetSourceScreen(false), string.Empty, string.Empty);
        ZalreLiaManager.SendAnalyticsEvent("Store", rgaData);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Store", rgaData);
    }

    #region PURCHASE API's
    public static void OnItemAttemptPurchase(string tabIDName, string packID, bool cancelPurchase = false, string eventName = "", string devPayload = "")
    {
        if (BlockAllRGA) return;

        // Never reassigned in this method, so the status field is "Close" when cancelPurchase is
        // true and empty otherwise.
        string purchaseStatus = "";
        // Checked on eventName as passed, before it is defaulted to "Store" below, so an empty
        // name is never treated as a subscription.
        bool isSubscriptionOffer = eventName.Equals("Subscription");
        // For a subscription event, a saved subscription already stored for packID stops the
        // method, so no attempt event is sent for that pack.
        SavedSubscription saveSubscription = GameManager.Instance.ProgressionData.SubscriptionSaveData.GetSubscription(packID);
        if (isSubscriptionOffer && saveSubscription != null)
            return;

        // Subscription events keep devPayload raw because it is sent whole in the tenth field;
        // other events turn it into an order id appended to the source screen.
        if (!isSubscriptionOffer && !string.IsNullOrEmpty(devPayload))
        {
            // Empty segments are skipped and the rest are joined with "_": "a;;b" splits into "a",
            // "", "b" and gives "a_b", and "a;b" gives "a_b".
            string[] devPayLoadArray = devPayload.Split(';');
            if (devPayLoadArray != null && devPayLoadArray.Length > 0)
            {
                string orderId = string.Empty;
                for (int i = 0; i < devPayLoadArray.Length; i++)
                {
                    if (!string.IsNullOrEmpty(devPayLoadArray[i])) {
                        if (i > 0)
                            orderId += "_";
                        orderId += devPayLoadArray[i];
                    }
                }
                // If every segment is empty, for example ";;", the joined id stays empty and
                // devPayload is left as it came.
                if (!string.IsNullOrEmpty(orderId))
                    devPayload = orderId;
            }
        }

        // An empty tab name is taken from GetCurrentScreen(true).
        if (string.IsNullOrEmpty(tabIDName))
            tabIDName = GetCurrentScreen(true);

        if (string.IsNullOrEmpty(eventName))
            eventName = "Store";

        // The ninth field reads source screen, then "_" and the order id when there is one, then
        // "|" and the current screen, for example "<source>_a_b|<current>"; this method asks for
        // the current screen with false, while the failure and purchase senders pass true.
        string rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, cancelPurchase ? "Close" : purchaseStatus, string.Empty,
                string.Empty, string.Empty, GetXPLevel(), string.Empty, GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(false), isSubscriptionOffer ? GetBarSeperatorParam(packID, devPayload) : string.Empty, string.Empty);

        // Sent under the caller's event name, "Subscription", or the "Store" default.
        ZalreLiaManager.SendAnalyticsEvent(eventName, rgaAnalyticsData);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, eventName, rgaAnalyticsData);
    }

    /// <summary>
    /// Reports a failed purchase with errorMsg and errorCode in the fourth and fifth fields; unlike
    /// the attempt event it leaves the XP level field empty.
    /// </summary>
    public static void On_ItemPurchasedFailed(string tabIDName, string packID, string purchaseStatus,
        string eventName = "", string errorMsg = "", string errorCode = "", string devPayload = "")
    {
        if (BlockAllRGA) return;

        // No saved-subscription check here, so failures are reported for subscriptions that are
        // already stored.
        bool isSubscriptionOffer = eventName.Equals("Subscription");
        // Same order-id collapsing as the attempt event: "a;;b" becomes "a_b".
        if (!isSubscriptionOffer && !string.IsNullOrEmpty(devPayload))
        {
            string[] devPayLoadArray = devPayload.Split(';');
            if (devPayLoadArray != null && devPayLoadArray.Length > 0)
            {
                string orderId = string.Empty;
                for (int i = 0; i < devPayLoadArray.Length; i++)
                {
                    if (!string.IsNullOrEmpty(devPayLoadArray[i]))
                    {
                        if (i > 0)
                            orderId += "_";
                        orderId += devPayLoadArray[i];
                    }
                }
                if (!string.IsNullOrEmpty(orderId)) devPayload = orderId;
            }
        }

        // An empty tab name is taken from GetCurrentScreen(true).
        if (string.IsNullOrEmpty(tabIDName))
            tabIDName = GetCurrentScreen(true);

        if (string.IsNullOrEmpty(eventName))
            eventName = "Store";

        // Field layout mirrors the attempt event, with the status passed in by the caller and the
        // current screen read with true.
        string rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, errorMsg, errorCode,
            string.Empty, string.Empty, string.Empty, GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), isSubscriptionOffer ? GetBarSeperatorParam(packID, devPayload) : string.Empty, string.Empty);

        // Sent under the caller's event name, "Subscription", or "Store".
        ZalreLiaManager.SendAnalyticsEvent(eventName, rgaAnalyticsData);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, eventName, rgaAnalyticsData);
    }

    /// <summary>
    /// Reports a purchase paid in game currency; _item decides which item fields are filled and
    /// storeItem supplies the cost and discount, so both must be non-null.
    /// </summary>
    public static void On_ItemPurchasedGameCurrency(string tabIDName, string packID, string purchaseStatus, int countPurchase, ItemInfo _item, StoreDataItem storeItem,
         string eventName = "", string devPayload = "", string offerTimer="")
    {
        if (BlockAllRGA) return;

        bool isSubscriptionOffer = eventName.Equals("Subscription");

        string rgaAnalyticsData = string.Empty;
        // Cost is read up front because its values are needed for the send and log calls after the
        // switch, whatever the item category.
        NorneRex.dm itemCost = storeItem.GetItemCost(true);

        // Same order-id collapsing as the other senders: "a;;b" becomes "a_b".
        if (!isSubscriptionOffer && !string.IsNullOrEmpty(devPayload))
        {
            string[] devPayLoadArray = devPayload.Split(';');
            if (devPayLoadArray != null && devPayLoadArray.Length > 0)
            {
                string orderId = string.Empty;
                for (int i = 0; i < devPayLoadArray.Length; i++)
                {
                    if(!string.IsNullOrEmpty(devPayLoadArray[i]))
                    {
                        if (i > 0)
                            orderId += "_";
                        orderId += devPayLoadArray[i];
                    }
                }
                if (!string.IsNullOrEmpty(orderId))
                    devPayload = orderId;
            }
        }

        rgaAnalyticsData = string.Empty;

        // An empty tab name is taken from GetCurrentScreen(true).
        if (string.IsNullOrEmpty(tabIDName))
            tabIDName = GetCurrentScreen(true);

        if (string.IsNullOrEmpty(eventName))
            eventName = "Store";

        // An empty discount is reported as "0"; the value goes in the tenth field of every case
        // below.
        string discount = string.IsNullOrEmpty(storeItem.m_StoreItemRef.Discount) ? "0" : storeItem.m_StoreItemRef.Discount;

        // Each case fills the fourth field with an item description, the fifth with countPurchase
        // and the last with "Sink"; a category with no case leaves the data string empty, but the
        // event is still sent with its cost and balance values.
        switch (_item.Item)
        {
            case eItemCategory.CHARACTERS:
                eCharacterNames charName = (eCharacterNames)_item.Subtype1;
                eRarity charRarity = (eRarity)_item.Subtype2;
                // Reports "Owned" only when Quantity is above 1, so a quantity of exactly 1 gives
                // "UnOwned".
                string charownage = GameManager.Instance.MyPlayerData.GetOwnedCharacter(charName, charRarity).Quantity > 1 ? "Owned" : "UnOwned";
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(charName, charRarity)), countPurchase.ToString(), string.Empty, GetXPLevel(), charownage, GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                // The item field is tier and colour joined by GetBarSeperatorParam, and the eighth
                // field is the count from GetItemQuantity at the time of the call.
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, GetBarSeperatorParam(((eTierType)_item.Subtype1).ToString(), ((eCharacterColors)_item.Subtype2).ToString()), countPurchase.ToString(), string.Empty, GetXPLevel(), GetItemQuantity(_item).ToString(), GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.CHAR_RANKUP_MATERIAL:
                // Rank-up materials pair the tier with the material type instead of a colour.
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, GetBarSeperatorParam(((eTierType)_item.Subtype1).ToString(), ((eRankUpMaterialTypes)_item.Subtype2).ToString()), countPurchase.ToString(), string.Empty, GetXPLevel(), GetItemQuantity(_item).ToString(), GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.CURRENCY:
                // A Subtype1 of 0 is reported as "Gold", 1 as "Cash", and any other value as an
                // empty string.
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, (_item.Subtype1 == 0 ? "Gold" : (_item.Subtype1 == 1 ? "Cash" : string.Empty)), countPurchase.ToString(), string.Empty, GetXPLevel(), string.Empty, GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) +
                "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.HEAL_REVIVE_KIT:
                // Heal kits also put _item.Value in the sixth field.
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, ((eHealKitType)_item.Subtype1).ToString(), countPurchase.ToString(), _item.Value.ToString(), GetXPLevel(), GetItemQuantity(_item).ToString(), GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.BOOSTS:
                // The sixth field holds m_Param1 of the boost found in BoostMasterCollection for
                // this boost id, converted to float before it is turned into text.
                float _boostParam = (float)GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostByKey((eBoostID)_item.Subtype1).m_Param1;
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, ((eBoostID)_item.Subtype1).ToString(), countPurchase.ToString(),
                    _boostParam.ToString(), GetXPLevel(), GetItemQuantity(_item).ToString(), GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.GACHA:
                // Gacha entries report only the gacha type; the held count field stays empty.
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, ((GachaType)_item.Subtype1).ToString(), countPurchase.ToString(), string.Empty, GetXPLevel(), string.Empty, GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.GACHA_SHARDS:
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, ((GachaType)_item.Subtype1).ToString(), countPurchase.ToString(), string.Empty, GetXPLevel(), string.Empty, GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.ENERGY_REFILLS:
                // Energy refills report the refill type together with the count from
                // GetItemQuantity.
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, ((eEnergyRefillsTypes)_item.Subtype1).ToString(), countPurchase.ToString(), string.Empty, GetXPLevel(), GetItemQuantity(_item).ToString(), GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.ITEM_BUNDLE:
                // Bundles report the collection type read from Subtype1.
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, ((eBundleCollectionType)_item.Subtype1).ToString(),
                  countPurchase.ToString(), string.Empty, GetXPLevel(), string.Empty, GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.OVERDRIVE_MATERIAL:
            case eItemCategory.SKILL_MATERIAL_SMASH:
            case eItemCategory.SKILL_MATERIAL_STYLE:
            case eItemCategory.SKILL_MATERIAL_STEAL:
                // These four categories share one layout: the category name, then rarity and
                // colour nested in a second bar-separated pair.
                string itemParam = GetBarSeperatorParam(_item.Item.ToString(), GetBarSeperatorParam(((eRarity)_item.Subtype1).ToString(), ((eCharacterColors)_item.Subtype2).ToString()));
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, itemParam, countPurchase.ToString(), string.Empty, GetXPLevel(), string.Empty, GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.XP:
                // XP purchases carry the fixed label "XP" in place of a subtype.
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, "XP", countPurchase.ToString(), string.Empty, GetXPLevel(), string.Empty, GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            case eItemCategory.AUTO_WIN_TICKET:
                // Auto-win tickets report the difficulty from Subtype1 and the count from
                // GetItemQuantity.
                rgaAnalyticsData = GetCompleteParamString(tabIDName, packID, purchaseStatus, ((eEpisodeDifficulty)_item.Subtype1).ToString(), countPurchase.ToString(), string.Empty, GetXPLevel(), GetItemQuantity(_item).ToString(), GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscriptionOffer ? "_" + devPayload : string.Empty) + "|" + GetCurrentScreen(true), discount, "Sink");
                break;
            default:
                break;
        }

        // The cast applies to ayp alone, before it is multiplied by countPurchase: with ayp 50 and
        // a count of 3 the value sent is "150". The balance sent is GetGoldBalance when ayo is 0
        // and GetCashBalance for any other value.
        ZalreLiaManager.SendAnalyticsEvent(eventName, rgaAnalyticsData, ((int)itemCost.ayo).ToString(), ((int)itemCost.ayp * countPurchase).ToString(),
            (int)itemCost.ayo == 0 ? GetGoldBalance() : GetCashBalance());
        // Logs the same cost, total and balance values that were just sent.
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, eventName, rgaAnalyticsData, ((int)itemCost.ayo).ToString(), ((int)itemCost.ayp * countPurchase).ToString(),
            (int)itemCost.ayo == 0 ? GetGoldBalance() : GetCashBalance());
    }

    #endregion PURCHASE API's
}
