/*
 * Keeps one persistent in-app purchase handler that caches store product details, starts purchases
 * and turns their results into rewards, saves, analytics and popups. Awake registers
 * onInitialized, onPurchaseCompleted and onRestoreComplete with IAPController's events.
 * onInitialized fills m_IAPItemList, which the price getters and the subscription checks read.
 * PurchaseIAPItem stores the item in cachedIapItemPurchase and the tab in storeTabIDName before
 * asking IAPController to buy, and onPurchaseCompleted reads both back, so only one purchase
 * should be in flight at a time. CheckStoreSubscriptionPrducts is a coroutine that periodically
 * asks the store for subscription states and writes them into subscriptionStatusList.
 */
using UnityEngine;
using System.Collections;
using BriviTec;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using ZalreLia;
using ZalreLia.Billing;
using ZalreLia.Utilities;


public class IAPManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake or by the Instance getter. Any later instance destroys its own
	/// GameObject in Awake.
	/// </summary>
	public static IAPManager instance = null;
	/// <summary>
	/// Written only when a purchase fails, holding the product id, error message and error code as
	/// one text.
	/// </summary>
	private string purchasedProduct;
    /// <summary>
    /// Clip name that PlayIAPSound passes to AudioManager half a second after a successful
    /// purchase.
    /// </summary>
    private string IAPSuccessSound = "Purchased";

    private void Awake()
    {

        // These three IAPController events are the only way this class learns of store
        // initialization, purchase results and restores.
        IAPController.onInitializationFinish += onInitialized;
        IAPController.onPurchaseComplete += onPurchaseCompleted;
        IAPController.onRestoreComplete += onRestoreComplete;


        // The first instance becomes the singleton, and any other instance destroys its
        // GameObject.
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
        // Keeps the handler and its cached product list alive across scene loads.
        DontDestroyOnLoad(gameObject);
	}

	public static IAPManager Instance
	{
		get
		{
			// When no instance exists yet, any object named IAPManager is removed at once with
			// DestroyImmediate before a fresh one is built. This means the name lookup never
			// returns a leftover. AddComponent runs Awake, which also assigns instance.
			if (instance == null)
			{
				GameObject go = null;
				go = GameObject.Find ("IAPManager");
				if(go != null)
				{
					DestroyImmediate(go);
				}
				go = new GameObject ();
				go.name = "IAPManager";
				instance = go.AddComponent<IAPManager>();
			}
			return instance;
		}
	}

    private void Start()
    {
    }

    /// <summary>
    /// Reads SUBSCRIPTION_CHECK_DELAY from PluginsManager and passes the current checkFrequncy as
    /// the fallback, so a missing or non-numeric value keeps 300 seconds.
    /// </summary>
    public void Init()
    {
        checkFrequncy = Utility.ParseStrToInt(PluginsManager.GetVariableValue("SUBSCRIPTION_CHECK_DELAY"), checkFrequncy);
    }

    /// <summary>
    /// Cleared at the start of every purchase result and set to the product id only on success. It
    /// is the key used to update subscriptionStatusList.
    /// </summary>
    string m_BoughtProductID = string.Empty;

    /// <summary>
    /// Store product details keyed by productId and filled by onInitialized. Until then the price
    /// getters return an empty string or 0.
    /// </summary>
    public Dictionary<string, SKUDetails> m_IAPItemList = new Dictionary<string, SKUDetails>();

    /// <summary>
    /// Store tab of the current purchase, reported to reward processing and failure analytics.
    /// </summary>
    string storeTabIDName = string.Empty;

    public void PurchaseIAPItem(StoreDataItem storeItemPurchase, string tabIDName, string developerPayload = "")
    {
        storeTabIDName = tabIDName;
        // IOSNativeManager.CanMakePayment decides the path, and the same flag is later logged with
        // the checkout event.
        bool bCanPayment = IOSNativeManager.CanMakePayment();

        if (bCanPayment)
        {
            // Cached before the request because onPurchaseCompleted reads the item from here, not
            // from the callback. A second purchase started before the first result would overwrite
            // it.
            cachedIapItemPurchase = storeItemPurchase;
            // Shows a connecting panel that onPurchaseCompleted hides when the result arrives.
            PanelConnecting.OnDisplayConnectEvent(ScriptLocalization.Get("k_CONNECT_MISC"));
            IAPController.PurchaseItem(cachedIapItemPurchase.m_ItemID, IAPController.GetRGPurchaseType(cachedIapItemPurchase.m_ItemID),string.Empty);
        }
        else
        {
            // Payments are not allowed here, so a failure popup shows the k_IAP_BLOCK_SETTINGS
            // text and OnPopupButtonOK closes it.
            PanelPopupOk pop = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "purchase_fail", new PopupManager.PopupManagerButtonDelegate(OnPopupButtonOK));

            string message = string.Empty;
            message = "k_IAP_BLOCK_SETTINGS";

            pop.ShowPopup(ScriptLocalization.Get("k_PURCHASE_FAILURE_LABEL"), ScriptLocalization.Get(message), ScriptLocalization.Get("k_BUTTON_OK"), true);
        }
        // Logged on both paths. The price comes from GetIAPPriceInUSD, which is 0 if the product
        // is not in m_IAPItemList.
        FacebookController.Instance.LogInitiatedCheckoutEvent(storeItemPurchase.m_ItemID, storeItemPurchase.ItemCat.ToString(), 1, bCanPayment, "USD", GetIAPPriceInUSD(storeItemPurchase.m_ItemID));

    }

    /// <summary>
    /// Merges an initialization product list into m_IAPItemList. New ids are added and existing
    /// ones are replaced, so a repeated initialization refreshes prices without duplicate-key
    /// errors. A null list leaves the cache unchanged.
    /// </summary>
    void onInitialized(List<SKUDetails> itemsList, RGIAPErrorCodes errCode)
    {

        if (itemsList != null)
        {
            for (int i = 0; i < itemsList.Count; i++)
            {
                if (!m_IAPItemList.ContainsKey(itemsList[i].productId))
                {
                    m_IAPItemList.Add(itemsList[i].productId, itemsList[i]);
                }
                else
                {
                    m_IAPItemList[itemsList[i].productId] = itemsList[i];
                }

            }
        }
    }
    /// <summary>
    /// Handles every purchase result, treating cachedIapItemPurchase, set by PurchaseIAPItem, as
    /// the item bought. On success it records subscriptions, grants rewards, updates spending
    /// totals, saves and shows a reward popup. On failure it sends failure analytics with an offer
    /// category and shows a failure popup.
    /// </summary>
    void onPurchaseCompleted(PurchaseDetails purchaseDetails)
    {
        m_BoughtProductID = string.Empty;
        // The connecting panel is hidden for both outcomes. If no listener is attached, only an
        // error is logged.
        if (PanelConnecting.OnHideConnectEvent != null)
        {
            PanelConnecting.OnHideConnectEvent();
        }
        else
        {
            Debug.LogError("OnHideConnectEvent NUll");
        }

        ZalreLiaLogs.Log("############# IAPManager: " + purchaseDetails.isPurchased + " " + purchaseDetails.productId);

        if (purchaseDetails.isPurchased)
        {
            ZalreLiaLogs.Log("############# IAPManager: Success");
            PanelMenuPlayer.OnToggleTallyEvent(false);
            m_BoughtProductID = purchaseDetails.productId.ToString();

            // In-house subscriptions are stored with the last flag false and non-in-house ones
            // with true, both stamped with GameManager.TimeInSeconds. The store is then refreshed
            // so the item shows its new state.
            if (cachedIapItemPurchase.m_inhouseSubscription)
            {
                GameManager.Instance.ProgressionData.SubscriptionSaveData.AddSubscription(cachedIapItemPurchase, GameManager.TimeInSeconds, false);
                PanelMenuStore.OnStoreRefreshEvent();
            }
            else if (cachedIapItemPurchase.m_PurchaseType == (int)eIAPPurchaseType.NON_INHOUSE_SUBSCRIPTION)
            {
                GameManager.Instance.ProgressionData.SubscriptionSaveData.AddSubscription(cachedIapItemPurchase, GameManager.TimeInSeconds, true);
                // If the periodic check has not built subscriptionStatusList yet, it is created
                // here with every SUBSCRIPTION product in m_IAPItemList marked
                // INTIALIZATION_IN_PROGRESS. This is the same seeding that
                // CheckStoreSubscriptionPrducts does.
                if (subscriptionStatusList == null)
                {
                    subscriptionStatusList = new Dictionary<string, RGIAPErrorCodes>();
                    List<KeyValuePair<string, SKUDetails>> subscriptionList = Instance.m_IAPItemList.Where(kvp => IAPController.GetRGPurchaseType(kvp.Key) == RGPurchaseType.SUBSCRIPTION).ToList();
                    foreach (KeyValuePair<string, SKUDetails> kvp in subscriptionList)
                    {
                        subscriptionStatusList.Add(kvp.Key, RGIAPErrorCodes.INTIALIZATION_IN_PROGRESS);
                    }
                }
                // The bought product's entry is set to INTERNAL_VERIFICATION_FAILED. A later
                // CheckStoreSubscriptionPrducts run replaces it with whatever state the store
                // returns for that id.
                if (subscriptionStatusList.ContainsKey(m_BoughtProductID))
                {
                    subscriptionStatusList[m_BoughtProductID] = RGIAPErrorCodes.INTERNAL_VERIFICATION_FAILED;
                }
                PanelMenuStore.OnStoreRefreshEvent();
            }

            // Grants the item's contents with quantity 1, passing the tab and the store's
            // localized price string.
            RewardAnalyser.ProcessStoreItem(cachedIapItemPurchase, new ItemInfo(cachedIapItemPurchase, false), 1, storeTabIDName, purchaseDetails.skuDetails.priceWithLocalCurrencySymbol, true, cachedIapItemPurchase.m_ItemID);

            if (PanelMenuStore.OnStoreItemPurchaseSuccessEvent != null)
            {
                PanelMenuStore.OnStoreItemPurchaseSuccessEvent(cachedIapItemPurchase, 1);
            }

            // Spending uses GetIAPPriceInUSD. For example, a product whose converted price is 4.99
            // sets m_lastAmountSpent to 4.99 and raises a total of 10.00 to 14.99. A product
            // missing from m_IAPItemList adds 0.
            GameManager.Instance.MyPlayerData.m_lastSpentIAPDate = System.DateTime.Now.ToString();
            GameManager.Instance.MyPlayerData.m_lastAmountSpent = GetIAPPriceInUSD(purchaseDetails.productId);
            GameManager.Instance.MyPlayerData.m_totalAmountSpent += GetIAPPriceInUSD(purchaseDetails.productId);
            GameManager.Instance.MyPlayerData.m_lastIapItem = purchaseDetails.productId;

            // The new spending total is sent to the profile scores under the key x12.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("x12", GameManager.Instance.MyPlayerData.m_totalAmountSpent.ToString());
            BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, dict, null, null);

			// OnPopupButtonRewards runs when this reward popup is closed.
			PanelPopupItemReward popupReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", "purchase_success", new PopupManager.PopupManagerButtonDelegate(OnPopupButtonRewards));
			popupReward.ShowPopup (ScriptLocalization.Get("k_PURCHASE_SUCCESS_LABEL"), cachedIapItemPurchase, 1);
            // In-house subscriptions also show their collection duration, converted from hours to
            // seconds before formatting. For example, 24 hours becomes 86400 seconds.
            if (cachedIapItemPurchase.m_inhouseSubscription)
            {
                SavedSubscription sub = GameManager.Instance.ProgressionData.SubscriptionSaveData.GetSubscription(cachedIapItemPurchase.m_ItemID);
				if(sub!=null)
				{
                    popupReward.SetTimeInfo(BriviTecMultiplayer.FormattedTime((long)System.TimeSpan.FromHours(sub.collectionDuration).TotalSeconds));
                }
            }
            // An IAPForcedServerEnabled value of 1 saves with the second flag true. Any other
            // value saves with it false.
            if (GameManager.Instance.IAPForcedServerEnabled == 1)
                GameManager.Instance.MySaveData.Save(true, true);
            else
                GameManager.Instance.MySaveData.Save(true, false);
			
			// Invoke finds PlayIAPSound by name after 0.5 seconds, so renaming that method
			// silences the sound without a compile error.
			Invoke("PlayIAPSound",0.5f);
			
			// Updating mission progression after task completion.
			GameManager.Instance.UpdateProgression(eItemCategory.MAX, 0, 3f);

            // The transaction is recorded for analytics, and the purchase is then logged with the
            // last amount spent in USD.
            RGA.OnTransactionHistory(purchaseDetails);

            FacebookController.Instance.LogPurchase(1,cachedIapItemPurchase.ItemCat.ToString(), cachedIapItemPurchase.m_ItemID, "USD", GameManager.Instance.MyPlayerData.m_lastAmountSpent);
		}
		else
        {
            ZalreLiaLogs.Log("############# IAPManager: fail");

			// The offer category is chosen from the developer payload in a fixed order: daily,
			// then offer, then WR_LOOTCASE. A payload containing both daily and offer is therefore
			// reported as Daily_Offers.
			if(Utility.Contains(cachedIapItemPurchase.m_devPayload,"daily")||Utility.Contains(cachedIapItemPurchase.m_devPayload,"offer")||Utility.Contains(cachedIapItemPurchase.m_devPayload,"WR_LOOTCASE"))
			{
				string offerType = string.Empty;
				if(Utility.Contains(cachedIapItemPurchase.m_devPayload,"daily"))
				{
					offerType = "Daily_Offers";
				}
				else if(Utility.Contains(cachedIapItemPurchase.m_devPayload,"offer"))
				{
					offerType = "InGame_Offers";

					// Offer payloads are parsed as an eIngameOfferId. An active offer holding more
					// than one store item is reported as InGame_Offers_Dual.
					eIngameOfferId offerID = Utility.ParseEnum<eIngameOfferId>(eIngameOfferId.NONE,cachedIapItemPurchase.m_devPayload); 
					if(offerID!=eIngameOfferId.NONE)
					{
						ActiveIngameOfferItem item = GameManager.Instance.ProgressionData.OfferData.GetActiveIngameOffer(offerID); 
						if(item!=null&&item.offeritem!=null&&item.offeritem.m_lstStoreDataItem!=null&&item.offeritem.m_lstStoreDataItem.Count > 1)
						{
							offerType = "InGame_Offers_Dual";		
						}
					}
				}
				else if(Utility.Contains(cachedIapItemPurchase.m_devPayload,"WR_LOOTCASE"))
				{
					offerType = "Buy_Wrestler_Lootcase";
				}
				
				RGA.On_ItemPurchasedGameIAP_extra(cachedIapItemPurchase, string.Empty, purchaseDetails.productId.ToString(), "Unsuccessful_Receipt", offerType);
				
				RGA.On_ItemPurchasedFailed(string.Empty, purchaseDetails.productId.ToString(), "UnSuccessful", offerType, purchaseDetails.errorMsg, purchaseDetails.errCode.ToString(), cachedIapItemPurchase.m_devPayload);
			}
			else if(cachedIapItemPurchase.m_inhouseSubscription)
			{
                RGA.On_ItemPurchasedGameIAP_extra(cachedIapItemPurchase, string.Empty, purchaseDetails.productId.ToString(), "Unsuccessful_Receipt", "Subscription");

                RGA.On_ItemPurchasedFailed(string.Empty, purchaseDetails.productId.ToString(), "UnSuccessful", "Subscription", purchaseDetails.errorMsg, purchaseDetails.errCode.ToString(), cachedIapItemPurchase.m_inhouseSubscriptionDays.ToString());
            }
			else
			{
                RGA.On_ItemPurchasedGameIAP_extra(cachedIapItemPurchase, storeTabIDName, purchaseDetails.productId.ToString(), "Unsuccessful_Receipt", string.Empty);
				RGA.On_ItemPurchasedFailed(storeTabIDName, purchaseDetails.productId.ToString(), "UnSuccessful", string.Empty, purchaseDetails.errorMsg, purchaseDetails.errCode.ToString(), cachedIapItemPurchase.m_devPayload);
			}
            purchasedProduct = "Error in Purchase: ProductId: " + purchaseDetails.productId + ", Error Msg: " + purchaseDetails.errorMsg + ", Error Code: "+purchaseDetails.errCode;

			PanelPopupOk pop = PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk", "purchase_fail", new PopupManager.PopupManagerButtonDelegate(OnPopupButtonOK));

			string message = string.Empty;
			// PURCHASE_CANCELED shows the same k_IAP_BLOCK_SETTINGS text as a device that cannot
			// pay. Every other error code shows k_PURCHASE_FAILURE_DESC.
			if(purchaseDetails.errCode == RGIAPErrorCodes.PURCHASE_CANCELED)
			{
				message = "k_IAP_BLOCK_SETTINGS";
			}
			else
			{
				message = "k_PURCHASE_FAILURE_DESC";
			}

			pop.ShowPopup(ScriptLocalization.Get("k_PURCHASE_FAILURE_LABEL"), ScriptLocalization.Get(message), ScriptLocalization.Get("k_BUTTON_OK"), true);
		}

	}

   
  

    /// <summary>
    /// Set to true at the end of every CheckStoreSubscriptionPrducts run, whether or not a store
    /// query took place.
    /// </summary>
    public bool isDoneSuscriptionCheck = false;
    /// <summary>
    /// Maps a subscription product id to its latest RGIAPErrorCodes state. It stays null until it
    /// is built by the periodic check or by a non-in-house subscription purchase.
    /// </summary>
    public Dictionary<string, RGIAPErrorCodes> subscriptionStatusList;
    /// <summary>
    /// GameManager.TimeInSeconds of the last store query. Its starting value of 0 lets the first
    /// check run at once.
    /// </summary>
    public long subscriptionCheckTimeStamp = 0;
    /// <summary>
    /// Minimum number of seconds between store queries. Init can override it.
    /// </summary>
    int checkFrequncy = 300; //5 min
  

    /// <summary>
    /// Serialized so the pending purchase item appears in the Unity inspector.
    /// </summary>
    [SerializeField]
    StoreDataItem cachedIapItemPurchase = null;

    int m_bundleCharIndex;

    List<GachaItem> m_bundleCharList = new List<GachaItem>();

    /// <summary>
    /// Grants the recurring rewards of each saved subscription that is ready to collect and stamps
    /// its collection time, then removes expired subscriptions. Items from all collected
    /// subscriptions appear in one popup. The remaining time of the first collected subscription is
    /// shown only when it lies between 1 and 89999 seconds.
    /// </summary>
    public void CheckSubscriptionPrducts(List<SavedSubscription> savedSubscriptionList)
    {
        List<GachaItem> subscriptionGachaItems = new List<GachaItem>();
        List<long> remainingTime = new List<long>();
        foreach (SavedSubscription subscription in savedSubscriptionList)
        {
            StoreDataItem product = GameManager.Instance.MyStoreDataManager.SearchStoreDataItem(subscription.productId);
            // A subscription counts only when GetStatus returns COLLECT and its product is found.
            // The product's SubType1 selects the bundle pack whose items are granted.
            if (subscription != null && subscription.GetStatus(GameManager.TimeInSeconds) == eSubscriptionState.COLLECT && product != null)
            {
                List<GachaItem> list = GameManager.Instance.MyWareHouse.BundleCollection.GetBundlePack((eBundleCollectionType)product.SubType1).GetBundleItemList();
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Only items flagged isRecursive are granted on each collection.
                        if (list[i].isRecursive)
                        {
                            RewardAnalyser.ProcessItem(list[i], "REWARD_SUBSCRIPTION");
                            subscriptionGachaItems.Add(list[i]);

                            RGA.OnSubscriptionRewardCollected(list[i], subscription);
                        }
                    }
                    // Recording the collection time changes what GetStatus returns, and that new
                    // status decides the timer value stored below.
                    subscription.rewardCollectedTime = GameManager.TimeInSeconds;
                    eSubscriptionState state = subscription.GetStatus(GameManager.TimeInSeconds);
                    // UPDATE_TIMER stores the seconds until nextCollectionTime, so a
                    // nextCollectionTime 5000 seconds ahead stores 5000. Any other state stores
                    // 100000, which fails the under-90000 test below, so no timer is shown.
                    if (state == eSubscriptionState.UPDATE_TIMER)
                    {
                        remainingTime.Add(subscription.nextCollectionTime - GameManager.TimeInSeconds);
                    }
                    else if (state == eSubscriptionState.UPDATE_TIMER)
                    {
                        remainingTime.Add(0);
                    }
                    else
                    {
                        remainingTime.Add(100000);
                    }
                }
            }
        }
        // Expired entries are removed only after the loop has finished with the list, even when no
        // reward was granted.
        GameManager.Instance.ProgressionData.SubscriptionSaveData.RemoveExpieredSubscriptions(GameManager.TimeInSeconds);

        if (subscriptionGachaItems.Count > 0)
        {
            if (GameManager.Instance.IAPForcedServerEnabled == 1)
                GameManager.Instance.MySaveData.Save(true, true);
            else
                GameManager.Instance.MySaveData.Save(true, false);


            PanelPopupItemReward popupReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);
            popupReward.ShowPopup(ScriptLocalization.Get("k_SUBSCRIPTION_REWARD_POPUP_HEADER"), subscriptionGachaItems);

            // Only the first stored time is tested. The list cannot be empty here, because every
            // subscription that added items also added a time.
            if (remainingTime[0] > 0 && remainingTime[0] < 90000)
            {
                popupReward.SetTimeInfo(BriviTecMultiplayer.FormattedTime( remainingTime[0]));
            }
        }
    }


    /// <summary>
    /// A coroutine that queries the store at most once every checkFrequncy seconds for the state of
    /// each known subscription product, and waits for the answer before setting
    /// isDoneSuscriptionCheck. Calls made inside the interval skip the query but still set the
    /// flag.
    /// </summary>
    public IEnumerator CheckStoreSubscriptionPrducts()
    {
        List<GachaItem> subscriptionGachaItems = new List<GachaItem>();
        // For example, with the default of 300 and a last check at 1000, nothing is queried until
        // TimeInSeconds reaches 1300.
        if (Instance != null && Instance.m_IAPItemList != null && GameManager.TimeInSeconds >= (subscriptionCheckTimeStamp + checkFrequncy))
        {
            // The timestamp moves before the query is sent, so even a slow answer is followed by a
            // full interval before the next query.
            subscriptionCheckTimeStamp = GameManager.TimeInSeconds;

            // Seeded once with every SUBSCRIPTION product in m_IAPItemList, each marked
            // INTIALIZATION_IN_PROGRESS.
            if(subscriptionStatusList==null)
            {
                subscriptionStatusList = new Dictionary<string, RGIAPErrorCodes>();
                List<KeyValuePair<string, SKUDetails>> subscriptionList = Instance.m_IAPItemList.Where(kvp => IAPController.GetRGPurchaseType(kvp.Key) == RGPurchaseType.SUBSCRIPTION).ToList();
                foreach (KeyValuePair<string, SKUDetails> kvp in subscriptionList)
                {   
                        if (!subscriptionStatusList.ContainsKey(kvp.Key))
                        {
                            subscriptionStatusList.Add(kvp.Key, RGIAPErrorCodes.INTIALIZATION_IN_PROGRESS);
                        }                    
                }
            }
            // A snapshot is iterated because the callback below writes into
            // subscriptionStatusList.
            List<KeyValuePair<string, RGIAPErrorCodes>> subscriptionList2 = subscriptionStatusList.ToList();
             
            
            Dictionary<string, StoreDataItem> productList = new Dictionary<string, StoreDataItem>();
            bool waitingForCallback = false;
            foreach (KeyValuePair<string, RGIAPErrorCodes> kvp in subscriptionList2)
            {
                string productID = kvp.Key;
                // Only ids that also exist in the game's store data are sent to the store.
                StoreDataItem itemToCheck = GameManager.Instance.MyStoreDataManager.SearchStoreDataItem(productID);
                if (itemToCheck != null)
                {
                    productList.Add(productID, itemToCheck);
                }
            }
           
            if (productList.Count > 0)
            {
                // The flag is a captured local. The callback clears it while the loop below yields
                // one frame at a time. If the callback never fires, the coroutine never finishes
                // and isDoneSuscriptionCheck stays false.
                waitingForCallback = true;
                // The store answers each subscription's state.
                IAPController.CheckSubscriptions(new List<string>(productList.Keys), delegate (Dictionary<string, RGIAPErrorCodes> states)
                {
                    // Every returned state is written, including ids that were not already in the
                    // dictionary.
                    foreach (KeyValuePair<string, RGIAPErrorCodes> state in states) subscriptionStatusList[state.Key] = state.Value;
                    waitingForCallback = false;
                });
            }
            
            while (waitingForCallback)
                yield return 0;
            
        }

        if (subscriptionGachaItems.Count > 0)
        {
            if (GameManager.Instance.IAPForcedServerEnabled == 1)
                GameManager.Instance.MySaveData.Save(true, true);
            else
                GameManager.Instance.MySaveData.Save(true, false);

            PanelPopupItemReward popupReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);
            popupReward.ShowPopup(ScriptLocalization.Get("k_SUBSCRIPTION_REWARD_POPUP_HEADER"), subscriptionGachaItems);

            while (PopupManager.GetInstance.PopupActive)
                yield return 0;
        }
        isDoneSuscriptionCheck = true;
    }

	/// <summary>
	/// Invoked by name from onPurchaseCompleted, and plays only when an AudioManager exists.
	/// </summary>
	void PlayIAPSound ()
	{
		if(AudioManager.Instance != null)
			AudioManager.Instance.PlayAudio(eAudioSource.UI, IAPSuccessSound, false);
	}
	
	void onRestoreComplete(bool result)
	{

	}

	void OnDestory()
	{
		instance = null;
    }

    /// <summary>
    /// This getter and the two after it return one cached store field for a product id. They return
    /// an empty string when the id is not in m_IAPItemList, for example before initialization.
    /// </summary>
    public string GetIAPPrice(string id)
    {
        string price = string.Empty;
        if (m_IAPItemList != null && m_IAPItemList.ContainsKey(id))
        {
            return m_IAPItemList[id].price;
        }
        return price;

    }
    public string GetIAPPriceWithLocalCurrency(string id)
    {
        string price = string.Empty;
        if (m_IAPItemList != null && m_IAPItemList.ContainsKey(id))
        {
            return m_IAPItemList[id].priceWithLocalCurrencySymbol;
        }
        return price;
    }

    public string GetIAPCurrency(string id)
    {
        string priceCode = string.Empty;
        if (m_IAPItemList != null && m_IAPItemList.ContainsKey(id))
        {
            return m_IAPItemList[id].priceCurrencyCode;
        }
        return priceCode;
    }
    /// <summary>
    /// Parses the store price as a double, falling back to 0, and converts it from the product's
    /// currency code with RGCurrencyUtil. An unknown id returns 0.
    /// </summary>
    public double GetIAPPriceInUSD(string id)
    {
        double priceUSD = 0;
        if(m_IAPItemList!=null && m_IAPItemList.ContainsKey(id))
        {
            priceUSD = RGCurrencyUtil.GetPriceInUSD(Utility.ParseStrToDouble(m_IAPItemList[id].price, 0d),m_IAPItemList[id].priceCurrencyCode);
        }
        return priceUSD;
    }

	/// <summary>
	/// Closing a reward popup calls DisplayOverdriveRewards and passes this same handler, so
	/// closing any popup it opens triggers the same check again.
	/// </summary>
	void OnPopupButtonRewards(string tag, PopupButtonClick button, object typeobj)
	{
		if(button == PopupButtonClick.CloseButtonClick)
		{
			RewardAnalyser.DisplayOverdriveRewards(new PopupManager.PopupManagerButtonDelegate(OnPopupButtonRewards));
		}
	}
	/// <summary>
	/// typeobj must be a PopUpBase, otherwise the cast throws before the popup can close.
	/// </summary>
	private void OnPopupButtonOK(string tag, PopupButtonClick button, object typeobj)
	{
		PopUpBase popUp = (PopUpBase)typeobj;
		popUp.ClosePopup(true);
	}

}
