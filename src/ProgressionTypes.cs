/*
 * Holds the node, progression and save types of story and event play, and the text formats they
 * are stored in. Season, episode and difficulty progression nest inside each other. Each Pack
 * joins its fields and its children's packs with its own separator, and each Load reads them back
 * by position into children that InitFromSO must already have built, since Load never creates
 * missing entries. PlayerSaveData gathers the player and progression packs into one JSON object in
 * the player prefs and uploads a copy with the teams, which Restore writes back. The template and
 * narration classes are plain serialized fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One node of an episode difficulty: its type, fights, reward, entry rules and dynamic ability.
/// Links to other nodes (ids, children, parents, positions) come from the episode's link data.
/// </summary>
public class EpisodeNode
{
    /// <summary>
    /// Split on this separator only, so a nested pack such as a fight's stays one token as long as
    /// it never contains this string.
    /// </summary>
    private const string _sep = "4;";
    public int m_id;
    public eNodeType m_nodeType;
    public List<NodeFight> m_nodeFightList = new List<NodeFight>();
    public Reward m_nodeReward = new Reward();
    public EntryEligibilty m_entryEligibility = new EntryEligibilty();
    public DynamicAbility m_dynamicAbility = new DynamicAbility();
    public bool m_isDynamicAbilityLoaded;
    /// <summary>
    /// Packed and loaded with the node; -1 is both its initial value and the fallback Load passes
    /// when parsing it.
    /// </summary>
    public int OverridenTraversalCost = -1;
    public List<int> m_childrenID = new List<int>();
    public List<int> m_parentID = new List<int>();
    public List<EpisodeNode> m_children = new List<EpisodeNode>();
    public List<EpisodeNode> m_parents = new List<EpisodeNode>();
    public Vector2 m_positions;
    public eBranchNodeType m_eBranchNodeType;

    /// <summary>
    /// A node counts as linked when it has at least one child id or parent id.
    /// </summary>
    public bool BranchValid { get { return m_childrenID.Count > 0 || m_parentID.Count > 0; } }

    /// <summary>
    /// Node types that hold a fight.
    /// </summary>
    public static bool GetNodeFight(eNodeType type)
    {
        return type == eNodeType.FIGHT || type == eNodeType.FIGHT_REWARD || type == eNodeType.FIGHT_EMPTY || type == eNodeType.CHOICE_NODE
            || type == eNodeType.INTERFERENCE || type == eNodeType.ALLIANCE_COOP_NODE;
    }

    public void Init()
    {
        // Runs the probability step and then the cash variance step on the node's reward and on
        // every fight's reward; a second call applies both steps again.
        m_nodeReward.ApplyProbabilityToReward();
        m_nodeReward.ApplyVarianceToCashRewards();
        foreach (NodeFight fight in m_nodeFightList)
        {
            fight.m_reward.ApplyProbabilityToReward();
            fight.m_reward.ApplyVarianceToCashRewards();
        }
    }

    /// <summary>
    /// Each fight gets the node index and its own position, and SetFightType runs before
    /// GetSelectedFight so the opponents set up belong to the chosen fight.
    /// </summary>
    public void SetFights(int nodeIndex)
    {
        for (int i = 0; i < m_nodeFightList.Count; i++)
        {
            m_nodeFightList[i].SetFightType(nodeIndex, i);
            m_nodeFightList[i].GetSelectedFight().InitAllOpponents();
        }
    }

    public OpponentData GetOpponent(int fightIndex, int opponentIndex)
    {
        // Out-of-range indexes on either level return null instead of throwing.
        if (fightIndex < 0 || fightIndex >= m_nodeFightList.Count) return null;
        List<OpponentData> list = m_nodeFightList[fightIndex].m_opponentList;
        return opponentIndex >= 0 && opponentIndex < list.Count ? list[opponentIndex] : null;
    }

    public List<OpponentData> GetAllOpponentsList()
    {
        List<OpponentData> list = new List<OpponentData>();
        foreach (NodeFight fight in m_nodeFightList) list.AddRange(fight.m_opponentList);
        return list;
    }

    /// <summary>
    /// The children of this node other than the one taken: the branches left behind.
    /// </summary>
    public List<int> GetInvalidChildren(int nodeIndex)
    {
        // Compares ids, so nodeIndex must be the id of the chosen child: children [2,3,4] with 3
        // taken give [2,4].
        return m_childrenID.FindAll(x => x != nodeIndex);
    }

    public DynamicAbilityGroup GetAbility()
    {
        // Only the first ability group is used; null when the dynamic ability is not valid.
        return m_dynamicAbility.GetValid() ? m_dynamicAbility.m_abilityGroupList[0] : null;
    }

    public EntryEligibilty GetEligibility() { return m_entryEligibility; }
    public bool GetEligibilityValid() { return m_entryEligibility.GetValid(); }
    public string GetEligibilityInfo(bool gate) { return m_entryEligibility.GetEligibilityInfo(gate); }
    public bool GetEligible(CharacterDetails character) { return m_entryEligibility.GetEligible(character); }
    public bool GetEligible(List<CharacterDetails> characters, bool gate, out string info)
    {
        return m_entryEligibility.GetEligible(characters, gate, out info);
    }

    /// <summary>
    /// With a gender rule, every character of the team must meet it.
    /// </summary>
    public bool GetEligibleGender(List<CharacterDetails> characters)
    {
        List<eMoveGender> genders = m_entryEligibility.moveGender;
        if (genders == null || genders.Count == 0) return true;
        // Each character must match at least one listed gender, so with rules [A,B] a character
        // matching only B passes. A null character fails, and an empty team passes.
        return characters.TrueForAll(c => c != null && genders.Exists(g => c.GetCharacterGender(g)));
    }

    public string Pack()
    {
        // Layout: node type, traversal cost and fight count, then each fight's pack, the count and
        // packs of the valid reward items, the eligibility data and the dynamic ability, with
        // every token ended by the separator.
        string data = string.Format("{0}{1}{2}{1}{3}{1}", (int)m_nodeType, _sep, OverridenTraversalCost, m_nodeFightList.Count);
        foreach (NodeFight fight in m_nodeFightList) data += fight.Pack() + _sep;
        // Only the items the filter keeps are counted and written, so Load rebuilds the reward
        // from those alone.
        List<RewardItem> items = Utility.GenerateValidRewardList(m_nodeReward.ItemList);
        data += items.Count + _sep;
        foreach (RewardItem item in items) data += item.Pack() + _sep;
        data += m_entryEligibility.PackEntryData() + _sep;
        data += m_dynamicAbility.PackData() + _sep;
        return data;
    }

    public void Load(string data)
    {
        if (string.IsNullOrEmpty(data)) return;
        string[] tokens = data.Split(new string[] { _sep }, StringSplitOptions.None);
        int index = 0;
        // Reads tokens in Pack's order. Past the end it yields an empty string instead of
        // throwing, so short data hands empty text to the remaining parsers.
        Func<string> next = () => index < tokens.Length ? tokens[index++] : string.Empty;
        m_nodeType = (eNodeType)Utility.ParseStrToInt(next(), 0);
        OverridenTraversalCost = Utility.ParseStrToInt(next(), -1);
        int count = Utility.ParseStrToInt(next(), 0);
        // Lists and sub-objects are replaced, not appended to, so a node loaded twice keeps
        // nothing of its earlier fights or rewards.
        m_nodeFightList = new List<NodeFight>();
        for (int i = 0; i < count; i++)
        {
            NodeFight fight = new NodeFight();
            fight.Load(next());
            m_nodeFightList.Add(fight);
        }
        count = Utility.ParseStrToInt(next(), 0);
        m_nodeReward = new Reward();
        for (int i = 0; i < count; i++)
        {
            RewardItem item = new RewardItem();
            item.Load(next());
            m_nodeReward.AddRewardToList(item);
        }
        m_entryEligibility = new EntryEligibilty();
        m_entryEligibility.LoadEntryData(next());
        m_dynamicAbility = new DynamicAbility();
        m_dynamicAbility.LoadData(next());
    }
}
/// <summary>
/// Progress through one difficulty of an episode: the state of each node, the path being walked,
/// the path walked last time, the nodes captured over all runs and how often it was completed.
/// </summary>
public class DifficultyProgressionData
{
    private const string _sep = "dp;";
    public int Index;
    public eStatus Status;
    public List<NodeProgressionData> Nodes = new List<NodeProgressionData>();
    public string m_CurrentTraversingPath = string.Empty;
    public string m_TraversedPath = string.Empty;
    public List<int> m_NodesCaptured = new List<int>();
    public int ReplayIterationIndex;
    public bool Completion100RwdsGiven, m_Completion100RwdGivenNow;

    public void InitFromSO(EpisodeData epData, int diffIndex, ref List<eCharacterNames> recentCharacters, eGameMode mode, int storyIndex = -1)
    {
        Index = diffIndex;
        Nodes = new List<NodeProgressionData>();
        for (int i = 0; i < epData.m_difficulty[diffIndex].Nodes.Count; i++)
        {
            NodeProgressionData node = new NodeProgressionData();
            node.Index = i;
            // The first node opens as UNLOCKED in PVP events and ACTIVE elsewhere; all others
            // start LOCKED.
            node.Status = i == 0 ? (mode == eGameMode.PVP_EVENT ? eStatus.UNLOCKED : eStatus.ACTIVE) : eStatus.LOCKED;
            // The same recentCharacters list is passed by reference to every node, and by
            // EpisodeProgressionData to every difficulty, so any change one node makes carries to
            // the next. The story index is passed only in story mode with an index of zero or
            // more.
            if (mode == eGameMode.STORY_MODE && storyIndex > -1) node.InitFromSO(epData, diffIndex, i, ref recentCharacters, mode, storyIndex);
            else node.InitFromSO(epData, diffIndex, i, ref recentCharacters, mode);
            Nodes.Add(node);
        }
    }

    /// <summary>
    /// Adds a node id to the path walked in this difficulty, e.g. "0|1|3".
    /// </summary>
    public void UpdateCurrentPath(int nodeId)
    {
        // The separator goes only between ids: a first call with 0 gives "0", and the next with 1
        // gives "0|1".
        m_CurrentTraversingPath += (string.IsNullOrEmpty(m_CurrentTraversingPath) ? string.Empty : "|") + nodeId;
    }

    public List<int> GetNodeListFromString(string path)
    {
        List<int> list = new List<int>();
        if (string.IsNullOrEmpty(path)) return list;
        // Empty segments are skipped, so "0||3" and "0|3|" both give [0, 3].
        foreach (string id in path.Split('|'))
            if (!string.IsNullOrEmpty(id)) list.Add(Utility.ParseStrToInt(id, 0));
        return list;
    }

    /// <summary>
    /// The path of the run in progress, else the path of the last run.
    /// </summary>
    public List<int> GetTraversedPathNodeList()
    {
        return GetNodeListFromString(string.IsNullOrEmpty(m_CurrentTraversingPath) ? m_TraversedPath : m_CurrentTraversingPath);
    }

    /// <summary>
    /// Copies the current path into the traversed one; the current path stays until
    /// ResetDifficultyProgression clears it.
    /// </summary>
    public void UpdateTraversedNode() { m_TraversedPath = m_CurrentTraversingPath; }

    public void AddNodesCaptured(string path)
    {
        // Ids already captured are skipped, so replaying the same path adds nothing.
        foreach (int id in GetNodeListFromString(path))
            if (!m_NodesCaptured.Contains(id)) m_NodesCaptured.Add(id);
    }

    public int NodesCaptured { get { return m_NodesCaptured.Count; } }
    public int NodesCount { get { return Nodes.Count; } }
    public float NodesProgress
    {
        // Captured ids over node count, capped at 1: 3 of 4 nodes give 0.75. An empty node list
        // gives 0 instead of dividing by zero.
        get { return Nodes.Count == 0 ? 0f : Math.Min(1f, (float)m_NodesCaptured.Count / Nodes.Count); }
    }

    public float GetProgressTotal() { return NodesProgress; }

    public bool IsAllNodesCaptured()
    {
        // An empty node list returns false, although TrueForAll alone would return true.
        return Nodes.Count > 0 && Nodes.TrueForAll(x => m_NodesCaptured.Contains(x.Index));
    }

    /// <summary>
    /// Back to the start of a run: first node active, the others locked, no path, each opponent at full health.
    /// </summary>
    public void ResetDifficultyProgression()
    {
        // m_TraversedPath and m_NodesCaptured are kept, so the last path and the overall capture
        // progress survive the reset.
        m_CurrentTraversingPath = string.Empty;
        for (int i = 0; i < Nodes.Count; i++) Nodes[i].Status = i == 0 ? eStatus.ACTIVE : eStatus.LOCKED;
        ResetOpponentData();
    }

    public void ResetOpponentData()
    {
        // Only nodes that hold fight data are reset.
        for (int i = 0; i < Nodes.Count; i++)
            if (Nodes[i].FightData != null) Nodes[i].ResetOpponentData(Index, i);
    }

    public string Pack()
    {
        // Eight header tokens come first: index, status, current path, traversed path, captured
        // ids joined with "|", replay index, the completion flag as 1 or 0, and the node count.
        // Each node's pack follows, and Load reads them back by the same positions.
        string data = string.Join(_sep, new string[] { Index.ToString(), ((int)Status).ToString(), m_CurrentTraversingPath, m_TraversedPath,
            string.Join("|", m_NodesCaptured), ReplayIterationIndex.ToString(), Completion100RwdsGiven ? "1" : "0", Nodes.Count.ToString() }) + _sep;
        foreach (NodeProgressionData node in Nodes) data += node.Pack() + _sep;
        return data;
    }

    /// <summary>
    /// Restores the nodes that InitFromSO built, by position.
    /// </summary>
    public void Load(string data)
    {
        if (string.IsNullOrEmpty(data)) return;
        string[] t = data.Split(new string[] { _sep }, StringSplitOptions.None);
        // Data with fewer than the eight header tokens is ignored and the current state kept.
        if (t.Length < 8) return;
        Index = Utility.ParseStrToInt(t[0], Index);
        Status = (eStatus)Utility.ParseStrToInt(t[1], 0);
        m_CurrentTraversingPath = t[2];
        m_TraversedPath = t[3];
        m_NodesCaptured = GetNodeListFromString(t[4]);
        ReplayIterationIndex = Utility.ParseStrToInt(t[5], 0);
        // m_Completion100RwdGivenNow is not packed, so it keeps its in-memory value.
        Completion100RwdsGiven = t[6] == "1";
        int count = Utility.ParseStrToInt(t[7], 0);
        // Nodes are matched by position to the list InitFromSO built; saved nodes beyond that
        // list, or beyond the tokens present, are skipped.
        for (int i = 0; i < count && i < Nodes.Count && 8 + i < t.Length; i++)
        {
            if (Nodes[i].FightData == null) Nodes[i].FightData = new List<FightSaveData>();
            Nodes[i].Load(t[8 + i]);
        }
    }
}

/// <summary>
/// Progress through one episode: its status and each difficulty's progress.
/// </summary>
public class EpisodeProgressionData
{
    private const string _sep = "ep;";
    public int Index;
    private eStatus m_status;
    public eStatus StatusPrev;
    /// <summary>
    /// Every assignment through Status stores the old value in StatusPrev, so comparing the two
    /// shows the last change.
    /// </summary>
    public eStatus Status { get { return m_status; } set { StatusPrev = m_status; m_status = value; } }
    public List<DifficultyProgressionData> DifficultyData = new List<DifficultyProgressionData>();

    public virtual void InitFromSO(EpisodeData epData, eGameMode a_gameMode)
    {
        DifficultyData = new List<DifficultyProgressionData>();
        List<eCharacterNames> recent = new List<eCharacterNames>();
        // The story index is looked up only in story mode with a story manager present; otherwise
        // -1 is passed.
        int storyIndex = a_gameMode == eGameMode.STORY_MODE && GameManager.Instance.StoryModeMgr != null ? GameManager.Instance.StoryModeMgr.StoryIndex : -1;
        for (int i = 0; i < epData.m_difficulty.Count; i++)
        {
            DifficultyProgressionData diff = new DifficultyProgressionData();
            diff.InitFromSO(epData, i, ref recent, a_gameMode, storyIndex);
            // Only the first difficulty starts active.
            diff.Status = i == 0 ? eStatus.ACTIVE : eStatus.LOCKED;
            DifficultyData.Add(diff);
        }
    }

    public float GetProgressTotal()
    {
        if (DifficultyData.Count == 0) return 0f;
        float total = 0f;
        foreach (DifficultyProgressionData d in DifficultyData) total += d.GetProgressTotal();
        // Unweighted average: difficulties at 1.0 and 0.5 give 0.75, whatever their node counts.
        return total / DifficultyData.Count;
    }

    public string Pack(int index, eGameMode currentMode)
    {
        // Layout: index, status and difficulty count, then each difficulty's pack, every token
        // ended by the separator.
        string data = string.Format("{0}{1}{2}{1}{3}{1}", Index, _sep, (int)m_status, DifficultyData.Count);
        foreach (DifficultyProgressionData d in DifficultyData) data += d.Pack() + _sep;
        return data;
    }

    public void Load(string data, eGameMode currentMode)
    {
        if (string.IsNullOrEmpty(data)) return;
        string[] tokens = data.Split(new string[] { _sep }, StringSplitOptions.None);
        if (tokens.Length < 3) return;
        Index = Utility.ParseStrToInt(tokens[0], Index);
        // Both fields get the same value, so a freshly loaded episode shows no status change.
        m_status = StatusPrev = (eStatus)Utility.ParseStrToInt(tokens[1], 0);
        int count = Utility.ParseStrToInt(tokens[2], 0);
        // Difficulties load by position into those already built; extra saved ones are dropped.
        for (int i = 0; i < count && i < DifficultyData.Count && 3 + i < tokens.Length; i++) DifficultyData[i].Load(tokens[3 + i]);
    }
}

/// <summary>
/// Progress through one story season: its episodes and the completion rewards given.
/// </summary>
public class SeasonProgressionData
{
    private const string _sep = "sp;";
    public int Index;
    private eStatus m_status;
    public eStatus StatusPrev;
    public List<EpisodeProgressionData> Episodes = new List<EpisodeProgressionData>();
    public bool CompletionRwdsGiven, Completion100RwdsGiven;
    public bool m_CompletionRwdGivenNow, m_Completion100RwdGivenNow;
    public TitleMatchOfferItem TitleOfferItem;

    public eStatus Status { get { return m_status; } set { StatusPrev = m_status; m_status = value; } }

    /// <summary>
    /// Builds the progress of each episode of the season; the first episode of an active season
    /// starts active.
    /// </summary>
    public void InitFromSO(int seasonIndex, eGameMode a_gameMode, int activeSeasonIndex = 0, int storyIndex = -1)
    {
        Episodes = new List<EpisodeProgressionData>();
        List<EpisodeData> episodes = GameManager.Instance.StoryModeMgr.GetStory(storyIndex).SeasonList[seasonIndex]._EpisodeData;
        for (int k = 0; k < episodes.Count; k++)
        {
            EpisodeProgressionData ep = new EpisodeProgressionData();
            ep.Index = k;
            ep.InitFromSO(episodes[k], a_gameMode);
            // The first episode is active only when this season's status is already ACTIVE, so
            // Status has to be set before this call.
            ep.Status = (k == 0 && m_status == eStatus.ACTIVE) ? eStatus.ACTIVE : eStatus.LOCKED;
            Episodes.Add(ep);
        }
    }

    public EpisodeProgressionData GetEpisodeData(int index)
    {
        return index >= 0 && index < Episodes.Count ? Episodes[index] : null;
    }

    public float GetProgressTotal()
    {
        if (Episodes.Count == 0) return 0f;
        float total = 0f;
        foreach (EpisodeProgressionData e in Episodes) total += e.GetProgressTotal();
        // An average of episode averages: episodes at 1.0 and 0.0 give 0.5.
        return total / Episodes.Count;
    }

    public bool IsAllNodesCaptured()
    {
        // Needs every difficulty of every episode fully captured; a season with no episodes gives
        // false.
        return Episodes.Count > 0 && Episodes.TrueForAll(e => e.DifficultyData.TrueForAll(d => d.IsAllNodesCaptured()));
    }

    public string Pack(int storyIndex)
    {
        // Layout: index, status, the two reward flags as 1 or 0, and the episode count, then each
        // episode's pack. The Now flags and TitleOfferItem are not packed.
        string data = string.Format("{0}{1}{2}{1}{3}{1}{4}{1}{5}{1}", Index, _sep, (int)m_status, CompletionRwdsGiven ? 1 : 0, Completion100RwdsGiven ? 1 : 0, Episodes.Count);
        foreach (EpisodeProgressionData e in Episodes) data += e.Pack(e.Index, eGameMode.STORY_MODE) + _sep;
        return data;
    }

    /// <summary>
    /// Restores the season; saved episodes beyond the built ones are rebuilt from the current
    /// season list.
    /// </summary>
    public void Load(string data, int storyIndex, int seasonIndex)
    {
        if (string.IsNullOrEmpty(data)) return;
        string[] tokens = data.Split(new string[] { _sep }, StringSplitOptions.None);
        // Data with fewer than the five header tokens leaves the season unchanged.
        if (tokens.Length < 5) return;
        Index = Utility.ParseStrToInt(tokens[0], seasonIndex);
        m_status = StatusPrev = (eStatus)Utility.ParseStrToInt(tokens[1], 0);
        CompletionRwdsGiven = tokens[2] == "1";
        Completion100RwdsGiven = tokens[3] == "1";
        int count = Utility.ParseStrToInt(tokens[4], 0);
        for (int i = 0; i < count && 5 + i < tokens.Length; i++)
        {
            // Only episodes already built are loaded; the saved count and the tokens present also
            // bound the loop.
            if (i < Episodes.Count) Episodes[i].Load(tokens[5 + i], eGameMode.STORY_MODE);
        }
    }
}
/// <summary>
/// Which tutorials the player has finished.
/// </summary>
public class TutorialProgressionData
{
    private List<eTutorial> m_completed = new List<eTutorial>();

    public bool GetTutorialComplete(eTutorial tutorial) { return m_completed.Contains(tutorial); }
    public void SetTutorialComplete(eTutorial tutorial)
    {
        // NONE is never recorded, and duplicates are ignored.
        if (tutorial != eTutorial.NONE && !m_completed.Contains(tutorial)) m_completed.Add(tutorial);
    }
    public void ResetAll() { m_completed.Clear(); }

    /// <summary>
    /// Packed as boxed ints so the list can go into a JSON object.
    /// </summary>
    public List<object> Pack() { return m_completed.ConvertAll(x => (object)(int)x); }

    public void Load(List<object> data)
    {
        // Load replaces the whole set; a null list leaves no tutorial complete.
        m_completed.Clear();
        if (data == null) return;
        // Convert.ToInt32 accepts whatever boxed numeric type the JSON parser produced, such as
        // long or double. Each value goes through SetTutorialComplete, so NONE and repeats are
        // dropped.
        foreach (object o in data) SetTutorialComplete((eTutorial)Convert.ToInt32(o));
    }
}

/// <summary>
/// Tag versus: reward points and shards worked out from the rating gap between the player's team
/// and the opponent team of the current episode, as the 1v1 mode does for single characters.
/// </summary>
public class PvPTagProgressionData
{
    public Team PlayerTeam;
    public PvPOpponentUserData OpponentData;

    private static PVP_TAG_CONFIG Config
    {
        get
        {
            GameVariables gv = GameManager.Instance.m_gameVariables;
            // The 3v3 config is chosen when the current episode's first fight has more than two
            // opponents; with no current episode the standard config is used.
            return GameManager.Instance.CurrentEpisode != null && GameManager.Instance.CurrentEpisode.m_difficulty[0].Nodes[0].m_nodeFightList[0].m_opponentList.Count > 2 ? gv.m_PvP_Tag_Config_3v3 : gv.m_PvP_Tag_Config;
        }
    }

    public void CopyTagRewards(ref EpisodeData a_epResult)
    {
        // The player's tag reward list replaces, in place, the rewards of the first fight of the
        // first node of difficulty 0, with each item copied and its Probability set to 1.0.
        List<RewardItem> items = GameManager.Instance.MyWareHouse.MyPvP_TagRewardData.m_RewardList.GetRewardItemList();
        List<RewardItem> rewards = a_epResult.m_difficulty[0].Nodes[0].m_nodeFightList[0].m_reward.ItemList;
        rewards.Clear();
        foreach (RewardItem item in items) rewards.Add(new RewardItem(item) { Probability = 1.0f });
    }

    public void ProceessTagFightReward()
    {
        NodeFight fight = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[0];
        // Only the first fight of the current node is processed, and only when it is not null.
        if (fight != null) RewardAnalyser.ProcessRewardList(fight.m_reward.ItemList, 1.0f, "REWARD_PVP");
    }

    /// <summary>
    /// Opponent team rating minus the player's team rating, mapped to 0..1 over
    /// MinRating..MaxRating.
    /// </summary>
    private float GetRatingRatio()
    {
        // Ratings are summed over the filled slots of the current team and over every opponent of
        // the current episode's first fight.
        float mine = 0f, theirs = 0f;
        foreach (CharacterSlot slot in GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots)
            if (slot.GetCharacter() != null) mine += (float)slot.GetCharacter().m_CharRatingClassBonus;
        foreach (OpponentData op in GameManager.Instance.CurrentEpisode.m_difficulty[0].Nodes[0].m_nodeFightList[0].m_opponentList)
            theirs += (float)op.m_characterDetails.m_CharRatingClassBonus;
        // InverseLerp clamps to 0..1. With MinRating -100, MaxRating 100 and a gap of 50, the
        // ratio is 0.75, and any gap of 100 or more gives 1.
        return Mathf.InverseLerp(Config.MinRating, Config.MaxRating, theirs - mine);
    }

    public int CalculatePvPTagRewardPoints()
    {
        // With base 10, PointsMin 10, PointsMax 30 and a ratio of 0.75, the result is 10 +
        // floor(25) = 35; shards follow the same formula with their own config values.
        return Config.BaseRespectPoints + Mathf.FloorToInt(Mathf.Lerp(Config.PointsMin, Config.PointsMax, GetRatingRatio()));
    }

    public int CalculatePvPTagShardsRewardPoints()
    {
        return Config.BaseShards + Mathf.FloorToInt(Mathf.Lerp(Config.ShardsMin, Config.ShardsMax, GetRatingRatio()));
    }
}

/// <summary>
/// The player's saved game: the player data and the progression, kept in the player prefs, and the
/// summary that other players read published to the game server.
/// </summary>
public class PlayerSaveData
{
    /// <summary>
    /// All local save data lives under this one prefs key; teams live under their own keys.
    /// </summary>
    private const string KEY = "PlayerSaveData";
    public bool UpdateProfile;

    public void Save(bool updateNow = true, bool resetReward = false)
    {
        GameManager gm = GameManager.Instance;
        // Nothing is written while the game manager, player data or progression is missing.
        if (gm == null || gm.MyPlayerData == null || gm.ProgressionData == null) return;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("player", gm.MyPlayerData.Pack());
        data.Add("progression", gm.ProgressionData.Pack());
        data.Add("energy", gm.MyPlayerData.PlayerModeEnergy.Pack());
        data.Add("xp", gm.MyPlayerData.MyXpLevels.Pack());
        data.Add("achievements", gm.AchivementManager.Pack());
        List<object> characters = new List<object>();
        // Each owned character is stored as name, rarity and its own pack joined by "^", which
        // Load splits on.
        foreach (COwnedCharacter c in gm.MyPlayerData.OwnedCharacters.Values) characters.Add(c.CharacterName + "^" + c.CharacterRarity + "^" + c.Pack());
        data.Add("characters", characters);
        PlayerPrefs.SetString(KEY, MiniJSON.Json.Serialize(data));
        PlayerPrefs.Save();
        // Uploads on every explicit save, or once UpdateProfile was set. The flag is cleared only
        // after an upload, so a request made while the async save manager is absent waits for the
        // next save.
        if ((updateNow || UpdateProfile) && gm.MyPlayerData.MySummaryData != null && AsyncGameManager.GetInstance != null && AsyncGameManager.GetInstance.asyncSavedata != null)
        {
            // The server's copy is the whole save (and the teams, kept in their own prefs) with the
            // summary that other players read, so that a profile continued on a device without
            // its prefs gets its progress back (Restore).
            Dictionary<string, object> summary = new Dictionary<string, object>(data);
            // Added to a copy, so the locally saved data never holds the summary or the teams.
            summary["mysummary"] = gm.MyPlayerData.MySummaryData.PackPlayerData();
            Dictionary<string, object> teams = new Dictionary<string, object>();
            // For every team mode whose key exists, the team text and its _Editable flag are
            // copied, the flag as a string and 1 when unset.
            foreach (string k in System.Array.ConvertAll(TeamSystem.MODES, TeamSystem.Key))
                if (PlayerPrefs.HasKey(k)) { teams[k] = PlayerPrefs.GetString(k); teams[k + "_Editable"] = PlayerPrefs.GetInt(k + "_Editable", 1).ToString(); }
            summary["teams"] = teams;
            AsyncGameManager.GetInstance.asyncSavedata.UpdatePlayerGameData("summary", MiniJSON.Json.Serialize(summary));
            UpdateProfile = false;
        }
    }

    public void Load()
    {
        Dictionary<string, object> data = GetDictionary(PlayerPrefs.GetString(KEY, string.Empty), false);
        if (data == null) return;
        object value;
        // Each part loads only when present with the expected type, so a missing section is
        // skipped and the rest still load.
        if (data.TryGetValue("player", out value) && value is string) GameManager.Instance.MyPlayerData.Load((string)value);
        if (data.TryGetValue("progression", out value) && value is Dictionary<string, object>) GameManager.Instance.ProgressionData.Load((Dictionary<string, object>)value);
        if (data.TryGetValue("energy", out value) && value is string) GameManager.Instance.MyPlayerData.PlayerModeEnergy.LoadData((string)value);
        if (data.TryGetValue("xp", out value) && value is string) GameManager.Instance.MyPlayerData.MyXpLevels.LoadData((string)value);
        if (data.TryGetValue("achievements", out value)) GameManager.Instance.AchivementManager.LoadData(value as Dictionary<string, object>);
        if (data.TryGetValue("characters", out value) && value is List<object>)
            foreach (object o in (List<object>)value)
            {
                string[] c = ((string)o).Split('^');
                COwnedCharacter owned = new COwnedCharacter(Utility.ParseEnum(eCharacterNames.None, c[0]), Utility.ParseEnum(eRarity.NONE, c[1]));
                owned.LoadData(c[2]);
                // Keyed by name text plus rarity text, so a later entry for the same pair replaces
                // the earlier one.
                GameManager.Instance.MyPlayerData.OwnedCharacters[c[0] + c[1]] = owned;
            }
    }

    /// <summary>
    /// Takes the save kept on the server (the user saved data's "summary" that Save uploads) as
    /// this device's save and loads it; false when the server holds no full save.
    /// </summary>
    public bool Restore(Dictionary<string, string> serverData)
    {
        string text;
        // Without a "summary" entry nothing changes and false is returned.
        if (serverData == null || !serverData.TryGetValue("summary", out text)) return false;
        string compressed;
        // The text is decompressed only when the server data flags "compressed" as "1".
        Dictionary<string, object> data = GetDictionary(text, serverData.TryGetValue("compressed", out compressed) && compressed == "1");
        // A summary without "progression" is not taken as a full save, and nothing is written.
        if (data == null || !data.ContainsKey("progression")) return false;
        object teams;
        if (data.TryGetValue("teams", out teams) && teams is Dictionary<string, object>)
            foreach (KeyValuePair<string, object> t in (Dictionary<string, object>)teams)
            {
                // Team keys go back to their own prefs, the _Editable ones as ints with 1 passed
                // as the fallback.
                if (t.Key.EndsWith("_Editable")) PlayerPrefs.SetInt(t.Key, Utility.ParseStrToInt(t.Value as string, 1));
                else PlayerPrefs.SetString(t.Key, t.Value as string);
            }
        // The server-only parts are removed so the stored save has the shape Save writes locally;
        // Load then applies it.
        data.Remove("mysummary");
        data.Remove("teams");
        PlayerPrefs.SetString(KEY, MiniJSON.Json.Serialize(data));
        PlayerPrefs.Save();
        Load();
        return true;
    }

    public void ClearAll(bool save)
    {
        // Only the save key is deleted; team prefs stay.
        PlayerPrefs.DeleteKey(KEY);
        if (save) PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads a saved summary; a compressed one is base64 of gzip.
    /// </summary>
    public static Dictionary<string, object> GetDictionary(object summary, bool compressed)
    {
        string text = summary as string;
        // Any non-string or empty summary gives null.
        if (string.IsNullOrEmpty(text)) return null;
        if (compressed)
        {
            using (System.IO.MemoryStream input = new System.IO.MemoryStream(Convert.FromBase64String(text)))
            using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(input, System.IO.Compression.CompressionMode.Decompress))
            using (System.IO.StreamReader reader = new System.IO.StreamReader(zip))
                text = reader.ReadToEnd();
        }
        // JSON that is not an object also gives null.
        return MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
    }
}

/// <summary>
/// The rivals offered for a story season: who they are and the reward each one brings.
/// </summary>
public class StoryModeRivalCacheData
{
    private const string _sep = "rv;";
    public List<SquadInfo> Choices = new List<SquadInfo>();
    public List<Reward> Rewards = new List<Reward>();

    /// <summary>
    /// Offers the candidates at the given rarity; beating a rival recruits him.
    /// </summary>
    public void Init(int count, List<eCharacterNames> candidates, eRarity rarity)
    {
        Choices = new List<SquadInfo>();
        Rewards = new List<Reward>();
        // Choices and Rewards are filled in step, so index i of one matches index i of the other;
        // count is capped by the candidate list.
        for (int i = 0; i < count && i < candidates.Count; i++)
        {
            Choices.Add(new SquadInfo(candidates[i], rarity));
            Rewards.Add(new Reward(new List<RewardItem> { new RewardItem(eItemCategory.CHARACTERS, (int)candidates[i], (int)rarity, 1) }));
        }
    }

    public bool Find(eCharacterNames id) { return Choices.Exists(x => x.ID == id); }

    public Reward GetReward(eCharacterNames id)
    {
        // An unknown id gives index -1 and so a null reward.
        return GetReward(Choices.FindIndex(x => x.ID == id));
    }

    public Reward GetReward(int index) { return index >= 0 && index < Rewards.Count ? Rewards[index] : null; }

    public string Pack(int storyIndex)
    {
        string data = string.Empty;
        // Only "id|rarity" entries are packed; Load rebuilds the rewards through Init.
        foreach (SquadInfo choice in Choices) data += string.Format("{0}|{1}{2}", (int)choice.ID, (int)choice.Rarity, _sep);
        return data;
    }

    public static StoryModeRivalCacheData Load(string data, int storyIndex)
    {
        StoryModeRivalCacheData cache = new StoryModeRivalCacheData();
        if (string.IsNullOrEmpty(data)) return cache;
        List<eCharacterNames> ids = new List<eCharacterNames>();
        eRarity rarity = eRarity.STAR_1;
        // Empty entries, such as the one after the trailing separator, are dropped.
        foreach (string entry in data.Split(new string[] { _sep }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = entry.Split('|');
            ids.Add((eCharacterNames)Utility.ParseStrToInt(parts[0], 0));
            if (parts.Length > 1) rarity = (eRarity)Utility.ParseStrToInt(parts[1], 0);
        }
        cache.Init(ids.Count, ids, rarity);
        return cache;
    }
}
/// <summary>
/// An episode layout from which the dynamic story episodes are generated.
/// </summary>
public class TemplateEpisodeData : ScriptableObject
{
    public int m_traversalCost;
    public eArenaType m_arenaType;
    public eStoryLineTypes m_storyLine;
    public List<TemplateEpisodeDifficulty> m_difficulty = new List<TemplateEpisodeDifficulty>();
}

[Serializable]
public class TemplateEpisodeDifficulty
{
    public float m_difficultyMultiplier;
    public int m_traversalCost_Override = -1;
    public List<TemplateEpisodeNode> Nodes = new List<TemplateEpisodeNode>();
}

[Serializable]
public class TemplateEpisodeNode
{
    public eNodeType m_nodeType;
    public int m_minXpLevel;
    public int OverridenTraversalCost = -1;
    public List<TemplateNodeFight> m_nodeFightList = new List<TemplateNodeFight>();
    public List<TemplateRewardOnlyNode> m_nodeRewardOnlyList = new List<TemplateRewardOnlyNode>();
}

[Serializable]
public class TemplateNodeFight
{
    public float m_probability;
    public eFightType m_fightType;
    public eMatchType m_matchType;
    public float m_fightDiffPercentageMin, m_fightDiffPercentageMax;
    public float m_aiDiffPercentageMin, m_aiDiffPercentageMax;
    public TemplateOpponent m_opponent = new TemplateOpponent();
    /// <summary>
    /// NonSerialized keeps this runtime flag out of the serialized asset data.
    /// </summary>
    [NonSerialized] public bool m_bAlreadyAdded;
}

[Serializable]
public class TemplateRewardOnlyNode
{
    public float m_probability;
}

[Serializable]
public class TemplateOpponent
{
    public eOpponentType m_opponentType;
    public eCharacterNames m_opponentName;
    public eCharacterColors m_opponentClass;
    public eRarity m_opponentRarity;
}

/// <summary>
/// Narration data nests speakers under a season or an episode. Each speaker holds message groups
/// with a probability, keyed by category for seasons and by fight and match type for episodes.
/// </summary>
[Serializable]
public class StorySeasonDetails { public List<SeasonSpeakerDetails> m_Details = new List<SeasonSpeakerDetails>(); }
[Serializable]
public class SeasonSpeakerDetails { public eSpeakerType m_SpeakerType; public List<SeasonNarrationAttributes> m_Attributes = new List<SeasonNarrationAttributes>(); }
[Serializable]
public class SeasonNarrationAttributes { public NarrationCategory m_Category; public float m_Probability; public List<string> m_MessageList = new List<string>(); }
[Serializable]
public class StoryEpisodeDetails { public List<EpisodeSpeakerDetails> m_Details = new List<EpisodeSpeakerDetails>(); }
[Serializable]
public class EpisodeSpeakerDetails { public eSpeakerType m_SpeakerType; public List<EpisodeNarrationAttributes> m_Attributes = new List<EpisodeNarrationAttributes>(); }
[Serializable]
public class EpisodeNarrationAttributes { public eFightType m_FightType; public eMatchType m_MatchType; public float m_Probability; public List<string> m_MessageList = new List<string>(); }
[Serializable]
public class CharacterNarrationData { public eSpeakerType m_speakerType; public List<MessageData> m_messageData = new List<MessageData>(); }
[Serializable]
public class MessageData { public eMessageType m_messageType; public List<string> m_listofMessageList = new List<string>(); }
