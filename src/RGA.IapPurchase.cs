/*
 * Builds analytics events for store purchases, subscription reward collections and two offer
 * screens. Each event is sent with ZalreLiaManager.SendAnalyticsEvent and echoed with
 * PrintEventLogs. Every handler packs its details into the eleven positional slots of
 * RGA.GetCompleteParamString, so each value's meaning comes from its position. For purchases the
 * slots are: tab, pack, status, item descriptor, quantity, extra value, XP level, held amount,
 * screen path, price or timer, and a Source or Sink marker. Category switches turn an item's
 * numeric subtypes into enum names for the descriptor slot. Currency and sink events use a longer
 * SendAnalyticsEvent overload that also carries the currency, the amount and the matching gold or
 * cash balance.
 */
using System;
using ZalreLia;

public partial class RGA {

    /// <summary>
    /// Reports one purchased item from a store pack. It first derives a subscription id and a
    /// flattened dev payload, then defaults the tab and event name, then fills the slots according
    /// to the item's category before sending. storeItem and _item are dereferenced unconditionally.
    /// eventName must not be null, because Equals is called on it before any defaulting.
    /// </summary>
    public static void On_ItemPurchasedGameIAP(string tabIDName, string packID, string purchaseStatus, ItemInfo _item, StoreDataItem storeItem, string IAPPrice, string eventName = "", string devPayload = "", string offerTimer = "")
    {
        // Global analytics switch; while it is set nothing is built or sent.
        if (RGA.BlockAllRGA)
        {
            return;
        }
        // This is an exact, case-sensitive match on the caller's eventName, checked before the
        // empty-to-Store default below. A subscription changes how devPayload is handled and what
        // goes into slot 10.
        bool isSubscribed = eventName.Equals("Subscription");
        // The saved subscription for this pack is looked up for every purchase, but it is only
        // read when the event is a subscription.
        SavedSubscription subscriptionItem = GameManager.Instance.ProgressionData.SubscriptionSaveData.GetSubscription(packID);
        var subscriptionID = string.Empty;
        if(isSubscribed && subscriptionItem != null)
        {
            // The id joins productId and purchase time with an underscore, e.g. productId p and
            // purchasedTimeInSec 12345 give p_12345. It stays empty if no saved subscription
            // exists for packID.
            subscriptionID = subscriptionItem.productId + "_" + subscriptionItem.purchasedTimeInSec;
        }
        // Keeps the caller's timer so every category case can put it into slot 10 for in-game
        // bundles.
        var offerTimer_val = offerTimer;
        // For non-subscription purchases, a semicolon-separated payload is flattened with
        // underscores so it can be appended to the screen path in slot 9. Subscription events keep
        // the raw payload for slot 10.
        if (!isSubscribed && !string.IsNullOrEmpty(devPayload))
        {
            // Split keeps empty entries, e.g. a;;b yields a, an empty string and b.
            string[] array = devPayload.Split(new char[] { ';' });
            if(array != null && array.Length > 0)
            {
                string temp = string.Empty;
                for (int i = 0; i < array.Length; i++)
                {
                    // Empty segments are dropped while non-empty ones after index 0 get a leading
                    // underscore. Tracing a;;b: a is taken at index 0, index 1 is skipped, and b
                    // at index 2 adds _b, giving a_b.
                    if (!string.IsNullOrEmpty(array[i]))
                    {
                        if (i > 0)
                        {
                            temp += "_";
                        }
                        temp += array[i];
                    }
                }
                // devPayload is only replaced when at least one segment survived, so a payload
                // made only of semicolons is left as it was.
                if (!string.IsNullOrEmpty(temp))
                {
                    devPayload = temp;
                }
            }
        }
        // Only these two event names count as in-game bundles; for them slot 10 carries the offer
        // timer instead of the price. Like isSubscribed, this is checked before eventName is
        // defaulted.
        var isInGameBundle = eventName.Equals("InGame_Offers") || eventName.Equals("InGame_Offers_Dual");
        // The cost is read before the switch, but only the currency log call at the end uses it.
        NorneRex.dm itemCost = storeItem.GetItemCost(true);
        string eventParams = string.Empty;
        // An empty tab name is replaced by the current screen, so callers can pass an empty string
        // and still get a value in slot 1.
        if (string.IsNullOrEmpty(tabIDName)) {
            tabIDName = RGA.GetCurrentScreen(true);
        }
        // Default event name. isSubscribed and isInGameBundle were already computed from the
        // original value, so this default does not change them.
        if (string.IsNullOrEmpty(eventName)) {
            eventName = "Store";
        }
        // Each case fills the same eleven slots; the cases differ in the item descriptor in slot 4
        // and in whether slots 6, 8 and 11 are used. A category with no case leaves eventParams
        // empty, and the event below is still sent with it.
        switch(_item.Item)
        {
            case eItemCategory.CHARACTERS:
                {
                    eCharacterNames characterId = (eCharacterNames)_item.Subtype1;
                    eRarity charRarity = (eRarity)_item.Subtype2;
                    // Owned only when the player holds more than one copy of this character at
                    // this rarity, e.g. Quantity 1 gives UnOwned and 2 gives Owned. The result of
                    // GetOwnedCharacter is dereferenced directly.
                    var ownstatus = GameManager.Instance.MyPlayerData.GetOwnedCharacter(characterId, charRarity).Quantity > 1 ? "Owned" : "UnOwned";
                    string param1;
                    string param2;
                    string param7;
                    string param9;
                    // Slots 1 to 3 are the same in every purchase case: the tab or current screen,
                    // the pack id and the caller's status.
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    // Slot 4 describes the character as GetCharacterInfo formats its
                    // owned-character details for this id and rarity.
                    string param4 = RGA.GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(characterId, charRarity));
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    string param8 = ownstatus;
                    // Slot 9 is the source screen, then an underscore and the flattened payload
                    // for non-subscription purchases, then a bar and the current screen. For
                    // example, source Shop, payload a_b and current Store give Shop_a_b|Store.
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    // Slot 10 is chosen in priority order: the in-game bundle timer first, then
                    // the subscription id paired with the raw payload through
                    // GetBarSeperatorParam, otherwise the IAP price string.
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                {
                    string param1;
                    string param2;
                    string param7;
                    string param8;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    // For level-up material, Subtype1 is read as a tier and Subtype2 as a colour.
                    eTierType tier = (eTierType)_item.Subtype1;
                    eCharacterColors t1ColorStatus = (eCharacterColors)_item.Subtype2;
                    // Slot 4 nests the category name before a bar and the tier and colour pair.
                    string param4 = eItemCategory.CHAR_LEVELUP_MATERIAL.ToString() + "|" + GetBarSeperatorParam(tier.ToString(), t1ColorStatus.ToString());
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    // Slot 8 carries the amount returned by GetItemQuantity for this item.
                    param8 = RGA.GetItemQuantity(_item).ToString();
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                   
                    // Slot 11 stays empty in every purchase case except currency.
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.CHAR_RANKUP_MATERIAL:
                {
                    string param1;
                    string param2;
                    string param7;
                    string param8;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    eTierType tier = (eTierType)_item.Subtype1;
                    // For rank-up material, Subtype2 is a material type rather than a colour.
                    eRankUpMaterialTypes status = (eRankUpMaterialTypes)_item.Subtype2;
                    string param4 = eItemCategory.CHAR_RANKUP_MATERIAL.ToString() + "|" + GetBarSeperatorParam(tier.ToString(), status.ToString());
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    param8 = RGA.GetItemQuantity(_item).ToString();
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                    
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.CURRENCY:
                {
                    string param1;
                    string param2;
                    string param3;
                    string param7;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    param3 = purchaseStatus;
                    // Subtype1 0 is Gold and 1 is Cash; any other value leaves slot 4 empty.
                    string subType = _item.Subtype1 == 0 ? "Gold" : _item.Subtype1 == 1 ? "Cash" : string.Empty;
                    string param4 = subType;
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    // Currency reports no held amount in slot 8; the balance travels in the longer
                    // send overload instead.
                    string param8 = string.Empty;
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;  
                    // Currency is the only purchase case that marks slot 11, with Source.
                    string param11 = "Source";
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.HEAL_REVIVE_KIT:
                {
                    string param1;
                    string param2;
                    string param7;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    // Slot 6 carries the kit's Value alongside its type name in slot 4.
                    string param4 = ((eHealKitType)_item.Subtype1).ToString();
                    string param5 = _item.Quantity.ToString();
                    string param6 = _item.Value.ToString();
                    param7 = RGA.GetXPLevel();
                    string param8 = RGA.GetItemQuantity(_item).ToString();
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                  
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.BOOSTS:
                {
                    // The boost definition is fetched by id so that its m_Param1 can be reported
                    // in slot 6.
                    BoostBase boostBoost = GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostByKey((eBoostID)_item.Subtype1);
                    float boostValue = (float)boostBoost.m_Param1;
                    string param1;
                    string param2;
                    string param7;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    string param4 = ((eBoostID)_item.Subtype1).ToString();
                    string param5 = _item.Quantity.ToString();
                    // float.ToString uses the current culture, so the decimal separator in slot 6
                    // follows the device settings.
                    string param6 = boostValue.ToString();
                    param7 = RGA.GetXPLevel();
                    string param8 = RGA.GetItemQuantity(_item).ToString();
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                    
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.GACHA:
                {
                    string param1;
                    string param2;
                    string param7;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    // Gacha and gacha shards share this layout: Subtype1 is named as a GachaType
                    // and slot 8 is left empty.
                    string param4 = ((GachaType)_item.Subtype1).ToString();
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    string param8 = string.Empty;
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                    
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.GACHA_SHARDS:
                {
                    string param1;
                    string param2;
                    string param7;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    string param4 = ((GachaType)_item.Subtype1).ToString();
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    string param8 = string.Empty;
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                    
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.ENERGY_REFILLS:
                {
                    string param1;
                    string param2;
                    string param7;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    // Energy refills are described by the refill type held in Subtype1, with the
                    // held amount in slot 8.
                    string param4 = ((eEnergyRefillsTypes)_item.Subtype1).ToString();
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    string param8 = RGA.GetItemQuantity(_item).ToString();
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                    
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.ITEM_BUNDLE:
                {
                    string param1;
                    string param2;
                    string param7;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    // Bundles report only their collection type, and slot 8 stays empty.
                    string param4 = ((eBundleCollectionType)_item.Subtype1).ToString();
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    string param8 = string.Empty;
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                    
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            // The four material categories share one case. Slot 4 nests the category name with a
            // pair built from Subtype1 as eRarity and Subtype2 as eCharacterColors.
            case eItemCategory.OVERDRIVE_MATERIAL:
            case eItemCategory.SKILL_MATERIAL_SMASH:
            case eItemCategory.SKILL_MATERIAL_STEAL:
            case eItemCategory.SKILL_MATERIAL_STYLE:
                {
                    eRarity rarity = (eRarity)_item.Subtype1;
                    eCharacterColors color = (eCharacterColors)_item.Subtype2;
                    string colorStatus =  GetBarSeperatorParam(rarity.ToString(),color.ToString());
                    string param1;
                    string param2;
                    string param7;
                    string param9;
                    string param11;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    string param4 = GetBarSeperatorParam(_item.Item.ToString(),colorStatus);
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    string param8 = RGA.GetItemQuantity(_item).ToString();
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                    
                    param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.XP:
                {
                    string param1;
                    string param2;
                    string param7;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    // XP has no subtype, so slot 4 is just the category name.
                    string param4 = eItemCategory.XP.ToString();
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    string param8 = RGA.GetItemQuantity(_item).ToString();
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                    
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
            case eItemCategory.AUTO_WIN_TICKET:
                {
                    string param1;
                    string param2;
                    string param7;
                    string param9;
                    param1 = tabIDName;
                    param2 = packID;
                    string param3 = purchaseStatus;
                    // Auto-win tickets are described by the episode difficulty held in Subtype1.
                    string param4 = ((eEpisodeDifficulty)_item.Subtype1).ToString();
                    string param5 = _item.Quantity.ToString();
                    string param6 = string.Empty;
                    param7 = RGA.GetXPLevel();
                    string param8 = RGA.GetItemQuantity(_item).ToString();
                    param9 = RGA.GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscribed ? "_" + devPayload : string.Empty) + "|" + RGA.GetCurrentScreen(true);
                    string param10 = isInGameBundle ? offerTimer_val : isSubscribed ? GetBarSeperatorParam(subscriptionID, devPayload) : IAPPrice;
                    
                    string param11 = string.Empty;
                    eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
                    break;
                }
        }
        // Currency uses the overload that also carries the subtype, the amount and a balance:
        // subtype 0 reports the gold balance and any other subtype the cash balance.
        if (_item.Item == eItemCategory.CURRENCY)
        {
            ZalreLiaManager.SendAnalyticsEvent(eventName, eventParams, _item.Subtype1.ToString(), _item.Quantity.ToString(), (_item.Subtype1 == 0 ? RGA.GetGoldBalance() : RGA.GetCashBalance()));
            // The log call takes its currency and amount from the store cost's ayo (as an int) and
            // ayp fields, while the event above sends the item's subtype and quantity.
            PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, eventName, eventParams, ((int)itemCost.ayo).ToString(), itemCost.ayp.ToString(), (_item.Subtype1 == 0 ? RGA.GetGoldBalance() : RGA.GetCashBalance()));
        }
        else
        {
            ZalreLiaManager.SendAnalyticsEvent(eventName, eventParams);
            // GetCurrentMethod().Name tags the log line with the enclosing method's name.
            PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, eventName, eventParams);
        }
    }

    /// <summary>
    /// Reports a store pack's bonus share rather than an item. Slot 4 holds the pack's USD price
    /// from IAPManager, and slot 5 holds the bonus quantity as a whole percentage of the base
    /// quantity. The tab and event name get the same defaults as in the item handler.
    /// </summary>
    public static void On_ItemPurchasedGameIAP_extra(StoreDataItem storeItem, string tabIDName, string packID, string purchaseStatus, string eventName = "")
	{
		if (RGA.BlockAllRGA)
		{
			return;
		}
		string eventParams = string.Empty;
		if (string.IsNullOrEmpty(tabIDName))
		{
			tabIDName = RGA.GetCurrentScreen(true);
		}
		if (string.IsNullOrEmpty(eventName))
		{
			eventName = "Store";
		}
		// This value is placed in slot 4, after tab, pack and status.
		string param2 = IAPManager.Instance.GetIAPPriceInUSD(packID).ToString();
		// Multiplying before dividing keeps the integer result meaningful: m_QtyBonus 10 on
		// Quantity 30 gives 1000 / 30 = 33, where dividing first would give 0. A base Quantity of
		// zero throws DivideByZeroException.
		int num = 100 * storeItem.m_QtyBonus / storeItem.m_StoreItemRef.Quantity;
		string param3 = num.ToString();
		eventParams = RGA.GetCompleteParamString(tabIDName, packID, purchaseStatus, param2, param3, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		// The longer overload is used here with -1 as the currency value and an empty amount and
		// balance.
		ZalreLiaManager.SendAnalyticsEvent(eventName, eventParams, "-1", string.Empty, string.Empty);
		PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, eventName, eventParams, "-1", string.Empty, string.Empty);
	}

    /// <summary>
    /// Reports one reward handed out from a saved subscription, and sends nothing when
    /// _subscriptionItem is null. Slot 1 is the subscription id, slot 2 the number of collections
    /// made so far and slot 3 the product id. Slots 4 to 7 follow the purchase descriptor layout,
    /// and there is no screen path, price or held amount.
    /// </summary>
    public static void OnSubscriptionRewardCollected(GachaItem item, SavedSubscription _subscriptionItem)
    {
        if(_subscriptionItem != null)
        {
            string eventParams = string.Empty;
            // The same productId_purchasedTimeInSec format as the subscription id in the purchase
            // handler, so both events can be matched.
            var subID = _subscriptionItem.productId + "_" + _subscriptionItem.purchasedTimeInSec.ToString();
            // Each case builds the full parameter string inline. A category with no case leaves
            // eventParams empty, and the event is still sent.
            switch (item.ItemCat)
            {
                case eItemCategory.CHARACTERS:
                {
                    eCharacterNames characterId = (eCharacterNames)item.SubType1;
                    eRarity charRarity = (eRarity)item.SubType2;
                    var ownstatus = GameManager.Instance.MyPlayerData.GetOwnedCharacter(characterId, charRarity).Quantity > 1 ? "Owned" : "UnOwned";

                        // Slot 2 is days minus remainingCollections, e.g. a 30-day subscription
                        // with 25 collections left reports 5.
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(characterId, charRarity)), item.Quantity.ToString(),
                        string.Empty, RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
                case eItemCategory.CHAR_LEVELUP_MATERIAL:
                {
                        eventParams = RGA.GetCompleteParamString( subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, GetBarSeperatorParam(((eTierType)item.SubType1).ToString(), ((eCharacterColors)item.SubType2).ToString()),item.Quantity.ToString(), string.Empty
                         , RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
                case eItemCategory.CHAR_RANKUP_MATERIAL:
                {
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, GetBarSeperatorParam(((eTierType)item.SubType1).ToString(), ((eRankUpMaterialTypes)item.SubType2).ToString()), item.Quantity.ToString(), string.Empty
                        , RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
                case eItemCategory.CURRENCY:
                {
                    // As for purchases, Subtype1 0 is Gold and 1 is Cash, and only currency
                    // rewards put Source in slot 11.
                    string subType = item.SubType1 == 0 ? "Gold" : item.SubType1 == 1 ? "Cash" : string.Empty;
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, subType, item.Quantity.ToString(), string.Empty
                        , RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, "Source");
                        break;
                }
                case eItemCategory.HEAL_REVIVE_KIT:
                {
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, ((eHealKitType)item.SubType1).ToString(), item.Quantity.ToString(), string.Empty
                        , RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
                case eItemCategory.BOOSTS:
                {
                    // Boost rewards also report the boost's m_Param1 in slot 6, as purchases do.
                    BoostBase boostBoost = GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostByKey((eBoostID)item.SubType1);
                    float boostValue = (float)boostBoost.m_Param1;
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, ((eBoostID)item.SubType1).ToString(), item.Quantity.ToString(), boostValue.ToString(), RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
                case eItemCategory.GACHA:
                {
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, ((GachaType)item.SubType1).ToString(), item.Quantity.ToString(), string.Empty
                        , RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                    break;
                }
                case eItemCategory.GACHA_SHARDS:
                {
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, ((GachaType)item.SubType1).ToString(), item.Quantity.ToString(), string.Empty
                        , RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
                case eItemCategory.ENERGY_REFILLS:
                {
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, ((eEnergyRefillsTypes)item.SubType1).ToString(), item.Quantity.ToString(), string.Empty
                        , RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
                case eItemCategory.ITEM_BUNDLE:
                {
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, ((eBundleCollectionType)item.SubType1).ToString(), item.Quantity.ToString(), string.Empty
                        , RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
                case eItemCategory.OVERDRIVE_MATERIAL:
                case eItemCategory.SKILL_MATERIAL_SMASH:
                case eItemCategory.SKILL_MATERIAL_STEAL:
                case eItemCategory.SKILL_MATERIAL_STYLE:
                {
                    // Material rewards nest the category name with the rarity and colour pair,
                    // matching the purchase descriptor.
                    string colorStatus = GetBarSeperatorParam(((eRarity)item.SubType1).ToString(), ((eCharacterColors)item.SubType2).ToString());
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, GetBarSeperatorParam(item.ItemCat.ToString(),colorStatus), item.Quantity.ToString(), string.Empty
                        , RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
                case eItemCategory.XP:
                {
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, eItemCategory.XP.ToString(), item.Quantity.ToString(), string.Empty
                        ,RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
                case eItemCategory.AUTO_WIN_TICKET:
                {
                        eventParams = RGA.GetCompleteParamString(subID, (_subscriptionItem.days - _subscriptionItem.remainingCollections).ToString(), _subscriptionItem.productId, ((eEpisodeDifficulty)item.SubType1).ToString(), item.Quantity.ToString(), string.Empty
                        , RGA.GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
                        break;
                }
            }
            // Currency rewards use the longer overload with the gold or cash balance. The log line
            // names the currency through the NorneRex.eCurrency enum, while the event sends the
            // raw subtype number.
            if(item.ItemCat == eItemCategory.CURRENCY)
            {
                ZalreLiaManager.SendAnalyticsEvent("Subscribed_Reward_Collected", eventParams, item.SubType1.ToString(), item.Quantity.ToString(), (item.SubType1 == 0 ? RGA.GetGoldBalance() : RGA.GetCashBalance()));
                PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Subscribed_Reward_Collected", eventParams, ((NorneRex.eCurrency)item.SubType1).ToString() , item.Quantity.ToString(), (item.SubType1 == 0 ? RGA.GetGoldBalance() : RGA.GetCashBalance()));
            }
            else
            {
                ZalreLiaManager.SendAnalyticsEvent("Subscribed_Reward_Collected", eventParams);
                PrintEventLogs( System.Reflection.MethodBase.GetCurrentMethod().Name, "Subscribed_Reward_Collected", eventParams);
            }
        }
    }

    /// <summary>
    /// Reports the outcome of the title-match offer. With isSink, the event uses the longer
    /// overload carrying the cost's ayo as an int, its ayp, and a balance picked by that int: 0
    /// reads the gold balance and anything else the cash balance. Without isSink, the same slots
    /// are sent without the Sink marker or the cost.
    /// </summary>
    public static void On_TitleItemPurchased(string purchaseStatus, bool isSink, NorneRex.dm cost)
    {
        if (RGA.BlockAllRGA){
            return;
        }
        string eventParams = string.Empty;
        if (isSink)
        {
            // Slot 1 comes from GetCurrentScreen with false, while slot 9 calls it with true after
            // the source screen.
            string param1 = RGA.GetCurrentScreen(false);
            string param2 = string.Empty;
            string param3 = purchaseStatus;
            string param4 = string.Empty;
            string param5 = string.Empty;
            string param6 = string.Empty;
            string param7 = RGA.GetXPLevel();
            string param8 = string.Empty;
            string param9 = RGA.GetSourceScreen(false) + "|" + RGA.GetCurrentScreen(true);
            string param10 = string.Empty;
            // Inside this branch isSink is always true, so slot 11 is always Sink.
            string param11 = isSink ? "Sink" : string.Empty;
            eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
            // For example, a cost whose ayo casts to 1 sends 1 as the currency value and reports
            // the cash balance.
            ZalreLiaManager.SendAnalyticsEvent("Title_Match_Offer", eventParams, ((int)cost.ayo).ToString(), cost.ayp.ToString(), (((int)cost.ayo) == 0 ? RGA.GetGoldBalance() : RGA.GetCashBalance()));
            PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Title_Match_Offer", eventParams, ((int)cost.ayo).ToString(), cost.ayp.ToString(), (((int)cost.ayo) == 0 ? RGA.GetGoldBalance() : RGA.GetCashBalance()));
        }
        else
        {
            // Non-sink path: the same slot values are written inline, with slot 11 empty and no
            // cost fields.
            eventParams = RGA.GetCompleteParamString(RGA.GetCurrentScreen(false), string.Empty, purchaseStatus, string.Empty, string.Empty, string.Empty, RGA.GetXPLevel(), string.Empty, RGA.GetSourceScreen(false) + "|" + RGA.GetCurrentScreen(true), string.Empty, string.Empty);
            ZalreLiaManager.SendAnalyticsEvent("Title_Match_Offer", eventParams);
            PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Title_Match_Offer", eventParams);
        }
    }

    /// <summary>
    /// Same structure and slots as On_TitleItemPurchased, sent under the Upgrade_Offer_On_Loss
    /// event name. cost defaults to its type's default value and is only read on the sink path, so
    /// callers may omit it when isSink is false.
    /// </summary>
    public static void On_UpgradeItemPurchased(string purchaseStatus, bool isSink, NorneRex.dm cost = default)
    {
        if (RGA.BlockAllRGA) {
            return;
        }
        string eventParams = string.Empty;
        if (isSink)
        {
            string param1 = RGA.GetCurrentScreen(false);
            string param2 = string.Empty;
            string param3 = purchaseStatus;
            string param4 = string.Empty;
            string param5 = string.Empty;
            string param6 = string.Empty;
            string param7 = RGA.GetXPLevel();
            string param8 = string.Empty;
            string param9 = RGA.GetSourceScreen(false) + "|" + RGA.GetCurrentScreen(true);
            string param10 = string.Empty;
            string param11 = isSink ? "Sink" : string.Empty;
            eventParams = RGA.GetCompleteParamString(param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11);
            // As in the title offer, ayo cast to int selects the balance: 0 reports gold and any
            // other value reports cash.
            ZalreLiaManager.SendAnalyticsEvent("Upgrade_Offer_On_Loss", eventParams, ((int)cost.ayo).ToString(), cost.ayp.ToString(), (((int)cost.ayo) == 0 ? RGA.GetGoldBalance() : RGA.GetCashBalance()));
            PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Upgrade_Offer_On_Loss", eventParams, ((int)cost.ayo).ToString(), cost.ayp.ToString(), (((int)cost.ayo) == 0 ? RGA.GetGoldBalance() : RGA.GetCashBalance()));
        }
        else
        {
            // The non-sink event carries no cost or balance and leaves slot 11 empty.
            eventParams = RGA.GetCompleteParamString(RGA.GetCurrentScreen(false), string.Empty, purchaseStatus, string.Empty, string.Empty, string.Empty, RGA.GetXPLevel(), string.Empty, RGA.GetSourceScreen(false) + "|" + RGA.GetCurrentScreen(true), string.Empty, string.Empty);
            ZalreLiaManager.SendAnalyticsEvent("Upgrade_Offer_On_Loss", eventParams);
            PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Upgrade_Offer_On_Loss", eventParams);
        }
    }
}
