/*
 * Sends inventory credit, debit and item-data requests to BriviTecMultiplayer and relays each
 * result to AsyncMessageManager.OnAsyncUserInventory, tagged with an InventoryAPI code and a
 * success flag. The constructor subscribes the private handlers to BriviTecMultiplayer's static
 * events. Success handlers pass the returned inventory and item along, and failure handlers pass
 * nulls. OnUserInventoryUpdated does the most work. It applies the inventory to GameManager and
 * marks UI initialization complete. On the first such callback it also runs session-start work:
 * promotion and date bookkeeping, score and display-name sync, a one-time currency baseline and
 * analytics snapshots.
 */
using BriviTec;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class AsyncUserInventory : IAsyncListener
{
    private AsyncUserInventoryGoingToUpdateItem currentUpdatingItem = null;

	/// <summary>
	/// Tells AsyncMessageManager which operation a result belongs to. Codes 1 to 3 describe
	/// whole-inventory results and 4 to 6 single-item results; None is not passed anywhere in this
	/// class.
	/// </summary>
	public enum InventoryAPI
    {
        None = 0,
        GlobalInventoryFetched = 1,
        UserInventoryFetched = 2,
        UserInventoryUpdated = 3,

        UserItemCredited = 4,
        UserItemDebited = 5,
        UserItemDataUpdated = 6

    }

    /// <summary>
    /// Has the same four-argument shape that every handler here passes to
    /// AsyncMessageManager.OnAsyncUserInventory; on failure both the inventory and the item arrive
    /// as null.
    /// </summary>
    public delegate void AsyncUserInventoryEvent(InventoryAPI api, bool success, RG_UserInventory userInventory, RG_Item item);

    /// <summary>
    /// Subscribing in the constructor ties every instance to the static events. Two instances would
    /// each receive and forward every callback, and an instance stays referenced by those events
    /// until UnSubscribeListener runs.
    /// </summary>
    public AsyncUserInventory()
    {
        SubscribeListener();
    }
    /// <summary>
    /// Default tag attached to requests when the caller passes null, so the matching callbacks
    /// carry this identifier.
    /// </summary>
    public string callTag { get { return "AsyncUserInventory"; } }

    public void SubscribeListener()
    {
        BriviTec.BriviTecMultiplayer.OnGlobalInventroySuccessEvent += OnGlobalInventroySuccessEvent;
        BriviTec.BriviTecMultiplayer.OnGlobalInventroyFailureEvent += OnGlobalInventroyFailureEvent;

        BriviTec.BriviTecMultiplayer.OnUserInventoryCreditedEvent += OnUserInventoryCreditedEvent;
        BriviTec.BriviTecMultiplayer.OnUserInventroyCreditFailureEvent += OnUserInventroyCreditFailureEvent;

        BriviTec.BriviTecMultiplayer.OnUserInventoryDebitedEvent += OnUserInventoryDebitedEvent;
        BriviTec.BriviTecMultiplayer.OnUserInventroyDebitFailureEvent += OnUserInventroyDebitFailureEvent;

        BriviTec.BriviTecMultiplayer.OnUserInventoryUpdated += OnUserInventoryUpdated;
        BriviTec.BriviTecMultiplayer.OnUserInventroySuccessEvent += OnUserInventroySuccessEvent;
        BriviTec.BriviTecMultiplayer.OnUserInventroyFailureEvent += OnUserInventroyFailureEvent;
        
        BriviTec.BriviTecMultiplayer.OnUpdateUserItemSuccessEvent += OnUpdateUserItemSuccessEvent;
        BriviTec.BriviTecMultiplayer.OnUpdateUserItemFailureEvent += OnUpdateUserItemFailureEvent;
    }

    /// <summary>
    /// Must remove exactly the handlers SubscribeListener added; in C#, removing a handler that was
    /// never added does nothing.
    /// </summary>
    public void UnSubscribeListener()
    {
        BriviTec.BriviTecMultiplayer.OnGlobalInventroySuccessEvent -= OnGlobalInventroySuccessEvent;
        BriviTec.BriviTecMultiplayer.OnGlobalInventroyFailureEvent -= OnGlobalInventroyFailureEvent;

        BriviTec.BriviTecMultiplayer.OnUserInventoryCreditedEvent -= OnUserInventoryCreditedEvent;
        BriviTec.BriviTecMultiplayer.OnUserInventroyCreditFailureEvent -= OnUserInventroyCreditFailureEvent;

        BriviTec.BriviTecMultiplayer.OnUserInventoryDebitedEvent -= OnUserInventoryDebitedEvent;
        BriviTec.BriviTecMultiplayer.OnUserInventroyDebitFailureEvent -= OnUserInventroyDebitFailureEvent;

        BriviTec.BriviTecMultiplayer.OnUserInventoryUpdated -= OnUserInventoryUpdated;
        BriviTec.BriviTecMultiplayer.OnUserInventroySuccessEvent -= OnUserInventroySuccessEvent;
        BriviTec.BriviTecMultiplayer.OnUserInventroyFailureEvent -= OnUserInventroyFailureEvent;

        BriviTec.BriviTecMultiplayer.OnUpdateUserItemSuccessEvent -= OnUpdateUserItemSuccessEvent;
        BriviTec.BriviTecMultiplayer.OnUpdateUserItemFailureEvent -= OnUpdateUserItemFailureEvent;
    }

    #region GLOBAL INVENTORY

    public void FetchGlobalInventory()
    {
    }

    #endregion

    #region USER INVENTORY

    public void FetchUserInventory()
    {
    }

    private void OnGlobalInventroySuccessEvent(RG_GlobalInventory globalinventory, string tag)
    {
    }

    /// <summary>
    /// Global inventory failures reach listeners as GlobalInventoryFetched with success false and
    /// no payload.
    /// </summary>
    private void OnGlobalInventroyFailureEvent(int errorCode, string errorMsg, string tag)
    {
        AsyncMessageManager.OnAsyncUserInventory(AsyncUserInventory.InventoryAPI.GlobalInventoryFetched, false, null, null);
    }

    private void TransferItemGlobalToUserInventory(AsyncUserInventoryGoingToUpdateItem Uitem,string tag = null)
    {
        currentUpdatingItem = Uitem;
        RG_Item transferItem = RG_GlobalInventory.CreateItem(Uitem.itemName, Uitem.quanity);
        BriviTecMultiplayer.Instance.TransferItemGlobalToUserInventory(transferItem, tag != null ? tag : callTag);
    }

    /// <summary>
    /// Credits the user by sending a transfer item built with RG_GlobalInventory.CreateItem. The
    /// request goes out only when the cached global inventory is non-null and non-empty. Otherwise
    /// it only logs, and no credit callback ever arrives for this call. The outcome comes back
    /// through OnUserInventoryCreditedEvent or OnUserInventroyCreditFailureEvent.
    /// </summary>
    public void TransferItemGlobalToUserInventory(string itemName, int quantity, string tag = null)
    {       
        RG_Item transferItem = null;
        if (BriviTecMultiplayer.Instance.GlobalInventory != null && BriviTecMultiplayer.Instance.GlobalInventory.Count > 0)
        {
            transferItem = RG_GlobalInventory.CreateItem(itemName, quantity);
            BriviTecMultiplayer.Instance.TransferItemGlobalToUserInventory(transferItem, tag != null ? tag : callTag);
        }           
        else
        {
            Debug.LogError("Error GlobalInventory !!!!!");
        }
    }

    /// <summary>
    /// Uses the same global-inventory guard as the credit path; results return through the debit
    /// success and failure handlers.
    /// </summary>
    public void DebitUserInventory(string itemName, int quantity, string tag = null)
    {
        RG_Item transferItem = null;
        if (BriviTecMultiplayer.Instance.GlobalInventory != null && BriviTecMultiplayer.Instance.GlobalInventory.Count > 0)
        {
            transferItem = RG_GlobalInventory.CreateItem(itemName, quantity);
            BriviTecMultiplayer.Instance.DebitUserInventory(transferItem, tag != null ? tag : callTag);
        }
        else
        {
            Debug.LogError("Error GlobalInventory !!!!!");
        }
    }

    /// <summary>
    /// Tests only whether GetItem returns an entry; the quantity is not read. UserInventory must
    /// already be set, or this throws.
    /// </summary>
    public bool IsItemInInventory(string itemName)
    {
        RG_Item item = BriviTecMultiplayer.Instance.UserInventory.GetItem(itemName);
        return item != null;
    }

    /// <summary>
    /// A call with exactly two arguments binds to this overload, because C# prefers the candidate
    /// that needs no default parameter. This path skips the GlobalInventory check and sends a null
    /// tag instead of callTag.
    /// </summary>
    public void DebitUserInventory(string itemName,int quantity)
	{
		//remove item from User Inventory
		RG_Item transferItem = RG_GlobalInventory.CreateItem(itemName, quantity);
		BriviTecMultiplayer.Instance.DebitUserInventory (transferItem, null);
    }

    /// <summary>
    /// The credit success and failure handlers, like the debit ones below, ignore the tag and error
    /// details and forward only the API code, the flag and the payload.
    /// </summary>
    private void OnUserInventoryCreditedEvent(RG_UserInventory userInventory, RG_Item item, string tag)
    {
        AsyncMessageManager.OnAsyncUserInventory(AsyncUserInventory.InventoryAPI.UserItemCredited, true, userInventory, item);
    }

    private void OnUserInventroyCreditFailureEvent(int errorCode, string errorMsg, string tag)
    {
        AsyncMessageManager.OnAsyncUserInventory(AsyncUserInventory.InventoryAPI.UserItemCredited, false, null, null);
    }

    private void OnUserInventoryDebitedEvent(RG_UserInventory userInventory, RG_Item item, string tag)
    {
        AsyncMessageManager.OnAsyncUserInventory(AsyncUserInventory.InventoryAPI.UserItemDebited, true, userInventory, item);
    }

    private void OnUserInventroyDebitFailureEvent(int errorCode, string errorMsg, string tag)
    {
        AsyncMessageManager.OnAsyncUserInventory(AsyncUserInventory.InventoryAPI.UserItemDebited, false, null, null);
    }

    /// <summary>
    /// Sends a request only when the item exists and its custom data would change. For example, a
    /// stored "a" with a new "a" sends nothing, a stored "a" with a new "b" sends, and an item
    /// without the key sends. A missing item sends nothing and triggers no callback.
    /// </summary>
    public void UpdateUserItem(string itemName, string itemCustomdata)
    {
        RG_Item item = BriviTecMultiplayer.Instance.UserInventory.GetItem(itemName);

        bool isItemDataUpdated = false;
        // The else branch also sets the flag when the item is null; the item check on the send
        // condition keeps that case from reaching the server.
        if (item != null && item.attributes.ContainsKey(ITEMCUSTOMDATA))
        {
            string itemData = item.attributes[ITEMCUSTOMDATA];
            isItemDataUpdated = itemCustomdata != itemData ? true : false;
        }
        else isItemDataUpdated = true;      

        if (item != null && isItemDataUpdated)
        {
            // The update carries only the ITEMCUSTOMDATA attribute, holding the caller's string.
            Dictionary<string, string> attribute = new Dictionary<string, string>();
            attribute.Add(ITEMCUSTOMDATA, itemCustomdata);
            BriviTecMultiplayer.Instance.UpdateUserInventoryItem(item, attribute, callTag);
        }
    }
    //The generated item custom data
    public const string ITEMCUSTOMDATA = "ITEMCUSTOMDATA";


    /// <summary>
    /// Besides forwarding the result, writes a line to the on-screen debug log.
    /// </summary>
    private void OnUpdateUserItemSuccessEvent(RG_UserInventory userInventory, RG_Item item, string tag)
    {       
        DebugUI.Instance.LogOnScreen("Update User Item _initializationComplete TRUE");
        AsyncMessageManager.OnAsyncUserInventory(AsyncUserInventory.InventoryAPI.UserItemDataUpdated, true, userInventory, item);
    }

    private void OnUpdateUserItemFailureEvent(int errorCode, string errorMsg, string tag)
    {
        AsyncMessageManager.OnAsyncUserInventory(AsyncUserInventory.InventoryAPI.UserItemDataUpdated, false, null, null);
    }

    /// <summary>
    /// Tag matching uses substrings, so any tag containing the donation marker exits at once
    /// without touching game state. A tag containing the gifting marker applies the inventory and
    /// then returns before any initialization or session work.
    /// </summary>
    private void OnUserInventoryUpdated(RG_UserInventory userInventory, string tag) //Gets called on updation of user inventory after credit/debit request
    {
        if(!string.IsNullOrEmpty(tag))
        {
            if(tag.Contains("DONATION_REPLY_ITEM_TAG"))
            {
                return;
            }
        }       
        
        // Lists every item with a positive quantity through the error log so they stand out in
        // device logs.
        for (int i = 0; i < userInventory.items.Count; i++)
        {
            if (userInventory.items[i].quantity > 0)
            {
                Debug.LogError("User Inventory Items: " + userInventory.items[i].name + "::" + userInventory.items[i].quantity);
            }
        }
        // Runs for every non-donation update, so gifted inventory is applied before the gifting
        // branch returns.
        GameManager.Instance.ConsumeInventoryItems(userInventory);
        if(!string.IsNullOrEmpty(tag))
        {
            if(tag.Contains("GIFTING_ITEM_TAG"))
            {
                for (int i = 0; i < userInventory.items.Count; i++)
                {
                    if (userInventory.items[i].quantity > 0)
                    {
                        Debug.LogError("TAGGED User Inventory Items: " + userInventory.items[i].name + "::" + userInventory.items[i].quantity);
                    }
                }
                return;
            }
        }
        // Untagged and non-gift updates log the positive-quantity items again here.
        for (int i = 0; i < userInventory.items.Count; i++)
        {
            if (userInventory.items[i].quantity > 0)
            {
                Debug.LogError("User Inventory Items: " + userInventory.items[i].name + "::" + userInventory.items[i].quantity);
            }
        }
        
        // Non-gift updates pass the same inventory to ConsumeInventoryItems a second time.
        GameManager.Instance.ConsumeInventoryItems(userInventory);

        DebugUI.Instance.LogOnScreen("User Inventory _initializationComplete TRUE");
        // Captured before the flag is set, so it is true only on the first update that reaches
        // this point. For example, on the first call InitializationComplete is false, the value is
        // true and the session-start block runs. Later calls find the flag already set and skip
        // it.
        bool needValidatePromotion = !UIManager.InitializationComplete;
        UIManager.InitializationComplete = true; //setting it to true initialy
        // Reports the seconds since the stored loading timestamp, then moves that timestamp to now
        // so the next report measures from this point.
        RGA.OnGameLoadingPBComplete(Time.realtimeSinceStartup - GameManager.Instance.IntitalLoadingTime);
        GameManager.Instance.IntitalLoadingTime = Time.realtimeSinceStartup;

        // Forwarded after the initialization flag is set, so listeners already see initialization
        // as complete.
        AsyncMessageManager.OnAsyncUserInventory(AsyncUserInventory.InventoryAPI.UserInventoryUpdated, true, userInventory, null);

        if (UIManager.InitializationComplete)
        {
            // The IsPollNotificationsActive check keeps repeated inventory updates from starting
            // polling again. GetSessions runs on every update that reaches here.
            if (BriviTecMultiplayer.Instance.IsUserLoggedIn && !BriviTecMultiplayer.IsPollNotificationsActive)
            {
                BriviTecMultiplayer.Instance.StartPollingNotifications(120);
            }
            BriviTecMultiplayer.Instance.GetSessions(20);

            if (needValidatePromotion)
            {
                // Everything from here to the end of the block runs once per launch, on the first
                // completed inventory update.
                GameManager.Instance.m_PromotionEvent.ValidatePromo();

                // A new profile always gets a fresh install date; an existing profile gets one
                // only if none is stored.
                if (BriviTecMultiplayer.Instance.IsNewProfile) GameManager.Instance.MyPlayerData.m_intallDate = GameManager.TimeInSeconds.ToString();
                else if (string.IsNullOrEmpty(GameManager.Instance.MyPlayerData.m_intallDate)) GameManager.Instance.MyPlayerData.m_intallDate = GameManager.TimeInSeconds.ToString();
                // Keeps the last stored launch time as the previous launch, or uses now when none
                // exists, before overwriting the stored launch time with now.
                GameManager.Instance.m_prevLaunchDate = string.IsNullOrEmpty(GameManager.Instance.MyPlayerData.m_LaunchDate) ? GameManager.TimeInSeconds.ToString() : GameManager.Instance.MyPlayerData.m_LaunchDate;
                GameManager.Instance.MyPlayerData.m_LaunchDate = GameManager.TimeInSeconds.ToString();

                GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.UpdateEventSpecificDataList();
                //check if the 12 score is correct from old app update from master account. assumption: if user has more gold upgrades but vs score is less then give them bonus
                if (GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameManager.Instance.m_gameVariables.VersusUnlockLevel &&
                    BriviTecMultiplayer.Instance.CurrentPlayer != null &&
                    BriviTecMultiplayer.Instance.CurrentPlayer.profileScores != null &&
                    GameManager.Instance.MyPlayerData.m_totalAmountSpent > BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x12)
                {                    
                    // Sends the total amount spent as the "x12" score. For example, a spend of 500
                    // against a stored 300 sends "500"; equal or lower spend sends nothing.
                    Dictionary<string, string> scoreList = new Dictionary<string, string>();
                    scoreList.Add("x12", GameManager.Instance.MyPlayerData.m_totalAmountSpent.ToString());
                    BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, scoreList, null, "OnSpenderTypeChanged");
                }

                RGA.OnSessionStart();

                if (BriviTecMultiplayer.Instance.CurrentPlayer.login.prev_rg_version == "1.3.23" || //this is used to fix the Display name is FirstName which is taken from master account
                    BriviTecMultiplayer.Instance.CurrentPlayer.login.prev_rg_version == "1.3.24" ||
                    BriviTecMultiplayer.Instance.CurrentPlayer.login.prev_rg_version == "1.3.19" ||
                     BriviTecMultiplayer.Instance.CurrentPlayer.login.prev_rg_version == "1.3.20")
                {
                    if (BriviTecMultiplayer.Instance.PlayerDisplaySetting == RG_ServerLayer.DisplayName.Default &&
                        !string.IsNullOrEmpty(BriviTecMultiplayer.Instance.CurrentPlayer.firstName) &&
                        BriviTecMultiplayer.Instance.CurrentPlayer.IsFBLinked)
                    {
                        // Counts digit characters in the user name, and a count equal to the name
                        // length means the name is all digits. For example, "123456" gives 6 == 6
                        // and is left alone, while "abc12" gives 2 != 5 and switches the display
                        // to FirstName. An empty name gives 0 == 0 and is left alone.
                        Regex rg = new Regex("[0-9]");
                        int numberMatchCount = rg.Matches(BriviTecMultiplayer.Instance.CurrentPlayer.userName).Count;
                        bool isUserNameHaveRGNumber = (numberMatchCount == BriviTecMultiplayer.Instance.CurrentPlayer.userName.Length) ? true : false;
                        if (!isUserNameHaveRGNumber)
                        {
                            BriviTecMultiplayer.Instance.UpdateDisplayName(RG_ServerLayer.DisplayName.FirstName);
                        }
                    }
                }

                // Guarded by m_hasUpdatedSources, which CheckAndUpdateCurrencySource sets, so the
                // baseline reset happens at most once per player data.
                if (!GameManager.Instance.MyPlayerData.m_hasUpdatedSources)
                {
                    string minBuildVersionText = ZalreLia.PluginsManager.GetVariableValue("SOURCE_SINK_CHECK_MIN_VERSION");
                    string maxBuildVersionText = ZalreLia.PluginsManager.GetVariableValue("SOURCE_SINK_CHECK_MAX_VERSION");

                    Version checkMinBuildVersion = null;
                    Version checkMaxBuildVersion = null;
                    // An empty value or "0" means no bound on that side. System.Version needs two
                    // to four numeric parts, so a value like "5" or non-numeric text throws here
                    // and ends the rest of this handler.
                    if (!string.IsNullOrEmpty(minBuildVersionText) && minBuildVersionText != "0")
                    {
                        checkMinBuildVersion = new Version(minBuildVersionText.Trim());
                    }

                    if (!string.IsNullOrEmpty(maxBuildVersionText) && maxBuildVersionText != "0")
                    {
                        checkMaxBuildVersion = new Version(maxBuildVersionText.Trim());
                    }

                    Version currentBuildVersion = new Version(Application.version);
                    // With no stored previous build, the current build stands in, so a fresh
                    // install is compared as if it had run this build before.
                    Version previousBuildVersion = string.IsNullOrEmpty(GameManager.Instance.MyPlayerData.m_previousBuildVersion) ? currentBuildVersion : new Version(GameManager.Instance.MyPlayerData.m_previousBuildVersion);
                    // Reports the inputs of the comparison whether or not the reset runs.
                    RGA.OnOldUserSourceAddition("VersionCompare", currentBuildVersion + ";" + BriviTecMultiplayer.UserName + ";" + minBuildVersionText + ";" + maxBuildVersionText + ";" + GameManager.Instance.MyPlayerData.m_previousBuildVersion);
                    // Runs the reset when the previous build is at or above the minimum and the
                    // current build is at or below the maximum. For example, a minimum of 1.2, a
                    // maximum of 1.5, a previous build of 1.3 and a current build of 1.4 pass both
                    // checks.
                    if (checkMinBuildVersion == null || previousBuildVersion >= checkMinBuildVersion)
                    {
                        if (checkMaxBuildVersion == null || currentBuildVersion <= checkMaxBuildVersion)
                        {
                            CheckAndUpdateCurrencySource();
                        }
                    }
                }
                //send Inventory Snapshot Event after Session Start Event sent
                RGA.Inventory_Snapshot_RGA_Events(GameManager.Instance.MyPlayerData.m_sessionCount);

                // The second snapshot and the offer launch happen only when RGGameOfWhalesManager
                // reports itself enabled.
                if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
                {
                    Inventory_Snapshot_GOW_Events();
                    RGA.OnLaunchGOWOffers();
                }

                // The advertiser-id event is logged only when an id is available; the device-id
                // event is always logged.
                if(!string.IsNullOrEmpty(ZalreLia.Utilities.DeviceInfoManager.GetAdvertiserId()))
                {
                    FacebookController.Instance.LogIDFAEvent();
                }
                FacebookController.Instance.LogDeviceIDEvent();
            }
        }   
    }

    /// <summary>
    /// Freezes the current gold and cash balances as the initial values and zeroes the earned
    /// counters, so later earnings count from this point. For example, a gold balance of 1200 gives
    /// an initial value of 1200 and earned gold of 0. The flag set here stops the caller from
    /// repeating this.
    /// </summary>
    private void CheckAndUpdateCurrencySource()
    {
        GameManager.Instance.MyPlayerData.MyWallet.m_goldBalInitial = GameManager.Instance.MyPlayerData.MyWallet.m_balGold;
        GameManager.Instance.MyPlayerData.MyWallet.m_goldEarned = 0;
        GameManager.Instance.MyPlayerData.MyWallet.m_cashBalInitial = GameManager.Instance.MyPlayerData.MyWallet.m_balCash;
        GameManager.Instance.MyPlayerData.MyWallet.m_cashEarned = 0;
        GameManager.Instance.MyPlayerData.m_hasUpdatedSources = true;
        RGA.OnOldUserSourceAddition("Gold_Bal_Init", GameManager.Instance.MyPlayerData.MyWallet.m_goldBalInitial.ToString());
        RGA.OnOldUserSourceAddition("Cash_Bal_Init", GameManager.Instance.MyPlayerData.MyWallet.m_cashBalInitial.ToString());
    }

    /// <summary>
    /// Builds two dictionaries and sends each one separately through SendUserEventData. The first
    /// holds identity, balances, per-character progress and material, kit, boost, refill and
    /// overdrive counts. The second holds gacha and outfit counts. Dictionary.Add throws on a
    /// repeated key, so every generated key must be unique within its dictionary.
    /// </summary>
    private void Inventory_Snapshot_GOW_Events()
    {
        PlayerInventory playerInventory = GameManager.Instance.MyPlayerData.MyPlayerInventory;

        Dictionary<string, object> eventJsonData = new Dictionary<string, object>();
        eventJsonData.Add("DeviceID", ZalreLia.Utilities.DeviceInfoManager.GetDeviceUniqueIdentifier());
        eventJsonData.Add("Username", BriviTecMultiplayer.UserName);
        eventJsonData.Add("DisplayName", AsyncGameManager.GetInstance.GetUserName());
        eventJsonData.Add("Balance_Gold", GameManager.Instance.MyPlayerData.MyWallet.m_balGold.ToString());
        eventJsonData.Add("Balance_Cash", GameManager.Instance.MyPlayerData.MyWallet.m_balCash.ToString());

        List<COwnedCharacter> list = GameManager.Instance.MyPlayerData.OwnedCharacters.Values.ToList();
        for (int i = 0; i < list.Count; i++)
        {
            // Ranks are reported one-based, so a CurrentRank of 0 is sent as "1". The overdrive
            // and ready-to-rank-up keys are added only when they apply.
            eventJsonData.Add("Rank_" + list[i].CharacterName + "_" + list[i].CharacterRarity, ((int)list[i].Character.CurrentRank + 1).ToString());
            if (list[i].Character.OverDriveLevel > (int)eOverDriveLevel.NO_OVERDRIVE)
            {
                eventJsonData.Add(list[i].CharacterName + "_" + list[i].CharacterRarity + "_Overdrive", list[i].Character.OverDriveLevel.ToString());
            }
            if (list[i].Character.IsRankUpAvailable()) eventJsonData.Add("ReadyToRankUp_" + list[i].CharacterName + "_" + list[i].CharacterRarity, ((int)list[i].Character.CurrentRank + 1).ToString());
        }

        // The loops walk enum values numerically with inclusive bounds, so they rely on tiers,
        // colors and material types being contiguous. Material counts are sent even when they are
        // zero.
        for (int i = (int)eTierType.TIER_1; i <= (int)eTierType.TIER_5; i++)
        {
            for (int j = (int)eCharacterColors.BRAWLER; j <= (int)eCharacterColors.SHOWMAN; j++)
            {
                int cnt = playerInventory.GetOwnedLevelUpMaterialCount((eTierType)i, (eCharacterColors)j);
                eventJsonData.Add("Balance_" + Utility.GetProductId(eItemCategory.CHAR_LEVELUP_MATERIAL, i, j), cnt.ToString());
            }

            for (int k = (int)eRankUpMaterialTypes.CHARACTER_MATERIAL; k <= (int)eRankUpMaterialTypes.UPGRADE_MATERIAL_PURPLE; k++)
            {
                int cnt = playerInventory.GetOwnedRankUpMaterialCount((eTierType)i, (eRankUpMaterialTypes)k);
                eventJsonData.Add("Balance_" + Utility.GetProductId(eItemCategory.CHAR_RANKUP_MATERIAL, i, k), cnt.ToString());
            }
        }

        Dictionary<eHealKitType, OwnedHealReviveKit> heal_revive_kits = playerInventory.GetOwnedHealReviveKits();
        foreach (KeyValuePair<eHealKitType, OwnedHealReviveKit> pair in heal_revive_kits)
        {
            eventJsonData.Add("Balance_" + Utility.GetProductId(eItemCategory.HEAL_REVIVE_KIT, (int)pair.Key), pair.Value.m_quantity.ToString());
        }

        Dictionary<eBoostID, OwnedBoostInfo> boost_list = playerInventory.GetOwnedBoostCollection();
        foreach (KeyValuePair<eBoostID, OwnedBoostInfo> pair in boost_list)
        {
            eventJsonData.Add("Balance_" + Utility.GetProductId(eItemCategory.BOOSTS, (int)pair.Key), pair.Value.m_quantity.ToString());
        }

        // Each refill type is reported only when GetEnergyRefills returns an entry.
        OwnedEnergyRefills refills = playerInventory.GetEnergyRefills(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, eEnergyMode.DEFAULT);
        if (refills != null)
        {
            eventJsonData.Add("Balance_" + Utility.GetProductId(eItemCategory.ENERGY_REFILLS, (int)eEnergyRefillsTypes.ENERGY_REFILLS_UNITS), refills.m_quantity.ToString());
        }

        refills = playerInventory.GetEnergyRefills(eEnergyRefillsTypes.ENERGY_REFILLS_MAX, eEnergyMode.DEFAULT);
        if (refills != null)
        {
            eventJsonData.Add("Balance_" + Utility.GetProductId(eItemCategory.ENERGY_REFILLS, (int)eEnergyRefillsTypes.ENERGY_REFILLS_MAX), refills.m_quantity.ToString());
        }

        // Rarity uses an exclusive upper bound at MAX, unlike the inclusive tier and color loops.
        for (int i = (int)eRarity.COMMON; i < (int)eRarity.MAX; i++)
        {
            for (int j = (int)eCharacterColors.BRAWLER; j <= (int)eCharacterColors.SHOWMAN; j++)
            {
                int cnt = playerInventory.GetOwnedOverDriveMaterialCount((eRarity)i, (eCharacterColors)j);
                eventJsonData.Add("Balance_" + Utility.GetProductId(eItemCategory.OVERDRIVE_MATERIAL, (int)i, (int)j), cnt.ToString());
            }
        }        

        RGGameOfWhalesManager.SendUserEventData(eventJsonData);

        Dictionary<string, object> gowJsonEventData = new Dictionary<string, object>();

        // Timed and owned gachas both use GACHA product ids, so a GachaType in both collections
        // would repeat a key.
        foreach (KeyValuePair<GachaType, TimedGacha> pair in playerInventory.MyItemsInventory.TimedGachaInventory)
        {
            gowJsonEventData.Add("Balance_" + Utility.GetProductId(eItemCategory.GACHA, (int)pair.Key), pair.Value.Quantity.ToString());
        }
        foreach (KeyValuePair<GachaType, OwnedGacha> pair in playerInventory.MyItemsInventory.OwnedGachaInventory)
        {
            // Shard gachas report TotalShards under a GACHA_SHARDS id; all others report Quantity
            // under a GACHA id.
            if(pair.Value.GachaRef.m_IsShardGacha)
            {
                gowJsonEventData.Add("Balance_" + Utility.GetProductId(eItemCategory.GACHA_SHARDS, (int)pair.Key), pair.Value.TotalShards.ToString());
            }
            else
            {
                gowJsonEventData.Add("Balance_" + Utility.GetProductId(eItemCategory.GACHA, (int)pair.Key), pair.Value.Quantity.ToString());
            }         
        }

        for (int i = (int)eCharOutFitIDs.RAW_Shirt_RomanReigns; i <= (int)eCharOutFitIDs.Sweater_UltimateWarrior; i++)
        {
            int cnt = playerInventory.GetOwnedCharOutfitCount((eCharOutFitIDs)i);
            // Outfits are reported only when owned, unlike the material counts above, which
            // include zeros.
            if (cnt > 0)
            {
                gowJsonEventData.Add("Balance_" + Utility.GetProductId(eItemCategory.CHAR_OUTFIT, i), cnt.ToString());
            }
        }

        RGGameOfWhalesManager.SendUserEventData(gowJsonEventData);

    }



    private void OnUserInventroySuccessEvent(RG_UserInventory userInventory, string tag)
    {
    }

    /// <summary>
    /// A failed user inventory fetch reaches listeners as UserInventoryFetched with success false.
    /// </summary>
    private void OnUserInventroyFailureEvent(int errorCode, string errorMsg, string tag)
    {
        AsyncMessageManager.OnAsyncUserInventory(AsyncUserInventory.InventoryAPI.UserInventoryFetched, false, null, null);
    }

    #endregion
}
