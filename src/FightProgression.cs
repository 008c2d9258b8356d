/*
 * Tracks a player's place in an event's ordered fight list (current fight index, losses, paid
 * flag, pending resets) and keeps it in step with the server's "x10" profile tag, fight
 * leaderboards, cooperative targets and clan locks. Pack and Load round-trip the local state as a
 * '^'-separated string, while Save sends the event's own progress data to the player's event data.
 * UpdateProgress runs after a fight and may advance the index, start or finish coop targets and
 * raise the static events; MoveToNextFight and ResetProgress instead push a new "x10" value and
 * leave the local index to be corrected later by the cross-check methods. The lock request methods
 * build tagged lock names, and the lock callbacks (subscribed for alliance event sets) branch on
 * the prefix in the returned tag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using BriviTec;
using MiniJSON;

public class FightProgression
{
    /// <summary>
    /// Static events shared by every instance, with the raising instance as argument.
    /// UpdateProgress raises this one when the fight index changed, or when it is already at or
    /// past fightMax.
    /// </summary>
    static public Action<FightProgression> OnFightCompleted;
    /// <summary>
    /// Raised by UpdateFightLost for each counted loss, before the limit check.
    /// </summary>
    static public Action<FightProgression> OnFightFailed;
    /// <summary>
    /// Raised by UpdateFightLost only on the loss that brings fightLoss up to fightLossMax.
    /// </summary>
    static public Action<FightProgression> OnProgressionFailed;
    /// <summary>
    /// Raised by UpdateProgress whenever the index is at or past fightMax after that call's
    /// updates.
    /// </summary>
    static public Action<FightProgression> OnProgressionFinished;

    /// <summary>
    /// Raised by the score cross-checks when the player's own leaderboard entry was below their
    /// profile "x10" value; the passed scores already hold the corrected value.
    /// </summary>
    static public Action<FightProgression, RG_GameScores> OnScoreMismatch;

    /// <summary>
    /// Event whose fightRewards list defines the fights; ResetProgress may replace it with a fresh
    /// lookup by leagueID.
    /// </summary>
    private EventData eventData = null;
    /// <summary>
    /// Key used by Save and stored first by Pack; Load overwrites it.
    /// </summary>
    private string leagueID = string.Empty;
    /// <summary>
    /// Highest fight index reached, or -1 for none. UpdateProgress only ever raises it to the
    /// current fight; GetCurrentReward reads the reward at this index and GetNextReward the one
    /// after.
    /// </summary>
    private int fightRewarded = -1;

    /// <summary>
    /// Index of the current fight, which is also the count of fights passed; Progress divides it by
    /// fightMax.
    /// </summary>
    private int fight;

    /// <summary>
    /// Losses so far; UpdateFightLost never pushes it above fightLossMax.
    /// </summary>
    private int fightLoss;

    /// <summary>
    /// Number of fights. It comes from fightRewards.Count unless Load supplied a positive value.
    /// </summary>
    private int fightMax;
    /// <summary>
    /// Opaque text kept by Pack and Load. It must not contain '^', or Load would split it and shift
    /// every later field.
    /// </summary>
    public string extra;

    /// <summary>
    /// Losses allowed before IsFailed turns true. Only the constructor raises values below 1 to 1;
    /// Load and InitializeDynamicFightProgression assign the value as given.
    /// </summary>
    public int fightLossMax;

    public FightProgression(EventData eData, Dictionary<string, object> data, int fightLossLimit = 1)
    {
        // The reset flags go through their setters, so the timestamps are zeroed by these calls
        // too.
        this.ShouldResetFight = false;
        this.ShouldResetScore = false;

        this.ResetScoreTimestamp = 0;
        this.ResetFightTimestamp = 0;

        this.fight = 0;
        this.fightLoss = 0;

        this.fightLossMax = fightLossLimit;

        // For example, a fightLossLimit of 0 becomes 1, so a single loss fails the progression.
        if (this.fightLossMax < 1)
        {
            this.fightLossMax = 1;
        }

        this.extra = string.Empty;

        this.eventData = eData;
        // eData and its league are dereferenced here without a check, so both must be present.
        this.leagueID = eventData.league.id;
        // fightMax is still 0 on a new instance, so it takes the reward count; five rewards give
        // fightMax 5 and Progress steps of 0.2.
        if (this.fightMax <= 0 && eventData != null && eventData.fightRewards != null)
        {
            this.fightMax = this.eventData.fightRewards.Count;
        }

        // Coop events listen for clan info and member lists, alliance event sets for lock results.
        // The events are static, so every subscribed instance receives every response, which is
        // why the handlers filter by tag or league id.
        if (eventData.IsCoopBased)
        {
            BriviTecMultiplayer.OnClanInfoSuccessEvent += OnClanInfoSuccessEvent;
            BriviTecMultiplayer.OnClanListMembersSuccessEvent += OnClanListMembersSuccessEvent;
        }
        else if (eventData.IsAllianceEventSet)
        {
            BriviTecMultiplayer.OnAcquireClanLockSuccessEvent += OnAcquireClanLockSuccessEvent;
            BriviTecMultiplayer.OnAcquireClanLockFailureEvent += OnAcquireClanLockFailureEvent;
        }

        // IsLoaded stays false until callers set both fetched flags.
        FetchedLeaderboardOnce = false;

        FetchedClanInfoOnce = false;
    }

    /// <summary>
    /// Fraction of fights passed, fight / fightMax, or 0 when fightMax is not positive; fight 3 of
    /// 4 gives 0.75.
    /// </summary>
    public float Progress
    {
        get
        {
            float retVal;

            if (this.fightMax > 0)
            {
                retVal = (float)this.fight / (float)this.fightMax;
            }
            else
            {
                retVal = 0.0f;
            }

            return retVal;
        }
    }

    /// <summary>
    /// True once fight reaches fightMax; with fightMax 0, Progress is 0 and this stays false.
    /// </summary>
    public bool IsFinished
    {
        get
        {
            return (this.Progress >= 1.0f);
        }
    }

    /// <summary>
    /// True once the loss count has reached the allowed number of losses.
    /// </summary>
    public bool IsFailed
    {
        get
        {
            return this.fightLoss >= this.fightLossMax;
        }
    }

    private bool bPaid;

    /// <summary>
    /// The setter acts only on a change. It copies the value into the event's IsPaidOnce only while
    /// that flag is still false, and setting true triggers Save; Load writes bPaid directly, so
    /// loading saves nothing.
    /// </summary>
    public bool IsPaid
    {
        get
        {
            return this.bPaid;
        }
        set
        {
            if (value != this.bPaid)
            {
                this.bPaid = value;

                if (this.eventData != null && !this.eventData.IsPaidOnce)
                {
                    this.eventData.IsPaidOnce = value;
                }

                if (value)
                {
                    this.Save();
                }
            }
        }
    }

    /// <summary>
    /// Written by IsTargetValid with the leaderboard's best fight index, capped at the last reward
    /// index.
    /// </summary>
    public int Fight_Max_LB { get; set; }

    /// <summary>
    /// Raw access to the fight index: the setter checks no range and raises no event.
    /// </summary>
    public int Fight
    {
        get
        {
            return this.fight;
        }
        set
        {
            this.fight = value;
        }
    }

    /// <summary>
    /// Read-only loss count; only UpdateFightLost raises it and ResetProgress zeroes it.
    /// </summary>
    public int FightLost
    {
        get
        {
            return this.fightLoss;
        }
    }

    public int FightMax
    {
        get
        {
            return this.fightMax;
        }
    }

    private bool bResetFight = false;
    /// <summary>
    /// Setting true stamps the current game time into ResetFightTimestamp and false zeroes it.
    /// ResetProgress sets it when it sends an "x10" reset, and CrossCheckResetFight clears it once
    /// the leaderboard shows no fight.
    /// </summary>
    public bool ShouldResetFight
    {
        get
        {
            return this.bResetFight;
        }
        set
        {
            this.bResetFight = value;

            if (value == false)
            {
                this.ResetFightTimestamp = 0;
            }
            else
            {
                this.ResetFightTimestamp = GameManager.TimeInSeconds;
            }
        }
    }

    public long ResetFightTimestamp { get; private set; }

    private bool bResetScore = false;
    /// <summary>
    /// Same stamping rule as ShouldResetFight. ResetCoopScore sets it when it sends a
    /// score-clearing session, and CrossCheckResetScore clears it once the leaderboard score is no
    /// longer positive.
    /// </summary>
    public bool ShouldResetScore
    {
        get
        {
            return this.bResetScore;
        }
        set
        {
            this.bResetScore = value;

            if (value == false)
            {
                this.ResetScoreTimestamp = 0;
            }
            else
            {
                this.ResetScoreTimestamp = GameManager.TimeInSeconds;
            }
        }
    }

    public long ResetScoreTimestamp { get; private set; }

    /// <summary>
    /// Set by MoveToNextFight and MoveToFightIndex once an "x10" update is sent, and cleared by
    /// UpdateProgress on a local advance or a won coop fight. While it is set, UpdateProgress will
    /// not call MoveToNextFight again.
    /// </summary>
    public bool ShouldMoveToNextFight { get; private set; }

    public bool FetchedLeaderboardOnce { get; set; }

    public bool FetchedClanInfoOnce { get; set; }

    /// <summary>
    /// Loaded only after both clan info and the leaderboard have been fetched at least once.
    /// </summary>
    public bool IsLoaded
    {
        get
        {
            return FetchedClanInfoOnce && FetchedLeaderboardOnce;
        }
    }

    /// <summary>
    /// True only after a successful lock whose tag holds FightActivateTag. Every lock request, a
    /// fight lock failure or release, and the move methods clear it.
    /// </summary>
    public bool IsNodeLockAcquired { get; private set; }

    /// <summary>
    /// Lock returned by the last success callback for this league; requests, failures and releases
    /// clear it.
    /// </summary>
    public RG_ClanLock AcquiredLock { get; private set; }

    /// <summary>
    /// Coop progressions unsubscribe from the static clan events. The progress kept on the server
    /// is left as it is: a collected progression is one that was dropped, not one that was reset.
    /// </summary>
    ~FightProgression()
    {
        if (eventData.IsCoopBased)
        {
            BriviTecMultiplayer.OnClanInfoSuccessEvent -= OnClanInfoSuccessEvent;
            BriviTecMultiplayer.OnClanListMembersSuccessEvent -= OnClanListMembersSuccessEvent;
        }
    }

    /// <summary>
    /// Rebuilds the held event's fightRewards from the nodes of one difficulty entry in its episode
    /// data, registering a cooperative target for each coop node, then sets fightMax to the new
    /// count.
    /// </summary>
    public void InitializeDynamicFightProgression(EventData eData, int battleGroupIndex, int fightLossLimit = 1)
    {
        this.fightLossMax = fightLossLimit;

        // The existing list is cleared in place, so anything holding it sees the rebuilt contents.
        if (eventData.fightRewards == null)
        {
            eventData.fightRewards = new List<RwdData>();
        }

        else
        {
            eventData.fightRewards.Clear();
        }

        // When episode data is missing or battleGroupIndex is out of range, the list stays empty
        // and fightMax becomes 0.
        if (eventData.m_episodeData != null && eventData.m_episodeData.m_difficulty.Count > battleGroupIndex)
        {
            // fightId counts every node from 0, while coopTargetIndex counts coop nodes from 1.
            // For nodes [normal, coop, normal, coop] the rewards get fightIds 0 to 3 and target
            // indices 1, 1, 2, 2, so a normal node carries the index of the next coop target.
            int coopTargetIndex = 1;
            int fightId = 0;

            foreach (EpisodeNode node in eventData.m_episodeData.m_difficulty[battleGroupIndex].Nodes)
            {
                if (node.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
                {
                    if(eventData.coopTargets == null)
                    {
                        eventData.coopTargets = new CooperativeTargets(eventData);
                    }

                    // The target's health is the m_overridenHealth of the opponent returned by
                    // GetOpponent(0, 0).
                    eventData.coopTargets.AddTarget(new CooperativeTarget(eventData, coopTargetIndex, node.GetOpponent(0, 0).m_overridenHealth));
                }

                RwdData rwdData = new RwdData(eventData, eGameMode.ALLIANCE_EVENT, node, coopTargetIndex, fightId);

                eventData.fightRewards.Add(rwdData);

                // The index rises only after the reward is built, so a coop node's reward and its
                // target share one index.
                if (node.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
                {
                    coopTargetIndex++;
                }

                fightId++;
            }
        }

        this.fightMax = eventData.fightRewards.Count;

		if(eventData.IsCoopBased)
		{
        	BriviTecMultiplayer.OnClanInfoSuccessEvent += OnClanInfoSuccessEvent;
        	BriviTecMultiplayer.OnClanListMembersSuccessEvent += OnClanListMembersSuccessEvent;
		}

        // Clearing both flags makes IsLoaded false until clan info and the leaderboard are fetched
        // again for the rebuilt list.
        FetchedLeaderboardOnce = false;

        FetchedClanInfoOnce = false;
    }

    /// <summary>
    /// Reads the fields positionally in Pack's order, and a string with fewer fields leaves the
    /// remaining values unchanged. "L1^3^2^5^1^0^1^^0^0^" gives league L1, fight 3, fightRewarded
    /// 2, fightMax 5, paid, no losses, loss limit 1, empty extra and no pending resets. Pack's
    /// trailing '^' yields one more empty element, which is ignored. Convert.ToInt32 throws on
    /// non-numeric fields.
    /// </summary>
    public void Load(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] array = data.Split('^');
            if (array != null)
            {
                int index = 0;
                if (array.Length > index)
                {
                    this.leagueID = array[index++];
                }
                if (array.Length > index)
                {
                    this.fight = Convert.ToInt32(array[index++]);
                }
                if (array.Length > index)
                {
                    this.fightRewarded = Convert.ToInt32(array[index++]);
                }
                if (array.Length > index)
                {
                    this.fightMax = Convert.ToInt32(array[index++]);
                }
                if (array.Length > index)
                {
                    this.bPaid = array[index++] == "1";
                }

                if (array.Length > index)
                {
                    this.fightLoss = Convert.ToInt32(array[index++]);
                }
                if (array.Length > index)
                {
                    this.fightLossMax = Convert.ToInt32(array[index++]);
                }
                if (array.Length > index)
                {
                    this.extra = array[index++];
                }
                if (array.Length > index)
                {
                    // These fields go through the setters, so a loaded true flag gets the load
                    // time as its timestamp, since Pack stores no timestamps.
                    this.ShouldResetFight = array[index++] == "1";
                }
                if (array.Length > index)
                {
                    this.ShouldResetScore = array[index++] == "1";
                }

                // bPaid was written directly above, so only the event's flag is mirrored here and
                // no Save is triggered.
                if (this.eventData != null && !this.eventData.IsPaidOnce)
                {
                    this.eventData.IsPaidOnce = this.bPaid;
                }
            }

            // This restores fightMax from the reward count when the saved value is 0 or missing;
            // it runs only for non-empty input.
            if (this.fightMax <= 0 && this.eventData != null && this.eventData.fightRewards != null)
            {
                this.fightMax = this.eventData.fightRewards.Count;
            }
        }
    }

    /// <summary>
    /// Sends the event's own progress data, not Pack's string, as "mode~json" to the player's event
    /// data under leagueID. With mode 2 and data {"a":1} the sent text is 2~{"a":1}. Nothing is
    /// sent while the event reports ClanMismatch.
    /// </summary>
    public void Save(bool bReset = false)
    {
        if (eventData.ClanMismatch)
        {
            return;
        }

        string saveData = Json.Serialize(eventData.GetSaveProgressData());
        string extraData = bReset ? string.Empty : string.Format("{0}~{1}", (int)eventData.mode, saveData);

        // A normal save with empty serialized data sends nothing, while a reset sends an empty
        // string to clear the stored data.
        if (!bReset)
        {
            if (string.IsNullOrEmpty(extraData) || string.IsNullOrEmpty(saveData))
            {
                return;
            }
        }

        BriviTecMultiplayer.Instance.CurrentPlayer.UpdateExistingEventsData(
            leagueID,
            extraData,
            null,
            null
            );
    }

    /// <summary>
    /// Writes ten fields, each followed by '^', in the order Load reads them, with booleans as "1"
    /// or "0". Timestamps and cached values are not stored.
    /// </summary>
    public string Pack()
    {
        string format = "{0}^{1}^{2}^{3}^{4}^{5}^{6}^{7}^{8}^{9}^";

        return string.Format(format,
            this.leagueID,
            this.fight,
            this.fightRewarded,
            this.fightMax,
            this.bPaid ? "1" : "0",

            this.fightLoss,
            this.fightLossMax,
            this.extra,
            this.ShouldResetFight ? "1" : "0",
            this.ShouldResetScore ? "1" : "0"
            );
    }

    /// <summary>
    /// Takes the player's own leaderboard entry. While a score reset is pending, a positive score
    /// means the reset has not yet reached the server, so it is sent again; for a score of 40 the
    /// new session carries from_score -40. A score of zero or less clears the pending flag.
    /// </summary>
    public void CrossCheckResetScore(RG_GameScore you)
    {
        if (you != null)
        {
            if (this.ShouldResetScore)
            {
                if ((int)you.score > 0)
                {
                    this.ResetCoopScore(you.score);
                }

                else
                {
                    this.ShouldResetScore = false;
                }
            }
        }
    }

    /// <summary>
    /// Runs when the member list tagged "RefreshProgression" arrives, and only for an event that is
    /// both played and selected. It repeats the profile cross-check on the event's cached fight
    /// leaderboard, but here every entry below its member's "x10" is raised; a member at 2 with
    /// "x10" 5 is shown as 5.
    /// </summary>
    void UpdateScoreMismatch()
    {
        if (!eventData.IsPlayed || !eventData.IsSelected) { return; }
        RG_LeaderboardConfig lbConfig = eventData.GetLeaderboardWith_lb_tag(eventData.fight_lb_tag);

        if (lbConfig != null)
        {
            RG_GameScores leaderboardScores = lbConfig.gameScores;
            if (leaderboardScores != null && leaderboardScores.@global != null && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
            {
                foreach (RG_GameScore gameScores in leaderboardScores.@global)
                {
                    // A user missing from the clan, or without profile scores, gets level 0, so
                    // their entry can never count as lower.
                    RG_User member = BriviTecMultiplayer.Instance.Clan.GetMember(gameScores.userName);
                    bool isSameUser = BriviTecMultiplayer.Instance.CurrentPlayer.IsMatched(gameScores.userName);

                    int currentLevel = 0;
                    if (isSameUser)
                    {
                        currentLevel = (int)BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x10;
                    }
                    else if (member != null && member.profileScores != null)
                    {
                        currentLevel = (int)member.profileScores.x10;
                    }

                    if ((int)gameScores.score < currentLevel)
                    {
                        gameScores.score = currentLevel;

                        if (isSameUser)
                        {
                            gameScores.score = BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x10;
                            // The local index takes the server profile value, so "x10" wins over
                            // local progress.
                            this.fight = (int)BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x10;

                            if (leaderboardScores.you != null)
                            {
                                leaderboardScores.you.score = gameScores.score;
                            }

                            if (OnScoreMismatch != null)
                            {
                                OnScoreMismatch(this, leaderboardScores);
                            }
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Compares each leaderboard entry with its member's "x10" profile value. Only the player's own
	/// entry and fight index are corrected at once; any mismatch also requests the clan member list
	/// tagged "RefreshProgression", which leads to UpdateScoreMismatch using the refreshed member
	/// profiles.
	/// </summary>
	public void CrossCheckFightScoresWithProfileScore(RG_GameScores scores)
	{
        if (scores != null && scores.@global != null && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan && eventData.IsSelected && eventData.IsPlayed)
        {
            bool scoreMismatch = false;
            foreach (RG_GameScore gameScores in scores.@global)
            {
                RG_User member = BriviTecMultiplayer.Instance.Clan.GetMember(gameScores.userName);
                bool isSameUser = BriviTecMultiplayer.Instance.CurrentPlayer.IsMatched(gameScores.userName);

                int currentLevel = 0;
                if (isSameUser)
                {
                    currentLevel = (int)BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x10;
                }
                else if (member != null && member.profileScores != null)
                {
                    currentLevel = (int)member.profileScores.x10;
                }

                // The check is strictly lower: an entry above the profile value is left as it is.
                if ((int)gameScores.score < currentLevel)
                {
                    scoreMismatch = true;

                    if (isSameUser)
                    {
                        gameScores.score = BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x10;
                        this.fight = (int)BriviTecMultiplayer.Instance.CurrentPlayer.profileScores.x10;

                        if (scores.you != null)
                        {
                            scores.you.score = gameScores.score;
                        }

                        if (OnScoreMismatch != null)
                        {
                            OnScoreMismatch(this, scores);
                        }
                    }
                }
            }

            if (scoreMismatch)
            {
                BriviTecMultiplayer.Instance.GetClanMembers("RefreshProgression");
            }
        }
	}
	
    /// <summary>
    /// While a fight reset is pending, a positive leaderboard fight means the server has not yet
    /// applied it. The index takes that value so that ResetProgress sends "x10" 0 again and
    /// restamps the flag; a value of 0 or less clears the flag.
    /// </summary>
    public void CrossCheckResetFight(RG_GameScore you)
    {
        if (you != null)
        {
            int userFight = (int)you.score;

            if (this.ShouldResetFight)
            {
                if (userFight > 0)
                {
                    this.fight = userFight;
                    this.ResetProgress();
                }

                else
                {
                    this.ShouldResetFight = false;
                }
            }
        }
    }
    
    /// <summary>
    /// Sends "x10" 0 and marks a fight reset as pending only when the local index is positive, then
    /// zeroes the index and losses and sets fightRewarded to -1, so GetCurrentReward returns null.
    /// The paid flag and fightMax are kept.
    /// </summary>
    public void ResetProgress()
    {
        if (this.fight > 0)
        {
            Dictionary<string, string> tags = new Dictionary<string, string>();
            tags.Add("x10", "0");
            this.ShouldResetFight = true;

            BriviTecMultiplayer.Instance.UpdateProfileScores(
                BriviTecMultiplayer.UserName,
                tags,
                eventData.league.id,
                eventData.league.id
                );
        }

        this.fight = 0;
        this.fightRewarded = -1;
        this.fightLoss = 0;

        if (!string.IsNullOrEmpty(this.leagueID))
        {
            // The event is looked up again by the stored leagueID, and the result replaces the
            // held event.
            this.eventData = GameManager.Instance.EventManager.GetEventWRTLeagueID(this.leagueID);
        }
    }

    /// <summary>
    /// Counts one loss while below the limit and returns true only on the loss that reaches it.
    /// With fightLossMax 2: the first call gives 1 and returns false, the second gives 2, raises
    /// both events and returns true, and any later call changes nothing and returns false.
    /// </summary>
    public bool UpdateFightLost()
    {
        if (this.fightLoss < this.fightLossMax)
        {
            this.fightLoss++;
            if (OnFightFailed != null)
            {
                OnFightFailed(this);
            }

            if (this.fightLoss >= this.fightLossMax)
            {
                if (OnProgressionFailed != null)
                {
                    OnProgressionFailed(this);
                }

                return true;
            }
        }

        return false;
    }

    #region Replay_Fight_Score

    /// <summary>
    /// Score, result and game time of the last finished fight, stored by CacheProgress;
    /// ClearCachedProgress sets all three back to zero and false.
    /// </summary>
    public double CachedScore { get; private set; }
    public bool CachedPlayerWon { get; private set; }
    public long CachedTimestamp { get; private set; }

    public void CacheProgress(double score = -1, bool bPlayerWon = false)
    {
        this.CachedScore = score;
        this.CachedPlayerWon = bPlayerWon;
        this.CachedTimestamp = GameManager.TimeInSeconds;
    }

    public void ClearCachedProgress()
    {
        this.CachedScore = 0;
        this.CachedPlayerWon = false;
        this.CachedTimestamp = 0;
    }

    #endregion Replay_Fight_Score

    /// <summary>
    /// Only for session-based leagues and a positive score: sends a win session that takes the
    /// score back to 0, with from_score as the negated score (120 gives -120) and extra data
    /// "leagueId;True", since formatting true gives "True". It marks a score reset as pending so
    /// CrossCheckResetScore can resend it. When no current session exists it returns false and sets
    /// no flag.
    /// </summary>
    public bool ResetCoopScore(double YourScore)
    {
        if (eventData.league.bIsSessionBased && (int)YourScore > 0)
        {
            Debug.LogError(" Sendsession to clear score target.YourScore  = "+ -YourScore);
            // CurrentSession is read right after SelectOpponent with the dummy opponent, and the
            // code uses whatever session that leaves in place.
            BriviTecMultiplayer.Instance.SelectOpponent(GameManager.DummyOpponent, eventData.league, null);
            RG_Session currentSession = BriviTecMultiplayer.Instance.CurrentSession;

            if (currentSession != null)
            {
                double score_change = -YourScore;

                this.ShouldResetScore = true;
                this.ResetScoreTimestamp = GameManager.TimeInSeconds;

                currentSession.gameType = GameManager.Instance.CurrentMode.ToString();
                currentSession.result = BriviTecMultiplayer.RG_Result_Type.Win;
                currentSession.from_score = score_change;
                currentSession.to_score = 0;
                // A PBTempSessionEnabled value of 1 marks the session as temporary.
                if (GameManager.Instance.PBTempSessionEnabled == 1)
                {
                    currentSession.bTempSession = true;
                }

                string extra_data = string.Format("{0};{1}", eventData.league.id, true);

                BriviTecMultiplayer.Instance.SendSession(currentSession, extra_data);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks that the clan's current coop target matches the leaderboard. It walks back from the
    /// best leaderboard fight index, capped at the last reward, to the nearest coop reward with a
    /// target; the result is valid if that target is current and in progress or completed. For
    /// rewards [normal, coop T1, normal] and a best score of 2: index 2 sets valid only if no
    /// target is current, then index 1 decides by T1 and stops. A negative best score skips the
    /// loop and returns false.
    /// </summary>
    public bool IsTargetValid(RG_GameScores scores)
    {
        bool isValid = false;

        if (eventData != null && eventData.coopTargets != null && eventData.fightRewards != null && eventData.fightRewards.Count > 0 &&
            (eventData.Status == BriviTecMultiplayer.RG_LeagueStatus.Started || eventData.Status == BriviTecMultiplayer.RG_LeagueStatus.Completed)
            )
        {

            if (scores != null && scores.totalEntries > 0 && scores.@global != null && scores.@global.Count > 0)
            {
                int leaderboardBestFightIndex = scores.@global.Max(s => (int)s.score);

                if (eventData.fightRewards != null && eventData.fightRewards.Count > 0)
                {
                    int loopIndex = Mathf.Min(eventData.fightRewards.Count - 1, leaderboardBestFightIndex);
                    Fight_Max_LB = loopIndex;

                    for (int i = loopIndex; i >= 0; i--)
                    {
                        RwdData rwd = eventData.fightRewards[i];

                        if (rwd != null && rwd.IsCoopRanking && rwd.targetRef != null)
                        {
                            // When no coop reward is found, the result comes from the last
                            // non-coop reward visited, index 0, and is valid only if no target is
                            // current.
                            isValid = eventData.coopTargets.CurrentTarget != null &&
                                eventData.coopTargets.CurrentTarget.ID == rwd.targetRef.ID &&
                                (eventData.coopTargets.CurrentTarget.IsInProgress || eventData.coopTargets.CurrentTarget.IsProgressCompleted);

                            break;
                        }

                        else
                        {
                            isValid = eventData.coopTargets.CurrentTarget == null;
                        }
                    }
                }
            }
        }

        return isValid;
    }

    /// <summary>
    /// For started coop events, uses the given scores or the event's cached fight leaderboard and
    /// walks back from the best leaderboard fight index to the nearest coop reward whose target
    /// SetTargetForced accepts. A refused target lets the loop try earlier coop rewards.
    /// </summary>
    public void SetCurrentTarget(RG_GameScores scores = null)
    {
        if (eventData != null && eventData.Status == BriviTecMultiplayer.RG_LeagueStatus.Started && (eventData.IsCoopEventInEvents || eventData.IsCoopEventInAlliance))
        {
            if (scores == null)
            {
                RG_LeaderboardConfig lbConfig = eventData.GetLeaderboardWith_lb_tag(eventData.fight_lb_tag);

                if (lbConfig != null && lbConfig.gameScores != null && lbConfig.gameScores.totalEntries > 0)
                {
                    scores = lbConfig.gameScores;
                }
            }

            if (scores != null && scores != null && scores.totalEntries > 0 && scores.@global != null && scores.@global.Count > 0)
            {
                int leaderboardBestFightIndex = scores.@global.Max(s => (int)s.score);

                if (eventData.fightRewards != null && eventData.fightRewards.Count > 0)
                {
                    int loopIndex = Mathf.Min(eventData.fightRewards.Count - 1, leaderboardBestFightIndex);

                    for (int i = loopIndex; i >= 0; i--)
                    {
                        RwdData rwd = eventData.fightRewards[i];

                        if (rwd != null && rwd.IsCoopRanking && rwd.targetRef != null)
                        {
                            if (eventData.coopTargets.SetTargetForced(rwd.targetRef.ID))
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Applies one fight result. Coop rewards feed the score into the target and may hand the move
    /// to the server through MoveToNextFight; otherwise a win advances the local index, starts the
    /// next coop target if one is due, raises fightRewarded and fires the events. Nothing happens
    /// when the index is outside fightRewards.
    /// </summary>
    public void UpdateProgress(double score = -1, bool bPlayerWon = false)
    {
        if (this.eventData.fightRewards != null && this.eventData.fightRewards.Count > 0 && this.fight < this.eventData.fightRewards.Count)
        {
            int previousFight = this.fight;
            bool wasTargetCompleted = false;

            RwdData rwdCur = GetRewardAt(this.fight);
            bool bTargetOver = false;

            if (rwdCur != null && rwdCur.IsCoopRanking && rwdCur.targetRef != null)
            {
                // A coop fight whose target is not yet claimed counts as over, so the local
                // advance further down is skipped and only the server move can move it on.
                bTargetOver = !(rwdCur.targetRef.Status == CooperativeTarget.eStatus.claimed);

                Debug.Log("###COOP reward.targetRef ID = " + rwdCur.targetRef.ID + " reward.targetRef.Status = " + rwdCur.targetRef.Status);

                // Only targets whose status value is below 2 take the score.
                if ((int)rwdCur.targetRef.Status < 2)
                {
                    eventData.coopTargets.SetTarget(rwdCur.targetRef.ID);

                    // A score of 1 from a lost fight becomes 0, so it adds nothing, while 1 from a
                    // won fight is kept.
                    score = (!bPlayerWon && score == 1) ? 0 : score;

                    Debug.Log("###COOP eventData.coopTargets.CurrentTarget.ID = " + eventData.coopTargets.CurrentTarget.ID + " eventData.coopTargets.CurrentTarget.Status = " + eventData.coopTargets.CurrentTarget.Status);

                    if (score > 0 || bPlayerWon)
                    {
                        if (rwdCur.targetRef == eventData.coopTargets.CurrentTarget)
                        {
                            eventData.coopTargets.ResetLock();

                            if (bPlayerWon)
                            {
                                ShouldMoveToNextFight = false;

                                PlayerContribution playerContrib =
                                    eventData.coopTargets.CurrentTarget.PlayerData.FirstOrDefault(x => BriviTecMultiplayer.IsMatched(x.UserName));

                                if (playerContrib != null)
                                {
                                    // A win raises uge_defeats from 0 to 1 but never above its
                                    // existing value.
                                    if (playerContrib.uge_defeats == 0)
                                    {
                                        playerContrib.uge_defeats += 1;
                                    }

                                    playerContrib.UGEDefeated = true;
                                }
                            }

                            // UpdateScore's result decides whether the final RefreshCommonData is
                            // skipped.
                            wasTargetCompleted = rwdCur.targetRef.UpdateScore(score, bPlayerWon);
                        }
                    }
                }

                // A won coop fight whose target has a status value of at least 1 moves on through
                // the server "x10" tag, unless a move is already pending.
                if ((int)rwdCur.targetRef.Status >= 1 && bPlayerWon && !ShouldMoveToNextFight)
                {
                    bTargetOver = true;

                    MoveToNextFight();
                }
            }

            bool bFightMoved = false;

            // Local advance: a won fight that no coop target holds back moves the index by one, up
            // to fightMax.
            if (!bTargetOver && bPlayerWon && this.fight < this.fightMax)
            {
                this.fight += 1;
                ShouldMoveToNextFight = false;
                bFightMoved = true;

                if (rwdCur != null && rwdCur.IsCoopRanking)
                {
                    // The target found by the previous fight index, if its status value is 2 or
                    // more, has its score cleared through a session.
                    CooperativeTarget target = eventData.coopTargets.GetTargetByFightIndex(this.fight - 1);

                    if (target != null && (int)target.Status >= 2)
                    {
                        wasTargetCompleted = ResetCoopScore(target.YourScore);
                    }
                }
            }

            if (bFightMoved)
            {
                RwdData rwd = GetRewardAt(this.fight);

                // When the new fight's coop target has a status value below 1, it is started and
                // made current; a status of none first resets the targets' parameters.
                if (rwd != null && rwd.IsCoopRanking && rwd.targetRef != null && (int)rwd.targetRef.Status < 1)
                {
                    if (rwd.targetRef.Status == CooperativeTarget.eStatus.none)
                    {
                        eventData.coopTargets.ResetParams();
                    }

                    rwd.targetRef.Status = CooperativeTarget.eStatus.started;
                    eventData.coopTargets.SetTarget(rwd.targetRef.ID);
                    eventData.coopTargets.UpdateCommonData();

                    wasTargetCompleted = true;
                }
            }

            // fightRewarded only rises, so a reset alone brings it back to -1.
            if (this.fightRewarded < this.fight)
            {
                this.fightRewarded = this.fight;
            }

            // Shared coop data is refreshed only when no branch above has already completed or
            // started a target.
            if (!wasTargetCompleted && eventData.IsCoopBased)
            {
                eventData.coopTargets.RefreshCommonData(false);
            }

            if (previousFight != this.fight || fight >= this.fightMax)
            {
                if (OnFightCompleted != null)
                {
                    OnFightCompleted(this);
                }
            }

            if (fight >= this.fightMax)
            {
                if (OnProgressionFinished != null)
                {
                    OnProgressionFinished(this);
                }
            }

        }
    }

    /// <summary>
    /// If no target is current, starts the current fight's coop target when its status value is
    /// below 1, in the same way as UpdateProgress, but without UpdateCommonData.
    /// </summary>
    public void CrossCheckCurrentTarget()
    {
        RwdData rwdCur = GetRewardAt(this.fight);
        if (rwdCur != null && rwdCur.IsCoopRanking && eventData.coopTargets.CurrentTarget == null && rwdCur.targetRef != null && (int)rwdCur.targetRef.Status < 1)
        {
            if (rwdCur.targetRef.Status == CooperativeTarget.eStatus.none)
            {
                eventData.coopTargets.ResetParams();
            }

            rwdCur.targetRef.Status = CooperativeTarget.eStatus.started;
            eventData.coopTargets.SetTarget(rwdCur.targetRef.ID);
        }
    }

    /// <summary>
    /// The local index is not changed here: the next index (fight 2 gives "x10" 3) goes to the
    /// profile scores, and the cross-checks later copy it back into fight. Nothing is sent at or
    /// past fightMax.
    /// </summary>
    public void MoveToNextFight()
    {
        if (this.fight < fightMax)
        {
            this.ShouldMoveToNextFight = true;

            // Clearing any obtained lock
            this.IsNodeLockAcquired = false;

            string leagueID = eventData.league.id;

            Dictionary<string, string> tags = new Dictionary<string, string>();
            tags.Add("x10", (this.fight + 1).ToString());

            BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, tags, eventData.league.id, leagueID);
        }
    }




    /// <summary>
    /// The x10 pushed is the requested fight index, as MoveToNextFight pushes the index of the
    /// next fight. Nothing is sent for an index at or past fightMax.
    /// </summary>
    public void MoveToFightIndex(int fightIndex)
    {
        if (fightIndex < fightMax)
        {
            this.ShouldMoveToNextFight = true;

            // Clearing any obtained lock
            this.IsNodeLockAcquired = false;

            string leagueID = eventData.league.id;

            Dictionary<string, string> tags = new Dictionary<string, string>();
            tags.Add("x10", fightIndex.ToString());

            BriviTecMultiplayer.Instance.UpdateProfileScores(BriviTecMultiplayer.UserName, tags, eventData.league.id, leagueID);
        }

    }

    /// <summary>
    /// Lock tag prefixes. The lock callbacks branch with Contains on these in the order fight, set,
    /// save data, direct save data; "&lt;&lt;SaveData&gt;&gt;_" does not occur inside
    /// "&lt;&lt;DirectSaveData&gt;&gt;_", so each tag matches one branch.
    /// </summary>
    public const string SetActivateTag = "<<Set>>_";
    public const string FightActivateTag = "<<Fight>>_";

    public const string SaveDataTag = "<<SaveData>>_";
    public const string DirectSaveDataTag = "<<DirectSaveData>>_";

    /// <summary>
    /// Clears the held lock state, then requests a lock named by prefix, league id and active set
    /// index; the result arrives through the lock callbacks.
    /// </summary>
    public void AcquireLockToActivateSet()
    {
        AcquiredLock = null;
        IsNodeLockAcquired = false;

        string m_acquireLockTag = SetActivateTag + eventData.league.id + "_" + eventData.AllianceModeData.ActiveEventSet.SetIndex.ToString();
        Debug.LogError(" m_acquireLockTag = " + m_acquireLockTag);
        BriviTecMultiplayer.Instance.AcquireLock(180, m_acquireLockTag);
    }

    public void AcquireLockForFight()
    {
        AcquiredLock = null;
        IsNodeLockAcquired = false;

        // The fight tag adds battle group and fight index, so league L7, set 2, group 0, fight 3
        // gives "<<Fight>>_L7_2_0_3". The fight index comes from the event's FightProgressionData.
        string m_acquireLockTag = FightActivateTag + eventData.league.id + "_" + eventData.AllianceModeData.ActiveEventSet.SetIndex.ToString() + "_" +eventData.AllianceModeData.m_battleGroupIndex + "_" + eventData.FightProgressionData.Fight;
        Debug.LogError(" m_acquireLockTag = " + m_acquireLockTag);
        BriviTecMultiplayer.Instance.AcquireLock(180, m_acquireLockTag);
    }


    public void AcquireLockToSaveClanSaveData()
    {
        AcquiredLock = null;
        IsNodeLockAcquired = false;

        // Built like the fight tag, but the success callback answers it by fetching clan save
        // data.
        string m_acquireLockTag = SaveDataTag + eventData.league.id + "_" + eventData.AllianceModeData.ActiveEventSet.SetIndex.ToString() + "_" + eventData.AllianceModeData.m_battleGroupIndex + "_" + eventData.FightProgressionData.Fight;
        Debug.LogError(" m_acquireLockTag = " + m_acquireLockTag);
        BriviTecMultiplayer.Instance.AcquireLock(180, m_acquireLockTag);
    }


    public void AcquireLockToSaveClanSaveDataDirect()
    {
        AcquiredLock = null;
        IsNodeLockAcquired = false;

        // Built like the fight tag, but the success callback answers it by writing the clan save
        // data at once.
        string m_acquireLockTag = DirectSaveDataTag + eventData.league.id + "_" + eventData.AllianceModeData.ActiveEventSet.SetIndex.ToString() + "_" + eventData.AllianceModeData.m_battleGroupIndex + "_" + eventData.FightProgressionData.Fight;
        Debug.LogError(" m_acquireLockTag = " + m_acquireLockTag);
        BriviTecMultiplayer.Instance.AcquireLock(180, m_acquireLockTag);
    }

    /// <summary>
    /// Rewards the fight at fightRewarded at most once per reward, marking it as rewarded and
    /// returning true only the first time. A coop reward whose target Claim returns true also runs
    /// UpdateProgress as a win; a failed Claim still marks the reward as rewarded.
    /// </summary>
    public bool GiveReward(double a_score)
    {
        bool wasFirstTimeReward = false;
        RwdData rwd = GetCurrentReward();

        Debug.LogError("GiveReward score = " + a_score);
        if (rwd != null && !rwd.bRewarded)
        {
            if (rwd.IsCoopRanking && rwd.targetRef != null)
            {
                if (rwd.targetRef.Claim())
                {
                    UpdateProgress(a_score, true);
                }
            }

            rwd.bRewarded = true;
            wasFirstTimeReward = true;
        }

        return wasFirstTimeReward;
    }

    public RwdData GetCurrentReward()
    {
        if (this.eventData.fightRewards != null &&
            this.fightRewarded > -1 && this.fightRewarded < this.eventData.fightRewards.Count)
        {
            return this.eventData.fightRewards[this.fightRewarded];
        }

        return null;
    }

    public RwdData GetNextReward()
    {
        // With fightRewarded at -1 this returns the first reward.
        if (this.eventData.fightRewards != null &&
            this.fightRewarded + 1 < this.eventData.fightRewards.Count)
        {
            return this.eventData.fightRewards[this.fightRewarded + 1];
        }

        return null;
    }

    /// <summary>
    /// Checks only the upper bound, so index must not be negative or the list access throws.
    /// </summary>
    public RwdData GetRewardAt(int index)
    {
        if (this.eventData.fightRewards != null &&
            index < this.eventData.fightRewards.Count)
        {
            return this.eventData.fightRewards[index];
        }

        return null;
    }

    /// <summary>
    /// Same as ResetProgress.
    /// </summary>
    public void Clear()
    {
        this.ResetProgress();
    }

    /// <summary>
    /// Returns whether a clan info request was sent; the answer arrives through
    /// OnClanInfoSuccessEvent on every subscribed instance.
    /// </summary>
    public bool GetClanInfo(string tag = null)
    {
        if (BriviTecMultiplayer.Instance.CurrentPlayer != null && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
        {
            BriviTecMultiplayer.Instance.GetClanInfo(BriviTecMultiplayer.Instance.CurrentPlayer.clan.id, tag);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Acts only for a logged-in player's own clan. The coop branch does nothing; for alliance
    /// event sets it ends the node-select fetch, hides the connecting panel and refreshes the
    /// current battle group's nodes and the node list.
    /// </summary>
    void OnClanInfoSuccessEvent(RG_Clan clan, string tag)
    {
        if (clan != null && BriviTecMultiplayer.Instance != null && BriviTecMultiplayer.Instance.IsUserLoggedIn)
        {
            if (BriviTecMultiplayer.Instance.CurrentPlayer.IsJoinedToClan(clan.id))
            {
                if (eventData.IsCoopBased)
                {
                }

                else if (eventData.IsAllianceEventSet)
                {
                    PanelMenuNodeSelect.FetchingInProgress = false;

                    if (PanelConnecting.OnHideConnectEvent != null)
                    {
                        PanelConnecting.OnHideConnectEvent();
                    }

                    if (eventData.AllianceModeData != null && eventData.AllianceModeData.CurrentBattleGroup != null)
                    {
                        eventData.AllianceModeData.CurrentBattleGroup.RefreshNodes();
                    }

                    if (PanelMenuNodeSelect.OnRefreshEventSetNodesEvent != null)
                    {
                        PanelMenuNodeSelect.OnRefreshEventSetNodesEvent();
                    }

                    Debug.LogError("OnClanInfoSuccessEvent" + tag);
                }


            }

        }

    }

    /// <summary>
    /// Only the "RefreshProgression" request made by the profile cross-check is answered here.
    /// </summary>
    void OnClanListMembersSuccessEvent(RG_Clan clan, List<RG_User> members, string tag)
    {
        if (!string.IsNullOrEmpty(tag) && tag == "RefreshProgression")
        {
            UpdateScoreMismatch();
        }
    }

    /// <summary>
    /// Requests this league's clan saved data; the tag is passed through, so a lock tag reaches the
    /// response.
    /// </summary>
    public void GetClanSaveData(string tag = null)
    {
        List<string> ids = new List<string>();
        ids.Add(eventData.league.id);
        Debug.LogError("GetClanSaveData");
        BriviTecMultiplayer.Instance.GetClanSavedData(BriviTecMultiplayer.Instance.CurrentPlayer.clan, BriviTecMultiplayer.Instance.CurrentPlayer.CreateUser(), ids, tag);
    }

    /// <summary>
    /// Ignores locks for other events, and lock tags that lack this league id. A fight lock marks
    /// the current node active locally and on the leaderboard state, posts SET_ACTIVATED as
    /// "league^set^group^node^start^expiry", then opens prefight. Set and save-data locks fetch
    /// clan save data, and a direct save lock writes it at once.
    /// </summary>
    void OnAcquireClanLockSuccessEvent(RG_ClanLock a_clanLock)
    {

        if (eventData == null || !eventData.IsAllianceEventSet) { return; }
        Debug.LogError("Success a_clanLock.tag = " + a_clanLock.tag + " event id = " + eventData.league.id);
        if (!string.IsNullOrEmpty(a_clanLock.tag) && a_clanLock.tag.Contains(eventData.league.id))
        {
            AcquiredLock = a_clanLock;

            if (a_clanLock.tag.Contains(FightActivateTag))
            {
                IsNodeLockAcquired = true;

                string s_nodeIndex = eventData.AllianceModeData.CurrentNodeIndex.ToString();
                eStatus m_Status = eStatus.ACTIVE;

                if (eventData.AllianceModeData.CurrentBattleGroup.userBattleGroupScore.ContainsKey(s_nodeIndex))
                {
                    eventData.AllianceModeData.CurrentBattleGroup.userBattleGroupScore[s_nodeIndex].Status = m_Status;
                }

                eventData.AllianceModeData.ResetScoreLeadberBoard(m_Status);

                if (eventData.AllianceModeData.CurrentBattleGroup != null)
                {
                    eventData.AllianceModeData.CurrentBattleGroup.UpdateBattleGroupNodeStatus(eventData.AllianceModeData.CurrentNodeIndex, eStatus.ACTIVE);
                }

                BriviTecMultiplayer.Instance.PostClanActivity(ActivityType.CLAN_CUSTOM_MSG, string.Format
                    (    "{0}^{1}^{2}^{3}^{4}^{5}",
                        eventData.league.id,
                        eventData.AllianceModeData.ActiveEventSet.ID,
                        eventData.AllianceModeData.CurrentBattleGroup.ID,
                        eventData.AllianceModeData.CurrentNodeIndex,
                        a_clanLock.startTimeStamp,
                        a_clanLock.expiryTimeStamp
                    ), SendClanMessageCode.SET_ACTIVATED.ToString());

                PanelMenuNodeSelect.OnTansitionToPrefightForAllianceEventSetEvent();
            }

            else if (a_clanLock.tag.Contains(SetActivateTag))
            {
                GetClanSaveData(a_clanLock.tag);
            }

            else if (a_clanLock.tag.Contains(SaveDataTag))
            {
                GetClanSaveData(a_clanLock.tag);
            }

            else if (a_clanLock.tag.Contains(DirectSaveDataTag))
            {
                eventData.AllianceModeData.SaveToClanSaveData(a_clanLock.tag, true);
            }
        }
    }

    /// <summary>
    /// Branches on the separate tag argument and reads the holder's name from a_clanLock, so
    /// a_clanLock must be present. A fight lock failure reloads the ranked leaderboard; both fight
    /// and set failures show who holds the lock and for how long.
    /// </summary>
    void OnAcquireClanLockFailureEvent(RG_ClanLock a_clanLock, int err_code, string err_str, string tag)
    {

        if (eventData == null || !eventData.IsAllianceEventSet) { return; }

        Debug.LogError("Failure tag = " + tag + " event id = " + eventData.league.id + " err_code" + err_code + " err_str = " + err_str);
        if (!string.IsNullOrEmpty(tag) && tag.Contains(eventData.league.id))
        {
            AcquiredLock = null;

            if (tag.Contains(FightActivateTag))
            {
                IsNodeLockAcquired = false;
                GameManager.Instance.EventManager.GetLeaderboards(eventData, eventData.ranked_lb_id);
                FloatingText.Show(" Lock Acquired by " + a_clanLock.user.userName + " for " + a_clanLock.timeRemaining + " seconds", 3f);
            }

            else if (tag.Contains(SetActivateTag))
            {
                FloatingText.Show(" Lock Acquired by " + a_clanLock.user.userName + " for " + a_clanLock.timeRemaining + " seconds", 3f);
            }


        }
    }

    /// <summary>
    /// On release of a fight lock, clears the node lock and posts FIGHT_STARTED with -1 for both
    /// timestamps.
    /// </summary>
    void OnReleaseClanLockSuccessEvent(string tag)
    {
        if (eventData == null || !eventData.IsAllianceEventSet) { return; }
        Debug.LogError("OnReleaseClanLockSuccessEvent tag = " + tag);

        if (!string.IsNullOrEmpty(tag) && tag.Contains(eventData.league.id))
        {
            AcquiredLock = null;

            if (tag.Contains(FightActivateTag))
            {
                IsNodeLockAcquired = false;

                BriviTecMultiplayer.Instance.PostClanActivity(ActivityType.CLAN_CUSTOM_MSG, string.Format
                    (    "{0}^{1}^{2}^{3}^{4}^{5}",
                        eventData.league.id,
                        eventData.AllianceModeData.ActiveEventSet.ID,
                        eventData.AllianceModeData.CurrentBattleGroup.ID,
                        eventData.AllianceModeData.CurrentNodeIndex,
                        -1,
                        -1
                    ), SendClanMessageCode.FIGHT_STARTED.ToString());

            }
        }
    }
}
