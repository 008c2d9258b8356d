/*
 * Describes one episode as a list of per-difficulty settings plus episode-wide values such as
 * traversal cost, story line, arena and show type. It converts to and from a flat string split on
 * _epSep. The number of difficulty tokens in that string comes from the current list size, not
 * from the data. Init prepares each difficulty and, when node link data is present,
 * LoadNodeLinkData rebuilds each difficulty's node graph, rebases node positions and tags start
 * and end nodes. Save and LoadFromFile move a subset of fields through a JSON text file under
 * AssetPath. EntryEligibilty stores six filter lists for node entry and checks characters against
 * the first value of each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class EpisodeData : ScriptableObject
{
    public string m_episodeName = string.Empty;

    /// <summary>
    /// Episode-wide cost, which SetOverrideTraversalCost can replace with a per-difficulty value.
    /// </summary>
    public int m_traversalCost;

    public int m_id;

    /// <summary>
    /// One entry per difficulty. Load, the getters and LoadNodeLinkData all use the position in
    /// this list as the difficulty index.
    /// </summary>
    public List<EpisodeDifficulty> m_difficulty;

    public int m_episodeShards;

    const string _epSep = "2;";

    public eStoryLineTypes m_storyLine;

    public eArenaType m_arenaType;

    public eShowType m_showType;

    /// <summary>
    /// Load fills these random-opponent settings from tokens after show type. Pack does not write
    /// them.
    /// </summary>
    public ePvEEventRandomOpponentType m_randomOpponentType;
    public eCharacterColors m_randomOpponentColor;
    public eRarity m_randomOpponentRarity;
    public eShowType m_randomShowType;

    /// <summary>
    /// Raw graph description parsed by LoadNodeLinkData. A non-blank value makes Init mark the
    /// episode as branching.
    /// </summary>
    public string m_nodeLinkData = string.Empty;
    public bool m_IsBranchNode;

    /// <summary>
    /// Separators for the nested levels of m_nodeLinkData. LoadNodeLinkData shows which level each
    /// one splits.
    /// </summary>
    protected string _opSepNodeLink1 = "81;";
    protected string _opSepNodeLink2 = "82;";

    protected string _opSepNodeLink3 = "86;";
    protected string _opSepNodeLink4 = "85;";
    protected string _opSepNodeLink5 = "84;";
    protected string _opSepNodeLink6 = "83;";

    /// <summary>
    /// Creates one difficulty entry for each enum value from EASY to HARD inclusive, and sets every
    /// enum field to its none or default value.
    /// </summary>
    public EpisodeData()
    {
        m_difficulty = new List<EpisodeDifficulty>();
        for (int i = (int)eDifficulty.EASY; i <= (int)eDifficulty.HARD; i++)
        {
            EpisodeDifficulty Instance = new EpisodeDifficulty();
            m_difficulty.Add(Instance);
        }
        m_storyLine = eStoryLineTypes.NONE;
        m_arenaType = eArenaType.RAW;
        m_showType = eShowType.NONE;
        m_randomOpponentType = ePvEEventRandomOpponentType.NONE;
        m_randomOpponentColor = eCharacterColors.MAX;
        m_randomOpponentRarity = eRarity.NONE;
        m_randomShowType = eShowType.NONE;

        // Field initializers run before the constructor body, so this sees the empty initial value
        // and m_IsBranchNode starts false. Init re-evaluates it once data is present.
        if (string.IsNullOrEmpty(m_nodeLinkData) == true)
        {
            m_IsBranchNode = false;
        }
        else
        {
            m_IsBranchNode = true;
        }
    }

    ~EpisodeData()
    {
    }

    /// <summary>
    /// Must run after the difficulty list and the link data are populated. It initializes every
    /// difficulty first and then builds the node graph from the link data.
    /// </summary>
    public void Init()
    {
        foreach (EpisodeDifficulty bd in m_difficulty)
        {
            bd.Init();
        }

        // The link data must not be null, because Trim on null throws NullReferenceException.
        // Whitespace-only data counts as empty and leaves m_IsBranchNode as it was.
        if (!string.IsNullOrEmpty(m_nodeLinkData.Trim()))
        {
            m_IsBranchNode = true;
            LoadNodeLinkData();
        }
    }

    /// <summary>
    /// There is no bounds check, so an index outside the list throws ArgumentOutOfRangeException
    /// from List&lt;T&gt;.
    /// </summary>
    public EpisodeDifficulty GetDifficulty(int index)
    {
        return m_difficulty[index];
    }

    /// <summary>
    /// Returns true as soon as any difficulty has a node whose BranchValid is set. Difficulties
    /// with null or empty node lists are skipped, and a null list gives false.
    /// </summary>
    public bool GetBranching()
    {
        Debug.Log(m_difficulty);
        if (m_difficulty == null)
        {
            return false;
        }
        foreach (EpisodeDifficulty bd in m_difficulty)
        {
            if (bd.Nodes == null || bd.Nodes.Count <= 0)
            {
                continue;
            }
            if (bd.Nodes.Exists(x => x.BranchValid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A negative per-difficulty override counts as unset and is seeded from the current episode
    /// cost; the episode cost then takes the override. Example: with cost 5 and override -1, the
    /// override becomes 5 and the cost stays 5; an override of 8 makes the cost 8. A later call for
    /// another difficulty with override -1 is seeded from that changed cost of 8.
    /// </summary>
    public void SetOverrideTraversalCost(int a_difficulty)
    {
        if (m_difficulty[a_difficulty].m_traversalCost_Override < 0)
        {
            m_difficulty[a_difficulty].m_traversalCost_Override = m_traversalCost;
        }
        m_traversalCost = m_difficulty[a_difficulty].m_traversalCost_Override;
    }

    /// <summary>
    /// Layout: one token per difficulty, then traversal cost, shards, story line, name, arena type
    /// and show type, each followed by _epSep. No difficulty count is written. Load reads as many
    /// difficulty tokens as its own list holds, so both sides need the same list size.
    /// </summary>
    public string Pack()
    {
        string packedData = string.Empty;

        for (int i = 0; i < m_difficulty.Count; i++)
        {
            packedData += String.Format("{0}{1}", m_difficulty[i].Pack(), _epSep);
        }

        packedData += String.Format("{0}{1}", m_traversalCost, _epSep);
        packedData += String.Format("{0}{1}", m_episodeShards, _epSep);
        packedData += String.Format("{0}{1}", (int)m_storyLine, _epSep);
        packedData += String.Format("{0}{1}", m_episodeName, _epSep);
        packedData += String.Format("{0}{1}", (int)m_arenaType, _epSep);
        packedData += String.Format("{0}{1}", (int)m_showType, _epSep);

        return packedData;
    }

    /// <summary>
    /// Virtual so BattleGroupEpisodeData can read its own layout. Fields are read in a fixed order
    /// with one running index, and each read is guarded by a length check, so a shorter string
    /// leaves the trailing fields at their current values. Null or empty data changes nothing.
    /// </summary>
    public virtual void Load(string data)
    {
        if (!String.IsNullOrEmpty(data))
        {
            string[] stringSeperators = new string[] { _epSep };
            string[] resultStrings = data.Split(stringSeperators, StringSplitOptions.None);

            int index = 0;

            if (resultStrings != null)
            {
                // The loop length comes from m_difficulty.Count, matching Pack, which writes no
                // count.
                for (int i = 0; i < m_difficulty.Count; i++)
                {
                    if (resultStrings.Length > index)
                    {
                        m_difficulty[i].Load(resultStrings[index++]);
                        // A loaded target rating of zero or below is replaced by the computed
                        // rating for this list position cast to eDifficulty.
                        if (m_difficulty[i].m_targetRating <= 0)
                        {
                            m_difficulty[i].m_targetRating = m_difficulty[i].GetTargetRating((eDifficulty)i);
                        }
                    }
                }
            }

            // Episode-wide fields follow the difficulty tokens in Pack's order: traversal cost,
            // shards, story line, name, arena type, show type.
            if (resultStrings.Length > index)
            {
                m_traversalCost = Utility.ParseStrToInt(resultStrings[index++], 0);
            }

            if (resultStrings.Length > index)
            {
                m_episodeShards = Utility.ParseStrToInt(resultStrings[index++], 0);
            }

            if (resultStrings.Length > index)
            {
                m_storyLine = (eStoryLineTypes)Utility.ParseStrToInt(resultStrings[index++], 0);
            }

            if (resultStrings.Length > index)
            {
                m_episodeName = System.Convert.ToString(resultStrings[index++]);
            }

            if (resultStrings.Length > index)
            {
                m_arenaType = (eArenaType)Utility.ParseStrToInt(resultStrings[index++], 0);
            }

            if (resultStrings.Length > index)
            {
                m_showType = (eShowType)Utility.ParseStrToInt(resultStrings[index++], 0);
            }

            // From here the order is opponent type, rarity, color, then random show type.
            if (resultStrings.Length > index)
            {
                m_randomOpponentType = (ePvEEventRandomOpponentType)Utility.ParseStrToInt(resultStrings[index++], 0);
            }

            if (resultStrings.Length > index)
            {
                m_randomOpponentRarity = (eRarity)Utility.ParseStrToInt(resultStrings[index++], 0);
            }

            if (resultStrings.Length > index)
            {
                m_randomOpponentColor = (eCharacterColors)Utility.ParseStrToInt(resultStrings[index++], 0);
            }

            if (resultStrings.Length > index)
            {
                m_randomShowType = (eShowType)Utility.ParseStrToInt(resultStrings[index++], 0);
            }
        }
    }

    /// <summary>
    /// Rebuilds the node graph of every difficulty from m_nodeLinkData. The string holds one
    /// segment per difficulty, split on _opSepNodeLink2, and segment i is applied to
    /// m_difficulty[i]. The segment count must therefore not exceed the number of difficulties, and
    /// every node and child id must be a valid index into that difficulty's Nodes. After linking a
    /// segment it rebases that difficulty's positions and tags its start and end nodes.
    /// </summary>
    public void LoadNodeLinkData()
    {
        //Reset all connections
        for (int j = 0; j < m_difficulty.Count; j++)
        {
            // Parent and child object lists are replaced with fresh lists before linking, so
            // repeated calls do not stack links. The id lists m_childrenID and m_parentID are not
            // reset here; the Contains checks below keep them free of duplicates.
            for (int k = 0; k < m_difficulty[j].Nodes.Count; k++)
            {
                m_difficulty[j].Nodes[k].m_children = new List<EpisodeNode>();
                m_difficulty[j].Nodes[k].m_parents = new List<EpisodeNode>();
            }
        }

        //Iterate through the connections
        if (!string.IsNullOrEmpty(m_nodeLinkData))
        {
            string[] stringSeperators = new string[] { _opSepNodeLink2 };
            string[] resultStrings = m_nodeLinkData.Split(stringSeperators, StringSplitOptions.None);

            for (int i = 0; i < resultStrings.Length; i++)
            {
                // Splitting node and node positions
                string[] stringSeperators1 = new string[] { _opSepNodeLink1 };
                // Only element 1 of this split is read, and anything before _opSepNodeLink1 is
                // ignored.
                string[] ConnectionAndPositions = resultStrings[i].Split(stringSeperators1, StringSplitOptions.None);

                // Splitting node connections & position datas
                string[] stringSeperators2 = new string[] { _opSepNodeLink3 };
                // Element 0 holds the connections and element 1 holds the positions.
                string[] ConnectionAndPositionsData = ConnectionAndPositions[1].Split(stringSeperators2, StringSplitOptions.None);

                //  Splitting node connections
                string[] stringSeperators3 = new string[] { _opSepNodeLink4 };
                // One entry per node, made of the node id, _opSepNodeLink5, then the child ids
                // separated by _opSepNodeLink6.
                string[] connectionsList = ConnectionAndPositionsData[0].Split(stringSeperators3, StringSplitOptions.None);

                for (int j = 0; j < connectionsList.Length; j++)
                {
                    // Node ID and Child ID
                    string[] stringSeperators4 = new string[] { _opSepNodeLink5 };
                    string[] nodeChildData = connectionsList[j].Split(stringSeperators4, StringSplitOptions.None);

                    int nodeID = Utility.ParseStrToInt(nodeChildData[0], 0);
                    // The parsed id is used directly as the index into Nodes and also written to
                    // the node's m_id, so ids must match list positions.
                    m_difficulty[i].Nodes[nodeID].m_id = nodeID;

                    //Child IDs
                    string[] stringSeperators5 = new string[] { _opSepNodeLink6 };
                    // Each connection entry must contain _opSepNodeLink5, because element 1 is
                    // read without a length check.
                    string[] childData = nodeChildData[1].Split(stringSeperators5, StringSplitOptions.None);

                    for (int k = 0; k < childData.Length; k++)
                    {
                        // A child id of -1 is skipped, and -1 is also the default passed to the
                        // parser.
                        int childID = Utility.ParseStrToInt(childData[k], -1);
                        // Each link is recorded four ways, each guarded by Contains: the child id
                        // and child node on the parent, and the parent id and parent node on the
                        // child. Example: an entry for node 0 with children 1 and 2 gives node 0
                        // the children ids [1, 2] and the children [node 1, node 2], and nodes 1
                        // and 2 each get parent 0.
                        if (childID != -1)
                        {
                            //Iterate the NodeList and ChildList
                            if (!m_difficulty[i].Nodes[nodeID].m_childrenID.Contains(childID))
                            {
                                m_difficulty[i].Nodes[nodeID].m_childrenID.Add(childID);
                            }

                            //Add child to node
                            if (!m_difficulty[i].Nodes[nodeID].m_children.Contains(m_difficulty[i].Nodes[childID]))
                            {
                                m_difficulty[i].Nodes[nodeID].m_children.Add(m_difficulty[i].Nodes[childID]);
                            }

                            //Set childs parent ID
                            if (!m_difficulty[i].Nodes[childID].m_parentID.Contains(nodeID))
                            {
                                m_difficulty[i].Nodes[childID].m_parentID.Add(nodeID);
                            }

                            //Add Parent to Child node
                            if (!m_difficulty[i].Nodes[childID].m_parents.Contains(m_difficulty[i].Nodes[nodeID]))
                            {
                                m_difficulty[i].Nodes[childID].m_parents.Add(m_difficulty[i].Nodes[nodeID]);
                            }
                        }
                    }
                }

                // Node ID and position
                string[] stringSeperators6 = new string[] { _opSepNodeLink5 };
                // Positions are assigned by entry order, so entry j goes to Nodes[j] whatever id
                // it carries. Within an entry split on _opSepNodeLink6, element 1 is x and element
                // 2 is y, and element 0 is not read.
                string[] positions = ConnectionAndPositionsData[1].Split(stringSeperators6, StringSplitOptions.None);
                List<Vector2> positionsList = new List<Vector2>();
                for (int j = 0; j < positions.Length; j++)
                {
                    string[] stringSeperators7 = new string[] { _opSepNodeLink6 };
                    string[] posData = positions[j].Split(stringSeperators7, StringSplitOptions.None);

                    int xposData = Utility.ParseStrToInt(posData[1], 0);
                    int yposData = Utility.ParseStrToInt(posData[2], 0);
                    Vector2 position = new Vector2(xposData, yposData);
                    m_difficulty[i].Nodes[j].m_positions = position;
                    positionsList.Add(position);
                }

                // Rebasing runs only after every position of this difficulty is set, because it
                // uses Nodes[0] as the origin. Root and tail tagging runs after the links are in
                // place.
                SetPositionsByOrigin(positionsList, m_difficulty[i]);
                IdentifyRootAndTailNodes(m_difficulty[i]);
            }            
        }
    }

    /// <summary>
    /// Shifts every node so that Nodes[0] sits at (0, 0), scales by 3 and flips y. Example: origin
    /// (10, 20) and node (14, 25) give (4, 5), then (12, 15), then (12, -15). Needs at least one
    /// node.
    /// </summary>
    void SetPositionsByOrigin(List<Vector2> a_positionList, EpisodeDifficulty a_difficulty)
    {
        Vector2 origin = a_difficulty.Nodes[0].m_positions;
        for (int i = 0; i < a_difficulty.Nodes.Count; i++)
        {
            a_difficulty.Nodes[i].m_positions = (a_difficulty.Nodes[i].m_positions - origin);
            a_difficulty.Nodes[i].m_positions *= 3;
            a_difficulty.Nodes[i].m_positions.y *= -1;
        }
    }

    /// <summary>
    /// Replaces each coordinate with its rank among the distinct sorted values, centring y on half
    /// the distinct count and inverting it. Example: distinct y values 0, 5 and 9 give yOffset 1,
    /// so y 0 becomes 1, y 5 becomes 0 and y 9 becomes -1; distinct x values 2 and 7 map x 7 to 1.
    /// A node coordinate missing from the list argument gets IndexOf -1.
    /// </summary>
    void SetPositionsByUnits(List<Vector2> a_positionList, EpisodeDifficulty a_difficulty)
    {
        //Condenses the positions
        List<float> distinctXPosition = a_positionList.ConvertAll(q => q.x).Distinct().ToList();
        List<float> distinctYPosition = a_positionList.ConvertAll(q => q.y).Distinct().ToList();
        distinctXPosition.Sort();
        distinctYPosition.Sort();


        // Integer division: 4 distinct values give 2, and 3 give 1.
        int yOffset = distinctYPosition.Count / 2;

        for (int i = 0; i < a_difficulty.Nodes.Count; i++)
        {
            a_difficulty.Nodes[i].m_positions.x = distinctXPosition.IndexOf(a_difficulty.Nodes[i].m_positions.x);
            a_difficulty.Nodes[i].m_positions.y = (yOffset - distinctYPosition.IndexOf(a_difficulty.Nodes[i].m_positions.y));
        }
    }

    /// <summary>
    /// Nodes with no parents become START_NODE and nodes with no children become END_NODE. The tail
    /// pass runs second, so an isolated node with neither ends up END_NODE. Nodes with both keep
    /// their previous type.
    /// </summary>
    void IdentifyRootAndTailNodes(EpisodeDifficulty a_difficulty)
    {
        //start nodes aka rootnode
        List<EpisodeNode> rootNodes = a_difficulty.Nodes.Where(q => q.m_parents.Count < 1).ToList();
        if (rootNodes != null && rootNodes.Count > 0)
        {
            for (int i = 0; i < rootNodes.Count; i++)
            {
                rootNodes[i].m_eBranchNodeType = eBranchNodeType.START_NODE;
            }
        }

        //end nodes aka tail nodes
        List<EpisodeNode> tailNodes = a_difficulty.Nodes.Where(q => q.m_children.Count < 1).ToList();
        if (tailNodes != null && tailNodes.Count > 0)
        {
            for (int i = 0; i < tailNodes.Count; i++)
            {
                tailNodes[i].m_eBranchNodeType = eBranchNodeType.END_NODE;
            }
        }
    }


    /// <summary>
    /// Path prefix for saved episode files. The path is AssetPath plus a name plus .txt, so an
    /// asset named Ep01 maps to 12_ProgressionData/PveEpisodes/Ep01.txt.
    /// </summary>
    public static string AssetPath = "12_ProgressionData/PveEpisodes/";

    /// <summary>
    /// Editor context-menu action. The wrapper receives the same difficulty list reference, not a
    /// copy, together with only the story line, arena type and traversal cost.
    /// </summary>
    [ContextMenu("Save")]
    void Save()
    {
        EpisodeDataWrapper iDW = new EpisodeDataWrapper();
        iDW.m_episodeDifficulty = m_difficulty;
        iDW.m_storyLine = m_storyLine;
        iDW.m_arenaType = m_arenaType;
        iDW.m_traversalCost = m_traversalCost;

        iCDNUnityJSON fileJson = new iCDNUnityJSON();
        fileJson.SetObject(iDW, AssetPath + name + ".txt", typeof(EpisodeDataWrapper));   
    }

    /// <summary>
    /// Context-menu action that reads the file named after this asset.
    /// </summary>
    [ContextMenu("Load")]
    public void Load()
    {
        LoadFromFile(name);
    }

    /// <summary>
    /// When the file yields no wrapper, all fields keep their values. Otherwise the difficulty list
    /// is replaced by the list read from the file, along with story line, arena type and traversal
    /// cost.
    /// </summary>
    public void LoadFromFile(string epFileName)
    {
        iCDNUnityJSON fileJson = new iCDNUnityJSON();
        EpisodeDataWrapper iDW = (EpisodeDataWrapper)fileJson.GetObject(AssetPath + epFileName + ".txt", typeof(EpisodeDataWrapper));

        if (iDW != null)
        {
            m_difficulty = iDW.m_episodeDifficulty;
            m_storyLine = iDW.m_storyLine;
            m_arenaType = iDW.m_arenaType;
            m_traversalCost = iDW.m_traversalCost;
        }
    }

    [ContextMenu("SaveForEvent")]
    public void PackProgressionDataForEvent()
    {
    }

    /// <summary>
    /// Takes only the difficulty list, by reference. The wrapper's story line, arena type and
    /// traversal cost are left untouched.
    /// </summary>
    public void Load(EpisodeDataWrapper a_epData)
    {
        // Load all general data
        m_difficulty = a_epData.m_episodeDifficulty;
    }

    #region PveCharacterData_specificDataGetters

    /// <summary>
    /// Both overloads turn the enum value into a list index, so eDifficulty and eEpisodeDifficulty
    /// values must line up with list positions.
    /// </summary>
    public List<CharacterDetails> GetAllOpponents(eDifficulty a_difficulty)
    {
        return m_difficulty[(int)a_difficulty].GetAllOpponents();
    }

    public List<CharacterDetails> GetAllOpponents(eEpisodeDifficulty a_difficulty)
    {
        return m_difficulty[(int)a_difficulty].GetAllOpponents();
    }


    /// <summary>
    /// Distinct keeps first-occurrence order, so colours A, B, A give A, B.
    /// </summary>
    public List<eCharacterColors> GetUniqueCharacterClassList(List<CharacterDetails> a_characterList)
    {
        return a_characterList.Select(q => q.CharacterColor).Distinct().ToList();
    }

    #endregion PveCharacterData_specificDataGetters

    #region PveArena_specificDataGetters

    /// <summary>
    /// Returns the stored rating. Load has already replaced any rating of zero or below.
    /// </summary>
    public int GetTargetRating(eDifficulty a_difficulty)
    {
        return m_difficulty[(int)a_difficulty].m_targetRating;
    }

    /// <summary>
    /// Counts nodes whose GetEligibilityValid is true. The null check covers a null entry stored in
    /// the list; an index outside the list throws in GetDifficulty instead.
    /// </summary>
    public int GetAllNodeEligibilityCount(eEpisodeDifficulty a_difficulty)
    {
        EpisodeDifficulty Instance = GetDifficulty((int)a_difficulty);

        if (Instance == null)
        {
            return 0;
        }

        int j;
        int count = 0;

        for (j = 0; j < Instance.Nodes.Count; j++)
        {
            if (Instance.Nodes[j].GetEligibilityValid()== true)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Concatenates each filter list across all nodes of the difficulty, then removes duplicates
    /// while keeping first-seen order. GetEligible and GetEligibilityInfo read only element 0 of
    /// each list. Checks against this merged result therefore use the value from the earliest node
    /// that sets that filter.
    /// </summary>
    public EntryEligibilty GetAllNodeEligibilities(eEpisodeDifficulty a_difficulty)
    {
        EpisodeDifficulty Instance = GetDifficulty((int)a_difficulty);

        if (Instance == null)
        {
            return null;
        }
        EntryEligibilty allNodeEligibilty = new EntryEligibilty();
        //Merges all the lists together
        for (int i = 0; i < Instance.Nodes.Count; i++)
        {
            allNodeEligibilty.rarityList = allNodeEligibilty.rarityList.Concat(Instance.Nodes[i].m_entryEligibility.rarityList).ToList();
            allNodeEligibilty.overDriveList = allNodeEligibilty.overDriveList.Concat(Instance.Nodes[i].m_entryEligibility.overDriveList).ToList();
            allNodeEligibilty.colorList = allNodeEligibilty.colorList.Concat(Instance.Nodes[i].m_entryEligibility.colorList).ToList();
            allNodeEligibilty.showTypeList = allNodeEligibilty.showTypeList.Concat(Instance.Nodes[i].m_entryEligibility.showTypeList).ToList();
            allNodeEligibilty.characterList = allNodeEligibilty.characterList.Concat(Instance.Nodes[i].m_entryEligibility.characterList).ToList();
            allNodeEligibilty.moveGender = allNodeEligibilty.moveGender.Concat(Instance.Nodes[i].m_entryEligibility.moveGender).ToList();
        }

        //Removes duplicates
        allNodeEligibilty.rarityList = allNodeEligibilty.rarityList.Distinct().ToList();
        allNodeEligibilty.overDriveList = allNodeEligibilty.overDriveList.Distinct().ToList();
        allNodeEligibilty.colorList = allNodeEligibilty.colorList.Distinct().ToList();
        allNodeEligibilty.showTypeList = allNodeEligibilty.showTypeList.Distinct().ToList();
        allNodeEligibilty.characterList = allNodeEligibilty.characterList.Distinct().ToList();
        allNodeEligibilty.moveGender = allNodeEligibilty.moveGender.Distinct().ToList();
        return allNodeEligibilty;
    }
    #endregion PveArena_specificDataGetters
}


/// <summary>
/// Six filter lists that restrict which characters may enter a node. An empty list means that
/// filter places no restriction.
/// </summary>
[Serializable]
public class EntryEligibilty
{
    // For Node Menu lock, used for entry eligibility
    public List<eRarity> rarityList;
    public List<eRarity> overDriveList;
    public List<eCharacterColors> colorList;
    public List<eShowType> showTypeList;
    public List<eCharacterNames> characterList;
    public List<eMoveGender> moveGender;

    /// <summary>
    /// _epSep separates values within one filter, and _epSep1 separates the six filters.
    /// </summary>
    const string _epSep = "5^";
    const string _epSep1 = "6^";
    public EntryEligibilty()
    {
        rarityList = new List<eRarity>();
        overDriveList = new List<eRarity>();
        colorList = new List<eCharacterColors>();
        showTypeList = new List<eShowType>();
        characterList = new List<eCharacterNames>();
        moveGender = new List<eMoveGender>();
    }

    //Returns if there is entry eligibility
    public bool GetValid()
    {
        // Returns true when at least one of the six filters holds a value.
        if (rarityList != null && rarityList.Count > 0)
        {
            return true;
        }

        if (overDriveList != null && overDriveList.Count > 0)
        {
            return true;
        }

        if (colorList != null && colorList.Count > 0)
        {
            return true;
        }

        if (showTypeList != null && showTypeList.Count > 0)
        {
            return true;
        }

        if (characterList != null && characterList.Count > 0)
        {
            return true;
        }

        if (moveGender != null && moveGender.Count > 0)
        {
            return true;
        }

        return false;
    }
    //Checks if the characters entry eligibilty is true (for team setup)
    public bool GetEligible(CharacterDetails character)
    {
        // Each non-empty filter is matched using only its first element, and every filter must
        // pass; a null character fails. The overdrive filter needs a rarity equal to
        // overDriveList[0] and an overdrive level above 0. Example: with rarityList [R] and
        // colorList [C], only a character of rarity R and class C passes.
        if (character == null)
        {
            return false;
        }

        if (rarityList != null && rarityList.Count > 0 && character.CharacterRarity != rarityList[0])
        {
                return false;
        }


        if (overDriveList != null && overDriveList.Count > 0 && (character.CharacterRarity != overDriveList[0] || character.OverDriveLevel <= 0))
        {
                return false;
        }

        if (colorList != null && colorList.Count > 0 && character.CharacterColor != colorList[0])
        {
                return false;
        }


        if (showTypeList != null && showTypeList.Count > 0 && !character.GetCharacterShow(showTypeList[0]))
        {
                return false;
        }

        if (characterList != null && characterList.Count > 0 && character.m_IsActualChar != characterList[0])
        {
                return false;
        }

        if (moveGender != null && moveGender.Count > 0 && !character.GetCharacterGender(moveGender[0]))
        {
                return false;
        }

        return true;
    }

    //Checks if the any of the characters pass the eligibility + gives lock information
    public bool GetEligible(List<CharacterDetails> characters, bool gate, out string info)
    {
        // Team check: each non-empty filter needs at least one character that matches its first
        // value, and different characters may satisfy different filters. Filters are tested in a
        // fixed order (rarity, overdrive, class, show, character, gender). The first filter with
        // no match sets info through GameVariables using the gate flag. On success info is empty.
        if (rarityList != null && rarityList.Count > 0 && !characters.Exists(x => x.CharacterRarity == rarityList[0]))
        {
            info = GameVariables.GetNodeRequirementRarity(rarityList[0], gate);
            return false;
        }


        if (overDriveList != null && overDriveList.Count > 0 && !characters.Exists(x => x.CharacterRarity == overDriveList[0] && x.OverDriveLevel > 0))
        {
            info = GameVariables.GetNodeRequirementOverdrive(overDriveList[0], gate);
            return false;
        }

        if (colorList != null && colorList.Count > 0 && !characters.Exists(x => x.CharacterColor == colorList[0]))
        {
            info = GameVariables.GetNodeRequirementClass(colorList[0], gate);
            return false;
        }


        if (showTypeList != null && showTypeList.Count > 0 && !characters.Exists(x => x.GetCharacterShow(showTypeList[0])))
        {
            info = GameVariables.GetNodeRequirementShow(showTypeList[0], gate);
            return false;
        }

        if (characterList != null && characterList.Count > 0 && !characters.Exists(x => x.m_IsActualChar == characterList[0]))
        {
            info = GameVariables.GetNodeRequirementCharacter(characterList[0], gate);
            return false;
        }

        if (moveGender != null && moveGender.Count > 0 && !characters.Exists(x => x.GetCharacterGender(moveGender[0])))
        {
            info = GameVariables.GetNodeRequirementGender(moveGender[0], gate);
            return false;
        }

        info = string.Empty;
        return true;
    }

    //Returns the string of the first reason an entry is locked
    public string GetEligibilityInfo(bool gate)
    {
        // Returns the requirement text of the first non-empty filter, in the same order, without
        // looking at any character. Returns an empty string when no filter is set.
        if (rarityList != null && rarityList.Count > 0)
        {
            return GameVariables.GetNodeRequirementRarity(rarityList[0], gate);
        }

        if (overDriveList != null && overDriveList.Count > 0)
        {
            return GameVariables.GetNodeRequirementOverdrive(overDriveList[0], gate);
        }

        if (colorList != null && colorList.Count > 0)
        {
            return GameVariables.GetNodeRequirementClass(colorList[0], gate);
        }

        if (showTypeList != null && showTypeList.Count > 0)
        {
            return GameVariables.GetNodeRequirementShow(showTypeList[0], gate);
        }

        if (characterList != null && characterList.Count > 0)
        {
            return GameVariables.GetNodeRequirementCharacter(characterList[0], gate);
        }

        if (moveGender != null && moveGender.Count > 0)
        {
            return GameVariables.GetNodeRequirementGender(moveGender[0], gate);
        }

        return string.Empty;
    }

    #region SaveLoading
    /// <summary>
    /// Splits data into up to six sections on _epSep1, then splits each section into values on
    /// _epSep. Empty values are skipped, so an empty section adds nothing. Values are appended to
    /// whatever the lists already hold. Sections follow PackEntryData's order: rarity, overdrive,
    /// class, show type, character, gender.
    /// </summary>
    public void LoadEntryData(string data)
    {
        //Splits data up into each filter
        string[] stringSeperators1 = new string[] { _epSep1 };
        string[] resultStrings = data.Split(stringSeperators1, StringSplitOptions.None);

        //Adds rarity data to rarityLIst
        string[] stringSeperators = new string[] { _epSep };
        string[] Strings;
        if (resultStrings.Length > 0)
        {
            Strings = resultStrings[0].Split(stringSeperators, StringSplitOptions.None);
            for (int i = 0; i < Strings.Length; i++)
            {
                if (!string.IsNullOrEmpty(Strings[i]))
                {
                    rarityList.Add((eRarity)Utility.ParseStrToInt(Strings[i], 0));
                }
            }
        }
        //Adds overdrive data to overDriveList
        if (resultStrings.Length > 1)
        {
            Strings = resultStrings[1].Split(stringSeperators, StringSplitOptions.None);
            for (int i = 0; i < Strings.Length; i++)
            {
                if (!string.IsNullOrEmpty(Strings[i]))
                {
                    overDriveList.Add((eRarity)Utility.ParseStrToInt(Strings[i], 0));
                }
            }
        }

        //Adds class data to colorList
        if (resultStrings.Length > 2)
        {
            Strings = resultStrings[2].Split(stringSeperators, StringSplitOptions.None);
            for (int i = 0; i < Strings.Length; i++)
            {
                if (!string.IsNullOrEmpty(Strings[i]))
                {
                    colorList.Add((eCharacterColors)Utility.ParseStrToInt(Strings[i], 0));
                }
            }
        }

        //Adds show type to showTypeList
        if (resultStrings.Length > 3)
        {
            Strings = resultStrings[3].Split(stringSeperators, StringSplitOptions.None);
            for (int i = 0; i < Strings.Length; i++)
            {
                if (!string.IsNullOrEmpty(Strings[i]))
                {
                    showTypeList.Add((eShowType)Utility.ParseStrToInt(Strings[i], 0));
                }
            }
        }

        //Adds characters to characterList
        if (resultStrings.Length > 4)
        {
            Strings = resultStrings[4].Split(stringSeperators, StringSplitOptions.None);
            for (int i = 0; i < Strings.Length; i++)
            {
                if (!string.IsNullOrEmpty(Strings[i]))
                {
                    characterList.Add((eCharacterNames)Utility.ParseStrToInt(Strings[i], 0));
                }
            }
        }

        //Adds Gender to GenderList
        if (resultStrings.Length > 5)
        {
            Strings = resultStrings[5].Split(stringSeperators, StringSplitOptions.None);
            for (int i = 0; i < Strings.Length; i++)
            {
                if (!string.IsNullOrEmpty(Strings[i]))
                {
                    moveGender.Add((eMoveGender)Utility.ParseStrToInt(Strings[i], 0));
                }
            }
        }
    }

    /// <summary>
    /// Writes the six lists in load order, joining values with _epSep (none after the last value)
    /// and dividing sections with _epSep1 (none after the final gender section). Example: a rarity
    /// list of 1 and 3 with every other list empty gives 1, _epSep, 3, then five _epSep1 in a row.
    /// </summary>
    public string PackEntryData()
    {
        string packedData = string.Empty;

        for (int i = 0; i < rarityList.Count; ++i)
        {
            packedData += ((int)rarityList[i]).ToString();

            if (i < rarityList.Count - 1)
            {
                packedData += _epSep;
            }
        } packedData += _epSep1;

        for (int i = 0; i < overDriveList.Count; ++i)
        {
            packedData += ((int)overDriveList[i]).ToString();

            if (i < overDriveList.Count - 1)
            {
                packedData += _epSep;
            }
        } packedData += _epSep1;

        for (int i = 0; i < colorList.Count; ++i)
        {
            packedData += ((int)colorList[i]).ToString();

            if (i < colorList.Count - 1)
            {
                packedData += _epSep;
            }
        } packedData += _epSep1;

        for (int i = 0; i < showTypeList.Count; ++i)
        {
            packedData += ((int)showTypeList[i]).ToString();

            if (i < showTypeList.Count - 1)
            {
                packedData += _epSep;
            }
        } packedData += _epSep1;

        for (int i = 0; i < characterList.Count; ++i)
        {
            packedData += ((int)characterList[i]).ToString();

            if (i < characterList.Count - 1)
            {
                packedData += _epSep;
            }
        }
        packedData += _epSep1;
        for (int i = 0; i < moveGender.Count; ++i)
        {
            packedData += ((int)moveGender[i]).ToString();

            if (i < moveGender.Count - 1)
            {
                packedData += _epSep;
            }
        }
        return packedData;
    }
    #endregion
}
