/*
 * Turns the game's requests into PBManager, GroupClan and RG_ServerLayer calls, and its static
 * Action fields are the events the rest of the game listens to for replies. Awake keeps the first
 * component alive across scenes and calls RegisterEventHandlers once. OnDestroy removes that
 * component's handlers by reflection. Call Initialize first, then log in before using the calls
 * that read UserName, ClanId or CurrentPlayer, since these depend on the logged-in player.
 * SetPlayer turns a profile into CurrentPlayer, saves the login and starts the inventory, chat and
 * clan requests. Several requests mark their tag with a fixed prefix, such as SELECT_OPPONENT or
 * DEVICE_LOGINS, so their replies can be told from others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Playblazer;
using UnityEngine;
using GroupClan = com.rg.groups.Clan;

namespace BriviTec
{
    /// <summary>
    /// The requests of the game to its server and the game's events that carry the replies.
    /// </summary>
    public partial class BriviTecMultiplayer : MonoBehaviour
    {
        public enum RG_LeagueStatus { None, UpComing, Started, Completed }
        /// <summary>
        /// SaveLogin stores one of these, and SetPlayer only ever saves Guest or UserName.
        /// </summary>
        public enum RG_Login_Type { Guest, UserName, Facebook }
        public enum RG_Result_Type { Win, Loss, Draw }

        /// <summary>
        /// PlayerPrefs key of the JSON login that SavedLogin reads, SaveLogin writes and Logout
        /// deletes.
        /// </summary>
        const string LOGIN_KEY = "RG_SAVED_LOGIN";
        /// <summary>
        /// Set by Awake to the surviving component and cleared by OnDestroy. Instance and the
        /// static helpers read it, so they see null before Awake or after the object is destroyed.
        /// </summary>
        static BriviTecMultiplayer instance;
        /// <summary>
        /// timeOffset is added to the device clock in TimeInSeconds. timeAsked is the device time
        /// at which Initialize asked the server, the base the offset is measured from.
        /// </summary>
        long timeOffset, timeAsked;
        /// <summary>
        /// Kept alongside CurrentPlayer.clan; SetPlayer clears both together.
        /// </summary>
        RG_Clan clan;
        string[] sessionTags = new string[0];
        /// <summary>
        /// Only the latest Initialize call's callback is kept, so a second call before the reply
        /// replaces the first.
        /// </summary>
        Action<bool> initCallback;

        public static BriviTecMultiplayer Instance { get { return instance; } }
        public static bool IsInitialized { get; private set; }
        public static bool IsPollNotificationsActive { get; private set; }
        public static string UserName
        {
            get
            {
                // Empty, never null, when there is no instance or no logged-in player, so callers
                // that build tags or requests from it do not throw.
                return instance != null && instance.CurrentPlayer != null ? instance.CurrentPlayer.userName : string.Empty;
            }
        }

        public RG_Player CurrentPlayer { get; private set; }
        public bool IsNewProfile { get; private set; }
        /// <summary>
        /// Login state is just whether CurrentPlayer is set: SetPlayer sets it and Logout clears
        /// it.
        /// </summary>
        public bool IsUserLoggedIn { get { return CurrentPlayer != null; } }
        public RG_Clan Clan { get { return CurrentPlayer != null ? CurrentPlayer.clan : null; } }
        /// <summary>
        /// Public setter. SelectOpponent creates a temporary session here, and TakeRevenge adjusts
        /// it before it is sent.
        /// </summary>
        public RG_Session CurrentSession { get; set; }
        public RG_GlobalInventory GlobalInventory { get; private set; }
        public RG_UserInventory UserInventory { get; private set; }
        public RG_ChatHandler ChatHandler = new RG_ChatHandler();
        public RG_ServerLayer.DisplayName PlayerDisplaySetting { get; private set; }
        /// <summary>
        /// Unix seconds on the server's clock: device time plus timeOffset. Example: device time
        /// 1,000,000 and offset 30 give 1,000,030.
        /// </summary>
        public long TimeInSeconds { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + timeOffset; } }
        public DateTime CurrentDateTime
        {
            // Built from TimeInSeconds, so it is in UTC with whole seconds only.
            get { return DateTimeOffset.FromUnixTimeSeconds(TimeInSeconds).UtcDateTime; }
        }

        #region GAME_EVENTS
        /// <summary>
        /// SetPlayer raises either the create event or the login event, depending on whether the
        /// profile is new, never both.
        /// </summary>
        public static Action<RG_Player, string> OnLoginSuccessEvent, OnCreateLoginSuccessEvent, OnUpdateProfileSuccessEvent;
        /// <summary>
        /// All failure events share (code, message, tag). AsyncErrorHandler listens to
        /// OnServerErrorEvent and OnNetworkFailureEvent.
        /// </summary>
        public static Action<int, string, string> OnLoginFailureEvent, OnServerErrorEvent, OnNetworkFailureEvent, OnGetProfileFailureEvent, OnUpdateProfileFailureEvent, OnSearchProfilesFailureEvent, OnGetUsersFailureEvent, OnOpponentSelectedFailureEvent,
            OnCreditWalletFailureEvent, OnDebitWalletFailureEvent, OnGetWalletFailureEvent, OnSendSessionFailureEvent, OnGetSessionsFailureEvent, OnUpdateProfileScoresFailureEvent,
            OnGetNearByGameScoresFailureEvent, OnGetGlobalGameScoresFailureEvent, OnGetGameScoresFailureEvent, OnUpdateExistingEventsDataFailureEvent, OnGetUserSavedDataFailureEvent, OnUpdateUserSavedDataFailureEvent,
            OnGlobalInventroyFailureEvent, OnUserInventroyFailureEvent, OnUserInventroyCreditFailureEvent, OnUserInventroyDebitFailureEvent, OnUpdateUserItemFailureEvent,
            OnClanInfoFailureEvent, OnGetClanSavedDataFailureEvent, OnUpdateClanSavedDataFailureEvent, OnUpdateClanProfileScoresFailureEvent, OnUpdateClanExistingEventsDataFailureEvent,
            OnClanWalletCreditFailureEvent, OnClanWalletDebitFailureEvent, OnGetLeagueGroupFailureEvent, OnGetLeaguesFailureEvent;
        public static Action<RG_Wallet, string> OnCreditWalletSuccessEvent, OnDebitWalletSuccessEvent, OnGetWalletSuccessEvent;
        public static Action<RG_User, string> OnGetProfileSuccessEvent, OnRemoveClanMemberSuccessEvent;
        public static Action<List<RG_Login>, string> OnSearchProfilesSuccessEvent;
        public static Action<List<RG_User>, string> OnGetUsersSuccessEvent;
        public static Action<RG_Session, RG_User, string> OnOpponentSelectedSuccessEvent;
        public static Action<RG_Session, int, string> OnSendSessionSuccessEvent;
        public static Action<RG_Sessions, List<RG_Session>, string> OnGetSessionsSuccessEvent;
        public static Action<RG_ProfileScores, string> OnUpdateProfileScoresSuccessEvent;
        public static Action<RG_GameScores, string> OnGetNearByGameScoresSuccessEvent, OnGetGlobalGameScoresSuccessEvent, OnGetGameScoresSuccessEvent;
        public static Action<Dictionary<string, string>, string> OnUpdateExistingEventsDataSuccessEvent, OnUpdateClanExistingEventsDataSuccessEvent, OnUpdateExistingLeaguesSuccessEvent;
        public static Action<RG_User, Dictionary<string, string>, string, string> OnGetUserSavedDataSuccessEvent;
        public static Action<string, string> OnUpdateUserSavedDataSuccessEvent, OnPlayerJoinedClanEvent, OnPlayerLeftClanEvent;
        public static Action<RG_GlobalInventory, string> OnGlobalInventroySuccessEvent;
        public static Action<RG_UserInventory, string> OnUserInventroySuccessEvent, OnUserInventoryUpdated;
        public static Action<RG_UserInventory, RG_Item, string> OnUserInventoryCreditedEvent, OnUserInventoryDebitedEvent, OnUpdateUserItemSuccessEvent;
        public static Action<RG_Clan, string> OnClanInfoSuccessEvent, OnCreateClanSuccessEvent, OnClanAutoJoinedSuccessEvent;
        public static Action<RG_Clan, List<RG_User>, string> OnClanListMembersSuccessEvent;
        public static Action<RG_Clan, Dictionary<string, string>, string> OnGetClanSavedDataSuccessEvent, OnUpdateClanSavedDataSuccessEvent;
        public static Action<RG_ClanProfileScores, string> OnUpdateClanProfileScoresSuccessEvent;
        public static Action<RG_ClanWallet, string> OnClanWalletCreditSuccessEvent, OnClanWalletDebitSuccessEvent, OnGetClanWalletSuccessEvent;
        public static Action<RG_ClanLock> OnAcquireClanLockSuccessEvent;
        public static Action<RG_ClanLock, int, string, string> OnAcquireClanLockFailureEvent;
        public static Action<string> OnLeaveClanSuccessEvent;
        public static Action<string, string, string> OnDeleteClanSuccessEvent;
        public static Action<RG_League> OnClanJoinedLeagueGroup;
        public static Action<RG_LeagueGroup, RG_League, string> OnGetLeagueGroupSuccessEvent;
        public static Action<RG_League, string> OnGetLeagueInfoSuccessEvent;
        public static Action<RG_Leagues, string> OnGetLeaguesSuccessEvent;
        public static Action<RG_Leagues, List<RG_League>, string> OnLeaguesCompletedEvent;
        public static Action<RG_League, RG_LeagueStatus, RG_LeagueStatus, string> OnLeagueStatusChangedEvent;
        public static Action<List<RG_ChatChannel>> OnChatChannelsRefreshedEvent;
        public static Action<List<RG_ChatChannel>, string> OnJoinChatServerSuccessEvent;
        public static Action<RG_ChatChannel> OnChatMessageReceivedEvent;
        #endregion

        void Awake()
        {
            // A second component, such as one in a reloaded scene, destroys its own GameObject and
            // leaves the first in place.
            if (instance != null && instance != this) { Destroy(gameObject); return; }
            // Handlers are registered only when no instance is live, which includes after
            // OnDestroy has cleared it, so a replacement registers afresh.
            if (instance == null) RegisterEventHandlers();
            instance = this;
            // Keeps the object, and with it the InvokeRepeating polling, across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        // Takes this component's handlers off the server's events, so that a new one can register.
        void OnDestroy()
        {
            // Only the live instance cleans up, since a duplicate destroyed in Awake never
            // registered anything.
            if (instance != this) return;
            instance = null;
            // Scans every public static field of every Playblazer-namespace type in PBManager's
            // assembly and removes each delegate entry whose target is this component, so the
            // handlers need not be listed one by one. The field is read again before each removal,
            // so earlier removals are kept. Example: a field holding handler A (on this) and
            // handler B (on another object) keeps only B. Static handlers have a null Target and
            // are never removed.
            foreach (Type t in typeof(PBManager).Assembly.GetTypes())
                if (t.Namespace != null && t.Namespace.StartsWith("Playblazer"))
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
                        if (f.GetValue(null) is Delegate d)
                            foreach (Delegate x in d.GetInvocationList())
                                if (x.Target == (object)this) f.SetValue(null, Delegate.Remove((Delegate)f.GetValue(null), x));
        }

        #region HELPERS
        /// <summary>
        /// Raises an event only if it has handlers, so an event with no subscribers is skipped
        /// instead of throwing a null reference.
        /// </summary>
        static void Fire<T1, T2>(Action<T1, T2> a, T1 x, T2 y) { if (a != null) a(x, y); }
        static void Fire<T1, T2, T3>(Action<T1, T2, T3> a, T1 x, T2 y, T3 z) { if (a != null) a(x, y, z); }

        public static bool IsMatched(string userName)
        {
            // False when no instance is live or no one is logged in; otherwise
            // CurrentPlayer.IsMatched decides.
            return instance != null && instance.CurrentPlayer != null && instance.CurrentPlayer.IsMatched(userName);
        }

        public static string GetName(string userName, string firstName, string lastName, string email)
        {
            // Uses the global RG_ServerLayer.DisplayNameSetting, not the player's
            // PlayerDisplaySetting.
            return GetName(RG_ServerLayer.DisplayNameSetting, userName, firstName, lastName, email);
        }

        static string GetName(RG_ServerLayer.DisplayName setting, string userName, string firstName, string lastName, string email)
        {
            // Each choice falls back to userName when its field is empty. With FirstName_LastName,
            // first name "Sam" and a null last name give "Sam", because concatenating null adds
            // nothing and Trim drops the space. With no first name, the result is userName even if
            // lastName is set.
            switch (setting)
            {
                case RG_ServerLayer.DisplayName.FirstName: return string.IsNullOrEmpty(firstName) ? userName : firstName;
                case RG_ServerLayer.DisplayName.FirstName_LastName: return string.IsNullOrEmpty(firstName) ? userName : (firstName + " " + lastName).Trim();
                case RG_ServerLayer.DisplayName.Email: return string.IsNullOrEmpty(email) ? userName : email;
                default: return userName;
            }
        }

        // 93784 gives "1d 2h", 3725 gives "01:02:05".
        public static string FormattedTime(long seconds)
        {
            // Negative input is clamped to zero, giving "00:00:00". From one day upward only days
            // and hours show, so 86399 gives "23:59:59" but 86400 gives "1d 0h".
            TimeSpan t = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return t.Days > 0 ? string.Format("{0}d {1}h", t.Days, t.Hours) : string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
        }

        static Dictionary<string, string> Dict(JToken t)
        {
            // Any token that is not an object, such as a JSON null or an array, gives an empty
            // dictionary. Property values must be primitives or null, since casting a nested
            // object or array to string throws.
            return t is JObject o ? o.Properties().ToDictionary(p => p.Name, p => (string)p.Value)
                : new Dictionary<string, string>();
        }
        #endregion

        #region LOGIN
        // Asks the server for its time; the result goes to the callback. The offset is taken from the moment of
        // asking, so that the client's clock is not behind the times that the server stamps afterwards.
        public void Initialize(Action<bool> callback)
        {
            RG_ServerLayer.Init();
            initCallback = callback;
            // Recorded in device Unix seconds before the request goes out.
            timeAsked = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            PBManager.GetCurrentTime(null);
        }

        public RG_Login SavedLogin
        {
            get
            {
                string s = PlayerPrefs.GetString(LOGIN_KEY, string.Empty);
                // Null when nothing was saved. A stored value that is not valid JSON makes
                // JObject.Parse throw here.
                return string.IsNullOrEmpty(s) ? null : JObject.Parse(s).ToObject<RG_Login>();
            }
        }

        public void SaveLogin(string userName, string fbId, RG_Login_Type type)
        {
            // deviceID and rg_device_id both hold RG_ServerLayer.RG_DeviceID. IsGuest is derived
            // from type, so only Guest logins are marked as guests.
            RG_Login l = new RG_Login { userName = userName, FB_ID = fbId, type = type, IsGuest = type == RG_Login_Type.Guest, deviceID = RG_ServerLayer.RG_DeviceID, rg_device_id = RG_ServerLayer.RG_DeviceID };
            // Stored as one-line JSON and saved at once rather than at the next PlayerPrefs save.
            PlayerPrefs.SetString(LOGIN_KEY, JObject.FromObject(l).ToString(Newtonsoft.Json.Formatting.None));
            PlayerPrefs.Save();
        }

        Dictionary<string, string> LoginInfo()
        {
            // Sent with every Login and embedded in each new guest profile, carrying the device id
            // twice and the client version.
            return new Dictionary<string, string> { { "deviceID", RG_ServerLayer.RG_DeviceID }, { "rg_device_id", RG_ServerLayer.RG_DeviceID }, { "rg_version", RG_ServerLayer.RG_Version } };
        }

        public void Login(RG_Login login, string tag = null)
        {
            // Only userName from the login is used; its FB_ID and type are not sent.
            PBManager.Login(login.userName, LoginInfo(), tag);
        }

        // A new guest profile on this device.
        public void CreateGuestProfile(string tag = null)
        {
            // "guest_" plus the first 10 hex digits of a fresh GUID in N format (32 hex digits, no
            // hyphens), making 16 characters in all.
            string userName = "guest_" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The display name starts equal to the user name; UpdateUserName later replaces it and
            // clears bIsGuest.
            JObject p = new JObject { ["userName"] = userName, ["name"] = userName, ["bIsGuest"] = true, ["deviceID"] = RG_ServerLayer.RG_DeviceID, ["clanRole"] = "none", ["customData"] = "" };
            p["login"] = JObject.FromObject(LoginInfo());
            // New guests start at level 1 with zero xp and zero rank.
            p["profileScores"] = new JObject { ["level"] = 1, ["xp"] = 0, ["rank"] = 0 };
            PBManager.CreateProfile(p, tag);
        }

        // Profiles that were made on this device.
        public void FindDeviceLogins(string tag)
        {
            // The device id is the search text, and DEVICE_LOGINS is prefixed to the caller's tag
            // so the reply can be told from an ordinary profile search.
            PBManager.SearchProfiles(RG_ServerLayer.RG_DeviceID, "DEVICE_LOGINS" + tag);
        }

        public void Logout()
        {
            // Stopping also resets IsPollNotificationsActive. PollNotifications would send nothing
            // after CurrentPlayer is cleared anyway.
            StopPollingNotifications();
            CurrentPlayer = null;
            UserInventory = null;
            RG_ServerLayer.ClearInventory();
            // With the saved login deleted, SavedLogin returns null on the next start.
            PlayerPrefs.DeleteKey(LOGIN_KEY);
        }

        void SetPlayer(JToken data, bool created, string tag)
        {
            RG_Player p = RG_User.From<RG_Player>(data);
            p.pb_id = p.userName;
            // A missing displaySetting becomes DisplayName.Default; a present value is cast to int
            // and then to the enum.
            PlayerDisplaySetting = (RG_ServerLayer.DisplayName)(int)(data["displaySetting"] ?? (int)RG_ServerLayer.DisplayName.Default);
            // The reply must carry wallet and sessions, because a missing one makes ToObject or
            // Select throw on null.
            p.wallet = new RG_Wallet { currencies = data["wallet"].ToObject<Dictionary<string, float>>() };
            p.sessions = new RG_Sessions { sessionList = data["sessions"].Select(RG_Session.Create).ToList() };
            // A clan from a previous login is dropped here. The clan, if any, is requested again
            // below under the tag LOGIN_CLAN.
            p.clan = clan = null;
            CurrentPlayer = p;
            IsNewProfile = created;
            // Every successful login overwrites the saved login. Facebook is never the saved type
            // from here, and fbId is kept as the profile gives it.
            SaveLogin(p.userName, p.fbId, p.bIsGuest ? RG_Login_Type.Guest : RG_Login_Type.UserName);
            Debug.Log("BriviTecMultiplayer: logged in as " + p.userName + (created ? " (new profile)" : string.Empty));
            // Inventory is bound to the new user before both inventory lists are requested at the
            // end.
            RG_ServerLayer.InitInventory(new PBUser(p.userName));
            // The #Private channel is joined at login only when chat is enabled; SetClan joins
            // clan channels.
            if (RG_ServerLayer.IsChatEnabled) PBManager.JoinChat(p.userName, new[] { "#Private" }, null);
            if (!string.IsNullOrEmpty(p.clanId)) GroupClan.Details(p.clanId, "LOGIN_CLAN");
            // Listeners get the player first, then the wallet, both with the caller's tag.
            Fire(created ? OnCreateLoginSuccessEvent : OnLoginSuccessEvent, p, tag);
            Fire(OnGetWalletSuccessEvent, p.wallet, tag);
            RG_ServerLayer.PBGlobalInventory.List(null);
            RG_ServerLayer.PBUserInventory.List(null);
        }
        #endregion

        #region PROFILE
        public void GetProfile(string userName, string tag = null) { PBManager.GetProfile(userName, tag); }

        public void UpdateDisplayName(RG_ServerLayer.DisplayName setting, string tag = null)
        {
            PlayerDisplaySetting = setting;
            RG_Player p = CurrentPlayer;
            // Requires a logged-in player, since CurrentPlayer is read without a null check.
            // p.name is passed as GetName's userName, so it is the fallback when the chosen field
            // is empty. PlayerDisplaySetting changes locally even if the update later fails.
            PBManager.UpdateProfile(p.userName, new Dictionary<string, object> { { "name", GetName(setting, p.name, p.firstName, p.lastName, p.email) }, { "displaySetting", (int)setting } }, tag);
        }

        // The name the player chose: the profile stops being a guest.
        public void UpdateUserName(string name, string tag)
        {
            // Uses the logged-in player's user name, which is empty when no one is logged in.
            PBManager.UpdateProfile(UserName, new Dictionary<string, object> { { "name", name }, { "bIsGuest", false } }, tag);
        }

        public void UpdateProfileScores(string userName, Dictionary<string, string> scores, string leagueId = null, string tag = null)
        {
            // leagueId is passed through as given; AsyncProfileScores always sends null.
            PBManager.UpdateScores(userName, scores, leagueId, tag);
        }

        // {"username": "~=abc"} finds the profiles whose name holds "abc".
        public void SeachProfiles(Dictionary<string, string> query, string tag)
        {
            // Only the first query value is sent, with a leading "~=" removed. Keys are ignored,
            // and an empty query sends null as the search text.
            PBManager.SearchProfiles(query.Values.Select(v => v.StartsWith("~=") ? v.Substring(2) : v).FirstOrDefault(), tag);
        }

        public void GetUsers(int limit, Dictionary<string, string> queries, string tag)
        {
            // Opponents are searched for the logged-in player, up to limit.
            PBManager.FindOpponents(UserName, limit, tag);
        }

        public void GetUserSavedData(List<string> keys, string version, string tag, string userName = null)
        {
            // A null userName reads the logged-in player's state, and version passes through as
            // given.
            PBManager.GetState(userName ?? UserName, version, tag);
        }

        public void UpdateUserSavedData(Dictionary<string, string> data, string tag)
        {
            // Always written under the logged-in player.
            PBManager.UpdateState(UserName, data, tag);
        }
        #endregion

        #region SESSIONS
        // A match against the opponent: the session that SendSession sends when the fight ends.
        public void SelectOpponent(string opponent, RG_League league, string tag = null)
        {
            // Requires a logged-in player. The session keeps the player's scores at the start of
            // the fight and the league id, or null without a league; bTempSession marks it as not
            // yet sent.
            CurrentSession = new RG_Session { userName = UserName, opponent = opponent, league = league != null ? league.id : null, bTempSession = true, fromProfileScores = CurrentPlayer.profileScores };
            // The opponent's profile is fetched under SELECT_OPPONENT plus the caller's tag, so
            // its reply can be told from other GetProfile replies.
            PBManager.GetProfile(opponent, "SELECT_OPPONENT" + tag);
        }

        public void TakeRevenge(RG_Session session, bool loop, string tag = null)
        {
            // The opponent is the user who played the given session, with no league. The two flags
            // are set only after SelectOpponent has made a new CurrentSession.
            SelectOpponent(session.userName, null, tag);
            CurrentSession.bRevengeLooping = loop;
            CurrentSession.gameType = session.gameType;
        }

        public void SendSession(RG_Session session, string tag)
        {
            // The caller's object is changed: it is stamped with the current user and marked final
            // just before sending, whatever it held before.
            session.userName = UserName;
            session.bTempSession = false;
            PBManager.SendSession(JObject.FromObject(session), tag);
        }

        /// <summary>
        /// Sent with no tag, for the logged-in player.
        /// </summary>
        public void GetSessions(int limit) { PBManager.GetHistory(UserName, limit, null); }
        #endregion

        #region WALLET_INVENTORY
        public void CreditWallet(string userName, Dictionary<string, float> amounts, string tag)
        {
            // Credit and debit are the same call with sign 1 or -1; amounts are passed as given.
            PBManager.ChangeWallet(userName, amounts, 1, tag);
        }
        public void DebitWallet(string userName, Dictionary<string, float> amounts, string tag)
        {
            PBManager.ChangeWallet(userName, amounts, -1, tag);
        }

        public void TransferItemGlobalToUserInventory(RG_Item item, string tag)
        {
            // Only the item's name and quantity are sent.
            RG_ServerLayer.PBUserInventory.Acquire(item.name, item.quantity, tag);
        }
        public void DebitUserInventory(RG_Item item, string tag)
        {
            RG_ServerLayer.PBUserInventory.Debit(item.name, item.quantity, tag);
        }
        public void UpdateUserInventoryItem(RG_Item item, Dictionary<string, string> attributes, string tag)
        {
            RG_ServerLayer.PBUserInventory.Update(item.name, attributes, tag);
        }
        #endregion

        #region CLAN
        /// <summary>
        /// Null when no one is logged in or the player has no clan, and the clan calls below then
        /// send a null id.
        /// </summary>
        string ClanId { get { return Clan != null ? Clan.id : null; } }

        // The player's clan as the server last gave it; the clan's chat channel (named by its id) is joined once.
        void SetClan(RG_Clan c)
        {
            // Keeps the chat flag only when the new clan has the same id as a current clan that
            // was already connected. Example: refreshing clan c1 keeps true, while switching to c2
            // gives false and joins c2's channel.
            c.IsChatConnected = Clan != null && Clan.id == c.id && Clan.IsChatConnected;
            CurrentPlayer.clan = c;
            CurrentPlayer.clanId = c.id;
            if (!c.IsChatConnected && RG_ServerLayer.IsChatEnabled) PBManager.JoinChat(UserName, new[] { c.id }, null);
        }

        public void GetClanInfo(string clanId, string tag) { GroupClan.Details(clanId, tag); }
        public void GetClanMembers(string tag = null) { GroupClan.Members(ClanId, tag); }
        public void InviteToClan(string userName, string tag = null)
        {
            GroupClan.Invite(ClanId, UserName, userName, tag);
        }
        public void GetClanSavedData(RG_Clan c, RG_User user, List<string> keys, string tag)
        {
            // A null clan sends a null id.
            GroupClan.GetState(c != null ? c.id : null, keys, tag);
        }
        public void UpdateClanSavedData(Dictionary<string, string> data, bool replace, string tag)
        {
            // replace passes straight to the server call.
            GroupClan.UpdateState(ClanId, data, replace, tag);
        }
        // The clan's data of the league as last read from the server.
        public string GetExistingClanEventsData(string leagueId)
        {
            string v;
            // The key is existingEvents_ plus the league id, so league L1 reads existingEvents_L1.
            // Returns null when there is no clan or no saved value for that key.
            return Clan != null && Clan.savedData.TryGetValue("existingEvents_" + leagueId, out v) ? v : null;
        }
        public void UpdateClanProfileScores(string userName, Dictionary<string, string> scores, string leagueId, string tag)
        {
            GroupClan.UpdateScores(ClanId, userName, scores, tag);
        }
        public void PostClanActivity(ActivityType type, string message, string tag = null)
        {
            // The activity type is sent as its enum name.
            GroupClan.PostActivity(ClanId, UserName, type.ToString(), message, tag);
        }
        public void CreditClanWallet(Dictionary<string, float> amounts, string tag)
        {
            GroupClan.ChangeWallet(ClanId, amounts, 1, tag);
        }
        public void DebitClanWallet(Dictionary<string, float> amounts, string tag)
        {
            GroupClan.ChangeWallet(ClanId, amounts, -1, tag);
        }
        /// <summary>
        /// Both lock calls act on the current clan in the current user's name.
        /// </summary>
        public void AcquireLock(int seconds, string tag) { GroupClan.Lock(ClanId, UserName, seconds, tag); }
        public void ReleaseLock(string tag) { GroupClan.Unlock(ClanId, UserName, tag); }
        /// <summary>
        /// Sends league.id with the player's clan id, so league must not be null.
        /// </summary>
        public void GetLeagueGroup(RG_League league, string tag) { GroupClan.JoinLeague(league.id, ClanId, tag); }

        public void GetGlobalGameScores(string leaderboardId, int limit, Dictionary<string, string> filters, string tag)
        {
            // leagues is a field of this class. The first league with a leaderboard config of this
            // id decides the league id and the score key.
            RG_League league = leagues.Values.FirstOrDefault(l => l.leaderboardConfigs.Exists(c => c.id == leaderboardId));
            RG_LeaderboardConfig config = league == null ? null : league.leaderboardConfigs.Find(c => c.id == leaderboardId);
            // Without a matching league, the leaderboard id doubles as the league id; without a
            // config or scoreKey, the key is "score". Example: an unknown board "b1" is read as
            // league b1 with key score.
            PBManager.GetLeaderboard(leaderboardId, league != null ? league.id : leaderboardId, config != null && config.scoreKey != null ? config.scoreKey : "score", null, limit, false, tag);
        }
        #endregion

        #region LEAGUES_CHAT_NOTIFICATIONS
        public void GetRunningLeagues_RG(string tag = null) { PBManager.GetRunningLeagues(tag); }

        // False when nothing can be sent (no login or no text).
        public bool SendChatMessage(string toUser, string channel, string message)
        {
            if (!IsUserLoggedIn || string.IsNullOrEmpty(message)) return false;
            // An empty channel means the #Private channel; toUser is passed as given.
            PBManager.PostMessage(UserName, toUser, string.IsNullOrEmpty(channel) ? "#Private" : channel, message, null);
            return true;
        }

        public void StartPollingNotifications(int intervalSec, string tag = null)
        {
            // Any earlier schedule is cancelled first, so calling this twice never runs two
            // pollers.
            IsPollNotificationsActive = true;
            CancelInvoke("PollNotifications");
            // The first poll runs at once. The interval is at least 1 second, so 0 or a negative
            // value polls every second.
            InvokeRepeating("PollNotifications", 0f, Math.Max(1, intervalSec));
        }

        /// <summary>
        /// Each tick checks the login, so polling that outlives a logout sends nothing.
        /// </summary>
        void PollNotifications() { if (IsUserLoggedIn) PBManager.PollNotifications(UserName, null); }

        public void StopPollingNotifications()
        {
            IsPollNotificationsActive = false;
            CancelInvoke("PollNotifications");
        }

        // The server stand-in is in-process: the network is always there.
        public void StartAutoNetworkCheck(int intervalSec) { }
        #endregion
    }

    /// <summary>
    /// The chat channels the player reads, and the rate limit on sending.
    /// </summary>
    public class RG_ChatHandler
    {
        /// <summary>
        /// Each name appears once, because GetChannel creates a channel only when no channel of
        /// that name exists.
        /// </summary>
        public List<RG_ChatChannel> channels = new List<RG_ChatChannel>();
        /// <summary>
        /// Time of the last send, in the same seconds as the now passed to IsAvailable.
        /// </summary>
        public ulong lastSent;
        public int minIntervalSec = 2;

        public RG_ChatChannel GetChannel(string name)
        {
            RG_ChatChannel c = channels.Find(x => x.name == name);
            if (c == null)
            {
                c = new RG_ChatChannel
                {
                    name = name,
                    channelType = name == "#Private"
                        ? RG_ChatChannel.ChannelType.UserToUser : RG_ChatChannel.ChannelType.Clan
                };
                channels.Add(c);
            }
            return c;
        }

        /// <summary>
        /// Example: lastSent 100 and minIntervalSec 2 allow sending from now = 102.
        /// </summary>
        public bool IsAvailable(ulong now) { return now >= lastSent + (ulong)minIntervalSec; }

        public RG_ChatChannel Add(JToken msg)
        {
            RG_ChatMessage m = msg.ToObject<RG_ChatMessage>();
            // The time comes from the raw time field, which must be present, since a missing one
            // throws on the cast.
            m.timeStampSec = (ulong)msg["time"];
            RG_ChatChannel c = GetChannel(m.channel);
            // Messages are matched by id, so one delivered twice is stored once; the channel is
            // returned either way.
            if (!c.messages.Exists(x => x.id == m.id)) c.messages.Add(m);
            return c;
        }
    }
}
