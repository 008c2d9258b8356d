/*
 * Turns one purchased store item into a single analytics event and sends it. It returns at once
 * when BlockAllRGA is set. Otherwise it works out whether the purchase is a subscription or an
 * in-game offer, rewrites devPayload, and fills in a default tab and event name. It then fills ten
 * positional fields from the item's category, joins them with sourceStatus through
 * GetCompleteParamString, and passes the result to ZalreLiaManager.SendAnalyticsEvent and
 * PrintEventLogs. It reads player, subscription and warehouse data from GameManager.Instance.
 */
using ZalreLia;

public partial class RGA
{
    #region On_BundleItemPurchased
    public static void On_BundleItemPurchased(string tabIDName,string packID,string purchaseStatus, GachaItem _item, StoreDataItem storeItem, string sourceStatus, string IAPPrice, string eventName = "", string devPayload = "", string offerTimer = "")
    {
        // Checked before any GameManager lookup, so a blocked call does no work at all.
        if (BlockAllRGA)
            return;

        // The match is exact and case-sensitive. The default "" makes this false, but a null
        // eventName would throw here.
        bool isSubscription = eventName.Equals("Subscription");
        // The lookup runs for every purchase, but its result is used only when isSubscription is
        // true and a record exists.
        SavedSubscription sub = GameManager.Instance.ProgressionData.SubscriptionSaveData.GetSubscription(packID);
        string subStartedTimeEpic = string.Empty;
        // The subscription key is productId and purchase seconds joined by an underscore, for
        // example productId "p" and 100 seconds give "p_100".
        if (isSubscription && sub != null)
            subStartedTimeEpic = sub.productId + "_" + sub.purchasedTimeInSec;
        // offerTimer is kept under this name because it becomes the tenth field for in-game offer
        // events in place of a price.
        string goldItemParam = offerTimer;
        // For purchases that are not subscriptions, the ';'-separated payload is rejoined with '_'
        // and empty segments are dropped. An underscore is added before each kept segment after
        // index 0, so "a;;b" becomes "a_b" and ";a" becomes "_a".
        if(!isSubscription && !string.IsNullOrEmpty(devPayload))
        {
            string[] idNames = devPayload.Split(new[] { ';' });
            if(idNames != null && idNames.Length > 0)
            {
                string modDevPayload = string.Empty;
                for (int i = 0; i < idNames.Length; i++)
                {
                    if(!string.IsNullOrEmpty(idNames[i]))
                    {
                        if (i > 0)
                            modDevPayload += "_";
                        modDevPayload += idNames[i];
                    }
                }
                // If every segment is empty, as with ";;", the original devPayload is kept
                // unchanged.
                if(!string.IsNullOrEmpty(modDevPayload))
                    devPayload = modDevPayload;
            }
        }

        // Computed before eventName gets its "Store" default, so an empty eventName never counts
        // as an in-game offer.
        bool isVirtualAd = eventName.Equals("InGame_Offers") || eventName.Equals("InGame_Offers_Dual");

        string param = string.Empty;
        // Only the HEAL_REVIVE_KIT branch reads this wrapper.
        ItemInfo _itemInfo = new ItemInfo(_item);
        // Forcing a non-empty sourceStatus sends currency purchases through the five-argument send
        // below.
        if (_item.ItemCat == eItemCategory.CURRENCY)
        {
            sourceStatus = "Source";
        }

        if (string.IsNullOrEmpty(tabIDName))
        {
            // An empty tab falls back to the current screen name.
            tabIDName = GetCurrentScreen(true);
        }
        // This default is set after isSubscription and isVirtualAd, so it only changes the event
        // name that is sent.
        if (string.IsNullOrEmpty(eventName))
        { 
            eventName = "Store";
        }
        // Each case fills the same ten slots: tab, pack, status, item description, quantity,
        // value, XP level, held count or ownership, source path, and price or offer data. A
        // category with no case leaves param empty, and the event is still sent.
        switch (_item.ItemCat)
        {
            case eItemCategory.CHARACTERS:

                // For characters, SubType1 holds the character name and SubType2 the rarity.
                eCharacterNames charName = (eCharacterNames)_item.SubType1;
                eRarity rarit = (eRarity)_item.SubType2;

                string OwnedUnowned;
                // "Owned" is reported only when the stored quantity is above one. A quantity of
                // exactly one reports "UnOwned".
                if (GameManager.Instance.MyPlayerData.GetOwnedCharacter(charName, rarit).Quantity > 1)
                    OwnedUnowned = "Owned";
                else
                    OwnedUnowned = "UnOwned";

                string p1 = tabIDName;
                string p2 = packID;
                string p3 = purchaseStatus;
                string p4 = GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(charName, rarit));
                string p5 = _item.Quantity.ToString();
                string p6 = string.Empty;
 
                string p7 = GetXPLevel();
                string p8 = OwnedUnowned;
                // Example: source "Shop", payload "a_b" and current screen "Bundle" give
                // "Shop_a_b|Bundle". For subscriptions the payload is left out of this field.
                string p9 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                // An in-game offer takes priority over a subscription. Subscriptions report the
                // start key joined to the payload, and every other purchase reports IAPPrice.
                string p10 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, sourceStatus);
                break;

            case eItemCategory.CHAR_LEVELUP_MATERIAL:

                string p12 = tabIDName;
                string p22 = packID;
                string p32 = purchaseStatus;
                // The description starts with the category name, followed by tier and colour
                // joined by GetBarSeperatorParam.
                string p42 = eItemCategory.CHAR_LEVELUP_MATERIAL.ToString() + "|" + GetBarSeperatorParam(((eTierType)_item.SubType1).ToString(), ((eCharacterColors)_item.SubType2).ToString());
                string p52 = _item.Quantity.ToString();
                string p62 = string.Empty;
 
                string p72 = GetXPLevel();
                // For materials, the eighth slot holds the player's current count from
                // GetItemQuantity, not an ownership flag.
                string p82 = GetItemQuantity(_item).ToString();
                string p92 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p102 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p12, p22, p32, p42, p52, p62, p72, p82, p92, p102, sourceStatus);
                break;

            case eItemCategory.CHAR_RANKUP_MATERIAL:

                string p13 = tabIDName;
                string p23 = packID;
                string p33 = purchaseStatus;
                // Rank-up materials read SubType2 as a rank-up material type, whereas level-up
                // materials read it as a colour.
                string p43 = eItemCategory.CHAR_RANKUP_MATERIAL.ToString() + "|" + GetBarSeperatorParam(((eTierType)_item.SubType1).ToString(), ((eRankUpMaterialTypes)_item.SubType2).ToString());
                string p53 = _item.Quantity.ToString();
                string p63 = string.Empty;
 
                string p73 = GetXPLevel();
                string p83 = GetItemQuantity(_item).ToString();
                string p93 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p103 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p13, p23, p33, p43, p53, p63, p73, p83, p93, p103, sourceStatus);
                break;

            case eItemCategory.CURRENCY:

                string p14 = tabIDName;
                string p24 = packID;
                string p34 = purchaseStatus;
                // The GOLD code maps to "Gold" and the DIAMOND code to "Cash". Any other currency
                // code leaves the description empty.
                string p44 = _item.SubType1 == (int)eCurrencyType.GOLD ? "Gold" : _item.SubType1 == (int)eCurrencyType.DIAMOND ? "Cash" : string.Empty;
                string p54 = _item.Quantity.ToString();
                string p64 = string.Empty;
 
                string p74 = GetXPLevel();
                // Currency reports no held count in the eighth slot, and its balance goes to the
                // extended send instead.
                string p84 = string.Empty;
                string p94 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p104 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p14, p24, p34, p44, p54, p64, p74, p84, p94, p104, sourceStatus);
                break;

            case eItemCategory.HEAL_REVIVE_KIT:

                string p15 = tabIDName;
                string p25 = packID;
                string p35 = purchaseStatus;
                string p45 = ((eHealKitType)_item.SubType1).ToString();
                string p55 = _item.Quantity.ToString();
 
                // Heal kits are the only category that fills the sixth slot from ItemInfo.Value.
                string p65 = _itemInfo.Value.ToString();

                string p75 = GetXPLevel();
                string p85 = GetItemQuantity(_item).ToString();
                string p95 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p105 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p15, p25, p35, p45, p55, p65, p75, p85, p95, p105, sourceStatus);
                break;

            case eItemCategory.BOOSTS:

                // The boost's m_Param1 from the warehouse collection is reported as the sixth
                // slot. The lookup result is dereferenced directly.
                float boosterVal = (float)GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostByKey((eBoostID)_item.SubType1).m_Param1;
                string p16 = tabIDName;
                string p26 = packID;
                string p36 = purchaseStatus;
                string p46 = ((eBoostID)_item.SubType1).ToString();
                string p56 = _item.Quantity.ToString();
                string p66 = boosterVal.ToString();
 
                string p76 = GetXPLevel();
                string p86 = GetItemQuantity(_item).ToString();
                string p96 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p106 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p16, p26, p36, p46, p56, p66, p76, p86, p96, p106, sourceStatus);
                break;

            case eItemCategory.GACHA:

                string p17 = tabIDName;
                string p27 = packID;
                string p37 = purchaseStatus;
                // Gacha items describe themselves by the GachaType held in SubType1.
                string p47 = ((GachaType)_item.SubType1).ToString();
                string p57 = _item.Quantity.ToString();
                string p67 = string.Empty;
 
                string p77 = GetXPLevel();
                string p87 = string.Empty;
                string p97 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p107 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p17, p27, p37, p47, p57, p67, p77, p87, p97, p107, sourceStatus);
                break;

            case eItemCategory.GACHA_SHARDS:

                string p18 = tabIDName;
                string p28 = packID;
                string p38 = purchaseStatus;
                // Shards reuse the GachaType decoding of SubType1 and, like gacha items, leave
                // slots six and eight empty.
                string p48 = ((GachaType)_item.SubType1).ToString();
                string p58 = _item.Quantity.ToString();
                string p68 = string.Empty;
 
                string p78 = GetXPLevel();
                string p88 = string.Empty;
                string p98 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p108 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p18, p28, p38, p48, p58, p68, p78, p88, p98, p108, sourceStatus);
                break;


            case eItemCategory.ENERGY_REFILLS:

                string p19 = tabIDName;
                string p29 = packID;
                string p39 = purchaseStatus;
                // SubType1 is decoded as an energy refill type.
                string p49 = ((eEnergyRefillsTypes)_item.SubType1).ToString();
                string p59 = _item.Quantity.ToString();
                string p69 = string.Empty;
 
                string p79 = GetXPLevel();
                string p89 = GetItemQuantity(_item).ToString();
                string p99 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p109 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p19, p29, p39, p49, p59, p69, p79, p89, p99, p109, sourceStatus);
                break;
            case eItemCategory.ITEM_BUNDLE:

                string p191 = tabIDName;
                string p291 = packID;
                string p391 = purchaseStatus;
                // Bundles record their collection type. Slots six and eight stay empty.
                string p491 = ((eBundleCollectionType)_item.SubType1).ToString();
                string p591 = _item.Quantity.ToString();
                string p691 = string.Empty;
 
                string p791 = GetXPLevel();
                string p891 = string.Empty;
                string p991 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p1019 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p191, p291, p391, p491, p591, p691, p791, p891, p991, p1019, sourceStatus);
                break;

            // These four material categories share one description of the form
            // category|rarity|colour, built with nested GetBarSeperatorParam calls on SubType1 and
            // SubType2.
            case eItemCategory.OVERDRIVE_MATERIAL:
            case eItemCategory.SKILL_MATERIAL_SMASH:
            case eItemCategory.SKILL_MATERIAL_STYLE:
            case eItemCategory.SKILL_MATERIAL_STEAL:

                string p110 = _item.ItemCat.ToString();
                string p1110 = GetBarSeperatorParam(p110, GetBarSeperatorParam(((eRarity)_item.SubType1).ToString(), ((eCharacterColors)_item.SubType2).ToString()));
                string p120 = tabIDName;
                string p210 = packID;
                string p310 = purchaseStatus;
                string p410 = p1110;
                string p510 = _item.Quantity.ToString();
                string p610 = string.Empty;
 
                string p710 = GetXPLevel();
                string p810 = GetItemQuantity(_item).ToString();
                string p910 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p1010 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p120, p210, p310, p410, p510, p610, p710, p810, p910, p1010, sourceStatus);
                break;
            case eItemCategory.XP:

                string p111 = tabIDName;
                string p211 = packID;
                string p311 = purchaseStatus;
                // XP uses a fixed label because its subtypes are not decoded.
                string p411 = "XP";
                string p511 = _item.Quantity.ToString();
                string p611 = string.Empty;
 
                string p711 = GetXPLevel();
                string p811 = GetItemQuantity(_item).ToString();
                string p911 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p1011 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p111, p211, p311, p411, p511, p611, p711, p811, p911, p1011, sourceStatus);
                break;
            case eItemCategory.AUTO_WIN_TICKET:

                string p112 = tabIDName;
                string p212 = packID;
                string p312 = purchaseStatus;
                // Auto-win tickets read SubType1 as an episode difficulty.
                string p412 = ((eEpisodeDifficulty)_item.SubType1).ToString();
                string p512 = _item.Quantity.ToString();
                string p612 = string.Empty;
 
                string p712 = GetXPLevel();
                string p812 = GetItemQuantity(_item).ToString();
                string p912 = GetSourceScreen(false) + (!string.IsNullOrEmpty(devPayload) && !isSubscription ? "_" + devPayload : "") + "|" + GetCurrentScreen(true);
                string p1012 = isVirtualAd ? goldItemParam : isSubscription ? GetBarSeperatorParam(subStartedTimeEpic, devPayload) : IAPPrice;

                param = GetCompleteParamString(p112, p212, p312, p412, p512, p612, p712, p812, p912, p1012, sourceStatus);
                break;
        }

        // A non-empty sourceStatus, always the case for currency, chooses the extended form that
        // also sends SubType1 as a number, the quantity and a balance. The gold balance is picked
        // whenever SubType1 equals the GOLD code, whatever the category. Otherwise the cash
        // balance is used.
        if (!string.IsNullOrEmpty(sourceStatus))
        {
            ZalreLiaManager.SendAnalyticsEvent(eventName, param, ((int)_item.SubType1).ToString(), _item.Quantity.ToString(), _item.SubType1 == (int)eCurrencyType.GOLD ? GetGoldBalance() : GetCashBalance());
            // The logged name comes from reflection on the running method, and the arguments
            // mirror the send call just above.
            PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, eventName, param, ((int)_item.SubType1).ToString(), _item.Quantity.ToString(), _item.SubType1 == (int)eCurrencyType.GOLD ? GetGoldBalance() : GetCashBalance());
        }
        else
        {
            // Without a sourceStatus, only the event name and the joined parameter string are sent
            // and logged.
            ZalreLiaManager.SendAnalyticsEvent(eventName, param);
            PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, eventName, param);
        }
    }

	#endregion

}
