/*
 * Tracks a time-limited team config in which the player picks one of two show types, and uses that
 * choice to redirect event-shard rewards in PvE and PvP events and in unclaimed daily rewards
 * toward the gacha type of the chosen show. Initialize parses the config file once; after LoadData
 * restores save data, callers use CheckForSavedActiveConfigExpiry and SetValidActiveTeamConfig to
 * refresh or pick the active config, and UpdateTeamSystemTimer polls the expiry timer, which ends
 * in DisolveTeam. On dissolve, the config id and chosen show are remembered and packed into save
 * data. When a later config is activated, win or lose rewards go to the inbox once the file
 * declares a winner for that remembered config.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using ZalreLia;
using ZalreLia.InboxSystem;
using I2.Loc;
using System;

/// <summary>
/// This class will manage who will play for which show for which 2 team events
/// </summary>
public class PlayerTeamSystem
{
    #region Events
    /// <summary>
    /// Raised at the end of SelectTeamShowType, after the profile is saved and all reward overrides
    /// are applied; it fires again on every re-selection.
    /// </summary>
    public static System.Action OnTeamSelectedEvent;
    /// <summary>
    /// Raised at the end of DisolveTeam, after the active config is cleared and the game is saved.
    /// </summary>
    public static System.Action OnTeamDisolveEvent;

    /// <summary>
    /// Raised by each of the three inbox methods, but only when the reward has at least one item.
    /// </summary>
    public static System.Action OnInboxRewardsAdded;
    #endregion

    #region Private Members
    /// <summary>
    /// Read from the file
    /// </summary>
    private List<PlayerTeamConfig> m_ListTeamConfigs;
    /// <summary>
    /// Read from the file
    /// </summary>
    private PlayerTeamConfig m_ActiveTeamConfig;

    /// <summary>
    /// Built by SetTeamSystemTimer and set back to null in DisolveTeam; while it is null,
    /// UpdateTeamSystemTimer does nothing.
    /// </summary>
    private BriviTecTimer m_TeamExpiryTimer;

    /// <summary>
    /// Guards Initialize so the file is parsed and the OnEventsAdded handler is subscribed only
    /// once.
    /// </summary>
    private bool m_bInitialized;

    /// <summary>
    /// Relative path handed to PluginsManager.GetFileData.
    /// </summary>
    private string m_pathRel = "PlayerTeamSystem/PlayerTeamConfig.txt";

    /// <summary>
    /// Separates the packed active config from the last-expired section in Pack and LoadData.
    /// </summary>
    private string[] m_SaveDelimiter1 = new string[] { "#@" };
    /// <summary>
    /// Separates the config id from the show type inside the last-expired section; for example, id
    /// T1 with show RAW packs as "T1#%RAW".
    /// </summary>
    private string[] m_SaveDelimiter2 = new string[] { "#%" };

    /// <summary>
    /// Filled in by SetExpiredTeamConfigInfo at dissolve time. It is cleared once win or lose
    /// rewards are granted, or when a new config activates, and it is persisted through Pack.
    /// </summary>
    private string m_strLastExpiredConfigID = string.Empty;
    private eShowType m_eLastExpiredShowType = eShowType.NONE;
    #endregion

    /// <summary>
    /// Only creates the empty list; no configs exist until Initialize parses the file.
    /// </summary>
    public PlayerTeamSystem()
    {
        m_ListTeamConfigs = new List<PlayerTeamConfig>();
    }

    public bool IsInitialized { get { return m_bInitialized; } }

    /// <summary>
    /// Drops the list and removes the OnEventsAdded handler added in Initialize.
    /// </summary>
    ~PlayerTeamSystem()
    {
        m_ListTeamConfigs = null;
        EventManager.OnEventsAdded -= OnNewEventsAdded;
    }

    public void Initialize()
    {
        // A second call is a no-op, even if the first parse found no file and left the list empty.
        if (!m_bInitialized)
        {
            // Parsing comes before subscribing, so the list is filled before OnNewEventsAdded can
            // run.
            ParseConfigFile();
            //Event Manager can update after me
            EventManager.OnEventsAdded += OnNewEventsAdded;
            m_bInitialized = true;
        }
    }

    #region Config File Parsing
    /// <summary>
    /// Each line becomes a config, appended in file order; that order matters because
    /// GetActiveTeamFromFileData takes the first active entry. If the data is missing, an error is
    /// logged and the list stays empty.
    /// </summary>
    private void ParseConfigFile()
    {
        // download data here
        string data = PluginsManager.GetFileData(m_pathRel);

        if (data == null || string.IsNullOrEmpty(data))
        {
            Debug.LogError("No File Found at cdn Path = " + m_pathRel);
            return;
        }

        // Trim strips whitespace only at the ends of the whole text, before it is split on
        // newlines.
        string[] lines = data.Trim().Split('\n');

        for (int x = 0; x < lines.Length; x++)
        {
            //Comments
            if (lines[x].Contains("#"))
                continue;

            PlayerTeamConfig a_config = new PlayerTeamConfig();

            a_config.ReadPlayerTeamConfig(lines[x]);

            m_ListTeamConfigs.Add(a_config);
        }
    }

    /// <summary>
    /// The active config restored by LoadData is a separate object from the file entries. This
    /// finds the file entry with the same ConfigId and passes it to UpdateValuesofSavedConfig; when
    /// nothing matches, the saved config is left as loaded.
    /// </summary>
    public void UpdateSavedActiveTeamConfig()
    {
        if (m_ActiveTeamConfig != null)
        {
            Debug.LogError("Update Active config read from SaveData");
            if (m_ListTeamConfigs != null)
            {
                for (int x = 0; x < m_ListTeamConfigs.Count; x++)
                {
                    if (m_ActiveTeamConfig.ConfigId == m_ListTeamConfigs[x].ConfigId)
                    {
                        m_ActiveTeamConfig.UpdateValuesofSavedConfig(m_ListTeamConfigs[x]);
                        break;
                    }
                }
            }
        }
    }

    //Return true only if a new team is activated
    public bool SetValidActiveTeamConfig()
    {
        // This branch runs only when no config is active, for example on first start or after a
        // dissolve.
        if (m_ActiveTeamConfig == null)
        {
            // Runs before a new config is picked, because activating one at the step below clears
            // the last-expired info this check depends on.
            CheckForTeamRwdsForExpiredConfigs();

            GetActiveTeamFromFileData();

            if (m_ActiveTeamConfig != null)
            {
                Debug.LogError("Read new Active config from file");

                m_ActiveTeamConfig.PrintTeamConfig();
                SetTeamSystemTimer();
                // A fresh config has no selection yet, so this call changes nothing;
                // OverrideDailyRewards requires MySelectedShowType to be other than NONE.
                OverrideDailyRewards(GetGachaTypeForMyShowType(GachaType.PREMIUM_SHARDS), false);

                // If the file had not yet declared a winner for the previous config, the pending
                // win or lose check is dropped here.
                ResetExpiredTeamConfigInfo();

                return true;
            }
        }

        // Reached when a config was already active or the file has none active. The timer is
        // rebuilt and the daily overrides are reapplied for the current selection.
        SetTeamSystemTimer();
        OverrideDailyRewards(GetGachaTypeForMyShowType(GachaType.PREMIUM_SHARDS), false);

        if (m_ActiveTeamConfig != null)
        {
            // Re-selecting with rewards off reruns the profile update, save and event overrides
            // without granting the selection reward, and raises OnTeamSelectedEvent again.
            SelectTeamShowType(m_ActiveTeamConfig.MySelectedShowType, false);
        }

        return false;
    }

    /// <summary>
    /// Syncs the saved config with the file first, so IsOnAndActive is judged on that synced
    /// config; a config that is no longer on and active is dissolved.
    /// </summary>
    public void CheckForSavedActiveConfigExpiry()
    {
        Debug.LogError("Player Team System : Checking Saved Config Expiry");
        UpdateSavedActiveTeamConfig();

        if (m_ActiveTeamConfig != null && 
            !m_ActiveTeamConfig.IsOnAndActive())
        {
            DisolveTeam();
            Debug.LogError("Saved Active Team Config is now expired or Disabled in the balancing file");
        }
    }

    /// <summary>
    /// Picks the first config in file order that is on and active. The null test stops later
    /// matches from replacing it, and the chosen object is the list entry itself.
    /// </summary>
    private void GetActiveTeamFromFileData()
    {
        for (int i = 0; i < m_ListTeamConfigs.Count; i++)
        {
            if(m_ActiveTeamConfig == null 
                && m_ListTeamConfigs[i].IsOnAndActive())
            {
                m_ActiveTeamConfig = m_ListTeamConfigs[i];
            }
        }
    }

    /// <summary>
    /// Returns null when no config is active; the popup coroutine checks for null and for at least
    /// two entries before indexing.
    /// </summary>
    public List<eShowType> GetMyActiveShowTypeList()
    {
        if (m_ActiveTeamConfig != null)
        {
            return m_ActiveTeamConfig.MyShowTypes;
        }
        Debug.LogError("My ShowType List is asked but, Active Team Config is NULL");
        return null;
    }

    /// <summary>
    /// The inbox reward is added before SetSelectedShowType because AddTeamSelectionRewardsToInbox
    /// only grants while the current selection is still NONE.
    /// </summary>
    public void SelectTeamShowType(eShowType _type, bool a_TeamSelectRwds)
    {
        if (m_ActiveTeamConfig != null)
        {
            if (a_TeamSelectRwds)
            {
                AddTeamSelectionRewardsToInbox(_type);
            }
            m_ActiveTeamConfig.SetSelectedShowType(_type);

            //Updating profileData
            var profileSelectData = GameManager.Instance.MyPlayerData.ProfileSelectData;
            int level = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
            long _hugs = GameManager.Instance.MyPlayerData.MyWallet.Hugs;
            int teamCount = GameManager.Instance.MyPlayerData.OwnedCharacters.Count;
            var character = GameManager.Instance.MyPlayerData.BestCharacter;
            // The best character is stored as its ID and Rarity joined by '^'.
            string bestCharMeta = character.ID + "^" + character.Rarity;
            // Reads the show just set above, so the profile faction becomes its enum name, for
            // example "RAW".
            var faction = GetMySelectedShowType().ToString();
            profileSelectData.Init(level, _hugs, teamCount, bestCharMeta, faction);

            GameManager.Instance.MySaveData.Save(true, true);
            // PvE events fall back to EVENT_SHARDS and PvP events to VERSUS_SHARDS when the show
            // is neither RAW nor SMACKDOWN.
            SelectEventsForRewardOverride(eGameMode.PVE_EVENT, GetGachaTypeForMyShowType(GachaType.EVENT_SHARDS));
            SelectEventsForRewardOverride(eGameMode.PVP_EVENT, GetGachaTypeForMyShowType(GachaType.VERSUS_SHARDS));
            OverrideDailyRewards(GetGachaTypeForMyShowType(GachaType.PREMIUM_SHARDS), false);

            if (OnTeamSelectedEvent != null)
                OnTeamSelectedEvent();
        }
        else
        {
            Debug.LogError("Select Team Show Type Called but Active Team Config is NULL");
        }
    }

    /// <summary>
    /// A call with no argument binds to this overload and gives NONE when no config is active.
    /// </summary>
    public eShowType GetMySelectedShowType()
    {
        if (m_ActiveTeamConfig != null)
        {
            return m_ActiveTeamConfig.MySelectedShowType;
        }
        else
            return eShowType.NONE;
    }

    /// <summary>
    /// Callers check first: CheckForSavedActiveConfigExpiry tests for an active config, and the
    /// timer only exists while one does. PrintTeamConfig below dereferences the config.
    /// </summary>
    public void DisolveTeam()
    {
        Debug.LogError("Player Team System : Dissolve Team Called for ");
        // The revert and the expired-info capture both need the config and its selection, so they
        // must run before the config is cleared below.
        OverrideDailyRewards(GachaType.PREMIUM_SHARDS, true);
        SetExpiredTeamConfigInfo();
        m_ActiveTeamConfig.PrintTeamConfig();

        // Reports the selection still held, before it is cleared.
        RGA.Conclude_Faction(GetMySelectedShowType());

        m_ActiveTeamConfig = null;
        // Clearing the timer stops UpdateTeamSystemTimer from calling DisolveTeam again.
        m_TeamExpiryTimer = null;

        //Updating profileData
        var profileSelectData = GameManager.Instance.MyPlayerData.ProfileSelectData;
        int level = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
        long _hugs = GameManager.Instance.MyPlayerData.MyWallet.Hugs;
        int teamCount = GameManager.Instance.MyPlayerData.OwnedCharacters.Count;
        var character = GameManager.Instance.MyPlayerData.BestCharacter;
        string bestCharMeta = character.ID + "^" + character.Rarity;
        // The config is cleared by now, so the profile faction is saved as "NONE".
        var faction = GetMySelectedShowType().ToString();
        profileSelectData.Init(level, _hugs, teamCount, bestCharMeta, faction);

        GameManager.Instance.MySaveData.Save(true, true);

        if (OnTeamDisolveEvent != null)
            OnTeamDisolveEvent();
    }

    /// <summary>
    /// A call with no argument binds to the parameterless overload under C# overload resolution, so
    /// this one is reached only when a fallback is passed explicitly.
    /// </summary>
    public eShowType GetMySelectedShowType(eShowType a_ShowType = eShowType.NONE)
    {
        if (m_ActiveTeamConfig != null)
        {
            return m_ActiveTeamConfig.MySelectedShowType;
        }
        return a_ShowType;
    }

    /// <summary>
    /// Applies the show mapping only while the current event is flagged IsTeamSelect; otherwise it
    /// returns the default.
    /// </summary>
    public GachaType GetGachTypeForMyCurrentEvent(GachaType a_defaultGachaType)
    {
        if (m_ActiveTeamConfig == null)
            return a_defaultGachaType;

        var currentEvent = GameManager.Instance.CurrentEvent;
        if (currentEvent != null && currentEvent.IsTeamSelect)
        {
            return GetGachaTypeForMyShowType(a_defaultGachaType);
        }

        return a_defaultGachaType;
    }

    /// <summary>
    /// Maps the selection to a gacha type: RAW gives GachaType.RAW, SMACKDOWN gives
    /// GachaType.SMACKDOWN, and NONE or any other value returns the given default.
    /// </summary>
    public GachaType GetGachaTypeForMyShowType(GachaType a_defaultGachaType)
    {
        if (m_ActiveTeamConfig == null)
            return a_defaultGachaType;

        switch(m_ActiveTeamConfig.MySelectedShowType)
        {
            case eShowType.RAW:
            {
                return GachaType.RAW;
            }
            case eShowType.SMACKDOWN:
            {
                return GachaType.SMACKDOWN;
            }
        }

        return a_defaultGachaType;
    }

    /// <summary>
    /// A coroutine. It shows the choice popup only when a config is active, nothing is selected
    /// yet, and the config offers at least two show types.
    /// </summary>
    public IEnumerator CheckForTeamSelectPopupAfterNetworkError()
    {
        // The do-while yields at least one frame, then waits until no popup is active.
        do { yield return 0; } while (PopupManager.GetInstance.PopupActive);

        if (GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.GetMySelectedShowType() == eShowType.NONE 
            && m_ActiveTeamConfig != null)
        {
            var teams = GetMyActiveShowTypeList();

            if (teams != null && teams.Count >= 2)
            {
                Debug.LogError("Showing Team Select PopUp");

                PopupManager.GetInstance.ActivatePopUp<PanelPopupBrandEvent>("PanelPopupBrandEvent", "", 
                    delegate (string tag, PopupButtonClick button, System.Object obj)
                    {
                        PopUpBase pobBase = obj as PopUpBase;

                        // The left button picks teams[0] and the right picks teams[1], both with
                        // selection rewards. Any other button selects nothing but still resets the
                        // theme, reports and closes.
                        switch (button)
                        {
                            case PopupButtonClick.LeftButtonClick:
                            {
                                GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.SelectTeamShowType(teams[0], true);
                                break;
                            }
                            case PopupButtonClick.RightButtonClick:
                            {
                                GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.SelectTeamShowType(teams[1], true);
                                break;
                            }
                        }
                        UIManager.Instance.ResetTheme(true);
                        RGA.Choose_Faction(m_ActiveTeamConfig.MySelectedShowType);
                        pobBase.ClosePopup(true);
                        return;
                    }).ShowPopup();

                // Keeps the coroutine alive until the popup closes, so a caller yielding on it
                // resumes after the choice.
                do { yield return 0; } while (PopupManager.GetInstance.PopupActive);
            }
        }
    }

    /// <summary>
    /// Converts the config's end date into server seconds: current server seconds plus the seconds
    /// remaining. For example, 1000 now with the end 3600 s after CurrentDateTime gives 4600, and
    /// fractions are truncated by the cast.
    /// </summary>
    public void SetTeamSystemTimer()
    {
        if(m_ActiveTeamConfig != null)
        {
            m_TeamExpiryTimer = new BriviTecTimer();
            m_TeamExpiryTimer.TimeInSeconds = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds
                + (long)((m_ActiveTeamConfig.EndDateTime.Subtract(BriviTec.BriviTecMultiplayer.Instance.CurrentDateTime)).TotalSeconds);

            Debug.LogError("Timer Setup for " + m_TeamExpiryTimer.TimeInSeconds);
        }
    }
    /// <summary>
    /// Meant to be polled; it dissolves the team once UpdateTime returns zero or less.
    /// </summary>
    public void UpdateTeamSystemTimer()
    {
        if (m_TeamExpiryTimer != null)
        {
            long result = m_TeamExpiryTimer.UpdateTime();
            if (result <= 0)
            {
                DisolveTeam();
                Debug.LogError("Player Team System : Expired");
            }
        }
    }

    //Just to update rewards precisely
    public void OnNewEventsAdded()
    {
        // Newly added events get the same overrides as a selection. With no active config, the
        // defaults apply, so PvP EVENT_SHARDS items become VERSUS_SHARDS while PvE items keep
        // EVENT_SHARDS.
        SelectEventsForRewardOverride(eGameMode.PVE_EVENT, GetGachaTypeForMyShowType(GachaType.EVENT_SHARDS));
        SelectEventsForRewardOverride(eGameMode.PVP_EVENT, GetGachaTypeForMyShowType(GachaType.VERSUS_SHARDS));
    }

    /// <summary>
    /// Does nothing without an active config; DisolveTeam calls it before clearing the config.
    /// </summary>
    private void SetExpiredTeamConfigInfo()
    {
        if (m_ActiveTeamConfig != null)
        {
            Debug.LogError("Player Team System : Setting Expired Team configs ");
            m_strLastExpiredConfigID = m_ActiveTeamConfig.ConfigId;
            m_eLastExpiredShowType = m_ActiveTeamConfig.MySelectedShowType;
        }
    }

    private void ResetExpiredTeamConfigInfo()
    {
        m_strLastExpiredConfigID = string.Empty;
        m_eLastExpiredShowType = eShowType.NONE;
    }

    /// <summary>
    /// Both teams expired or disolved. When app reopens the team, this needs to be checked
    /// </summary>
    private void CheckForTeamRwdsForExpiredConfigs()
    {
        // Needs a remembered id and show plus a parsed file; otherwise nothing is granted and the
        // info is kept.
        if (!string.IsNullOrEmpty(m_strLastExpiredConfigID) && m_eLastExpiredShowType != eShowType.NONE 
            && m_ListTeamConfigs != null && m_ListTeamConfigs.Count > 0)
        {
            // Find returns the first config with that id, or null when the file no longer lists
            // it.
            PlayerTeamConfig expiredConfig = m_ListTeamConfigs.Find(x => x.ConfigId == m_strLastExpiredConfigID);

            // While the file declares no winner, the info stays pending for a later activation.
            if (expiredConfig != null && expiredConfig.WinShowTypeDeclared != eShowType.NONE)
            {
                // A declared winner equal to the player's last show earns the win reward; any
                // other declared show gets the lose reward.
                if (expiredConfig.WinShowTypeDeclared == m_eLastExpiredShowType)
                {
                    Reward winningRwd = GameManager.Instance.MyWareHouse.MyOverDriveRwdData.GetRewardForShowType_TeamWin(m_eLastExpiredShowType);
                    AddInboxRewardsForWinningExpiredConfig(winningRwd, m_eLastExpiredShowType);
                    Debug.LogError("Player Team System : Team Won = " + expiredConfig.WinShowTypeDeclared + " My Last Show type = " + m_eLastExpiredShowType + " My Last Config = " + m_strLastExpiredConfigID);

                    // The info is cleared and saved at once, so the same result is not granted
                    // twice.
                    ResetExpiredTeamConfigInfo();
                    GameManager.Instance.MySaveData.Save(true, true);
				}
				else
				{
                    Reward losingTeamRwd = GameManager.Instance.MyWareHouse.MyOverDriveRwdData.GetRewardForShowType_TeamLose(m_eLastExpiredShowType);
                    AddInboxMsgForLosingTeam(losingTeamRwd, m_eLastExpiredShowType);

					ResetExpiredTeamConfigInfo();
					GameManager.Instance.MySaveData.Save(true, true);
				}
            }
        }
    }

    /// <summary>
    /// Encodes each item as "category;type1;type2;quantity" and joins items with '~', then prefixes
    /// the result with "YES,,,,". Two items give "YES,,,,A;a;b;5~B;c;d;1". It returns the item
    /// count; an empty reward pushes nothing and returns 0.
    /// </summary>
    private int AddInboxRewardsForWinningExpiredConfig(Reward a_rwd, eShowType a_RwdShowType)
    {
        int rwdCount = 0;
        if (a_rwd.ItemList.Count > 0)
        {
            string rwdString = "";

            for (int i = 0; i < a_rwd.ItemList.Count; i++)
            {
                rwdString += a_rwd.ItemList[i].ItemCat.ToString() + ";";
                rwdString += InboxMessage.GetType1(a_rwd.ItemList[i].ItemCat, a_rwd.ItemList[i].SubType1) + ";";
                rwdString += InboxMessage.GetType2(a_rwd.ItemList[i].ItemCat, a_rwd.ItemList[i].SubType2)+ ";";
                rwdString += a_rwd.ItemList[i].Quantity.ToString();

                if (i != a_rwd.ItemList.Count - 1)
                {
                    rwdString += "~";
                }

                rwdCount++;
            }

            string data = "YES,,,," + rwdString;

            ZalreLia.InboxSystem.Reward inboxRwd = new ZalreLia.InboxSystem.Reward();
            inboxRwd.rewardName = ScriptLocalization.Get("k_TEAMSYSTEM_INBOX_RWD_TITLE");

            string rwdDescp = string.Empty;

            // Show types other than RAW and SMACKDOWN leave the description empty.
            switch (a_RwdShowType)
            {
                case eShowType.RAW:
                {
                    rwdDescp = string.Format(ScriptLocalization.Get("k_TEAMSYSTEM_INBOX_RWD_MSG"), ScriptLocalization.Get("k_SHOW_RAW"));
                    break;
                }
                case eShowType.SMACKDOWN:
                {
                    rwdDescp = string.Format(ScriptLocalization.Get("k_TEAMSYSTEM_INBOX_RWD_MSG"), ScriptLocalization.Get("k_SHOW_SMACKDOWN"));
                    break;
                }
            }

            inboxRwd.description = rwdDescp;

            inboxRwd.rewardData = data;
            InboxSystem.PushLocalRewardData(inboxRwd);

            if (OnInboxRewardsAdded != null)
                OnInboxRewardsAdded();
            // Callers save again with different flags after this returns.
            GameManager.Instance.MySaveData.Save(false, false);
        }

        return rwdCount;
    }

    /// <summary>
    /// Same encoding and return value as the win path; only the localization keys differ.
    /// </summary>
    private int AddInboxMsgForLosingTeam(Reward a_rwd, eShowType a_LoseShowType)
    {
        int rwdCount = 0;
        if (a_rwd.ItemList.Count > 0)
        {
            string rwdString = "";

            for (int i = 0; i < a_rwd.ItemList.Count; i++)
            {
                rwdString += a_rwd.ItemList[i].ItemCat.ToString() + ";";
                rwdString += InboxMessage.GetType1(a_rwd.ItemList[i].ItemCat, a_rwd.ItemList[i].SubType1) + ";";
                rwdString += InboxMessage.GetType2(a_rwd.ItemList[i].ItemCat, a_rwd.ItemList[i].SubType2) + ";";
                rwdString += a_rwd.ItemList[i].Quantity.ToString();

                if (i != a_rwd.ItemList.Count - 1)
                {
                    rwdString += "~";
                }

                rwdCount++;
            }

            string data = "YES,,,," + rwdString;

            ZalreLia.InboxSystem.Reward inboxRwd = new ZalreLia.InboxSystem.Reward();
            inboxRwd.rewardName = ScriptLocalization.Get("k_TEAMSYSTEM_LOSE_INBOX_MSG_TITLE");
            string rwdDescp = string.Empty;

            switch (a_LoseShowType)
            {
                case eShowType.RAW:
                {
                    rwdDescp = string.Format(ScriptLocalization.Get("k_TEAMSYSTEM_LOSE_INBOX_MSG"), ScriptLocalization.Get("k_SHOW_RAW"));
                    break;
                }
                case eShowType.SMACKDOWN:
                {
                    rwdDescp = string.Format(ScriptLocalization.Get("k_TEAMSYSTEM_LOSE_INBOX_MSG"), ScriptLocalization.Get("k_SHOW_SMACKDOWN"));
                    break;
                }
            }

            inboxRwd.description = rwdDescp;

            inboxRwd.rewardData = data;
            InboxSystem.PushLocalRewardData(inboxRwd);

            if (OnInboxRewardsAdded != null)
                OnInboxRewardsAdded();
            GameManager.Instance.MySaveData.Save(false, false);
        }

        return rwdCount;
    }

    /// <summary>
    /// Grants only while no show is selected yet, so a later re-selection never adds a second
    /// participation reward.
    /// </summary>
    public void AddTeamSelectionRewardsToInbox(eShowType _type)
    {
        eShowType _mySelectedShow = GetMySelectedShowType();

        if (_mySelectedShow == eShowType.NONE)
        {
            Reward rewardForTeamSelect = GameManager.Instance.MyWareHouse.MyOverDriveRwdData.GetRewardForShowType_TeamParticipate(_type);
            AddInboxRewardsForTeamSelect(rewardForTeamSelect, _type);
            Debug.LogError("Player Team System : My Selected Show type = " + _mySelectedShow + " My Current Config = " + m_strLastExpiredConfigID);
            GameManager.Instance.MySaveData.Save(true, true);
        }
    }

    /// <summary>
    /// Same encoding and return value as the win path, with the selection title and message keys.
    /// </summary>
    private int AddInboxRewardsForTeamSelect(Reward a_rwd, eShowType a_SelectedShowType)
    {
        int rwdCount = 0;
        if (a_rwd.ItemList.Count > 0)
        {
            string rwdString = "";

            for (int i = 0; i < a_rwd.ItemList.Count; i++)
            {
                rwdString += a_rwd.ItemList[i].ItemCat.ToString() + ";";
                rwdString += InboxMessage.GetType1(a_rwd.ItemList[i].ItemCat, a_rwd.ItemList[i].SubType1) + ";";
                rwdString += InboxMessage.GetType2(a_rwd.ItemList[i].ItemCat, a_rwd.ItemList[i].SubType2) + ";";
                rwdString += a_rwd.ItemList[i].Quantity.ToString();

                if (i != a_rwd.ItemList.Count - 1)
                {
                    rwdString += "~";
                }

                rwdCount++;
            }

            string data = "YES,,,," + rwdString;

            ZalreLia.InboxSystem.Reward inboxRwd = new ZalreLia.InboxSystem.Reward();
            inboxRwd.rewardName = ScriptLocalization.Get("k_TEAMSYSTEM_SELECT_INBOX_RWD_TITLE");
            string rwdDescp = string.Empty;

            switch (a_SelectedShowType)
            {
                case eShowType.RAW:
                    {
                        rwdDescp = string.Format(ScriptLocalization.Get("k_TEAMSYSTEM_SELECT_INBOX_RWD_MSG"), ScriptLocalization.Get("k_SHOW_RAW"));
                        break;
                    }
                case eShowType.SMACKDOWN:
                    {
                        rwdDescp = string.Format(ScriptLocalization.Get("k_TEAMSYSTEM_SELECT_INBOX_RWD_MSG"), ScriptLocalization.Get("k_SHOW_SMACKDOWN"));
                        break;
                    }
            }

            inboxRwd.description = rwdDescp;

            inboxRwd.rewardData = data;
            InboxSystem.PushLocalRewardData(inboxRwd);

            if (OnInboxRewardsAdded != null)
                OnInboxRewardsAdded();
            GameManager.Instance.MySaveData.Save(false, false);
        }

        return rwdCount;
    }
    #endregion

    #region Save Load Data
    public string Pack()
    {
        string s = string.Empty;
        if (m_ActiveTeamConfig != null && m_ActiveTeamConfig.MySelectedShowType != eShowType.NONE)
            s = m_ActiveTeamConfig.Pack();

        if (!string.IsNullOrEmpty(m_strLastExpiredConfigID)
            && m_eLastExpiredShowType != eShowType.NONE)
        {
            s += m_SaveDelimiter1[0];
            s += m_strLastExpiredConfigID + m_SaveDelimiter2[0] + m_eLastExpiredShowType.ToString();
        }

        return s;
    }

    /// <summary>
    /// a_data must be non-null, since Trim is called on it. Empty or whitespace data resets the
    /// active config and the expired info.
    /// </summary>
    public void LoadData(string a_data)
    {
        if (string.IsNullOrEmpty(a_data.Trim()))
        {
            Debug.LogError("Player Team Config not saved in SaveData. Active team config as NULL");
            m_ActiveTeamConfig = null;
            m_eLastExpiredShowType = eShowType.NONE;
            m_strLastExpiredConfigID = string.Empty;
            return;
        }

        Debug.LogError("Player Team System reading Save Data");
        // Parses the file if no configs were read yet; because of the Initialize guard, this has
        // no effect after an earlier call.
        if (m_ListTeamConfigs != null && m_ListTeamConfigs.Count < 1)
        {
            Initialize();
        }

        // StringSplitOptions.None keeps an empty first entry when no config was packed, so index 0
        // is always the config and index 1 the expired section.
        string[] strList = a_data.Trim().Split(m_SaveDelimiter1, System.StringSplitOptions.None);

        string _configstring = strList[0].Trim();
        if (!string.IsNullOrEmpty(_configstring))
        {
            // This new object is separate from the file list; UpdateSavedActiveTeamConfig later
            // matches it to the file entry by ConfigId.
            m_ActiveTeamConfig = new PlayerTeamConfig();
            m_ActiveTeamConfig.LoadData(_configstring);
        }

        if (strList.Length > 1)
        {
            string _lastExpiredData = strList[1].Trim();

            if (!string.IsNullOrEmpty(_lastExpiredData))
            {
                // Expects the section in the form "id#%show".
                var strList_lastExpiredData = _lastExpiredData.Split(m_SaveDelimiter2, System.StringSplitOptions.RemoveEmptyEntries);

                m_strLastExpiredConfigID = strList_lastExpiredData[0].Trim();
                // NONE is passed as the fallback for ParseEnum.
                m_eLastExpiredShowType = Utility.ParseEnum<eShowType>(eShowType.NONE, strList_lastExpiredData[1].Trim());
            }
        }
    }
    #endregion

    #region Reward Shards Mod
    /// <summary>
    /// Fetches events for the mode and team-select flag from EventManager; modes other than
    /// PVE_EVENT and PVP_EVENT are ignored.
    /// </summary>
    public void SelectEventsForRewardOverride(eGameMode a_gameMode, GachaType a_overrideShards, bool a_teamSelect = true)
    {
        List<EventData> eventList = GameManager.Instance.EventManager.GetEventsForTeamSelect(a_gameMode, a_teamSelect);

        if (eventList != null && eventList.Count > 0)
        {
            if (a_gameMode == eGameMode.PVE_EVENT)
            {
                OverrideAllRewardShards_PvE(eventList, a_overrideShards);
            }
            if (a_gameMode == eGameMode.PVP_EVENT)
            {
                OverrideAllRewardShards_PvP(eventList, a_overrideShards);
            }
        }
    }

    /// <summary>
    /// GachaType.MAX marks "not given" and is replaced with the selected show's type, falling back
    /// to EVENT_SHARDS. Nothing happens until a show is chosen.
    /// </summary>
    public void OverrideRewardsForPvE_Event(EventData a_event, GachaType a_overrideShards = GachaType.MAX)
    {
        if (m_ActiveTeamConfig != null && m_ActiveTeamConfig.MySelectedShowType != eShowType.NONE)
        {
            if (a_overrideShards == GachaType.MAX)
                a_overrideShards = GetGachaTypeForMyShowType(GachaType.EVENT_SHARDS);

            OverrideRewardsForPvEEvent(a_event, a_overrideShards);
        }
    }

    private void OverrideAllRewardShards_PvE(List<EventData> a_events, GachaType a_overrideShards)
    {
        for (int i = 0; i < a_events.Count; i++)
        {
            // Each event's mode data is converted with this system before its rewards are
            // rewritten.
            a_events[i].modeData.ConvertEventTo(this);
            OverrideRewardsForPvEEvent(a_events[i], a_overrideShards);
        }
    }

    private void OverrideRewardsForPvEEvent(EventData a_event, GachaType a_overrideShards)
    {
        if (a_event.m_episodeData == null) //This check is required to skip obsolete events, there is no episode data with it.
        {
            return;
        }

        // Walks every difficulty's difficulty and completion rewards, every node reward, and each
        // fight's reward and belt-bonus reward.
        for (int i = 0; i < a_event.m_episodeData.m_difficulty.Count; i++)
        {
            Override_Difficulty_Rewards(a_event.m_episodeData.m_difficulty[i], a_overrideShards);
            Override_Completion_Rewards(a_event.m_episodeData.m_difficulty[i], a_overrideShards);

            for (int j = 0; j < a_event.m_episodeData.m_difficulty[i].Nodes.Count; j++)
            {
                Override_Node_Rewards(a_event.m_episodeData.m_difficulty[i].Nodes[j], a_overrideShards);

                for (int k = 0; k < a_event.m_episodeData.m_difficulty[i].Nodes[j].m_nodeFightList.Count; k++)
                {
                    Override_Fight_Rewards(a_event.m_episodeData.m_difficulty[i].Nodes[j].m_nodeFightList[k], a_overrideShards);
                    Override_Fight_BeltBonus_Rewards(a_event.m_episodeData.m_difficulty[i].Nodes[j].m_nodeFightList[k], a_overrideShards);
                }
            }
        }
    }

    private void Override_Difficulty_Rewards(EpisodeDifficulty a_difficulty, GachaType a_overrideShards)
    {
        OverrideGachaShards(a_difficulty.m_difficultyReward, a_overrideShards);
    }

    private void Override_Completion_Rewards(EpisodeDifficulty a_difficulty, GachaType a_overrideShards)
    {
        OverrideGachaShards(a_difficulty.m_completionReward, a_overrideShards);
    }

    private void Override_Node_Rewards(EpisodeNode a_episodeNode, GachaType a_overrideShards)
    {
        OverrideGachaShards(a_episodeNode.m_nodeReward, a_overrideShards);
    }

    private void Override_Fight_Rewards(NodeFight a_nodeFight, GachaType a_overrideShards)
    {
        OverrideGachaShards(a_nodeFight.m_reward, a_overrideShards);
    }

    private void Override_Fight_BeltBonus_Rewards(NodeFight a_nodeFight, GachaType a_overrideShards)
    {
        OverrideGachaShards(a_nodeFight.m_beltBonusReward, a_overrideShards);
    }

    private void OverrideAllRewardShards_PvP(List<EventData> a_events, GachaType a_overrideShards)
    {
        for (int i = 0; i < a_events.Count; i++)
        {
            a_events[i].modeData.ConvertEventTo(this);
            Override_PvP_Rewards(a_events[i].rankRewards, a_overrideShards);
            Override_PvP_Rewards(a_events[i].progressRewards, a_overrideShards);
        }
    }

    /// <summary>
    /// Null or empty lists are skipped.
    /// </summary>
    public void Override_PvP_Rewards(List<RwdData> a_rwdList, GachaType a_overrideShards)
    {
        if (a_rwdList != null && a_rwdList.Count > 0)
        {
            for (int i = 0; i < a_rwdList.Count; i++)
            {
                OverrideGachaShards(a_rwdList[i], a_overrideShards);
            }
        }
    }

    /// <summary>
    /// Only GACHA_SHARDS and GACHA items change. EVENT_SHARDS becomes the override, and
    /// DORTEDEX_LEGENDS_EVENT_SHARDS becomes DORTEDEX_LEGENDS_SMACKDOWN_SHARDS only when the
    /// override is SMACKDOWN. A replaced item no longer matches EVENT_SHARDS, so later calls leave
    /// it as it is.
    /// </summary>
    private void OverrideGachaShards(Reward a_reward, GachaType a_overrideShards)
    {
        if (a_reward == null)
        {
            return;
        }

        for (int i = 0; i < a_reward.ItemList.Count; i++)
        {
            if (a_reward.ItemList[i].ItemCat == eItemCategory.GACHA_SHARDS)
            {
                if (a_reward.ItemList[i].SubType1 == (int)GachaType.EVENT_SHARDS)
                {
                    a_reward.ItemList[i].SubType1 = (int)a_overrideShards;
                }
                
                if(a_reward.ItemList[i].SubType1 == (int)GachaType.DORTEDEX_LEGENDS_EVENT_SHARDS)
                {
                    if(a_overrideShards == GachaType.SMACKDOWN)
                        a_reward.ItemList[i].SubType1 = (int)GachaType.DORTEDEX_LEGENDS_SMACKDOWN_SHARDS;
                }
            } 

            if (a_reward.ItemList[i].ItemCat == eItemCategory.GACHA)
            {
                if (a_reward.ItemList[i].SubType1 == (int)GachaType.EVENT_SHARDS)
                {
                    a_reward.ItemList[i].SubType1 = (int)a_overrideShards;
                }
    
                if(a_reward.ItemList[i].SubType1 == (int)GachaType.DORTEDEX_LEGENDS_EVENT_SHARDS)
                {
                    if(a_overrideShards == GachaType.SMACKDOWN)
                        a_reward.ItemList[i].SubType1 = (int)GachaType.DORTEDEX_LEGENDS_SMACKDOWN_SHARDS;
                }
            }
        }
    }

    /// <summary>
    /// Same rewrite as the Reward overload, applied to the RwdData.Rewards list.
    /// </summary>
    private void OverrideGachaShards(RwdData a_reward, GachaType a_overrideShards)
    {
        if (a_reward == null)
        {
            return;
        }

        for (int i = 0; i < a_reward.Rewards.Count; i++)
        {
            if (a_reward.Rewards[i].ItemCat == eItemCategory.GACHA_SHARDS)
            {
                if (a_reward.Rewards[i].SubType1 == (int)GachaType.EVENT_SHARDS)
                {
                    a_reward.Rewards[i].SubType1 = (int)a_overrideShards;
                }
    
                if(a_reward.Rewards[i].SubType1 == (int)GachaType.DORTEDEX_LEGENDS_EVENT_SHARDS)
                {
                    if(a_overrideShards == GachaType.SMACKDOWN)
                        a_reward.Rewards[i].SubType1 = (int)GachaType.DORTEDEX_LEGENDS_SMACKDOWN_SHARDS;
                }
            }

            if (a_reward.Rewards[i].ItemCat == eItemCategory.GACHA)
            {
                if (a_reward.Rewards[i].SubType1 == (int)GachaType.EVENT_SHARDS)
                {
                    a_reward.Rewards[i].SubType1 = (int)a_overrideShards;
                }
            
                if(a_reward.Rewards[i].SubType1 == (int)GachaType.DORTEDEX_LEGENDS_EVENT_SHARDS)
                {
                    if(a_overrideShards == GachaType.SMACKDOWN)
                        a_reward.Rewards[i].SubType1 = (int)GachaType.DORTEDEX_LEGENDS_SMACKDOWN_SHARDS;
                }
            }
        }
    }

    /// <summary>
    /// Same rewrite applied to a fight's PvP reward list, using VERSUS_SHARDS as the fallback. It
    /// runs only with a chosen show and a non-empty list.
    /// </summary>
    public void OverrideFightRewardsForPvP_Event(List<RewardItem> a_reward)
    {
        if (m_ActiveTeamConfig != null && m_ActiveTeamConfig.MySelectedShowType != eShowType.NONE &&
            a_reward != null && a_reward.Count > 0)
        {
            GachaType _gachaType = GetGachaTypeForMyShowType(GachaType.VERSUS_SHARDS);

            for (int i = 0; i < a_reward.Count; i++)
            {
                if(a_reward[i].ItemCat == eItemCategory.GACHA_SHARDS)
                {
                    if (a_reward[i].SubType1 == (int)GachaType.EVENT_SHARDS)
                    {
                        a_reward[i].SubType1 = (int)_gachaType;
                    }
                    
                    if(a_reward[i].SubType1 == (int)GachaType.DORTEDEX_LEGENDS_EVENT_SHARDS)
                    {
                        if(_gachaType == GachaType.SMACKDOWN)
                        a_reward[i].SubType1 = (int)GachaType.DORTEDEX_LEGENDS_SMACKDOWN_SHARDS;
                    }
                } 
    
                if (a_reward[i].ItemCat == eItemCategory.GACHA)
                {
                    if (a_reward[i].SubType1 == (int)GachaType.EVENT_SHARDS)
                    {
                        a_reward[i].SubType1 = (int)_gachaType;
                    }
                    
                    if(a_reward[i].SubType1 == (int)GachaType.DORTEDEX_LEGENDS_EVENT_SHARDS)
                    {
                        if(_gachaType == GachaType.SMACKDOWN)
                        a_reward[i].SubType1 = (int)GachaType.DORTEDEX_LEGENDS_SMACKDOWN_SHARDS;
                    }
                }
            }
        }
    }
    #endregion

    #region Daily Reward
    /// <summary>
    /// Applies or reverts the shard override on every unclaimed reward of every daily reward
    /// manager; claimed rewards are skipped. It requires a chosen show, which is why DisolveTeam
    /// calls it before clearing the config.
    /// </summary>
    public void OverrideDailyRewards(GachaType a_overrideShards, bool a_revert)
    {
        if (m_ActiveTeamConfig != null && m_ActiveTeamConfig.MySelectedShowType != eShowType.NONE)
        {
            for (int i = 0; i < RG_DailyReward.Instance.DailyRewardManager.Count; i++)
            {
                for (int j = 0; j < RG_DailyReward.Instance.DailyRewardManager[i].RewardsList.Count; j++)
                {
                    if (a_revert)
                    {
                        if (RG_DailyReward.Instance.DailyRewardManager[i].RewardsList[j].status == RG_DailyRewards.RewardStatus.CLAIMED)
                            continue;

                    Revert_DailyRewards(RG_DailyReward.Instance.DailyRewardManager[i].RewardsList[j].RewardItem, a_overrideShards);
                }
                    else
                    {
                        if (RG_DailyReward.Instance.DailyRewardManager[i].RewardsList[j].status == RG_DailyRewards.RewardStatus.CLAIMED)
                            continue;

                    OverrideGachaShards_DailyRewards(RG_DailyReward.Instance.DailyRewardManager[i].RewardsList[j].RewardItem, a_overrideShards);
                }
            }
        }
    }
	}

    /// <summary>
    /// Only GACHA_SHARDS items with subtype CHEST_SHARDS change. With RAW selected, callers pass
    /// GetGachaTypeForMyShowType(PREMIUM_SHARDS), which is GachaType.RAW, so those items become
    /// RAW.
    /// </summary>
    private void OverrideGachaShards_DailyRewards(RewardItem a_rewardItem, GachaType a_overrideShards)
    {
        if(a_rewardItem == null)
        {
            return;
        }

        if (a_rewardItem.ItemCat == eItemCategory.GACHA_SHARDS && a_rewardItem.SubType1 == (int)GachaType.CHEST_SHARDS)
        {
            a_rewardItem.SubType1 = (int)a_overrideShards;
        }
    }

    /// <summary>
    /// Items whose subtype equals the selected show's mapped type are set to a_revertShards.
    /// DisolveTeam passes PREMIUM_SHARDS, so a RAW item becomes PREMIUM_SHARDS.
    /// </summary>
    private void Revert_DailyRewards(RewardItem a_rewardItem, GachaType a_revertShards)
    {
        if (a_rewardItem == null)
        {
            return;
        }

        if (a_rewardItem.ItemCat == eItemCategory.GACHA_SHARDS && a_rewardItem.SubType1 == (int)GetGachaTypeForMyShowType(a_revertShards))
        {
            a_rewardItem.SubType1 = (int)a_revertShards;
        }
    }
    #endregion
}
