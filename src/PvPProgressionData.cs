/*
 * Keeps a player's PvP progress, saves it to and restores it from one delimited string, and
 * reports versus match and season results to the multiplayer backend and analytics. Pack writes
 * the stats, the tag-mode value and the event handler in that order, and Load reads them back in
 * the same order. Load also sets the delta-score switch that later guards both the league overload
 * of SendSessionData and UpdateSeasonsEvent. Both leave a result unreported when the switch is on
 * and the points exceed a positive maximum.
 */
using BriviTec;
using System;
using System.Collections.Generic;

public class PvPProgressionData
{
    /// <summary>
    /// Only the value 1 turns the cap check on. It is set on every Load call, to 0 when the plugin
    /// variable is empty.
    /// </summary>
    public int MaxDeltaScoreCheckActive;
    /// <summary>
    /// Marks the end of each packed segment. Load splits on this same string, so Pack and Load must
    /// keep the same segment order.
    /// </summary>
    private const string _sep = "79;";
    private PvPStatsData m_PvPStatsData = new PvPStatsData();
    private PvP1v1ProgressionData m_PvP1v1ProgressionData;
    private PvPSeasons m_PvPSeasonsData;
    private EventSpecificDataHandler m_EventSpecificDataHandler = new EventSpecificDataHandler();
    /// <summary>
    /// Starts at 1 and stays so unless a loaded string has a second segment.
    /// </summary>
    public int m_TagModeUnPlayed = 1;

    public PvPProgressionData()
    {
        m_PvP1v1ProgressionData = new PvP1v1ProgressionData();
        m_PvPSeasonsData = new PvPSeasons();
    }

    public PvP1v1ProgressionData PvP1v1ProgressionData
    {
        get { return m_PvP1v1ProgressionData; }
        set { m_PvP1v1ProgressionData = value; }
    }
    public PvPSeasons PvPSeasonsData
    {
        get { return m_PvPSeasonsData; }
        set { m_PvPSeasonsData = value; }
    }


    public PvPStatsData PvPStatsData
    {
        get { return m_PvPStatsData; }
        set { m_PvPStatsData = value; }
    }

    public EventSpecificDataHandler EventSpecificDataHandler
    {
        get { return m_EventSpecificDataHandler; }
        set { m_EventSpecificDataHandler = value; }
    }

    /// <summary>
    /// Covers only the stats, the tag-mode value and the event handler. The trailing separator
    /// leaves an empty fourth piece after splitting, which Load never reads.
    /// </summary>
    public string Pack()
    {
        return string.Format("{0}{1}{2}{3}{4}{5}", m_PvPStatsData.Pack(), _sep, m_TagModeUnPlayed, _sep, m_EventSpecificDataHandler.Pack(), _sep);
    }

    /// <summary>
    /// Each segment is read only if present, so a shorter string from an older save keeps the
    /// current values for the missing tail.
    /// </summary>
    public void Load(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] delim = { _sep };
            string[] arr = data.Split(delim, StringSplitOptions.None);

            if (arr != null)
            {
                int i = 0;
                if (arr.Length > i)
                {
                    this.PvPStatsData.Load(arr[i++]);
                }

                if (arr.Length > i)
                {
                    m_TagModeUnPlayed = Utility.ParseStrToInt(arr[i++], 0);
                }
                if (arr.Length > i)
                {
                    m_EventSpecificDataHandler.Load(arr[i++]);
                }
            }
        }
        // Runs even when data is null or empty, so the switch is refreshed on every load.
        string alvl = ZalreLia.PluginsManager.GetVariableValue("EVT_DELTA_SCORE_CHECK_ACTIVE");
        if (string.IsNullOrEmpty(alvl))
            alvl = "0";
        MaxDeltaScoreCheckActive = Utility.ParseStrToInt(alvl,0);
    }
    /// <summary>
    /// Reports a match result against the event's league. An event Score of 1200 with 50 points
    /// sends "1250" to Game of Whales.
    /// </summary>
    public void SendSessionData(PvPOpponentUserData OpponentData, EventData evtData, string tag, BriviTecMultiplayer.RG_Result_Type rersultType, int respectPoints)
    {
        // The cap is off unless the switch is 1 and MaxDeltaScore is positive. With a max of 500,
        // 600 points return here and nothing is selected or sent, while 500 points pass.
        if (MaxDeltaScoreCheckActive == 1 && respectPoints > evtData.MaxDeltaScore && evtData.MaxDeltaScore > 0)
        {
            respectPoints = 0;           
            return;
        }
        // The opponent is selected before the current session is read. If no session is current
        // afterwards, nothing is sent.
        BriviTecMultiplayer.Instance.SelectOpponent(OpponentData.UserName, evtData.league, null);

        RG_Session _sesson = BriviTecMultiplayer.Instance.CurrentSession;

        if (_sesson != null)
        {

            Dictionary<string, string> kvp = new Dictionary<string, string>();
            Dictionary<string, string> profilekvp = new Dictionary<string, string>();
            switch (rersultType)
            {
                case BriviTecMultiplayer.RG_Result_Type.Win:
                    _sesson.from_score = respectPoints;
                    _sesson.to_score = 0;
                    break;
                case BriviTecMultiplayer.RG_Result_Type.Loss:
                    _sesson.from_score = 0;
                    _sesson.to_score = 0;
                    break;
            }



            if (_sesson != null)
            {
                
                    _sesson.gameType = PanelMenuVersus.Mode.ToString();

                    _sesson.result = BriviTecMultiplayer.RG_Result_Type.Win;
                    _sesson.from_score = respectPoints;
                    _sesson.to_score = 0;

                    // Only sets the flag to true and never clears it.
                    if (GameManager.Instance.PBTempSessionEnabled == 1)
                    {
                        _sesson.bTempSession = true;
                    }
                    BriviTecMultiplayer.Instance.SendSession(_sesson, evtData.league.id);

                    if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
                    {
                        RGGameOfWhalesManager.SendUserEventData("PvP_" + evtData.league.id, (evtData.Score + respectPoints).ToString());
                    }
            }

        }

    }
    /// <summary>
    /// Unlike the league overload, it has no delta-score cap, passes a null league, sends under the
    /// tag and posts no Game of Whales event.
    /// </summary>
    public void SendSessionData(PvPOpponentUserData OpponentData, string tag, BriviTecMultiplayer.RG_Result_Type rersultType, int respectPoints)
    {
        BriviTecMultiplayer.Instance.SelectOpponent(OpponentData.UserName, null, null);

        RG_Session _sesson = BriviTecMultiplayer.Instance.CurrentSession;

        if (_sesson != null)
        {

            Dictionary<string, string> kvp = new Dictionary<string, string>();
            Dictionary<string, string> profilekvp = new Dictionary<string, string>();
            switch (rersultType)
            {
                case BriviTecMultiplayer.RG_Result_Type.Win:
                    _sesson.from_score = respectPoints;
                    _sesson.to_score = 0;
                    break;
                case BriviTecMultiplayer.RG_Result_Type.Loss:
                    _sesson.from_score = 0;
                    _sesson.to_score = 0;
                    break;
            }



            if (_sesson != null)
            {

                _sesson.gameType = PanelMenuVersus.Mode.ToString();

                _sesson.result = BriviTecMultiplayer.RG_Result_Type.Win;
                _sesson.from_score = respectPoints;
                _sesson.to_score = 0;

                if (GameManager.Instance.PBTempSessionEnabled == 1)
                {
                    _sesson.bTempSession = true;
                }
                BriviTecMultiplayer.Instance.SendSession(_sesson, tag);
            }

        }

    }

    /// <summary>
    /// Adds match points to the active season's score, then pushes the total to the profile,
    /// analytics and Game of Whales. It reads the season through GameManager.Instance rather than
    /// this instance.
    /// </summary>
    public void UpdateSeasonsEvent(int respectPts, string modestr, bool IsTeamSelect = false)
    {

        if (GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons != null && GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.Status == BriviTecMultiplayer.RG_LeagueStatus.Started)
        {
            // When the capped case returns here, no analytics call is made, unlike the
            // inactive-season branch.
            if (MaxDeltaScoreCheckActive == 1 && respectPts > GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.MaxDeltaScore && GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.MaxDeltaScore > 0)
            {
                respectPts = 0;
                return;
            }
            double eventscore = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.Score;
            // A negative stored score is treated as no score yet. A score of -1 with 40 points
            // gives 40, and a score of 100 gives 140.
            if (eventscore < 0)
            {
                eventscore = respectPts;
            }
            else
            {
                eventscore += respectPts;
            }

            GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.UpdateProgress(-1, eventscore);

            Dictionary<string, string> profilekvp = new Dictionary<string, string>();
            profilekvp.Add("x9", eventscore + "");


            // Before the season's Progress reaches 1, a null league id is passed in both league
            // arguments.
            string leagurId = (GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.Progress >= 1) ? GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.league.id : null;
           
                BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, profilekvp, leagurId, leagurId);
          
            GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.leagueID = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.league.id;
            // Uses the first leaderboard config, so the league needs at least one.
            GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.leaderBoardID = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.league.leaderboardConfigs[0].id;

            RGA.OnSubmitSeasonScore(modestr, respectPts, eventscore, GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.league.id, IsTeamSelect);


            if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
            {
                RGGameOfWhalesManager.SendUserEventData("VersusSeason_" + GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData.activeSeasons.league.id, eventscore.ToString());
            }
        }
        else
        {
                // With no started season, it still reports the points, with a total of 0 and the
                // literal league id "null".
                RGA.OnSubmitSeasonScore(modestr, respectPts, 0, "null", IsTeamSelect);
        }
    }
}
