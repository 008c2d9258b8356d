/*
 * Tracks one cooperative clan target inside an event: a condition parsed from config (field,
 * comparison operator, and a limit or range), the clan-wide score for that field, the local
 * player's score, and a list of per-player contributions. Scores come in from leaderboard results
 * through UpdatePlayerList and UpdateYourScore. They also come from clan profile updates sent by
 * UpdateScore, whose tagged replies return through the success and failure handlers to refresh the
 * score, possibly complete the target, and save through the event's coopTargets. State is stored
 * as ';'-separated strings by Pack/Load and PackCommonData/LoadCommonData, with contributions
 * joined by '$'. Status moves none, started, completed, claimed, and only changes made through the
 * Status property raise OnStatusChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using BriviTec;



#region 
/// <summary>
/// Plain record of one player's contribution with a '#'-delimited text form; Load reads fields back
/// in the same order Pack writes them.
/// </summary>
public class PlayerContribution_BG
{
    private string userName;
    private int score;
    private string name;
    private CooperativeTarget.eStatus userStatus;

    public PlayerContribution_BG() { }
    /// <summary>
    /// Copies all four fields from a_pc, which must not be null.
    /// </summary>
    public PlayerContribution_BG(PlayerContribution_BG a_pc)
    {
        this.userName = a_pc.userName;
        this.score = a_pc.score;
        this.name = a_pc.name;
        this.UserStatus = a_pc.UserStatus;
    }
    public PlayerContribution_BG(string username, int score, string name, CooperativeTarget.eStatus a_status)
    {
        this.UserName = username;
        this.Score = score;
        this.Name = name;
        this.UserStatus = a_status;

    }
    public string UserName { get { return userName; } set { userName = value; } }
    public int Score { get { return score; } set { score = value; } }
    public string Name { get { return name; } set { name = value; } }
    public CooperativeTarget.eStatus UserStatus { get { return userStatus; } set { userStatus = value; } }

    public string Pack()
    {
        // Example: user "ann", score 5, name "Ann", status started gives "ann#5#Ann#started#"; the
        // enum is written by name and the trailing '#' leaves an empty last element after Split.
        return string.Format("{0}#{1}#{2}#{3}#", userName, score, name, UserStatus);
    }
    public void Load(string dataStr)
    {
        // Each field is assigned only if its element exists, so a shorter string leaves the later
        // fields at their current values.
        string[] strs = dataStr.Split(new char[] { '#' });
        int i = 0;
        if (strs.Length > i) UserName = strs[i++];
        if (strs.Length > i) Score = Utility.ParseStrToInt(strs[i++]);
        if (strs.Length > i) Name = strs[i++];
        if (strs.Length > i) UserStatus = Utility.ParseEnum(UserStatus, strs[i++]);
    }

}

/// <summary>
/// Snapshot built from a PlayerContribution, turning its UGEDefeated flag into a count of 0 or 1.
/// </summary>
public class CoopPlayerStats
{
    private string userName;
    private string name;
    private int totalScore;
    private int ugeDefeats;
    private string country;

    public CoopPlayerStats(PlayerContribution a_pc)
    {
        this.userName = a_pc.UserName;
        this.TotalScore = a_pc.Score;
        this.name = a_pc.Name;
        this.UGEDefeats = a_pc.UGEDefeated ? 1 : 0;
        this.country = a_pc.country;
    }
    public string UserName { get { return userName; } set { userName = value; } }
    public string Name { get { return name; } set { name = value; } }
    public int TotalScore { get { return totalScore; } set { totalScore = value; } }
    public int UGEDefeats { get { return ugeDefeats; } set { ugeDefeats = value; } }
    public string Country { get { return country; } set { country = value; } }
}



public class CooperativeTarget
{
    /// <summary>
    /// Shared by all targets; raised by the success handler with the target and its clan score when
    /// a won match completes a target that was in progress.
    /// </summary>
    public static System.Action<CooperativeTarget, double> OnTargetCompleted;
    /// <summary>
    /// Raised by the Status setter with old and new status; Load and LoadCommonData write _status
    /// directly and so never raise it.
    /// </summary>
    public static System.Action<CooperativeTarget, CooperativeTarget.eStatus, CooperativeTarget.eStatus> OnStatusChanged;

    private EventData _eventData;
    /// <summary>
    /// -1 means not yet set or resolved; FightIndex retries resolution while it stays negative.
    /// </summary>
    private int _index = -1;
    private int _fightIndex = -1;
    /// <summary>
    /// Read by IsAchieved to compare _score with limit, or with limit_min and limit_max for range;
    /// none counts as always achieved and max as never.
    /// </summary>
    public enum eOperator
    {
        none = -1,
        gt,
        gte,
        lt,
        lte,
        equ,
        range,
        max
    };
    /// <summary>
    /// The order of values matters: IsInProgress, IsStarted and IsProgressCompleted compare
    /// statuses with &lt; and &gt;, and Pack stores the status as its integer (started is 1).
    /// </summary>
    public enum eStatus
    {
        none = -1,
        started,
        completed,
        claimed,
        max
    };



    private string id;
    private string field;
    private eOperator operation;
    private double limit;
    private double limit_min;
    private double limit_max;

    /// <summary>
    /// _score is the clan total for field; _yourScore is the local player's score and
    /// _prevYourScore keeps the previous one when it rose.
    /// </summary>
    private double _score;
    private double _yourScore;
    private double _prevYourScore;

    private eStatus _status = eStatus.none;

    private List<PlayerContribution> playerList;
    private string extra;

    /// <summary>
    /// Reads data["cond"] as "field;op;limit" or "field;&lt;&gt;;min|max", for example
    /// "wins;&gt;=;50" gives field "wins", gte and limit 50. An unknown op leaves operation none,
    /// but the third element is still read as a limit. Limits pass through Convert.ToSingle, so
    /// they have float precision and follow the current culture's number format.
    /// </summary>
    public CooperativeTarget(EventData eventData, System.Collections.Generic.Dictionary<string, object> data, int index)
    {
        _index = index;
        _eventData = eventData;
        _status = eStatus.none;

        id = string.Empty;
        field = string.Empty;
        extra = string.Empty;
        _score = 0;
        _yourScore = 0;
        _prevYourScore = 0;

        operation = eOperator.none;
        limit = 0;
        limit_min = 0;
        limit_max = 0;

        playerList = new List<PlayerContribution>();

        if (data != null && data.Count > 0)
        {
            if (data.ContainsKey("cond") && data["cond"] != null)
            {
                string condition = data["cond"].ToString().Trim();
                if (!string.IsNullOrEmpty(condition) && condition.Length > 1)
                {
                    string[] conditions = condition.Split(';');
                    if (conditions != null && conditions.Length > 0)
                    {
                        int i = 0;
                        field = conditions[i++].Trim();
                        string op = conditions[i++].Trim();
                        if (op == ">")
                        {
                            operation = eOperator.gt;
                        }
                        else if (op == ">=")
                        {
                            operation = eOperator.gte;
                        }
                        else if (op == "<")
                        {
                            operation = eOperator.lt;
                        }
                        else if (op == "<=")
                        {
                            operation = eOperator.lte;
                        }
                        else if (op == "==")
                        {
                            operation = eOperator.equ;
                        }
                        else if (op == "<>")
                        {
                            operation = eOperator.range;
                        }
                        // A range text with fewer than two '|' parts leaves both limit_min and
                        // limit_max at 0.
                        if (operation == eOperator.range)
                        {
                            string range = conditions[i++].Trim();
                            if (!string.IsNullOrEmpty(range))
                            {
                                string[] limits = range.Split('|');
                                if (limits != null && limits.Length > 1)
                                {
                                    limit_min = System.Convert.ToSingle(limits[0].Trim());
                                    limit_max = System.Convert.ToSingle(limits[1].Trim());
                                }
                            }
                        }
                        else
                        {
                            limit = System.Convert.ToSingle(conditions[i++].Trim());
                        }
                    }
                }
            }
            if (data.ContainsKey("id") && data["id"] != null)
            {
                id = data["id"].ToString().Trim();
            }
            if (data.ContainsKey("extra") && data["extra"] != null)
            {
                extra = data["extra"].ToString().Trim();
            }
        }
        // Without an id the index becomes the id, so index 3 gives "3"; SetFightIndex and both
        // Load methods match on this id.
        if (string.IsNullOrEmpty(id))
        {
            id = string.Empty + _index;
        }
        // Resolves the fight index now if the event's fightRewards are present; otherwise the
        // FightIndex getter tries again later.
        SetFightIndex();
    }

    /// <summary>
    /// Builds a target with a fixed field and operation none, so IsAchieved is always true. a_limit
    /// is the amount the success handler passes to GiveReward, and the id is the index as text.
    /// </summary>
    public CooperativeTarget(EventData eventData, int index, float a_limit)
    {
        _index = index;
        _eventData = eventData;
        _status = eStatus.none;
        id = string.Empty;
        field = "x15";
        extra = string.Empty;
        _score = 0;
        _yourScore = 0;
        _prevYourScore = 0;

        operation = eOperator.none;
        limit = a_limit;
        limit_min = 0;
        limit_max = 0;

        playerList = new List<PlayerContribution>();
        id = index.ToString();
        SetFightIndex();
    }
    /// <summary>
    /// Only started counts as in progress; IsStarted covers started and later, and
    /// IsProgressCompleted covers claimed and later.
    /// </summary>
    public bool IsInProgress { get { return _status > eStatus.none && _status < eStatus.completed; } }
    public bool IsStarted { get { return _status > eStatus.none; } }
    public bool IsProgressCompleted { get { return _status >= eStatus.claimed; } }

    public eStatus Status
    {
        get
        {
            return _status;
        }
        set
        {
            // The callback fires only on a real change, so setting the same status twice raises
            // nothing.
            if (_status != value)
            {
                eStatus oldStatus = _status;
                _status = value;
                if (oldStatus != this._status)
                    if (OnStatusChanged != null)
                        OnStatusChanged(this, oldStatus, this._status);
            }
        }
    }

    public string ID { get { return id; } }
    public double Score { get { return _score; } }
    public double YourScore { get { return _yourScore; } }
    public double PrevYourScore { get { return _prevYourScore; } }
    public int Index { get { return _index; } }
    /// <summary>
    /// Stays -1 when no fight reward entry matches this id.
    /// </summary>
    public int FightIndex
    {
        get
        {
            if (_fightIndex < 0)
            {
                SetFightIndex();
                return _fightIndex;
            }
            return _fightIndex;
        }
    }
    /// <summary>
    /// Prefix of every request tag built here ("CoopScore|&lt;league
    /// id&gt;;&lt;field&gt;;&lt;won&gt;"), so the reply handlers can pick out coop replies.
    /// </summary>
    public const string CooperativeScoreTag = "CoopScore|";
    public string Field { get { return field; } }
    public eOperator Operation { get { return operation; } }
    public double Limit { get { return limit; } }
    public double LimitMin { get { return limit_min; } }
    public double LimitMax { get { return limit_max; } }
    public string ExtraData { get { return extra; } }
    public List<PlayerContribution> PlayerData { get { return playerList; } }
    /// <summary>
    /// Both Pack methods return an empty string unless this is true, so a target with status none
    /// is never stored.
    /// </summary>
    public bool IsValid
    {
        get { return !string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(this.field) && _status != eStatus.none; }
    }
    /// <summary>
    /// Takes the first fightRewards entry whose CoopID equals id. If that entry's Field is "fight",
    /// its Limit minus one is used (Limit 3 gives 2); otherwise its position in the list is used.
    /// Once non-negative, the value is never recomputed.
    /// </summary>
    public void SetFightIndex()
    {
        if (_fightIndex >= 0)
            return;
        if (!string.IsNullOrEmpty(id) && _eventData != null && _eventData.fightRewards != null)
        {
            for (int i = 0; i < _eventData.fightRewards.Count; i++)
            {
                if (_eventData.fightRewards[i].CoopID == this.id)
                {
                    if (_eventData.fightRewards[i].Field == "fight")
                    {
                        _fightIndex = (int)_eventData.fightRewards[i].Limit - 1;
                    }
                    else
                    {
                        _fightIndex = i;
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Sets the index only if none is resolved yet and the given one is non-negative.
    /// </summary>
    public void SetFightIndex(int index)
    {
        if (_fightIndex >= 0 || index < 0)
            return;
        _fightIndex = index;
    }


    /// <summary>
    /// Merges leaderboard scores into the contribution list, using the event's fight leaderboard to
    /// decide who counts. A player is merged only with a positive score and when both their fight
    /// score and the local player's fight score reach FightIndex. For example, with FightIndex 2
    /// and your fight score 3, a player with fight score 2 is merged and one with 1 is skipped.
    /// Returns false when no one qualifies.
    /// </summary>
    public bool UpdatePlayerList(RG_GameScores scores, bool bUpdateYourScore = false, bool bDefeated = false)
    {
        bool updated = false;
        if (scores != null && scores.global != null && scores.global.Count > 0)
        {
            if (playerList == null)
                playerList = new List<PlayerContribution>();
            RG_GameScores scores_tmp = null;


            RG_LeaderboardConfig lb = _eventData.GetLeaderboardWith_lb_tag(_eventData.fight_lb_tag);


            if (lb != null)
            {
                scores_tmp = lb.gameScores;
            }
            if (!(scores_tmp == null || scores_tmp.global == null || scores_tmp.global.Count == 0 || scores_tmp.you == null))
            {
                // Before _yourScore is replaced from scores.you, its old value moves to
                // _prevYourScore if it is higher by integer comparison.
                if (bUpdateYourScore)
                {
                    if ((int)_yourScore > (int)_prevYourScore)
                    {
                        _prevYourScore = _yourScore;
                    }
                    Debug.LogError("###COOP scores.you.score " + ((scores.you != null) ? scores.you.score : 0));
                    _yourScore = (scores.you != null) ? scores.you.score : 0;
                }
                // The local player's score on the fight leaderboard, compared with FightIndex
                // below.
                int your_fight_index = (int)scores_tmp.you.score;
                foreach (RG_GameScore score in scores.global)
                {
                    RG_GameScore fight_score = scores_tmp.global.Find(x => { return x.IsMatched(score.userName); });


                    // Entries from here are passed with bDefeated false and bFromLB true, so new
                    // contributions created here get a false defeated flag.
                    bDefeated = false;
                    bool defeat = (fight_score != null && ((int)fight_score.score >= FightIndex && your_fight_index >= FightIndex));
                    bool isYou = BriviTecMultiplayer.IsMatched(score.userName);
                    if (((int)score.score > 0) && defeat)
                    {
                        // Scores are floored before merging, so 12.9 becomes 12.
                        int val = Mathf.FloorToInt((float)score.score);
                        updated = UpdatePlayerList(score.userName, val, score.name, bDefeated, true, score.country);
                    }
                }
            }
        }
        return updated;
    }
    /// <summary>
    /// Overwrites _yourScore only when the integer part is positive, so 0.5 is ignored;
    /// _prevYourScore is not touched.
    /// </summary>
    public void UpdateYourScore(RG_GameScores scores)
    {
        if (scores != null && scores.you != null)
        {
            if ((int)scores.you.score > 0)
            {
                _yourScore = scores.you.score;
            }
        }
    }
    /// <summary>
    /// Finds the local player's contribution, raises its defeat count and sets its flag; does
    /// nothing if the player is not listed.
    /// </summary>
    public void UpdateUGE_Defeats()
    {
        PlayerContribution pc = this.PlayerData.FirstOrDefault(x => BriviTecMultiplayer.IsMatched(x.UserName));
        if (pc != null)
        {
            pc.uge_defeats++;
            pc.UGEDefeated = true;
        }
    }

    /// <summary>
    /// Passes each leaderboard entry's name and country to the single-entry overload; does nothing
    /// when the list is null or the scores are empty.
    /// </summary>
    public void UpdateCountry(RG_GameScores scores)
    {
        if (scores != null && scores.global != null && scores.global.Count > 0)
        {
            if (playerList == null)
                return;

            foreach (RG_GameScore gs in scores.global)
            {
                UpdateCountry(gs.name, gs.country);
            }
        }
    }

    /// <summary>
    /// userName is lowercased and must not be null, and playerList must exist; scores of zero or
    /// less are ignored. A new player is stored with bDefeated, or, when bFromLB is set, only if it
    /// is the local player and bDefeated is true. Existing scores only rise: stored 30 with new 25
    /// stays 30 and returns false, while new 40 sets 40 and returns true. Defeat and country
    /// changes do not count as updated.
    /// </summary>
    public bool UpdatePlayerList(string userName, int score, string name, bool bDefeated, bool bFromLB = false, string country = "")
    {
        userName = userName.ToLower();
        bool updated = false;
        bool isYou = BriviTecMultiplayer.IsMatched(userName);
        if (score > 0)
        {
            PlayerContribution pc = playerList.FirstOrDefault(x => x.UserName.ToLower() == userName);
            if (pc == null)
            {
                playerList.Add(new PlayerContribution(userName, score, name, bFromLB ? (isYou && bDefeated) : bDefeated, country));
                updated = true;
            }
            else
            {
                if (pc.Score < score)
                {
                    pc.Score = score;
                    updated = true;
                }
                if (bDefeated)
                {
                    // A defeat increases the count only when the flag is not yet set or the count
                    // is zero, so repeated reports for the same player count once.
                    if (pc.UGEDefeated == false || pc.uge_defeats == 0)
                    {
                        pc.UGEDefeated = bDefeated;
                        pc.uge_defeats++;
                    }
                }

                if (!string.IsNullOrEmpty(country))
                    pc.country = country;
            }
        }
        return updated;
    }

    /// <summary>
    /// Only the stored name is lowercased for matching, so a userName containing capitals finds no
    /// entry.
    /// </summary>
    public void UpdateCountry(string userName, string country)
    {
        if (userName == string.Empty || country == string.Empty)
            return;

        PlayerContribution pc = playerList.FirstOrDefault(x => x.UserName.ToLower() == userName);
        if (pc == null)
            return;

        pc.country = country;
    }

    /// <summary>
    /// Reads text in the PackCommonData form "id;status;score;players" and uses it only when the
    /// first field equals this id. Status is assigned as an integer without raising
    /// OnStatusChanged. Contributions go through UpdatePlayerList, so existing scores only rise.
    /// Malformed numbers make Convert throw.
    /// </summary>
    public void LoadCommonData(string dataStr, bool bIsCurrentTarget)
    {
        if (!string.IsNullOrEmpty(dataStr))
        {
            string[] strs = dataStr.Split(new char[] { ';' });
            if (strs != null && strs.Length > 0)
            {
                int i = 0;
                if (strs[i++].Trim() == id)
                {
                    _status = (eStatus)(System.Convert.ToInt32(strs[i++].Trim()));
                    float score = System.Convert.ToSingle(strs[i++].Trim());
                    string data = strs[i++].Trim();

                    Debug.LogError(" LoadCommonData _status = " + _status + " _score = " + _score + " scoreString = " + data);

                    string[] datas = data.Split(new char[] { '$' });

                    bool updateList = playerList == null || playerList.Count == 0;
                    // One instance is reused as a parse buffer, and its fields are reset before
                    // each entry so a short entry does not inherit the previous player's values.
                    PlayerContribution pc = new PlayerContribution();
                    // Stops before the last element because the trailing '$' after each entry
                    // leaves an empty one; "a$b$" splits into three and loads two.
                    for (int j = 0; j < datas.Length - 1; j++)
                    {
                        pc.UserName = null;
                        pc.Score = 0;
                        pc.Name = null;
                        pc.UGEDefeated = false;
                        pc.Load(datas[j]);
                        string username = pc.UserName;
                        int pc_score = pc.Score;
                        string name = pc.Name;
                        bool pc_bDef = pc.UGEDefeated;
                        string playerCountry = pc.country;
                        UpdatePlayerList(username, pc_score, name, pc_bDef, false, playerCountry);
                    }
                    pc = null;
                }
            }
        }
        // While this is the current, started target, _score is taken from the clan's profile score
        // for field when that score is positive.
        if (_status == eStatus.started && bIsCurrentTarget)
        {
            Dictionary<string, object> data = BriviTecMultiplayer.Instance.Clan.profileScores.ToDictionary();
            string param = field;
            if (data != null && data.ContainsKey(param))
            {
                // The unboxing cast works only if the dictionary holds a boxed double for this
                // key.
                double profileScore = (double)data[param];
                if (profileScore > 0)
                {
                    _score = profileScore;
                }
                Debug.LogError(" LoadCommonData = _score = " + _score);
            }
        }
    }

    /// <summary>
    /// Writes "id;status;score;players", with status as an integer and each contribution's Pack
    /// text followed by '$'; for example "3;1;120;&lt;entry&gt;$" for one player.
    /// </summary>
    public string PackCommonData()
    {
        if (IsValid)
        {
            string players = string.Empty;
            foreach (PlayerContribution pc in playerList)
            {
                players += string.Format("{0}$", pc.Pack());
            }
            return string.Format("{0};{1};{2};{3}", id, (int)_status, _score, players);
        }
        return string.Empty;
    }



    /// <summary>
    /// Like LoadCommonData, but with a fourth field for _yourScore, and it loads contributions only
    /// when the list is empty, so an existing in-memory list is kept. Scores are assigned directly
    /// and pass through float precision.
    /// </summary>
    public void Load(string dataStr)
    {
        if (!string.IsNullOrEmpty(dataStr))
        {
            string[] strs = dataStr.Split(new char[] { ';' });
            if (strs != null && strs.Length > 0)
            {
                int i = 0;
                if (strs[i++].Trim() == id)
                {
                    _status = (eStatus)(System.Convert.ToInt32(strs[i++].Trim()));
                    _score = System.Convert.ToSingle(strs[i++].Trim());
                    _yourScore = System.Convert.ToSingle(strs[i++].Trim());

                    string data = strs[i++].Trim();
                    string[] datas = data.Split(new char[] { '$' });
                    if (playerList == null || playerList.Count == 0)
                    {
                        PlayerContribution pc = new PlayerContribution();
                        for (int j = 0; j < datas.Length - 1; j++)
                        {
                            pc.UserName = null;
                            pc.Score = 0;
                            pc.UGEDefeated = false;
                            pc.Name = null;
                            pc.Load(datas[j]);
                            string playerUsername = pc.UserName;
                            int pc_score = pc.Score;
                            string name = pc.Name;
                            bool pc_bDef = pc.UGEDefeated;
                            string playerCountry = pc.country;
                            UpdatePlayerList(playerUsername, pc_score, name, pc_bDef, false, playerCountry);
                        }
                        pc = null;
                    }
                    Debug.LogError(" Load  _score = " + _score + " _yourScore = " + _yourScore);
                }
            }
        }
    }

    /// <summary>
    /// Form is "id;status;score;yourScore;players", which is the form Load reads.
    /// </summary>
    public string Pack()
    {
        if (IsValid)
        {
            string players = string.Empty;
            foreach (PlayerContribution pc in playerList)
            {
                players += string.Format("{0}$", pc.Pack());
            }
            return string.Format("{0};{1};{2};{3};{4}", id, (int)_status, _score, _yourScore, players);
        }
        return string.Empty;
    }


    /// <summary>
    /// Example: gte with limit 50 and _score 50 gives true; range bounds are inclusive; equ
    /// compares doubles exactly.
    /// </summary>
    public bool IsAchieved
    {
        get
        {
            switch (operation)
            {
                case eOperator.none:
                    return true;
                case eOperator.gt:
                    return _score > limit;
                case eOperator.gte:
                    return _score >= limit;
                case eOperator.lt:
                    return _score < limit;
                case eOperator.lte:
                    return _score <= limit;
                case eOperator.equ:
                    return _score == limit;
                case eOperator.range:
                    return _score >= limit_min && _score <= limit_max;
            }
            return false;
        }
    }


    /// <summary>
    /// Only a completed target moves to claimed, through the setter so OnStatusChanged fires; the
    /// return value is also true if it was already claimed.
    /// </summary>
    public bool Claim()
    {
        if (_status == eStatus.completed)
        {
            Status = eStatus.claimed;
        }
        Debug.LogError("Claim Status : " + Status);
        return _status == eStatus.claimed;
    }


    /// <summary>
    /// Reused request payload for UpdateScore and ResetParam, cleared before each request.
    /// </summary>
    Dictionary<string, string> scores;
    /// <summary>
    /// Shared by both reply handlers, which decrement it; it is reset to 0 whenever it would drop
    /// below one.
    /// </summary>
    private int _pendingScoreUpdates = 0;

    /// <summary>
    /// Sends an increment of "+N" for field to the clan profile scores, with N floored (7.8 sends
    /// "+7"). It needs a non-negative value and a logged-in player who has joined a clan, and marks
    /// the target started on first use. Returns true when the request is sent; the new score
    /// arrives later in OnUpdateClanProfileScoresSuccessEvent.
    /// </summary>
    public bool UpdateScore(double incrValue, bool bPlayerWon)
    {
        
        Debug.LogError(" Update Progress called with " + incrValue + " bPlayerWon = " + bPlayerWon);
        if (!string.IsNullOrEmpty(field))
        {
            if (incrValue >= 0 && BriviTecMultiplayer.Instance != null && BriviTecMultiplayer.Instance.IsUserLoggedIn && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
            {
                if (scores == null)
                    scores = new Dictionary<string, string>();

                scores.Clear();
                int val = Mathf.FloorToInt((float)incrValue);
                scores.Add(field, "+" + val.ToString());



                if (scores != null && scores.Count > 0)
                {
                    if (!IsStarted)
                    {
                        Status = eStatus.started;
                    }
                    Debug.LogError("incrValue" + incrValue);
                    // Both handlers are attached once while requests are pending and removed when
                    // the last tagged reply arrives.
                    if (_pendingScoreUpdates++ == 0)
                    {
                        BriviTecMultiplayer.OnUpdateClanProfileScoresSuccessEvent += OnUpdateClanProfileScoresSuccessEvent;
                        BriviTecMultiplayer.OnUpdateClanProfileScoresFailureEvent += OnUpdateClanProfileScoresFailureEvent;
                    }
                    // bPlayerWon travels in the tag because the reply handler decides completion
                    // from it.
                    string tag = string.Format("{0}{1};{2};{3}", CooperativeScoreTag, _eventData.league.id, field, bPlayerWon);
                    BriviTecMultiplayer.Instance.UpdateClanProfileScores(BriviTecMultiplayer.Instance.CurrentPlayer.userName, scores, null, tag);
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Sets the field's profile score to "0". Its tag has no won part, so a reply to it is read as
    /// not won, and the handler saves and refreshes.
    /// </summary>
    public void ResetParam()
    {
        if (!string.IsNullOrEmpty(field))
        {
            if (scores == null)
                scores = new Dictionary<string, string>();
            scores.Clear();
            scores.Add(field, "0");
            string tag = "" + CooperativeScoreTag + _eventData.league.id + ";" + field;
            BriviTecMultiplayer.Instance.UpdateClanProfileScores(BriviTecMultiplayer.Instance.CurrentPlayer.userName, scores, null, tag);
        }
    }

    private void OnUpdateClanProfileScoresSuccessEvent(RG_ClanProfileScores scores, string tag)
    {
        // Any reply carrying the coop tag counts against the pending requests, including replies
        // meant for other targets; the last one detaches the handlers.
        if (!string.IsNullOrEmpty(tag) && tag.Contains(CooperativeScoreTag))
        {
            if (--_pendingScoreUpdates <= 0)
            {
                _pendingScoreUpdates = 0;
                BriviTecMultiplayer.OnUpdateClanProfileScoresSuccessEvent -= OnUpdateClanProfileScoresSuccessEvent;
                BriviTecMultiplayer.OnUpdateClanProfileScoresFailureEvent -= OnUpdateClanProfileScoresFailureEvent;
            }

            // Only the event's current target handles the reply, even though every attached target
            // counts it.
            if (_eventData.coopTargets.CurrentTarget != null && _eventData.coopTargets.CurrentTarget.ID == this.ID)
            {
                // After the prefix is removed, "L1;wins;True" splits into league id, field and won
                // flag; a reply for another league is ignored.
                string result = tag.Replace(CooperativeScoreTag, string.Empty);


                if (!string.IsNullOrEmpty(result))
                {
                    string[] strs = result.Split(new char[] { ';' });
                    if (strs != null && strs.Length > 1)
                    {
                        if (_eventData.league.id == strs[0].Trim())
                        {
                            Dictionary<string, object> data = scores.ToDictionary();
                            string param = strs[1].Trim();
                            if (data != null && data.ContainsKey(param))
                            {
                                // The reply score replaces _score only when positive, so an empty
                                // or zero reply keeps the last known value.
                                double profileScore = (double)data[param];
                                if (profileScore > 0)
                                {
                                    _score = profileScore;
                                }
                                Debug.LogError("OnUpdateClanProfileScoresSuccessEvent  _score = " + _score);
                            }
                            bool bPlayerWon = false;
                            if (strs.Length > 2 && strs[2] != null)
                            {
                                bPlayerWon = Utility.ParseStrToBool(strs[2]);
                            }

                            // A won match moves a started target to completed, grants the reward
                            // for limit, saves, then raises OnTargetCompleted; any other reply
                            // only saves and refreshes the common data.
                            if (bPlayerWon && IsInProgress)
                            {
                                Status = eStatus.completed;
                                _eventData.FightProgressionData.GiveReward(limit);
                                _eventData.coopTargets.Save();
                                if (OnTargetCompleted != null)
                                {
                                    OnTargetCompleted(this, _score);
                                }
                            }
                            else
                            {
                                _eventData.coopTargets.Save();
                                _eventData.coopTargets.RefreshCommonData();
                            }
                        }
                    }
                }


            }
        }
    }
    /// <summary>
    /// Only releases the pending count and detaches the handlers at zero; the failed increment is
    /// not retried and _score stays as it was.
    /// </summary>
    private void OnUpdateClanProfileScoresFailureEvent(int code, string msg, string tag)
    {
        if (!string.IsNullOrEmpty(tag) && tag.Contains(CooperativeScoreTag))
        {
            if (--_pendingScoreUpdates <= 0)
            {
                _pendingScoreUpdates = 0;
                BriviTecMultiplayer.OnUpdateClanProfileScoresSuccessEvent -= OnUpdateClanProfileScoresSuccessEvent;
                BriviTecMultiplayer.OnUpdateClanProfileScoresFailureEvent -= OnUpdateClanProfileScoresFailureEvent;
            }
        }
    }
}
#endregion
