/*
 * Builds and stores per-fight opponent data and per-node save progress for an episode-based
 * fighting game. FightBase.Initialize picks opponents out of the current episode, event or PvP
 * progression data according to GameManager's current mode. InitAllOpponents then resolves and
 * levels each opponent's character details, and GetAllOpponents hands those details out, so the
 * three must run in that order. Static predicates sort eFightType and eMatchType values into
 * single, tag, three-on-three, title, modified, no-DQ and ladder groups, which Initialize and the
 * player count rely on. OpponentSaveData and NodeProgressionData write their fields as
 * separator-joined strings and read them back in the same order, and NodeProgressionData must
 * build its fight list from episode data before it can load into it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one fight's setup: fight and match type, how many player fighters take part, the opponent
/// list filled by Initialize, and counters for hits and special attacks. Each Initialize call
/// replaces the opponent list and zeroes both counters.
/// </summary>
public class FightBase
{
    private string m_key;
    private int m_playerCount;
    private eFightType m_fightType;
    private eMatchType m_matchType;
    private List<OpponentData> m_oppList;
    /// <summary>
    /// Set through IsPartOf3v3 and read by GetPlayerCountForFightType, where true forces a player
    /// count of 1 regardless of fight type.
    /// </summary>
    private bool m_bIsPartof3v3Fight;
    /// <summary>
    /// Public and not touched by Initialize, so its value carries over between fights unless other
    /// code resets it.
    /// </summary>
    public bool m_bStopHitCounter;
    /// <summary>
    /// Zeroed at the start of every Initialize, together with m_hitCount.
    /// </summary>
    public int m_spAttackCount;
    public int m_hitCount;

    /// <summary>
    /// Only the 3v3 flag gets an explicit value; the opponent list stays null until Initialize
    /// runs, so InitAllOpponents and GetAllOpponents need Initialize first.
    /// </summary>
    public FightBase()
    {
        m_bIsPartof3v3Fight = false;
    }

    public string Key
    {
        get
        {
            return m_key;
        }
        set
        {
            m_key = value;
        }
    }

    public eMatchType CurrentMatchType
    {
        get
        {
            return m_matchType;
        }
        set
        {
            m_matchType = value;
        }
    }

    public eFightType CurrentFightType
    {
        get
        {
            return m_fightType;
        }
        set
        {
            m_fightType = value;
        }
    }

    public int CurrentPlayerCount
    {
        get
        {
            return m_playerCount;
        }
        set
        {
            m_playerCount = value;
        }
    }
    public bool IsPartOf3v3
    {
        get { return m_bIsPartof3v3Fight; }
        set { m_bIsPartof3v3Fight = value; }
    }
    /// <summary>
    /// Returns the live list rather than a new one, so callers that add or remove entries change
    /// what InitAllOpponents and GetAllOpponents will see.
    /// </summary>
    public List<OpponentData> OpponentList
    {
        get
        {
            return m_oppList;
        }
        set
        {
            m_oppList = value;
        }
    }

    /// <summary>
    /// Fills m_oppList with one, two or three OpponentData entries for fight a_fightIndex of node
    /// nodeIndex, choosing the data source by GameManager.Instance.CurrentMode. Tag types add a
    /// second opponent and three-on-three types a third; in story, PvE and alliance modes the count
    /// follows the fight type stored on the node, while the PvP and default branches use
    /// a_fightType.
    /// </summary>
    public void Initialize(int nodeIndex, int a_fightIndex, eMatchType a_matchType, eFightType a_fightType = eFightType.FIGHT_1v1,bool a_bIsPartof3v3Fight=false)
    {
        OpponentData opData = null;

        m_fightType = a_fightType;
        m_matchType = a_matchType;
        // Must be set before the next call, because GetPlayerCountForFightType reads IsPartOf3v3
        // and returns 1 when it is true.
        IsPartOf3v3 = a_bIsPartof3v3Fight;
        // Example: FIGHT_TAG with a_bIsPartof3v3Fight false gives 2, FIGHT_3v3_TAG gives 3, and
        // any type with the flag true gives 1.
        int a_playerCount = GetPlayerCountForFightType();
        m_playerCount = a_playerCount;
        // A new list on each call, so opponents from an earlier fight never remain in it.
        m_oppList = new List<OpponentData>();
        m_spAttackCount = 0;
        m_hitCount = 0;

        switch (GameManager.Instance.CurrentMode)
        {
            case eGameMode.STORY_MODE:
                {
                    // Story mode reads the difficulty index from the saved progress of the current
                    // story and the node from the current episode; the OpponentData objects added
                    // are the same ones held by the episode node.
                    StoryModeProgressionData spData = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);
                    EpisodeDifficulty difficulty = GameManager.Instance.CurrentEpisode.GetDifficulty(spData.CurrentDifficultyIndex);
                    EpisodeNode node = difficulty.Nodes[nodeIndex];
                    opData = node.m_nodeFightList[a_fightIndex].m_opponentList[0];
                    m_oppList.Add(opData);
                    // Checked against the fight type stored on the node, not a_fightType, so the
                    // opponent count follows the episode data.
                    if (GetFightTag(node.m_nodeFightList[a_fightIndex].m_fightType))
                    {
                        opData = node.m_nodeFightList[a_fightIndex].m_opponentList[1];
                        m_oppList.Add(opData);
                    }else if (GetFightTag3v3(node.m_nodeFightList[a_fightIndex].m_fightType))
                    {
                        opData = node.m_nodeFightList[a_fightIndex].m_opponentList[1];
                        m_oppList.Add(opData);
                        opData = node.m_nodeFightList[a_fightIndex].m_opponentList[2];
                        m_oppList.Add(opData);
                    }
                }
                break;
            case eGameMode.PVE_EVENT:
                {
                    // PvE reads opponents only for choice, fight-reward and alliance co-op nodes;
                    // for any other node type nothing is added and the list stays empty.
                    PvEProgressionData progressionData = GameManager.Instance.CurrentEvent.PvEModeData;
                    EpisodeDifficulty difficulty = GameManager.Instance.CurrentEpisode.GetDifficulty(progressionData.CurrentDifficultyIndex);
                    EpisodeNode node = difficulty.Nodes[nodeIndex];
                    if (node.m_nodeType == eNodeType.CHOICE_NODE || node.m_nodeType == eNodeType.FIGHT_REWARD || node.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
                    {
                        opData = node.m_nodeFightList[a_fightIndex].m_opponentList[0];
                        // The character chosen for this fight comes from the saved PvE progression
                        // and is written into the node's own OpponentData object, since
                        // OpponentData is a reference type; the progression path always uses
                        // episode entry 0.
                        opData.m_eName = progressionData.EpisodeData[0].DifficultyData[progressionData.CurrentDifficultyIndex].Nodes[nodeIndex].FightData[a_fightIndex].OpponentData[0].m_charIndex;
                        // Cleared so that InitAllOpponents looks up character details again by the
                        // newly written name instead of reusing those of the previous character.
                        opData.m_characterDetails = null;
                        m_oppList.Add(opData);
                        if (GetFightTag(node.m_nodeFightList[a_fightIndex].m_fightType))
                        {
                            opData = node.m_nodeFightList[a_fightIndex].m_opponentList[1];
                            opData.m_eName = progressionData.EpisodeData[0].DifficultyData[progressionData.CurrentDifficultyIndex].Nodes[nodeIndex].FightData[a_fightIndex].OpponentData[1].m_charIndex;
                            opData.m_characterDetails = null;
                            m_oppList.Add(opData);
                        }
                        else if (GetFightTag3v3(node.m_nodeFightList[a_fightIndex].m_fightType))
                        {
                            opData = node.m_nodeFightList[a_fightIndex].m_opponentList[1];
                            opData.m_eName = progressionData.EpisodeData[0].DifficultyData[progressionData.CurrentDifficultyIndex].Nodes[nodeIndex].FightData[a_fightIndex].OpponentData[1].m_charIndex;
                            opData.m_characterDetails = null;
                            m_oppList.Add(opData);
                            opData = node.m_nodeFightList[a_fightIndex].m_opponentList[2];
                            opData.m_eName = progressionData.EpisodeData[0].DifficultyData[progressionData.CurrentDifficultyIndex].Nodes[nodeIndex].FightData[a_fightIndex].OpponentData[2].m_charIndex;
                            opData.m_characterDetails = null;
                            m_oppList.Add(opData);
                        }
                    }
                }
                break;
            case eGameMode.PVP_EVENT:
            case eGameMode.PVP_RIVAL:
                {
                    // Rivals mode adds a single opponent: with a current episode it is the first
                    // opponent of the first fight of the given node at difficulty 0, otherwise
                    // nodeIndex picks an entry from the rival's saved defense team.
                    if (PanelMenuVersus.Mode == eVersusMode.RIVALS)
                    {
                        //PROGRESSIVE or ONESHOT

                        if (GameManager.Instance.CurrentEpisode != null)
                        {
                            EpisodeDifficulty difficulty = GameManager.Instance.CurrentEpisode.GetDifficulty(0);
                            EpisodeNode node = difficulty.Nodes[nodeIndex];
                            opData = node.m_nodeFightList[0].m_opponentList[0];
                        }
                        else
                        {
                            if (GameManager.Instance.ProgressionData.PvPRivalData.OpponentData != null)
                            {
                                List<CharacterDataSummary> oppList = GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.DefenseTeamList;
                                CharacterDataSummary opSaveData = oppList[nodeIndex];
                                // Built from the rival's saved character summary rather than from
                                // episode data.
                                opData = new OpponentData(opSaveData, true);
                            }
                        }
                        this.m_oppList.Add(opData);
                    }
                    else
                    {
                        // Outside rivals the branch follows a_fightType: 1v1 fills one opponent,
                        // tag types two and three-on-three types three, each taken from the PvP
                        // opponent team in slot order.
                        if (a_fightType == eFightType.FIGHT_1v1)
                        {
                            //MUTUAL
                            EpisodeDifficulty difficulty = GameManager.Instance.CurrentEpisode.GetDifficulty(0);
                            EpisodeNode node = difficulty.Nodes[nodeIndex];
                            EpisodeData episodeData = GameManager.Instance.CurrentEpisode;
                            // Rewards are copied into the current episode and the player's current
                            // team is stored in PvP progression before the opponent is read.
                            GameManager.Instance.m_progressionData.PvPProgressionData.PvP1v1ProgressionData.Copy1v1Rewards(ref episodeData);
                            GameManager.Instance.m_progressionData.PvPProgressionData.PvP1v1ProgressionData.PlayerTeam = GameManager.Instance.MyPlayerData.CurrentTeam;
                            // The opponent's AI behaviour is taken from its character details,
                            // which must therefore already be set; AI difficulty is fixed at 50.
                            opData = GameManager.Instance.m_progressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam[0];                          
                            opData.m_aiBehaviour = opData.m_characterDetails.m_aiType;
                            opData.m_aiDifficulty = 50;
                            m_oppList.Add(opData);
                            // The node's first fight has its opponent list cleared and refilled
                            // with the same object added here, so later reads of that node return
                            // this PvP opponent instead of the episode's original.
                            node.m_nodeFightList[0].m_opponentList.Clear();
                            node.m_nodeFightList[0].m_opponentList.Add(opData);
                        }
                        else if (GetFightTag(a_fightType))
                        {
                            EpisodeDifficulty difficulty = GameManager.Instance.CurrentEpisode.GetDifficulty(0);
                            EpisodeNode node = difficulty.Nodes[nodeIndex];
                            EpisodeData episodeData = GameManager.Instance.CurrentEpisode;
                            // Tag and three-on-three fights use the event's tag mode data for
                            // rewards, player team and opponent team, where 1v1 uses the 1v1
                            // progression data.
                            GameManager.Instance.CurrentEvent.PvPTagModeData.CopyTagRewards(ref episodeData);
                            GameManager.Instance.CurrentEvent.PvPTagModeData.PlayerTeam = GameManager.Instance.MyPlayerData.CurrentTeam;
                            // Cleared before the adds below so the node ends with exactly the two
                            // tag opponents, in team order.
                            node.m_nodeFightList[0].m_opponentList.Clear();
                            opData = GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.OpponentTeam[0];
                            opData.m_aiDifficulty = 50;
                            opData.m_aiBehaviour = opData.m_characterDetails.m_aiType;
                            m_oppList.Add(opData);
                            node.m_nodeFightList[0].m_opponentList.Add(opData);
                            // Opponent tag two
                            OpponentData opDataTwo = GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.OpponentTeam[1];
                            opDataTwo.m_aiDifficulty = 50;
                            opDataTwo.m_aiBehaviour = opDataTwo.m_characterDetails.m_aiType;
                            m_oppList.Add(opDataTwo);
                            node.m_nodeFightList[0].m_opponentList.Add(opDataTwo);
                        }
                        else if(GetFightTag3v3(a_fightType))
                        {
                            EpisodeDifficulty difficulty = GameManager.Instance.CurrentEpisode.GetDifficulty(0);
                            EpisodeNode node = difficulty.Nodes[nodeIndex];
                            EpisodeData episodeData = GameManager.Instance.CurrentEpisode;
                            GameManager.Instance.CurrentEvent.PvPTagModeData.CopyTagRewards(ref episodeData);
                            GameManager.Instance.CurrentEvent.PvPTagModeData.PlayerTeam = GameManager.Instance.MyPlayerData.CurrentTeam;
                            // Same steps as the tag branch, but the node ends with three opponents
                            // taken from team slots 0, 1 and 2.
                            node.m_nodeFightList[0].m_opponentList.Clear();
                            opData = GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.OpponentTeam[0];
                            opData.m_aiDifficulty = 50;
                            opData.m_aiBehaviour = opData.m_characterDetails.m_aiType;
                            m_oppList.Add(opData);
                            node.m_nodeFightList[0].m_opponentList.Add(opData);
                            // Opponent tag two
                            OpponentData opDataTwo = GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.OpponentTeam[1];
                            opDataTwo.m_aiDifficulty = 50;
                            opDataTwo.m_aiBehaviour = opDataTwo.m_characterDetails.m_aiType;
                            m_oppList.Add(opDataTwo);
                            node.m_nodeFightList[0].m_opponentList.Add(opDataTwo);
                            //Opponent tag three
                            OpponentData opDataThree = GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.OpponentTeam[2];
                            opDataThree.m_aiDifficulty = 50;
                            opDataThree.m_aiBehaviour = opDataThree.m_characterDetails.m_aiType;
                            m_oppList.Add(opDataThree);
                            node.m_nodeFightList[0].m_opponentList.Add(opDataThree);
                        }
                    }
                }
                break;
            case eGameMode.ALLIANCE_EVENT:
                {
                    // Alliance events mirror the PvE branch but read the difficulty index and
                    // saved characters from the alliance event's progression data.
                    AllianceEventProgressionData progressionData = GameManager.Instance.CurrentAllianceEvent.AllianceModeData;
                    EpisodeDifficulty difficulty = GameManager.Instance.CurrentEpisode.GetDifficulty(progressionData.CurrentDifficultyIndex);
                    EpisodeNode node = difficulty.Nodes[nodeIndex];
                    if (node.m_nodeType == eNodeType.CHOICE_NODE || node.m_nodeType == eNodeType.FIGHT_REWARD || node.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
                    {
                        opData = node.m_nodeFightList[a_fightIndex].m_opponentList[0];
                        opData.m_eName = progressionData.EpisodeData[0].DifficultyData[progressionData.CurrentDifficultyIndex].Nodes[nodeIndex].FightData[a_fightIndex].OpponentData[0].m_charIndex;
                        opData.m_characterDetails = null;
                        m_oppList.Add(opData);
                        if (GetFightTag(node.m_nodeFightList[a_fightIndex].m_fightType))
                        {
                            opData = node.m_nodeFightList[a_fightIndex].m_opponentList[1];
                            opData.m_eName = progressionData.EpisodeData[0].DifficultyData[progressionData.CurrentDifficultyIndex].Nodes[nodeIndex].FightData[a_fightIndex].OpponentData[1].m_charIndex;
                            opData.m_characterDetails = null;
                            m_oppList.Add(opData);
                        }
                        else if (GetFightTag3v3(node.m_nodeFightList[a_fightIndex].m_fightType))
                        {
                            opData = node.m_nodeFightList[a_fightIndex].m_opponentList[1];
                            opData.m_eName = progressionData.EpisodeData[0].DifficultyData[progressionData.CurrentDifficultyIndex].Nodes[nodeIndex].FightData[a_fightIndex].OpponentData[1].m_charIndex;
                            opData.m_characterDetails = null;
                            m_oppList.Add(opData);
                            opData = node.m_nodeFightList[a_fightIndex].m_opponentList[2];
                            opData.m_eName = progressionData.EpisodeData[0].DifficultyData[progressionData.CurrentDifficultyIndex].Nodes[nodeIndex].FightData[a_fightIndex].OpponentData[2].m_charIndex;
                            opData.m_characterDetails = null;
                            m_oppList.Add(opData);
                        }
                    }
                }
                break;
            default:
                {
                    // Other modes use GetOpponent with GameManager's current fight index, not
                    // a_fightIndex, and GetOpponent's default branch generates a new opponent on
                    // each call.
                    opData = GetOpponent(GameManager.Instance.CurrentFightIndex, 0);
                    m_oppList.Add(opData);
                    if (GetFightTag(a_fightType))
                    {
                        OpponentData opDataTwo = GetOpponent(GameManager.Instance.CurrentFightIndex, 1);
                        m_oppList.Add(opDataTwo);
                    }else if (GetFightTag3v3(a_fightType))
                    {
                        OpponentData opDataTwo = GetOpponent(GameManager.Instance.CurrentFightIndex, 1);
                        m_oppList.Add(opDataTwo);
                        OpponentData opDataThree = GetOpponent(GameManager.Instance.CurrentFightIndex, 2);
                        m_oppList.Add(opDataThree);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Returns the OpponentData at slot oppIndex of fight fightIndex, with the node taken from
    /// saved progress rather than a parameter. Example: in PvP event mode it always reads
    /// difficulty 0, node 0.
    /// </summary>
    public OpponentData GetOpponent(int fightIndex, int oppIndex)
    {
        switch (GameManager.Instance.CurrentMode)
        {
            case eGameMode.STORY_MODE:
                {
                    StoryModeProgressionData spData = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);
                    // Story mode indexes the current season's episode list by the saved episode,
                    // difficulty and node indices of the current story.
                    return GameManager.Instance.CurrentSeason._EpisodeData[spData.CurrentEpisodeIndex].m_difficulty[spData.CurrentDifficultyIndex].Nodes[spData.CurrentNodeIndex].m_nodeFightList[fightIndex].m_opponentList[oppIndex];
                }
            case eGameMode.PVE_EVENT:
                {
                    PvEProgressionData progressionData = GameManager.Instance.CurrentEvent.PvEModeData;
                    // PvE reads the event's own episode data, not GameManager.CurrentEpisode.
                    return GameManager.Instance.CurrentEvent.m_episodeData.m_difficulty[progressionData.CurrentDifficultyIndex].Nodes[progressionData.CurrentNodeIndex].m_nodeFightList[fightIndex].m_opponentList[oppIndex];
                }
            case eGameMode.PVP_EVENT:
                {
                    return GameManager.Instance.CurrentEpisode.m_difficulty[0].Nodes[0].m_nodeFightList[fightIndex].m_opponentList[oppIndex];
                }
            case eGameMode.PVP_RIVAL:
                {
                    PvPRivalProgressionData progressionData = GameManager.Instance.ProgressionData.PvPRivalData;
                    return GameManager.Instance.CurrentEpisode.m_difficulty[0].Nodes[progressionData.CurrentNodeIndex].m_nodeFightList[fightIndex].m_opponentList[oppIndex];
                }
            case eGameMode.ALLIANCE_EVENT:
                {
                    AllianceEventProgressionData progressionData = GameManager.Instance.CurrentAllianceEvent.AllianceModeData;
                    // Alliance events take difficulty and node from alliance progression but the
                    // episode from CurrentEvent, the same source PvE uses.
                    return GameManager.Instance.CurrentEvent.m_episodeData.m_difficulty[progressionData.CurrentDifficultyIndex].Nodes[progressionData.CurrentNodeIndex].m_nodeFightList[fightIndex].m_opponentList[oppIndex];
                }
            default:
                {
                    // Fallback for any other mode: an opponent generated with fixed arguments and
                    // EASY difficulty, whose character details are looked up by name and rarity
                    // and set up for its rank, level and over-drive level with a stat multiplier
                    // of 1.0, so its details are already prepared when it is returned.
                    OpponentDataGenerator opGenerator = new OpponentDataGenerator();
                    OpponentData opData = opGenerator.GetOpponentData(0, 0, 0, eDifficulty.EASY);
                    opData.m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(opData.m_eName, opData.m_eRarityType, true);
                    opData.m_characterDetails.InitCharacterDetailsForRankAndLevel(opData.m_rank, opData.m_level, 1.0f, opData.m_OverDrivelevel);
                    return opData;
                }
        }

    }

    /// <summary>
    /// Example: IsPartOf3v3 true returns 1 before the type is checked; otherwise FIGHT_HANDICAP
    /// returns 2 as a tag type, FIGHT_2v3_HANDICAP returns 3, and 1v1 types fall through to 1.
    /// </summary>
    int GetPlayerCountForFightType()
    {
        if (IsPartOf3v3)
        {
            return 1;
        }
        if (GetFightTag(m_fightType))
        {
            return 2;
        }
        if (GetFightTag3v3(m_fightType))
        {
            return 3;
        }
        return 1;
    }

    /// <summary>
    /// Prepares every opponent from Initialize: looks up character details where missing, applies
    /// rank, level and stats, then sets both the stored health and the current health to the
    /// resulting maximum. Call it after Initialize and before GetAllOpponents.
    /// </summary>
    public void InitAllOpponents()
    {
        foreach (OpponentData data in m_oppList)
        {
            // Null details come from the PvE and alliance branches, which clear them after
            // changing the character name.
            if (data.m_characterDetails == null)
            {
                data.m_characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(data.m_eName, data.m_eRarityType, true);
            }

            // Opponents with an override type use the overload taking overridden health, damage
            // and type; the rest pass the over-drive level instead.
            if(data.m_overrideType != eOpponentOverride.NONE)
            {
               data.m_characterDetails.InitCharacterDetailsForRankAndLevel(data.m_rank, data.m_level, data.m_overridenHealth, data.m_overridenDamage, data.m_overrideType, data.m_statMultiplier);
            }
            else
            {
                data.m_characterDetails.InitCharacterDetailsForRankAndLevel(data.m_rank, data.m_level, data.m_statMultiplier, data.m_OverDrivelevel);
            }
            // Health is truncated to an int; both values start equal so the opponent begins the
            // fight at full health.
            data.m_health = (int)data.m_characterDetails.Health;
            data.m_characterDetails.CurrentHealth = (int)data.m_characterDetails.Health;
          
        }
    }
    
    /// <summary>
    /// Builds a new list of the opponents' character details in m_oppList order; entries are
    /// whatever InitAllOpponents left, so without it the PvE and alliance entries are null.
    /// </summary>
    public List<CharacterDetails> GetAllOpponents()
    {
        List<CharacterDetails> opponents = new List<CharacterDetails>();
        for (int i = 0; i < m_oppList.Count;i++)
        {
            opponents.Add(m_oppList[i].m_characterDetails);
        }

        return opponents;
    }
    
    /// <summary>
    /// True for the five one-on-one types, including title, modified and surprise fights.
    /// </summary>
    public static bool GetFightSingle(eFightType type)
    {
                
        switch(type)
        {
            case eFightType.FIGHT_1v1:
            case eFightType.FIGHT_1v1_TITLE:
            case eFightType.FIGHT_1v1_MODIFIED:
            case eFightType.FIGHT_TITLE_MODIFIED:
            case eFightType.FIGHT_SURPRISE:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Two-opponent types; FIGHT_HANDICAP and FIGHT_2v2_MIX_TAG count here, so both give a player
    /// count of 2 and two opponents in Initialize.
    /// </summary>
    public static bool GetFightTag(eFightType type)
    {
        switch (type)
        {
            case eFightType.FIGHT_TAG:
            case eFightType.FIGHT_TAG_TITLE:
            case eFightType.FIGHT_HANDICAP:
            case eFightType.FIGHT_2v2_MIX_TAG:            
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Three-opponent types, including the 1v3 and 2v3 handicap fights.
    /// </summary>
    public static bool GetFightTag3v3(eFightType type)
    {
        switch (type)
        {
            case eFightType.FIGHT_3v3_TAG:
            case eFightType.FIGHT_3v3_TAG_TITLE:
            case eFightType.FIGHT_1v3_HANDICAP:
            case eFightType.FIGHT_2v3_HANDICAP:
                return true;
            default:
                return false;
        }
    }

    public static bool GetFightTagMix(eFightType type)
    {
        switch (type)
        {
            case eFightType.FIGHT_2v2_MIX_TAG:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Exactly the union of the GetFightTag and GetFightTag3v3 sets, eight types in all.
    /// </summary>
    public static bool GetFightTagAny(eFightType type)
    {
        switch (type)
        {
            case eFightType.FIGHT_HANDICAP:
            case eFightType.FIGHT_3v3_TAG:
            case eFightType.FIGHT_3v3_TAG_TITLE:
            case eFightType.FIGHT_1v3_HANDICAP:
            case eFightType.FIGHT_2v3_HANDICAP:
            case eFightType.FIGHT_2v2_MIX_TAG:
            case eFightType.FIGHT_TAG:
            case eFightType.FIGHT_TAG_TITLE:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Title types span single, tag and three-on-three fights; FIGHT_TITLE_MODIFIED also counts as
    /// modified in GetFightModified.
    /// </summary>
    public static bool GetFightTitle(eFightType type)
    {
        switch (type)
        {
            case eFightType.FIGHT_1v1_TITLE:
            case eFightType.FIGHT_TAG_TITLE:
            case eFightType.FIGHT_TITLE_MODIFIED:
            case eFightType.FIGHT_3v3_TAG_TITLE:
                return true;
            default:
                return false;
        }
    }

    public static bool GetFightModified(eFightType type)
    {
        switch (type)
        {
            case eFightType.FIGHT_1v1_MODIFIED:
            case eFightType.FIGHT_TITLE_MODIFIED:
                return true;
            default:
                return false;
        }    
    }

    public static bool GetFightNoDQ(eMatchType type)
    {
        switch (type)
        {
            case eMatchType.NoDQ:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// MITB counts as a ladder match alongside LADDER.
    /// </summary>
    public static bool GetFightLadder(eMatchType type)
    {
        switch (type)
        {
            case eMatchType.LADDER:
            case eMatchType.MITB:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Number of player fighters given the opponent count: handicap types fix it, every other type
    /// matches the opponents. Example: FIGHT_2v3_HANDICAP with oppCount 3 returns 2, FIGHT_TAG with
    /// oppCount 2 returns 2.
    /// </summary>
    public static int GetFightPlayers(eFightType type, int oppCount)
    {
        switch (type)
        {
            case eFightType.FIGHT_HANDICAP:
            case eFightType.FIGHT_1v3_HANDICAP:
                return 1;
            case eFightType.FIGHT_2v3_HANDICAP:
                return 2;
            default :
                return oppCount;
        }
    }
}

/// <summary>
/// Abstract base for a node holding its index, the fight it offers and a cost, all protected so
/// subclasses set them.
/// </summary>
public abstract class NodeBase
{
    protected int m_index;
    protected FightBase m_fight;
    protected int m_cost;

    protected NodeBase()
    {
    }

    public int Index
    {
        get
        {
            return m_index;
        }
        set
        {
            m_index = value;
        }
    }

    /// <summary>
    /// Returns m_fight as set by a subclass; the base never assigns it, so it is null until one
    /// does.
    /// </summary>
    public FightBase GetSelectedFight()
    {
        return m_fight;
    }
}

/// <summary>
/// Snapshot of one opponent's character, rarity, health, stat multiplier, rank, level, over-drive
/// level and override type, packed to and loaded from a string.
/// </summary>
public class OpponentSaveData
{
    /// <summary>
    /// Written after every field, including the last, by Pack and used by Load to split the string.
    /// </summary>
    private const string _opSep = "6;";
    public eCharacterNames m_charIndex;
    public eRarity         m_rarity;
    public int             m_health;
    public float           m_statMultiplier;
    public int             m_rank;
    public int             m_level;
    public int             m_OverDrivelevel;
    public eOpponentOverride m_OverrideType;

    /// <summary>
    /// Starts with no override, so a newly constructed object loaded from a string lacking the
    /// override field keeps NONE.
    /// </summary>
    public OpponentSaveData()
    {
        m_OverrideType = eOpponentOverride.NONE;
    }

    /// <summary>
    /// Copies the opponent's fields but takes health from a_health, where SetOpponent uses the
    /// opponent's stored m_health.
    /// </summary>
    public OpponentSaveData(OpponentData a_opData, int a_health)
    {
        m_charIndex = a_opData.m_eName;
        m_rarity = a_opData.m_eRarityType;
        m_health = a_health;
        m_statMultiplier = a_opData.m_statMultiplier;
        m_rank = a_opData.m_rank;
        m_level = a_opData.m_level;
        m_OverDrivelevel = a_opData.m_OverDrivelevel;
        m_OverrideType = a_opData.m_overrideType;
    }

    public void InitFromSO()
    {
    }

    /// <summary>
    /// Overwrites every field from the opponent, health included.
    /// </summary>
    public void SetOpponent(OpponentData a_opData)
    {
        m_charIndex = a_opData.m_eName;
        m_rarity = a_opData.m_eRarityType;
        m_health = a_opData.m_health;
        m_statMultiplier = a_opData.m_statMultiplier;
        m_rank = a_opData.m_rank;
        m_level = a_opData.m_level;
        m_OverDrivelevel = a_opData.m_OverDrivelevel;
        m_OverrideType = a_opData.m_overrideType;
    }

    /// <summary>
    /// Writes eight fields in a fixed order, each followed by the separator, with enums as ints and
    /// the float in its default string form; Load reads them back in the same order. Because the
    /// string ends with a separator, splitting it gives nine parts, the last one empty.
    /// </summary>
    public string Pack()
    {
        return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}{15}",
            (int)m_charIndex, _opSep, (int)m_rarity, _opSep, m_health, _opSep,
            m_statMultiplier, _opSep, m_rank, _opSep, m_level, _opSep, m_OverDrivelevel, _opSep, (int)m_OverrideType, _opSep);
    }

    /// <summary>
    /// Restores fields in Pack's order and stops at the first missing part, so a shorter string
    /// fills only its leading fields and leaves the rest as they were. Null or empty input changes
    /// nothing.
    /// </summary>
    public void Load(string data)
    {
        if (string.IsNullOrEmpty(data) == false)
        {
            string[] sep = new string[] { _opSep };
            string[] attribArr = data.Split(sep, System.StringSplitOptions.None);
            if (attribArr != null)
            {
                int i = 0;
                if (attribArr.Length > i) { m_charIndex = (eCharacterNames)Utility.ParseStrToInt(attribArr[i++]); }
                if (attribArr.Length > i) { m_rarity = (eRarity)Utility.ParseStrToInt(attribArr[i++]); }
                if (attribArr.Length > i) { m_health = Utility.ParseStrToInt(attribArr[i++]); }
                // Only the multiplier is reset before its guard, so a string with three or fewer
                // parts yields 1.0 rather than an earlier value.
                m_statMultiplier = 1.0f;
                if (attribArr.Length > i) { m_statMultiplier = Utility.ParseStrToFloat(attribArr[i++]); }
                if (attribArr.Length > i) { m_rank = Utility.ParseStrToInt(attribArr[i++]); }
                if (attribArr.Length > i) { m_level = Utility.ParseStrToInt(attribArr[i++]); }
                if (attribArr.Length > i) { m_OverDrivelevel = Utility.ParseStrToInt(attribArr[i++]); }
                if (attribArr.Length > i) { m_OverrideType = (eOpponentOverride)Utility.ParseStrToInt(attribArr[i++]); }
            }
        }
    }
}


/// <summary>
/// Save record for one episode node: its id, status and one FightSaveData per fight, packed into a
/// single string with two levels of separators.
/// </summary>
public class NodeProgressionData
{
    private int m_id;
    private eStatus m_status;
    private const string _nodeSep = "00;"; // double digit to avoid conflict with _opSep
    /// <summary>
    /// Follows each packed fight inside the node's third field.
    /// </summary>
    private const string _opSep = "0;";
    private List<FightSaveData> m_fightDataList;

    public NodeProgressionData()
    {

    }

    public eStatus Status
    {
        get
        {
            return m_status;
        }
        set
        {
            m_status = value;
        }
    }

    public int Index
    {
        get
        {
            return m_id;
        }
        set
        {
            m_id = value;
        }
    }


    public List<FightSaveData> FightData
    {
        get
        {
            return m_fightDataList;
        }
        set
        {
            m_fightDataList = value;
        }
    }

    /// <summary>
    /// Finalizer that empties and drops the fight list when the object is collected.
    /// </summary>
    ~NodeProgressionData()
    {
        m_fightDataList.Clear();
        m_fightDataList = null;
    }

    /// <summary>
    /// Fight nodes in PvE create no fight saves. Instead they clear the node's fights and fill its
    /// reward from the XP-level table, but only if the reward list is empty, so rewards are not
    /// added twice. Index 0 is used when no reward data exists, and the fill step is then skipped.
    /// </summary>
    public void InitFromSO(EpisodeData epData, int diffIndex, int nodeIndex, ref List<eCharacterNames> recentCharacterList, eGameMode a_gameMode)
    {
        // Always starts a new, empty fight list, so earlier fight saves are discarded.
        m_fightDataList = new List<FightSaveData>();
        EpisodeNode epNode = epData.m_difficulty[diffIndex].Nodes[nodeIndex];
        if (epNode.m_nodeType == eNodeType.FIGHT_REWARD
            || epNode.m_nodeType == eNodeType.CHOICE_NODE || epNode.m_nodeType == eNodeType.ALLIANCE_COOP_NODE)
        {
            // One FightSaveData per episode fight, created in the same order so index i matches
            // the node's fight list for Load and the per-fight reset calls.
            List<NodeFight> fightList = epData.m_difficulty[diffIndex].Nodes[nodeIndex].m_nodeFightList;
            for (int i = 0; i < fightList.Count; i++)
            {
                FightSaveData fightData = new FightSaveData();
                fightData.InitFromSO(epData, diffIndex, nodeIndex, i, ref recentCharacterList, a_gameMode);
                m_fightDataList.Add(fightData);
            }
        }
        else if (epNode.m_nodeType == eNodeType.FIGHT)
        {
            //i a PvE Event, the Tournament Reward is calculated based on the Xp Level the player is at compared to the ID of the Xp Level requirement
            //When the Reward screen pops up, this code updates the reward for that Fight to match the current Level the player is at
            if (GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT || a_gameMode == eGameMode.PVE_EVENT)
            {
                int index = 0;//0based
                if (GameManager.Instance.MyWareHouse.MyPvEEvntRewardData != null)
                {
                    index = GameManager.Instance.MyWareHouse.MyPvEEvntRewardData.GetRewardIndexForCurrentXpLevel();
                }
                // Empties the fight list in the shared episode node, not in this object;
                // m_fightDataList stays empty for FIGHT nodes.
                if (epNode.m_nodeFightList != null)
                    epNode.m_nodeFightList.Clear();
                if (epNode.m_nodeReward.ItemList.Count == 0 && GameManager.Instance.MyWareHouse.MyPvEEvntRewardData != null)
                {
                    // The reward is found by xp-level entry, then difficulty diffIndex, then the
                    // tournament reward slot.
                    List<RewardItem> itemList = GameManager.Instance.MyWareHouse.MyPvEEvntRewardData.m_xpLevelRewardDataList[index].m_difficulty[diffIndex].m_rewardTypes[(int)RewardType.TournamentReward].GetRewardItemList();
                    foreach (RewardItem item in itemList)
                    {
                        // Each item is added as a new RewardItem with the same category, subtypes
                        // and quantity and a final argument of 1.0, rather than as the table's own
                        // object.
                        RewardItem newItem = new RewardItem(item.ItemCat, item.SubType1, item.SubType2, item.Quantity, 1.0f);
                        epNode.m_nodeReward.AddRewardToList(newItem);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Story-mode variant: works only when the mode is STORY_MODE and a_StoryIndex is not negative,
    /// otherwise the fight list stays empty. Unlike the first overload it creates no fight saves
    /// for alliance co-op nodes, and it passes a_StoryIndex on to each FightSaveData.
    /// </summary>
    public void InitFromSO(EpisodeData epData, int diffIndex, int nodeIndex, ref List<eCharacterNames> recentCharacterList, eGameMode a_gameMode, int a_StoryIndex)
    {
        m_fightDataList = new List<FightSaveData>();
        if (a_gameMode == eGameMode.STORY_MODE && a_StoryIndex > -1)
        {
            EpisodeNode epNode = epData.m_difficulty[diffIndex].Nodes[nodeIndex];
            if (epNode.m_nodeType == eNodeType.FIGHT_REWARD || epNode.m_nodeType == eNodeType.CHOICE_NODE)
            {
                List<NodeFight> fightList = epData.m_difficulty[diffIndex].Nodes[nodeIndex].m_nodeFightList;
                for (int i = 0; i < fightList.Count; i++)
                {
                    FightSaveData fightData = new FightSaveData();
                    fightData.InitFromSO(epData, diffIndex, nodeIndex, i, ref recentCharacterList, a_gameMode, a_StoryIndex);
                    m_fightDataList.Add(fightData);
                }
            }
            else if (epNode.m_nodeType == eNodeType.FIGHT)
            {
                //in StoryMode, the Tournament Reward is calculated based on the Xp Level the player is at compared to the ID of the Xp Level requirement
                //When the Reward screen pops up, this code updates the reward for that Fight to match the current Level the player is at
                int index = 0;//0based
                // Same reward fill as the PvE overload but from the story-mode reward table; index
                // stays 0 when that table is missing, and the fill is then skipped.
                if (GameManager.Instance.MyWareHouse.MyStoryModeRewardData != null)
                {
                    index = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.GetRewardIndexForCurrentXpLevel();
                }
                if (epNode.m_nodeFightList != null)
                    epNode.m_nodeFightList.Clear();
                // Rewards are filled only while the node has none, so repeated calls do not add
                // them twice.
                if (epNode.m_nodeReward.ItemList.Count == 0 && GameManager.Instance.MyWareHouse.MyStoryModeRewardData != null)
                {
                    List<RewardItem> itemList = GameManager.Instance.MyWareHouse.MyStoryModeRewardData.m_xpLevelRewardDataList[index].m_difficulty[diffIndex].m_rewardTypes[(int)RewardType.TournamentReward].GetRewardItemList();
                    foreach (RewardItem item in itemList)
                    {
                        RewardItem newItem = new RewardItem(item.ItemCat, item.SubType1, item.SubType2, item.Quantity, 1.0f);
                        epNode.m_nodeReward.AddRewardToList(newItem);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Concatenates each fight's packed string followed by "0;"; an empty fight list gives an empty
    /// string.
    /// </summary>
    private string PackFightData()
    {
        string packedFightData = string.Empty;
        for (int i = 0; i < FightData.Count; i++)
        {
            packedFightData += string.Format("{0}{1}", FightData[i].Pack(), _opSep);
        }

        return packedFightData;
    }

    /// <summary>
    /// Layout is id, status and the packed fights, each followed by the node separator. Example: id
    /// 4, status 1 and no fights pack to "400;100;00;".
    /// </summary>
    public string Pack()
    {
        return string.Format("{0}{1}{2}{3}{4}{5}",
                             m_id, _nodeSep, (int)m_status, _nodeSep, PackFightData(), _nodeSep);
    }
    /// <summary>
    /// Needs FightData built first, usually by InitFromSO, since it only loads into existing
    /// entries: fights in the string beyond FightData.Count are ignored, and empty or missing parts
    /// leave that entry unchanged.
    /// </summary>
    public void Load(string data)
    {
        if (string.IsNullOrEmpty(data) == false)
        {
            string[] nodesep = new string[] { _nodeSep };
            string[] attribArr = data.Split(nodesep, System.StringSplitOptions.None);
            if (attribArr != null)
            {
                int i = 0;
                if (attribArr.Length > i)
                {
                    m_id = Utility.ParseStrToInt(attribArr[i++]);
                }

                if (attribArr.Length > i)
                {
                    m_status = (eStatus)Utility.ParseStrToInt(attribArr[i++]);
                }

                string[] opsep = new string[] { _opSep };
                if (attribArr.Length > i)
                {
                    // Only the third part is split into fights; parts after it, such as the empty
                    // tail left by the final separator, are not read.
                    string[] fightArr = attribArr[i++].Split(opsep, System.StringSplitOptions.None);
                    if (fightArr != null)
                    {
                        for (int j = 0; j < FightData.Count; j++)
                        {
                            if (j < fightArr.Length && string.IsNullOrEmpty(fightArr[j]) == false)
                            {
                                FightSaveData tmpData = FightData[j];
                                tmpData.Load(fightArr[j]);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Asks each fight save to reset its opponents, passing the fight's position i as its index
    /// within the node.
    /// </summary>
    public void ResetOpponentData(int diffIndex, int nodeIndex)
    {
        for (int i = 0; i < FightData.Count; i++)
        {
            FightData[i].ResetOpponentData(diffIndex, nodeIndex, i);
        }
    }


    /// <summary>
    /// Passes the episode, difficulty, node and fight position to each fight save in turn.
    /// </summary>
    public void DisableSpecialRewardItems(EpisodeData epData, int diffIndex, int nodeIndex)
    {
        for (int i = 0; i < FightData.Count; i++)
        {
            FightData[i].DisableSpecialRewardItems(epData, diffIndex, nodeIndex, i);
        }
    }
}
