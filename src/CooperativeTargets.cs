/*
 * Keeps one event's list of cooperative targets in step with a copy shared by the player's clan on
 * the server, and stores the per-player contributions those targets carry. Fetches go out through
 * GetClanInfo under tags built from the league id. OnClanInfoSuccessEvent parses the shared string
 * and compares it with local progress. When the server copy is ahead it is loaded; when local
 * progress is ahead, the code acquires a clan lock, fetches again and posts the local copy with
 * SaveCommonData. The lock flag, its timestamp and the retry counter are shared by the success,
 * failure and release handlers, and ResetLock clears all three. Target status changes feed back
 * into this loop through a static event, while local saves use a separate comma-and-caret format
 * through Pack and Load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using BriviTec;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Each instance subscribes to static target and multiplayer events in its constructor, so every
/// live instance receives every response and filters by its own tags.
/// </summary>
public class CooperativeTargets
{
    /// <summary>
    /// Error code from a failed lock request that triggers a retry in
    /// OnAcquireClanLockFailureEvent, up to three times.
    /// </summary>
    private const int WaitingForLockAcquisitionError = -130011;

    private EventData _eventData;
    private List<CooperativeTarget> targets;
    /// <summary>
    /// Target whose progress is being shared; SetTarget only moves it to a target with a larger
    /// numeric ID, while SetTargetForced can move it anywhere.
    /// </summary>
    private CooperativeTarget current;
    /// <summary>
    /// Target right after current in list order, or null when current is the last one.
    /// </summary>
    private CooperativeTarget next;

    /// <summary>
    /// Holds the league id once the player has joined the event and is empty otherwise;
    /// IsParticipated and the shared "participation" key both come from it.
    /// </summary>
    private string participationData;
    private string _sepBG = "BG|";

    public CooperativeTargets(EventData eventData, List<object> dataList)
    {
        // The three tags carry the league id, so responses meant for another event's instance fail
        // the tag comparison in OnClanInfoSuccessEvent.
        CoopUpdatedDataTag = string.Format("{0}_CoopUpdatedData", eventData.league.id);
        CoopParticipateTag = string.Format("{0}_CoopParticipate", eventData.league.id);
        CoopRefreshDataTag = string.Format("{0}_CoopRefreshData", eventData.league.id);
        CooperativeTarget.OnStatusChanged += OnStatusChanged;
        CooperativeTarget.OnTargetCompleted += OnTargetCompleted;
        BriviTecMultiplayer.OnClanAutoJoinedSuccessEvent += OnClanAutoJoinedSuccessEvent;
        BriviTecMultiplayer.OnClanInfoSuccessEvent += OnClanInfoSuccessEvent;
        BriviTecMultiplayer.OnClanInfoFailureEvent += OnClanInfoFailureEvent;
        BriviTecMultiplayer.OnAcquireClanLockSuccessEvent += OnAcquireClanLockSuccessEvent;
        BriviTecMultiplayer.OnAcquireClanLockFailureEvent += OnAcquireClanLockFailureEvent;
        BriviTecMultiplayer.OnUpdateClanExistingEventsDataSuccessEvent += OnUpdateClanExistingEventsDataSuccessEvent;
        BriviTecMultiplayer.OnUpdateClanExistingEventsDataFailureEvent += OnUpdateClanExistingEventsDataFailureEvent;
        BriviTecMultiplayer.OnServerErrorEvent += OnServerErrorEvent;
        _eventData = eventData;
        targets = new List<CooperativeTarget>();
        participationData = string.Empty;

        if (dataList != null && dataList.Count > 0)
        {
            targets.Clear();
            int i = 0;
            foreach (Dictionary<string, object> d in dataList)
            {
                // Each dictionary becomes one target, given its zero-based position in dataList;
                // an entry that is not a Dictionary<string, object> throws InvalidCastException in
                // the foreach.
                CooperativeTarget t = new CooperativeTarget(_eventData, d, i++);
                targets.Add(t);
            }
        }
    }
    /// <summary>
    /// Builds an empty collection with the same handlers wired; targets are added afterwards
    /// through AddTarget.
    /// </summary>
    public CooperativeTargets(EventData eventData)
    {
        CoopUpdatedDataTag = string.Format("{0}_CoopUpdatedData", eventData.league.id);
        CoopParticipateTag = string.Format("{0}_CoopParticipate", eventData.league.id);
        CoopRefreshDataTag = string.Format("{0}_CoopRefreshData", eventData.league.id);
        CooperativeTarget.OnStatusChanged += OnStatusChanged;
        CooperativeTarget.OnTargetCompleted += OnTargetCompleted;
        BriviTecMultiplayer.OnClanAutoJoinedSuccessEvent += OnClanAutoJoinedSuccessEvent;
        BriviTecMultiplayer.OnClanInfoSuccessEvent += OnClanInfoSuccessEvent;
        BriviTecMultiplayer.OnClanInfoFailureEvent += OnClanInfoFailureEvent;
        BriviTecMultiplayer.OnAcquireClanLockSuccessEvent += OnAcquireClanLockSuccessEvent;
        BriviTecMultiplayer.OnAcquireClanLockFailureEvent += OnAcquireClanLockFailureEvent;
        BriviTecMultiplayer.OnUpdateClanExistingEventsDataSuccessEvent += OnUpdateClanExistingEventsDataSuccessEvent;
        BriviTecMultiplayer.OnUpdateClanExistingEventsDataFailureEvent += OnUpdateClanExistingEventsDataFailureEvent;
        BriviTecMultiplayer.OnServerErrorEvent += OnServerErrorEvent;
        _eventData = eventData;
        targets = new List<CooperativeTarget>();
        participationData = string.Empty;
    }
    public bool IsParticipated
    {
        get
        {
            return !string.IsNullOrEmpty(participationData);
        }
    }
    public int TargetCount
    {
        get
        {
            return targets == null ? 0 : targets.Count ;
        }
    }
    public List<CooperativeTarget> Targets
    {
        get
        {
            return targets ;
        }
    }
    public CooperativeTarget CurrentTarget
    {
        get
        {
            return current;
        }
    }
    public CooperativeTarget NextTarget
    {
        get
        {
            return next;
        }
    }

    public void AddTarget(CooperativeTarget a_target)
    {
        targets.Add(a_target);
    }
    /// <summary>
    /// Clears the lock state and local progress so the player counts as not participating; current
    /// and next are dropped together with the list.
    /// </summary>
    public void Reset()
    {
        ResetLock();
        if (targets != null)
        {
            targets.Clear();
        }
        participationData = string.Empty;
        current = null;
        next = null;
        ResetParams();
    }
    /// <summary>
    /// Sends a score of "0" for each distinct non-empty Field of a target whose status value is
    /// below zero, all in one UpdateClanProfileScores call. Nothing is sent when no target
    /// qualifies or the player is not logged in with a clan. Example: two such targets sharing
    /// Field "f" produce a single "f" entry.
    /// </summary>
    public void ResetParams()
    {
        if (BriviTecMultiplayer.Instance != null
            && BriviTecMultiplayer.Instance.IsUserLoggedIn
            && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            foreach (CooperativeTarget t in targets)
            {
                if (!string.IsNullOrEmpty(t.Field) && !data.ContainsKey(t.Field) && t.Status < 0)
                {
                    data.Add(t.Field, "0");
                }
            }

            if (data.Count > 0)
            {
                BriviTecMultiplayer.Instance.UpdateClanProfileScores(BriviTecMultiplayer.Instance.CurrentPlayer.userName, data, null, null);
            }
        }
    }
    /// <summary>
    /// Marks the player as taking part by storing the league id, and writes the shared copy at once
    /// when fight progression is loaded. bForced overwrites an existing value. The return value
    /// still reports participation when the login or clan checks fail, as long as an earlier call
    /// succeeded.
    /// </summary>
    public bool Participate(bool bForced = false)
    {
        string eventID = _eventData.league.id;

        if (string.IsNullOrEmpty(participationData) || bForced)
        {
            if (!string.IsNullOrEmpty(eventID) && BriviTecMultiplayer.Instance != null
                && BriviTecMultiplayer.Instance.IsUserLoggedIn
                && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
            {
                participationData = eventID;
                if(_eventData.FightProgressionData != null && _eventData.FightProgressionData.IsLoaded)
                {
                    SaveCommonData();
                }
            }
        }
        return !string.IsNullOrEmpty(participationData);
    }

    /// <summary>
    /// Requests fresh clan data under CoopUpdatedDataTag; that tag makes OnClanInfoSuccessEvent
    /// also count a current in-progress target that is missing from the server copy as a local win.
    /// </summary>
    public void UpdateCommonData()
    {
        if (targets != null && targets.Count > 0 && IsParticipated )
        {
            BriviTecMultiplayer.Instance.GetClanInfo(BriviTecMultiplayer.Instance.CurrentPlayer.clan.id, CoopUpdatedDataTag);
        }
    }
    /// <summary>
    /// Unless forced, a request goes out only when more than 5 seconds have passed since the last
    /// accepted clan-info response. Example: a LastRefreshTimestamp of 100 blocks calls at 105 and
    /// allows one at 106. Returns whether a request was sent.
    /// </summary>
    public bool RefreshCommonData(bool bForced = false)
    {
        bool ret = false;
        if (targets != null && targets.Count > 0 && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
        {
            if (bForced || (GameManager.TimeInSeconds - LastRefreshTimestamp > 5L))
            {
                ret = true;
                BriviTecMultiplayer.Instance.GetClanInfo(BriviTecMultiplayer.Instance.CurrentPlayer.clan.id, CoopRefreshDataTag);
            }
        }
        return ret;
    }
    private string CoopRefreshDataTag;
    /// <summary>
    /// Set only when a clan-info response for the player's own clan passes the tag checks.
    /// </summary>
    public long LastRefreshTimestamp { get; private set;}
    private string CoopUpdatedDataTag;
    private string CoopParticipateTag;
    /// <summary>
    /// True from the lock request until ResetLock or a lock failure; while true, a winning
    /// clan-info response posts data instead of asking for the lock again.
    /// </summary>
    public bool bAcquireLockInProgress;
    private long lockTimestamp;
    /// <summary>
    /// Lock duration in seconds, used both for the server request and for the local expiry check.
    /// </summary>
    private int lockTimeSec = 120;
    /// <summary>
    /// Also true when no lock is pending. Example: a lock taken at 1000 stays valid through 1119
    /// and counts as expired from 1120.
    /// </summary>
    public bool IsLockExpired
    {
        get
        {
            return !bAcquireLockInProgress || (GameManager.TimeInSeconds - lockTimestamp >= lockTimeSec);
        }
    }

    #region EVENT FETCH
    /// <summary>
    /// On a clan auto-join for a coop event, loads the shared data at most once;
    /// FetchedClanInfoOnce, also set by clan-info responses, keeps later joins from repeating this.
    /// </summary>
    void OnClanAutoJoinedSuccessEvent(RG_Clan clan, string tag)
    {
        if (_eventData != null && _eventData.FightProgressionData != null && _eventData.IsCoopBased && clan != null && BriviTecMultiplayer.Instance.CurrentPlayer.IsJoinedToClan(clan.id))
        {
            if (!_eventData.FightProgressionData.FetchedClanInfoOnce)
            {
                _eventData.FightProgressionData.FetchedClanInfoOnce = true;

                string serCommonData = BriviTecMultiplayer.Instance.GetExistingClanEventsData(_eventData.league.id);
                Dictionary<string, object> metaData = null;
                if (!string.IsNullOrEmpty(serCommonData))
                {
                    // Shared data is "mode~objective~json"; at least three pieces are required
                    // because all three are read by index.
                    string[] gameInfo = serCommonData.Split('~');

                    if (gameInfo != null && gameInfo.Length > 2)
                    {
                        int iIdx = 0;
                        eGameMode mode = (eGameMode)Convert.ToInt32(gameInfo[iIdx++].Trim());
                        // Both mode branches load the JSON only when mode and objective match this
                        // event; any other mode loads nothing.
                        if (mode == eGameMode.PVE_EVENT)
                        {
                            var pveModeObjective = (ePvEEventMode)Convert.ToInt32(gameInfo[iIdx++].Trim());
                            if (mode == _eventData.mode && pveModeObjective == _eventData.pveModeObjective)
                            {
                                string actionData = gameInfo[iIdx++].Trim();
                                if (!string.IsNullOrEmpty(actionData) && actionData.Length > 0)
                                {
                                    metaData = EventManager.GetDictionary(actionData);
                                    if (metaData != null && metaData.Count > 0)
                                    {
                                        LoadCommonData(metaData);
                                    }
                                }
                            }
                        }else if(mode == eGameMode.ALLIANCE_EVENT)
                        {
                            var pveModeObjective = (ePvEEventMode)Convert.ToInt32(gameInfo[iIdx++].Trim());
                            if (mode == _eventData.mode && pveModeObjective == _eventData.pveModeObjective)
                            {
                                string actionData = gameInfo[iIdx++].Trim();
                                if (!string.IsNullOrEmpty(actionData) && actionData.Length > 0)
                                {
                                    metaData = EventManager.GetDictionary(actionData);
                                    if (metaData != null && metaData.Count > 0)
                                    {
                                        LoadCommonData(metaData);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Main sync point for clan data. Responses for an event that completed more than 600 seconds
    /// ago are ignored.
    /// </summary>
    void OnClanInfoSuccessEvent(RG_Clan clan, string tag)
    {
        if ((_eventData.Status == BriviTecMultiplayer.RG_LeagueStatus.Completed) &&(GameManager.TimeInSeconds - _eventData.league.endTimeStamp) > 600)
        {
            return;
        }


        if (!string.IsNullOrEmpty(tag))
        {
            // Only this instance's tags, or any tag containing "ForceCreateClan", are handled;
            // other tags belong to other requests.
            if (tag == CoopUpdatedDataTag || tag == CoopRefreshDataTag || tag == CoopParticipateTag || tag.Contains("ForceCreateClan"))
            {
                if (_eventData.FightProgressionData != null)
                {
                    _eventData.FightProgressionData.FetchedClanInfoOnce = true;
                }

                // Hides the connecting panel only once fight progression is loaded.
                if(_eventData.FightProgressionData != null && _eventData.FightProgressionData.IsLoaded)
                {
                    if (PanelConnecting.OnHideConnectEvent != null)
                    {
                        PanelConnecting.OnHideConnectEvent();
                    }
                }


                if (clan != null && BriviTecMultiplayer.Instance.CurrentPlayer.IsJoinedToClan(clan.id))
                {
                    LastRefreshTimestamp = GameManager.TimeInSeconds;
                    bool bUpdate = false;

                    string serCommonData = BriviTecMultiplayer.Instance.GetExistingClanEventsData(_eventData.league.id);
                    Dictionary<string,object> metaData = null ;
                    if (!string.IsNullOrEmpty(serCommonData))
                    {
                        string[] gameInfo = serCommonData.Split('~');

                        if (gameInfo != null && gameInfo.Length > 1 )
                        {
                            int iIdx = 0;
                            // Unlike the auto-join handler, only the mode is matched before the
                            // third piece is read as JSON.
                            eGameMode mode = (eGameMode)Convert.ToInt32(gameInfo[iIdx++].Trim());
                            if (mode == _eventData.mode)
                            {
                                var pveModeObjective = Convert.ToInt32(gameInfo[iIdx++].Trim());
                                string actionData = gameInfo[iIdx].Trim();
                                if (!string.IsNullOrEmpty(actionData) && actionData.Length > 0)
                                {
                                    metaData = EventManager.GetDictionary(actionData);
                                    if (metaData != null && metaData.Count > 0)
                                    {
                                        // Walks the targets in list order and stops at the first
                                        // one whose local copy wins, leaving bUpdate true.
                                        foreach(CooperativeTarget t in targets)
                                        {
                                            if(metaData.ContainsKey(t.ID) && metaData[t.ID] != null )
                                            {
                                                string targetDataStr = metaData[t.ID].ToString();
                                                if(!string.IsNullOrEmpty(targetDataStr))
                                                {
                                                    // A target entry is "ID;status;score;players", with
                                                    // players as PlayerContribution strings joined by
                                                    // '$'; an entry whose first piece is not this
                                                    // target's ID is skipped.
                                                    string[] storage = targetDataStr.Split(';');
                                                    if (storage != null && storage.Length > 0)
                                                    {
                                                        iIdx = 0;
                                                        if (storage[iIdx++].Trim() == t.ID)
                                                        {
                                                            CooperativeTarget.eStatus status = (CooperativeTarget.eStatus)Convert.ToInt32(storage[iIdx++].Trim());
                                                            double progressScore = Convert.ToSingle(storage[iIdx++].Trim());
                                                            string lbData = storage[iIdx++].Trim();
                                                            string[] pDatas = null;
                                                            long localScores = 0;
                                                            long remoteScores = 0;
                                                            if (!string.IsNullOrEmpty(lbData))
                                                            {
                                                                pDatas = lbData.Split('$');

                                                                // localScores is summed from the players held before
                                                                // the server list is merged below, so the comparison
                                                                // uses the pre-merge local state.
                                                                foreach (PlayerContribution p in t.PlayerData)
                                                                {
                                                                    // Each defeat counts as one extra point, on the local
                                                                    // side here and on the remote side below.
                                                                    localScores += p.Score;
                                                                    if (p.UGEDefeated)
                                                                    {
                                                                        localScores++;
                                                                    }
                                                                }

                                                                // One instance is reused for every entry, so its
                                                                // fields are cleared first, because Load only sets
                                                                // the fields present in its piece.
                                                                PlayerContribution p1 = new PlayerContribution();

                                                                // The last split piece is never read, so only pieces
                                                                // followed by a '$' count. Example:
                                                                // "a#5#A#X#0#$b#3#B#X#1#$" splits into three pieces
                                                                // and reads two, adding 5 and then 3+1 for a
                                                                // remoteScores of 9.
                                                                for (int k = 0; k < pDatas.Length - 1; k++)
                                                                {
                                                                    p1.UserName = null;
                                                                    p1.Score = 0;
                                                                    p1.Name = null;
                                                                    p1.UGEDefeated = false;
                                                                    p1.Load(pDatas[k]);
                                                                    remoteScores += p1.Score;
                                                                    if (p1.UGEDefeated)
                                                                    {
                                                                        remoteScores++;
                                                                    }
                                                                    // Merges each server contribution into the target's
                                                                    // own list, passing false as the fifth argument for
                                                                    // every server entry.
                                                                    t.UpdatePlayerList(p1.UserName, p1.Score,p1.Name, p1.UGEDefeated, false,p1.country);
                                                                }

                                                                p1 = null;
                                                            }

                                                            // Local wins only for the current target at status
                                                            // claimed or lower, and only when it is further
                                                            // ahead: a later status, or the same status with a
                                                            // higher score or a higher player total. Example:
                                                            // both started, local score 40 against server 30,
                                                            // gives true.
                                                            bUpdate = current != null
                                                                        && current.ID == t.ID
                                                                        && t.Status <= CooperativeTarget.eStatus.claimed
                                                                        && ((t.Status > status)
                                                                        ||
                                                                            (
                                                                                t.Status == status
                                                                                &&
                                                                                    (
                                                                                        t.Score > progressScore
                                                                                        || localScores > remoteScores
                                                                                    )
                                                                            )
                                                                    );

                                                            if (bUpdate)
                                                            {
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }else if( tag == CoopUpdatedDataTag )
                                                {
                                                    if(current != null)
                                                    {
                                                        Debug.LogError("###COOP CoopUpdatedDataTag = " + current.ID + " target.ID = " + t.ID + " target.status = " + t.IsInProgress );
                                                    }
                                                    else
                                                    {
                                                        Debug.LogError("###COOP CoopUpdatedDataTag current null" );
                                                    }
                                                    if(current != null && current.ID == t.ID && t.IsInProgress)
                                                    {
                                                        bUpdate = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // A local win acts only while the event is running and the player takes part.
                    // The first winning response asks for the lock, and the response to the fetch
                    // made after the lock arrives posts the data. Without a network, the pending
                    // lock is dropped and the server copy is loaded.
                    if (bUpdate)
                    {
                        if (_eventData.Status == BriviTecMultiplayer.RG_LeagueStatus.Started && IsParticipated)
                        {
                            if (!bAcquireLockInProgress)
                            {
                                if (GameManager.IsNetworkConnected())
                                {
                                    bAcquireLockInProgress = true;
                                    // Setting the timestamp here starts the lock's expiry window
                                    // before the server answers.
                                    lockTimestamp = GameManager.TimeInSeconds;
                                    BriviTecMultiplayer.Instance.AcquireLock(lockTimeSec, CoopUpdatedDataTag);
                                }
                            }
                            else
                            {
                                if (GameManager.IsNetworkConnected())
                                {
                                    // A non-zero postCommonDataTimestamp is what lets
                                    // OnUpdateClanExistingEventsDataSuccessEvent release the lock.
                                    postCommonDataTimestamp = GameManager.TimeInSeconds;
                                    SaveCommonData();
                                }
                                else
                                {
                                    ResetLock();

                                    if (metaData != null && metaData.Count > 0)
                                    {
                                        LoadCommonData(metaData);

                                        if (PanelMenuNodeSelect.OnRefreshCoopNodesEvent != null)
                                        {
                                            PanelMenuNodeSelect.OnRefreshCoopNodesEvent();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (tag != CoopRefreshDataTag || IsLockExpired)
                    {
                        // When the server copy wins, any pending lock state is dropped and the
                        // server data replaces the local data; a refresh leaves an update that is
                        // still posting this player's progress alone. If the clan has no data yet
                        // but this player has joined, participating again writes the first copy.
                        ResetLock();
                        if (metaData != null && metaData.Count > 0)
                        {
                            LoadCommonData(metaData);

                            if (PanelMenuNodeSelect.OnRefreshCoopNodesEvent != null)
                            {
                                PanelMenuNodeSelect.OnRefreshCoopNodesEvent();
                            }
                        }else if( IsParticipated)
                        {
                            Participate(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shared by every failure handler. It hides the connecting panel and, for a non-empty tag,
    /// clears the lock state when the tag is the update tag or a lock is pending, so any failed
    /// tagged request during a lock ends that lock cycle.
    /// </summary>
    void OnFailureResetLock(string tag)
    {
        if (PanelConnecting.OnHideConnectEvent != null)
        {
            PanelConnecting.OnHideConnectEvent();
        }

        if (!string.IsNullOrEmpty(tag))
        {
            if (tag == CoopUpdatedDataTag || bAcquireLockInProgress)
            {
                ResetLock();
            }
        }
    }
    void OnClanInfoFailureEvent(int err_code, string err_str, string tag)
    {
        OnFailureResetLock(tag);
    }
    /// <summary>
    /// Continues a held, unexpired lock with a fresh fetch; OnClanInfoSuccessEvent then sees the
    /// lock flag and writes with SaveCommonData.
    /// </summary>
    public void PostCommonData()
    {
        if (bAcquireLockInProgress && !IsLockExpired)
        {
            UpdateCommonData();
        }
    }
    /// <summary>
    /// Time of the last post made while holding the lock; zero means no post is waiting for its
    /// success response.
    /// </summary>
    long postCommonDataTimestamp;
    /// <summary>
    /// Accepts a write success only for a tag containing this league id while a post is pending and
    /// a current target exists. It then releases the server lock, clears the local lock state and
    /// resets a current target whose status reached completed or beyond.
    /// </summary>
    void OnUpdateClanExistingEventsDataSuccessEvent(Dictionary<string, string> existingEventsData, string tag)
    {
        if (_eventData != null && current != null && postCommonDataTimestamp > 0 && !string.IsNullOrEmpty(tag) && tag.Contains(_eventData.league.id))
        {
            BriviTecMultiplayer.Instance.ReleaseLock(CoopUpdatedDataTag);
            ResetLock();

            postCommonDataTimestamp = 0;

            if (current.Status >= CooperativeTarget.eStatus.completed)
            {
                current.ResetParam();
            }
        }
    }
    void OnUpdateClanExistingEventsDataFailureEvent(int err_code, string err_str, string tag)
    {
        OnFailureResetLock(tag);
    }
    void OnServerErrorEvent(int err_code, string err_str, string tag)
    {
        OnFailureResetLock(tag);
    }
    /// <summary>
    /// When the lock arrives, its expiry window restarts. If the ranked leaderboard's scores are
    /// missing or older than lockTimeSec, leaderboards are requested and posting stops here;
    /// otherwise, including when no matching config exists, the post goes ahead.
    /// </summary>
    void OnAcquireClanLockSuccessEvent(RG_ClanLock clanLock)
    {
        if (!string.IsNullOrEmpty(clanLock.tag) && clanLock.tag == CoopUpdatedDataTag)
        {
            lockTimestamp = GameManager.TimeInSeconds;

            RG_LeaderboardConfig config = _eventData.league.leaderboardConfigs.Find(x => x.description == _eventData.ranked_lb_tag);
            if (config != null)
            {
                if (config.gameScores == null || config.gameScores.global == null || ((GameManager.TimeInSeconds - config.gameScores.timestamp) > lockTimeSec))
                {
                    GameManager.Instance.EventManager.GetLeaderboards(_eventData);
                    return;
                }
            }

            PostCommonData();
        }
    }

    /// <summary>
    /// Counts lock retries after the waiting error; only ResetLock sets it back to zero.
    /// </summary>
    public int retryCount = 0;
    public void ResetLock()
    {
        Debug.LogError( "###COOP ResetLock" );
        bAcquireLockInProgress = false;
        retryCount = 0;
        lockTimestamp = 0;
    }
    /// <summary>
    /// A failed lock clears the pending flag but keeps retryCount, so the waiting error restarts
    /// the fetch-and-lock cycle at most three times.
    /// </summary>
    void OnAcquireClanLockFailureEvent(RG_ClanLock clanLock, int err_code, string err_str, string tag)
    {
        if (!string.IsNullOrEmpty(tag) && tag == CoopUpdatedDataTag)
        {
            bAcquireLockInProgress = false;
            lockTimestamp = 0;

            if (err_code == WaitingForLockAcquisitionError && retryCount < 3)
            {
                retryCount++;
                UpdateCommonData();
            }
        }
    }
    /// <summary>
    /// Aggregates contributions by user name over every target whose status is not none. The first
    /// occurrence creates the entry from that contribution, and later ones add their score and
    /// count one more defeat when flagged.
    /// </summary>
    public List<CoopPlayerStats> GetTotalPlayerList()
    {
        List<CoopPlayerStats> list = new List<CoopPlayerStats>();

        foreach (CooperativeTarget target in targets)
        {
            if (target.Status != CooperativeTarget.eStatus.none)
            {
                for (int j = 0; j < target.PlayerData.Count; j++)
                {
                    CoopPlayerStats s = list.FirstOrDefault(x => x.UserName == target.PlayerData[j].UserName);
                    if (s == null)
                    {
                        list.Add(new CoopPlayerStats(target.PlayerData[j]));
                    }
                    else
                    {
                        s.TotalScore += target.PlayerData[j].Score;

                        if (target.PlayerData[j].UGEDefeated)
                        {
                            s.UGEDefeats++;
                        }
                    }
                }
            }
        }

        return list;
    }
    #endregion

    #region TARGET
    /// <summary>
    /// Writes the shared copy only when fight progression is loaded. The JSON holds
    /// "participation", "current" (the current ID or empty) and one PackCommonData string per
    /// target ID, and it is posted as "mode~objective~json" with both enums written as integers.
    /// </summary>
    public void SaveCommonData()
    {
        Dictionary<string, object> metaData = new Dictionary<string, object>();
        if (metaData != null && _eventData != null && _eventData.FightProgressionData != null && _eventData.FightProgressionData.IsLoaded)
        {
            metaData.Add("participation", participationData);
            metaData.Add("current", current != null ? current.ID : string.Empty);

            if (targets != null && targets.Count > 0)
            {
                foreach (CooperativeTarget t in targets)
                {
                    // A repeated target ID overwrites the earlier entry instead of making Add
                    // throw.
                    if (metaData.ContainsKey(t.ID))
                    {
                        metaData[t.ID] = t.PackCommonData();
                    }
                    else
                    {
                        metaData.Add(t.ID, t.PackCommonData());
                    }
                }
            }

            string data = Json.Serialize(metaData);
            string PostData = string.Format("{0}~{1}~{2}", (int)_eventData.mode, (int)_eventData.pveModeObjective,data);

            BriviTecMultiplayer.Instance.CurrentPlayer.UpdateClanExistingEventsData(_eventData.league.id, PostData);
        }
    }
    /// <summary>
    /// Applies a server copy. Participation is taken over when present, and each target with an
    /// entry reloads it, told whether it is the current one. The current target is then reselected
    /// through SetTarget when it is still in progress.
    /// </summary>
    public void LoadCommonData(Dictionary<string, object> data)
    {
        if (data != null && data.Count > 0)
        {
            if (data.ContainsKey("participation") && data["participation"] != null)
            {
                participationData = data["participation"].ToString();
            }

            string currentID = string.Empty;
            if (data.ContainsKey("current") && data["current"] != null)
            {
                currentID = data["current"].ToString();
            }

            if (targets != null && targets.Count > 0)
            {
                foreach (CooperativeTarget t in targets)
                {
                    if (data.ContainsKey(t.ID) && data[t.ID] != null)
                    {
                        t.LoadCommonData(data[t.ID].ToString(), t.ID == currentID);
                    }

                    if (t.ID == currentID && t.IsInProgress)
                    {
                        SetTarget(t.ID);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns null for an empty id or an empty list, and the first match otherwise.
    /// </summary>
    public CooperativeTarget GetTarget(string id)
    {
        if (!string.IsNullOrEmpty(id) && targets != null && targets.Count > 0)
        {
            CooperativeTarget fp = targets.Find(x => x.ID == id);
            return fp;
        }

        return null;
    }
    /// <summary>
    /// Returns the first target with that fight index, or null when none matches.
    /// </summary>
    public CooperativeTarget GetTargetByFightIndex(int fightIndex)
    {
        CooperativeTarget fp = targets.Find(x => x.FightIndex == fightIndex);
        return fp;
    }
    /// <summary>
    /// Jumps to the given target regardless of order: every target before it is set to claimed, it
    /// is started if not yet started, and the following target becomes next with status none.
    /// Example: with targets A, B, C and id B, A is claimed, B is current and C is next. When the
    /// id is not found, all targets end up claimed and false is returned.
    /// </summary>
    public bool SetTargetForced(string id)
    {
        bool updated = false;
        if (!string.IsNullOrEmpty(id) && targets != null && targets.Count > 0)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].ID == id)
                {
                    current = targets[i];
                    if (!current.IsStarted)
                    {
                        current.ResetParam();
                        current.Status = CooperativeTarget.eStatus.started;
                    }

                    next = null;
                    if (i < targets.Count - 1)
                    {
                        next = targets[i + 1];
                        next.Status = CooperativeTarget.eStatus.none;
                    }

                    updated = true;
                    break;
                }
                else
                {
                    targets[i].Status = CooperativeTarget.eStatus.claimed;
                }
            }
        }

        return updated;
    }
    /// <summary>
    /// Moves current only forward: an in-progress target replaces current when current is null or
    /// when its ID parses to a larger integer. Example: current "3" switches to "5" but not to "2".
    /// IDs must be numeric strings, since Convert.ToInt32 throws otherwise.
    /// </summary>
    public bool SetTarget(string id)
    {
        bool updated = false;
        if (!string.IsNullOrEmpty(id) && targets != null && targets.Count > 0)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].ID == id)
                {
                    CooperativeTarget t = targets[i];

                    if (t != null && t.IsInProgress)
                    {
                        if(current == null)
                        {
                            current = t;
                            updated = true;
                        }else if(current.ID != t.ID)
                        {
                            int currentIdx = Convert.ToInt32(current.ID);
                            int nextIdx = Convert.ToInt32(t.ID);
                            if(nextIdx > currentIdx )
                            {
                                current = t;
                                updated = true;
                            }
                        }

                        if (updated)
                        {
                            next = null;
                            if (i < targets.Count - 1)
                            {
                                next = targets[i + 1];
                            }

                            break;
                        }
                    }
                }
            }
        }

        return updated;
    }
    /// <summary>
    /// Reads the local save format written by Pack. Entries are split on ',' and each entry on '^'
    /// into ID and target data; the empty piece after the trailing comma and any unknown ID are
    /// skipped.
    /// </summary>
    public void Load(string dataStr)
    {
        if (!string.IsNullOrEmpty(dataStr) && dataStr.Length > 0 && targets != null && targets.Count > 0)
        {
            string[] tStorage = dataStr.Split(',');

            if (tStorage != null && tStorage.Length > 0)
            {
                foreach (string ts in tStorage)
                {
                    string[] parts = ts.Split('^');
                    if (parts != null && parts.Length > 1)
                    {
                        var t = targets.Find(x => x.ID == parts[0].Trim());
                        if (t != null)
                        {
                            t.Load(parts[1].Trim());
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Builds "ID^data," for each target and keeps the trailing comma. Example: targets 1 and 2
    /// give "1^x,2^y,".
    /// </summary>
    public string Pack()
    {
        string dataStr = string.Empty;
        if (targets != null && targets.Count > 0)
        {
            foreach (CooperativeTarget t in targets)
            {
                dataStr += string.Format("{0}^{1},", t.ID, t.Pack());
            }
        }

        return dataStr;
    }
    /// <summary>
    /// Saves through the event's own progress save, and only when there are targets.
    /// </summary>
    public void Save(bool bReset = false)
    {
        if (targets != null && targets.Count > 0)
        {
            _eventData.SaveProgress(null);
        }
    }
    #endregion

    #region EVENT HANDLER
    /// <summary>
    /// Fires for status changes of any target. Only a forward change, up to completed, on this
    /// collection's current target starts a sync through UpdateCommonData.
    /// </summary>
    private void OnStatusChanged(CooperativeTarget target, CooperativeTarget.eStatus prev, CooperativeTarget.eStatus curr)
    {
        if(target != null)
        {
            Debug.LogError("OnStatusChanged " + target.ID + " prev = " + prev + " curr = " + curr);
        }
        if (prev < curr && target != null
            && curr <= CooperativeTarget.eStatus.completed && targets != null && targets.Count > 0
            && targets.Contains(target) && current != null && current.ID == target.ID)
        {
                UpdateCommonData();
        }
    }
    /// <summary>
    /// Only logs the status; completion reaches the server through OnStatusChanged.
    /// </summary>
    private void OnTargetCompleted(CooperativeTarget a_target, double a_score)
    {
        Debug.LogError("a_target.Status" + a_target.Status);
    }

    #endregion

    #region dispose
    /// <summary>
    /// Drops the target list, after which TargetCount reports 0.
    /// </summary>
    private void Clear()
    {
        if (targets != null)
        {
            targets.Clear();
            targets = null;
        }
    }
#endregion

    /// <summary>
    /// Unsubscribes every handler attached in the constructors and clears the list.
    /// </summary>
    ~CooperativeTargets()
    {
        CooperativeTarget.OnStatusChanged -= OnStatusChanged;
        CooperativeTarget.OnTargetCompleted -= OnTargetCompleted;
        BriviTecMultiplayer.OnClanAutoJoinedSuccessEvent -= OnClanAutoJoinedSuccessEvent;
        BriviTecMultiplayer.OnClanInfoSuccessEvent -= OnClanInfoSuccessEvent;
        BriviTecMultiplayer.OnClanInfoFailureEvent -= OnClanInfoFailureEvent;
        BriviTecMultiplayer.OnAcquireClanLockSuccessEvent -= OnAcquireClanLockSuccessEvent;
        BriviTecMultiplayer.OnAcquireClanLockFailureEvent -= OnAcquireClanLockFailureEvent;
        BriviTecMultiplayer.OnUpdateClanExistingEventsDataSuccessEvent -= OnUpdateClanExistingEventsDataSuccessEvent;
        BriviTecMultiplayer.OnUpdateClanExistingEventsDataFailureEvent -= OnUpdateClanExistingEventsDataFailureEvent;
        BriviTecMultiplayer.OnServerErrorEvent -= OnServerErrorEvent;
        Clear();
    }
}

/// <summary>
/// One player's share of a target: user name, score, display name, country and a defeat flag,
/// packed as '#'-separated fields.
/// </summary>
public class PlayerContribution
{
    string userName;
    int score;
    string name;
    bool bUGEDefeated;
    public string country;
    public int uge_defeats;

    public PlayerContribution()
    {

    }
    /// <summary>
    /// Field-by-field copy that sets the flag through the UGEDefeated setter.
    /// </summary>
    public PlayerContribution(PlayerContribution a_pc)
    {
        userName = a_pc.userName;
        score = a_pc.score;
        name = a_pc.name;
        UGEDefeated = a_pc.bUGEDefeated;
        country = a_pc.country;
    }

    public PlayerContribution(string username, int score, string name, bool bDefeated,string a_country)
    {
        this.UserName = username;
        this.Score = score;
        this.Name = name;
        this.bUGEDefeated = bDefeated;
        this.country = a_country;
    }

    /// <summary>
    /// Leaves the defeat flag at its default of false.
    /// </summary>
    public PlayerContribution(string username, int score, string name, string a_country)
    {
        this.UserName = username;
        this.Score = score;
        this.Name = name;
        this.country = a_country;
    }

    public string UserName
    {
        get
        {
            return userName;
        }
        set
        {
            userName = value;
        }
    }

    public int Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    /// <summary>
    /// The setter logs each assignment; Load writes the backing field directly, so loading the flag
    /// logs nothing.
    /// </summary>
    public bool UGEDefeated
    {
        get
        {
            return bUGEDefeated;
        }
        set
        {
            bUGEDefeated = value;
            UnityEngine.Debug.LogError(" bUGEDefeated = " + bUGEDefeated );
        }
    }

    /// <summary>
    /// Format is "user#score#name#country#flag#", with the flag written as 1 or 0 and a trailing
    /// '#'; Load reads fields in the same order.
    /// </summary>
    public string Pack()
    {
        return string.Format("{0}#{1}#{2}#{3}#{4}#", userName, score, name, country, bUGEDefeated ? 1 : 0);
    }

    /// <summary>
    /// Reads fields in Pack's order and stops at the first missing piece, leaving later fields
    /// unchanged. Example: "u1#12#N#XX#1#" sets all five, while "u1#12" sets only user name and
    /// score. Numeric pieces go through ParseStrToInt with 0 as the second argument.
    /// </summary>
    public void Load(string dataStr)
    {
        string[] props = dataStr.Split('#');
        int iIdx = 0;

        if (props.Length > iIdx)
        {
            UserName = props[iIdx++];
        }

        if (props.Length > iIdx)
        {
            Score = Utility.ParseStrToInt(props[iIdx++], 0);
        }

        if (props.Length > iIdx)
        {
            Name = props[iIdx++];
        }

        if (props.Length > iIdx)
        {
            country = props[iIdx++];
        }

        if (props.Length > iIdx)
        {
            bUGEDefeated = Utility.ParseStrToInt(props[iIdx++], 0) == 1;
        }
    }
}
