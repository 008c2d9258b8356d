/*
 * Data types the multiplayer layer passes around: played sessions, inventories and items, chat
 * messages and channels, plus a logging helper. RG_Session is read directly from JSON by Json.NET
 * and written back with ToJson. Its opponent profile is attached after reading and kept out of the
 * JSON. The other classes are plain holders with small lookups.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BriviTec
{
    /// <summary>
    /// One played match (from the player to the opponent) as sent to the server.
    /// </summary>
    public class RG_Session
    {
        public string id, userName, opponent, gameType, league, fromCustomData, toCustomData;
        public BriviTecMultiplayer.RG_Result_Type result;
        public double from_score, to_score;
        public bool bTempSession, bRevengeLooping, revenge;
        public long time;
        public RG_ProfileScores fromProfileScores = new RG_ProfileScores(), toProfileScores = new RG_ProfileScores();
        /// <summary>
        /// JsonIgnore keeps ToJson to the session fields, so the attached profile is never sent.
        /// </summary>
        [JsonIgnore] public RG_User OppnInfo;
        /// <summary>
        /// The revenge flag alone is not enough; the other side's profile must also have been
        /// found.
        /// </summary>
        public bool CanTakeRevenge { get { return revenge && OppnInfo != null; } }
        public string ToJson() { return JsonConvert.SerializeObject(this); }

        public static RG_Session Create(JToken data)
        {
            RG_Session s = data.ToObject<RG_Session>();
            // On a revenge session the other side is the userName field, otherwise it is the
            // opponent field. From returns null when the lookup gives no data, which leaves
            // OppnInfo null.
            s.OppnInfo = RG_User.From<RG_User>(Playblazer.PBManager.User(s.revenge ? s.userName : s.opponent));
            return s;
        }
    }

    public class RG_Sessions
    {
        public List<RG_Session> sessionList = new List<RG_Session>();
    }

    public class RG_Item
    {
        public string name;
        public int quantity;
        public Dictionary<string, string> attributes = new Dictionary<string, string>();
    }

    public class RG_UserInventory
    {
        public List<RG_Item> items = new List<RG_Item>();
        /// <summary>
        /// Returns the first item with exactly that name, or null when there is none.
        /// </summary>
        public RG_Item GetItem(string name) { return items.Find(x => x.name == name); }

        public static RG_UserInventory Create(JToken data)
        {
            // Json.NET maps the items array onto RG_Item fields by name.
            return new RG_UserInventory { items = data["items"].ToObject<List<RG_Item>>() };
        }
    }

    /// <summary>
    /// The catalogue of items the server knows.
    /// </summary>
    public class RG_GlobalInventory : List<RG_Item>
    {
        public static RG_Item CreateItem(string name, int quantity)
        {
            return new RG_Item { name = name, quantity = quantity };
        }
    }

    public class RG_ChatMessage
    {
        public enum ChatMessageType { CHAT, SYSTEM }
        public string id, from, fromName, to, toName, channel, message;
        public ChatMessageType msgType;
        public ulong timeStampSec;
    }

    public class RG_ChatChannel
    {
        public enum ChannelType { Clan, Global, UserToUser }
        public string name;
        public ChannelType channelType;
        public int MessagesMaxLimit = 50;
        public List<RG_ChatMessage> messages = new List<RG_ChatMessage>();
    }

    public class BriviTecConstant
    {
        /// <summary>
        /// Private chat is the user-to-user channel type under another name.
        /// </summary>
        public static class ChatType { public const RG_ChatChannel.ChannelType Private = RG_ChatChannel.ChannelType.UserToUser; }
    }

    public class RG_ExternDeclarations
    {
        public enum LogType { Normal, Error }
        public static void NativeLog(string msg, LogType type)
        {
            // Error messages go to Unity's error log and all others go to the normal log.
            if (type == LogType.Error) UnityEngine.Debug.LogError(msg);
            else UnityEngine.Debug.Log(msg);
        }
    }
}
