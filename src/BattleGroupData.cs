/*
 * Stores the per-node and per-battle-group progress of an alliance event and converts it to and
 * from strings. BattleGroupNodeData keeps one contribution entry per user name for a node. It
 * packs them as a ':'-joined list that starts with the node status, and it merges loaded entries
 * by keeping the higher score. BattleGroupData keeps those nodes in a dictionary keyed by the node
 * index as a string, serialises that dictionary as JSON, and packs its own identifiers as a
 * '!'-joined string. RefreshNodes reads node strings from the current player's clan custom
 * attributes, merges them into the dictionary, and then copies each node's status and total score
 * into the event's node progression data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using System;

// BattleGroupNodeData Activity Data - Serialize
[System.Serializable]
public class BattleGroupNodeData
{    
    /// <summary>
    /// The merge paths (UpdateUserContribution and LoadNodeData) add a user only when no entry with
    /// that exact name exists, so each name appears once when the list is filled through them.
    /// </summary>
    public List<PlayerContribution_BG> userContributionList { get; set; }

    /// <summary>
    /// These are set only through UpdateActiveuserDetails and are not part of the PackNodeData
    /// string, so a Pack/Load round trip does not carry them.
    /// </summary>
    public string activeUserName;
    public long activeUserStartTime;
    public long activeUserEndTime;

    /// <summary>
    /// Splits the status from each packed contribution. A contribution's Pack output must not
    /// contain ':', or LoadNodeData would split it into several tokens.
    /// </summary>
    public const string _sep = ":";

    /// <summary>
    /// Json.NET uses this public parameterless constructor when BattleGroupData.LoadNodeData
    /// deserialises nodes, and then fills the public members.
    /// </summary>
    public BattleGroupNodeData()
    {
        userContributionList = new List<PlayerContribution_BG>();
    }

    public BattleGroupNodeData(string data)
    {
        userContributionList = new List<PlayerContribution_BG>();
        LoadNodeData(data);
    }

    /// <summary>
    /// Status is assigned before the first contribution, so the max taken in UpdateUserContribution
    /// keeps it. A null or empty name leaves the list empty but still sets the status.
    /// </summary>
    public BattleGroupNodeData(string userName, int userDamage, eStatus status, bool bUpdateOnly)
    {
        userContributionList = new List<PlayerContribution_BG>();
        Status = status;
        if (!string.IsNullOrEmpty(userName))
        {
            UpdateUserContribution(userName, userDamage, status, bUpdateOnly);
        }
    }

    public int TotalScore
    {
        get
        {
            // Sums every contribution's score. For example, scores 120 and 80 give 200, which
            // RefreshNodes writes as the opponent's health.
            return userContributionList != null ? userContributionList.Sum(x => x.Score) : 0;
        }
    }

    public eStatus Status { get; set;}

    ~BattleGroupNodeData()
    {
        if (userContributionList != null)
        {
            userContributionList.Clear();
            userContributionList = null;
        }
    }

    /// <summary>
    /// Names are matched with exact, case-sensitive Equals, and BattleGroupData passes lower-cased
    /// names. A new name is added with the damage as its score. For an existing entry with score 50
    /// and damage 30, bUpdateOnly false gives 80, while true keeps max(50, 30) = 50.
    /// </summary>
    public void UpdateUserContribution(string userName, int userDamage, eStatus status, bool bUpdateOnly)
    {
        if (userContributionList == null)
        {
            return;
        }

        PlayerContribution_BG data = userContributionList.Find(x => x.UserName.Equals(userName));
        if (data == null)
        {
            userContributionList.Add(new PlayerContribution_BG(userName, userDamage, userName, (CooperativeTarget.eStatus)status));
        }
        else
        {
            if (!bUpdateOnly)
            {
                data.Score += userDamage;
            }
            else
            {
                if (data.Score < userDamage) data.Score = userDamage;
            }
        }
        // The node status is only raised here, never lowered.
        Status = Status > status ? Status : status;
    }

    public void UpdateActiveuserDetails(string a_userName, long a_startTime, long a_endTime)
    {
        activeUserName = a_userName;
        activeUserStartTime = a_startTime;
        activeUserEndTime = a_endTime;
    }
    
    /// <summary>
    /// Produces, for example, "2:&lt;a&gt;:&lt;b&gt;:" for status 2 and two contributions. The
    /// trailing separator yields an empty last token, which LoadNodeData skips.
    /// </summary>
    public string PackNodeData()
    {
        string data = (int)Status + _sep;
        if (userContributionList != null && userContributionList.Count > 0)
        {
            foreach (PlayerContribution_BG userContrib in userContributionList)
            {
                data += userContrib.Pack() + _sep;
            }
        }
        return data;
    }

    /// <summary>
    /// A null or empty string leaves the node unchanged. Otherwise the first token overwrites
    /// Status, even with a lower value, and each further token is merged by name. Entries already
    /// in the list that are absent from the data are kept.
    /// </summary>
    public void LoadNodeData(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            string[] subTokens = data.Split(new string[] { _sep }, System.StringSplitOptions.None);
            int tokenIdx = 0;
            if (subTokens.Length > tokenIdx)
            {
                Status = (eStatus)Utility.ParseStrToInt(subTokens[tokenIdx++]);
            }

            while (tokenIdx < subTokens.Length)
            {
                if (!string.IsNullOrEmpty(subTokens[tokenIdx]))
                {
                    var userScoreEntry = new PlayerContribution_BG();
                    userScoreEntry.Load(subTokens[tokenIdx++]);

                    // An existing name keeps the larger score, so reloading the same string
                    // changes nothing. For example, an existing 70 and a loaded 40 stay at 70.
                    PlayerContribution_BG existingData = userContributionList.Find(x => x.UserName.Equals(userScoreEntry.UserName));
                    if ( (userContributionList.Count == 0) || existingData == null )
                    {
                        userContributionList.Add(userScoreEntry);
                    }
                    else
                    {
                        if (existingData != null && existingData.Score < userScoreEntry.Score)
                        {
                            existingData.Score = userScoreEntry.Score;
                        }
                    }
                }
                else
                {
                    // Empty tokens, such as the one after the trailing separator, are stepped over
                    // without creating an entry.
                    tokenIdx++;
                }
            }
        }
    }
}

//Whole Battlegroup Data serialise
public class BattleGroupData
{
    /// <summary>
    /// RefreshNodes uses this to reach the league id, the episode node list and the alliance
    /// progression data.
    /// </summary>
    EventData _eventData;
    int setId;
    /// <summary>
    /// Stays -1 until it is set by the index constructor or by Load. Together with setId, it forms
    /// part of each node's clan attribute key.
    /// </summary>
    private int id = -1;
    public int m_mapIndex;  
    public int m_joinedUserCount;
    /// <summary>
    /// This list is not included in Pack, so it is not restored by Load.
    /// </summary>
    public List<string> m_usersJoined;
    /// <summary>
    /// Must differ from the ':' node separator and from the '^' used by EventSetData.PackEventSet,
    /// which embeds Pack's output as one token.
    /// </summary>
    public const string _sep = "!";
    /// <summary>
    /// Keys are node indices written as decimal strings ("0", "1", ...), the same form used by
    /// RefreshNodes and UpdateBattleGroupDataForNode.
    /// </summary>
    public Dictionary<string, BattleGroupNodeData> userBattleGroupScore;

    /// <summary>
    /// Restores only id, setId, map index and joined count from a Pack string. Status keeps its
    /// default and the score dictionary stays empty until LoadNodeData or RefreshNodes fills it.
    /// </summary>
    public BattleGroupData(EventData a_eventData, string data)
    {
        _eventData = a_eventData;
        userBattleGroupScore = new Dictionary<string, BattleGroupNodeData>();
        m_usersJoined = new List<string>();
        Load(data);
    }


    public BattleGroupData(EventData eventData, int index, int setIndex, int mapIndex)
    {
        _eventData = eventData;
        id = index;
        setId = setIndex;
        Status = eBattleGroupStatus.NONE;
        m_mapIndex = mapIndex;
        m_joinedUserCount = 0;
        m_usersJoined = new List<string>();
        userBattleGroupScore = new Dictionary<string, BattleGroupNodeData>();
    }

    public eBattleGroupStatus Status { get; private set; }

    public double CompletionPoints { get; private set; }

    public int ID
    {
        get { return id; }
    }

    ~BattleGroupData()
    {
        if (userBattleGroupScore != null)
        {
            userBattleGroupScore.Clear();
            userBattleGroupScore = null;
        }
        if (m_usersJoined != null)
        {
            m_usersJoined.Clear();
            m_usersJoined = null;
        }
    }

    /// <summary>
    /// Serialises the whole node dictionary, including every node's contributions and status, as
    /// one JSON string. LoadNodeData reads this form back.
    /// </summary>
    public string PackNodeData()
    {
        Debug.LogError(" PackNodeData " + userBattleGroupScore.Count);
        if (userBattleGroupScore.ContainsKey("0"))
        {
            Debug.LogError(" PackNodeData " + userBattleGroupScore["0"]);
        }

        string data = JsonConvert.SerializeObject(userBattleGroupScore);
        return data;
    }

    /// <summary>
    /// The comparison is numeric, so a status already at or above IN_PROGRESS is left unchanged.
    /// </summary>
    public void Activate()
    {
        if ((int)Status < (int)eBattleGroupStatus.IN_PROGRESS)
        {
            Status = eBattleGroupStatus.IN_PROGRESS;
        }
    }

    /// <summary>
    /// Only an IN_PROGRESS group can complete, so a group that was never activated stays in its
    /// current status.
    /// </summary>
    public void SetCompleted()
    {
        if (Status == eBattleGroupStatus.IN_PROGRESS)
        {
            Status = eBattleGroupStatus.COMPLETED;
        }
    }

    /// <summary>
    /// Replaces the dictionary instead of merging into it. A JSON "null" gives an empty dictionary.
    /// If parsing throws, the earlier Clear has already emptied the dictionary, so the group is
    /// left with no node scores.
    /// </summary>
    public void LoadNodeData(string data)
    {
        try
        {
            userBattleGroupScore.Clear();

            userBattleGroupScore = JsonConvert.DeserializeObject<Dictionary<string, BattleGroupNodeData>>(data) ?? new Dictionary<string, BattleGroupNodeData>();
        }
        catch (Exception e)
        {
            Debug.LogError(" exception = " + e.Message);
            return;
        }

        Debug.LogError(" LoadNodeData " + userBattleGroupScore.Count);
        if (userBattleGroupScore.ContainsKey("0") && userBattleGroupScore["0"] != null)
        {
            Debug.LogError(" LoadNodeData " + userBattleGroupScore["0"].Status);
        }
    }

    public void RefreshNodes()
    {
        // With league 5, set 1 and group 2, node 3 is read from the attribute "5_1_2_3".
        string nodeKeyFormat = _eventData.league.id + "_" + setId + "_" + id + "_";

        int nodeIndex = 0;

        // The node the alliance mode currently points at. Other unlocked or active nodes that are
        // not among its children are locked below.
        EpisodeNode epNode = _eventData.m_episodeData.m_difficulty[m_mapIndex].Nodes[ _eventData.AllianceModeData.CurrentNodeIndex ];
        //build allMEAP nodes from ServerNodeData
        foreach (var tempNode in _eventData.m_episodeData.m_difficulty[m_mapIndex].Nodes)
        {
            // nodeIndex is both the dictionary key and the index into the progression nodes, so
            // the episode node list and the progression node list must share their order and
            // length.
            string tempIndex = nodeIndex.ToString();

            if (BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.clan.CustomAttributes.ContainsKey(nodeKeyFormat + tempIndex))
            {
                string tempNodeData = BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.clan.GetCustomAttrib(nodeKeyFormat + tempIndex).ToString();
                if (!string.IsNullOrEmpty(tempNodeData))
                {
                    if (userBattleGroupScore.ContainsKey(tempIndex))
                    {
                        userBattleGroupScore[tempIndex].LoadNodeData(tempNodeData);
                    }
                    else
                    {
                        userBattleGroupScore.Add(tempIndex, new BattleGroupNodeData(tempNodeData));
                    }

                    NodeProgressionData nodeData = _eventData.AllianceModeData.EpisodeData[0].DifficultyData[m_mapIndex].Nodes[nodeIndex];
                    // The progression status is only raised from the merged node status. The
                    // opponent health written next is set to the node's summed damage.
                    if ((int)nodeData.Status < (int)userBattleGroupScore[tempIndex].Status)
                    {
                        nodeData.Status = userBattleGroupScore[tempIndex].Status;
                    }

                    //for opponenet healthbar update
                    _eventData.AllianceModeData.EpisodeData[0].DifficultyData[m_mapIndex].Nodes[nodeIndex].FightData[0].OpponentData[0].m_health = userBattleGroupScore[tempIndex].TotalScore;

                    // This check runs after the raise above and can lower a node to LOCKED. The
                    // current node itself is never locked by it.
                    if (tempNode.m_id != epNode.m_id)
                    {
                        if (nodeData.Status == eStatus.UNLOCKED || nodeData.Status == eStatus.ACTIVE)
                        {
                            if (!epNode.m_childrenID.Contains(tempNode.m_id))
                            {
                                nodeData.Status = eStatus.LOCKED;
                                Debug.LogError(" epNode.m_id set as LOCKED " + tempNode.m_id);
                            }
                        }
                    }
                }
            }
            // The index advances for every node, including nodes with no attribute, so keys stay
            // aligned with list positions.
            nodeIndex++;
        }
    }

    public string Pack()
    {
        // For id 2, set 1, map 0 and 4 joined users, this gives "2!1!0!4!".
        return id + _sep + setId + _sep + m_mapIndex + _sep + m_joinedUserCount + _sep;
    }

    /// <summary>
    /// Reads the four fields in Pack's order. A field with no token keeps its current value, and
    /// tokens after the fourth, such as the trailing empty one, are ignored.
    /// </summary>
    public void Load(string data)
    {
        string[] subTokens = data.Split(new string[] { _sep }, System.StringSplitOptions.None);
        int tokenIdx = 0;
        if (subTokens.Length > tokenIdx)
        {
            id = Utility.ParseStrToInt(subTokens[tokenIdx++]);
        }
        if (subTokens.Length > tokenIdx)
        {
            setId = Utility.ParseStrToInt(subTokens[tokenIdx++]);
        }
        if (subTokens.Length > tokenIdx)
        {
            m_mapIndex = Utility.ParseStrToInt(subTokens[tokenIdx++]);
        }
        if (subTokens.Length > tokenIdx)
        {
            m_joinedUserCount = Utility.ParseStrToInt(subTokens[tokenIdx++]);
        }
    }

    /// <summary>
    /// Adds the damage to the current user's running total for the node (bUpdateOnly is false),
    /// using the lower-cased user name. A missing node is created with the given status.
    /// </summary>
    public void UpdateBattleGroupDataForNode(int nodeIndex, int userDamage,eStatus status)
    {
        string key = nodeIndex.ToString();
        if (userBattleGroupScore.ContainsKey(key))
        {
            userBattleGroupScore[key].UpdateUserContribution(BriviTec.BriviTecMultiplayer.UserName.ToLower(), userDamage, status, false);
        }
        else
        {
            userBattleGroupScore.Add(key, new BattleGroupNodeData(BriviTec.BriviTecMultiplayer.UserName.ToLower(), userDamage, status, false));
        }

        Debug.LogError(" nodeIndex " + nodeIndex + " userDamage = " + userDamage + " status = " + status);
    }

    /// <summary>
    /// Only raises the status of an existing node. A missing key is logged, and no node is created.
    /// </summary>
    public void UpdateBattleGroupNodeStatus(int nodeIndex , eStatus status)
    {
        string key = nodeIndex.ToString();
        if (userBattleGroupScore.ContainsKey(key))
        {
            if ((int)userBattleGroupScore[key].Status < (int)status)
            {
                userBattleGroupScore[key].Status = status;
            }
        }
        else
        {
            Debug.LogError("No Key Found for  " + key);
        }
    }
}
