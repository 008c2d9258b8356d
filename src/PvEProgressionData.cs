/*
 * Tracks a player's progress through a PvE event and turns it into one separator-delimited string
 * and back. The progress covers which episode, difficulty and node is current, each node's status,
 * opponent health, streaks and an optional title offer. InitFromSO builds the episode list from
 * event data, and Load must come after it because Load only fills episodes that already exist.
 * HandlePvEModeProgression runs after a fight: it grants title belts, sends the session to the
 * server and, through UnlockNextNode or UnlockNextNodeBranching, advances the node, grants rewards
 * and marks difficulties and episodes completed. For co-op events, progress waits for score
 * callbacks; two timestamps record what is awaited, and HandleProgressionMismatch moves the node
 * index to the server score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BriviTec;

/// <summary>
/// Holds both saved progress and the event subscriptions that drive it. The constructor attaches
/// handlers to static score, server-error and mismatch events, so an instance keeps receiving them
/// for as long as those static events refer to it.
/// </summary>
[Serializable]

public class PvEProgressionData
{

    /// <summary>
    /// Field separator for Pack and Load. Pack writes it after every field, so a packed string ends
    /// with a separator and Split yields one extra empty entry, which Load never reads.
    /// </summary>
    public const string _stSep = "33;";
    /// <summary>
    /// Separator between packed episodes inside the events field. PackEvents appends it after every
    /// episode, and Load skips the resulting empty trailing entry because it is null-or-empty and
    /// because the loop is bounded by the episode count.
    /// </summary>
    public const string _seaSep = "3;";
    /// <summary>
    /// Score reported to the server. UpdateProgressForPvEEventsPBServer sends it as the session's
    /// from_score, and a won co-op fight passes it to FightProgressionData.UpdateProgress.
    /// ResetProgression sets it back to 0, and Pack does not include it.
    /// </summary>
    public long CurrentScore
    {
        set
        {
            m_currentScore = value;
        }
        get
        {
            return m_currentScore;
        }

    }
    public float NodeStartHealth { get { return m_nodeStartHealth; } set { m_nodeStartHealth = value; } }
    /// <summary>
    /// Load compares this against UNLOCKED by underlying value to decide whether the packed
    /// episodes field is read at all.
    /// </summary>
    public eStatus Status
    {
        get { return m_status; }
        set { m_status = value; }
    }
    public string ID {
        get { return m_id; }
        set { m_id = value; }
    }
    /// <summary>
    /// InitFromSO adds a single episode at index 0 and leaves this at 0. Several methods read
    /// EpisodeData[0] directly rather than going through this index.
    /// </summary>
    public int CurrentEpisodeIndex
    {
        get { return m_currentEpisodeIndex; }
        set { m_currentEpisodeIndex = value; }
    }

    /// <summary>
    /// Node index within the current difficulty. For linear episodes UnlockNextNode advances it and
    /// wraps it to 0 after the last node, while UnlockNextNodeBranching leaves it unchanged.
    /// HandleProgressionMismatch can move it to the server score.
    /// </summary>
    public int CurrentNodeIndex
    {
        get { return m_currentNodeIndex; }
        set { m_currentNodeIndex = value; }
    }

    /// <summary>
    /// -1 means no difficulty is chosen. The constructor and ResetProgression set it, after which
    /// the guarded node methods return false and ResetOpponentHealth returns without work.
    /// HandleNodeReward also casts it to eDifficulty when granting fight shards.
    /// </summary>
    public int CurrentDifficultyIndex
    {
        get { return m_currentDifficultyIndex; }
        set { m_currentDifficultyIndex = value; }
    }

    /// <summary>
    /// Read-only view of the episode list. Before InitFromSO creates it the list is null, which
    /// PackEvents turns into an empty events field.
    /// </summary>
    public List<EpisodeProgressionData> EpisodeData
    {
        get { return m_episodes; }
    }

    /// <summary>
    /// When true, finishing a difficulty starts another iteration: ReplayIterationIndex is
    /// incremented, and UnlockNextNode grants the completion reward only while that index is 0.
    /// InitFromSO sets it from the "canReplaySameDifficulty" entry.
    /// </summary>
    public bool CanReplay
    {
        set { m_bCanReplay = value; }
        get { return m_bCanReplay; }
    }

    /// <summary>
    /// Set by InitFromSO from the "sequentialDifficulty" entry and stored in
    /// m_bUnlockDifficultyOneByOne; only the text "true" in any letter case turns it on.
    /// </summary>
    public bool SequentialDifficulty
    {
        set { m_bUnlockDifficultyOneByOne = value; }
        get { return m_bUnlockDifficultyOneByOne; }
    }
    /// <summary>
    /// Stays -1 until InitFromSO finds a non-empty "teamSlots" entry.
    /// </summary>
    public int ConfigSlotCount
    {
        set
        {
            m_configSlotCount = value;

        }
        get { return m_configSlotCount; }
    }
    /// <summary>
    /// Optional. Pack writes an empty field when it is null, and Load creates a new item only when
    /// that field is non-empty.
    /// </summary>
    public TitleMatchOfferItem TitleOfferItem
    {
        get
        {
            return m_titleOfferItem;
        }
        set
        {
            m_titleOfferItem = value;
        }
    }
    /// <summary>
    /// 0 means no fight-progress score is awaited. OnScoreUpdatedEvent acts on it only while it is
    /// above 0 and the incoming scores.timestamp is at or after it. HandlePvEModeProgression clears
    /// it before a co-op fight is processed, and OnScoreFailure clears it once its time has passed.
    /// </summary>
    public long FightProgressTimeStamp { get; set; }
    /// <summary>
    /// HandlePvEModeProgression sets it to the current GameManager.TimeInSeconds for a co-op event
    /// unless a wait is already pending, so repeated fights keep the earliest time.
    /// OnScoreUpdatedEvent clears it when a matching score at or after it arrives, and
    /// OnScoreFailure clears it once the time has passed.
    /// </summary>
    public long WaitingForTimestamp { get; set; }
    #region Protected Members
    protected string m_id;
    protected eStatus m_status;
    protected List<EpisodeProgressionData> m_episodes;
    protected int m_currentEpisodeIndex;
    protected int m_currentDifficultyIndex;
    protected int m_currentNodeIndex;
    /// <summary>
    /// Win and losing streaks are packed and loaded with the rest. ResetWinStreak and the unlock
    /// methods update the streaks on GameManager's PvECommonData instead of these fields.
    /// </summary>
    protected int m_currentWinStreak;
    protected int m_highestWinStreak;

    protected int m_currentLosingStreak;
    protected int m_highestLosingStreak;

    protected bool m_bCanReplay;
    protected bool m_bUnlockDifficultyOneByOne;
    protected int m_configSlotCount;

    protected TitleMatchOfferItem m_titleOfferItem;

    private bool fightProgressCompleted;

    protected long m_currentScore;
    protected float m_nodeStartHealth;

    protected int m_currentCooptargetIndex;

    /// <summary>
    /// Copy of the flag passed to HandlePvEModeProgression. The asynchronous callbacks
    /// OnScoreUpdatedEvent and OnUpdateExistingEventsDataSuccessEvent finish the node later and
    /// read it to know whether the fight started from node select.
    /// </summary>
    protected bool bFromNodeSelectScreen;
    #endregion

    /// <summary>
    /// Sets starting values, then attaches handlers to static events. Each instance adds its own
    /// handlers, so every live instance reacts to each score update, server error and mismatch.
    /// </summary>
    public PvEProgressionData()
    {
        m_currentEpisodeIndex = m_currentNodeIndex = 0;
        m_highestWinStreak = m_currentWinStreak = m_highestLosingStreak = m_currentLosingStreak = 0;
        m_currentDifficultyIndex = -1;
        m_configSlotCount = -1;
        TitleOfferItem = null;
        CurrentScore = 0;
        NodeStartHealth = 0;
        SequentialDifficulty = false;
        FightProgressTimeStamp = 0;
        EventData.OnScoreUpdatedEvent += OnScoreUpdatedEvent;
        BriviTecMultiplayer.OnUpdateProfileScoresFailureEvent += OnScoreFailure;
        BriviTecMultiplayer.OnServerErrorEvent += OnScoreFailure;
        BriviTecMultiplayer.OnSendSessionFailureEvent += OnScoreFailure;
        FightProgression.OnScoreMismatch += OnScoreMismatch;
    }

    /// <summary>
    /// Removes the handlers the constructor added, then drops the episode list and the title offer.
    /// </summary>
    ~PvEProgressionData()
    {
        EventData.OnScoreUpdatedEvent -= OnScoreUpdatedEvent;
        BriviTecMultiplayer.OnUpdateProfileScoresFailureEvent -= OnScoreFailure;
        BriviTecMultiplayer.OnServerErrorEvent -= OnScoreFailure;
        BriviTecMultiplayer.OnSendSessionFailureEvent -= OnScoreFailure;
        FightProgression.OnScoreMismatch -= OnScoreMismatch;
        if (m_episodes != null)
        {
            m_episodes.Clear();
            m_episodes = null;
        }
        m_titleOfferItem = null;
    }

    /// <summary>
    /// Builds a single active episode at index 0 from data.m_episodeData and also makes that
    /// episode data GameManager's current episode. ALLIANCE_EVENT uses
    /// BattleGroupEpisodeProgressionData and every other mode the base type. Status is reset to
    /// UNLOCKED and progress already held is discarded with the old list, so Load must run after
    /// this.
    /// </summary>
    public void InitFromSO(EventData data, eGameMode a_gameMode)
    {
        m_episodes = new List<EpisodeProgressionData>();
        m_status = eStatus.UNLOCKED;
        GameManager.Instance.CurrentEpisode = data.m_episodeData;
        if (a_gameMode == eGameMode.ALLIANCE_EVENT)
        {
            BattleGroupEpisodeProgressionData battleEpisode = new BattleGroupEpisodeProgressionData();
            battleEpisode.Index = 0;
            battleEpisode.Status = eStatus.ACTIVE;
            battleEpisode.InitFromSO(data.m_episodeData, a_gameMode);
            m_episodes.Add(battleEpisode);
        }
        else
        {
            EpisodeProgressionData progress = new EpisodeProgressionData();
            progress.Index = 0;
            progress.Status = eStatus.ACTIVE;
            progress.InitFromSO(data.m_episodeData, a_gameMode);
            m_episodes.Add(progress);
        }
        // Optional flags read from data.extra; an absent or empty entry leaves the current value.
        // They are written to data.PvEModeData rather than directly to this instance. For example
        // "1" turns CanReplay on, while "0" or "2" turns it off.
        if (data.extra.ContainsKey("canReplaySameDifficulty") && !string.IsNullOrEmpty(data.extra["canReplaySameDifficulty"].ToString()))
        {
            string param = data.extra["canReplaySameDifficulty"].ToString();
            data.PvEModeData.CanReplay = Utility.ParseStrToInt(param, 0) == 1;
        }
        if (data.extra.ContainsKey("teamSlots") && !string.IsNullOrEmpty(data.extra["teamSlots"].ToString()))
        {
            // For example "4" sets ConfigSlotCount to 4.
            string param = data.extra["teamSlots"].ToString();
            data.PvEModeData.ConfigSlotCount = Utility.ParseStrToInt(param, 0);
        }
        if (data.extra.ContainsKey("sequentialDifficulty") && !string.IsNullOrEmpty(data.extra["sequentialDifficulty"].ToString()))
        {
            // Compared as lower-cased text, so "True" or "TRUE" enable it, while "1" or "yes" do
            // not.
            data.PvEModeData.SequentialDifficulty = data.extra["sequentialDifficulty"].ToString().ToLower().Equals("true");
        }                
    }

    /// <summary>
    /// Concatenates each episode's packed form, taking the current difficulty index and PVE_EVENT
    /// mode, with _seaSep after each. With episodes A and B it yields A, _seaSep, B, _seaSep. The
    /// whole result becomes one field of Pack.
    /// </summary>
    public string PackEvents()
    {
        string s = string.Empty;
        if (m_episodes == null)
            return s;
        for (int i = 0; i < m_episodes.Count; i++)
        {
            s += string.Format("{0}{1}", m_episodes[i].Pack(m_currentDifficultyIndex, eGameMode.PVE_EVENT), _seaSep);

        }
        return s;
    }

    /// <summary>
    /// Writes eleven fields, each followed by _stSep, in the fixed order that Load reads them. The
    /// order is: id, status as an int, episode, difficulty and node indexes, current and highest
    /// win streak, current and highest losing streak, the PackEvents text, and the title offer's
    /// packed text (empty when none). CurrentScore, NodeStartHealth, the config flags and the
    /// timestamps are not included.
    /// </summary>
    public string Pack()
    {
        string titleOfferItemData = string.Empty;
        if (TitleOfferItem != null)
        {
            titleOfferItemData = TitleOfferItem.Pack();
        }
        string s = string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}{0}{8}{0}{9}{0}{10}{0}{11}{0}",
            _stSep,
            m_id,
            (int)m_status,
            m_currentEpisodeIndex,
            m_currentDifficultyIndex,
            m_currentNodeIndex,
            m_currentWinStreak,
            m_highestWinStreak,
            m_currentLosingStreak,
            m_highestLosingStreak,
            PackEvents(),
            titleOfferItemData
            );
        return s;
    }

    /// <summary>
    /// Reverses Pack. The first seven fields are required and parsed with Convert.ToInt32, which
    /// throws on non-numeric text. The losing streaks and later fields are read only when present,
    /// so shorter strings still load and fields left out keep their current values. Episode text is
    /// applied only to episodes already in m_episodes, so InitFromSO must come first, and extra
    /// packed episodes are ignored. A null or empty string changes nothing.
    /// </summary>
    public virtual void Load(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] _sep = new string[] { _stSep };
            // StringSplitOptions.None keeps empty fields, so positions stay aligned with Pack's
            // order even when the id or the title offer text is empty.
            string[] sArray = data.Split(_sep, StringSplitOptions.None);
            if (sArray != null)
            {
                int index = 0;
                m_id = Convert.ToString(sArray[index++]);
                m_status = (eStatus)Convert.ToInt32(sArray[index++]);
                m_currentEpisodeIndex = Convert.ToInt32(sArray[index++]);
                m_currentDifficultyIndex = Convert.ToInt32(sArray[index++]);
                m_currentNodeIndex = Convert.ToInt32(sArray[index++]);
                m_currentWinStreak = Convert.ToInt32(sArray[index++]);
                m_highestWinStreak = Convert.ToInt32(sArray[index++]);
                if (sArray.Length > index)
                    m_currentLosingStreak = Utility.ParseStrToInt(sArray[index++], 0);

                if (sArray.Length > index)
                    m_highestLosingStreak = Utility.ParseStrToInt(sArray[index++], 0);

                // The episodes field is read only when the loaded status is UNLOCKED or above by
                // eStatus underlying value.
                if ((int)m_status >= (int)eStatus.UNLOCKED)
                {
                    if (sArray.Length > index)
                    {
                        string[] _sea = new string[] { _seaSep };
                        string[] seasArray = sArray[index++].Split(_sea, StringSplitOptions.None);
                        if (seasArray != null)
                        {
                            // Entry i of the packed list goes to episode i. Empty entries, such as
                            // the one after the trailing _seaSep, are skipped and leave that
                            // episode as it is.
                            for (int i = 0; i < m_episodes.Count; i++)
                            {
                                if (i < seasArray.Length && !string.IsNullOrEmpty(seasArray[i]))
                                {
                                    EpisodeProgressionData destEpisode = m_episodes[i];
                                    destEpisode.Load(seasArray[i], eGameMode.PVE_EVENT);
                                }
                            }
                        }
                    }
                }
                // Last field used. A new TitleMatchOfferItem is created only for non-empty text,
                // so an empty field keeps whatever offer was already set.
                if (sArray.Length > index)
                {
                    if (!string.IsNullOrEmpty(sArray[index]))
                    {
                        TitleOfferItem = new TitleMatchOfferItem();
                        TitleOfferItem.Load(sArray[index]);
                    }
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// Always reads episode 0 regardless of CurrentEpisodeIndex. An out-of-range diffIndex throws
    /// ArgumentOutOfRangeException from the list.
    /// </summary>
    public eStatus GetDifficultyStatus(int diffIndex)
    {
        return m_episodes[0].DifficultyData[diffIndex].Status;
    }

    /// <summary>
    /// Direct lookup through all three indexes with no range checks.
    /// </summary>
    public eStatus GetNodeStatus(int a_episodeIndex, int a_difficultyIndex, int a_nodeIndex)
    {
        return m_episodes[a_episodeIndex].DifficultyData[a_difficultyIndex].Nodes[a_nodeIndex].Status;
    }
    /// <summary>
    /// Marks a node of the current episode and difficulty ACTIVE. The guard requires the episode
    /// and difficulty indexes to be in range and not negative, and the node index to be below the
    /// node count. Otherwise nothing changes and false is returned; for example, right after
    /// construction the difficulty index is -1, so this returns false.
    /// </summary>
    public bool SetNodeActive(int a_nodeIndex)
    {
        if (m_episodes.Count > m_currentEpisodeIndex && m_currentEpisodeIndex > -1 &&
            m_episodes[m_currentEpisodeIndex].DifficultyData.Count > m_currentDifficultyIndex && m_currentDifficultyIndex > -1 &&
            m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes.Count > a_nodeIndex)
        {
            m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[a_nodeIndex].Status = eStatus.ACTIVE;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Uses the same guard as SetNodeActive. Returns true only when the node's status is exactly
    /// ACTIVE, and false both for other statuses and for out-of-range indexes.
    /// </summary>
    public bool GetNodeActive(int a_nodeIndex)
    {
        if (m_episodes.Count > m_currentEpisodeIndex && m_currentEpisodeIndex > -1 &&
          m_episodes[m_currentEpisodeIndex].DifficultyData.Count > m_currentDifficultyIndex && m_currentDifficultyIndex > -1 &&
          m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes.Count > a_nodeIndex)
        {
            return m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[a_nodeIndex].Status == eStatus.ACTIVE;
        }
        return false;
    }

    /// <summary>
    /// Playable means the status lies from UNLOCKED to ACTIVE inclusive by eStatus underlying
    /// value, so the answer depends on how eStatus is numbered. Out-of-range indexes give false, as
    /// in SetNodeActive.
    /// </summary>
    public bool GetNodePlayable(int a_nodeIndex)
    {
        if (m_episodes.Count > m_currentEpisodeIndex && m_currentEpisodeIndex > -1 &&
          m_episodes[m_currentEpisodeIndex].DifficultyData.Count > m_currentDifficultyIndex && m_currentDifficultyIndex > -1 &&
          m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes.Count > a_nodeIndex)
        {
            eStatus _currentStatus = m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[a_nodeIndex].Status;
            return (_currentStatus >= eStatus.UNLOCKED) && (_currentStatus <= eStatus.ACTIVE);
        }
        return false;
    }
    /// <summary>
    /// Sets the status of each node in the list GetInvalidChildren returns for a_nodeIndex on the
    /// definition node a_nodeIndexPrev. That list comes from GameManager's current episode, while
    /// the statuses changed are in this progression data. Entries that are negative, equal to the
    /// chosen node, beyond the node count or null are skipped.
    /// </summary>
    public void SetBranchNodeActiveStatus(int a_nodeIndexPrev, int a_nodeIndex, eStatus a_status)
    {
        EpisodeNode _prevNode = GameManager.Instance.CurrentEpisode.GetDifficulty(CurrentDifficultyIndex).Nodes[a_nodeIndexPrev];

        int i = 0, _countNodes = m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes.Count;
        List<int> _invalidNodeIndexes = _prevNode.GetInvalidChildren(a_nodeIndex);
        for (i = 0; i < _invalidNodeIndexes.Count; ++i)
        {
            if (_invalidNodeIndexes[i] >= 0 && _invalidNodeIndexes[i] != a_nodeIndex && _invalidNodeIndexes[i] < _countNodes)
            {
                if (m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[_invalidNodeIndexes[i]] != null)
                    m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[_invalidNodeIndexes[i]].Status = a_status;
            }
        }
    }

    /// <summary>
    /// Stores one opponent's health on the given difficulty of the current episode. The int cast
    /// truncates toward zero, so 37.8 becomes 37 and -0.5 becomes 0.
    /// </summary>
    public void SetOpponentHealthAfterFight(int diffIndex, int nodeIndex, int fightIndex, int opIndex, float a_health)
    {
        var nodeData = m_episodes[m_currentEpisodeIndex]
                          .DifficultyData[diffIndex]
                          .Nodes[nodeIndex];
        nodeData.FightData[fightIndex].OpponentData[opIndex].m_health = (int)a_health;
    }

    /// <summary>
    /// Returns the saved health for an opponent, falling back to the event definition's starting
    /// health when the save list has no entry at opIndex. With addData true, a new save entry built
    /// from that definition is appended and its health returned. For example, with two saved
    /// entries, asking for opIndex 2 with addData appends the third entry, so later calls read it
    /// from the save list.
    /// </summary>
    public int GetOpponentHealth(int nodeIndex, int fightIndex, int opIndex, bool addData = false)
    {
        List<OpponentSaveData> opData = m_episodes[m_currentEpisodeIndex]
                            .DifficultyData[m_currentDifficultyIndex]
                            .Nodes[nodeIndex]
                            .FightData[fightIndex]
                            .OpponentData;
        if (opData.Count <= opIndex)
        {
            OpponentData orgData = GameManager.Instance.CurrentEvent.m_episodeData.m_difficulty[m_currentDifficultyIndex].Nodes[nodeIndex].m_nodeFightList[fightIndex].m_opponentList[opIndex];
            if (addData == false)
                return orgData.m_health;
            else
            {
                OpponentSaveData saveData = new OpponentSaveData(orgData, orgData.m_health);
                opData.Add(saveData);
                return saveData.m_health;
            }
        }
        return m_episodes[m_currentEpisodeIndex]
                    .DifficultyData[m_currentDifficultyIndex]
                    .Nodes[nodeIndex]
                    .FightData[fightIndex]
                    .OpponentData[opIndex].m_health;
    }

    static Predicate<EpisodeNode> brv;
    /// <summary>
    /// Records a loss on the shared PvECommonData: clears the win streak, increments the losing
    /// streak, and raises the highest losing streak when it is exceeded. With current 2 and highest
    /// 2 the result is current 3 and highest 3. This instance's own streak fields are untouched.
    /// </summary>
    public void ResetWinStreak()
    {
        GameManager.Instance.ProgressionData.PvECommonData.CurrentWinStreak = 0;
        GameManager.Instance.ProgressionData.PvECommonData.CurrentLosingStreak++;
        if (GameManager.Instance.ProgressionData.PvECommonData.HighestLosingStreak
            < GameManager.Instance.ProgressionData.PvECommonData.CurrentLosingStreak)
        {
            GameManager.Instance.ProgressionData.PvECommonData.HighestLosingStreak
                = GameManager.Instance.ProgressionData.PvECommonData.CurrentLosingStreak;
        }
        Debug.Log(" CurrentLosingStreak = " + GameManager.Instance.ProgressionData.PvECommonData.CurrentLosingStreak + " HighestLosingStreak = " + GameManager.Instance.ProgressionData.PvECommonData.HighestLosingStreak);
    }

    /// <summary>
    /// Advances a linear episode by one node after a win and returns true when the difficulty was
    /// finished and the node index wrapped to 0. Branching episodes are handed to
    /// UnlockNextNodeBranching on GameManager's current event data. Passing bSendSession as true
    /// skips the node reward at the wrap point.
    /// </summary>
    public bool UnlockNextNode(bool bFromNodeSelectScreen, bool bSendSession)
    {
        if (GameManager.Instance.CurrentEvent.m_episodeData.m_IsBranchNode == true)
            return GameManager.Instance.CurrentEvent.PvEModeData.UnlockNextNodeBranching(bFromNodeSelectScreen, bSendSession);

        List<EpisodeNode> _traverseNodes = GameManager.Instance.CurrentEvent.m_episodeData.m_difficulty[m_currentDifficultyIndex].Nodes;
        EpisodeNode _currentNode = _traverseNodes[m_currentNodeIndex];
        // Must run before the increment: it marks the node at the old index COMPLETED, publishes
        // that index to PanelMenuEvents.NodeProgressIndex, and turns any other ACTIVE node into
        // LOCKED.
        HandleCurrentActiveNodes();
        m_currentNodeIndex += 1;
        // Only fight, choice and alliance co-op nodes count as wins for the shared streaks; other
        // node types advance without touching them.
        if (_currentNode.m_nodeType == eNodeType.FIGHT_REWARD || _currentNode.m_nodeType == eNodeType.CHOICE_NODE || _currentNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
        {
            GameManager.Instance.ProgressionData.PvECommonData.CurrentLosingStreak = 0;
            GameManager.Instance.ProgressionData.PvECommonData.CurrentWinStreak++;
            if (GameManager.Instance.ProgressionData.PvECommonData.HighestWinStreak < GameManager.Instance.ProgressionData.PvECommonData.CurrentWinStreak)
            {
                GameManager.Instance.ProgressionData.PvECommonData.HighestWinStreak = GameManager.Instance.ProgressionData.PvECommonData.CurrentWinStreak;
            }
        }
        // Past the last node means the difficulty is finished. With five nodes and index 4 the
        // index becomes 5, which is not below the count, so this branch runs. With index 2 it
        // becomes 3, and the else branch unlocks node 3.
        if (_traverseNodes.Count <= m_currentNodeIndex)
        {
            // Steps back to the last node while its reward is handled, then wraps to 0 so the next
            // pass starts from the first node.
            m_currentNodeIndex -= 1;
            if (!bSendSession)
            {
                HandleNodeReward(bFromNodeSelectScreen);
            }
            m_currentNodeIndex = 0;
            m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Status = eStatus.COMPLETED;

            if (GameManager.Instance.IsCompletionRewardCallback == false)//If not proceeding further from event panel.Handles the case while status completion with reward.
            {
                HandleDifficultyReward();
            }
            // Completion reward: granted on every completion when replay is off, and only on
            // iteration 0 when replay is on. When IsCompletionRewardCallback is set,
            // OnUpdateExistingEventsDataSuccessEvent applies the completion rules later instead.
            if ((GameManager.Instance.IsCompletionRewardCallback == false)
                && (GameManager.Instance.CurrentEvent.PvEModeData.CanReplay == false))
            {
                HandleCompeletionReward();
            }
            else if ((GameManager.Instance.IsCompletionRewardCallback == false)
                && (GameManager.Instance.CurrentEvent.PvEModeData.CanReplay == true) 
                && (m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].ReplayIterationIndex == 0))//add for first time completion
            {
                HandleCompeletionReward();
            }


            // The current difficulty is skipped because it was just set COMPLETED. The episode is
            // completed when all other difficulties are too, for co-op events, or when the
            // objective is SINGLE_DIFFICULTY.
            bool bIsAllStatusCompleted = true;
            for (int l = 0; l < m_episodes[m_currentEpisodeIndex].DifficultyData.Count; l++)
            {
                if (CurrentDifficultyIndex == l)
                    continue;
                if (m_episodes[m_currentEpisodeIndex].DifficultyData[l].Status != eStatus.COMPLETED)
                    bIsAllStatusCompleted = false;
            }
            // The reward lists come from GameManager's current episode at the current event's
            // difficulty index. They are reported to RGA even when granting was deferred to the
            // callback.
            EpisodeDifficulty _currentDifObj = GameManager.Instance.CurrentEpisode.m_difficulty[GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex];

            //quest
            if (GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete != null)
                GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete(GameManager.Instance.CurrentMode);

            //RGA episode complete
            RGA.OnEventsEpisodeReward(GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex, Utility.GenerateValidRewardList(_currentDifObj.m_difficultyReward.ItemList));
            RGA.OnEventEpisodeComplete(Utility.GenerateValidRewardList(_currentDifObj.m_difficultyReward.ItemList));

            if (bIsAllStatusCompleted || GameManager.Instance.CurrentEvent.IsCoopEventInEvents || GameManager.Instance.CurrentEvent.pveModeObjective == ePvEEventMode.SINGLE_DIFFICULTY)
            {
                m_episodes[m_currentEpisodeIndex].Status = eStatus.COMPLETED;
            }


            if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
            {
                // Reports 100 when the difficulty is finished.
                RGGameOfWhalesManager.SendUserEventData("PvE_" + GameManager.Instance.CurrentEvent.league.id, "100");
            }
        }
        else
        {
            m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[m_currentNodeIndex].Status = eStatus.UNLOCKED;
            if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
            {
                // Reports progress as an integer percent. Index 3 of 5 nodes gives 3*100/5 = 60,
                // and integer division drops any fraction, so 1 of 3 gives 33.
                RGGameOfWhalesManager.SendUserEventData("PvE_" + GameManager.Instance.CurrentEvent.league.id, (m_currentNodeIndex * 100 / _traverseNodes.Count).ToString());
            }
        }
        // True only on the wrap; HandlePvEModeProgression treats that as the start of a new
        // iteration.
        return (m_currentNodeIndex == 0);
    }

    /// <summary>
    /// Branching counterpart of UnlockNextNode. It completes the current node, unlocks every child
    /// listed in the definition, and appends the node's id to the difficulty's current path; unlike
    /// the linear version it does not change CurrentNodeIndex. Reaching an END_NODE finishes one
    /// path: rewards are granted, the path is recorded as captured and cleared, and the return
    /// value is true.
    /// </summary>
    public bool UnlockNextNodeBranching(bool bFromNodeSelectScreen, bool bSendSession)
    {
        bool bNewIterationStarted = false;
        string _path = string.Empty;

        List<EpisodeNode> _traverseNodes = GameManager.Instance.CurrentEvent.m_episodeData.m_difficulty[m_currentDifficultyIndex].Nodes;
        EpisodeNode _currentNode = _traverseNodes[m_currentNodeIndex];
        m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[m_currentNodeIndex].Status = eStatus.COMPLETED;

        //NodeProgression
        PanelMenuEvents.NodeProgressIndex = CurrentNodeIndex;
        PanelMenuEvents.NodeProgress = true;

        int _childId = -1;
        // Children are unlocked by their index in the progression node list, so every m_childrenID
        // value must be a valid index there or the lookup throws.
        for (int i = 0; i < GameManager.Instance.CurrentEpisode.m_difficulty[m_currentDifficultyIndex].Nodes[CurrentNodeIndex].m_childrenID.Count; i++)
        {
            _childId = GameManager.Instance.CurrentEpisode.m_difficulty[m_currentDifficultyIndex].Nodes[CurrentNodeIndex].m_childrenID[i];
            m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[_childId].Status = eStatus.UNLOCKED;
        }

        m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].UpdateCurrentPath(_currentNode.m_id);
        // Read before the END_NODE branch clears m_CurrentTraversingPath, so the analytics below
        // still receive the finished path.
        _path = m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].m_CurrentTraversingPath;

        if (_currentNode.m_nodeType == eNodeType.FIGHT_REWARD || _currentNode.m_nodeType == eNodeType.CHOICE_NODE || _currentNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
        {
            GameManager.Instance.ProgressionData.PvECommonData.CurrentLosingStreak = 0;
            GameManager.Instance.ProgressionData.PvECommonData.CurrentWinStreak++;
            if (GameManager.Instance.ProgressionData.PvECommonData.HighestWinStreak < GameManager.Instance.ProgressionData.PvECommonData.CurrentWinStreak)
            {
                GameManager.Instance.ProgressionData.PvECommonData.HighestWinStreak = GameManager.Instance.ProgressionData.PvECommonData.CurrentWinStreak;
            }
        }

        // Unlike the linear case, the node reward here is granted regardless of bSendSession.
        // Completing the difficulty's goal also needs every node captured, which can take several
        // paths.
        if (GameManager.Instance.CurrentEpisode.m_difficulty[m_currentDifficultyIndex].Nodes[CurrentNodeIndex].m_eBranchNodeType == eBranchNodeType.END_NODE)
        {
            bNewIterationStarted = true;
            HandleNodeReward(bFromNodeSelectScreen);
            m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Status = eStatus.COMPLETED;
            if (GameManager.Instance.IsCompletionRewardCallback == false)//If not proceeding further from event panel.Handles the case while status completion with reward.
            {
                HandleDifficultyReward();
            }
            m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].UpdateTraversedNode();
            m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].AddNodesCaptured(m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].m_CurrentTraversingPath);
            m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].m_CurrentTraversingPath = string.Empty;

            // Here every difficulty, the current one included, must be COMPLETED and have all its
            // nodes captured.
            bool bIsAllStatusCompleted = true;
            for (int l = 0; l < m_episodes[m_currentEpisodeIndex].DifficultyData.Count; l++)
            {
                if (m_episodes[m_currentEpisodeIndex].DifficultyData[l].Status != eStatus.COMPLETED || !m_episodes[m_currentEpisodeIndex].DifficultyData[l].IsAllNodesCaptured())
                    bIsAllStatusCompleted = false;
            }

            // The completion reward is granted only once all nodes of this difficulty are
            // captured, and only when rewards are not deferred to the callback.
            if (GameManager.Instance.IsCompletionRewardCallback == false && m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].IsAllNodesCaptured())
            {
                HandleCompeletionReward();
            }

            EpisodeDifficulty _currentDifObj = GameManager.Instance.CurrentEpisode.m_difficulty[GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex];

            //quest
            if (GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete != null)
                GameManager.Instance.QuestCallbackSystem.m_onEpisodeComplete(GameManager.Instance.CurrentMode);

            //RGA episode complete
            RGA.OnEventsEpisodeReward(GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex, Utility.GenerateValidRewardList(_currentDifObj.m_difficultyReward.ItemList));
            RGA.OnEventEpisodeComplete(Utility.GenerateValidRewardList(_currentDifObj.m_difficultyReward.ItemList));

            // Co-op events complete the episode at any end node, while SINGLE_DIFFICULTY completes
            // it only once the difficulty's nodes are all captured.
            if (bIsAllStatusCompleted || GameManager.Instance.CurrentEvent.IsCoopEventInEvents || (GameManager.Instance.CurrentEvent.pveModeObjective == ePvEEventMode.SINGLE_DIFFICULTY
                && m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].IsAllNodesCaptured()))
            {
                m_episodes[m_currentEpisodeIndex].Status = eStatus.COMPLETED;
            }
        }
        // Joins the path's node list with "|": nodes 0, 2 and 5 give "0|2|5", and an empty list
        // gives an empty string.
        List<int> _sNodes = m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].GetNodeListFromString(_path);
        string _npath = string.Empty;
        for (int i = 0; i < _sNodes.Count; i++)
        {
            _npath += _sNodes[i].ToString();
            if (i < _sNodes.Count - 1)
            {
                _npath += "|";
            }
        }
        //RGA fight end source branching
        RGA.OnEventsFightEndBranch(m_currentNodeIndex, m_currentDifficultyIndex, _npath);
        if (bNewIterationStarted)
        {
            //RGA branch path complete
            RGA.OnEventBranchPathComplete(m_currentNodeIndex, m_currentDifficultyIndex, _npath);
        }

        if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
        {
            // NodesProgress is scaled by 100 and truncated, so 0.456 is sent as "45".
            RGGameOfWhalesManager.SendUserEventData("PvE_" + GameManager.Instance.CurrentEvent.league.id, ((int)((m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].NodesProgress) * 100)).ToString());
        }

        return bNewIterationStarted;
    }

    /// <summary>
    /// Finds the node that holds the title fight. For branching episodes this is the first END_NODE
    /// in the difficulty's definition, or null if there is none. For linear ones it is the
    /// definition node at the last index of this instance's episode-0 progression nodes, so both
    /// lists must have the same length. Returns null when the event or its episode data is missing.
    /// </summary>
    public EpisodeNode GetEndNodeForTitleFight(int diffIndex, EventData eventData)
    {
        if (eventData == null || eventData.m_episodeData == null)
        {
            return null;
        }
        EpisodeNode LastNode = null;
        if (eventData.m_episodeData.m_IsBranchNode)
        {
            LastNode = eventData.m_episodeData.m_difficulty[diffIndex].Nodes.Find(x =>
            {
                return x.m_eBranchNodeType == eBranchNodeType.END_NODE;
            });
        }
        else
        {
            int arrCount = this.EpisodeData[0].DifficultyData[diffIndex].Nodes.Count;
            LastNode = eventData.m_episodeData.m_difficulty[diffIndex].Nodes[arrCount - 1];
        }
        return LastNode;
    }
    /// <summary>
    /// Closes the node being left: the current node becomes COMPLETED and any node still ACTIVE
    /// becomes LOCKED, while UNLOCKED nodes stay as they are. PanelMenuEvents receives the finished
    /// index and its progress flag.
    /// </summary>
    private void HandleCurrentActiveNodes()
    {
        m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[m_currentNodeIndex].Status = eStatus.COMPLETED;
        PanelMenuEvents.NodeProgressIndex = CurrentNodeIndex;
        PanelMenuEvents.NodeProgress = true;

        for (int i = 0; i < m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes.Count; i++)
        {
            if (m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[i].Status == eStatus.ACTIVE)
            {
                m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Nodes[i].Status = eStatus.LOCKED;
            }
        }
    }

    /// <summary>
    /// Grants the current difficulty's reward list once with multiplier 1, after caching its valid
    /// entries with PanelMenuPlayer. A null or empty list grants nothing. The difficulty is read
    /// from GameManager's current event, not from this instance.
    /// </summary>
    public void HandleDifficultyReward()
    {
        EpisodeDifficulty _currentDifObj = GameManager.Instance.CurrentEpisode.m_difficulty[GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex];
        if (_currentDifObj.m_difficultyReward.ItemList != null && _currentDifObj.m_difficultyReward.ItemList.Count > 0)
        {
            //Cache Difficulty rewards
            PanelMenuPlayer.CacheEarnedRewards(Utility.GenerateValidRewardList(_currentDifObj.m_difficultyReward.ItemList));

            //Grant Difficulty reward
            RewardAnalyser.ProcessRewardList(_currentDifObj.m_difficultyReward.ItemList, 1, "REWARD_PVE");
        }
    }

    /// <summary>
    /// Follows the same pattern for the completion reward and also reports it to RGA. Callers
    /// decide whether a completion qualifies, for example whether it is the first iteration.
    /// </summary>
    public void HandleCompeletionReward()
    {
        EpisodeDifficulty _currentDifObj = GameManager.Instance.CurrentEpisode.m_difficulty[GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex];

        if (_currentDifObj.m_completionReward.ItemList != null && _currentDifObj.m_completionReward.ItemList.Count > 0)
        {
            //Cache Difficulty Completion rewards
            PanelMenuPlayer.CacheEarnedRewards(Utility.GenerateValidRewardList(_currentDifObj.m_completionReward.ItemList));

            //Grant Difficulty Completion reward
            RewardAnalyser.ProcessRewardList(_currentDifObj.m_completionReward.ItemList, 1, "REWARD_PVE");

            //RGA episode complete reward
            RGA.OnEventCompleteReward(GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex, Utility.GenerateValidRewardList(_currentDifObj.m_completionReward.ItemList));
            RGA.OnEventComplete(Utility.GenerateValidRewardList(_currentDifObj.m_completionReward.ItemList));
        }
    }
    /// <summary>
    /// Applies only when the current event's episode data is a BattleGroupEpisodeData. The direct
    /// cast throws InvalidCastException for other types, and a null episode casts to null, in which
    /// case nothing is granted.
    /// </summary>
    public void HandleParticipantReward()
    {
        BattleGroupEpisodeData battleEpisode = (BattleGroupEpisodeData)GameManager.Instance.CurrentEvent.m_episodeData;
        if (battleEpisode != null && battleEpisode.m_participantReward.ItemList != null && battleEpisode.m_participantReward.ItemList.Count > 0)
        {
            //Cache Difficulty Completion rewards
            PanelMenuPlayer.CacheEarnedRewards(Utility.GenerateValidRewardList(battleEpisode.m_participantReward.ItemList));

            //Grant Difficulty Completion reward
            RewardAnalyser.ProcessRewardList(battleEpisode.m_participantReward.ItemList, 1, "REWARD_PVE");

            //RGA episode complete reward
            RGA.OnEventCompleteReward(GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex, Utility.GenerateValidRewardList(battleEpisode.m_participantReward.ItemList));
            RGA.OnEventComplete(Utility.GenerateValidRewardList(battleEpisode.m_participantReward.ItemList));
        }
    }
    public void HandleNodeReward(bool bFromNodeSelect)
    {
        // EMPTY_NODE and REWARD_BOX grant nothing here. FIGHT_EMPTY and REWARD_ONLY nodes, and coop
        // nodes played from node select, grant the node reward. All other nodes grant fight shards
        // and the reward of the current fight.
        var currentNodeType = GameManager.Instance.CurrentEpisodeNode.m_nodeType;
        if (currentNodeType == eNodeType.EMPTY_NODE)
        {
            return;
        }
        if ((currentNodeType == eNodeType.FIGHT_EMPTY || currentNodeType == eNodeType.REWARD_ONLY)
            || (bFromNodeSelect && currentNodeType == eNodeType.ALLIANCE_COOP_NODE))
        {
            if (GameManager.Instance.CurrentEpisodeNode.m_nodeReward.ItemList != null && GameManager.Instance.CurrentEpisodeNode.m_nodeReward.ItemList.Count > 0)
            {
                //Cache Node rewards
                PanelMenuPlayer.CacheEarnedRewards(Utility.GenerateValidRewardList(GameManager.Instance.CurrentEpisodeNode.m_nodeReward.ItemList));

                //Grant node reward 
                RewardAnalyser.ProcessRewardList(GameManager.Instance.CurrentEpisodeNode.m_nodeReward.ItemList, 1, "REWARD_PVE");
            }
            return;
        }
        else if (currentNodeType == eNodeType.REWARD_BOX)
        {
            return;
        }

        // Fight rewards use the node's fight at GameManager's CurrentFightIndex.
        NodeFight _currentFightObj = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex];

        //Grant node shards
        if (_currentFightObj != null)
        {
            // Event shards are granted per fight. The amount depends on the mode and on the
            // difficulty index cast to eDifficulty, so index 1 maps to the eDifficulty member
            // whose value is 1.
            GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.AddGachaShards(GachaType.EVENT_SHARDS, Gacha.GetFightRewardShards(GameManager.Instance.CurrentMode, (eDifficulty)CurrentDifficultyIndex));
            if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
            {
                RGGameOfWhalesManager.Converting("shop", Utility.GetProductId(eItemCategory.GACHA_SHARDS, (int)GachaType.EVENT_SHARDS), Gacha.GetFightRewardShards(GameManager.Instance.CurrentMode, (eDifficulty)CurrentDifficultyIndex), "REWARD_PVE");
            }
        }

        // After a title win, the fight reward uses the product of the active ICC belt multipliers;
        // with one active belt at 1.5, ProcessRewardList receives 1.5. The belt bonus reward is
        // added only while a valid belt for PVE_EVENT remains.
        if (GameManager.Instance.MyPlayerData.IsInterContinentalChampionshipBeltWon)
        {
            float _multiValue = GetActiveBeltMultiplier();
            if (_currentFightObj.m_reward.ItemList != null && _currentFightObj.m_reward.ItemList.Count > 0)
            {
                //Grant node reward  
                RewardAnalyser.ProcessRewardList(_currentFightObj.m_reward.ItemList, _multiValue, "REWARD_PVE");
            }
            if (GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0 && GameManager.Instance.MyPlayerData.ActiveBeltBonus.HasValidBelt(eGameMode.PVE_EVENT))
            {
                if (_currentFightObj.m_beltBonusReward.ItemList != null && _currentFightObj.m_beltBonusReward.ItemList.Count > 0)
                {
                    //Grant node belt reward  
                    RewardAnalyser.ProcessRewardList(_currentFightObj.m_beltBonusReward.ItemList, 1, "REWARD_PVE");
                }
                Debug.Log("ICC_Belt Bonus active with multiplier = " + _multiValue);
            }
        }
        else
        {
            if (_currentFightObj.m_reward.ItemList != null && _currentFightObj.m_reward.ItemList.Count > 0)
            {
                //Grant node reward  
                RewardAnalyser.ProcessRewardList(_currentFightObj.m_reward.ItemList, 1, "REWARD_PVE");
            }
        }
    }

    /// <summary>
    /// Handles session, profile-score and server errors by releasing co-op waits whose time has
    /// passed; a wait whose timestamp is still in the future is kept. The tag's text before the
    /// first ';' is used as the league id. Empty tags, unknown events and non-co-op events are
    /// ignored.
    /// </summary>
    private void OnScoreFailure(int error_code, string error_msg, string tag)
    {
        if (!string.IsNullOrEmpty(tag))
        {
            string league_id = tag.Split(';')[0];
            EventData _event = GameManager.Instance.EventManager.GetEventWRTLeagueID(league_id);
            if (_event != null)
            {
                if (_event.IsCoopEventInEvents || _event.IsCoopEventInAlliance)
                {
                    if (GameManager.TimeInSeconds >= WaitingForTimestamp)
                    {
                        WaitingForTimestamp = 0;
                    }
                    if (GameManager.TimeInSeconds >= FightProgressTimeStamp)
                    {
                        FightProgressTimeStamp = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only while both the node wait and the fight-progress wait are pending; clearing either
    /// one makes it false.
    /// </summary>
    public bool IsRecentlyPlayed
    {
        get
        {
            return (WaitingForTimestamp > 0 && FightProgressTimeStamp > 0);
        }
    }

    /// <summary>
    /// Completes co-op node progression when the server's score for this event's fight leaderboard
    /// arrives. The node advances only if both waits are set, the score is at or after both, and
    /// the leaderboard description equals the event's fight_lb_tag. A second check then realigns
    /// with the server score whenever the fight-progress wait is satisfied. The first branch does
    /// not clear FightProgressTimeStamp when it advances, so both can run for one update.
    /// </summary>
    private void OnScoreUpdatedEvent(EventData eventData, RG_LeaderboardConfig lbConfig, RG_GameScores scores, string tag)
    {
        if (eventData != null && lbConfig != null && scores != null)
        {
            if (eventData.IsCoopEventInEvents || eventData.IsCoopEventInAlliance)
            {
                if (WaitingForTimestamp > 0
                    && scores.timestamp >= WaitingForTimestamp
                    && FightProgressTimeStamp > 0
                    && scores.timestamp >= FightProgressTimeStamp
                    && eventData.fight_lb_tag == lbConfig.description)
                {
                    WaitingForTimestamp = 0;
                    bool bResetReward = false;
                    //Process Node completion 

                    if (GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex < GameManager.Instance.CurrentEvent.FightProgressionData.Fight)
                    {
                        // bSendSession is false, so UnlockNextNode grants the node reward itself
                        // when it wraps. That is why the reward below is given only when no wrap
                        // happened; granting it in both places would pay it twice.
                        if (GameManager.Instance.CurrentEvent.PvEModeData.UnlockNextNode(bFromNodeSelectScreen, false))
                        {
                            if (GameManager.Instance.CurrentEvent.PvEModeData.CanReplay)
                            {
                                GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[CurrentDifficultyIndex].ReplayIterationIndex++;
                            }
                            GameManager.Instance.MyPlayerData.CurrentTeam.ResetCharacters();
                            bResetReward = true;
                        }
                        // Save player health after node failure
                        if (GameManager.Instance.DisablePvEEvntRewardCallBack)
                        {
                            LevelManager.Instance.SavePlayerHealth(true);
                        }
                        // Save Opponent health after node completion
                        LevelManager.Instance.SaveOpponentHealth(true);
                        GameManager.Instance.CurrentEvent.SaveProgress();
                        if (!bResetReward)
                        {
                            HandleNodeReward(bFromNodeSelectScreen);
                        }
                        GameManager.Instance.MySaveData.Save(true, bResetReward);
                        if (bFromNodeSelectScreen)
                        {
                            PanelMenuEvents.NodeProgress = false;
                        }
                        else
                        {
                            LevelManager.Instance.SendPvEEventFightEndRGA();
                        }
                    }
                    else
                    {
                        FightProgressTimeStamp = 0;
                    }

                }
                if (GameManager.Instance.CurrentEvent != null
                && FightProgressTimeStamp > 0
                && eventData.fight_lb_tag == lbConfig.description
                && scores.timestamp >= FightProgressTimeStamp)
                {
                    FightProgressTimeStamp = 0;
                    // Attempt to handle the fight progress data that came in last and had errors.

                    HandleProgressionMismatch(scores);
                }
            }
        }
    }

    /// <summary>
    /// Takes the server score as the target node index and moves local progress to it when either
    /// CurrentNodeIndex or the fight counter differs. Moving back locks the local node and unlocks
    /// the server's node; moving forward marks the local node COMPLETED first. For example, local
    /// index 4 with score 2 locks node 4 and unlocks node 2, and local 1 with score 3 completes
    /// node 1 and unlocks node 3. In the mismatch case the fight counter is then set to the score
    /// and progress saved, even when no node move applies.
    /// </summary>
    private void HandleProgressionMismatch(RG_GameScores scores)
    {
        if (scores.you != null)
        {
            if (GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex != (int)scores.you.score || GameManager.Instance.CurrentEvent.FightProgressionData.Fight != (int)scores.you.score)
            {
                int nodeIndex = (int)scores.you.score;
                int diffIndex = GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex;
                if (GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex > nodeIndex)
                {
                    if (GameManager.Instance.CurrentEvent.m_episodeData.GetDifficulty(diffIndex).Nodes.Count > GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex)

                    {
                        GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].Nodes[GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex].Status = eStatus.LOCKED;
                        GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex = nodeIndex;
                        GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].Nodes[GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex].Status = eStatus.UNLOCKED;
                    }
                }
                else if (GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex < nodeIndex
                    && GameManager.Instance.CurrentEvent.m_episodeData.GetDifficulty(diffIndex).Nodes.Count > nodeIndex)
                {
                    GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].Nodes[GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex].Status = eStatus.COMPLETED;
                    GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex = nodeIndex;
                    GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[diffIndex].Nodes[GameManager.Instance.CurrentEvent.PvEModeData.CurrentNodeIndex].Status = eStatus.UNLOCKED;
                }
                GameManager.Instance.CurrentEvent.FightProgressionData.Fight = (int)scores.you.score;
                GameManager.Instance.CurrentEvent.SaveProgress(); 
            }
        }
    }

    /// <summary>
    /// Raised by FightProgression; delegates so both paths share one realignment.
    /// </summary>
    private void OnScoreMismatch(FightProgression fightProgression, RG_GameScores scores)
    {
        HandleProgressionMismatch(scores);
    }

    /// <summary>
    /// Clears both co-op waits, which also makes IsRecentlyPlayed false.
    /// </summary>
    public void ResetTimeStamps()
    {
        WaitingForTimestamp = 0;
        FightProgressTimeStamp = 0;
    }

    /// <summary>
    /// Runs after a fight in a PvE event. A title fight on a fight, choice or co-op node grants or
    /// extends the PvE ICC belt bonus. With the network available, co-op events hold node
    /// progression until score callbacks arrive, while other events advance the node at once and
    /// save. Returns false only when a non-co-op event's difficulty was just finished, and true
    /// otherwise, including offline, where nothing is saved here.
    /// </summary>
    public bool HandlePvEModeProgression(bool bFromNodeSelectScreen = false)
    {
        this.bFromNodeSelectScreen = bFromNodeSelectScreen;
        // Check if the battle is a special title fight
        if (GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.FIGHT_REWARD
            || GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.CHOICE_NODE
            || GameManager.Instance.CurrentEpisodeNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
        {
            NodeFight _currentFightObj = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[GameManager.Instance.CurrentFightIndex];
            if (FightBase.GetFightTitle(_currentFightObj.m_fightType))
            {
                GameManager.Instance.MyPlayerData.IsInterContinentalChampionshipBeltWon = true;
                Debug.Log(" IsInterContinentalChampionshipBeltWon true ");

                BeltBonus _beltBonus = GameManager.Instance.MyPlayerData.ActiveBeltBonus.GetActiveBelt(eGameMode.PVE_EVENT);
                if (_beltBonus == null)
                {
                    // With no active belt, a new one is added using the configured multiplier and
                    // duration. An existing belt only has its timer set to now plus the duration,
                    // so its multiplier is not stacked.
                    BeltBonus beltBonus = new BeltBonus(eBeltTypes.ICC_Belt, GameManager.Instance.m_gameVariables.PvEBeltBonusConfig.Multiplier, (long)GameManager.Instance.m_gameVariables.PvEBeltBonusConfig.ActiveDuration);
                    GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Add(beltBonus);
                }
                else
                {
                    _beltBonus.BeltTimer.TimeInSeconds = BriviTecMultiplayer.Instance.TimeInSeconds + GameManager.Instance.m_gameVariables.PvEBeltBonusConfig.ActiveDuration;
                }
            }
        }

        //Save Player Progression
        if (GameManager.Instance.IsNetworkAvailable)
        {
            string tag = null;
            bool isCoopFightInAlliance = false;
            // Co-op events: any earlier fight-progress wait is dropped, and a node wait starts if
            // none is pending.
            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsCoopEventInEvents)
            {
                FightProgressTimeStamp = 0;
                if (WaitingForTimestamp == 0)
                {
                    WaitingForTimestamp = GameManager.TimeInSeconds;
                }
                // The node is read from the difficulty that was just played.
                if (GameManager.Instance.CurrentEpisode.GetDifficulty(CurrentDifficultyIndex).Nodes[CurrentNodeIndex].m_nodeType == eNodeType.ALLIANCE_COOP_NODE && !bFromNodeSelectScreen)
                {
                    int fightIndex = GameManager.Instance.CurrentEvent.FightProgressionData.Fight;
                    CooperativeTarget ctarget = GameManager.Instance.CurrentEvent.coopTargets.GetTargetByFightIndex(fightIndex);
                    // The fight counts only if its co-op target is the event's current target; the
                    // score session is then sent with tag "leagueId;True", and the node waits for
                    // the leaderboard. On a mismatch LevelManager is flagged and nothing is sent.
                    if (ctarget != null && GameManager.Instance.CurrentEvent.coopTargets.CurrentTarget.ID == ctarget.ID)
                    {
                        isCoopFightInAlliance = true;
                        tag = string.Format("{0};{1}", GameManager.Instance.CurrentEvent.league.id, true);
                        LevelManager.Instance.SaveOpponentHealth(true);
                        UpdateProgressForPvEEventsPBServer(true, tag);
                    }
                    else
                    {
                        LevelManager.Instance.bUserTargetMismatch = true;
                        isCoopFightInAlliance = true;
                    }
                }
                // In a co-op event, fights other than a counted co-op node only advance the fight
                // counter; OnScoreUpdatedEvent moves the node once the counter is ahead of it.
                if (!isCoopFightInAlliance)
                {
                    GameManager.Instance.CurrentEvent.FightProgressionData.MoveToNextFight();
                }
            }
            else if (GameManager.Instance.CurrentEvent != null)
            {
                // The session is sent only while the event's bIsPlayed is false; otherwise tag
                // stays null.
                if (!GameManager.Instance.CurrentEvent.bIsPlayed)
                {
                    tag = string.Format("{0};{1}", GameManager.Instance.CurrentEvent.league.id, true);
                    UpdateProgressForPvEEventsPBServer(true, tag);
                }
                // isCoopFightInAlliance is always false on this path, so a wrap grants the node
                // reward inside UnlockNextNode.
                if (GameManager.Instance.CurrentEvent.PvEModeData.UnlockNextNode(bFromNodeSelectScreen, isCoopFightInAlliance))
                {
                    // A new iteration also starts for branching episodes whose nodes are not all
                    // captured. Node statuses and opponent data are then reset to the start of the
                    // difficulty.
                    if (GameManager.Instance.CurrentEvent.PvEModeData.CanReplay || (GameManager.Instance.CurrentEvent.m_episodeData.m_IsBranchNode == true && GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[CurrentDifficultyIndex].IsAllNodesCaptured() == false))
                    {
                        GameManager.Instance.CurrentEvent.PvEModeData.EpisodeData[0].DifficultyData[CurrentDifficultyIndex].ReplayIterationIndex++;
                        GameManager.Instance.CurrentEvent.PvEModeData.ResetOpponentHealth();
                    }
                    // With the reward callback on, the difficulty and completion rewards that
                    // UnlockNextNode skipped are granted by
                    // OnUpdateExistingEventsDataSuccessEvent.
                    if (GameManager.Instance.IsCompletionRewardCallback)
                    {
                        BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent += OnUpdateExistingEventsDataSuccessEvent;
                        BriviTecMultiplayer.OnUpdateExistingEventsDataFailureEvent += OnUpdateExistingEventsDataFailureEvent;
                    }
                    GameManager.Instance.MyPlayerData.CurrentTeam.ResetCharacters();
                    GameManager.Instance.CurrentEvent.SaveProgress();
                    return false;
                }
            }
            // Only reached by a non-co-op event whose difficulty did not just finish.
            if (GameManager.Instance.CurrentEvent != null
                && GameManager.Instance.CurrentEvent != null
                && GameManager.Instance.CurrentEvent == GameManager.Instance.CurrentEvent
                && !GameManager.Instance.CurrentEvent.IsCoopEventInEvents
                && !isCoopFightInAlliance)
            {
                // With the reward callback enabled, the node is finished in
                // OnUpdateExistingEventsDataSuccessEvent. Its handlers are attached before
                // SaveProgress(tag), so they are in place when a result for this event arrives.
                if (!GameManager.Instance.DisablePvEEvntRewardCallBack)
                {
                    BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent += OnUpdateExistingEventsDataSuccessEvent;
                    BriviTecMultiplayer.OnUpdateExistingEventsDataFailureEvent += OnUpdateExistingEventsDataFailureEvent;
                    // Save Opponent health after node completion
                    LevelManager.Instance.SaveOpponentHealth(true);
                    GameManager.Instance.CurrentEvent.SaveProgress(tag);
                }
                else
                {
                    // With the reward callback disabled, everything completes here in order:
                    // progress saved, health saved unless the fight started from node select, node
                    // reward granted, data saved, and the fight-end event sent.
                    GameManager.Instance.CurrentEvent.SaveProgress();
                    if (!bFromNodeSelectScreen)
                    {
                        // Save player health after node failure
                        LevelManager.Instance.SavePlayerHealth(true);
                        // Save Opponent health after node completion
                        LevelManager.Instance.SaveOpponentHealth(true);
                    }
                    HandleNodeReward(bFromNodeSelectScreen);
                    GameManager.Instance.MySaveData.Save(true, false);
                    if (!bFromNodeSelectScreen)
                    {
                        LevelManager.Instance.SendPvEEventFightEndRGA();
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reads the tag built in this class, "leagueId;flag"; a tag without ';' leaves the flag false.
    /// For non-co-op events it only detaches both session handlers. For co-op events a false flag
    /// saves health and progress at once, while a true flag feeds CurrentScore into the fight
    /// progress and lets LevelManager check the co-op node.
    /// </summary>
    private void OnSendSessionSuccessEvent(RG_Session session, int index, string tag)
    {
        bool isCoopFightInAlliance = false;
        if (!string.IsNullOrEmpty(tag))
        {
            //tag format
            // eventId;playerWon
            string[] splitTag = tag.Split(';');
            string eventId = tag;
            if (splitTag != null && splitTag.Length > 1)
            {
                eventId = splitTag[0];
                isCoopFightInAlliance = Utility.ParseStrToBool(splitTag[1], false);
            }
        }
        //Process Node completion for non coop fight in alliance
        if (GameManager.Instance.CurrentEvent != null)
        {
            if (!GameManager.Instance.CurrentEvent.IsCoopEventInEvents)
            {
                BriviTecMultiplayer.OnSendSessionSuccessEvent -= OnSendSessionSuccessEvent;
                BriviTecMultiplayer.OnSendSessionFailureEvent -= OnSendSessionFailureEvent;
            }
            else if (isCoopFightInAlliance == false)
            {
                if (GameManager.Instance.DisablePvEEvntRewardCallBack)
                {
                    // Save player health after node failure
                    LevelManager.Instance.SavePlayerHealth(isCoopFightInAlliance);
                }
                // Save Opponent health after node completion
                LevelManager.Instance.SaveOpponentHealth(isCoopFightInAlliance);
                GameManager.Instance.CurrentEvent.SaveProgress();
                GameManager.Instance.MySaveData.Save(true, false);
                LevelManager.Instance.SendPvEEventFightEndRGA();
            }
            else
            {
                // A won co-op fight's damage goes to the clan's target; the leaderboards then confirm the node.
                GameManager.Instance.CurrentEvent.FightProgressionData.UpdateProgress(CurrentScore, true);
                LevelManager.Instance.CheckForUpdateForCoopNode();
            }
        }
    }

    /// <summary>
    /// Detaches both session handlers. OnScoreFailure, attached to the same failure event by the
    /// constructor, stays attached and still handles the co-op waits.
    /// </summary>
    private void OnSendSessionFailureEvent(int errorCode, string errMsg, string tag)
    {
        BriviTecMultiplayer.OnSendSessionSuccessEvent -= OnSendSessionSuccessEvent;
        BriviTecMultiplayer.OnSendSessionFailureEvent -= OnSendSessionFailureEvent;
    }

    #region PvE event Node 
    /// <summary>
    /// Finishes a node once the server has answered the event data update. Only a reply whose tag's
    /// league id matches the current event is handled, and handling detaches both handlers so one
    /// save is answered once. Unless reward callbacks are disabled, player health is saved, and
    /// when the tag's flag is true the node reward is granted and saved. With
    /// IsCompletionRewardCallback set, it then grants the deferred rewards: the difficulty reward
    /// if the difficulty is COMPLETED, and the completion reward by the same rules as the unlock
    /// methods.
    /// </summary>
    private void OnUpdateExistingEventsDataSuccessEvent(Dictionary<string, string> existingEventsData, string tag)
    {
        bool isCoopFightInAlliance = false;
        // For a tag without ';', the whole tag is compared with the league id.
        string eventId = tag;
        if (!string.IsNullOrEmpty(tag))
        {
            //tag format
            // eventId;playerWon
            string[] splitTag = tag.Split(';');
            if (splitTag != null && splitTag.Length > 1)
            {
                eventId = splitTag[0];
                isCoopFightInAlliance = Utility.ParseStrToBool(splitTag[1], false);
            }
        }
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league.id == eventId)
        {
            BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent -= OnUpdateExistingEventsDataSuccessEvent;
            BriviTecMultiplayer.OnUpdateExistingEventsDataFailureEvent -= OnUpdateExistingEventsDataFailureEvent;
            if (!GameManager.Instance.DisablePvEEvntRewardCallBack)
            {
                // Save player health after node failure
                LevelManager.Instance.SavePlayerHealth(isCoopFightInAlliance);
                if (isCoopFightInAlliance)
                {
                    HandleNodeReward(bFromNodeSelectScreen);
                    GameManager.Instance.MySaveData.Save(false, false);
                }
                if (!bFromNodeSelectScreen)
                {
                    LevelManager.Instance.SendPvEEventFightEndRGA();
                }
            }
            if (GameManager.Instance.IsCompletionRewardCallback)
            {
                if (m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].Status == eStatus.COMPLETED)
                {
                    HandleDifficultyReward();
                }

                // Branching episodes need every node captured; linear ones follow the replay rule
                // of UnlockNextNode.
                if (GameManager.Instance.CurrentEvent.m_episodeData.m_IsBranchNode == true
                    && m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].IsAllNodesCaptured())
                {
                    HandleCompeletionReward();
                }
                else if (GameManager.Instance.CurrentEvent.m_episodeData.m_IsBranchNode == false
                    && GameManager.Instance.CurrentEvent.PvEModeData.CanReplay == true 
                    && m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex].ReplayIterationIndex == 0)//add for first time completion
                {
                    HandleCompeletionReward();
                }
                else if (GameManager.Instance.CurrentEvent.m_episodeData.m_IsBranchNode == false 
                    && GameManager.Instance.CurrentEvent.PvEModeData.CanReplay == false)
                {
                    HandleCompeletionReward();
                }
            }
        }
    }
    /// <summary>
    /// Detaches both handlers only when the failed update belongs to the current event; failures
    /// for other events leave them attached.
    /// </summary>
    void OnUpdateExistingEventsDataFailureEvent(int errorCode, string errMsg, string tag)
    {
        // The part of the tag before the first ';' is compared with the league id here.
        if (GameManager.Instance.CurrentEvent != null && !string.IsNullOrEmpty(tag) && GameManager.Instance.CurrentEvent.league.id == tag.Split(';')[0])
        {
            BriviTecMultiplayer.OnUpdateExistingEventsDataSuccessEvent -= OnUpdateExistingEventsDataSuccessEvent;
            BriviTecMultiplayer.OnUpdateExistingEventsDataFailureEvent -= OnUpdateExistingEventsDataFailureEvent;
        }
    }

    /// <summary>
    /// Sends a session carrying CurrentScore for session-based leagues when AsyncGameManager
    /// reports the player is not a guest. The result is always Win, and bPlayerWon only reaches the
    /// default tag, for example "leagueId;False". Nothing is sent when any condition fails or when
    /// no current session exists after SelectOpponent.
    /// </summary>
    public void UpdateProgressForPvEEventsPBServer(bool bPlayerWon, string tag = null)
    {
        if ((AsyncGameManager.GetInstance != null)
             && (AsyncGameManager.GetInstance.IsNoTGuest)
             && (GameManager.Instance.CurrentEvent != null)
             && (GameManager.Instance.CurrentEvent.league.bIsSessionBased))
        {
            // Handlers are removed before being added, so repeated sends leave one subscription
            // each. Removing a handler that is not attached does nothing.
            if (BriviTecMultiplayer.OnSendSessionSuccessEvent != null)
                BriviTecMultiplayer.OnSendSessionSuccessEvent -= OnSendSessionSuccessEvent;

            if (BriviTecMultiplayer.OnSendSessionFailureEvent != null)
                BriviTecMultiplayer.OnSendSessionFailureEvent -= OnSendSessionFailureEvent;

            BriviTecMultiplayer.OnSendSessionSuccessEvent += OnSendSessionSuccessEvent;
            BriviTecMultiplayer.OnSendSessionFailureEvent += OnSendSessionFailureEvent;
            BriviTecMultiplayer.Instance.SelectOpponent(GameManager.DummyOpponent, GameManager.Instance.CurrentEvent.league);
            RG_Session s = BriviTecMultiplayer.Instance.CurrentSession;
            double score = (double)CurrentScore;
            if (s != null)
            {
                s.gameType = GameManager.Instance.CurrentMode.ToString();
                s.result = BriviTecMultiplayer.RG_Result_Type.Win;
                s.from_score = score;
                s.to_score = 0.0d;
                // The session is marked temporary only when PBTempSessionEnabled is exactly 1.
                if (GameManager.Instance.PBTempSessionEnabled == 1)
                {
                    s.bTempSession = true;
                }
                if (string.IsNullOrEmpty(tag))
                {
                    tag = string.Format("{0};{1}", GameManager.Instance.CurrentEvent.league.id, bPlayerWon);
                }
                Debug.LogError(" Sendsession with  score = " + score + " tag = " + tag);
                BriviTecMultiplayer.Instance.SendSession(s, tag);
            }
        }
    }

    #endregion
    /// <summary>
    /// Returns the current difficulty to its starting state and clears the difficulty choice. The
    /// guard returns without change when episodes or difficulty data are missing or the index is
    /// past the end. Linear episodes restart at node 0 while branching ones keep their node index;
    /// co-op events also reset fight progress, and the result is saved.
    /// </summary>
    public virtual void ResetProgression()
    {
        if (m_episodes == null || m_episodes.Count <= m_currentEpisodeIndex || m_episodes[m_currentEpisodeIndex].DifficultyData == null || m_episodes[m_currentEpisodeIndex].DifficultyData.Count <= m_currentDifficultyIndex)
            return;

        // Must run before the index becomes -1, because ResetOpponentHealth returns at once for a
        // negative index.
        ResetOpponentHealth();
        if (!GameManager.Instance.CurrentEvent.m_episodeData.m_IsBranchNode)
        {
            m_currentNodeIndex = 0;
        }
        m_currentDifficultyIndex = -1;
        CurrentScore = 0;
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsCoopBased)
        {
            GameManager.Instance.CurrentEvent.FightProgressionData.ResetProgress();
        }
        GameManager.Instance.CurrentEvent.SaveProgress();
    }
    /// <summary>
    /// Turns the first fight of the title fight's end node back into a plain type. 1v1 title
    /// becomes 1v1, tag title and 2v2 mixed tag become tag, and 3v3 tag title becomes 3v3 tag. The
    /// change is made on the event definition node itself, so later reads of that node see the
    /// plain type. The checks run in order on the updated value, and no result matches a later
    /// check, so at most one change happens.
    /// </summary>
    public void ResetTitleFight(int diffIndex, EventData eventData)
    {
        EpisodeNode LastNode = GetEndNodeForTitleFight(diffIndex, eventData);
        if (LastNode != null)
        {
            if (LastNode.m_nodeFightList.Count > 0 && LastNode.m_nodeFightList[0].m_fightType == eFightType.FIGHT_1v1_TITLE)
            {
                LastNode.m_nodeFightList[0].m_fightType = eFightType.FIGHT_1v1;
            }
            if (LastNode.m_nodeFightList.Count > 0 && LastNode.m_nodeFightList[0].m_fightType == eFightType.FIGHT_TAG_TITLE)
            {
                LastNode.m_nodeFightList[0].m_fightType = eFightType.FIGHT_TAG;
            }
            if (LastNode.m_nodeFightList.Count > 0 && LastNode.m_nodeFightList[0].m_fightType == eFightType.FIGHT_3v3_TAG_TITLE)
            {
                LastNode.m_nodeFightList[0].m_fightType = eFightType.FIGHT_3v3_TAG;
            }
            if (LastNode.m_nodeFightList.Count > 0 && LastNode.m_nodeFightList[0].m_fightType == eFightType.FIGHT_2v2_MIX_TAG)
            {
                LastNode.m_nodeFightList[0].m_fightType = eFightType.FIGHT_TAG;
            }
        }
        else
        {
            Debug.LogError("Invalid last node");
        }
    }
    /// <summary>
    /// Resets the current difficulty's progress. It clears the traversing path, sets node 0 ACTIVE
    /// and every other node LOCKED, and resets the saved opponent data. Does nothing without a
    /// valid, non-negative difficulty index.
    /// </summary>
    public void ResetOpponentHealth()
    {
        if (m_episodes == null || m_episodes.Count <= m_currentEpisodeIndex || m_episodes[m_currentEpisodeIndex].DifficultyData == null || m_episodes[m_currentEpisodeIndex].DifficultyData.Count <= m_currentDifficultyIndex || m_currentDifficultyIndex < 0)
            return;

        DifficultyProgressionData diffProgressionObj = m_episodes[m_currentEpisodeIndex].DifficultyData[m_currentDifficultyIndex];
        EpisodeDifficulty diffObj = GameManager.Instance.CurrentEvent.m_episodeData.GetDifficulty(m_currentDifficultyIndex);

        diffProgressionObj.m_CurrentTraversingPath = string.Empty;
        for (int i = 0; i < diffProgressionObj.Nodes.Count; i++)
        {
            if (i == 0)
            {
                diffProgressionObj.Nodes[i].Status = eStatus.ACTIVE;
            }
            else
            {
                diffProgressionObj.Nodes[i].Status = eStatus.LOCKED;
            }
            diffProgressionObj.ResetOpponentData();
        }
    }

    /// <summary>
    /// Multiplies the multipliers of active ICC belts in list order, stops at the first inactive
    /// belt and removes it; belts after it are not counted in this call. Active ICC belts of 1.5
    /// and 2 give 3. A belt of 1.5, then an expired one, then 2 gives 1.5 and removes the expired
    /// one. An empty list gives 1.
    /// </summary>
    private float GetActiveBeltMultiplier()
    {
        // The inactive belt's position is remembered and removed only after the loop, because
        // changing a List during foreach throws.
        int _invalidBeltIndx = -1, _index = 0;
        float _multiplier = 1f;
        if (GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0)
        {
            foreach (BeltBonus belt in GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList)
            {
                if (belt.IsActive() == false)
                {
                    _invalidBeltIndx = _index;
                    break;
                }
                else if (belt.BeltType == eBeltTypes.ICC_Belt)
                {
                    _multiplier *= belt.Multiplier;
                }
                _index++;
            }
            if (_invalidBeltIndx != -1)
                GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.RemoveAt(_invalidBeltIndx);
        }
        else
            Debug.Log(" Belt reward won. Bonus list empty over");
        return _multiplier;
    }
}
