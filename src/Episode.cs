/*
 * Stores story-mode progression in three levels. A StoryModeManager holds one default
 * SeasonDataList and a list of extended ones, each SeasonDataList holds SeasonData entries, and
 * each season holds EpisodeData plus a list of episode names. Every level packs itself into a flat
 * string: a count, then that many child strings, each followed by that level's own separator, and
 * Load reads the same sequence back with a running index. Extended stories (index 0 and up) are
 * first rebuilt from Resources assets and then overlaid with saved data. The default story (index
 * -1) can be merged with an updated asset list after a version update, and EpisodeDifficulty also
 * derives target ratings from opponent ratings and GameVariables tuning.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

#region EpisodeDifficulty

/// <summary>
/// One difficulty of an episode: its nodes, two rewards, a target rating, a traversal cost
/// override, entry eligibility and a dynamic ability, packed with the "3;" separator.
/// </summary>
[System.Serializable]
public class EpisodeDifficulty
{
    public int m_id;
    public List<EpisodeNode> Nodes;
    public int NumberUsers { get; set; }
    public int m_RecommendedUserCount = 10;
    public Reward m_difficultyReward;
    public Reward m_completionReward;
    /// <summary>
    /// Defaults to -1 and is packed as is, but Load passes 0 as the fallback when it reads this
    /// field back.
    /// </summary>
    public int m_targetRating = -1;
    /// <summary>
    /// Defaults to -1, and Load passes -1 as the fallback for this field.
    /// </summary>
    public int m_traversalCost_Override = -1;
    public EntryEligibilty m_EntryEligibilty;
    public DynamicAbility m_dynamicAbility;
    public bool m_isDynamicAbilityLoaded;
    public string m_DiffBG;

    // serialization separators
    private const string _nodeSep = "3;";

    /// <summary>
    /// Creates every reference field except Nodes, so Init, Pack, GetTotalFights and the other node
    /// loops need Nodes assigned first, by Load or by serialization.
    /// </summary>
    public EpisodeDifficulty()
    {
        m_difficultyReward = new Reward();
        m_completionReward = new Reward();
        m_targetRating = -1;
        m_traversalCost_Override = -1;
        m_EntryEligibilty = new EntryEligibilty();
        m_dynamicAbility = new DynamicAbility();
    }

    ~EpisodeDifficulty()
    {
    }

    public EpisodeNode GetLastFight()
    {
        // FindLast returns null when no node has the FIGHT_REWARD type, so callers get null both
        // for a missing node list and for no match.
        return Nodes != null ? Nodes.FindLast(x => x.m_nodeType == eNodeType.FIGHT_REWARD) : null ;
    }

    public void Init()
    {
        foreach (EpisodeNode node in Nodes)
        {
            node.Init();
        }
        // Probability and then variance are applied to both rewards after every node has run its
        // own Init.
        m_difficultyReward.ApplyProbabilityToReward();
        m_difficultyReward.ApplyVarianceToCashRewards();
        m_completionReward.ApplyProbabilityToReward();
        m_completionReward.ApplyVarianceToCashRewards();
    }

    /// <summary>
    /// Writes, in order: node count, each node, difficulty reward item count, each item, target
    /// rating, traversal cost override, completion item count, each item, and the dynamic ability,
    /// each followed by "3;". For example, two nodes A and B, no rewards, rating 50 and override -1
    /// give "23;A3;B3;03;503;-13;03;" followed by the ability data and a final "3;".
    /// </summary>
    public string Pack()
    {
        string data = string.Empty;
        data += string.Format("{0}{1}", Nodes.Count, _nodeSep);
        for (int i = 0; i < Nodes.Count; ++i)
        {
            data += string.Format("{0}{1}", Nodes[i].Pack(), _nodeSep);
        }

        data += string.Format("{0}{1}", m_difficultyReward.ItemList.Count, _nodeSep);
        for (int i = 0; i < m_difficultyReward.ItemList.Count; ++i)
        {
            data += string.Format("{0}{1}", m_difficultyReward.ItemList[i].Pack(), _nodeSep);
        }

        data += string.Format("{0}{1}", m_targetRating, _nodeSep);
        data += string.Format("{0}{1}", m_traversalCost_Override, _nodeSep);

        data += string.Format("{0}{1}", m_completionReward.ItemList.Count, _nodeSep);
        for (int i = 0; i < m_completionReward.ItemList.Count; ++i)
        {
            data += string.Format("{0}{1}", m_completionReward.ItemList[i].Pack(), _nodeSep);
        }
        data += string.Format("{0}{1}", m_dynamicAbility.PackData(), _nodeSep); // Dynamic Ability Pack
        return data;
    }

    /// <summary>
    /// Reads the fields back in Pack's order with one shared cursor. Every read is bounds-checked,
    /// so truncated data leaves the remaining fields as they were. Reward items are handed to
    /// AddRewardToList on the existing Reward objects rather than on fresh ones.
    /// </summary>
    public void Load(string data)
    {
        if (string.IsNullOrEmpty(data))
            return;

        string[] datalist = data.Split(new string[] { _nodeSep }, System.StringSplitOptions.None);
        if (datalist == null)
            return;

        int index = 0;
        int len = 0;
        if (datalist.Length > index)
        {
            len = Utility.ParseStrToInt(datalist[index++], 0);
        }

        // Replaces any previous node list, so a reload does not append nodes to old ones.
        Nodes = new List<EpisodeNode>();
        for (int i = 0; i < len; ++i)
        {
            // This check tests the read cursor against the split array. An empty entry is consumed
            // below without adding a node, so later nodes keep their own slots.
            if (index >= datalist.Length)
                continue;

            if (datalist.Length > index)
            {
                string nodeData = datalist[index++];
                // An empty node string still advances the cursor but adds no node, so Nodes can
                // end up shorter than the declared count.
                if (!string.IsNullOrEmpty(nodeData))
                {
                    EpisodeNode node = new EpisodeNode();
                    node.Load(nodeData);
                    Nodes.Add(node);
                }
            }
        }
        
        len = 0;
        if (datalist.Length > index)
        {
            len = Utility.ParseStrToInt(datalist[index++], 0);
        }

        // Unlike the node loop, an item is added even when the data has run out, so the reward
        // list always reaches the declared count, with unloaded items at the end.
        for (int i = 0; i < len; ++i)
        {
            RewardItem reward = new RewardItem();
            if (datalist.Length > index)
            {
                reward.Load(datalist[index++]);
            }

            m_difficultyReward.AddRewardToList(reward);
        }
        
        if (datalist.Length > index)
        {
            m_targetRating = Utility.ParseStrToInt(datalist[index++], 0);
        }
        if (datalist.Length > index)
        {
            m_traversalCost_Override = Utility.ParseStrToInt(datalist[index++], -1);
        }
        
        len = 0;
        if (datalist.Length > index)
        {
            len = Utility.ParseStrToInt(datalist[index++], 0);
        }

        for (int i = 0; i < len; ++i)
        {
            RewardItem reward = new RewardItem();
            if (datalist.Length > index)
            {
                reward.Load(datalist[index++]);
            }

            m_completionReward.AddRewardToList(reward);
        }

        if (datalist.Length > index)
        {
            // The dynamic ability is the last field, so data packed before it existed simply
            // leaves m_dynamicAbility unchanged.
            m_dynamicAbility.LoadData(datalist[index++]);
        }
    }

    /// <summary>
    /// Starts from the rounded team rating of every opponent. With useNewTargetRating on, the
    /// top-rated opponents are split off, and only the remaining rating is scaled by the difficulty
    /// factor: result = top + factor × (all − top). Example: all = 1000, top = 600 and factor 0.8
    /// give 600 + 320 = 920. With the flag off, top stays 0 and the result is factor × all.
    /// </summary>
    public int GetTargetRating(eDifficulty diff)
    {
        List<CharacterDetails> list = GetAllOpponentsForRating();

        float avgRating = 0;
        float avgNRating = 0;

        avgRating = Mathf.RoundToInt(CharacterDetails.GetTeamRatingOpponent(list));
        if (GameVariables.Instance.TeamConstants.useNewTargetRating)
        {
            int topCount = GameVariables.Instance.TeamConstants.targetRatingNumTop;
            list = list.OrderByDescending(q => (float)q.CharRating).Select(q => q).ToList();

            // When there are exactly topCount opponents, one fewer is taken, so at least one
            // opponent always falls in the scaled part. With fewer opponents than topCount, all
            // are taken and the scaled part is all minus all.
            if (list.Count < topCount)
            {
                topCount = list.Count;
            }
            else if (list.Count == topCount)
            {
                topCount = list.Count - 1;
            }
            var Nlist = list.Take(topCount).ToList();
            avgNRating = Mathf.RoundToInt(CharacterDetails.GetTeamRatingOpponent(Nlist));
            avgRating -= avgNRating;
        }

        if (list == null || list.Count == 0)
        {
            // An empty opponent list yields -10000.
            return -10000;
        }

        // Difficulties not listed here keep an unscaled remainder.
        switch (diff)
        {
            case eDifficulty.EASY:
                avgRating *= GameVariables.Instance.TeamConstants.targetRatingEasyFactor;
                break;
            case eDifficulty.MEDIUM:
                avgRating *= GameVariables.Instance.TeamConstants.targetRatingMedFactor;
                break;
            case eDifficulty.HARD:
            case eDifficulty.INSANE:
                avgRating *= GameVariables.Instance.TeamConstants.targetRatingHardFactor;
                break;
        }
        return Mathf.RoundToInt(avgNRating + avgRating);
    }

    public int GetTargetRatingStory(eDifficulty diff)
    {
        List<CharacterDetails> list = GetAllOpponentsForRating();

        // Uses the player's current average rating times the number of unlocked story-mode team
        // slots, not the episode's opponents.
        float avgRating = GameManager.Instance.MyPlayerData.CurrentAverageRating;
        int slotsUnlocked = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.STORY_MODE).GetUnlockedSlotCount();
        {
            avgRating = avgRating * slotsUnlocked;
        }

        // Random.Range on floats can return either end of the range, so each call gives a new
        // value. Example: average 200, 5 slots and a range of 0.9–1.1 give a result between 900
        // and 1100.
        switch (diff)
        {
            case eDifficulty.EASY:
                avgRating *= UnityEngine.Random.Range(GameVariables.Instance.TeamConstants.tRatingStoryEasyMultiplierMin, GameVariables.Instance.TeamConstants.tRatingStoryEasyMultiplierMax);
                break;
            case eDifficulty.MEDIUM:
                avgRating *= UnityEngine.Random.Range(GameVariables.Instance.TeamConstants.tRatingStoryMediumMultiplierMin, GameVariables.Instance.TeamConstants.tRatingStoryMediumMultiplierMax);
                break;
            case eDifficulty.HARD:
            case eDifficulty.INSANE:
                avgRating *= UnityEngine.Random.Range(GameVariables.Instance.TeamConstants.tRatingStoryHardMultiplierMin, GameVariables.Instance.TeamConstants.tRatingStoryHardMultiplierMax);
                break;
        }
        return Mathf.RoundToInt(avgRating);
    }

    /// <summary>
    /// Counts the nodes for which EpisodeNode.GetNodeFight reports a fight type.
    /// </summary>
    public int GetTotalFights()
    {
        int totFight = 0;
        foreach (EpisodeNode node in Nodes)
        {
            if (EpisodeNode.GetNodeFight(node.m_nodeType))
            {
                totFight++;
            }
        }
        return totFight;
    }

    /// <summary>
    /// Counts fight nodes from index 0 through currentNodeIndex inclusive, giving the node's
    /// 1-based position among fights. For example, nodes [fight, non-fight, fight] with index 2
    /// give 2. currentNodeIndex must be below Nodes.Count.
    /// </summary>
    public int GetCurrentFightNodeIndex(int currentNodeIndex)
    {
        int nodeIndex = 0;
        for (int i = 0; i <= currentNodeIndex; ++i)
        {
            if (EpisodeNode.GetNodeFight(Nodes[i].m_nodeType))
            {
                nodeIndex++;
            }
        }
        return nodeIndex;
    }

    /// <summary>
    /// Takes opponents only from each NodeFight's selected fight, skipping fights with no selection
    /// and null characters.
    /// </summary>
    public List<CharacterDetails> GetAllOpponents()
    {
        List<CharacterDetails> list = new List<CharacterDetails>();
        foreach (EpisodeNode node in Nodes)
        {
            foreach (NodeFight fight in node.m_nodeFightList)
            {
                if (fight.GetSelectedFight() == null)
                    continue;
                foreach (CharacterDetails cd in fight.GetSelectedFight().GetAllOpponents())
                {
                    if (cd != null)
                        list.Add(cd);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Unlike GetAllOpponents, reads every opponent entry of every NodeFight whether or not it is
    /// selected, and returns an empty list when Nodes is null.
    /// </summary>
    public List<CharacterDetails> GetAllOpponentsForRating()
    {
        List<CharacterDetails> list = new List<CharacterDetails>();
        if (Nodes != null)
        {
            foreach (EpisodeNode node in Nodes)
            {
                foreach (NodeFight fight in node.m_nodeFightList)
                {
                    foreach (OpponentData data in fight.m_opponentList)
                    {
                        if (data != null)
                        {
                            if (data.m_characterDetails == null)
                            {
                                // Builds details from the master collection at the stored rank,
                                // level, stat multiplier and overdrive level. The result is not
                                // stored back on the entry, so each call builds it again.
                                CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(data.m_eName, data.m_eRarityType, true);
                                cd.InitCharacterDetailsForRankAndLevel(data.m_rank, data.m_level, data.m_statMultiplier
                                    , data.m_OverDrivelevel);
                                list.Add(cd);
                            }
                            else
                            {
                                list.Add(data.m_characterDetails);
                            }
                        }
                    }
                }
            }
        }
        return list;
    }

    public static string GetDifficultyText(eDifficulty diff)
    {
        switch(diff)
        {
            // Looks up the display name through I2 localization keys; any other value returns the
            // literal "INVALID".
            case eDifficulty.EASY: return I2.Loc.ScriptLocalization.Get("k_DIFF_EASY");
            case eDifficulty.MEDIUM: return I2.Loc.ScriptLocalization.Get("k_DIFF_MEDIUM");
            case eDifficulty.HARD: return I2.Loc.ScriptLocalization.Get("k_DIFF_HARD");
            case eDifficulty.INSANE: return I2.Loc.ScriptLocalization.Get("k_DIFF_INSANE");
        }

        return "INVALID";
    }

    public static string GetDifficultyTexture(eDifficulty diff)
    {
        switch (diff)
        {
            case eDifficulty.EASY: return "DifficultyEasy";
            case eDifficulty.MEDIUM: return "DifficultyMedium";
        }
        // HARD, INSANE and any other value share the hard texture.
        return "DifficultyHard";
    }
}

#endregion


#region SeasonData

/// <summary>
/// One season of a story: saved EpisodeData entries plus a list of episode file names, packed with
/// the "1;" separator.
/// </summary>
[System.Serializable]
public class SeasonData
{
    public int m_id;
    public string m_name;
    public List<string> m_episodes; // list of individual files saved as episode data
    private List<EpisodeData> m_episodeData;
    public Reward m_completionReward;
    public Reward m_completionReward100;

    // serialization separators
    private const string _epSep = "1;";

    public SeasonData()
    {
        m_episodes = new List<string>();
        m_episodeData = new List<EpisodeData>();
    }

    public List<EpisodeData> _EpisodeData
    {
        get { return m_episodeData; }
        set { m_episodeData = value; }
    }

    ~SeasonData()
    {
        m_episodes.Clear();
        m_episodes = null;

        m_episodeData.Clear();
        m_episodeData = null;
    }

    /// <summary>
    /// Only resets the name; the lists set up by the constructor are left as they are.
    /// </summary>
    public void Init()
    {
        m_name = "New";
    }

    public int GetID()
    {
        return m_id;
    }

    public string GetName()
    {
        return m_name;
    }

    /// <summary>
    /// Pack Season data
    /// </summary>
    public string Pack(int a_storyindex, int a_seasonIndex)
    {
        string data = string.Empty;

        // Episode data is written only for seasons whose progression status is UNLOCKED, ACTIVE or
        // INVALID; any other status packs a count of 0. If progression has no entry at
        // a_seasonIndex, every episode is written. Episode names are always written.
        int count = _EpisodeData.Count;
        if (GameManager.Instance.ProgressionData.GetStoryModeData(a_storyindex).SeasonData.Count > a_seasonIndex)
        {
            if (GameManager.Instance.ProgressionData.GetStoryModeData(a_storyindex).SeasonData[a_seasonIndex].Status != eStatus.UNLOCKED
                && GameManager.Instance.ProgressionData.GetStoryModeData(a_storyindex).SeasonData[a_seasonIndex].Status != eStatus.ACTIVE
                && GameManager.Instance.ProgressionData.GetStoryModeData(a_storyindex).SeasonData[a_seasonIndex].Status != eStatus.INVALID)
            {
                count = 0;
            }
        }
        
        data += string.Format("{0}{1}", count, _epSep);
        for (int i = 0; i < count; ++i)
        {
            data += string.Format("{0}{1}", _EpisodeData[i].Pack(), _epSep);
        }

        data += string.Format("{0}{1}", m_episodes.Count, _epSep);
        for (int i = 0; i < m_episodes.Count; ++i)
        {
            data += string.Format("{0}{1}", m_episodes[i], _epSep);
        }

        return data;
    }

    /// <summary>
    /// Load Season data
    /// </summary>
    public void Load(string data, int a_storyIndex)
    {
        if (string.IsNullOrEmpty(data))
            return;

        // Convert.ToInt32 throws FormatException on a non-numeric count, unlike the ParseStrToInt
        // fallback used by EpisodeDifficulty.
        string[] datalist = data.Split(new string[] { _epSep }, System.StringSplitOptions.None);
        if (datalist == null)
            return;

        int index = 0;
        int len = 0;
        if (datalist.Length > index)
        {
            len = System.Convert.ToInt32(datalist[index++]);
        }

        _EpisodeData = new List<EpisodeData>();
        for (int i = 0; i < len; ++i)
        {
            // An episode is created and added for each declared entry, even when the data has run
            // out, because EpisodeData is a ScriptableObject built through CreateInstance.
            EpisodeData episodeData = ScriptableObject.CreateInstance<EpisodeData>();
            if (datalist.Length > index)
            {
                episodeData.Load(datalist[index++]);
            }

            //while loading if story id >= 0 it is an extended story.
            if (a_storyIndex >= 0 && episodeData != null && !string.IsNullOrEmpty(episodeData.m_episodeName))
            {
                //if extended story, load "node link" data from data file.
                string episodename = episodeData.m_episodeName.Replace("(Clone)", string.Empty);
                // Looks up the asset by the episode name with "(Clone)" removed, the suffix Unity
                // gives instantiated objects. Node link data always comes from the asset, never
                // from the save string.
                EpisodeData temp = Resources.Load(EpisodeData.AssetPath + episodename, typeof(EpisodeData)) as EpisodeData;
                if (temp != null)
                {
                    episodeData.m_nodeLinkData = temp.m_nodeLinkData;
                    // Only non-blank link data marks the episode as a branch node and parses the
                    // links.
                    if (!string.IsNullOrEmpty(episodeData.m_nodeLinkData.Trim()))
                    {
                        episodeData.m_IsBranchNode = true;
                        episodeData.LoadNodeLinkData();
                    }
                }
            }

            _EpisodeData.Add(episodeData);
        }

        len = 0;
        if (datalist.Length > index)
        {
            len = System.Convert.ToInt32(datalist[index++]);
        }

        // Names are appended to m_episodes without clearing it, so loading onto a season that
        // already has names adds to them.
        for (int i = 0; i < len; ++i)
        {
            if (datalist.Length > index)
            {
                m_episodes.Add(System.Convert.ToString(datalist[index++]));
            }
        }
    }

}

// Wrapper class so SeasonDatas can be serialized and saved into a file
[System.Serializable]
public class SeasonDataListWrapper
{
    public List<SeasonData> m_seasons;
}

#endregion


#region SeasonDataList

/// <summary>
/// ScriptableObject asset listing the seasons of one story, packed with the "9;" separator and also
/// loadable from a JSON text file through the context menu.
/// </summary>
public class SeasonDataList : ScriptableObject
{
    [SerializeField]
    public List<SeasonData> m_seasons;

    // serialization separators
    private const string _sdSep = "9;";

    public Reward m_completionReward;
    public Reward m_completionReward100;
    public string m_storyKey = "default";
    public static string AssetPath = "12_ProgressionData/SeasonList";
    /// <summary>
    /// The story index is appended to this path, so story 2 loads ".../ExtendedStory_2".
    /// </summary>
    public static string AssetPath_Extended = "12_ProgressionData/ExtendedStories/ExtendedStory_";
    public SeasonDataList()
    {
        m_seasons = new List<SeasonData>();
    }

    public int Count
    {
        get
        {
            return m_seasons.Count;
        }
    }

    public List<SeasonData> SeasonList
    {
        get
        {
            return m_seasons;
        }
    }

    ~SeasonDataList()
    {
        m_seasons.Clear();
        m_seasons = null;
    }

    public void Init()
    {

    }

    /// <summary>
    /// Pack SeasonDatas
    /// </summary>
    public string Pack(int a_storyIndex)
    {
        string data = string.Empty;

        // Passes each season its own position, so that season can check its progression status
        // when it packs.
        data += string.Format("{0}{1}", SeasonList.Count, _sdSep);
        for (int i = 0; i < SeasonList.Count; ++i)
        {
            data += string.Format("{0}{1}", SeasonList[i].Pack(a_storyIndex, i), _sdSep);
        }

        return data;
    }

    /// <summary>
    /// Load SeasonData
    /// </summary>
    public void Load(string data, int a_storyIndex)
    {
        if (!string.IsNullOrEmpty(data))
        {
            // Any non-empty save clears the first-launch flag, although the version-update sync
            // below can set it again.
            GameManager.Instance.m_bIsStoryModeFirstLaunch = false;
            SeasonDataList defaultSeasons = null;
            // For extended stories, completion rewards are not part of the packed data, so they
            // are copied from the story's asset, for the whole list here and for each season by
            // position below. That asset must have at least as many seasons as the save declares.
            if (a_storyIndex >= 0)
            {
                defaultSeasons = Resources.Load(AssetPath_Extended + a_storyIndex, typeof(SeasonDataList)) as SeasonDataList;
                if (defaultSeasons != null)
                {
                    m_completionReward = defaultSeasons.m_completionReward;
                    m_completionReward100 = defaultSeasons.m_completionReward100;
                }
            }

            string[] datalist = data.Split(new string[] { _sdSep }, System.StringSplitOptions.None);
            if (datalist != null)
            {

                int index = 0;
                int len = 0;
                if (datalist.Length > index)
                {
                    len = System.Convert.ToInt32(datalist[index++]);
                }

                // SeasonList returns this same field, so the Add calls below fill the new list.
                m_seasons = new List<SeasonData>();
                for (int i = 0; i < len; ++i)
                {
                    SeasonData season = new SeasonData();
                    if (datalist.Length > index)
                    {
                        if (a_storyIndex > -1 && defaultSeasons != null)
                        {
                            season.m_completionReward = defaultSeasons.m_seasons[i].m_completionReward;
                            season.m_completionReward100 = defaultSeasons.m_seasons[i].m_completionReward100;
                        }
                        season.Load(datalist[index++], a_storyIndex);
                    }

                    SeasonList.Add(season);
                }

                #region Sync with updated season list
                // Applies only to the default story on a version-update launch when the saved
                // season count is at most FixedSeasonCount. With 2 or fewer saved seasons,
                // CurrentStory is cleared and rebuilt from asset index 0 as a first launch.
                // Otherwise the saved seasons are kept. For example, 4 saved seasons set the old
                // index to 3 and append asset seasons 4 onward.
                if(a_storyIndex == -1 && GameManager.Instance.m_isVersionUpdateLaunch
                    && len <= GameManager.Instance.m_gameVariables.StoryModeConfig.FixedSeasonCount)
                {
                    if (len <= 2)
                    {
                        GameManager.Instance.m_oldFixedSeasonIndex = -1;
                        GameManager.Instance.CurrentStory.SeasonList.Clear();
                        GameManager.Instance.m_bIsStoryModeFirstLaunch = true;
                    }
                    else
                    {
                        GameManager.Instance.m_oldFixedSeasonIndex = len - 1;
                    }

                    GameManager.Instance.UpdatedSeasonList = Resources.Load(AssetPath, typeof(SeasonDataList)) as SeasonDataList;

                    for (int i = GameManager.Instance.m_oldFixedSeasonIndex + 1; i < GameManager.Instance.UpdatedSeasonList.Count; ++i)
                    {
                        // Appends the asset's own SeasonData objects to CurrentStory.
                        GameManager.Instance.CurrentStory.AddSeason(GameManager.Instance.UpdatedSeasonList.SeasonList[i]);
                    }
                    
                    // Raises the generated-episode flag on the default story's progression only
                    // when more than two fixed seasons were kept.
                    if (GameManager.Instance.m_oldFixedSeasonIndex > 1)
                    {
                        GameManager.Instance.ProgressionData.GetStoryModeData(-1).m_bGeneratedEpisodeinFixedSeason = true;
                    }
                }
                #endregion
            }
        }
    }

    /// <summary>
    /// Debug Save data into file
    /// </summary>
    [ContextMenu("Save")]
    private void Save()
    {
        // Available from the inspector context menu; writes the season list to a text file named
        // after this asset.
        SeasonDataListWrapper wrapper = new SeasonDataListWrapper();
        wrapper.m_seasons = m_seasons;

        iCDNUnityJSON JsonUnity = new iCDNUnityJSON(); //Helper to read, write, parse and create json data
        JsonUnity.SetObject(wrapper, "12_ProgressionData/Stories/" + this.name + ".txt", typeof(SeasonDataListWrapper)); // writes the object
    }

    /// <summary>
    /// Debug Load data from file
    /// </summary>
    [ContextMenu("Load")]
    public void Load()
    {
        // Replaces m_seasons only when the file yields a wrapper, so a failed read keeps the
        // current list.
        iCDNUnityJSON JsonUnity = new iCDNUnityJSON(); //Helper to read, write, parse and create json data
        SeasonDataListWrapper wrapper = JsonUnity.GetObject("12_ProgressionData/Stories/" + this.name + ".txt", typeof(SeasonDataListWrapper)) as SeasonDataListWrapper; // reads the object
        if (wrapper != null)
            m_seasons = wrapper.m_seasons;
    }

    public void AddSeason(SeasonData data)
    {
        m_seasons.Add(data);
    }

    /// <summary>
    /// Removes the season, then inserts it at index + dir; for example, index 2 with dir -1 moves
    /// it to slot 1. The target must stay within the shortened list. Remove drops the first
    /// matching reference.
    /// </summary>
    public void ShiftSeason(int index, int dir)
    {
        SeasonData data = m_seasons[index];
        m_seasons.Remove(data);
        m_seasons.Insert(index + dir, data);
    }

    public void RemoveSeason(int index)
    {
        m_seasons.RemoveAt(index);
    }

    public SeasonData GetSeason(int index)
    {
        // Only the upper bound is checked, so index must be non-negative.
        if (m_seasons.Count > index)
            return m_seasons[index];
        return null;
    }

    public int GetSeasonCount()
    {
        return m_seasons.Count;
    }

    public int GetSeasonID(int index)
    {
        if (m_seasons.Count > index)
            return m_seasons[index].GetID();
        return -1;
    }

    public string GetSeasonName(int index)
    {
        if (m_seasons.Count > index)
            return m_seasons[index].GetName();
        return string.Empty;
    }
}
#endregion


#region StoryModeManager
/// <summary>
/// Tracks the default story, the extended stories and the current story index, and packs extended
/// stories and their progression as separate strings.
/// </summary>
public class StoryModeManager
{
    SeasonDataList m_defaultStory;
    List<SeasonDataList> m_extendedStoryList;
    int m_storyIndex = -1; // -1 : default story (current story). >= 0 -- extended story

    public StoryModeManager()
    {
        // Starts with an empty default story until Instantiate_DefaultStory replaces it with a
        // copy of the asset.
        DefaultStory = ScriptableObject.CreateInstance<SeasonDataList>();
        m_extendedStoryList = new List<SeasonDataList>();
    }

    public int StoryIndex
    {
        get { return m_storyIndex; }
        set { m_storyIndex = value; }
    }

    public SeasonDataList DefaultStory
    {
        get { return m_defaultStory; }
        set { m_defaultStory = value; }
    }

    public List<SeasonDataList> ExtendedStoryList
    {
        get { return m_extendedStoryList; }
        set { m_extendedStoryList = value; }
    }

    ~StoryModeManager()
    {
        m_defaultStory = null;
        m_extendedStoryList.Clear();
        m_extendedStoryList = null;
    }

    public void Instantiate_DefaultStory()
    {
        // Instantiate makes a runtime copy, so later changes to the story do not touch the asset
        // loaded from Resources.
        DefaultStory = GameObject.Instantiate(Resources.Load(SeasonDataList.AssetPath, typeof(SeasonDataList))) as SeasonDataList;
    }

    public void Instantiate_ExtendedStory()
    {
        // Missing assets are skipped, so after a gap a story's position in ExtendedStoryList no
        // longer matches the number in its asset path. "(Clone)" is stripped so that the
        // parameterless Load finds the JSON file named after the asset.
        for (int i = 0; i < GameManager.Instance.m_gameVariables.StoryModeConfig.ExtStoryCount; i++)
        {
            SeasonDataList extSD = (Resources.Load(SeasonDataList.AssetPath_Extended + i, typeof(SeasonDataList)) as SeasonDataList);
            if(extSD != null)
            {
                SeasonDataList extData = Object.Instantiate<SeasonDataList>(extSD);
                extData.name = extData.name.Replace("(Clone)", string.Empty);
                extData.Load();
                extData.m_storyKey = "ext";
                ExtendedStoryList.Add(extData);
            }
        }
    }

    public SeasonDataList GetStory(int a_index)
    {
        if(a_index < 0)
        {
            return DefaultStory;
        }
        return ExtendedStoryList[a_index];
    }

    public void SetStory(SeasonDataList a_story, int a_index = -1)
    {
        if(a_index < 0)
        {
            DefaultStory = a_story;
        }
        else
        {
            ExtendedStoryList[a_index] = a_story;
        }
    }

    public void UnlockNextStory()
    {
        // Returns when the current story is the last extended one or beyond. From the default
        // story (-1) it unlocks progression entry 0, unless there are no extended stories, since
        // -1 >= -1 then returns.
        if(m_storyIndex >= m_extendedStoryList.Count - 1)
        {
            return;
        }
        GameManager.Instance.ProgressionData.GetStoryModeData(m_storyIndex + 1).Status = eStatus.UNLOCKED;
    }

    public bool IsExtendedStory()
    {
        if(StoryIndex >= 0){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loads only the extended stories added to the config since the last save, from the saved
    /// count up to the configured count. A progression entry is added and initialised for each
    /// index even when its asset is missing.
    /// </summary>
    public void CheckForNewExtStories()
    {
        int iSavdExtStoryCount = GameManager.Instance.ProgressionData.GetExtStoryCount();
        int iConfigExtStoryCount = GameManager.Instance.m_gameVariables.StoryModeConfig.ExtStoryCount;
        int iNoOfExtStoryToLoad = iConfigExtStoryCount - iSavdExtStoryCount;
        Debug.LogError("Saved Ext Stories = " + iSavdExtStoryCount + " Config Ext Stories = " + iConfigExtStoryCount);
        if(iNoOfExtStoryToLoad > 0)
        {
            for (int i = iSavdExtStoryCount; i < iConfigExtStoryCount; i++)
            {
                SeasonDataList extSD = (Resources.Load(SeasonDataList.AssetPath_Extended + i, typeof(SeasonDataList)) as SeasonDataList);
                if (extSD != null)
                {
                    SeasonDataList extData = Object.Instantiate<SeasonDataList>(extSD);
                    extData.name = extData.name.Replace("(Clone)", string.Empty);
                    extData.Load();
                    extData.m_storyKey = "ext";
                    ExtendedStoryList.Add(extData);
                }
                
                GameManager.Instance.ProgressionData.AddExtendedStory(new StoryModeProgressionData());
                GameManager.Instance.ProgressionData.GetStoryModeData(i).InitFromSO(i);
            }
        }
    }

    public string PackStoryExtended_Progression(List<StoryModeProgressionData> a_extStories)
    {
        string data = string.Empty;
        for (int i = 0; i < a_extStories.Count; i++)
        {
            // Each entry is packed with its own index and followed by "&%", so a non-empty result
            // always ends with an empty trailing piece.
            data += a_extStories[i].Pack(i) + "&%";
        }
        return data;
    }

    /// <summary>
    /// Blank pieces, including the trailing one, are skipped. A new entry is appended only when i
    /// equals the current count, so entries must line up in order. InitFromSO runs before Load so
    /// the saved data overlays the asset defaults.
    /// </summary>
    public void LoadStoryExtended_Progression(List<StoryModeProgressionData> a_extStories, string a_data)
    {
        if (!string.IsNullOrEmpty(a_data))
        {
            string[] datalist = a_data.Split(new string[] { "&%" }, System.StringSplitOptions.None);
            if (datalist != null)
            {
                for (int i = 0; i < datalist.Length; i++)
                {
                    if (!string.IsNullOrEmpty(datalist[i].Trim()))
                    {
                        if (i == a_extStories.Count)
                        {
                            a_extStories.Add(new StoryModeProgressionData());
                        }
                        Debug.LogError("Load Ext Story. DataId = " + i);
                        a_extStories[i].InitFromSO(i);
                        a_extStories[i].Load(datalist[i], i);
                    }
                }
            }
        }
    }

    public string PackStoryExtended_Story()
    {
        string data = string.Empty;

        for (int i = 0; i < ExtendedStoryList.Count; ++i)
        {
            data += ExtendedStoryList[i].Pack(i) + "!@";
        }
        return data;
    }

    /// <summary>
    /// Splits on "!@" and loads each non-empty piece into the story at the same position, appending
    /// one when i equals the list's current count.
    /// </summary>
    public void LoadStoryExtended_Story(string a_data)
    {
        if (!string.IsNullOrEmpty(a_data))
        {
            string[] datalist = a_data.Split(new string[] { "!@" }, System.StringSplitOptions.None);
            if (datalist != null)
            {
                for (int i = 0; i < datalist.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(datalist[i]))
                    {
                        if(i == ExtendedStoryList.Count)
                        {
                            ExtendedStoryList.Add(new SeasonDataList());
                        }
                        ExtendedStoryList[i].Load(datalist[i], i);
                    }
                }
            }
        }
    }

    public string Pack()
    {
       // Only the current story index is stored; Load falls back to -1, the default story, when
       // the text cannot be parsed.
       return StoryIndex.ToString();
    }

    public void Load(string a_data)
    {
        StoryIndex = Utility.ParseStrToInt(a_data, -1);
    }
}

#endregion
