/*
 * Builds an event from a server league and keeps the player's progress and leaderboard standing
 * for it. The constructor derives the game mode from the league's game and id, and reads settings
 * and milestone rewards from the JSON in league.promo. It also picks the ranked and fight
 * leaderboards and loads the episode or quest the settings name. At run time, OnScores takes
 * leaderboard replies and UpdateProgress takes local results; both set the standing, and
 * UpdateProgress also saves. Progress is stored as "mode~json" in the player's existingEvents and
 * read back by LoadSaveProgressData, which also creates the PvE or alliance progression.
 */
using System;
using System.Collections.Generic;
using BriviTec;
using MiniJSON;
using UnityEngine;

/// <summary>
/// One event (or season, or quest) as the server's league gives it, with its settings from the
/// league's promo data (extra), the player's progress in it and its leaderboard standing.
/// </summary>
public class EventData
{
    /// <summary>
    /// Raised from OnScores with the event, the matching leaderboard config, the scores and the
    /// caller's tag.
    /// </summary>
    public static Action<EventData, RG_LeaderboardConfig, RG_GameScores, string> OnScoreUpdatedEvent;

    public RG_League league;
    public eGameMode mode;
    public Dictionary<string, object> extra = new Dictionary<string, object>();
    public EpisodeData m_episodeData;
    public ModeData modeData = new ModeData();
    public ePvEEventMode pveModeObjective;
    public eVersusMode objective = eVersusMode.SINGLE;
    public eEventCategory category = eEventCategory.NONE;
    public List<RwdData> fightRewards = new List<RwdData>();
    public List<RwdData> progressRewards = new List<RwdData>();
    public List<RwdData> rankRewards = new List<RwdData>();
    public List<RwdData> allianceRewards = new List<RwdData>();

    public PvEProgressionData m_PvEMode;
    public PvPTagProgressionData m_PvPTagMode;
    public FightProgression FightProgressionData;
    public CooperativeTargets coopTargets;
    public Quest m_ThisEventQuest;
    public QuestProgression ThisQuestProgress = new QuestProgression();

    public double Score;
    public double ScoreMax;
    /// <summary>
    /// Stays -1 until a rank is known, and SetStanding keeps it when given a negative rank.
    /// </summary>
    public int milestoneRank = -1;
    public double milestoneScore;
    public double MaxDeltaScore;
    public int TagPlayerCount = 1;
    public bool IsTeamSelect;
    public bool IsSponsored;
    public bool IsCoopBased;
    public bool IsHealReviveEnabled = true;
    public bool ClanMismatch;
    public bool IsPaidOnce;
    public bool bIsSelected;
    public bool bIsPlayed;
    public string LastPlayedClanID = string.Empty;
    public string ranked_lb_id = string.Empty;
    public string ranked_lb_tag = string.Empty;
    public string fight_lb_id = string.Empty;
    public string fight_lb_tag = string.Empty;
    public Texture eventBgTextureURL;

    public EventData(RG_League a_league)
    {
        league = a_league;
        mode = GetMode(a_league);
        // Promo is parsed only when it looks like a JSON object. Otherwise extra stays an empty
        // dictionary and every setting below falls back to its default.
        if (!string.IsNullOrEmpty(league.promo) && league.promo.TrimStart().StartsWith("{"))
        {
            Dictionary<string, object> d = Json.Deserialize(league.promo) as Dictionary<string, object>;
            // Text that parses but is not an object also leaves extra empty.
            if (d != null) extra = d;
        }
        // Enum names match case-insensitively, and empty or unknown text gives the default.
        pveModeObjective = ParseEnum(Extra("objective"), ePvEEventMode.SINGLE_DIFFICULTY);
        objective = ParseEnum(Extra("versusMode"), eVersusMode.SINGLE);
        category = ParseEnum(Extra("category"), eEventCategory.NONE);
        // Defaults to 2 players for TAG events and 1 otherwise, and is never below 1, so
        // "tagPlayers":"0" gives 1.
        TagPlayerCount = Math.Max(1, Utility.ParseStrToInt(Extra("tagPlayers"), objective == eVersusMode.TAG ? 2 : 1));
        // TAG events always use team select, whatever the setting says.
        IsTeamSelect = Extra("teamSelect") == "1" || objective == eVersusMode.TAG;
        IsSponsored = Extra("sponsored") == "1";
        IsCoopBased = pveModeObjective == ePvEEventMode.COOP || Extra("coop") == "1";
        // Stays on unless the setting is exactly "0", so a missing key leaves heal and revive
        // enabled.
        IsHealReviveEnabled = Extra("healRevive") != "0";
        ScoreMax = Utility.ParseStrToDouble(Extra("scoreMax"), 0);
        MaxDeltaScore = Utility.ParseStrToDouble(Extra("maxDeltaScore"), 0);
        progressRewards = ReadRewards("progressRewards");

        // The first leaderboard ranks the event; a second one, if any, counts the fights.
        if (league.leaderboardConfigs.Count > 0)
        {
            ranked_lb_id = league.leaderboardConfigs[0].id;
            ranked_lb_tag = league.leaderboardConfigs[0].description;
            // With a single leaderboard, the fight board is the ranked one, and IsFightScores then
            // reports no separate fight board.
            RG_LeaderboardConfig fight = league.leaderboardConfigs.Count > 1 ? league.leaderboardConfigs[1] : league.leaderboardConfigs[0];
            fight_lb_id = fight.id;
            fight_lb_tag = fight.description;
        }

        string episode = Extra("episode");
        if (!string.IsNullOrEmpty(episode))
        {
            // Loaded from Resources under EpisodeData.AssetPath. Instantiate works on a copy so
            // the asset itself is left unchanged, and a new empty EpisodeData is used when no
            // asset exists.
            UnityEngine.Object asset = Resources.Load(EpisodeData.AssetPath + episode);
            m_episodeData = asset != null ? UnityEngine.Object.Instantiate(asset) as EpisodeData : ScriptableObject.CreateInstance<EpisodeData>();
            m_episodeData.LoadFromFile(episode);
            m_episodeData.Init();
            m_episodeData.m_episodeName = episode;
        }
        // Only QUEST events get a Quest. It is set up from the "mission" setting and linked both
        // ways with this event and its progress object.
        if (mode == eGameMode.QUEST)
        {
            m_ThisEventQuest = new Quest();
            m_ThisEventQuest.m_eventData = this;
            m_ThisEventQuest.Initialize(Extra("mission"));
            ThisQuestProgress.m_MyQuest = m_ThisEventQuest;
        }
    }

    static eGameMode GetMode(RG_League l)
    {
        // The game name matches in any case. An id containing "season", also in any case, turns
        // PVP and ALLIANCE into their season modes, and unknown games give NONE.
        string game = (l.game ?? string.Empty).ToUpperInvariant();
        bool season = (l.id ?? string.Empty).ToLowerInvariant().Contains("season");
        switch (game)
        {
            case "PVE": return eGameMode.PVE_EVENT;
            case "PVP": return season ? eGameMode.PVP_SEASONS : eGameMode.PVP_EVENT;
            case "ALLIANCE": return season ? eGameMode.ALLIANCE_SEASONS : eGameMode.ALLIANCE_EVENT;
            case "QUEST": return eGameMode.QUEST;
        }
        return eGameMode.NONE;
    }

    static T ParseEnum<T>(string value, T def) where T : struct
    {
        T result;
        // Enum.TryParse also accepts numeric text, so "1" gives the member whose value is 1.
        return !string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out result) ? result : def;
    }

    // Milestones as EventConfigSO exports them: {"cond":"score>=50","rwd":{"rwItem":"CURRENCY","subType1":"2","subType2":"0","qty":500}}.
    List<RwdData> ReadRewards(string key)
    {
        List<RwdData> list = new List<RwdData>();
        object v;
        // A missing key, or a value that is not a JSON array, gives an empty list.
        List<object> items = extra.TryGetValue(key, out v) ? v as List<object> : null;
        if (items == null) return list;
        // Two-character operators come first so ">=" is not read as ">". For cond "score>=50",
        // ">=" is found at index 5, giving Field "score", gte and Limit 50.
        string[] ops = { ">=", "<=", "==", ">", "<" };
        RwdCondition.eOperator[] types = { RwdCondition.eOperator.gte, RwdCondition.eOperator.lte, RwdCondition.eOperator.equ, RwdCondition.eOperator.gt, RwdCondition.eOperator.lt };
        foreach (object o in items)
        {
            Dictionary<string, object> e = (Dictionary<string, object>)o;
            Dictionary<string, object> r = (Dictionary<string, object>)e["rwd"];
            string cond = Convert.ToString(e["cond"]);
            RwdData data = new RwdData();
            int i = Array.FindIndex(ops, x => cond.Contains(x));
            int at = cond.IndexOf(ops[i]);
            data.Field = cond.Substring(0, at);
            data.Operation = types[i];
            data.Limit = Utility.ParseStrToDouble(cond.Substring(at + ops[i].Length));
            // Each milestone holds one reward, built from the category parsed from rwItem, the two
            // subtypes and qty, passed to RewardItem in that order.
            data.Rewards.Add(new RewardItem(Utility.ParseEnum(eItemCategory.NONE, Convert.ToString(r["rwItem"])), Utility.ParseStrToInt(Convert.ToString(r["subType1"])), Utility.ParseStrToInt(Convert.ToString(r["subType2"])), Convert.ToInt32(r["qty"])));
            list.Add(data);
        }
        return list;
    }

    string Extra(string key)
    {
        object v;
        // Values become text with the invariant culture, so the number 1.5 reads as "1.5" on any
        // device. Missing or null keys give an empty string.
        return extra.TryGetValue(key, out v) && v != null ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
    }

    public PvEProgressionData PvEModeData
    {
        get { return m_PvEMode; }
    }

    public AllianceEventProgressionData AllianceModeData
    {
        // Alliance progress shares the m_PvEMode field, so this returns null when that field holds
        // plain PvE progress.
        get { return m_PvEMode as AllianceEventProgressionData; }
        set { m_PvEMode = value; }
    }

    public PvPTagProgressionData PvPTagModeData
    {
        // Created on first read, so this never returns null.
        get { if (m_PvPTagMode == null) m_PvPTagMode = new PvPTagProgressionData(); return m_PvPTagMode; }
    }

    public BriviTecMultiplayer.RG_LeagueStatus Status { get { return league.Status; } }
    public RG_LeagueGroup GroupInfo { get { return league.groupInfo; } }
    public bool IsSelected { get { return bIsSelected; } }
    public bool IsPlayed { get { return bIsPlayed; } }
    public bool IsAllianceEventSet
    {
        get { return mode == eGameMode.ALLIANCE_EVENT && pveModeObjective == ePvEEventMode.EVENT_SET; }
    }
    public bool IsCoopEventInEvents { get { return IsCoopBased && mode == eGameMode.PVE_EVENT; } }
    public bool IsCoopEventInAlliance { get { return IsCoopBased && mode == eGameMode.ALLIANCE_EVENT; } }
    /// <summary>
    /// Score divided by ScoreMax, clamped to 0..1: 75 of 100 gives 0.75 and 150 gives 1. Without a
    /// ScoreMax the result is 0.
    /// </summary>
    public float Progress { get { return ScoreMax > 0 ? Mathf.Clamp01((float)(Score / ScoreMax)) : 0f; } }
    public int ProgressRewardsCount { get { return progressRewards != null ? progressRewards.Count : 0; } }

    /// <summary>
    /// The last milestone reached by the score, -1 for none.
    /// </summary>
    public int ProgressRewardIndex
    {
        get
        {
            // Only each milestone's Limit is compared, not its operator, and the last one reached
            // wins. With limits 10, 50 and 100 and a score of 60, the result is 1.
            int index = -1;
            for (int i = 0; i < ProgressRewardsCount; i++)
                if (Score >= progressRewards[i].Limit) index = i;
            return index;
        }
    }

    public bool AllProgressRewardsTaken
    {
        // True once the last milestone's limit is reached, and always false when there are no
        // milestones.
        get { return ProgressRewardsCount > 0 && ProgressRewardIndex >= ProgressRewardsCount - 1; }
    }

    public RG_LeaderboardConfig GetLeaderboard(string id)
    {
        return league.leaderboardConfigs.Find(x => x.id == id);
    }

    public RG_LeaderboardConfig GetLeaderboardWith_lb_tag(string tag)
    {
        // The tag is the config's description, the same text the constructor stores in
        // ranked_lb_tag and fight_lb_tag.
        return league.leaderboardConfigs.Find(x => x.description == tag);
    }

    public bool HasLeaderboard(string id)
    {
        return GetLeaderboard(id) != null;
    }

    public bool IsFightScores(RG_GameScores scores)
    {
        // False when the event has only one leaderboard, because both ids are then the same.
        return scores != null && scores.id == fight_lb_id && fight_lb_id != ranked_lb_id;
    }

    /// <summary>
    /// The player's standing: rank (-1 keeps it) and score, kept on the server with the progress.
    /// </summary>
    public void UpdateProgress(int rank, double score)
    {
        SetStanding(rank, score);
        // The league id serves as the save tag, so the reply tag is "ExistingEvents" plus the id.
        SaveProgress(league.id);
    }

    void SetStanding(int rank, double score)
    {
        if (rank >= 0) milestoneRank = rank;
        Score = score;
        // milestoneScore always follows Score.
        milestoneScore = score;
    }

    /// <summary>
    /// A leaderboard of this event came in: its standing is taken and the listeners told.
    /// </summary>
    public void OnScores(RG_GameScores scores, string tag)
    {
        // Scores for a board this event does not have are ignored, and listeners are not told.
        RG_LeaderboardConfig config = GetLeaderboard(scores.id);
        if (config == null) return;
        config.gameScores = scores;
        // Only the ranked board changes the standing, and only when the player appears in the
        // list.
        if (scores.id == ranked_lb_id && scores.you != null) SetStanding(scores.you.rank, scores.you.score);
        if (OnScoreUpdatedEvent != null) OnScoreUpdatedEvent(this, config, scores, tag);
    }

    public void CreateFightProgressionFromEpisodeData(int battleGroupIndex)
    {
        // Created once and reused on later calls, then set up for the given battle group.
        if (FightProgressionData == null) FightProgressionData = new FightProgression(this, null);
        FightProgressionData.InitializeDynamicFightProgression(this, battleGroupIndex);
    }

    /// <summary>
    /// A branching map starts at its first node of the difficulty.
    /// </summary>
    public void SetStartNodeandCurrentNodeIndexForBranching(int difficulty)
    {
        // Needs m_PvEMode to be set first, either by LoadSaveProgressData or by the
        // AllianceModeData setter.
        PvEModeData.CurrentDifficultyIndex = difficulty;
        PvEModeData.CurrentNodeIndex = 0;
    }

    public Dictionary<string, object> GetSaveProgressData()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Flags are stored as 1 or 0, and LoadSaveProgressData reads them back by comparing with
        // 1.
        data["selected"] = bIsSelected ? 1 : 0;
        data["played"] = bIsPlayed ? 1 : 0;
        data["paid"] = IsPaidOnce ? 1 : 0;
        data["clan"] = LastPlayedClanID ?? string.Empty;
        data["score"] = Score;
        // Alliance progress is checked first because it is also a PvEProgressionData held in
        // m_PvEMode, so only one of "alliance" and "pve" is written.
        if (AllianceModeData != null) data["alliance"] = AllianceModeData.Pack();
        else if (m_PvEMode != null) data["pve"] = m_PvEMode.Pack();
        if (FightProgressionData != null) data["fight"] = FightProgressionData.Pack();
        // Quest data is written only for events that have a Quest.
        if (ThisQuestProgress != null && m_ThisEventQuest != null) data["quest"] = ThisQuestProgress.Pack();
        return data;
    }

    /// <summary>
    /// Reads back what GetSaveProgressData wrote ("mode~json", as kept by the server).
    /// </summary>
    public void LoadSaveProgressData(string saved)
    {
        if (string.IsNullOrEmpty(saved)) return;
        // The text before '~' is the mode number and is skipped; text without '~' is read whole as
        // JSON.
        int sep = saved.IndexOf('~');
        Dictionary<string, object> data = Json.Deserialize(sep >= 0 ? saved.Substring(sep + 1) : saved) as Dictionary<string, object>;
        if (data == null) return;
        object v;
        // Missing flags read as false rather than keeping their current values.
        bIsSelected = data.TryGetValue("selected", out v) && Convert.ToInt32(v) == 1;
        bIsPlayed = data.TryGetValue("played", out v) && Convert.ToInt32(v) == 1;
        IsPaidOnce = data.TryGetValue("paid", out v) && Convert.ToInt32(v) == 1;
        if (data.TryGetValue("clan", out v)) LastPlayedClanID = Convert.ToString(v);
        // A registered player's quest score is the league's on the server (its leaderboard, read at login), not the one kept here.
        if (data.TryGetValue("score", out v) && (mode != eGameMode.QUEST || AsyncGameManager.GetInstance.IsGuest)) SetStanding(-1, Convert.ToDouble(v));
        // For PvE and alliance events with episode data, a fresh progression is built here from
        // the episode, replacing any earlier one. Saved "pve" or "alliance" text is then applied
        // to it.
        if (m_episodeData != null && (mode == eGameMode.PVE_EVENT || mode == eGameMode.ALLIANCE_EVENT)) (m_PvEMode = mode == eGameMode.ALLIANCE_EVENT ? new AllianceEventProgressionData(this) : new PvEProgressionData()).InitFromSO(this, mode);
        if (m_PvEMode != null && data.TryGetValue("pve", out v)) m_PvEMode.Load(Convert.ToString(v));
        if (AllianceModeData != null && data.TryGetValue("alliance", out v))
        {
            // Event-set alliance events are read with their own load call.
            if (IsAllianceEventSet) AllianceModeData.LoadEventSetData(Convert.ToString(v));
            else AllianceModeData.Load(Convert.ToString(v));
        }
        if (data.TryGetValue("fight", out v))
        {
            // Fight progress is created on load if needed, so it comes back even without a call to
            // CreateFightProgressionFromEpisodeData.
            if (FightProgressionData == null) FightProgressionData = new FightProgression(this, null);
            FightProgressionData.Load(Convert.ToString(v));
        }
        // Skipped when the event has no Quest, which is the case for every mode except QUEST.
        if (data.TryGetValue("quest", out v) && m_ThisEventQuest != null) ThisQuestProgress.LoadData(Convert.ToString(v));
    }

    /// <summary>
    /// Keeps the progress on the server, with the player's profile.
    /// </summary>
    public void SaveProgress(string tag = null)
    {
        // Nothing is saved on a clan mismatch or without a logged-in player.
        if (ClanMismatch || BriviTecMultiplayer.Instance == null || BriviTecMultiplayer.Instance.CurrentPlayer == null) return;
        if (FightProgressionData != null)
        {
            // A fight progression saves itself, and the general progress below is then not sent at
            // all.
            FightProgressionData.Save();
            return;
        }
        string saveData = Json.Serialize(GetSaveProgressData());
        // The mode's number goes before '~', so a mode with value 3 gives "3~" followed by the
        // JSON.
        BriviTecMultiplayer.Instance.CurrentPlayer.UpdateExistingEventsData(league.id, string.Format("{0}~{1}", (int)mode, saveData), null, tag);
    }
}
