/*
 * Turns a server leaderboard list into score entries and finds the current player's place in it.
 * Each RG_GameScore is read from its JSON entry, then gets country, custom data and profile scores
 * from the user record PBManager holds for that name, if there is one. RG_GameScores keeps the
 * entries in server order, picks the first one that matches the current player, and cuts a window
 * of up to two entries on either side of it.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BriviTec
{
    /// <summary>
    /// One leaderboard entry.
    /// </summary>
    public class RG_GameScore
    {
        public string userName, name, country, clanId, customData;
        public float score;
        public int rank;
        public RG_ProfileScores profileScores = new RG_ProfileScores();
        /// <summary>
        /// An entry with a clan id but no user name stands for a clan rather than a player.
        /// </summary>
        public bool IsClanBased { get { return !string.IsNullOrEmpty(clanId) && string.IsNullOrEmpty(userName); } }
        public bool DidPlayed { get { return score > 0; } }
        public string UserName { get { return userName; } }
        public Texture GetPic() { return null; }
        public string GetExtraSprite() { return string.Empty; }
        public bool IsMatched(string other)
        {
            // True only when both the given name and this entry's own name pass
            // BriviTecMultiplayer.IsMatched.
            return BriviTecMultiplayer.IsMatched(other) && BriviTecMultiplayer.IsMatched(userName);
        }

        public static RG_GameScore Create(JToken e)
        {
            RG_GameScore s = new RG_GameScore { userName = (string)e["userName"], name = (string)e["name"], clanId = (string)e["clan"], score = (float)e["score"], rank = (int)e["rank"] };
            RG_User u = RG_User.From<RG_User>(Playblazer.PBManager.User(s.userName));
            // Without a known user the entry keeps an empty RG_ProfileScores and a null country
            // and custom data.
            if (u != null) { s.profileScores = u.profileScores; s.country = u.country; s.customData = u.customData; }
            return s;
        }
    }

    /// <summary>
    /// A leaderboard: the entries, the player's own entry and those near it.
    /// </summary>
    public class RG_GameScores
    {
        public string id;
        public long timestamp;
        public int totalEntries;
        public RG_GameScore you;
        public List<RG_GameScore> global = new List<RG_GameScore>();
        public List<RG_GameScore> nearBy = new List<RG_GameScore>();

        public static RG_GameScores Create(string id, JToken list)
        {
            RG_GameScores s = new RG_GameScores { id = id, timestamp = BriviTecMultiplayer.Instance.TimeInSeconds };
            foreach (JToken e in list) s.global.Add(RG_GameScore.Create(e));
            // This is the number of entries received in this list.
            s.totalEntries = s.global.Count;
            s.you = s.global.Find(x => BriviTecMultiplayer.IsMatched(x.userName));
            int i = s.you == null ? -1 : s.global.IndexOf(s.you);
            // The window covers indices i-2 to i+2, clipped to the list. With 10 entries and the
            // player at index 1, start is 0 and count is min(10,4)-0 = 4, giving entries 0 to 3.
            // At index 9, start is 7 and count is 10-7 = 3. When the player is absent, nearBy
            // stays empty.
            if (i >= 0) s.nearBy = s.global.GetRange(System.Math.Max(0, i - 2), System.Math.Min(s.global.Count, i + 3) - System.Math.Max(0, i - 2));
            return s;
        }
    }

    public class RG_LeaderboardConfig
    {
        public string id, description, scoreKey;
        public RG_GameScores gameScores;
    }
}
