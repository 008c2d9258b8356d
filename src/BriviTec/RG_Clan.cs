/*
 * Holds clan data built from server replies. RG_Clan.Create reads a clan object into fields, turns
 * the keys of its member object into users, and sums every member's scores into one clan total.
 * Small helper types carry a clan's wallet, lock, activity feed and item requests, and they check
 * time against BriviTecMultiplayer.Instance.TimeInSeconds. Changes to attributes and member data
 * are applied locally first and then sent through com.rg.groups.Clan.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BriviTec
{
    /// <summary>
    /// Activity types are parsed by name from the reply's type string, so these names must match
    /// that string exactly.
    /// </summary>
    public enum ActivityType { CLAN_CUSTOM_MSG, CLAN_EVENT_START, CLAN_EVENT_END, CLAN_JOINED, CLAN_LEFT, ITEM_REQUESTED }

    /// <summary>
    /// A clan as the server hands it out, with its members, saved data, scores and wallet.
    /// </summary>
    public class RG_Clan
    {
        public string id, name, description, tag, country, customData;
        public ClanPrivacy privacy;
        public Dictionary<string, string> segment = new Dictionary<string, string>();
        public Dictionary<string, string> savedData = new Dictionary<string, string>();
        public Dictionary<string, object> CustomAttributes = new Dictionary<string, object>();
        public RG_ProfileScores profileScores = new RG_ProfileScores();
        public RG_ClanMember you;
        public RG_ClanWallet wallet = new RG_ClanWallet();
        public List<RG_User> members = new List<RG_User>();
        public List<RG_ClanActivity> activities = new List<RG_ClanActivity>();
        public bool IsChatConnected;

        /// <summary>
        /// A clan counts as valid only when it has a non-empty id.
        /// </summary>
        public bool IsValid { get { return !string.IsNullOrEmpty(id); } }
        public int memberCount { get { return members.Count; } }

        public static RG_Clan Create(string id, string name, ClanPrivacy privacy)
        {
            return new RG_Clan { id = id, name = name, privacy = privacy };
        }

        public static RG_Clan Create(JToken data)
        {
            // A null token gives null. Each optional part keeps its empty default unless the reply
            // has it as the expected JSON kind.
            if (data == null) return null;
            RG_Clan c = new RG_Clan { id = (string)data["id"], name = (string)data["name"], description = (string)data["description"], tag = (string)data["tag"], country = (string)data["country"], customData = (string)data["customData"] };
            if (data["savedData"] is JObject s) c.savedData = s.ToObject<Dictionary<string, string>>();
            if (data["attrs"] is JObject a) c.CustomAttributes = a.ToObject<Dictionary<string, object>>();
            if (data["wallet"] is JObject w) c.wallet = new RG_ClanWallet { clanID = c.id, currencies = w.ToObject<Dictionary<string, float>>() };
            // Enum.Parse throws when a type string is not one of the ActivityType names.
            if (data["activity"] is JArray f) c.activities = f.Select(x => new RG_ClanActivity { type = (ActivityType)System.Enum.Parse(typeof(ActivityType), (string)x["type"]),
                user = new RG_User { userName = (string)x["userName"] }, data = (string)x["message"], creationTimeStamp = (ulong)x["time"] }).ToList();
            // Members are the keys of the members object, each looked up through PBManager; any
            // user that From returns as null is dropped.
            if (data["members"] is JObject m) c.members = m.Properties().Select(p => RG_User.From<RG_User>(Playblazer.PBManager.User(p.Name))).Where(u => u != null).ToList();
            JObject sum = new JObject();
            // Scores are summed per score name across all members. For example, xp of 10 for one
            // member and 5.5 for another gives 15.5. Values that do not parse as invariant-culture
            // numbers are skipped.
            if (data["scores"] is JObject sc)
                foreach (JProperty k in sc.Properties().SelectMany(u => ((JObject)u.Value).Properties()))
                {
                    double d;
                    if (double.TryParse((string)k.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) sum[k.Name] = (double)(sum[k.Name] ?? 0d) + d;
                }
            c.profileScores = sum.ToObject<RG_ProfileScores>();
            // you is the current player's own member record; its customData is null when
            // memberData holds nothing for that user name.
            c.you = new RG_ClanMember { clanId = c.id, userName = BriviTecMultiplayer.UserName, customData = (string)data.SelectToken("memberData." + BriviTecMultiplayer.UserName + ".customData") };
            return c;
        }

        public RG_User GetMember(string userName) { return members.Find(x => x.IsMatched(userName)); }
        /// <summary>
        /// Only membership is checked here.
        /// </summary>
        public bool IsMemberOnline(string userName) { return GetMember(userName) != null; }
        public object GetCustomAttrib(string key)
        {
            object v;
            return CustomAttributes.TryGetValue(key, out v) ? v : null;
        }

        public void UpdateCustomAttributes(Dictionary<string, object> values)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> kv in values)
            {
                CustomAttributes[kv.Key] = kv.Value;
                // Values are stored locally as given, then sent as strings with nulls kept as
                // null, so an int 3 is sent as "3".
                data[kv.Key] = kv.Value == null ? null : kv.Value.ToString();
            }
            com.rg.groups.Clan.UpdateState(id, data, false, "UpdateCustomAttributes");
        }
    }

    /// <summary>
    /// The player's own data kept with the clan (apart from the profile).
    /// </summary>
    public class RG_ClanMember : RG_User
    {
        public void UpdateAttribute(string key, string value)
        {
            // Only customData is mirrored locally; any other key is only sent.
            if (key == "customData") customData = value;
            com.rg.groups.Clan.UpdateMember(clanId, userName, key, value, null);
        }
    }

    public class RG_ClanWallet
    {
        public string clanID;
        public Dictionary<string, float> currencies = new Dictionary<string, float>();
        /// <summary>
        /// A missing currency reads as 0.
        /// </summary>
        public float GetValue(string currency) { float v; return currencies.TryGetValue(currency, out v) ? v : 0; }
    }

    public class RG_ClanLock
    {
        public string tag;
        public RG_User user;
        public long startTimeStamp, expiryTimeStamp;
        public long timeRemaining
        {
            // The result is clamped at zero, so an expiry of 100 at time 130 gives 0 rather than
            // -30.
            get { return System.Math.Max(0, expiryTimeStamp - BriviTecMultiplayer.Instance.TimeInSeconds); }
        }
        /// <summary>
        /// This value is not clamped and keeps growing after the lock expires.
        /// </summary>
        public long TimeElapsedSec { get { return BriviTecMultiplayer.Instance.TimeInSeconds - startTimeStamp; } }
    }

    public class RG_ClanActivity
    {
        public ActivityType type;
        public RG_User user;
        public object data;
        public ulong creationTimeStamp;
        /// <summary>
        /// True when the activity's user is the current player; false when it has no user.
        /// </summary>
        public bool IsMine { get { return user != null && BriviTecMultiplayer.IsMatched(user.userName); } }
    }

    public class RG_ItemSender
    {
        public RG_User user;
        public int quantity;
        public void Clear() { user = null; quantity = 0; }
    }

    /// <summary>
    /// A member's request for items: what came in, from whom, until when.
    /// </summary>
    public class RG_ClanActivityItemRequested
    {
        public RG_User user;
        public RG_Item item;
        public int itemsReceived;
        public long expiryTimeStamp;
        public List<RG_ItemSender> senders = new List<RG_ItemSender>();
        public long timeRemaining
        {
            get { return System.Math.Max(0, expiryTimeStamp - BriviTecMultiplayer.Instance.TimeInSeconds); }
        }
        public bool IsExpired { get { return timeRemaining <= 0; } }
        public int YouDonated()
        {
            // Returns the quantity the current player gave, or 0 when they are not among the
            // senders.
            RG_ItemSender s = senders.Find(x => x.user != null && BriviTecMultiplayer.IsMatched(x.user.userName));
            return s == null ? 0 : s.quantity;
        }
        public bool CanDonate
        {
            get
            {
                // False once the requested quantity has been reached (for example 5 of 5), after
                // expiry, when there is no item, or for the player's own request.
                return item != null && itemsReceived < item.quantity && !IsExpired
                    && !(user != null && BriviTecMultiplayer.IsMatched(user.userName));
            }
        }
    }

    public class RG_ClanJoinRequest
    {
        public RG_User user;
    }

    public class RG_ClanProfileScores
    {
        public RG_GameScore you;
        public List<RG_GameScore> global = new List<RG_GameScore>();
        public Dictionary<string, object> ToDictionary()
        {
            // Returns null when you is not set.
            return you == null ? null : you.profileScores.ToDictionary();
        }
    }
}
