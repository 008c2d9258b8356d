// Stand-in for the Playblazer game server SDK (PBManager): a plain in-process server that keeps what the game sends in memory and in GAME_DATA_DIR/playblazer.json and answers each request on the next frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Playblazer.Events;

namespace Playblazer
{
    /// <summary>
    /// Every request is answered in-process from a JSON store that DB loads lazily from
    /// playblazer.json under Application.persistentDataPath, with bot profiles and leagues read
    /// from the Playblazer text resource. The request method reads or changes that store. Reply
    /// then saves the whole store and queues a deep copy of the data, while Fail queues the error
    /// code and message. Update delivers the queued callbacks on a later frame, and a reply queued
    /// by a callback waits one more frame. Each handler is read only when its callback runs, so a
    /// handler set after the request still receives the answer.
    /// </summary>
    public enum ENVIRONMENT { STAGING, PRODUCTION }
    public enum PBRuntimePlatform { Unity }
    public delegate void PBSuccess(JToken data, string tag);
    public delegate void PBFailure(int code, string message, string tag);
    public class PBPollConfig { public int pollInterval, pollSize; }
    public class PBConnectionSettings { public int retryCount, connectTimeout; }

    public class PBUser
    {
        public string userName;
        public PBUser(string userName) { this.userName = userName; }
    }

    public class PBManager : MonoBehaviour
    {
        public static bool use_http, debug_output;
        public static PBFailure OnNetworkError, OnServerError, OnProfileLockedError, OnServerMaintenanceError;
        public int notification_poll_interval, notification_msg_limit;
        public PBPollConfig clanActivityPollConfig = new PBPollConfig();
        public PBConnectionSettings connectionSettings = new PBConnectionSettings();
        public string app_id, secret_key;
        public ENVIRONMENT env;
        public PBRuntimePlatform runtimePlatform;
        Dictionary<ENVIRONMENT, string> urls = new Dictionary<ENVIRONMENT, string>();
        static readonly Queue<Action> replies = new Queue<Action>();
        static JObject db;
        // The user signed in on this connection.
        public static string SessionUser;

        public void SetBaseUrl(ENVIRONMENT e, string url) { urls[e] = url; }
        public string BaseURL { get { string u; urls.TryGetValue(env, out u); return u; } }

        void Awake() { DontDestroyOnLoad(gameObject); }

        void Update()
        {
            for (int n = replies.Count; n > 0; n--) replies.Dequeue()();
        }

        public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

        static string DbFile { get { return Path.Combine(Application.persistentDataPath, "playblazer.json"); } }

        public static JObject DB
        {
            get
            {
                if (db == null)
                {
                    db = File.Exists(DbFile) ? JObject.Parse(File.ReadAllText(DbFile)) : new JObject();
                    foreach (string k in new[] { "users", "clans", "chat", "groups" })
                        if (db[k] == null) db[k] = new JObject();
                }
                return db;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(DbFile, DB.ToString());
        }

        public static void Reply(Func<PBSuccess> ev, JToken data, string tag)
        {
            Save();
            JToken d = data == null ? null : data.DeepClone();
            replies.Enqueue(() => { PBSuccess h = ev(); if (h != null) h(d, tag); });
        }

        public static void Fail(Func<PBFailure> ev, int code, string msg, string tag)
        {
            if (debug_output) Debug.Log("Playblazer: " + code + " " + msg);
            replies.Enqueue(() => { PBFailure h = ev(); if (h != null) h(code, msg, tag); });
        }

        public static JObject Users { get { return (JObject)DB["users"]; } }
        public static JObject Clans { get { return (JObject)DB["clans"]; } }

        public static JObject User(string userName)
        {
            if (string.IsNullOrEmpty(userName)) return null;
            // The server's own bot profiles (data file) answer by name only: random searches see the stored users.
            return Users[userName.ToLowerInvariant()] as JObject ?? DataFile("users").FirstOrDefault(u => string.Equals((string)u["userName"], userName, StringComparison.OrdinalIgnoreCase)) as JObject;
        }

        public static string NewId(string prefix)
        {
            int n = (int)(DB["seq"] ?? 0) + 1;
            DB["seq"] = n;
            return prefix + n;
        }

        public static JObject Obj(JObject o, string key)
        {
            if (!(o[key] is JObject)) o[key] = new JObject();
            return (JObject)o[key];
        }

        public static JObject Merge<T>(JObject o, string key, IDictionary<string, T> values)
        {
            JObject t = Obj(o, key);
            if (values != null) foreach (KeyValuePair<string, T> kv in values) t[kv.Key] = JToken.FromObject(kv.Value);
            return t;
        }

        // Adds sign*amount to each currency; a debit past the balance changes nothing and returns false.
        public static bool Add(JObject wallet, IDictionary<string, float> amounts, int sign)
        {
            foreach (KeyValuePair<string, float> kv in amounts)
                if ((float)(wallet[kv.Key] ?? 0f) + sign * kv.Value < 0) return false;
            foreach (KeyValuePair<string, float> kv in amounts)
                wallet[kv.Key] = (float)(wallet[kv.Key] ?? 0f) + sign * kv.Value;
            return true;
        }

        public static void GetCurrentTime(string tag) { Reply(() => Timer.OnCurrentTimeRequestSuccess, new JObject { ["time"] = Now }, tag); }

        #region PROFILE
        public static void CreateProfile(JObject profile, string tag)
        {
            string userName = (string)profile["userName"];
            if (User(userName) != null) { Fail(() => UserProfile.OnProfileCreationFailed, 409, "user exists", tag); return; }
            profile["created"] = Now;
            if (profile["country"] == null) profile["country"] = "";
            foreach (string k in new[] { "attrs", "profileScores", "wallet", "inventory", "savedData" }) Obj(profile, k);
            profile["sessions"] = new JArray();
            Users[userName.ToLowerInvariant()] = profile;
            SessionUser = userName;
            Reply(() => UserProfile.OnProfileCreated, profile, tag);
        }

        public static void Login(string userName, IDictionary<string, string> login, string tag)
        {
            JObject u = User(userName);
            if (u == null) { Fail(() => UserProfile.OnLoginFailed, 404, "unknown user", tag); return; }
            JObject l = Obj(u, "login");
            l["prev_rg_version"] = l["rg_version"] ?? "";
            Merge(u, "login", login);
            u["lastLogin"] = Now;
            SessionUser = userName;
            Reply(() => UserProfile.OnLoginSucceeded, u, tag);
        }

        public static void GetProfile(string userName, string tag)
        {
            JObject u = User(userName);
            if (u == null) Fail(() => UserProfile.OnProfileRetrievalFailed, 404, "unknown user", tag);
            else Reply(() => UserProfile.OnProfileRetrieved, u, tag);
        }

        public static void UpdateProfile(string userName, IDictionary<string, object> values, string tag)
        {
            JObject u = User(userName);
            if (u == null) { Fail(() => UserProfile.OnProfileUpdateFailed, 404, "unknown user", tag); return; }
            foreach (KeyValuePair<string, object> kv in values) u[kv.Key] = kv.Value == null ? null : JToken.FromObject(kv.Value);
            Reply(() => UserProfile.OnProfileUpdated, u, tag);
        }

        // Profiles whose user name, name or device matches the query (case-insensitive part of it).
        public static void SearchProfiles(string query, string tag)
        {
            string q = (query ?? "").ToLowerInvariant();
            JArray found = new JArray(Users.Properties().Select(p => p.Value).Where(u => q.Length > 0 &&
                (((string)u["userName"] ?? "").ToLowerInvariant().Contains(q) || ((string)u["name"] ?? "").ToLowerInvariant().Contains(q) || (string)u["deviceID"] == query)));
            Reply(() => UserProfile.OnProfileSearchCompleted, found, tag);
        }

        public static void GetHistory(string userName, int limit, string tag)
        {
            JObject u = User(userName);
            if (u == null) { Fail(() => UserProfile.OnHistoryRequestFailed, 404, "unknown user", tag); return; }
            Reply(() => UserProfile.OnHistoryRetrieved, new JArray(((JArray)u["sessions"]).Reverse().Take(limit)), tag);
        }

        // Random opponents (drawn with the game's seeded random): other profiles, at most limit of them.
        public static void FindOpponents(string userName, int limit, string tag)
        {
            List<JToken> others = Users.Properties().Where(p => p.Name != (userName ?? "").ToLowerInvariant()).Select(p => p.Value).ToList();
            JArray found = new JArray(others.OrderBy(x => UnityEngine.Random.value).Take(limit));
            if (found.Count == 0) Fail(() => Lobby.OnRandomOppnSearchFailed, 404, "no opponents", tag);
            else Reply(() => Lobby.OnRandomOppnsFound, found, tag);
        }
        #endregion

        #region SCORES_WALLET_STORAGE_SESSIONS
        public static void UpdateScores(string userName, IDictionary<string, string> scores, string leagueId, string tag)
        {
            JObject u = User(userName);
            if (u == null) { Fail(() => Scores.OnProfileScoreUpdateFailed, 404, "unknown user", tag); return; }
            // Scores of a league are kept apart from the profile's own.
            JObject s = string.IsNullOrEmpty(leagueId) ? Obj(u, "profileScores") : Obj(Obj(u, "leagueScores"), leagueId);
            foreach (KeyValuePair<string, string> kv in scores) { double d; s[kv.Key] = double.TryParse(kv.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (JToken)d : kv.Value; }
            Reply(() => Scores.OnProfileScoresUpdated, new JObject { ["userName"] = u["userName"], ["scores"] = u["profileScores"] }, tag);
        }

        // Leaderboard of a score key, in a league (or overall): {id, entries: [{userName, name, clan, score, rank}]}, best first;
        // the top rows, or (nearby) the rows around the signed-in player's rank.
        public static void GetLeaderboard(string id, string leagueId, string key, string clanId, int limit, bool nearby, string tag)
        {
            var rows = Users.Properties().Select(p => (JObject)p.Value)
                .Where(u => clanId == null || (string)u["clan"] == clanId)
                .Select(u => new { u, s = string.IsNullOrEmpty(leagueId) ? u["profileScores"] : u.SelectToken("leagueScores." + leagueId) })
                .Where(x => x.s != null && x.s[key] != null)
                .OrderByDescending(x => (double)x.s[key]).ToList();
            JArray list = new JArray();
            int me = rows.FindIndex(x => (string)x.u["userName"] == SessionUser);
            int from = nearby ? Math.Max(0, Math.Min(me - limit / 2, rows.Count - limit)) : 0;
            for (int i = from; i < rows.Count && list.Count < limit; i++)
                list.Add(new JObject { ["userName"] = rows[i].u["userName"], ["name"] = rows[i].u["name"], ["clan"] = rows[i].u["clan"], ["score"] = rows[i].s[key], ["rank"] = i + 1 });
            JObject res = new JObject { ["id"] = id, ["entries"] = list };
            if (nearby) Reply(() => Leaderboards.OnUserLBNearbyEntriesRetrieved, res, tag);
            else Reply(() => Leaderboards.OnGlobalLBRetrieved, res, tag);
        }

        public static void ChangeWallet(string userName, IDictionary<string, float> amounts, int sign, string tag)
        {
            JObject u = User(userName);
            if (u == null || !Add(Obj(u, "wallet"), amounts, sign))
            {
                if (sign > 0) Fail(() => Wallet.OnWalletCreditFailed, u == null ? 404 : 400, "credit failed", tag);
                else Fail(() => Wallet.OnWalletDebitFailed, u == null ? 404 : 400, u == null ? "unknown user" : "insufficient balance", tag);
                return;
            }
            if (sign > 0) Reply(() => Wallet.OnWalletCreditSuccess, u["wallet"], tag);
            else Reply(() => Wallet.OnWalletDebitSuccess, u["wallet"], tag);
        }

        // The saved data as the version asked for: the latest (no version, or "latest") or the version number that
        // UpdateState keeps; no earlier version is kept.
        public static void GetState(string userName, string version, string tag)
        {
            JObject u = User(userName);
            version = version ?? "latest";
            if (u == null || (version != "latest" && version != (string)u["savedDataVersion"]))
                Fail(() => Storage.OnStateRetrievalFailed, 404, u == null ? "unknown user" : "unknown version", tag);
            else Reply(() => Storage.OnStateRetrieved, new JObject { ["userName"] = u["userName"], ["data"] = u["savedData"], ["version"] = version }, tag);
        }

        public static void UpdateState(string userName, IDictionary<string, string> data, string tag)
        {
            JObject u = User(userName);
            if (u == null) { Fail(() => Storage.OnStateUpdateFailed, 404, "unknown user", tag); return; }
            Merge(u, "savedData", data);
            u["savedDataVersion"] = (int)(u["savedDataVersion"] ?? 0) + 1;
            Reply(() => Storage.OnStateUpdated, new JObject { ["data"] = u["savedData"], ["version"] = u["savedDataVersion"] }, tag);
        }

        public static void SendSession(JObject session, string tag)
        {
            JObject u = User((string)session["userName"]);
            if (u == null) { Fail(() => Sessions.OnNewCompletedSessionFailed, 404, "unknown user", tag); return; }
            session["id"] = NewId("s");
            session["time"] = Now;
            ((JArray)u["sessions"]).Add(session);
            // A league's session adds its score to the player's score in that league.
            JObject ls = string.IsNullOrEmpty((string)session["league"]) ? null : Obj(Obj(u, "leagueScores"), (string)session["league"]);
            if (ls != null) ls["score"] = (double)(ls["score"] ?? 0d) + (double)(session["from_score"] ?? 0d);
            if (ls != null) GrantMilestones((string)session["league"], ls);
            JObject opp = User((string)session["opponent"]);
            if (opp != null && opp != u) { JObject c = (JObject)session.DeepClone(); c["revenge"] = true; ((JArray)opp["sessions"]).Add(c); }
            Reply(() => Sessions.OnNewCompletedSessionSent, session, tag);
        }

        // The inbox's names of the currency types (eCurrencyType's order).
        static readonly string[] Currencies = { "Gold", "Cash", "Hustle", "Stable" };

        // A league's milestones are its promo's progressRewards, by rising limit: {"cond":"score>=30","rwd":{"rwItem",
        // "subType1", "subType2", "qty"}}. Each one whose limit the player's score in the league reaches is granted once, as a
        // reward message that the server posts to the player's inbox; the league's score keeps the count of those granted.
        static void GrantMilestones(string leagueId, JObject ls)
        {
            JToken league = LeagueInstances(-1, 1).FirstOrDefault(x => (string)x["id"] == leagueId);
            JArray milestones = league == null ? null
                : JObject.Parse((string)league["promo"] ?? "{}")["progressRewards"] as JArray;
            int n = (int)(ls["milestones"] ?? 0);
            for (; milestones != null && n < milestones.Count; n++)
            {
                string cond = (string)milestones[n]["cond"];
                string limit = cond.Substring(cond.LastIndexOfAny(new[] { '=', '>', '<' }) + 1);
                if ((double)ls["score"] < double.Parse(limit, System.Globalization.CultureInfo.InvariantCulture)) break;
                JToken r = milestones[n]["rwd"];
                string type1 = (string)r["rwItem"] == "CURRENCY"
                    ? Currencies[(int)r["subType1"]] : (string)r["subType1"];
                ZalreLia.InboxSystem.InboxSystem.PushLocalRewardData(new ZalreLia.InboxSystem.Reward
                {
                    rewardName = (string)league["name"],
                    description = "Milestone reached: " + limit + " points",
                    rewardData = "YES,,,," + r["rwItem"] + ";" + type1 + ";" + r["subType2"] + ";" + r["qty"]
                });
            }
            ls["milestones"] = n;
        }
        #endregion

        #region NOTIFICATIONS_CHAT
        // Messages posted to the user (or to a channel the user reads) since the last poll.
        public static void PollNotifications(string userName, string tag)
        {
            JObject u = User(userName);
            if (u == null) { Fail(() => Notifications.OnNotificationReqFailed, 404, "unknown user", tag); return; }
            JArray inbox = u["inbox"] as JArray ?? new JArray();
            u["inbox"] = new JArray();
            Reply(() => Notifications.OnNotificationMsgsReceived, inbox, tag);
        }

        // A message to a user, or with no user to a clan's channel (named by the clan's id) of which the sender is a
        // member. The user (or every other member of the clan) reads it. Messages name their users by user name, as the
        // game reads them.
        public static void PostMessage(string from, string to, string channel, string text, string tag)
        {
            JObject sender = User(from), target = User(to);
            string name = sender == null ? null : (string)sender["userName"];
            JObject members = string.IsNullOrEmpty(to) && Clans[channel] is JObject clan ? clan["members"] as JObject : null;
            if (sender == null || (target == null && members?[name] == null))
            {
                Fail(() => Notifications.OnPostNotificationFailed, 404, "unknown user", tag);
                return;
            }
            JToken toName = target?["userName"];
            JObject msg = new JObject { ["id"] = NewId("m"), ["from"] = name, ["fromName"] = name, ["to"] = toName,
                ["toName"] = toName, ["channel"] = channel, ["message"] = text, ["time"] = Now };
            JArray chat = DB["chat"][channel] as JArray ?? new JArray();
            chat.Add(msg);
            DB["chat"][channel] = chat;
            IEnumerable<JObject> readers = target != null ? new[] { target }
                : members.Properties().Where(p => p.Name != name).Select(p => User(p.Name));
            foreach (JObject r in readers.Where(r => r != null))
            {
                JArray inbox = r["inbox"] as JArray ?? new JArray();
                inbox.Add(msg);
                r["inbox"] = inbox;
            }
            Reply(() => Notifications.OnPostNotificationSuccess, msg, tag);
        }

        // The earlier messages of each channel that the user reads: a clan's channel of which the user is a member, and
        // the private messages from or to the user.
        public static void JoinChat(string userName, IEnumerable<string> channels, string tag)
        {
            JObject res = new JObject();
            foreach (string c in channels)
            {
                bool member = Clans[c] is JObject clan && clan["members"]?[userName] != null;
                JToken chat = DB["chat"][c] ?? new JArray();
                res[c] = new JArray(chat.Where(m => member || (string)m["from"] == userName || (string)m["to"] == userName));
            }
            Reply(() => Chat.OnChatJoinSuccess, res, tag);
        }
        #endregion

        #region LEAGUES
        // Leagues come from the league file: each repeats every "every" seconds from "start" and runs "duration" seconds.
        // The instance before the current one is completed, the current one runs (or waits), the next is upcoming.
        public static JArray DataFile(string list)
        {
            TextAsset t = Resources.Load<TextAsset>("Playblazer");
            return t == null ? new JArray() : (JArray)JObject.Parse(t.text)[list];
        }

        public static JArray LeagueInstances(int from, int to)
        {
            JArray res = new JArray();
            long now = Now;
            foreach (JObject l in DataFile("leagues"))
            {
                long start = (long)l["start"], every = (long)l["every"], dur = (long)l["duration"];
                long n = (now - start) / every;
                for (long i = n + from; i <= n + to; i++)
                {
                    JObject x = (JObject)l.DeepClone();
                    x["id"] = (string)l["id"] + "_" + i;
                    x["startTimeStamp"] = start + i * every;
                    x["endTimeStamp"] = start + i * every + dur;
                    res.Add(x);
                }
            }
            return res;
        }

        public static void GetRunningLeagues(string tag) { Reply(() => Leagues.OnRunningLeaguesRetrieved, LeagueInstances(-1, 1), tag); }
        #endregion
    }
}
