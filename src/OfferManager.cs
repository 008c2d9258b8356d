/*
 * Decides when in-game purchase offers are shown. A lazily created singleton reads remote config
 * flags; then, on each placement call, GetIngameOffer scans the offer catalogue entries for that
 * placement in three passes. The first pass reuses an active offer that still passes its show
 * rules, the second reactivates a stored inactive offer within its lifetime limits, and the third
 * creates a record for an offer never stored. AttemptOffer turns the chosen offer into one or two
 * store items through GetStoreDataItem and raises a store popup event, subject to a per-session
 * popup cap. A purchase handler, subscribed in the constructor, marks offers purchased, records
 * the daily-offer purchase day and keeps per-product purchase counts in PlayerPrefs, which the
 * PAID_USER_HOME_SCREEN check reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using BriviTec;
using ZalreLia;
using ZalreLia.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class OfferManager
{
    /// <summary>
    /// Install day, date part only, parsed in the constructor from the player's stored timestamp;
    /// it keeps DateTime's default value when offers are disabled or the stored string is empty,
    /// which makes every install-day difference very large.
    /// </summary>
    private DateTime installDate;
    /// <summary>
    /// Popup cap checked by CanShowOfferPopup; 10 unless the remote variable overrides it.
    /// </summary>
    private int MaxIngameOferCount = 10;
    /// <summary>
    /// Number of CanShowOfferPopup calls on this instance; nothing here resets it, so only a new
    /// instance created after ClearInstance starts again from zero.
    /// </summary>
    private int IngameOfferCount;
    /// <summary>
    /// Product id to total purchased quantity, kept in the PlayerPrefs key ProductPurchaseCount and
    /// read by the PAID_USER_HOME_SCREEN placement check.
    /// </summary>
    private Dictionary<string, int> m_DicProductPurchaseCount = new Dictionary<string, int>();

    public bool isTeamEdited;
    private static OfferManager instance;
    /// <summary>
    /// True only when the ENABLE_INGAME_OFFERS remote variable is exactly "1"; read once in the
    /// constructor, and when false AttemptOffer and the in-game part of IsAnyOfferAvailable do
    /// nothing.
    /// </summary>
    public bool isIngameOfferEnable;

    /// <summary>
    /// Private so instances come only from Instance or Init. Install date and popup cap are loaded,
    /// and stale offers expired, only when in-game offers are enabled; the purchase subscription
    /// and purchase-count load run regardless, so purchase tracking works with offers switched off.
    /// </summary>
    private OfferManager()
    {
        isIngameOfferEnable = PluginsManager.GetVariableValue("ENABLE_INGAME_OFFERS") == "1";
        if (isIngameOfferEnable)
        {
            if (GameManager.Instance.MyPlayerData.m_intallDate != null && GameManager.Instance.MyPlayerData.m_intallDate != string.Empty)
            {
                // TimeInSeconds is passed as the parse fallback value.
                long lastLaunchTime = GameManager.Instance.MyPlayerData.m_intallDate.ParseStrToInt64(TimeInSeconds);

                installDate = GameManager.ConvertFromUnixTimestamp(lastLaunchTime).Date;
            }
            // The current cap of 10 is passed as the parse fallback.
            MaxIngameOferCount = PluginsManager.GetVariableValue("MAX_INGAME_OFFERS_PER_SESSION").ParseStrToInt(MaxIngameOferCount);

            // Expires offers past their duration before any placement query sees them.
            GameManager.Instance.ProgressionData.OfferData.CheckForExpieredOffers(TimeInSeconds);
        }

        // Removed again only in the finalizer.
        PanelMenuStore.OnStoreItemPurchaseSuccessEvent += OnStoreItemPurchaseSuccess;

        LoadProductPurchaseList();
    }

    #region Public Fields

    /// <summary>
    /// Creates the singleton on first access, so the constructor's config reads, expiry check and
    /// event subscription happen at that moment.
    /// </summary>
    public static OfferManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new OfferManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Forces creation at a chosen point instead of on first use; does nothing when an instance
    /// already exists.
    /// </summary>
    public static void Init()
    {
        if (instance == null)
        {
            instance = new OfferManager();
        }
    }

    /// <summary>
    /// Drops the singleton so the next Instance or Init builds a new one, re-reading config,
    /// restarting the popup counter and reloading purchase counts from PlayerPrefs.
    /// </summary>
    public static void ClearInstance()
    {
        instance = null;
    }

    /// <summary>
    /// Finalizer that detaches the purchase handler from the static store event.
    /// </summary>
    ~OfferManager()
    {
        PanelMenuStore.OnStoreItemPurchaseSuccessEvent -= OnStoreItemPurchaseSuccess;
    }

    #endregion

    #region OfferCheck

    /// <summary>
    /// Clock used for every trigger time, end time, hour window and epoch window in this class.
    /// </summary>
    public static long TimeInSeconds
    {
        get { return BriviTecMultiplayer.Instance.TimeInSeconds; }
    }

    public static DateTime DateTimeNow
    {
        get { return BriviTecMultiplayer.Instance.CurrentDateTime; }
    }

    /// <summary>
    /// Current time moved six hours earlier; daily-offer days compare on this shifted date, so the
    /// daily day changes when DateTimeNow reaches 06:00, not at midnight.
    /// </summary>
    public static DateTime ShiftedTime
    {
        get
        {
            float shiftTimeBy = -6f;
            return DateTimeNow.AddHours(shiftTimeBy);
        }
    }

    /// <summary>
    /// Shows an offer for a placement. Returns true only when an offer was found, its store items
    /// resolved and the popup cap allowed it. STORE placements never pop up here, because
    /// GetIngameOffer always returns null for them. The title is passed straight to the store
    /// events.
    /// </summary>
    public bool AttemptOffer(eIngameOfferPlacement placement, IngameOfferCondition placementCondition = null, string title = "")
    {
        if (!isIngameOfferEnable)
        {
            return false;
        }

        ActiveIngameOfferItem offer = GetIngameOffer(placement, placementCondition);

        if (offer != null && placement != eIngameOfferPlacement.STORE)
        {
            // Besides resolving the items, GetStoreDataItem rewrites timer, end time and payload
            // fields on the offer's own store items.
            List<StoreDataItem> lstStoreDataItem = GetStoreDataItem(offer, GameManager.Instance.MyStoreDataManager.m_ItemCollection);

            // The popup cap is consulted only after items resolve, so failed lookups do not use up
            // the session allowance.
            if (lstStoreDataItem != null && CanShowOfferPopup())
            {
                // One item opens the single-offer info popup; two items open a bundle choice
                // between them.
                if (lstStoreDataItem.Count == 1)
                {
                    PanelMenuStore.OnStoreAttemptInfoEvent(lstStoreDataItem[0], true, title);
                }
                else if (lstStoreDataItem.Count == 2)
                {
                    PanelMenuStore.OnStoreBundleChoiceEvent(lstStoreDataItem[0], lstStoreDataItem[1], title);
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Requires the UPGRADE_1 tutorial, expires old offers, then runs three passes over the
    /// catalogue entries for the placement. For non-STORE placements each pass returns its first
    /// match. For STORE every entry is visited, so all matching offers are activated or counted and
    /// the result is null.
    /// </summary>
    public ActiveIngameOfferItem GetIngameOffer(eIngameOfferPlacement placement, IngameOfferCondition placementCondition)
    {
        if (GameManager.Instance == null || (GameManager.Instance != null && !GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1)))
        {
            return null;
        }

        // Expiry runs first so offers whose duration has passed are not treated as active below.
        GameManager.Instance.ProgressionData.OfferData.CheckForExpieredOffers(TimeInSeconds);

        //fetch all offers based on placement
        List<IngameOfferItem> lstIngameOfferItem = GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList.FindAll(obj => obj.m_OfferPlacement == (int)placement);

        if (lstIngameOfferItem != null && lstIngameOfferItem.Count > 0)
        {
            //look for active offers in the placement call
            foreach (IngameOfferItem newOfferItem in lstIngameOfferItem)
            {
                // First pass: an active offer is reused only if its placement still matches and
                // every rule in CanShowAciveOffer passes; each reuse adds one to triggerCount,
                // which IsValidTriggerCount caps, and this pass does not call SaveOfferData.
                ActiveIngameOfferItem triggeredOffer = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOffer((eIngameOfferId)newOfferItem.m_OfferId);

                if (triggeredOffer != null && triggeredOffer.isOfferActive && CheckPlacementCondition(triggeredOffer.offeritem, placement, placementCondition) && CanShowAciveOffer(triggeredOffer, placement, placementCondition))
                {
                    IncreaseTriggerCount(triggeredOffer);
                    if (placement != eIngameOfferPlacement.STORE)
                        return triggeredOffer;
                }
            }

            //if no running offers are available, look for new offers based on trigger criteria
            foreach (IngameOfferItem newOfferItem in lstIngameOfferItem)
            {
                // Second pass: stored inactive offers are reactivated when trigger conditions pass
                // and lifeTimeCounter is under m_maxLifeTimeCount, where 0 or less means no cap.
                ActiveIngameOfferItem triggeredOffer = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOffer((eIngameOfferId)newOfferItem.m_OfferId);

                if (triggeredOffer != null && !triggeredOffer.isOfferActive)
                {
                    if (CheckOfferTriggerCondition(newOfferItem, placement, placementCondition) && !triggeredOffer.isOfferActive)
                    {
                        if (newOfferItem.m_maxLifeTimeCount <= 0 || (triggeredOffer.lifeTimeCounter < newOfferItem.m_maxLifeTimeCount))
                        {
                            // With m_lifeTimeFrequency N above 1, only attempts where the counter
                            // is a multiple of N activate. With N = 3 and counter 1: the first
                            // attempt sees 1 and skips, the next sees 2 and skips, the third sees
                            // 3 and activates, leaving 4.
                            if (newOfferItem.m_lifeTimeFrequency <= 1 || (triggeredOffer.lifeTimeFrequecyCount % newOfferItem.m_lifeTimeFrequency == 0))
                            {
                                // Starts a new activation cycle: trigger time and session restart
                                // the hour and session windows, triggerCount restarts at zero
                                // before the increment below, and offeritem is refreshed to the
                                // current catalogue entry.
                                triggeredOffer.isOfferActive = true;
                                triggeredOffer.lifeTimeCounter++;
                                triggeredOffer.lifeTimeFrequecyCount++;
                                triggeredOffer.offeritem = newOfferItem;
                                triggeredOffer.triggeredTimeInSecs = TimeInSeconds;
                                triggeredOffer.triggerCount = 0;
                                triggeredOffer.treggeredSessionNo = (int)GameManager.Instance.MyPlayerData.m_sessionCount;

                                IncreaseTriggerCount(triggeredOffer);

                                SaveOfferData();

                                if (placement != eIngameOfferPlacement.STORE)
                                    return triggeredOffer;
                            }
                            else
                            {
                                // A skipped attempt still advances the frequency counter and is
                                // saved, so the skip cycle carries across calls and sessions.
                                triggeredOffer.lifeTimeFrequecyCount++;
                                SaveOfferData();
                                continue;
                            }
                        }
                    }
                }
            }

            //if no running offers and new offers are available, add valid items to running offer and show them
            foreach (IngameOfferItem newOfferItem in lstIngameOfferItem)
            {

                // Third pass: catalogue offers with no stored record are created through
                // AddActiveIngameOffers when trigger conditions pass; lifetime limits are not
                // checked here.
                ActiveIngameOfferItem triggeredOffer = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOffer((eIngameOfferId)newOfferItem.m_OfferId);
                if (triggeredOffer == null)
                {
                    if (CheckOfferTriggerCondition(newOfferItem, placement, placementCondition))
                    {
                        triggeredOffer = GameManager.Instance.ProgressionData.OfferData.AddActiveIngameOffers(newOfferItem, TimeInSeconds, (int)GameManager.Instance.MyPlayerData.m_sessionCount);

                        triggeredOffer.isOfferActive = true;
                        triggeredOffer.lifeTimeCounter++;
                        triggeredOffer.lifeTimeFrequecyCount++;

                        IncreaseTriggerCount(triggeredOffer);

                        SaveOfferData();
                        // For FTUE_END the offer image is prefetched when its URL is marked as
                        // uploaded; the download callback does nothing.
                        if ((placement == eIngameOfferPlacement.FTUE_END) && triggeredOffer.offeritem.m_ImageUrl.isImageUploadedOnServer())
                        {
                            RGImageUtil.DownloadImagesFromUrl(triggeredOffer.offeritem.m_ImageUrl, delegate (int callBack)
                            {
                            });
                        }
                        if (placement != eIngameOfferPlacement.STORE)
                            return triggeredOffer;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Prepares an offer's store items for display and returns the offer's own list object, so
    /// every field set here stays on the catalogue entry. A null entry, an item missing from the
    /// collection or not on sale, or an already purchased offer makes the whole result null, and
    /// entries before the failing one keep their updated fields.
    /// </summary>
    public List<StoreDataItem> GetStoreDataItem(ActiveIngameOfferItem activeOffer, ZalreLia.PricingTool.ItemCollection a_ItemCollection)
    {
        if (GameManager.Instance == null || (GameManager.Instance != null && !GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1)))
        {
            return null;
        }

        if (activeOffer != null && activeOffer.offeritem.m_lstStoreDataItem != null && activeOffer.offeritem.m_lstStoreDataItem.Count > 0)
        {
            for (int i = 0; i < activeOffer.offeritem.m_lstStoreDataItem.Count; i++)
            {
                if (activeOffer.offeritem.m_lstStoreDataItem[i] == null)
                {
                    return null;
                }

                // Links the entry to its pricing item, looked up by id in the given collection.
                activeOffer.offeritem.m_lstStoreDataItem[i].m_StoreItemRef = a_ItemCollection.GetItem(activeOffer.offeritem.m_lstStoreDataItem[i].m_ItemID);

                if (activeOffer.offeritem.m_lstStoreDataItem[i].m_StoreItemRef == null || !activeOffer.offeritem.m_lstStoreDataItem[i].m_StoreItemRef.IsOnSale)
                {
                    return null;
                }

                if (activeOffer.isPuchased)
                {
                    return null;
                }

                // The seventh semicolon-separated field of Extra_1 becomes the custom tag; with
                // fewer fields the previous tag stays.
                string[] extraData1 = activeOffer.offeritem.m_lstStoreDataItem[i].m_StoreItemRef.Extra_1.Split(';');
                if (extraData1 != null && extraData1.Length > 6)
                {
                    activeOffer.offeritem.m_lstStoreDataItem[i].m_CustomTag = extraData1[6];
                }

                GameManager.Instance.MyStoreDataManager.SetParam1Parameters(activeOffer.offeritem.m_lstStoreDataItem[i]);

                // A positive duration gives the item a visibility timer; zero or less shows it
                // with no timer.
                if (activeOffer.offeritem.m_DurationHrs > 0)
                {
                    activeOffer.offeritem.m_lstStoreDataItem[i].m_eItemTimerType = eItemTimerType.VISIBILITY;
                }
                else
                {
                    activeOffer.offeritem.m_lstStoreDataItem[i].m_eItemTimerType = eItemTimerType.NONE;
                }

                activeOffer.offeritem.m_lstStoreDataItem[i].m_StartTime = 0;
                // End time is trigger time plus the duration. Triggered at 1000 s with 2 hours, it
                // is 1000 + 7200 = 8200 s; with no duration it equals the trigger time.
                activeOffer.offeritem.m_lstStoreDataItem[i].m_EndTime = activeOffer.triggeredTimeInSecs + (long)TimeSpan.FromHours(activeOffer.offeritem.m_DurationHrs).TotalSeconds;
                activeOffer.offeritem.m_lstStoreDataItem[i].m_bIsPurschaseEnabled = true;
                // OnStoreItemPurchaseSuccess reads this payload back with Enum.Parse when it
                // contains INGAME_OFFER_.
                activeOffer.offeritem.m_lstStoreDataItem[i].m_devPayload = ((eIngameOfferId)activeOffer.offeritem.m_OfferId).ToString();
            }

            return activeOffer.offeritem.m_lstStoreDataItem;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Rules an already active offer must pass to show again, evaluated left to right and stopping
    /// at the first failure. Compared with CheckOfferTriggerCondition, it adds the purchased flag,
    /// session frequency, the active and cool-down hour cycle and the trigger-count cap, and leaves
    /// the placement match to the caller.
    /// </summary>
    private bool CanShowAciveOffer(ActiveIngameOfferItem activeOffer, eIngameOfferPlacement placement, IngameOfferCondition placementCondition)
    {
        if (!activeOffer.isPuchased
            && IsOnSale(activeOffer.offeritem)
            && CheckPurcahseLimit(activeOffer.offeritem)
            && IsValidSession(activeOffer)
            && IsValidHours(activeOffer)
            && IsValidInstallDays(activeOffer.offeritem)
            && IsValidInactiveDays(activeOffer.offeritem)
            && IsValidPlayerType(activeOffer.offeritem)
            && CheckPlayerLevel(activeOffer.offeritem)
            && CheckEpochTime(activeOffer.offeritem)
            && CheckCountryTier(activeOffer.offeritem)
            && IsValidTriggerCount(activeOffer)
            )
        {
            return true;
        }
        return false;

    }


    /// <summary>
    /// Rules for activating an offer: sale and purchase-limit state, placement match, install and
    /// inactivity days, spend type, level range, epoch window and country tier.
    /// </summary>
    private bool CheckOfferTriggerCondition(IngameOfferItem offer, eIngameOfferPlacement placement, IngameOfferCondition placementCondition)
    {
        if (IsOnSale(offer)
            && CheckPurcahseLimit(offer)
            && CheckPlacementCondition(offer, placement, placementCondition)
            && IsValidInstallDays(offer)
            && IsValidInactiveDays(offer)
            && IsValidPlayerType(offer)
            && CheckPlayerLevel(offer)
            && CheckEpochTime(offer)
            && CheckCountryTier(offer)
        )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// With m_SessionFreq N above 1, the offer shows only in sessions a multiple of N after the
    /// trigger session. Triggered in session 5 with N = 3, it shows in sessions 5, 8 and 11.
    /// </summary>
    bool IsValidSession(ActiveIngameOfferItem activeOffer)
    {
        if (activeOffer.offeritem.m_SessionFreq <= 1)
        {
            return true;
        }
        else
        {
            return ((long)GameManager.Instance.MyPlayerData.m_sessionCount - activeOffer.treggeredSessionNo) % activeOffer.offeritem.m_SessionFreq == 0;
        }
    }

    /// <summary>
    /// Repeats a cycle of m_ActiveHrs shown followed by m_CoolDownHrs hidden, counted from the
    /// trigger time. With 2 active and 4 cool-down hours the cycle is 21600 s. At 3 hours, 10800 %
    /// 21600 = 10800, above 7200, so the offer is hidden; at 7 hours, 25200 % 21600 = 3600, so it
    /// is shown.
    /// </summary>
    bool IsValidHours(ActiveIngameOfferItem activeOffer)
    {
        if (activeOffer.offeritem.m_ActiveHrs <= 0)
        {
            return true;
        }
        else
        {
            long diffSec = TimeInSeconds - activeOffer.triggeredTimeInSecs;

            double repeatInterval = TimeSpan.FromHours(activeOffer.offeritem.m_ActiveHrs + activeOffer.offeritem.m_CoolDownHrs).TotalSeconds;

            double relativeTime = diffSec % repeatInterval;

            if (relativeTime <= TimeSpan.FromHours(activeOffer.offeritem.m_ActiveHrs).TotalSeconds)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares whole days since install with the range. Type 0 needs at least Range1, type 1 at
    /// most Range1, type 2 exactly Range1, and type 3 Range1 to Range2 inclusive; any other type
    /// fails. Both dates are day-truncated, so the exact equality in type 2 compares whole numbers.
    /// </summary>
    bool IsValidInstallDays(IngameOfferItem offer)
    {
        if (offer.m_InstalledDays_Type == 0)
        {
            return (DateTimeNow.Date - installDate).TotalDays >= offer.m_InstalledDays_Range1;
        }
        else if (offer.m_InstalledDays_Type == 1)
        {
            return (DateTimeNow.Date - installDate).TotalDays <= offer.m_InstalledDays_Range1;
        }
        else if (offer.m_InstalledDays_Type == 2)
        {
            return (DateTimeNow.Date - installDate).TotalDays == offer.m_InstalledDays_Range1;
        }
        else if (offer.m_InstalledDays_Type == 3)
        {
            return ((DateTimeNow.Date - installDate).TotalDays >= offer.m_InstalledDays_Range1 && (DateTimeNow.Date - installDate).TotalDays <= offer.m_InstalledDays_Range2);
        }

        return false;
    }
    /// <summary>
    /// Passes when no inactivity is required; otherwise at least m_InactiveDays calendar days must
    /// lie between the previous launch day and today. TimeInSeconds is the parse fallback, which
    /// gives zero days when used.
    /// </summary>
    bool IsValidInactiveDays(IngameOfferItem offer)
    {
        if (offer.m_InactiveDays <= 0)
        {
            return true;
        }
        long lastLaunchTime = GameManager.Instance.m_prevLaunchDate.ParseStrToInt64(TimeInSeconds);

        return (DateTimeNow.Date - GameManager.ConvertFromUnixTimestamp(lastLaunchTime).Date).TotalDays >= offer.m_InactiveDays;
    }

    /// <summary>
    /// Caps how often an active offer is counted within one activation; m_Count 0 or less means no
    /// cap.
    /// </summary>
    bool IsValidTriggerCount(ActiveIngameOfferItem activeOffer)
    {
        if (activeOffer.offeritem.m_Count <= 0)
        {
            return true;
        }

        return activeOffer.triggerCount < activeOffer.offeritem.m_Count;
    }

    /// <summary>
    /// Type 1 accepts only players with no spend; type 2 accepts total spend from fromAmt to toAmt
    /// inclusive; any other type accepts everyone.
    /// </summary>
    bool IsValidPlayerType(IngameOfferItem offer)
    {
        if (offer.m_playerType == 1)
        {
            return GameManager.Instance.MyPlayerData.m_totalAmountSpent <= 0;
        }
        else if (offer.m_playerType == 2)
        {
            return (GameManager.Instance.MyPlayerData.m_totalAmountSpent >= offer.fromAmt) && (GameManager.Instance.MyPlayerData.m_totalAmountSpent <= offer.toAmt);
        }

        return true;
    }
    /// <summary>
    /// True only when each item of a one- or two-item offer exists in the pricing collection and is
    /// on sale; other item counts, a missing store manager or a missing item give false. The first
    /// item is indexed before the count check, so the list must not be empty.
    /// </summary>
    bool IsOnSale(IngameOfferItem offer)
    {
        if (GameManager.Instance.MyStoreDataManager != null && GameManager.Instance.MyStoreDataManager.m_ItemCollection != null)
        {
            ZalreLia.PricingTool.Item iitem1 = GameManager.Instance.MyStoreDataManager.m_ItemCollection.GetItem(offer.m_lstStoreDataItem[0].m_ItemID);
            if (offer.m_lstStoreDataItem.Count == 1)
            {
                if (iitem1 != null)
                {
                    return iitem1.IsOnSale;
                }
            }
            else if (offer.m_lstStoreDataItem.Count == 2)
            {
                ZalreLia.PricingTool.Item iitem2 = GameManager.Instance.MyStoreDataManager.m_ItemCollection.GetItem(offer.m_lstStoreDataItem[1].m_ItemID);
                if (iitem1 != null && iitem2 != null)
                {
                    return (iitem1.IsOnSale && iitem2.IsOnSale);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Each item's purchase limit comes from the eighth semicolon field of Extra_1, and a missing
    /// or empty field leaves -1, meaning unlimited. Otherwise the recorded purchase count must be
    /// below the limit: with limit 3, two purchases pass and three fail. Both items of a bundle
    /// must pass.
    /// </summary>
    bool CheckPurcahseLimit(IngameOfferItem offer)
    {
        if (GameManager.Instance.MyStoreDataManager != null && GameManager.Instance.MyStoreDataManager.m_ItemCollection != null)
        {
            ZalreLia.PricingTool.Item iitem1 = GameManager.Instance.MyStoreDataManager.m_ItemCollection.GetItem(offer.m_lstStoreDataItem[0].m_ItemID);
            if (offer.m_lstStoreDataItem.Count == 1)
            {
                if (iitem1 != null)
                {
                    int purchaseLimitItem1 = -1;
                    string[] extraData1 = iitem1.Extra_1.Split(';');
                    if (extraData1 != null && extraData1.Length > 7 && !string.IsNullOrEmpty(extraData1[7]))
                    {
                        purchaseLimitItem1 = extraData1[7].ParseStrToInt(0);
                    }
                    return ((purchaseLimitItem1 < 0) || (GameManager.Instance.ProgressionData.StoreData.GetPurchaseCount(offer.m_lstStoreDataItem[0].m_ItemID) < purchaseLimitItem1));
                }
            }
            else if (offer.m_lstStoreDataItem.Count == 2)
            {
                ZalreLia.PricingTool.Item iitem2 = GameManager.Instance.MyStoreDataManager.m_ItemCollection.GetItem(offer.m_lstStoreDataItem[1].m_ItemID);

                if (iitem1 != null && iitem2 != null)
                {
                    int purchaseLimitItem1 = -1;
                    string[] extraData1 = iitem1.Extra_1.Split(';');
                    if (extraData1 != null && extraData1.Length > 7 && !string.IsNullOrEmpty(extraData1[7]))
                    {
                        purchaseLimitItem1 = extraData1[7].ParseStrToInt(0);
                    }
                    int purchaseLimitItem2 = -1;
                    string[] extraData2 = iitem2.Extra_1.Split(';');
                    if (extraData2 != null && extraData2.Length > 7 && !string.IsNullOrEmpty(extraData2[7]))
                    {
                        purchaseLimitItem2 = extraData2[7].ParseStrToInt(0);
                    }
                    return ((purchaseLimitItem1 < 0 || (GameManager.Instance.ProgressionData.StoreData.GetPurchaseCount(offer.m_lstStoreDataItem[0].m_ItemID) < purchaseLimitItem1)) && (purchaseLimitItem2 < 0 || (GameManager.Instance.ProgressionData.StoreData.GetPurchaseCount(offer.m_lstStoreDataItem[1].m_ItemID) < purchaseLimitItem2)));
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Level must be at least m_minLevel and at most m_maxLevel; m_maxLevel 0 or less removes the
    /// upper bound.
    /// </summary>
    bool CheckPlayerLevel(IngameOfferItem offer)
    {
        if (GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= offer.m_minLevel && (GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel <= offer.m_maxLevel || offer.m_maxLevel <= 0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both bounds 0 or less means no window. Otherwise the time must be at or after m_fromEpoch
    /// and, when m_toEpoch is positive, at or before it; a start of 0 with a positive end acts as
    /// an end bound only.
    /// </summary>
    bool CheckEpochTime(IngameOfferItem offer)
    {
        if (offer.m_fromEpoch <= 0 && offer.m_toEpoch <= 0)
        {
            return true;
        }

        if ((TimeInSeconds >= offer.m_fromEpoch) && ((TimeInSeconds <= offer.m_toEpoch) || offer.m_toEpoch <= 0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An empty tier list allows every country; otherwise the player's tier must equal one of the
    /// listed values.
    /// </summary>
    bool CheckCountryTier(IngameOfferItem offer)
    {
        if (offer.m_TierList.Count == 0)
        {
            return true;
        }
        else
        {
            for (int i = 0; i < offer.m_TierList.Count; i++)
            {
                if (GameManager.Instance.m_countryTier == (eCountryTier)offer.m_TierList[i])
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Counts one show or activation toward the IsValidTriggerCount cap.
    /// </summary>
    void IncreaseTriggerCount(ActiveIngameOfferItem activeOffer)
    {
        activeOffer.triggerCount += 1;
    }

    /// <summary>
    /// Matches the offer against the caller's condition for the placement. The condition is cast to
    /// the subclass for that placement, so a condition of another type throws at the cast.
    /// HOME_SCREEN, FTUE_END and STORE always match; placements without a case return false.
    /// </summary>
    bool CheckPlacementCondition(IngameOfferItem offer, eIngameOfferPlacement placement, IngameOfferCondition placementCondition)
    {
        switch (placement)
        {
            case eIngameOfferPlacement.HOME_SCREEN:
            {
                return true;
            }
            case eIngameOfferPlacement.STORY_END:
            {
                // Evaluated only when StoryIndex is -1. An m_UnlockedEpisode of -1 means the last
                // episode of the condition's season, taken from that season's episode count. The
                // offer matches when season and episode both equal the condition's; otherwise the
                // case breaks to the final false.
                StoryOfferCondition conditionData = (StoryOfferCondition)placementCondition;
                bool IsMatchingSeasonEpisode = false;
                int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;

                if (storyIndex == -1)
                {
                    int episode = offer.m_UnlockedEpisode == -1 ? GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).SeasonData[conditionData.m_UnlockedSeason].Episodes.Count - 1 : offer.m_UnlockedEpisode;
                    if (offer.m_SeasonNo == conditionData.m_UnlockedSeason && episode == conditionData.m_UnlockedEpisode)
                    {
                        IsMatchingSeasonEpisode = true;
                    }
                }

                if (IsMatchingSeasonEpisode)
                {
                    return true;
                }
            }
            break;
            case eIngameOfferPlacement.VAULT:
            {
                // Rarity must match; class must also match only when the offer is class-specific.
                VaultOfferCondition condition = (VaultOfferCondition)placementCondition;
                if (offer.m_Rarity == condition.m_StarSuperstarRarity)
                {
                    if (!offer.m_isClassSpecific || offer.m_StarSuperstarClass == condition.m_StarSuperstarClass)
                    {
                        return true;
                    }
                }
                return false;
            }
            case eIngameOfferPlacement.FTUE_END:
            {
                return true;
            }
            case eIngameOfferPlacement.STORY_START:
            {
                // Matches when the offer's story-start season and episode equal the condition's.
                StoryStartOfferCondition conditionData = (StoryStartOfferCondition)placementCondition;

                int episode = offer.m_StoryStartEpisode;
                int season = offer.m_StoryStartSeasonNo;

                return (season == conditionData.m_Season && episode == conditionData.m_Episode);
            }
            case eIngameOfferPlacement.EVENT_START:
            {
                // The offer's event id is compared with the condition's league id, together with
                // difficulty.
                EventStartOfferCondition conditionData = (EventStartOfferCondition)placementCondition;
                return (offer.m_EventId == conditionData.m_leagueId && offer.m_EventDifficulty == conditionData.m_Difficulty);
            }

            case eIngameOfferPlacement.PAID_USER_HOME_SCREEN:
            {
                PaidUserOfferCondition conditionData = (PaidUserOfferCondition)placementCondition;

                // With m_isOfferNotPurchased set, the offer targets players who have not bought
                // m_PurchasedProductId. It matches when that product has no positive recorded
                // count and the catalogue offer whose first store item is that product has a
                // stored, inactive record. Without the flag, it matches only after the product has
                // been bought at least once.
                if (offer.m_isOfferNotPurchased)
                {
                    var newOfferItem = System.Linq.Enumerable.FirstOrDefault(GameManager.Instance.MyWareHouse.MyIngameOfferCollection.m_IngameOfferItemList, obj => obj.m_lstStoreDataItem[0].m_ItemID == offer.m_PurchasedProductId);
                    if (newOfferItem != null)
                    {
                        if ((!m_DicProductPurchaseCount.ContainsKey(offer.m_PurchasedProductId)) || (m_DicProductPurchaseCount.ContainsKey(offer.m_PurchasedProductId) && m_DicProductPurchaseCount[offer.m_PurchasedProductId] < 1))
                        {
                            ActiveIngameOfferItem triggeredOffer = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOffer((eIngameOfferId)newOfferItem.m_OfferId);
                            if (triggeredOffer != null && !triggeredOffer.isOfferActive)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }

                return (m_DicProductPurchaseCount.ContainsKey(offer.m_PurchasedProductId) && m_DicProductPurchaseCount[offer.m_PurchasedProductId] > 0);
            }
            case eIngameOfferPlacement.EVENT_CHARACTER_UPSALE:
            case eIngameOfferPlacement.PVP_CHARACTER_UPSALE:
            {
                // Every eligibility type needs both lists to have the same length and every offer
                // value to appear in the condition's list. The same values in a different order
                // still match, while a condition list with one extra value does not. An
                // eligibility value outside these three matches anything.
                CharacterUpsaleCondition conditionData = (CharacterUpsaleCondition)placementCondition;
                switch ((eEligibilityType)offer.m_eligibility)
                {
                    case eEligibilityType.RARITY:
                    {
                        if (offer.m_RarityList.Count != conditionData.m_RarityList.Count)
                        {
                            return false;
                        }
                        for (int i = 0; i < offer.m_RarityList.Count; i++)
                        {
                            if (!conditionData.m_RarityList.Contains((eRarity)offer.m_RarityList[i]))
                            {
                                return false;
                            }
                        }
                    }
                    break;
                    case eEligibilityType.COLOR:
                    {
                        if (offer.m_ColorList.Count != conditionData.m_ColorList.Count)
                        {
                            return false;
                        }
                        for (int i = 0; i < offer.m_ColorList.Count; i++)
                        {
                            if (!conditionData.m_ColorList.Contains((eCharacterColors)offer.m_ColorList[i]))
                            {
                                return false;
                            }
                        }
                    }
                    break;
                    case eEligibilityType.SHOWTYPE:
                    {
                        if (offer.m_showTypeList.Count != conditionData.m_showTypeList.Count)
                        {
                            return false;
                        }
                        for (int i = 0; i < offer.m_showTypeList.Count; i++)
                        {
                            if (!conditionData.m_showTypeList.Contains((eShowType)offer.m_showTypeList[i]))
                            {
                                return false;
                            }
                        }
                    }
                    break;
                }
                return true;
            }
            case eIngameOfferPlacement.CHARACTER_RANKUP:
            {
                // Rarity, class and rank must all equal the condition's.
                CharacterRankUpCondition condition = (CharacterRankUpCondition)placementCondition;
                if (offer.m_Rarity == condition.m_StarSuperstarRarity && offer.m_StarSuperstarClass == condition.m_StarSuperstarClass && offer.m_StarSuperstarRank == condition.m_StarSuperstarRank)
                {
                    return true;
                }
                return false;
            }
            case eIngameOfferPlacement.STORE:
            {
                return true;
            }
            case eIngameOfferPlacement.CHARACTER_OVERDRIVE:
            case eIngameOfferPlacement.CHARACTER_SKILL:
            {
                // Shared by the overdrive and skill placements: rarity and class must equal the
                // condition's.
                CharacterOverdriveAndSkillCondition condition = (CharacterOverdriveAndSkillCondition)placementCondition;
                if (offer.m_Rarity == condition.m_StarSuperstarRarity && offer.m_StarSuperstarClass == condition.m_StarSuperstarClass)
                {
                    return true;
                }
                return false;
            }
            case eIngameOfferPlacement.SURPRISE_FIGHT:
            {
                // Character name and rarity must equal the condition's.
                SurpriseFightOfferCondition condition = (SurpriseFightOfferCondition)placementCondition;
                if (offer.eCharName == condition.m_eCharName && offer.m_Rarity == condition.m_Rarity)
                {
                    return true;
                }
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts every call, so with the default cap of 10 the tenth call still returns true and the
    /// eleventh returns false.
    /// </summary>
    public bool CanShowOfferPopup()
    {
        IngameOfferCount++;
        return IngameOfferCount <= MaxIngameOferCount;
    }
    /// <summary>
    /// Runs on every successful store purchase. A payload containing daily stores today's shifted
    /// date as the daily purchase day; a payload containing INGAME_OFFER_ marks the matching offer
    /// purchased and refreshes the store and any squad panel tied to its placement. Every non-null
    /// purchase then adds its quantity to the product purchase counts.
    /// </summary>
    private void OnStoreItemPurchaseSuccess(StoreDataItem purchasedItem, int qty)
    {
        if (purchasedItem == null)
            return;

        if (Utility.Contains(purchasedItem.m_devPayload, "daily"))
        {
            GameManager.Instance.ProgressionData.OfferData.m_dailyOfferPurchaseDate = GameManager.ConvertToUnixTimestamp(ShiftedTime.Date).ToString();
            PanelMenuStore.OnStoreRefreshEvent();

            SaveOfferData();
        }
        else if (Utility.Contains(purchasedItem.m_devPayload, "INGAME_OFFER_"))
        {
            // Enum.Parse throws unless the payload is exactly an offer id name, as written by
            // GetStoreDataItem.
            var offerId = (eIngameOfferId)System.Enum.Parse(typeof(eIngameOfferId), purchasedItem.m_devPayload);
            ActiveIngameOfferItem activeOffer = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOffer(offerId);
            if (activeOffer != null)
            {
                activeOffer.isPuchased = true;

                PanelMenuStore.OnStoreRefreshEvent();

                SaveOfferData();

                // Rank-up, overdrive and skill offers refresh the squad detail panel when a
                // listener is attached; other placements need only the store refresh.
                switch ((eIngameOfferPlacement)activeOffer.offeritem.m_OfferPlacement)
                {
                    case eIngameOfferPlacement.CHARACTER_RANKUP:
                    {
                        if (PanelMenuSquadInfoDetails.OnRankUpItemRefreshEvent != null)
                        {
                            PanelMenuSquadInfoDetails.OnRankUpItemRefreshEvent();
                        }
                        break;
                    }
                    case eIngameOfferPlacement.CHARACTER_OVERDRIVE:
                    case eIngameOfferPlacement.CHARACTER_SKILL:
                    {
                        if (PanelMenuSquadInfoDetails.OnItemsRefreshEvent != null)
                        {
                            PanelMenuSquadInfoDetails.OnItemsRefreshEvent();
                        }
                        break;
                    }
                }
            }
        }

        AddToProductPurchaseList(purchasedItem.m_ItemID, qty);
    }

    /// <summary>
    /// Delegates saving to OfferData.Pack; called after every activation, frequency skip and
    /// purchase change.
    /// </summary>
    private void SaveOfferData()
    {
        GameManager.Instance.ProgressionData.OfferData.Pack();
    }

    /// <summary>
    /// Parses id:count pairs joined by |, so a:2|b:1 gives two entries. Keys and counts are
    /// trimmed, and 0 is the count parse fallback. An entry without a colon, or a repeated id,
    /// makes the LINQ calls throw.
    /// </summary>
    private void LoadProductPurchaseList()
    {
        if (PlayerPrefs.HasKey("ProductPurchaseCount"))
        {
            string str = PlayerPrefs.GetString("ProductPurchaseCount");
            m_DicProductPurchaseCount = str.Split('|').Select(s => s.Split(':')).ToDictionary(a => a[0].Trim(), a => a[1].Trim().ParseStrToInt(0));
        }
    }
    /// <summary>
    /// Writes the dictionary in the format LoadProductPurchaseList reads; an empty dictionary
    /// leaves the stored value untouched.
    /// </summary>
    private void SaveProductPurchaseList()
    {
        if (m_DicProductPurchaseCount.Count > 0)
        {
            string data = string.Join("|", m_DicProductPurchaseCount.Select(x => x.Key + ":" + x.Value).ToArray());
            PlayerPrefs.SetString("ProductPurchaseCount", data);
        }
    }

    /// <summary>
    /// Reports whether an offer is available without showing one. When daily offers are enabled, a
    /// daily offer counts if it was not bought on the current shifted day and today's offer
    /// resolves. Otherwise it looks for an active in-game offer whose store items resolve to
    /// exactly one item; that GetStoreDataItem call also updates the items' display fields.
    /// </summary>
    public bool IsAnyOfferAvailable()
    {
        if (PluginsManager.GetVariableValue("ENABLE_DAILY_OFFERS") == "1")
        {
            long lastPurchaseDate = GameManager.Instance.ProgressionData.OfferData.m_dailyOfferPurchaseDate.ParseStrToInt64(0);

            // Compares date parts only, so a purchase earlier on the same shifted day hides the
            // daily offer; 0 is the parse fallback for the stored value.
            if (GameManager.ConvertFromUnixTimestamp(lastPurchaseDate).Date != ShiftedTime.Date)
            {
                DailyOfferItem offerItem = GameManager.Instance.MyWareHouse.MyDailyOfferCollection.GetTodaysOffer(GameManager.Instance.MyStoreDataManager.m_ItemCollection);
                if (offerItem != null && offerItem.m_StoreDataItem != null)
                {
                    return true;
                }
            }
        }

        if (Instance.isIngameOfferEnable)
        {
            List<ActiveIngameOfferItem> activeOffers = GameManager.Instance.ProgressionData.OfferData.GetAllActiveIngameOffer(TimeInSeconds);
            foreach (ActiveIngameOfferItem obj in activeOffers)
            {
                List<StoreDataItem> lstStoreDataItem = Instance.GetStoreDataItem(obj, GameManager.Instance.MyStoreDataManager.m_ItemCollection);
                if (lstStoreDataItem != null && lstStoreDataItem.Count == 1 && lstStoreDataItem[0] != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Existing ids add the quantity even when it is zero or negative; new ids are added only for a
    /// positive quantity. The whole dictionary is written to PlayerPrefs after each call.
    /// </summary>
    private void AddToProductPurchaseList(string productId, int count)
    {
        if (m_DicProductPurchaseCount.ContainsKey(productId))
        {
            m_DicProductPurchaseCount[productId] += count;
        }
        else
        {
            if (count > 0)
                m_DicProductPurchaseCount.Add(productId, count);
        }

        SaveProductPurchaseList();
    }

    #endregion
}

/// <summary>
/// Stored progress for one offer: its catalogue entry, activation time and session, counts within
/// this activation, lifetime activations, frequency counter, and purchased and active flags.
/// </summary>
public class ActiveIngameOfferItem
{
    public IngameOfferItem offeritem;
    /// <summary>
    /// Activation time on the TimeInSeconds scale; the base for the end time and the active and
    /// cool-down cycle.
    /// </summary>
    public long triggeredTimeInSecs;
    public int triggerCount;
    /// <summary>
    /// Session count at activation, used by IsValidSession.
    /// </summary>
    public int treggeredSessionNo;
    public bool isPuchased;
    public bool isOfferActive;

    /// <summary>
    /// Number of activations, compared against m_maxLifeTimeCount.
    /// </summary>
    public int lifeTimeCounter;
    /// <summary>
    /// Counts qualifying reactivation attempts, skipped ones included, for the m_lifeTimeFrequency
    /// check.
    /// </summary>
    public int lifeTimeFrequecyCount;    
}
