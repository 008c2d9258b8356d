/*
 * Holds static configuration for the Playblazer game server connection and applies it to one
 * PBManager component, which it creates on a new GameObject. Callers set the static properties
 * first and then call Init. Init's constructor calls CreatePBManager and copies in the poll
 * settings, device id, game id and build version. Setting a property later only changes its static
 * field: this class copies the app id, key, sandbox flag and logging flag into the manager only in
 * CreatePBManager, and the poll settings only in the constructor. League URLs are chosen between
 * sandbox and live each time they are read. Inventory objects live in static fields and are
 * created lazily.
 */
using UnityEngine;
using Playblazer;
using System.Collections.Generic;

using ZalreLia;
using ZalreLia.Utilities;

// Wrapper on top of playblazer game server
namespace BriviTec
{
    public class RG_ServerLayer
    {
        /// <summary>
        /// When false, the constructor skips all setup, so Init still creates the instance but no
        /// PBManager exists unless CreatePBManager is called directly; Server then reports STAGING
        /// and ServerUrl an empty string.
        /// </summary>
        private static bool bEnabled =true;

        public enum DisplayName
        {
            UserName,
            FirstName,
            FirstName_LastName,
            Email,
            Default,
            Max
        }

        /// <summary>
        /// Set by Init and null until then, so Instance returns null before Init runs.
        /// </summary>
        private static RG_ServerLayer instance;
        /// <summary>
        /// Shared by all static members; CreatePBManager creates it at most once and reconfigures
        /// the same component on every later call.
        /// </summary>
        private static PBManager playblazerManager = null;

        /// <summary>
        /// Copied into the manager by CreatePBManager, so AppId and SecretKey must be set before
        /// Init for the first configuration to use them.
        /// </summary>
        protected static string appId = "YOUR_APP_ID";
        protected static string secretKey = "YOUR_SECRET_KEY";

        /// <summary>
        /// Each league endpoint has a sandbox and a live variant; the RunningLeaguesUrl_RG,
        /// UpcomingLeaguesUrl_RG and CompletedLeaguesUrl_RG getters choose between them from
        /// bSandbox at read time.
        /// </summary>
        protected static string upcomingLeagueUrl_RG_Sandbox = "http://staging.league-api.example/leagueapi/fetchUpcomingLeague";
        protected static string upcomingLeagueUrl_RG_Live = "http://league.league-api.example/leagueapi/fetchUpcomingLeague";

        protected static string runningLeagueUrl_RG_Sandbox = "http://staging.league-api.example/leagueapi/fetchRunningLeague";
        protected static string runningLeagueUrl_RG_Live = "http://league.league-api.example/leagueapi/fetchRunningLeague";

        protected static string completedLeagueUrl_RG_Sandbox = "http://staging.league-api.example/leagueapi/fetchExpiredLeague";
        protected static string completedLeagueUrl_RG_Live = "http://league.league-api.example/leagueapi/fetchExpiredLeague";

        protected static string currentTimeUrl_RG = "https://time.league-api.example/ServerTime/currentTimeGMT.php";

        protected static string globalLeaderboardId = "YOUR_LEADERBOARD_ID";

        /// <summary>
        /// Filled by the constructor from DeviceInfoManager and PluginsManager unless the layer is
        /// disabled; the RG_ setters can overwrite them at any time.
        /// </summary>
        protected static string gameID = string.Empty;
        protected static string deviceID = string.Empty;
        protected static string version = string.Empty;  
        protected static bool bUseRunningLeagues_RG = true;
        protected static bool bUseUpcomingLeagues_RG = true;
        protected static bool bUseCompletedLeagues_RG = true;

        // Notification config
        protected static int notificationPollInterval = 120;
        /// <summary>
        /// The constructor copies the notification settings into the manager, so changes made after
        /// Init do not reach it.
        /// </summary>
        protected static int notificationMsgLimit = 50;

        //{Clan activity params
        protected static int clanActivityInterval = 30;
        /// <summary>
        /// Like the notification settings, the constructor copies these into
        /// clanActivityPollConfig, so later changes stay in this class only.
        /// </summary>
        protected static int clanActivityMagLimit = 10;
        //}Clan activity params

        // Time Sync configs
        protected static bool bAutoSyncTime = true;
        protected static int syncDurationSec = 300;

        //Display NAme
        protected static DisplayName displayName = DisplayName.Default;

        protected static bool bEnableLogs = true;

        protected static string profanityReplaceStr ="#####";

        // Chat connection config
        protected static int retry_count = 3;
        /// <summary>
        /// Defaults for the manager's connection settings. CreatePBManager overwrites them from
        /// PB_CONNECTION_RETRY_COUNT and PB_CONNECTION_TIMEOUT when those variables are set, and
        /// the overwritten values persist across calls.
        /// </summary>
        protected static int connect_timeout = 13;

        /// <summary>
        /// CreatePBManager sets this to true when PB_SHOW_SERVER is "1"; this class never resets it
        /// to false.
        /// </summary>
        public static bool bShowInfo;

        /// <summary>
        /// CreatePBManager reads this to pick the manager environment, and the league URL getters
        /// read it on every call.
        /// </summary>
        protected static bool bSandbox;
        protected static bool bEnableChat;
        protected static bool bEnableGifting;
        protected static bool bIgnoreUserNameCase;

        #region ClanConstants
        public const string ClanSpecificChatChannelPrefix = "<clan_id>";
        #endregion

        #region PBInventory_Variables
        //Inventory
        static PBInventory PB_globalInventory;
        static PBUserInventory PB_userInventory;
        #endregion

         #region Info_String
        /// <summary>
        /// Stays null unless PB_SHOW_SERVER is "1" when CreatePBManager runs.
        /// </summary>
        static string infoStr;
        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public RG_ServerLayer()
        {
            // CreatePBManager must run first because the following lines dereference
            // playblazerManager.
            if (bEnabled)
            {
                CreatePBManager();
                RG_ServerLayer.playblazerManager.notification_poll_interval = notificationPollInterval;
                playblazerManager.notification_msg_limit = notificationMsgLimit;
                playblazerManager.clanActivityPollConfig.pollInterval = clanActivityInterval;
                playblazerManager.clanActivityPollConfig.pollSize = clanActivityMagLimit;
                // version is read only after CreatePBManager, so an info string built during that
                // first call holds whatever version contained before this line.
                deviceID = DeviceInfoManager.GetDeviceUniqueIdentifier();
                gameID = PluginsManager.gameId;
                version = DeviceInfoManager.GetBuildVersion();
            }
        }

        public static void Init()
        {
            // Repeat calls keep the first instance, so settings changed after the first call never
            // pass through the constructor again.
            if(instance == null)
            {
                instance = new RG_ServerLayer();
            }
        }

        public static RG_ServerLayer Instance
        {
            get
            {
                return instance;
            }
        }

        public static bool ShouldMigrate { get; private set; }

        public static bool Migrating { get; private set; }

        #region PBManagerHelpers
        /// <summary>
        /// On repeated calls this reconfigures the existing manager instead of creating a second
        /// GameObject, re-reading the plugin variables and reapplying the static settings each
        /// time.
        /// </summary>
        public static PBManager CreatePBManager()
        {
            if (playblazerManager == null)
            {
                GameObject _object = new GameObject("PBManager");  
                playblazerManager = _object.AddComponent<PBManager>();                  
            }

            // The built-in base URLs are set first so that PB_SANDBOX_BASE_URL and
            // PB_PRODUCTION_BASE_URL below can override them; an empty or missing variable keeps
            // the built-in one.
            playblazerManager.SetBaseUrl(ENVIRONMENT.STAGING, "http://sandbox.api.league-api.example/v1/app");            
            playblazerManager.SetBaseUrl(ENVIRONMENT.PRODUCTION, "https://api.league-api.example/v1/app");

            string sanboxUrl = PluginsManager.GetVariableValue("PB_SANDBOX_BASE_URL");
            string productionUrl = PluginsManager.GetVariableValue("PB_PRODUCTION_BASE_URL");
            string use_http = PluginsManager.GetVariableValue("PB_USE_HTTP");
            string _retry_count = PluginsManager.GetVariableValue("PB_CONNECTION_RETRY_COUNT");
            string _connect_timeout = PluginsManager.GetVariableValue("PB_CONNECTION_TIMEOUT");

            // System.Convert.ToInt32 throws for non-numeric text such as "3s", so a malformed
            // variable stops the rest of this method from running.
            if (!string.IsNullOrEmpty(_retry_count))
                retry_count = System.Convert.ToInt32(_retry_count);
            if (!string.IsNullOrEmpty(_connect_timeout))
                connect_timeout = System.Convert.ToInt32(_connect_timeout);

            playblazerManager.connectionSettings.retryCount = retry_count;
            playblazerManager.connectionSettings.connectTimeout = connect_timeout;

            // This only ever turns use_http on; any value other than "1" leaves the previous
            // static setting as it was.
            if (!string.IsNullOrEmpty(use_http) && use_http == "1")
                PBManager.use_http = true;
            
            if (!string.IsNullOrEmpty(sanboxUrl))
                playblazerManager.SetBaseUrl(ENVIRONMENT.STAGING, sanboxUrl);
            
            if (!string.IsNullOrEmpty(productionUrl))
                playblazerManager.SetBaseUrl(ENVIRONMENT.PRODUCTION, productionUrl);

            playblazerManager.app_id = appId;
            playblazerManager.secret_key = secretKey;
            // The environment is fixed here from bSandbox. Changing IsSandbox later does not reach
            // the manager until this method runs again, although the league URL getters follow it
            // immediately.
            playblazerManager.env = bSandbox ? ENVIRONMENT.STAGING : ENVIRONMENT.PRODUCTION;
            PBManager.debug_output = bEnableLogs;
            playblazerManager.runtimePlatform = RunTimePlatform;

            string variable = PluginsManager.GetVariableValue("PB_SHOW_SERVER");
            if (variable == "1")
            {
                bShowInfo = true;
                // With the default settings the last line reads "timeout 13 retryCount 3"; the
                // first line holds the version and the environment name, the second the base URL.
                infoStr = string.Format("{0} {1}\n{2}\ntimeout {3} retryCount {4}",version, playblazerManager.env.ToString(), playblazerManager.BaseURL,connect_timeout,retry_count);
            }

            // Only the global inventory is created here; the user inventory needs a PBUser and
            // comes from InitInventory.
            if (PB_globalInventory == null)
                PB_globalInventory = new PBInventory();

            // The final base URL is reported as an analytics event unless RGA.BlockAllRGA is set.
            if (!RGA.BlockAllRGA)
            {
                ZalreLiaManager.SendAnalyticsEvent("SERVER_BASE_URL", playblazerManager.BaseURL);
            }

            return playblazerManager;
        }

        /// <summary>
        /// Creates each inventory only when it is missing. A second call with a different user
        /// keeps the first user's inventory until ClearInventory resets both, and a null user
        /// leaves PBUserInventory null.
        /// </summary>
        public static void InitInventory(PBUser user)
        {
            if (PB_globalInventory == null)
                PB_globalInventory = new PBInventory();

            if (PB_userInventory == null && user!=null)
                PB_userInventory = new PBUserInventory(user);
        }

        /// <summary>
        /// After this, both inventory getters return null until InitInventory recreates them;
        /// CreatePBManager recreates only the global one.
        /// </summary>
        public static void ClearInventory()
        {
            PB_globalInventory = null;
            PB_userInventory = null;
        }

        /// <summary>
        /// Gets the run time platform. used to identify requests coming from mobile/ browser
        /// </summary>
        /// <value>The RunTimePlatform.</value>
        public static PBRuntimePlatform RunTimePlatform
        {
            // Always Unity; CreatePBManager assigns it as the manager's runtime platform.
            get { return PBRuntimePlatform.Unity; }
        }
        #endregion

        #region Setters
        
        /// <summary>
        /// Read only by the constructor, so it must be set before Init to take effect.
        /// </summary>
        public static bool IsEnabled
        {
            get { return bEnabled; }
            set { bEnabled = value; }
        }

        public static bool IsLoggingEnabled
        {
            get { return bEnableLogs; }
            set { bEnableLogs = value; }
        }

        public static bool IsUsingRunningLeagues_RG
        {
            get { return bUseRunningLeagues_RG; }
            set { bUseRunningLeagues_RG = value; }
        }

        public static bool IsUsingUpcomingLeagues_RG
        {
            get { return bUseUpcomingLeagues_RG; }
            set { bUseUpcomingLeagues_RG = value; }
        }

        public static bool IsUsingCompletedLeagues_RG
        {
            get { return bUseCompletedLeagues_RG; }
            set { bUseCompletedLeagues_RG = value; }
        }

        /// <summary>
        /// Must be set before Init, or before a later CreatePBManager call, to choose the manager's
        /// environment; the league URL getters read it directly.
        /// </summary>
        public static bool IsSandbox
        {
            get { return bSandbox; }
            set { bSandbox = value; }
        }

        public static bool IgnoreUserNameCase
        {
            get { return bIgnoreUserNameCase; }
            set { bIgnoreUserNameCase = value; }
        }

        #region Time
        public static bool IsAutoSyncTime
        {
            get { return bAutoSyncTime; }
            set { bAutoSyncTime = value; }
        }
        /// <summary>
        /// Gets or sets the duration of the automatic sync.
        /// </summary>
        /// <value>The duration of the automatic sync.</value>
        public static int AutoSyncDuration
        {
            get { return syncDurationSec; }
            set { syncDurationSec = value; }
        }
        #endregion

        #region Chat
        public static bool IsChatEnabled
        {
            get { return bEnableChat; }
            set { bEnableChat = value; }
        }

        public static List<string> DefaultChatChannels { get; set; }
        #endregion

        #region GIFTING
        /// <summary>
        /// Gets or sets the is giftable. When True, User able to accept/reject gifts.
        /// </summary>
        /// <value><c>true</c> if [is giftablec]; otherwise, <c>false</c>.</value>
        public static bool IsGiftingEnabled
        {
            get { return bEnableGifting; }
            set { bEnableGifting = value; }
        }
        #endregion

        #region RG_Leagues
        /// <summary>
        /// For example, with IsSandbox true this returns whatever value was last assigned through
        /// RunningLeaguesUrl_RG_Sandbox.
        /// </summary>
        public static string RunningLeaguesUrl_RG
        {
            get { return bSandbox ? runningLeagueUrl_RG_Sandbox : runningLeagueUrl_RG_Live; }
        }

        public static string UpcomingLeaguesUrl_RG
        {
            get { return bSandbox ? upcomingLeagueUrl_RG_Sandbox : upcomingLeagueUrl_RG_Live; }
        }

        public static string CompletedLeaguesUrl_RG
        {
            get { return bSandbox ? completedLeagueUrl_RG_Sandbox : completedLeagueUrl_RG_Live; }
        }

        public static string CurrentTimeUrl_RG
        {
            get { return currentTimeUrl_RG; }
            set { currentTimeUrl_RG = value; }
        }

        public static string UpcomingLeaguesUrl_RG_Sandbox
        {
            get { return upcomingLeagueUrl_RG_Sandbox; }
            set { upcomingLeagueUrl_RG_Sandbox = value; }
        }

        public static string UpcomingLeaguesUrl_RG_Live
        {
            get { return upcomingLeagueUrl_RG_Live; }
            set { upcomingLeagueUrl_RG_Live = value; }
        }

        public static string RunningLeaguesUrl_RG_Sandbox
        {
            get { return runningLeagueUrl_RG_Sandbox; }
            set { runningLeagueUrl_RG_Sandbox = value; }
        }

        public static string RunningLeaguesUrl_RG_Live
        {
            get { return runningLeagueUrl_RG_Live; }
            set { runningLeagueUrl_RG_Live = value; }
        }

        public static string CompletedLeaguesUrl_RG_Sandbox
        {
            get { return completedLeagueUrl_RG_Sandbox; }
            set { completedLeagueUrl_RG_Sandbox = value; }
        }

        public static string CompletedLeaguesUrl_RG_Live
        {
            get { return completedLeagueUrl_RG_Live; }
            set { completedLeagueUrl_RG_Live = value; }
        }
        #endregion

        public static string GlobalLeaderboardId
        {
            get { return globalLeaderboardId; }
            set { globalLeaderboardId = value; }
        }

        #region NotificationConfig

        /// <summary>
        /// Changing this after Init does not update the manager, which received the value in the
        /// constructor.
        /// </summary>
        public static int NotificationPollInterval
        {
            get { return notificationPollInterval; }
            set { notificationPollInterval = value; }
        }

        public static int NotificationPollMsgLimit
        {
            get { return notificationMsgLimit; }
            set { notificationMsgLimit = value; }
        }
        #endregion

        #region ClanActivityConfig

        public static int ClanActivityPollInterval
        {
            get { return clanActivityInterval; }
            set { clanActivityInterval = value; }
        }

        public static int ClanActivityPollMsgLimit
        {
            get { return clanActivityMagLimit; }
            set { clanActivityMagLimit = value; }
        }
        #endregion

        public static DisplayName DisplayNameSetting { get { return displayName; } set { displayName = value; } }
        public static string RG_GameID
        {
            get { return gameID; }
            set { gameID = value; }
        }
        public static string RG_DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }
        public static string RG_Version
        {
            get { return version; }
            set { version = value; }
        }

        public static string AppId
        {
            get { return appId; }
            set { appId = value; }
        }

        public static string SecretKey
        {
            get { return secretKey; }
            set { secretKey = value; }
        }
        #endregion

        #region Getters
        /// <summary>
        /// Returns STAGING when no manager exists, which includes the case where IsEnabled was
        /// false at Init, so STAGING alone does not show that sandbox was chosen.
        /// </summary>
        public static ENVIRONMENT Server
        {
            get
            {
                if (playblazerManager != null)
                {
                    return playblazerManager.env;
                }
                else
                    return ENVIRONMENT.STAGING;
            }
        }

        /// <summary>
        /// Empty when no manager exists; otherwise the manager's base URL after any variable
        /// overrides.
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                if (playblazerManager != null)
                {
                    return playblazerManager.BaseURL;
                }
                else
                    return string.Empty;
            }
        }

        public static PBInventory PBGlobalInventory
        {
            get
            {
                return PB_globalInventory;
            }
        }

        public static PBUserInventory PBUserInventory
        {
            get
            {
                return PB_userInventory;
            }
        }

        /// <summary>
        /// Gets or sets the profanity replace string.
        /// </summary>
        /// <value>The profanity replace string.</value>
        public static string ProfanityReplaceBy
        {
            get { return profanityReplaceStr; }
            set { profanityReplaceStr = value; }
        }

        /// <summary>
        /// Null until CreatePBManager runs with PB_SHOW_SERVER set to "1"; later runs without that
        /// variable keep the last string.
        /// </summary>
        public static string InfoStr
        {
            get
            {
                return infoStr;
            }
        }

        #endregion
    }
}
