/*
 * Reports game events to analytics through ZalreLiaManager.SendAnalyticsEvent, with one static
 * method per event. Each method first returns early when BlockAllRGA is set. Otherwise it builds a
 * parameter string from the live GameManager, UIManager and multiplayer singletons and sends it
 * under a fixed event name. Most methods then pass the same event name and parameters, plus their
 * own name read through reflection, to PrintEventLogs. The richer events fill the eleven
 * positional arguments of GetCompleteParamString and pack sub-values inside a slot with "|".
 * GameManager.Instance and its player data are dereferenced directly, so they must be loaded
 * before the session, behaviour, transaction, inventory and loading handlers run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalreLia;
using BriviTec;         //  RG NAMESPACES

/// <summary>
/// This script is for analytics integration
/// </summary>

public partial class RGA 
{
 
    public static UIManager.MenuState prevMenuState;
    public static UIManager.MenuState currMenuState;
    public static GachaType claimedGachaType;
    public RGA()
    {
    }
    /// <summary>
    /// Takes the reflected name of the calling method, the event name and the parameter string that
    /// was just sent, so call sites never hard-code their own method name.
    /// </summary>
    private static void PrintEventLogs(string methodName, string eventName , string eventParams)
    {
    }
    /// <summary>
    /// Overload used by currency events; it takes the currency type, amount and balance as separate
    /// strings, matching the five-argument SendAnalyticsEvent call.
    /// </summary>
    private static void PrintEventLogs(string methodName, string eventName, string eventParams, string currencyType, string currencyValue, string balance)
    {
    }

    #region  static methods
    /// <summary>
    /// The float goes through float.ToString(), which uses the current culture, so 2.5 seconds may
    /// be sent as "2.5" or as "2,5" depending on the device locale.
    /// </summary>
    public static void OnGameLoadingPBComplete(float time)
    {
        if (BlockAllRGA) return;
        ZalreLiaManager.SendAnalyticsEvent("GameLoadingPBComplete", time.ToString());

        // GetCurrentMethod().Name evaluates to "OnGameLoadingPBComplete" here; every logging call
        // uses the same pattern to tag its log line.
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "GameLoadingPBComplete", time.ToString());
    }
    public static void OnGameLoadingRGComplete(float time)
    {
        if (BlockAllRGA) return;
        ZalreLiaManager.SendAnalyticsEvent("GameLoadingRGComplete", time.ToString());
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "GameLoadingRGComplete", time.ToString());
    }
    /// <summary>
    /// The event name and its parameter are the same constant string, and this event is sent
    /// without a log call.
    /// </summary>
    public static void OnFirstLaunch()
    {
        if (BlockAllRGA) return;
        ZalreLiaManager.SendAnalyticsEvent("firstLaunch", "firstLaunch");
    }
    public static void OnUpdateFirstLaunch()
    {
        if (BlockAllRGA) return;
        ZalreLiaManager.SendAnalyticsEvent("firstLaunchAfterUpdate", "firstLaunchAfterUpdate");
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "firstLaunchAfterUpdate", "firstLaunchAfterUpdate");
    }
    public static void OnGameLaunch()
    {
        if (BlockAllRGA) return;
        ZalreLiaManager.SendAnalyticsEvent("gameLaunch", "gameLaunch");
    }
    /// <summary>
    /// With no argument the selection is reported as "Continue".
    /// </summary>
    public static void OnProfileSelect(string a_param = "Continue")
    {
        if (BlockAllRGA) return;
        ZalreLiaManager.SendAnalyticsEvent("Profile_Selection", a_param);
    }

    public static void OnTapAfterLaunch()
    {
        if (BlockAllRGA) return;
        // Joins with ";" rather than the "|" used elsewhere; if GetXPLevel returned "12", the
        // parameter would be "Tap_To_Continue;12".
        string eventParams = "Tap_To_Continue" + ";" + GetXPLevel();
        ZalreLiaManager.SendAnalyticsEvent("tap_after_launch", eventParams);

    }
    public static void OnLogIn()
    {
        if (BlockAllRGA) return;
        // While the menu is in the SOCIAL state the mode is reported as "Quest" instead of
        // GameManager's current mode name.
        string currentGameMode = (UIManager.StateMenu != UIManager.MenuState.SOCIAL) ? GameManager.Instance.CurrentMode.ToString() : "Quest";
        // Yields "FB_Login" when the account is linked, "Custom" when it is not, and an empty
        // string when no AsyncGameManager instance exists.
        string fBStatus = (AsyncGameManager.GetInstance != null) ? ((AsyncGameManager.GetInstance.IsFBLinked) ? "FB_Login" : "Custom") : "";
        string pbUserName = (AsyncGameManager.GetInstance != null) ? AsyncGameManager.GetInstance.GetUserName() : "";
        // The slots are positional, so the empty strings keep GetXPStatus(0) in the tenth of the
        // eleven slots.
        string gameModeStatus = GetCompleteParamString( currentGameMode, fBStatus, pbUserName, "","","", "", "", "", GetXPStatus(0), "" );
        ZalreLiaManager.SendAnalyticsEvent("Login", gameModeStatus);

        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Login", gameModeStatus);
    }
    public static void OnLoginReward(string rewardFrom, int goldAmount)
    {
        if (BlockAllRGA) return;
        // rewardFrom fills slot one, the XP level slot seven and SourceStr slot eleven; every
        // other slot is left empty.
        string eventParams = GetCompleteParamString(rewardFrom, string.Empty, string.Empty, string.Empty, string.Empty,string.Empty, GetXPLevel(),string.Empty, string.Empty, string.Empty, SourceStr);
        // The five-argument overload carries currency type "0", the gold amount and the gold
        // balance, while the log line on the next call names NorneRex.eCurrency.Gold as the
        // currency.
        ZalreLiaManager.SendAnalyticsEvent("Login_Reward", eventParams, 0.ToString(), goldAmount.ToString(), GetGoldBalance());

        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Login_Reward", eventParams, NorneRex.eCurrency.Gold.ToString(), goldAmount.ToString(), GetGoldBalance());
    }
    public static void OnNetworkError()
    {
        if (BlockAllRGA) return;
        ZalreLiaManager.SendAnalyticsEvent("Network_Error", "Network_Disconnected");

    }
    public static void OnAntiHack(string a_param)
    {
        if (BlockAllRGA) return;
        ZalreLiaManager.SendAnalyticsEvent("Anti-Hack", a_param);
    }

    public static void OnRateUs(string status)
    {
        if (BlockAllRGA) return;
        ZalreLiaManager.SendAnalyticsEvent("RateUS", status);
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "RateUS", status);
    }
    /// <summary>
    /// Takes a full snapshot of the player at session start, covering characters, energy, unlocks,
    /// boxes, currencies, install date and story position, in one eleven-slot event.
    /// </summary>
    public static void OnSessionStart()
    {
        if (BlockAllRGA) return;
        int characterCount = 0;
        int freeCharacters = 0;
        // Counts only the non-empty slots of the PvP defense team; defenseAllianceCount and
        // totalBoxCount start at zero.
        int defensePVPCount = GameManager.Instance.MyPlayerData.MyTeam.GetPvPRivalDefenseTeam.GetNonEmptySlotCount();
        int defenseAllianceCount = 0;
        int totalBoxCount =0;

        // Character counts stay 0 when OwnedCharacters is null or empty.
        if (GameManager.Instance.MyPlayerData.OwnedCharacters != null && GameManager.Instance.MyPlayerData.OwnedCharacters.Count > 0)
        {
            characterCount = GameManager.Instance.MyPlayerData.OwnedCharacters.Count;
            // A character counts as free when its CurrentMode is eGameMode.NONE, meaning it is not
            // committed to any mode.
            List<CharacterDetails> _character = GameManager.Instance.MyPlayerData.OwnedCharacters.Select(q => q.Value.Character).Where(q => q.CurrentMode == eGameMode.NONE).ToList();
            if(_character != null)
            {
                freeCharacters = _character.Count;
            }

        }

        // Sums the quantities of all owned gacha entries; for example, entries holding 3 and 2
        // boxes give 5.
        foreach(var kvp in GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.OwnedGachaInventory)
        {
            totalBoxCount += kvp.Value.Quantity;
        }
        long installDate = Utility.ParseStrToInt64(GameManager.Instance.MyPlayerData.m_intallDate, GameManager.TimeInSeconds);
        // Converts the Unix timestamp to a DateTime, keeps the date part only, and later uses the
        // first space-separated token of its culture-formatted text.
        string[] date = GameManager.ConvertFromUnixTimestamp(installDate).Date.ToString().Split(' ');




        /*    new modes config     */
        int StoryIndex = GameManager.Instance.StoryModeMgr.StoryIndex;
        EpisodeNode node = null;
        var seasonData = GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentSeasonIndex;
        string nodeData = string.Empty;
        // Checks only that the current season index is in range and that the season has episodes;
        // the episode, difficulty and node indexes read next are assumed to be valid.
        if(GameManager.Instance.CurrentStory.SeasonList.Count > seasonData
            && GameManager.Instance.CurrentStory.SeasonList[seasonData]._EpisodeData != null
            && GameManager.Instance.CurrentStory.SeasonList[seasonData]._EpisodeData.Count > 0
        )
        {
            node = GameManager.Instance.CurrentStory.GetSeason(GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentSeasonIndex)._EpisodeData[GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentEpisodeIndex].GetDifficulty
                (GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentDifficultyIndex).Nodes[GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentNodeIndex];
            // nodeData stays empty when the season check fails, so the story info then ends in an
            // empty last field.
            nodeData = GetNodeDetails(node);
        }
        string storyNodeInfo = string.Empty;
        // Extended stories use a "T<story>_ACT<season>" prefix, and the others use "SEO<season>".
        // For example, story 1, season 2, episode 0, node 3 gives
        // "STORY_MODE|T1_ACT2_EP0_NODE3|<difficulty name>|<node data>", where the difficulty index
        // is cast to an eDifficulty name.
        if(GameManager.Instance.StoryModeMgr.IsExtendedStory())
        {
            storyNodeInfo = GameManager.Instance.CurrentMode.ToString() 
                + "|T" + GameManager.Instance.StoryModeMgr.StoryIndex + "_ACT" + GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentSeasonIndex + "_EP" + GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentEpisodeIndex + "_NODE" + GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentNodeIndex
                + "|" + (eDifficulty)GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentDifficultyIndex
                + "|" + nodeData;
        }
        else
        {
            storyNodeInfo = GameManager.Instance.CurrentMode.ToString()
                + "|SEO" + GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentSeasonIndex + "_EP" + GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentEpisodeIndex + "_NODE" + GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentNodeIndex
                + "|" + (eDifficulty)GameManager.Instance.ProgressionData.GetStoryModeData(StoryIndex).CurrentDifficultyIndex           
                + "|" + nodeData;
        }
        // Adds one flag for the medium requirement and one for the hard requirement. At XP level
        // 10 with requirements 5 and 15 the result is "STORY_MODE|Unlocked|Locked".
        string unLockedModes = eGameMode.STORY_MODE.ToString();
        string eventModes = eGameMode.PVE_EVENT.ToString();
        if ((int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= 
            GameVariables.Instance.StoryModeConfig.MediumLevelRequirement)
        {
            unLockedModes += "|Unlocked";
        }
        else
        {
            unLockedModes += "|" + "Locked";
        }
        if ((int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameVariables.Instance.StoryModeConfig.HardLevelRequirement)
        {
            unLockedModes += "|Unlocked";
        }
        else
        {
            unLockedModes += "|" + "Locked";            
        }

        // The PvE event flags use the same two thresholds, read from PvEModeConfig instead of
        // StoryModeConfig.
        if ((int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameVariables.Instance.PvEModeConfig.MediumLevelRequirement)
        {
            eventModes += "|Unlocked";
        }
        else
        {
            eventModes += "|" + "Locked";
        }
        if ((int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= GameVariables.Instance.PvEModeConfig.HardLevelRequirement)
        {
            eventModes += "|Unlocked";
        }
        else
        {
            eventModes += "|" + "Locked";
        }
        // The slots are: session count, character count, default energy, story and event unlocks
        // joined by "||", character usage, box count, XP level, all currency balances, install
        // date, last IAP date and story node info.
        string eventParams = GetCompleteParamString(GameManager.Instance.MyPlayerData.m_sessionCount.ToString(), characterCount.ToString(),
                GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).EnergyLevel.ToString(),
                unLockedModes + "||" + eventModes,
                "Free_"+ freeCharacters + "|Defending PVP_"+defensePVPCount + "|Defending Alliance_"+defenseAllianceCount,
                totalBoxCount.ToString(), GetXPLevel(), GetAllCurrencyBallance(), date[0], GameManager.Instance.MyPlayerData.m_lastSpentIAPDate, storyNodeInfo
                ); 
               
        ZalreLiaManager.SendAnalyticsEvent("Session_Start", eventParams);

        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Session_Start", eventParams);
    }
  

    public static void OnOldUserSourceAddition(string eventName, string amount)
    {
        if (BlockAllRGA) return;
        ZalreLiaManager.SendAnalyticsEvent(eventName, amount);
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, eventName , amount);
    }

    public static void OnPlayerBehaviour()
    {
        if (BlockAllRGA) return;
        string pbUserStatus = string.Empty;
        // Reports "<id>|<name>", putting "NA" in place of an empty id or name; the field stays
        // empty when no multiplayer user is logged in.
        if (BriviTecMultiplayer.Instance != null && BriviTecMultiplayer.Instance.IsUserLoggedIn)
        {
            pbUserStatus = (string.IsNullOrEmpty(BriviTecMultiplayer.Instance.CurrentPlayer.pb_id) ? "NA" : BriviTecMultiplayer.Instance.CurrentPlayer.pb_id) + "|" + (string.IsNullOrEmpty(BriviTecMultiplayer.Instance.CurrentPlayer.userName) ? "NA" : BriviTecMultiplayer.Instance.CurrentPlayer.userName);
        }
        string currentScreen = GetCurrentScreen(false);
        // Outside the MENU state the screen name gets mode details appended. Any mode other than
        // NONE and STORY_MODE is described through GetPvEEventModeStatus here.
        if (UIManager.State != UIManager.UIState.MENU)
        {
            // OnLoading_Time passes the completed-fight indexes only after a fight; this method
            // always passes -1 for them.
            currentScreen = GetBarSeperatorParam(currentScreen, (GameManager.Instance.CurrentMode == eGameMode.NONE) ? "NONE" :
            (GameManager.Instance.CurrentMode == eGameMode.STORY_MODE) ? GetStoryModeStatus(eGameMode.STORY_MODE.ToString(), -1, -1, -1, -1) : GetPvEEventModeStatus(eGameMode.PVE_EVENT.ToString(), -1, -1));
        }
        string eventParams = GetCompleteParamString(GetXPLevel(), GameManager.Instance.MyPlayerData.m_sessionCount.ToString(), pbUserStatus,
                currentScreen, GameManager.Instance.MyPlayerData.m_lastSpentIAPDate.ToString(), GameManager.Instance.MyPlayerData.m_lastIapItem,
                GameManager.Instance.MyPlayerData.m_lastAmountSpent.ToString(), GetCashBalance(), GetGoldBalance(), string.Empty, string.Empty
                );
        ZalreLiaManager.SendAnalyticsEvent("Player_Behavior", eventParams);
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Player_Behavior", eventParams);
    }

    /// <summary>
    /// Uses the store product id and the SKU price of the purchase, along with the player's
    /// recorded totals as they stand when the method is called.
    /// </summary>
    public static void OnTransactionHistory(ZalreLia.Billing.PurchaseDetails purchaseDetails)
    {
        if (BlockAllRGA) return;
        string xpLevel = GetXPLevel();
        string totalSessions = GameManager.Instance.MyPlayerData.m_sessionCount.ToString();
        string lastIAPDate = GameManager.Instance.MyPlayerData.m_lastSpentIAPDate.ToString();
        string purchaseCAT = purchaseDetails.productId.ToString();
        string price = purchaseDetails.skuDetails.price.ToString();
        string amountSpent = GameManager.Instance.MyPlayerData.m_totalAmountSpent.ToString();
        // Resolves the mode as NONE, story, PvE event, and otherwise as PvP status taken from
        // PanelMenuVersus.Mode.
        string currentMode = (GameManager.Instance.CurrentMode == eGameMode.NONE) ? "NONE" :
            (GameManager.Instance.CurrentMode == eGameMode.STORY_MODE) ? GetStoryModeStatus(eGameMode.STORY_MODE.ToString(), -1, -1, -1, -1) : (GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT) ? GetPvEEventModeStatus(eGameMode.PVE_EVENT.ToString(), -1, -1) : GetPVPModeStatus(PanelMenuVersus.Mode);
        string eventParams = GetCompleteParamString(xpLevel, totalSessions, lastIAPDate, purchaseCAT, price, amountSpent, currentMode, GetCashBalance(), GetGoldBalance(), string.Empty, string.Empty);

        ZalreLiaManager.SendAnalyticsEvent("Transaction_History", eventParams);
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Transaction_History", eventParams);
    }
    /// <summary>
    /// Overload that takes a numeric category, a price and a currency id instead of store purchase
    /// details.
    /// </summary>
    public static void OnTransactionHistory(int categoryID, float price, int currID)
    {
        if (BlockAllRGA) return;
        string xpLevel = GetXPLevel();
        string totalSessions = GameManager.Instance.MyPlayerData.m_sessionCount.ToString();
        string lastIAPDate = GameManager.Instance.MyPlayerData.m_lastSpentIAPDate.ToString();
        string purchaseCAT =categoryID.ToString();
        string purchasePrice = price.ToString();
        string amountSpent = GameManager.Instance.MyPlayerData.m_totalAmountSpent.ToString();
        string currentMode = (GameManager.Instance.CurrentMode == eGameMode.NONE) ? "NONE" :
            (GameManager.Instance.CurrentMode == eGameMode.STORY_MODE) ? GetStoryModeStatus(eGameMode.STORY_MODE.ToString(), -1, -1, -1, -1) : (GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT) ? GetPvEEventModeStatus(eGameMode.PVE_EVENT.ToString(), -1, -1) : GetPVPModeStatus(PanelMenuVersus.Mode);
        string eventParams = GetCompleteParamString(xpLevel, totalSessions, lastIAPDate, purchaseCAT, purchasePrice, amountSpent, currentMode, GetCashBalance(), GetGoldBalance(), string.Empty, string.Empty);

        // The currency id is sent as its number, while the log line on the next call writes it as
        // a NorneRex.eCurrency name.
        ZalreLiaManager.SendAnalyticsEvent("Transaction_History", eventParams, currID.ToString(), string.Empty, string.Empty);
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Transaction_History", eventParams, ((NorneRex.eCurrency)currID).ToString(), string.Empty, string.Empty);
    }

    /// <summary>
    /// Sends item counts by category: level-up materials, rank-up materials, boosts, revive kits
    /// and heal kits.
    /// </summary>
    public static void OnInventory_Snapshot()
    {
        if (BlockAllRGA) return;

        int rankupMAterialCount = 0;
        foreach (KeyValuePair<string, OwnedRankUpMaterial> rankupMats in GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.OwnedRankUpMaterial)
        {
            rankupMAterialCount += rankupMats.Value.m_quantity;
        }

        int boostCount = 0;
        foreach (KeyValuePair<eBoostID, OwnedBoostInfo> kvp in GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.m_OwnedBoostCollection)
        {
            boostCount += kvp.Value.m_quantity;
        }
        int reviveKitCount = 0;
        foreach (KeyValuePair<eHealKitType, OwnedHealReviveKit> kvp in GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.OwnedHealReviveKits)
        {
            // Kits are sorted by the text of their enum name. A type whose name contains both
            // "REVIVE" and "HEAL" is counted twice, and one containing neither is not counted.
            if (kvp.Value.m_eHealthKitType.ToString().Contains("REVIVE"))
                reviveKitCount += kvp.Value.m_quantity;
        }

        int healKitCount = 0;
        foreach (KeyValuePair<eHealKitType, OwnedHealReviveKit> kvp in GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.OwnedHealReviveKits)
        {
            if (kvp.Value.m_eHealthKitType.ToString().Contains("HEAL"))
                healKitCount += kvp.Value.m_quantity;
        }
        // Level-up materials are counted by entries with Count(), while the other categories sum
        // m_quantity. The first slot looks like "CHAR_LEVELUP_MATERIAL|4".
        string eventParams = GetCompleteParamString(eItemCategory.CHAR_LEVELUP_MATERIAL + "|" + GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.OwnedLevelUpMaterial.Count()
            , eItemCategory.CHAR_RANKUP_MATERIAL + "|" + rankupMAterialCount, eItemCategory.BOOSTS + "|" + boostCount
            , "REVIVE" + "|" + reviveKitCount, "HEAL" + "|" + healKitCount, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot", eventParams);
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Inventory_Snapshot", eventParams);
    }

    /// <summary>
    /// Reports how long a load took, together with the game state before and after it and a
    /// description of the current mode.
    /// </summary>
    public static void OnLoading_Time(float a_time)
    {
        if (BlockAllRGA) return;
        string currentMode = string.Empty;
        if (GameManager.Instance.CurrentMode == eGameMode.NONE)
        {
            currentMode = "NONE";
        }
        else if (GameManager.Instance.CurrentMode == eGameMode.STORY_MODE)
        {
            if(GameManager.Instance.StoryModeMgr.IsExtendedStory())
            {
                // A previous state of GAME means the load followed a fight, so the completed-fight
                // indexes are reported; otherwise -1 is passed in their place.
                if (GameManager.PrevState == eGameState.GAME)
                {
                    currentMode = GetStoryModeStatus_Ext(eGameMode.STORY_MODE.ToString(), CompletedFightNodeIndex, CompletedFightEpisodeIndex, CompletedFightSeasonIndex, CompletedDifficultyIndex);
                }
                else
                {
                    currentMode = GetStoryModeStatus_Ext(eGameMode.STORY_MODE.ToString(), -1, -1, -1, -1);
                }
            }
            else
            {
                if (GameManager.PrevState == eGameState.GAME)
                {
                    currentMode = GetStoryModeStatus(eGameMode.STORY_MODE.ToString(), CompletedFightNodeIndex, CompletedFightEpisodeIndex, CompletedFightSeasonIndex, CompletedDifficultyIndex);
                }
                else
                {
                    currentMode = GetStoryModeStatus(eGameMode.STORY_MODE.ToString(), -1, -1, -1, -1);
                }
            }
            
        }
        else if (GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT)
        {
            if (GameManager.PrevState == eGameState.GAME)
            {
                // PvE events report only the completed node and difficulty indexes, not the
                // episode or season.
                currentMode = GetPvEEventModeStatus(eGameMode.PVE_EVENT.ToString(), CompletedFightNodeIndex, CompletedDifficultyIndex);
            }
            else
            {
                currentMode = GetPvEEventModeStatus(eGameMode.PVE_EVENT.ToString(), -1, -1);
            }
        }
        else
        {
            // Modes other than NONE, story and PvE event are reported by their enum name only.
            currentMode = GameManager.Instance.CurrentMode.ToString();
        }
        // Slots two and three pair the previous and the current GameManager state, each with the
        // same mode string.
        string eventParams = GetCompleteParamString(a_time.ToString(), GetBarSeperatorParam(GameManager.PrevState.ToString(), currentMode), GetBarSeperatorParam(GameManager.State.ToString(), currentMode), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        ZalreLiaManager.SendAnalyticsEvent("Loading_Time", eventParams);
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Loading_Time", eventParams);
    }
    #endregion
}
