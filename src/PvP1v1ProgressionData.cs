/*
 * Holds the player's team and opponent for a 1v1 PvP match and works out the match rewards from
 * global game state. Copy1v1Rewards copies the configured 1v1 reward items into an episode's first
 * fight, and Proceess1v1FightReward hands the current node's first-fight rewards to
 * RewardAnalyser. The Calculate methods turn the rating difference between opponent and player
 * into respect points or shards, using the m_PvP_1v1_Config values.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PvP1v1ProgressionData
{

    /// <summary>
    /// The Calculate methods overwrite these from config on each call before using them.
    /// </summary>
    private float m_MinRating;
    private float m_MaxRating;

    private int m_BasePoints;
    private int m_BaseShards;

    private Team m_PlayerTeam;

    private PvPOpponentUserData m_opponentData;

    private const string _sep = "2;";


    public PvP1v1ProgressionData()
    {
        OpponentData = null;
    }


    public Team PlayerTeam
    {
        get
        {
            return m_PlayerTeam;
        }
        set
        {
            m_PlayerTeam = value;
        }
    }

    public PvPOpponentUserData OpponentData
    {
        get
        {
            return m_opponentData;
        }
        set
        {
            m_opponentData = value;
        }
    }

    /// <summary>
    /// Replaces the item list of the first fight in the first node of difficulty 0 with copies of
    /// the 1v1 reward items. That list must already exist, because it is cleared here, not created.
    /// </summary>
    public void Copy1v1Rewards(ref EpisodeData a_epResult)
    {

        List<RewardItem> rItemList = GameManager.Instance.MyWareHouse.MyPvP_1v1RewardData.m_RewardList.GetRewardItemList();

        int counter = 0;

        a_epResult.m_difficulty[0].Nodes[0].m_nodeFightList[0].m_reward.ItemList.Clear();
        foreach (RewardItem item in rItemList)
        {
            a_epResult.m_difficulty[0].Nodes[0].m_nodeFightList[0].m_reward.ItemList.Add(new RewardItem(item));
            // counter is the index of the copy just added, which lines up because the list was
            // cleared first. Probability is therefore set on the copy, and the warehouse items
            // keep their own values.
            a_epResult.m_difficulty[0].Nodes[0].m_nodeFightList[0].m_reward.ItemList[counter].Probability = 1.0f;
            counter++;
        }
    }


    /// <summary>
    /// Only the first fight of the current episode node is processed, with 1.0f and "REWARD_PVP"
    /// passed through to RewardAnalyser.
    /// </summary>
    public void Proceess1v1FightReward()
    {
        NodeFight currentNode = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[0];
        if (currentNode != null)
        {
            RewardAnalyser.ProcessRewardList(currentNode.m_reward.ItemList, 1.0f, "REWARD_PVP");
        }
    }


    /// <summary>
    /// Compares slot 0 of the player's current team with the first opponent of the current
    /// episode's first fight.
    /// </summary>
    public int CalculatePvP1v1RewardPoints()
    {
        float myPlayerRank = (float)GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[0].GetCharacter().m_CharRatingClassBonus;
        float oppRank = (float)GameManager.Instance.CurrentEpisode.m_difficulty[0].Nodes[0].m_nodeFightList[0].m_opponentList[0].m_characterDetails.m_CharRatingClassBonus;
        m_MaxRating = GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.MaxRating;
        m_MinRating = GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.MinRating;
        float Diff = oppRank - myPlayerRank;
        // Mathf.InverseLerp clamps to 0..1, so any difference outside MinRating..MaxRating earns
        // PointsMin or PointsMax. Example: MinRating -100, MaxRating 100, opponent 150 and player
        // 100 give Diff 50 and t 0.75. With PointsMin 10 and PointsMax 30 the Lerp is 25, and
        // BaseRespectPoints 50 makes 75.
        float t = Mathf.InverseLerp(m_MinRating, m_MaxRating, Diff);
        float pointRatio = Mathf.Lerp(GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.PointsMin, GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.PointsMax, t);
        m_BasePoints = GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.BaseRespectPoints;
        int resultPoints = m_BasePoints + (int)Mathf.FloorToInt(pointRatio);
        return resultPoints;
    }

    /// <summary>
    /// Takes m_CharRatingClassBonus from both characters and delegates to the float overload.
    /// </summary>
    public int CalculatePvP1v1ShardsRewardPoints(CharacterDetails playerDetails, CharacterDetails oppDetails)
    {
        return CalculatePvP1v1ShardsRewardPoints((float)playerDetails.m_CharRatingClassBonus, (float)oppDetails.m_CharRatingClassBonus);
    }



    /// <summary>
    /// Same formula as CalculatePvP1v1RewardPoints, but with ShardsMin, ShardsMax and BaseShards,
    /// and reading the ranks from the same team slot and opponent.
    /// </summary>
    public int CalculatePvP1v1ShardsRewardPoints()
    {
        float myPlayerRank = (float)GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[0].GetCharacter().m_CharRatingClassBonus;
        float oppRank = (float)GameManager.Instance.CurrentEpisode.m_difficulty[0].Nodes[0].m_nodeFightList[0].m_opponentList[0].m_characterDetails.m_CharRatingClassBonus;

        m_MaxRating = GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.MaxRating;
        m_MinRating = GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.MinRating;
        float Diff = oppRank - myPlayerRank;
        float t = Mathf.InverseLerp(m_MinRating, m_MaxRating, Diff);
        float pointRatio = Mathf.Lerp(GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.ShardsMin, GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.ShardsMax, t);

        m_BaseShards = GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.BaseShards;

        int resultPoints = m_BaseShards + (int)Mathf.FloorToInt(pointRatio);
        return resultPoints;
    }

    /// <summary>
    /// Applies the shard formula to explicit ranks, looking up only the config. A player rated
    /// above the opponent gives a negative Diff, which moves t toward 0, the ShardsMin end.
    /// </summary>
    public int CalculatePvP1v1ShardsRewardPoints(float playerRank, float OppRank)
    {
        float myPlayerRank = playerRank;
        float oppRank = OppRank;

        m_MaxRating = GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.MaxRating;
        m_MinRating = GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.MinRating;
        float Diff = oppRank - myPlayerRank;
        float t = Mathf.InverseLerp(m_MinRating, m_MaxRating, Diff);
        float pointRatio = Mathf.Lerp(GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.ShardsMin, GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.ShardsMax, t);

        m_BaseShards = GameManager.Instance.m_gameVariables.m_PvP_1v1_Config.BaseShards;

        int resultPoints = m_BaseShards + (int)Mathf.FloorToInt(pointRatio);
        return resultPoints;
    }
}
