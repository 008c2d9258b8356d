/*
 * Describes one fight node: its opponents, fight and match type, regular and bonus rewards,
 * narration lines, AI difficulty range and surprise character. Pack and Load turn it into and out
 * of a string of tokens, each followed by _fightSep, and Load reads them back with one running
 * index. Both methods must therefore keep the same field order. Load and AddRandomOpponent look up
 * each opponent's character details in the game's warehouse and initialize them for rank and
 * level. Loaded and generated opponents and rewards are appended to the lists the constructor
 * creates.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// This represents one user belt
/// </summary>
[Serializable]
public class NodeFight : NodeBase
{
    #region Class Member(s)

    public Reward m_reward;
	public Reward m_beltBonusReward;
    public int difficultyRating = 0;
    /// <summary>
    /// Excluded from serialization by NonSerialized, and not written by Pack either.
    /// </summary>
    [NonSerialized]
    public int m_fightShards = 0;

    #region Opponent Components
    public List<OpponentData> m_opponentList;
    public eFightType m_fightType;
    private const string _fightSep = "8;";
    public eMatchType m_matchType;
    /// <summary>
    /// Both default to 100 in the constructor, and Load replaces them when their tokens are
    /// present.
    /// </summary>
    public float m_aiDiffPercentageMin;
    public float m_aiDiffPercentageMax;
    [UnityEngine.SerializeField]
    private List<NarrationNode> m_narrationNodeList;
    public eCharacterNames m_surpriseID = eCharacterNames.None;
    public eRarity m_surpriseRarity = eRarity.NONE;
    #endregion Opponent Components

    #endregion Class Member(s)

    #region Init Method(s)
    public NodeFight() {


        m_reward = new Reward();
        m_opponentList = new List<OpponentData>();
        m_beltBonusReward = new Reward();
        m_narrationNodeList = new List<NarrationNode>();
        m_matchType = eMatchType.STANDARD;
        m_aiDiffPercentageMin = 100;
        m_aiDiffPercentageMax = 100;
    }

    public List<NarrationNode> NarrationNodeList
    {
        get { return m_narrationNodeList; }
        set { m_narrationNodeList = value; }
    }

    ~NodeFight() { }
    /// <summary>
    /// Replaces m_reward with a newly generated reward for the current season, episode and
    /// difficulty of the active story, discarding any items it held.
    /// </summary>
    public void AddRandomReward() {

        RewardGenerator rewardGenerator = new RewardGenerator();
        
        StoryModeProgressionData progressData =  GameManager.Instance.ProgressionData.GetStoryModeData( GameManager.Instance.StoryModeMgr.StoryIndex);

        this.m_reward = rewardGenerator.GetReward(progressData.CurrentSeasonIndex, progressData.CurrentEpisodeIndex, 0, (eDifficulty)progressData.CurrentDifficultyIndex, 1);

    }
    public List<CharacterDetails> GetCharacterDetails()
    {
        List<CharacterDetails> characterDetailsList = new List<CharacterDetails>();
        foreach (OpponentData item in m_opponentList)
        {
            characterDetailsList.Add(item.m_characterDetails);
        }
        return characterDetailsList;
    }

    /// <summary>
    /// A mixed tag type returns MIX before any opponent is checked. Otherwise any opponent whose
    /// details have m_IsMale false gives FEMALE, and MALE covers every other case, including an
    /// empty opponent list.
    /// </summary>
    public eFightGender GetFightGender()
    {
        if (m_fightType == eFightType.FIGHT_2v2_MIX_TAG)
            return eFightGender.MIX;
        if(GetCharacterDetails().Exists(x=> !x.m_IsMale))
            return eFightGender.FEMALE;
        return eFightGender.MALE;
    }

    public void AddRandomOpponent(eFightType a_fightType)
    {
        OpponentDataGenerator opponentGenerator = new OpponentDataGenerator();
        StoryModeProgressionData progressData = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);

        int opponentCount = 0;
        // 3v3 is tested first, so a type that passes both tests gets three opponents. Any other
        // type gets one.
        if (FightBase.GetFightTag3v3(a_fightType))
            opponentCount = 3;
        else if (FightBase.GetFightTag(a_fightType))
            opponentCount = 2;
        else
            opponentCount = 1;
        
        for (int i = opponentCount; i > 0; i-- )
        {
            OpponentData opponentData = opponentGenerator.GetOpponentData(progressData.CurrentSeasonIndex, progressData.CurrentEpisodeIndex, 0, (eDifficulty)progressData.CurrentDifficultyIndex);
            
            opponentData.m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(opponentData.m_eName, opponentData.m_eRarityType, true);
            // Generated opponents use a stat multiplier of 1, while Load uses the multiplier
            // stored with each opponent.
            opponentData.m_characterDetails.InitCharacterDetailsForRankAndLevel(opponentData.m_rank, opponentData.m_level, 1, opponentData.m_OverDrivelevel);

            this.m_opponentList.Add(opponentData);
        }
    }
    /// <summary>
    /// Creates the inherited m_fight on first use and reinitializes it on every call with the
    /// current match and fight types, so set those fields before calling.
    /// </summary>
    public void SetFightType(int nodeIndex, int a_fightIndex)
    {
        if (m_fight == null)
            m_fight = new FightBase();
        m_fight.Initialize(nodeIndex, a_fightIndex,m_matchType, m_fightType, false);
    }
    #endregion Init Method(s)
    #region Save And Load

    /// <summary>
    /// Order: fight type, match type, opponent count and opponents, reward count and items, bonus
    /// count and items, narration count and pairs, AI minimum and maximum, surprise id and surprise
    /// rarity. Both reward lists pass through Utility.GenerateValidRewardList first. The counts
    /// written are those of the filtered lists, so they match the items that follow.
    /// </summary>
    public string Pack()
    {
        string data = string.Empty;

        data += string.Format("{0}{1}", (int)m_fightType, _fightSep);
        data += string.Format("{0}{1}", (int)m_matchType, _fightSep);
        data += string.Format("{0}{1}", m_opponentList.Count, _fightSep);
        for (int i = 0; i < m_opponentList.Count; i++)
        {
            data += string.Format("{0}{1}", m_opponentList[i].Pack(), _fightSep);
        }
        List<RewardItem> ItemList = Utility.GenerateValidRewardList(m_reward.ItemList);
        data += string.Format("{0}{1}", ItemList.Count, _fightSep);

        for (int i = 0; i < ItemList.Count; i++)
        {
            data += string.Format("{0}{1}", ItemList[i].Pack(), _fightSep);
        }
        ItemList.Clear();

        ItemList = Utility.GenerateValidRewardList(m_beltBonusReward.ItemList);
        data += string.Format("{0}{1}", ItemList.Count, _fightSep);
        for (int i = 0; i < ItemList.Count; i++)
        {
            data += string.Format("{0}{1}", ItemList[i].Pack(), _fightSep);
        }
		// A count of 0 is written even for a null list, so Load finds a non-empty token here.
		if (m_narrationNodeList == null || m_narrationNodeList.Count <= 0)
		{
			data +=string.Format("{0}{1}", 0, _fightSep);
		}
		else
		{
			data += string.Format("{0}{1}", m_narrationNodeList.Count, _fightSep);
			for (int i = 0; i < m_narrationNodeList.Count; i++)
			{
				// Each narration line is written message type first, then speaker type, and Load
				// reads them in that order.
				data += string.Format("{0}{1}", (int)m_narrationNodeList[i].m_messageType, _fightSep);
				data += string.Format("{0}{1}", (int)m_narrationNodeList[i].m_speakerType, _fightSep);
			}
		}
        data += string.Format("{0}{1}", m_aiDiffPercentageMin, _fightSep);
        data += string.Format("{0}{1}", m_aiDiffPercentageMax, _fightSep);
        data += string.Format("{0}{1}", (int)m_surpriseID, _fightSep);
        data += string.Format("{0}{1}", (int)m_surpriseRarity, _fightSep);
        return data;
    }
    public void Load(string data)
    {
        if ((!string.IsNullOrEmpty(data)))
        {
            string[] fightSep = { _fightSep };
            string[] sTokenFight = data.Split(fightSep, StringSplitOptions.None);

            if (sTokenFight != null)
            {
                int index = 0;
                int cnt = 0;
                if (sTokenFight.Length > index)
                    m_fightType = (eFightType)Utility.ParseStrToInt(sTokenFight[index++], 0);
                if (sTokenFight.Length > index)
                {
                    // When either update flag on GameManager is set, the stored match token is
                    // skipped and the match type is drawn at random. Range(0, 100) on ints gives 0
                    // to 99, so values 0 to 84 (85 in 100) yield STANDARD and the rest yield NoDQ.
                    if (GameManager.Instance.m_isUpdatingFromCT_1 || GameManager.Instance.m_isUpdatingFromCT_2)
                    {
                        ++index;
                        if (UnityEngine.Random.Range(0, 100) < 85)
                            m_matchType = eMatchType.STANDARD;
                        else
                            m_matchType = eMatchType.NoDQ;
					}
					else
					{
						// Otherwise the token is parsed as an eMatchType, with STANDARD passed as
						// the default.
						m_matchType = Utility.ParseEnum<eMatchType>(eMatchType.STANDARD, sTokenFight[index++]);
					}
				}
                // Only the count assignment is guarded here. The loop below runs with cnt still 0
                // when the token is missing.
                if (sTokenFight.Length > index)
                    cnt = Utility.ParseStrToInt(sTokenFight[index++],0);
                    for (int opModule = 0; opModule < cnt; opModule++)
                    {
                        OpponentData opponentData = new OpponentData();
                        if (sTokenFight.Length > index)
                            opponentData.Load(sTokenFight[index++]);
                                             
                        // Details come from the warehouse character collection by name and rarity.
                        // They are then set to the stored rank, level, stat multiplier and
                        // overdrive level.
                        opponentData.m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(opponentData.m_eName, opponentData.m_eRarityType, true);
                        opponentData.m_characterDetails.InitCharacterDetailsForRankAndLevel(opponentData.m_rank, opponentData.m_level, opponentData.m_statMultiplier, opponentData.m_OverDrivelevel);

                        m_opponentList.Add(opponentData);
                    }
                int rewardNum = 0;
                if (sTokenFight.Length > index){
                    rewardNum = Utility.ParseStrToInt(sTokenFight[index++], 0);}
                for (int i = 0; i < rewardNum; i++)
                {
                    RewardItem rewardItem = new RewardItem();
                    // Reward item tokens are read without a length check. Any exception while
                    // loading one is logged and rethrown, so Load stops and the caller receives
                    // the exception.
                    try
                    {
                        rewardItem.Load(sTokenFight[index++]);
                    }
                    catch (Exception)
                    {
                        UnityEngine.Debug.LogError("Exception: ");
                        throw;
                    }
                    m_reward.AddRewardToList(rewardItem);
                }
                rewardNum = 0;
                if (sTokenFight.Length > index)
                {
                    rewardNum = Utility.ParseStrToInt(sTokenFight[index++], 0);
                }
                for (int i = 0; i < rewardNum; i++)
                {
                    RewardItem rewardItem = new RewardItem();
                    // Bonus items are guarded instead, so a missing token still appends an
                    // unloaded RewardItem.
                    if (sTokenFight.Length > index)
                    {
                        rewardItem.Load(sTokenFight[index++]);
                    }
                    m_beltBonusReward.AddRewardToList(rewardItem);
                }
				// The narration block runs only when the current token is non-empty. Pack always
				// writes a count here, 0 included.
				if (sTokenFight[index] != null && sTokenFight[index] != string.Empty)
				{
					int NarrationCnt = Utility.ParseStrToInt(sTokenFight[index++], 0);
					if (m_narrationNodeList == null)
					{
						m_narrationNodeList = new List<NarrationNode>();
					}
					for (int i = 0; i < NarrationCnt; i++)
					{
						NarrationNode narrationNode = new NarrationNode();

						if (sTokenFight.Length > index)
						{
							narrationNode.m_messageType = (eMessageType)Utility.ParseStrToInt(sTokenFight[index++], 0);
						}
						if (sTokenFight.Length > index)
						{
							narrationNode.m_speakerType = (eSpeakerType)Utility.ParseStrToInt(sTokenFight[index++], 0);
						}
						m_narrationNodeList.Add(narrationNode);
					}
				}

                if (sTokenFight.Length > index)
                {
                    m_aiDiffPercentageMin = Utility.ParseStrToFloat(sTokenFight[index++], 0);
                }
                if (sTokenFight.Length > index)
                {
                    m_aiDiffPercentageMax = Utility.ParseStrToFloat(sTokenFight[index++], 0);
                }
                if (sTokenFight.Length > index)
                {
                    string temEnum = sTokenFight[index++];
                    // When ParseStrToInt returns the -10 default, the token is read as an
                    // eCharacterNames name with None as the default; numeric tokens are cast
                    // directly. A token that is literally -10 also takes the name path.
                    int enumVal = Utility.ParseStrToInt(temEnum, -10);
                    if (enumVal == -10)
                    {
                        m_surpriseID = Utility.ParseEnum<eCharacterNames>(eCharacterNames.None, temEnum);
                    }
                    else
                    {
                        m_surpriseID = (eCharacterNames)enumVal;
                    }
                }
                if (sTokenFight.Length > index)
                {
                    string temEnum = sTokenFight[index++];
                    // Same numeric-or-name handling for the surprise rarity, with NONE as the
                    // default.
                    int enumVal = Utility.ParseStrToInt(temEnum, -10);
                    if (enumVal == -10)
                    {
                        m_surpriseRarity = Utility.ParseEnum<eRarity>(eRarity.NONE, temEnum);
                    }
                    else
                    {
                        m_surpriseRarity = (eRarity)enumVal;
                    }
                }
            }
        }
    }
    #endregion Save And Load
}
