using System;
using System.Collections.Generic;
using BriviTec;
using MiniJSON;

/// <summary>
/// The events, seasons and quests of the server's running leagues: builds an EventData for each
/// with the progress kept on the player's profile, keeps the selected ones, and routes the
/// leaderboards back to their events.
/// </summary>
public class EventManager
{
    public static Action OnEventsAdded;
    public static Action OnInboxRewardsAdded;

    private const int LEADERBOARD_LIMIT = 50;
    private const string LB_TAG = "EventLB_";

    private readonly List<EventData> _events = new List<EventData>();
    // The quests whose leaderboard is read at login, until it comes in.
    private readonly List<EventData> _questsRead = new List<EventData>();

    public EventData CurrentEvent { get; private set; }
    public EventData PvEEvent { get; private set; }
    public EventData AllianceEvent { get; private set; }

    public EventManager()
    {
        BriviTecMultiplayer.OnLoginSuccessEvent += OnLogin;
        BriviTecMultiplayer.OnCreateLoginSuccessEvent += OnLogin;
        BriviTecMultiplayer.OnGetLeaguesSuccessEvent += OnLeagues;
        BriviTecMultiplayer.OnGetGlobalGameScoresSuccessEvent += OnGlobalScores;
        BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent += OnScores;
        BriviTecMultiplayer.OnGetClanSavedDataSuccessEvent += OnClanSavedData;
        BriviTecMultiplayer.OnUpdateProfileScoresSuccessEvent += OnFightProgressSent;
    }

    // A co-op fight's progress (x10) is on the server: the fight moves on locally (the next target starts),
    // and its node is completed once the fight board shows it.
    void OnFightProgressSent(RG_ProfileScores scores, string tag)
    {
        EventData e = PvEEvent;
        if (e == null || !e.IsCoopEventInEvents || e.league.id != tag || e.FightProgressionData == null || !e.FightProgressionData.ShouldMoveToNextFight) return;
        e.FightProgressionData.UpdateProgress(-1, true);
        e.PvEModeData.FightProgressTimeStamp = GameManager.TimeInSeconds;
        GetLeaderboards(e, e.fight_lb_id);
    }

    public static Dictionary<string, object> GetDictionary(string json)
    {
        return (string.IsNullOrEmpty(json) ? null : Json.Deserialize(json) as Dictionary<string, object>) ?? new Dictionary<string, object>();
    }

    void OnLogin(RG_Player player, string tag)
    {
        BriviTecMultiplayer.Instance.GetRunningLeagues_RG("EventManager");
    }

    void OnLeagues(RG_Leagues leagues, string tag)
    {
        bool added = false;
        List<RG_League> all = new List<RG_League>(leagues.running);
        all.AddRange(leagues.upcoming);
        foreach (RG_League league in all)
        {
            EventData e = GetEventWRTLeagueID(league.id);
            if (e != null)
            {
                e.league = league;
                continue;
            }
            e = new EventData(league);
            if (e.mode == eGameMode.NONE) continue;
            RG_Player player = BriviTecMultiplayer.Instance.CurrentPlayer;
            string saved;
            if (player != null && player.existingEvents.TryGetValue(league.id, out saved)) e.LoadSaveProgressData(saved);
            _events.Add(e);
            added = true;
            if (e.bIsSelected) SelectEvent(e, null, false);
            // A selected alliance event's sets are the clan's: read at once, so that the battle group joined before is found.
            if (e.bIsSelected && e.IsAllianceEventSet) e.FightProgressionData.GetClanSaveData(AllianceEventProgressionData.RefreshEventSetConstant);
            if (e.mode == eGameMode.QUEST)
            {
                GameManager.Instance.QuestManager.AddQuestEventData(e);
                // A quest's score is the player's in its league on the server: its leaderboard's standing. Once it is
                // read, the points earned before (as a guest) go to the server.
                _questsRead.Add(e);
                GetLeaderboards(e, e.ranked_lb_id);
            }
        }
        SortEvents(false);
        if (added && OnEventsAdded != null) OnEventsAdded();
    }

    void OnGlobalScores(RG_GameScores scores, string tag)
    {
        // Event leaderboards are asked for by this manager; their replies go on as the nearby
        // standings that the screens listen to.
        if (scores == null || tag == null || !tag.StartsWith(LB_TAG)) return;
        scores.id = tag.Substring(LB_TAG.Length);
        if (BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent != null) BriviTecMultiplayer.OnGetNearByGameScoresSuccessEvent(scores, scores.id);
        if (BriviTecMultiplayer.OnGetGameScoresSuccessEvent != null) BriviTecMultiplayer.OnGetGameScoresSuccessEvent(scores, scores.id);
    }

    // The clan's alliance event sets, read at login, by the battle-group screen's refresh or under the lock of a planned
    // set: a set that the clan started takes the place of one not started here, and each map counts the players who
    // joined its battle groups in that set (each join is posted to the clan as "league^set^group"). Under the lock, a
    // planned set then starts, is kept on the clan, and its battle groups open.
    void OnClanSavedData(RG_Clan clan, Dictionary<string, string> data, string tag)
    {
        EventData e = AllianceEvent;
        if (e == null || e.AllianceModeData == null || tag == null) return;
        bool activate = tag.StartsWith(FightProgression.SetActivateTag + e.league.id);
        if (!activate && tag != AllianceEventProgressionData.RefreshEventSetConstant) return;
        AllianceEventProgressionData alliance = e.AllianceModeData;
        EventSetData planned = alliance.ActiveEventSet;
        string saved;
        if (data.TryGetValue(e.league.id, out saved))
        {
            alliance.ActiveEventSet = null;
            // Kept as "mode~objective~sets" (AllianceEventProgressionData.SaveToClanSaveData).
            alliance.LoadEventSets(saved.Split('~')[2]);
            if (alliance.ActiveEventSet == null || alliance.ActiveEventSet.Status != eEventSetStatus.INITIALIZED)
                alliance.ActiveEventSet = planned;
            foreach (EpisodeDifficulty map in e.m_episodeData.m_difficulty) map.NumberUsers = 0;
            foreach (RG_ClanActivity a in clan.activities)
            {
                string[] join = Convert.ToString(a.data).Split('^');
                if (a.type != ActivityType.CLAN_CUSTOM_MSG || join.Length != 3 || join[0] != e.league.id || alliance.ActiveEventSet == null
                    || join[1] != alliance.ActiveEventSet.ID.ToString()) continue;
                BattleGroupData group = alliance.ActiveEventSet.m_BattleGroupList[Convert.ToInt32(join[2])];
                if (group.m_usersJoined.Contains(a.user.userName)) continue;
                group.m_usersJoined.Add(a.user.userName);
                e.m_episodeData.m_difficulty[group.m_mapIndex].NumberUsers++;
            }
        }
        if (!activate) return;
        alliance.FireActivateEventSetAPI();
        BriviTecMultiplayer.Instance.ReleaseLock(tag);
        if (PanelMenuBattleGroupSelect.OnMoveToBattleGroupSelectionEvent != null) PanelMenuBattleGroupSelect.OnMoveToBattleGroupSelectionEvent();
    }

    void OnScores(RG_GameScores scores, string tag)
    {
        if (scores == null) return;
        foreach (EventData e in _events)
            if (e.HasLeaderboard(scores.id))
            {
                if (e.FightProgressionData != null) e.FightProgressionData.FetchedLeaderboardOnce = true;
                e.OnScores(scores, tag);
                if (_questsRead.Remove(e)) e.m_ThisEventQuest.UpdateProgressForQuestOnPBServer();
            }
    }

    public List<EventData> GetEvents(eGameMode mode, BriviTecMultiplayer.RG_LeagueStatus status = BriviTecMultiplayer.RG_LeagueStatus.None, bool selectedOnly = false)
    {
        return _events.FindAll(e => e.mode == mode && (status == BriviTecMultiplayer.RG_LeagueStatus.None || e.Status == status) && (!selectedOnly || e.bIsSelected));
    }

    public List<EventData> GetNonPlayedEvents(eGameMode mode, double minTimeRemaining)
    {
        return _events.FindAll(e => e.mode == mode && e.Status == BriviTecMultiplayer.RG_LeagueStatus.Started && !e.bIsPlayed && e.league.timeRemaining > minTimeRemaining);
    }

    public List<EventData> GetEventsForTeamSelect(eGameMode mode, bool teamSelect)
    {
        return _events.FindAll(e => e.mode == mode && e.IsTeamSelect == teamSelect);
    }

    public EventData GetEventWRTLeagueID(string leagueId)
    {
        return _events.Find(e => e.league.id == leagueId);
    }

    /// <summary>
    /// Running events first, then by category and by the time left; refresh asks the server for
    /// the leagues again.
    /// </summary>
    public void SortEvents(bool refresh = true)
    {
        if (refresh && BriviTecMultiplayer.Instance != null && BriviTecMultiplayer.Instance.IsUserLoggedIn)
            BriviTecMultiplayer.Instance.GetRunningLeagues_RG("EventManager");
        _events.Sort((a, b) =>
        {
            int c = (a.Status == BriviTecMultiplayer.RG_LeagueStatus.Started ? 0 : 1).CompareTo(b.Status == BriviTecMultiplayer.RG_LeagueStatus.Started ? 0 : 1);
            if (c == 0) c = a.category.CompareTo(b.category);
            if (c == 0) c = a.league.timeRemaining.CompareTo(b.league.timeRemaining);
            return c;
        });
    }

    /// <summary>
    /// Joins the event and makes it the current one of its mode; false if it isn't running.
    /// </summary>
    public bool SelectEvent(EventData e, string tag = null, bool save = true)
    {
        if (e == null || e.Status != BriviTecMultiplayer.RG_LeagueStatus.Started) return false;
        bool joined = !e.bIsSelected;
        e.bIsSelected = true;
        switch (e.mode)
        {
            case eGameMode.QUEST:
                break;
            case eGameMode.PVE_EVENT:
                PvEEvent = CurrentEvent = e;
                if (e.m_episodeData != null && (e.m_PvEMode == null || e.m_PvEMode.EpisodeData == null)) (e.m_PvEMode = new PvEProgressionData()).InitFromSO(e, e.mode);
                // A co-op event is read as the alliance event, with its clan's targets from the episode's co-op nodes.
                if (e.IsCoopBased) AllianceEvent = e;
                if (e.IsCoopBased && e.coopTargets == null)
                {
                    e.CreateFightProgressionFromEpisodeData(0);
                    e.FightProgressionData.CrossCheckCurrentTarget();
                }
                break;
            case eGameMode.ALLIANCE_EVENT:
                AllianceEvent = CurrentEvent = e;
                if (e.m_episodeData != null && (e.m_PvEMode == null || e.m_PvEMode.EpisodeData == null)) (e.m_PvEMode = new AllianceEventProgressionData(e)).InitFromSO(e, e.mode);
                if (e.IsAllianceEventSet && e.FightProgressionData == null) e.FightProgressionData = new FightProgression(e, null);
                break;
            default:
                CurrentEvent = e;
                break;
        }
        if (save && joined) e.SaveProgress(tag);
        return true;
    }

    public void GetLeaderboards(EventData e, string leaderboardId = null, Dictionary<string, string> filters = null, string tag = null)
    {
        if (e == null || BriviTecMultiplayer.Instance == null || !BriviTecMultiplayer.Instance.IsUserLoggedIn) return;
        foreach (RG_LeaderboardConfig config in e.league.leaderboardConfigs)
        {
            if (!string.IsNullOrEmpty(leaderboardId) && config.id != leaderboardId) continue;
            BriviTecMultiplayer.Instance.GetGlobalGameScores(config.id, LEADERBOARD_LIMIT, filters, LB_TAG + config.id);
        }
    }

    /// <summary>
    /// A co-op event's fight count (profile score x10) starts again.
    /// </summary>
    public void ResetX10ForCoOpEvents(EventData e)
    {
        Dictionary<string, string> scores = new Dictionary<string, string>();
        scores.Add("x10", "0");
        BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, scores, e.league.id, e.league.id);
    }

    /// <summary>
    /// Joining a battle group starts its counted fights again; a set started without joining one has
    /// none to count.
    /// </summary>
    public void InitializeProfileScoresForBattleGroups(EventData e, bool joined)
    {
        if (e == null || !joined || !BriviTecMultiplayer.Instance.IsUserLoggedIn) return;
        ResetX10ForCoOpEvents(e);
    }

    /// <summary>
    /// An alliance event that the player's clan is not in yet is joined with the clan.
    /// </summary>
    public void TryAutoJoiningClan(EventData e)
    {
        RG_Player player = BriviTecMultiplayer.Instance.CurrentPlayer;
        if (e == null || player == null || !player.HasJoinedClan) return;
        if (e.GroupInfo == null || !e.GroupInfo.clanList.Exists(c => c != null && c.id == player.clan.id))
            BriviTecMultiplayer.Instance.GetLeagueGroup(e.league, "AutoJoin");
    }
}
