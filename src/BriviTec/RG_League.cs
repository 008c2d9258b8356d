/*
 * Models server leagues and the clan groups inside them. RG_League works out its status and
 * remaining time from BriviTecMultiplayer.Instance.TimeInSeconds on every read, so no time is
 * cached. IsEligible compares the current player's level with the first eligibility config.
 * RG_LeagueGroup is built from JSON whose clanList holds clan ids, each one looked up in
 * PBManager.Clans.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BriviTec
{
    public class RG_LeagueGroup
    {
        public string id;
        /// <summary>
        /// Starts true, and Create never changes it.
        /// </summary>
        public bool bIsClanBased = true;
        public List<RG_Clan> clanList = new List<RG_Clan>();
        public int Count { get { return clanList.Count; } }

        public static RG_LeagueGroup Create(JToken data)
        {
            RG_LeagueGroup g = new RG_LeagueGroup { id = (string)data["id"] };
            // Each entry is only an id string, and the clan data is taken from PBManager.Clans by
            // that id, not from this token.
            foreach (JToken c in data["clanList"]) g.clanList.Add(RG_Clan.Create(Playblazer.PBManager.Clans[(string)c]));
            return g;
        }
    }

    public class RG_GroupConfig { public int groupSize; }
    public class RG_EligibilityConfig { public Dictionary<string, string> data = new Dictionary<string, string>(); }

    /// <summary>
    /// A league (event, season) with its times; the status follows the server time.
    /// </summary>
    public class RG_League
    {
        public string id, name, description, game, promo, league;
        public long startTimeStamp, endTimeStamp;
        public bool bIsSessionBased, bIsGroupingBased, bIsUserGroupingBased;
        public List<RG_LeaderboardConfig> leaderboardConfigs = new List<RG_LeaderboardConfig>();
        public List<RG_GroupConfig> groupConfigs = new List<RG_GroupConfig>();
        public List<RG_EligibilityConfig> eligiblityConfigs = new List<RG_EligibilityConfig>();
        public RG_LeagueGroup groupInfo;

        public BriviTecMultiplayer.RG_LeagueStatus Status
        {
            get
            {
                long now = BriviTecMultiplayer.Instance.TimeInSeconds;
                // Started includes the start and excludes the end. With start 100 and end 200, now
                // 99 is UpComing, 100 and 199 are Started, and 200 is Completed.
                return now < startTimeStamp ? BriviTecMultiplayer.RG_LeagueStatus.UpComing : now < endTimeStamp ? BriviTecMultiplayer.RG_LeagueStatus.Started : BriviTecMultiplayer.RG_LeagueStatus.Completed;
            }
        }

        public long timeRemaining
        {
            // Counts toward the start while the league is upcoming and toward the end otherwise.
            // It is clamped at 0, so a completed league gives 0 rather than a negative number.
            get { long now = BriviTecMultiplayer.Instance.TimeInSeconds; return System.Math.Max(0, (Status == BriviTecMultiplayer.RG_LeagueStatus.UpComing ? startTimeStamp : endTimeStamp) - now); }
        }

        public bool IsEligible
        {
            get
            {
                RG_Player p = BriviTecMultiplayer.Instance.CurrentPlayer;
                string min;
                // Eligible when there is no config or the first config has no "value" key.
                // Otherwise the current player's level must reach that value: with "10", level 9
                // fails and level 10 passes. With no current player the result is false. Only the
                // first config is read.
                return eligiblityConfigs.Count == 0 || !eligiblityConfigs[0].data.TryGetValue("value", out min) || (p != null && p.profileScores.level >= System.Convert.ToInt32(min));
            }
        }
    }

    public class RG_Leagues
    {
        public List<RG_League> running = new List<RG_League>(), upcoming = new List<RG_League>(), completed = new List<RG_League>();
    }
}
