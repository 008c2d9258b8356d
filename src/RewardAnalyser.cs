/*
 * Grants rewards to the player and reports them to analytics. All granting paths (generic items,
 * reward lists, gacha items, store purchases and overdrive) end in the private ProcessItem.
 * ProcessItem switches on the item category to update the wallet, inventory, XP, alliance points
 * or owned characters, then may send a converting report to RGGameOfWhalesManager. Store purchases
 * also send RGA events for each bundle item and for each IAP, and they update purchase-limit
 * counts. Character copies beyond the first become overdrive rewards, which are granted at once
 * and queued in a static list that DisplayOverdriveRewards empties one popup per call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;


public static class RewardAnalyser
{
    /// <summary>
    /// Queue of overdrive rewards waiting to be shown, with one entry per character id and rarity
    /// pair. It is created lazily by CacheOverdrive and consumed from the front by
    /// DisplayOverdriveRewards. Because it is static, entries stay until displayed.
    /// </summary>
    static List<OverdriveInfo> overdriveRewards;
    /// <summary>
    /// Grants an already built ItemInfo as a non-IAP reward, so a currency grant with an empty
    /// source is logged with the reason "REWARD".
    /// </summary>
    public static void ProcessGenericItem(ItemInfo info, int amount, string source = "")
    {
        ProcessItem(info, amount, false, source);
    }

    /// <summary>
    /// Only guaranteed entries, those with Probability of 1 or more, are granted; lower-probability
    /// entries are skipped here, not rolled. An empty list grants nothing.
    /// </summary>
    public static void ProcessRewardList(List<RewardItem> rewards, float multiplier = 1f, string source = "")
    {
        foreach(RewardItem reward in rewards)
        {
            if(reward.Probability >= 1f)
            {
                ProcessRewardItem(reward, multiplier, source);
            }

        }
    }

    public static void ProcessRewardItem(RewardItem _item, float multiplier, string source)
    {
        // The scaled quantity is truncated by the int cast, so Quantity 3 with multiplier 2.5
        // gives 7.5 and grants 7.
        ProcessItem(new ItemInfo(_item), (int)(_item.Quantity*multiplier), false, source);
    }



	public static void ProcessItem (GachaItem item, string source) {
		// Uses the GachaItem's own Quantity as the count; bundle expansion in ProcessItem calls
		// this with an empty source, so nested items send no converting report.
		ProcessItem (new ItemInfo (item), item.Quantity, false, source);
	}

    /// <summary>
    /// Grants a purchased store item, then only reports: bundle analytics per pack item, an
    /// optional converting report, the purchase-limit count and, for IAPs, purchase events. The
    /// grant itself happens once, through ProcessItem, before any of the reporting.
    /// </summary>
    public static void ProcessStoreItem(StoreDataItem storeItem, ItemInfo info, int count, string sectionID, string IAPPrice = "", bool isIAP = false, string source = "")
    {
        int bonusQty;
        if (storeItem.m_bQtyBonusActive)
        {
            bonusQty = storeItem.m_QtyBonus;
        }
        else
        {
            bonusQty = 0;
        }
        // Grant amount is (base quantity + active bonus) × count. For example, Quantity 10 with an
        // active bonus of 5 bought twice grants (10 + 5) × 2 = 30. For a bundle, ProcessItem
        // expands the pack itself.
        ProcessItem(info, (storeItem.m_StoreItemRef.Quantity + bonusQty) * count, isIAP, source);

        if (storeItem.ItemCat == eItemCategory.ITEM_BUNDLE)
        {
            // This pack list is fetched only for reporting; the items were already granted by the
            // ProcessItem call above.
            List<GachaItem> packList = GameManager.Instance.MyWareHouse.BundleCollection.GetBundlePack((eBundleCollectionType)storeItem.SubType1).GetBundleItemList();
            if (packList == null)
            {
                return;
            }
            // One RGA bundle event is sent for each pack entry, and the payload checks are
            // repeated for each of them.
            for (int i = 0; i < packList.Count; i++)
            {
                // Payload markers are tested in the order "daily", "offer", "WR_LOOTCASE", so a
                // payload containing both "daily" and "offer" is reported as a daily offer.
                if (Utility.Contains(storeItem.m_devPayload, "daily") || Utility.Contains(storeItem.m_devPayload, "offer") || Utility.Contains(storeItem.m_devPayload, "WR_LOOTCASE"))
                {
                    string rgea_pn = string.Empty;
                    string rgea_dur = string.Empty;
                    if (Utility.Contains(storeItem.m_devPayload, "daily"))
                    {
                        // Seconds left until the end of the shifted day. At a shifted time of
                        // 18:00 this gives 24h − 18h = 6h, which is 21600 seconds, sent as a
                        // string.
                        rgea_dur = TimeSpan.FromHours(24.0).Subtract(OfferManager.ShiftedTime.TimeOfDay).TotalSeconds.ToString();
                        rgea_pn = "Daily_Offers";
                    }
                    else if (Utility.Contains(storeItem.m_devPayload, "offer"))
                    {
                        rgea_pn = "InGame_Offers";
                        // The whole payload string is parsed as an offer id; when parsing yields
                        // NONE, the duration stays empty and the page name stays "InGame_Offers".
                        eIngameOfferId id = Utility.ParseEnum(eIngameOfferId.NONE, storeItem.m_devPayload);
                        if (id != eIngameOfferId.NONE)
                        {
                            ActiveIngameOfferItem offer = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOffer(id);
                            if (offer != null && offer.offeritem != null)
                            {
                                // Remaining time is trigger time plus duration minus now. With a
                                // trigger time of 1000, a duration of 2 hours (7200 s) and a
                                // current time of 9000, this gives −800, which the next line
                                // clamps to 0.
                                long remainingDuration = offer.triggeredTimeInSecs + (long)TimeSpan.FromHours(offer.offeritem.m_DurationHrs).TotalSeconds - OfferManager.TimeInSeconds;
                                rgea_dur = ((remainingDuration >= 0) ? remainingDuration : 0L).ToString();

                                // An offer holding more than one store item is reported under the
                                // dual-offer page name.
                                if (offer.offeritem.m_lstStoreDataItem != null && offer.offeritem.m_lstStoreDataItem.Count > 1)
                                {
                                    rgea_pn = "InGame_Offers_Dual";
                                }
                            }
                        }
                    }
                    else if (Utility.Contains(storeItem.m_devPayload, "WR_LOOTCASE"))
                    {
                        rgea_pn = "Buy_Wrestler_Lootcase";
                    }
                    RGA.On_BundleItemPurchased(string.Empty, storeItem.m_ItemID, "Successful", packList[i], storeItem, string.Empty, string.Empty, rgea_pn, storeItem.m_devPayload, rgea_dur);
                }
                else if (storeItem.m_inhouseSubscription)
                {
                    RGA.On_BundleItemPurchased(string.Empty, storeItem.m_ItemID, "Successful", packList[i], storeItem, string.Empty, string.Empty, "Subscription", storeItem.m_inhouseSubscriptionDays.ToString(), string.Empty);
                }
                else
                {
                    RGA.On_BundleItemPurchased(sectionID, storeItem.m_ItemID, "Successful", packList[i], storeItem, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }
            }

            // Converting map for the bundle: the store item itself counts −1, and each
            // non-currency pack item adds its Quantity under its product id, so repeated product
            // ids are summed into one entry.
            if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
            {
                Dictionary<string, long> converting = new Dictionary<string, long>();
                converting.Add(storeItem.m_ItemID, -1L);
                for (int i = 0; i < packList.Count; i++)
                {
                    if (packList[i].ItemCat != eItemCategory.CURRENCY)
                    {
                        if (converting.ContainsKey(Utility.GetProductId(packList[i].ItemCat, packList[i].SubType1, packList[i].SubType2)))
                        {
                            converting[Utility.GetProductId(packList[i].ItemCat, packList[i].SubType1, packList[i].SubType2)] += packList[i].Quantity;
                        }
                        else
                        {
                            converting.Add(Utility.GetProductId(packList[i].ItemCat, packList[i].SubType1, packList[i].SubType2), packList[i].Quantity);
                        }
                    }
                }
                RGGameOfWhalesManager.Converting("shop", converting);
            }
        }

        // Purchase counts are recorded only for limited items; a limit value of −1 or lower skips
        // both the count update and the store refresh event.
        if (storeItem.m_PurchaseLimitCount > -1)
        {
            GameManager.Instance.ProgressionData.StoreData.SetPurchaseCount(storeItem.m_ItemID, count);
            // Fired after the count is stored so that listeners redraw the store with the new
            // purchase count.
            PanelMenuStore.OnStoreRefreshEvent.Invoke();
        }
        // IAP reporting uses the same payload classification as the bundle loop but sends one pair
        // of events per purchase. The "_extra" event is sent before the main event in every
        // branch.
        if (isIAP)
        {
            if (Utility.Contains(storeItem.m_devPayload, "daily") || Utility.Contains(storeItem.m_devPayload, "offer") || Utility.Contains(storeItem.m_devPayload, "WR_LOOTCASE"))
            {
                string rgea_pn = string.Empty;
                string rgea_dur = string.Empty;
                if (Utility.Contains(storeItem.m_devPayload, "daily"))
                {
                    rgea_dur = TimeSpan.FromHours(24.0).Subtract(OfferManager.ShiftedTime.TimeOfDay).TotalSeconds.ToString();
                    rgea_pn = "Daily_Offers";
                }
                else if (Utility.Contains(storeItem.m_devPayload, "offer"))
                {
                    rgea_pn = "InGame_Offers";
                    eIngameOfferId id = Utility.ParseEnum(eIngameOfferId.NONE, storeItem.m_devPayload);
                    if (id != eIngameOfferId.NONE)
                    {
                        ActiveIngameOfferItem activeIngameOffer2 = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOffer(id);
                        if (activeIngameOffer2 != null && activeIngameOffer2.offeritem != null)
                        {
                            long remainingDuration = activeIngameOffer2.triggeredTimeInSecs + (long)TimeSpan.FromHours(activeIngameOffer2.offeritem.m_DurationHrs).TotalSeconds - OfferManager.TimeInSeconds;
                            // Clamps a negative remaining time to 0, as in the bundle branch.
                            rgea_dur = ((remainingDuration < 0) ? 0L : remainingDuration).ToString();
                            if (activeIngameOffer2.offeritem.m_lstStoreDataItem != null && activeIngameOffer2.offeritem.m_lstStoreDataItem.Count > 1)
                            {
                                rgea_pn = "InGame_Offers_Dual";
                            }
                        }
                    }
                }
                else if (Utility.Contains(storeItem.m_devPayload, "WR_LOOTCASE"))
                {
                    rgea_pn = "Buy_Wrestler_Lootcase";
                }
                RGA.On_ItemPurchasedGameIAP_extra(storeItem, string.Empty, storeItem.m_ItemID, "Succesful_Receipt", rgea_pn);
                RGA.On_ItemPurchasedGameIAP(string.Empty, storeItem.m_ItemID, "Successful", info, storeItem, string.Empty, rgea_pn, storeItem.m_devPayload, rgea_dur);
            }
            else if (storeItem.m_inhouseSubscription)
            {
                RGA.On_ItemPurchasedGameIAP_extra(storeItem, string.Empty, storeItem.m_ItemID, "Succesful_Receipt", "Subscription");
                RGA.On_ItemPurchasedGameIAP(string.Empty, storeItem.m_ItemID, "Successful", info, storeItem, string.Empty, "Subscription", storeItem.m_inhouseSubscriptionDays.ToString(), string.Empty);
            }
            else
            {
                // Only this plain-store branch passes sectionID; the offer and subscription
                // branches send an empty section.
                RGA.On_ItemPurchasedGameIAP_extra(storeItem, sectionID, storeItem.m_ItemID, "Succesful_Receipt", string.Empty);
                RGA.On_ItemPurchasedGameIAP(sectionID, storeItem.m_ItemID, "Successful", info, storeItem, string.Empty, string.Empty, string.Empty, string.Empty);
            }
        }
    }
        
    /// <summary>
    /// Merges counts for the same id and rarity into one pending entry, so two overdrives of the
    /// same character and rarity show as a single popup with the summed count.
    /// </summary>
    static void CacheOverdrive(eCharacterNames id, eRarity rarity, int count)
    {
        if(overdriveRewards == null)
        {
            overdriveRewards = new List<OverdriveInfo>();
        }
        OverdriveInfo od = overdriveRewards.Find(x => x.ID == id && x.Rarity == rarity);
        if(od != null)
        {
            od.Count += count;
        }
        else
        {
            overdriveRewards.Add(new OverdriveInfo(id, rarity, count));
        }
    }

    /// <summary>
    /// Shows at most one pending overdrive popup per call and returns whether one was opened.
    /// Entries are taken first-in, first-out, so callers wanting every popup must call again, for
    /// example from popupDelegate.
    /// </summary>
    public static bool DisplayOverdriveRewards(PopupManager.PopupManagerButtonDelegate popupDelegate = null)
    {
        if(overdriveRewards == null || overdriveRewards.Count <= 0)
        {
            return false;
        }

        OverdriveInfo od = overdriveRewards[0];
        // Reward quantities come from the rarity's overdrive reward table, not from the cached
        // entry, which supplies only the multiplier.
        Reward r = GameManager.Instance.MyWareHouse.MyOverDriveRwdData.GetRewardForRarity(od.Rarity);
        if (r != null)
        {
            ItemInfo item = null;
            List<ItemInfo> rewards = new List<ItemInfo>();
            for (int rIndex = 0; rIndex < r.ItemList.Count; rIndex++)
            {
                item = new ItemInfo(r.ItemList[rIndex]);
                // Each displayed quantity is multiplied by the cached count: an item of quantity 5
                // with Count 2 shows 10. The items are only displayed here; ProcessOverdrive
                // already granted them.
                item.Quantity = item.Quantity * od.Count;
                rewards.Add(item);
            }
            // The entry is removed before the popup opens, so a reentrant call from the popup does
            // not show it again.
            overdriveRewards.RemoveAt(0);
            PanelPopupOverdriveReward panel = PopupManager.GetInstance.ActivatePopUp<PanelPopupOverdriveReward>("PanelPopupOverdriveReward", string.Empty, popupDelegate);
            panel.ShowPopup(od, rewards);
            return true;
        }
        else
        {
            overdriveRewards.RemoveAt(0);
            // An entry whose rarity has no reward table is dropped and the next one is tried; this
            // recursion ends at the empty-list check with false.
            return DisplayOverdriveRewards(popupDelegate);
        }
    }

    /// <summary>
    /// Converts surplus copies of a character into overdrive rewards. This must run before the new
    /// copies are added to the owned list, because ownership is read here.
    /// </summary>
    public static void ProcessOverdrive(eCharacterNames id, eRarity rarity, int count)
    {

        int currentOverDriveValue = 0;
        COwnedCharacter cOwnedCharacter = GameManager.Instance.MyPlayerData.GetOwnedCharacter(id, rarity);
        if (cOwnedCharacter != null)
        {
            currentOverDriveValue = cOwnedCharacter.Quantity;
        }

        int cnt;
        // When the player owns no copy yet, one copy of the grant unlocks the character and the
        // rest overdrive. Granting 3 copies of an unowned character gives cnt 2; granting 3 of an
        // owned character gives cnt 3; granting 1 of an unowned character gives 0, so nothing
        // happens.
        if (currentOverDriveValue >= 1)
        {
            cnt = count;
        }
        else
        {
            cnt = count - 1;
        }

        if (cnt > 0)
        {
            Reward overdriveReward = GameManager.Instance.MyWareHouse.MyOverDriveRwdData.GetRewardForRarity(rarity);
            if (overdriveReward == null)
            {
                return;
            }
            List<RewardItem> rewards = overdriveReward.ItemList;
            // Grants the rarity's reward list scaled by cnt, subject to ProcessRewardList's
            // guaranteed-only filter and truncation, and then queues the same count for display.
            ProcessRewardList(rewards, cnt, "REWARD_OVERDIRIVE");
            CacheOverdrive(id, rarity, cnt);
            // Analytics are sent only when character details can be found; the rewards have
            // already been granted either way.
            if(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(id, rarity) != null)
            {
                RGA.OnCharacter_Overdrive(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(id, rarity) , rewards, GameManager.Instance.StoryModeMgr.IsExtendedStory());
                RGA.OnCharacter_Overdrive_Reward(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(id, rarity), rewards);
            }
        }
    }


    /// <summary>
    /// Central grant routine: the switch applies count units of the item by category, and
    /// categories not listed are ignored. Afterwards, a converting report is sent when a source is
    /// given. sourceQty is recorded as the negative cost of that source, so it is −1 at its
    /// default.
    /// </summary>
    static void ProcessItem(ItemInfo item, int count, bool isIAP = false, string source = "", int sourceQty = 1)
    {
        int i;
        int j;
        GameManager gm = GameManager.Instance;
        string reason;
        List<GachaItem> packList;
		BoostBase boost;
		int totalValue;
        Gacha gacha;
        switch (item.Item)
        {
            case eItemCategory.CHARACTERS:
				// Overdrive is checked before AddedCharactersToOwnedList so that the ownership
				// test sees the player's state from before this grant.
				ProcessOverdrive ((eCharacterNames)item.Subtype1, (eRarity)item.Subtype2, count);
                gm.MyPlayerData.AddedCharactersToOwnedList((eCharacterNames)item.Subtype1, (eRarity)item.Subtype2, count);
				// Marks the profile for saving after a character is added.
				gm.MySaveData.UpdateProfile = true;
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype2, count);
                break;
            case eItemCategory.CHAR_OUTFIT:
			    for(i=0;i<count;i++)
				     gm.MyPlayerData.MyPlayerInventory.AddOwnedOutFit((eCharOutFitIDs)item.Subtype1);
                break;
            case eItemCategory.CHAR_LEVELUP_MATERIAL:
			    for(i=0;i<count;i++)
                    gm.MyPlayerData.MyPlayerInventory.AddLevelUpMaterial((eTierType)item.Subtype1, (eCharacterColors)item.Subtype2);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
                break;
            case eItemCategory.CHAR_RANKUP_MATERIAL:
			    for(i=0;i<count;i++)
                    gm.MyPlayerData.MyPlayerInventory.AddRankUpMaterial((eTierType)item.Subtype1, (eRankUpMaterialTypes)item.Subtype2);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
				break;
			case eItemCategory.OVERDRIVE_MATERIAL:
			    for(i=0;i<count;i++)
                    gm.MyPlayerData.MyPlayerInventory.AddOverDriveMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
				break;
            case eItemCategory.SKILL_MATERIAL_SMASH:
			    for(i=0;i<count;i++)
                    gm.MyPlayerData.MyPlayerInventory.AddSmashingSkillsMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
				break;
			case eItemCategory.SKILL_MATERIAL_STYLE:
			    for(i=0;i<count;i++)
                    gm.MyPlayerData.MyPlayerInventory.AddStyleSkillMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
				break;
			case eItemCategory.SKILL_MATERIAL_STEAL:
			    for(i=0;i<count;i++)
                    gm.MyPlayerData.MyPlayerInventory.AddStealSkillsMaterial((eRarity)item.Subtype1, (eCharacterColors)item.Subtype2);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
				break;
            // For IAPs, the source is passed as the reason even when it is empty; other grants
            // fall back to "REWARD" when no source is given.
            case eItemCategory.CURRENCY:
                if (isIAP)
                {
                    reason = source;
                }
                else
                {
                    reason = string.IsNullOrEmpty(source) ? "REWARD" : source;
                }
				gm.MyPlayerData.MyWallet.AddCurrency ((NorneRex.eCurrency)item.Subtype1, count, reason);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
                break;
            case eItemCategory.HEAL_REVIVE_KIT:
			    for(i=0;i<count;i++)
                    gm.MyPlayerData.MyPlayerInventory.AddHealReviveKitToInventory((eHealKitType)item.Subtype1);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
                break;
			case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
                for (i = 0; i < count; i++)
                    gm.MyPlayerData.MyPlayerInventory.AddAllianceHealReviveKitToInventory((eAllianceHealKitType)item.Subtype1);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
                break;
            case eItemCategory.BOOSTS:
                for (i = 0; i < count; i++)
                    gm.MyPlayerData.MyPlayerInventory.AddBoost((eBoostID)item.Subtype1);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
                break;
            case eItemCategory.GACHA:
			    gm.MyPlayerData.MyPlayerInventory.MyItemsInventory.AddGacha((GachaType)item.Subtype1, count);

                GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
                break;
            case eItemCategory.GACHA_SHARDS:
			    gm.MyPlayerData.MyPlayerInventory.MyItemsInventory.AddGachaShards((GachaType)item.Subtype1, count);
                break;
			case eItemCategory.ENERGY_REFILLS:
				// An energy mode outside 0 to MAX−1 is replaced with ALLIANCE_EVENTS before the
				// cast, so every refill gets a valid mode.
				if (item.Subtype2 < 0 || item.Subtype2 >= (int)eEnergyMode.MAX) 
                {
					item.Subtype2 = (int)eEnergyMode.ALLIANCE_EVENTS;
				}
				for(i=0;i<count;i++) gm.MyPlayerData.MyPlayerInventory.AddEnergyRefills ((eEnergyRefillsTypes) item.Subtype1, (eEnergyMode) item.Subtype2);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
				break;
            // Each copy of the bundle re-fetches the pack and grants every entry through the
            // GachaItem overload. A null pack returns from the whole method, which skips
            // UpdateProgression and the converting report.
            case eItemCategory.ITEM_BUNDLE:
                for (i = 0; i < count; i++)
                {
				    packList = gm.MyWareHouse.BundleCollection.GetBundlePack((eBundleCollectionType)item.Subtype1).GetBundleItemList();
                    if (packList == null)
                    {
                        return;
                    }
                    for(j=0;j<packList.Count;j++)
				        ProcessItem(packList[j], string.Empty);
                }
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
                break;
			// An active XP boost scales the grant by (1 + m_Param1/100), truncated. For example,
			// 100 XP with m_Param1 of 25 adds 125. Without a boost, count is added as it is.
			case eItemCategory.XP:
				boost = gm.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType(eBoostType.XP_BOOST);
				if (boost != null) {
					boost = (XP_Boost)boost;
					totalValue = (int)(count * (1f + ((float)((XP_Boost)boost).m_Param1 / 100f)));
					gm.MyPlayerData.MyXpLevels.AddXp(totalValue);
				}else
					gm.MyPlayerData.MyXpLevels.AddXp(count);
			 	break;
			case eItemCategory.ALLIANCE_LOYALTY_POINTS :
				gm.MyPlayerData.AllianceMemberStats.IncrementTotalMemberLoyaltyPoints ((int)count, null);
				break;
			case eItemCategory.AUTO_WIN_TICKET :
			    for(i=0;i<count;i++)
                    gm.MyPlayerData.MyPlayerInventory.AddAutoWinTicket((eEpisodeDifficulty)item.Subtype1);
				GameManager.Instance.UpdateProgression(item.Item, item.Subtype1, count);
				break;
        }

        // Converting reports go only to sourced grants, and bundles, currency and XP are excluded.
        // Bundle contents are granted with an empty source, so they never reach this report.
        if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
        {
            if (!string.IsNullOrEmpty(source))
            {
                if (item.Item != eItemCategory.ITEM_BUNDLE
                    && item.Item != eItemCategory.CURRENCY
                    && item.Item != eItemCategory.XP)
                {
                    Dictionary<string, long> gowConvert = new Dictionary<string, long>();
                    gowConvert.Add(source, -sourceQty);
                    if (item.Item == eItemCategory.GACHA)
                    {
                        gacha = gm.MyWareHouse.MyGachaWarehouse.GetGachaReference((GachaType)item.Subtype1);
                        // A shard gacha is reported as shards, using the gacha's shard limit ×
                        // count; other gachas are reported as count under the item's own product
                        // id.
                        if (gacha.m_IsShardGacha)
                        {
                            gowConvert.Add(Utility.GetProductId(eItemCategory.GACHA_SHARDS, (int)item.Subtype1, -1), gacha.m_MaxShardLimit * count);
                        }
                        else
                        {
                            // This map holds only the source key at this point, so the sum branch
                            // is taken only when the item's product id equals the source string.
                            if (gowConvert.ContainsKey(Utility.GetProductId(item)))
                            {
                                gowConvert[Utility.GetProductId(item)] += count;
                            }
                            else
                            {
                                gowConvert.Add(Utility.GetProductId(item), count);
                            }
                        }
                    }
                    else
                    {
                        gowConvert.Add(Utility.GetProductId(item), count);
                    }
                    RGGameOfWhalesManager.Converting("shop", gowConvert);
                }
            }
        }
	}
}
