/*
 * Builds and saves the opponent state for one fight in an episode. InitFromSO reads a node's fight
 * from the episode data, may swap in random event opponents and seed rewards, then computes each
 * opponent's stats and appends one OpponentSaveData per opponent. Pack turns that list into a
 * separator-delimited string, and Load rebuilds it from one. ResetOpponentData recomputes health
 * for a loaded list. Both InitFromSO overloads write into the shared episode node and fight
 * objects, not just into this instance, so later reads of that episode see their changes.
 */
using System.Collections.Generic;

public class FightSaveData
{
    /// <summary>
    /// Delimiter that Pack puts between fields and that Load splits on. No packed opponent entry
    /// may contain it, or Load would split inside that entry and shift every later field.
    /// </summary>
    const string _ftSep = "9;";
    /// <summary>
    /// Opponents in fight order. ResetOpponentData relies on each entry's index matching the
    /// opponent at the same index in the episode fight's m_opponentList.
    /// </summary>
    List<OpponentSaveData> m_opponentDataList;
    
    #region Public pProperty
    
    public List<OpponentSaveData> OpponentData
    {
        get
        {
            return m_opponentDataList;
        }
        set
        {
            m_opponentDataList = value;
        }
    }
    
    #endregion
    
    public FightSaveData()
    {
        m_opponentDataList = new List<OpponentSaveData>();
    }
    
    ~FightSaveData()
    {
        m_opponentDataList.Clear();
        m_opponentDataList = null;
    }
    
    /// <summary>
    /// Rewards and opponent choices are written into the episode's NodeFight and EpisodeNode. This
    /// instance only gains one OpponentSaveData per opponent, appended after whatever the list
    /// already holds. recentCharacterList is shared across calls and updated in place.
    /// </summary>
    public void InitFromSO(EpisodeData epData, int diffIndex, int nodeIndex, int fightIndex, ref List<eCharacterNames> recentCharacterList, eGameMode a_gameMode)
    {
        // Event handling is on when either the global current mode or the passed mode is
        // PVE_EVENT.
        bool IsInEvent = GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT || a_gameMode == eGameMode.PVE_EVENT;
        EpisodeNode node = epData.m_difficulty[diffIndex].Nodes[nodeIndex];
        NodeFight fight = node.m_nodeFightList[fightIndex];

        List<CharacterDetails> charList = null;
        int randomIndex = 0;
        int eventRewardIndex = 0;
        if(GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT || a_gameMode == eGameMode.PVE_EVENT)
        {
            // Random candidates are gathered only when an event is active and its random opponent
            // type is a real value, not NONE or MAX. Otherwise charList stays null.
            if( GameManager.Instance.CurrentEvent != null && 
                GameManager.Instance.CurrentEvent.m_episodeData.m_randomOpponentType != ePvEEventRandomOpponentType.NONE &&
                GameManager.Instance.CurrentEvent.m_episodeData.m_randomOpponentType != ePvEEventRandomOpponentType.MAX)
            {
               charList = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterListForShowClassAndRarity( 
                                                                                                GameManager.Instance.CurrentEvent.m_episodeData.m_randomOpponentType, 
                                                                                                GameManager.Instance.CurrentEvent.m_episodeData.m_randomShowType,
                                                                                                GameManager.Instance.CurrentEvent.m_episodeData.m_randomOpponentRarity,
                                                                                                GameManager.Instance.CurrentEvent.m_episodeData.m_randomOpponentColor);
               
                // Shuffling makes the first acceptable entry in the later scan a random pick.
                Utility.ShuffleList<CharacterDetails>(ref charList);
            }

            //set initial rewards for pve event
            if(IsInEvent)
            {
                if(GameManager.Instance.MyWareHouse.MyPvEEvntRewardData != null)
                {
                    // Selects which XP-level row of the event reward table applies. It stays 0
                    // when no reward data exists.
                    eventRewardIndex = GameManager.Instance.MyWareHouse.MyPvEEvntRewardData.GetRewardIndexForCurrentXpLevel();
                }

                if(node.m_nodeType == eNodeType.FIGHT_REWARD || node.m_nodeType == eNodeType.CHOICE_NODE)
                {
                    if(node.m_nodeReward != null)
                    {
                        // Node-level rewards are emptied so that, for these node types, only the
                        // per-fight rewards filled below apply.
                        node.m_nodeReward.ItemList.Clear();
                    }

                    // Rewards are seeded only once: a fight whose reward list already has items
                    // keeps them, and its belt bonus is then left untouched too.
                    if(fight.m_reward.ItemList.Count == 0 && GameManager.Instance.MyWareHouse.MyPvEEvntRewardData != null)
                    {
                        // Reward type slot 0 for the current difficulty feeds the normal fight
                        // reward.
                        List<RewardItem> rewardList = GameManager.Instance.MyWareHouse.MyPvEEvntRewardData.m_xpLevelRewardDataList[eventRewardIndex].m_difficulty[diffIndex].m_rewardTypes[0].GetRewardItemList();
                        
                        foreach(RewardItem item in rewardList)
                        {
                            // Each item is copied into a new RewardItem with the last argument
                            // fixed at 1f, so the fight holds its own objects rather than the
                            // reward table's items.
                            RewardItem rItem = new RewardItem(item.ItemCat, item.SubType1, item.SubType2, item.Quantity, 1f);
                            
                            fight.m_reward.AddRewardToList(rItem);
                        }
                        rewardList.Clear();

                        // The belt bonus is replaced, not merged, using reward type slot 2.
                        fight.m_beltBonusReward.ItemList.Clear();
                        rewardList = GameManager.Instance.MyWareHouse.MyPvEEvntRewardData.m_xpLevelRewardDataList[eventRewardIndex].m_difficulty[diffIndex].m_rewardTypes[2].GetRewardItemList();
                        foreach(RewardItem item in rewardList)
                        {
                            RewardItem rItem = new RewardItem(item.ItemCat, item.SubType1, item.SubType2, item.Quantity, 1f);
                            
                            fight.m_beltBonusReward.AddRewardToList(rItem);
                        }
                    }
                }
            }
        }
        

        for (int opponentIndex = 0; opponentIndex < fight.m_opponentList.Count; opponentIndex++)
        {
           // Replacement needs the global current mode to be PVE_EVENT (the passed mode alone is
           // not enough here), the opponent to be flagged random, and a random type other than
           // NONE or MAX.
           if( GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT &&
               fight.m_opponentList[opponentIndex].m_bRandomForEvents &&
               GameManager.Instance.CurrentEvent.m_episodeData.m_randomOpponentType != ePvEEventRandomOpponentType.MAX &&
               GameManager.Instance.CurrentEvent.m_episodeData.m_randomOpponentType != ePvEEventRandomOpponentType.NONE)
           {
                // Takes the first shuffled candidate that was not used recently and exists at the
                // required rarity. If none qualifies, the loop ends and the authored opponent name
                // is kept.
                for(int i = 0; i < charList.Count; i++)
                {
                    int index = i%charList.Count;

                    if(recentCharacterList.Contains(charList[index].CharNameEnum))
                    {
                        continue;
                    }
                    
                    if(GameManager.Instance.CurrentEvent != null && 
                        GameManager.Instance.CurrentEvent.m_episodeData.m_randomOpponentRarity != eRarity.NONE)
                    {
                        // When the event names a rarity, the candidate's own rarity replaces the
                        // authored one before the existence check, so that check uses the
                        // candidate's rarity.
                        fight.m_opponentList[opponentIndex].m_eRarityType = charList[index].CharacterRarity;
                    }
                    
                    // The lookup key is the character enum name immediately followed by the
                    // rarity's text. For example, name X at rarity Y is looked up as XY.
                    if(!GameManager.Instance.MyWareHouse.MyCharMasterCollection.DoesCharacterExistsWithKey((charList[index].CharNameEnum.ToString()+fight.m_opponentList[opponentIndex].m_eRarityType)))
                    {
                        continue;
                    }

                    
                    fight.m_opponentList[opponentIndex].m_eName = charList[index].CharNameEnum;

                    // Keeps the recent list to at most three names. With [A, B, C], the oldest
                    // entry A is dropped before D is added, giving [B, C, D].
                    if(recentCharacterList.Count > 2)
                    {
                        recentCharacterList.RemoveAt(0);
                    }

                    recentCharacterList.Add(charList[index].CharNameEnum);
                    break;
                }
           }

           // Details are fetched only if the opponent has none yet, so an already assigned
           // instance is reused and re-initialised below.
           if(fight.m_opponentList[opponentIndex].m_characterDetails == null)
           {
                fight.m_opponentList[opponentIndex].m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(fight.m_opponentList[opponentIndex].m_eName, fight.m_opponentList[opponentIndex].m_eRarityType, true);
           }
           OpponentSaveData opSavedata = null;
           // Override opponents take the overridden health and damage path. All others use rank,
           // level, stat multiplier and overdrive level.
           if(fight.m_opponentList[opponentIndex].m_overrideType != eOpponentOverride.NONE)
            {
                fight.m_opponentList[opponentIndex].m_characterDetails.InitCharacterDetailsForRankAndLevel(fight.m_opponentList[opponentIndex].m_rank, fight.m_opponentList[opponentIndex].m_level,fight.m_opponentList[opponentIndex].m_overridenHealth, fight.m_opponentList[opponentIndex].m_overridenDamage, fight.m_opponentList[opponentIndex].m_overrideType, fight.m_opponentList[opponentIndex].m_statMultiplier);
                // Health is truncated to an int for the saved opponent. CurrentHealth gets the
                // full value, so the character starts at full health.
                fight.m_opponentList[opponentIndex].m_health = (int)(float)fight.m_opponentList[opponentIndex].m_characterDetails.Health;
                fight.m_opponentList[opponentIndex].m_characterDetails.CurrentHealth = fight.m_opponentList[opponentIndex].m_characterDetails.Health;
                int amount = fight.m_opponentList[opponentIndex].m_health;
                // For HEALTH and HEALTH_DAMAGE overrides, the saved amount is the overridden
                // health truncated to an int (1250.7 becomes 1250) instead of the computed health.
                if(fight.m_opponentList[opponentIndex].m_overrideType == eOpponentOverride.HEALTH || fight.m_opponentList[opponentIndex].m_overrideType == eOpponentOverride.HEALTH_DAMAGE)
                {
                    amount = (int)fight.m_opponentList[opponentIndex].m_overridenHealth;
                }
                opSavedata = new OpponentSaveData(fight.m_opponentList[opponentIndex], amount);
            }
            else
            {
                fight.m_opponentList[opponentIndex].m_characterDetails.InitCharacterDetailsForRankAndLevel(fight.m_opponentList[opponentIndex].m_rank, fight.m_opponentList[opponentIndex].m_level, fight.m_opponentList[opponentIndex].m_statMultiplier, fight.m_opponentList[opponentIndex].m_OverDrivelevel);
                fight.m_opponentList[opponentIndex].m_health = (int)(float)fight.m_opponentList[opponentIndex].m_characterDetails.Health;
                fight.m_opponentList[opponentIndex].m_characterDetails.CurrentHealth = fight.m_opponentList[opponentIndex].m_characterDetails.Health;
                opSavedata = new OpponentSaveData(fight.m_opponentList[opponentIndex], fight.m_opponentList[opponentIndex].m_health);
            }
            
            
            m_opponentDataList.Add(opSavedata);
        }
    }
    
    /// <summary>
    /// Story-mode overload. It does nothing unless the mode is STORY_MODE and a_StoryIndex is 0 or
    /// more. Unlike the other overload it adds no opponent data; it only seeds rewards on the
    /// shared node and fight from the story reward table.
    /// </summary>
    public void InitFromSO(EpisodeData epData, int diffIndex, int nodeIndex, int fightIndex, ref List<eCharacterNames> recentCharacterList, eGameMode a_gameMode, int a_StoryIndex)
    {
        if(a_gameMode == eGameMode.STORY_MODE && a_StoryIndex > -1)
        {
            EpisodeNode node = epData.m_difficulty[diffIndex].Nodes[nodeIndex];
            // fight becomes null when the node has no fight list or the index is out of range.
            NodeFight fight = (node.m_nodeFightList != null && fightIndex >= 0 && fightIndex < node.m_nodeFightList.Count) ? node.m_nodeFightList[fightIndex] : null;

            int storyRewardIndex = 0;

            if(GameManager.Instance.MyWareHouse.MyStoryModeRewardData != null)
            {
                storyRewardIndex = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.GetRewardIndexForCurrentXpLevel();
            }

            if(node.m_nodeType == eNodeType.FIGHT_REWARD || node.m_nodeType == eNodeType.CHOICE_NODE)
            {
                if(node.m_nodeReward != null)
                {
                    node.m_nodeReward.ItemList.Clear();
                }

                // As in the event path, rewards are seeded only when the fight's reward list is
                // empty. Slot 0 feeds the fight reward and slot 3 replaces the belt bonus.
                if(fight.m_reward.ItemList.Count == 0)
                {
                    List<RewardItem> rewardList = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.m_xpLevelRewardDataList[storyRewardIndex].m_difficulty[diffIndex].m_rewardTypes[0].GetRewardItemList();
                    
                    foreach(RewardItem item in rewardList)
                    {
                        RewardItem rItem = new RewardItem(item.ItemCat, item.SubType1, item.SubType2, item.Quantity, 1f);

                        fight.m_reward.AddRewardToList(rItem);
                    }
                    rewardList.Clear();

                    fight.m_beltBonusReward.ItemList.Clear();

                    rewardList = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.m_xpLevelRewardDataList[storyRewardIndex].m_difficulty[diffIndex].m_rewardTypes[3].GetRewardItemList();
                    foreach(RewardItem item in rewardList)
                    {
                        RewardItem rItem = new RewardItem(item.ItemCat, item.SubType1, item.SubType2, item.Quantity, 1f);
                        
                        fight.m_beltBonusReward.AddRewardToList(rItem);
                    }
                }
            }
            else if(node.m_nodeType == eNodeType.TREASURE_CHEST)
            {
               
                // For a treasure chest node the fight list is emptied, so only the node reward
                // remains; it is seeded from slot 1 when empty.
                if(node.m_nodeFightList != null)
                {
                    node.m_nodeFightList.Clear();
                }

                if(node.m_nodeReward.ItemList.Count == 0)
                {
                    List<RewardItem> rewardList = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.m_xpLevelRewardDataList[storyRewardIndex].m_difficulty[diffIndex].m_rewardTypes[1].GetRewardItemList();
                    
                    foreach(RewardItem item in rewardList)
                    {
                        RewardItem rItem = new RewardItem(item.ItemCat, item.SubType1, item.SubType2, item.Quantity, 1f);
                        
                        node.m_nodeReward.AddRewardToList(rItem);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recomputes each saved opponent's health from freshly fetched character details, for example
    /// after Load; the other saved fields stay as they are. Override entries read rank, level and
    /// override values from the current episode's fight at the same opponent index, so
    /// CurrentEpisode must be the episode these opponents came from.
    /// </summary>
    public void ResetOpponentData(int diffIndex, int nodeIndex, int fightIndex)
    {
        for (int opponentIndex = 0; opponentIndex < m_opponentDataList.Count; opponentIndex++)
        {
            CharacterDetails cDet = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(m_opponentDataList[opponentIndex].m_charIndex, m_opponentDataList[opponentIndex].m_rarity, true);

           if(m_opponentDataList[opponentIndex].m_OverrideType != eOpponentOverride.NONE)
           {
                NodeFight fight = GameManager.Instance.CurrentEpisode.GetDifficulty(diffIndex).Nodes[nodeIndex].m_nodeFightList[fightIndex];
                cDet.InitCharacterDetailsForRankAndLevel( fight.m_opponentList[opponentIndex].m_rank, fight.m_opponentList[opponentIndex].m_level,fight.m_opponentList[opponentIndex].m_overridenHealth, fight.m_opponentList[opponentIndex].m_overridenDamage, fight.m_opponentList[opponentIndex].m_overrideType, fight.m_opponentList[opponentIndex].m_statMultiplier);
           }
           else
           {
                cDet.InitCharacterDetailsForRankAndLevel(m_opponentDataList[opponentIndex].m_rank, m_opponentDataList[opponentIndex].m_level, m_opponentDataList[opponentIndex].m_statMultiplier, m_opponentDataList[opponentIndex].m_OverDrivelevel);
           }

            // Same truncation to int as in InitFromSO.
            m_opponentDataList[opponentIndex].m_health = (int)(float)cDet.Health;
        }
    }
    
    #region PACKING
    /// <summary>
    /// Each opponent's packed text is followed by one separator.
    /// </summary>
    private string PackOpponentData()
    {
        string str = string.Empty;
        for (int index = 0; index < m_opponentDataList.Count; index++)
        {
            str += string.Format("{0}{1}", m_opponentDataList[index].Pack(), _ftSep);
        }
        
        return str;
    }
    
    
    /// <summary>
    /// The layout is the count, a separator, each opponent followed by a separator, then one final
    /// separator. Two opponents A and B give 2, sep, A, sep, B, sep, sep. Load splits this into [2,
    /// A, B, empty, empty] and reads only the count plus that many entries, so the trailing empty
    /// parts are ignored.
    /// </summary>
    public string Pack()
    {
        return string.Format("{0}{1}{2}{3}", m_opponentDataList.Count, _ftSep, PackOpponentData(), _ftSep);
    }
    #endregion PACKING
    
    #region UNPACKING
    /// <summary>
    /// Null or empty data leaves the current list untouched. Otherwise the list is cleared and
    /// rebuilt.
    /// </summary>
    public void Load(string data)
    {
        if( !string.IsNullOrEmpty(data) )
        {
            int valuesIndex = 0;
            int opSize = 0;
            string[] values = data.Split(new string[] { _ftSep }, System.StringSplitOptions.None);
            if (values.Length > valuesIndex)
            {
                // The first field is the opponent count, with 0 passed to the parser as its
                // fallback.
                opSize = Utility.ParseStrToInt(values[valuesIndex++], 0);
            }

            OpponentData.Clear();
            // Exactly opSize entries are added. If the string ends early, the missing entries are
            // default-constructed OpponentSaveData that never have Load called on them.
            for (int index = 0; index < opSize; index++)
            {
                OpponentSaveData opSaveData = new OpponentSaveData();
                if (values.Length > valuesIndex)
                {
                    opSaveData.Load(values[valuesIndex++]);
                }
                OpponentData.Add(opSaveData);
            }
        }
    }
    #endregion UNPACKING

    /// <summary>
    /// Applies DisableSpecialRewardItems to both the fight reward and the belt bonus reward of the
    /// given fight.
    /// </summary>
    public void DisableSpecialRewardItems(EpisodeData epData, int diffIndex, int nodeIndex, int fightIndex)
    {
        EpisodeNode node = epData.m_difficulty[diffIndex].Nodes[nodeIndex];
        NodeFight fight = node.m_nodeFightList[fightIndex];
        if(fight != null)
        {
            fight.m_reward.DisableSpecialRewardItems();
            fight.m_beltBonusReward.DisableSpecialRewardItems();
        }
    }
}
