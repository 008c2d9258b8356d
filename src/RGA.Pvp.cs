/*
 * Builds and sends analytics events for quest rewards and for the PvP flow: entering PvP, adding
 * characters, finding a match and starting a fight. Each public method returns at once when
 * BlockAllRGA is set. Otherwise it reads player, team, opponent and stats data from
 * GameManager.Instance and packs it into pipe-delimited strings. GetCompleteParamString then
 * assembles the final payload, which goes to ZalreLiaManager.SendAnalyticsEvent and is mirrored to
 * PrintEventLogs. The methods read the partial class's PvP_Single_FightCount, PvP_Tag_FightCount,
 * SourceStr and SinkStr but assign none of them.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using DG.Tweening;
using ZalreLia;


public partial class RGA
{
    #region Quest
    /// <summary>
    /// Sends one event per CASH or GOLD reward, each carrying that currency's id, quantity and
    /// balance. If no such reward is found, it sends a single quest event with no currency fields.
    /// That fallback covers a null list, an empty list, and lists holding only other categories or
    /// currencies. Example: rewards of 100 GOLD plus one non-currency item give exactly one event,
    /// with count "100" and the gold balance.
    /// </summary>
    public static void OnQuest(string questType, string questID, bool isMileStoneAchieved, int achievedCount,List<RewardItem> rewards)
    {
        if (BlockAllRGA)
            return;
        
        // Set by any qualifying reward, this flag decides whether the plain fallback event at the
        // end is sent. The quest is therefore reported either through currency events or through
        // the fallback event, never both.
        bool isRewardAvailable = false;

        string commonParams = GetBarSeperatorParam(questType, questID);
        string countString = achievedCount.ToString();
        // A true isMileStoneAchieved gives "Milestone"; false gives "Rank".
        string trackType = isMileStoneAchieved ? "Milestone" : "Rank";
        // The argument order fixes where each value lands. The combined quest type and id come
        // first, then the achieved count, then the track type, with XP status in the tenth
        // position. Every other position is left empty.
        string commonParams1 = GetCompleteParamString(commonParams, countString, trackType, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
          GetXPStatus()/*xp*/, string.Empty);

            if (rewards!=null && rewards.Count > 0)
            {
                foreach (RewardItem item in rewards)
                {
                    if (item.ItemCat == eItemCategory.CURRENCY)
                    {
                        if (item.SubType1 == (int)NorneRex.eCurrency.CASH || item.SubType1 == (int)NorneRex.eCurrency.GOLD)
                        {
                            isRewardAvailable = true;
                            string sourceNameType = RGAnalyticsEvents.EVENT_TYPE_1.Quest.ToString();
                            // SourceStr is appended directly to the shared quest payload; no
                            // separator is added here.
                            string sourceName = commonParams1 + SourceStr;
                            // The event gets the numeric value of the currency enum, while the log
                            // call below prints the enum name instead.
                            string itemId = item.SubType1.ToString();
                            string itemCount = item.Quantity.ToString();

                            // The balance follows the reward's currency: GOLD reads the gold
                            // balance, and anything else reaching this line (only CASH) reads the
                            // cash balance.
                            string balance = (item.SubType1 == (int)NorneRex.eCurrency.GOLD) ? GetGoldBalance() : GetCashBalance();
                            ZalreLiaManager.SendAnalyticsEvent(sourceNameType, sourceName, itemId, itemCount, balance);
                            PrintEventLogs(MethodInfo.GetCurrentMethod().Name, sourceNameType, sourceName, ((NorneRex.eCurrency)item.SubType1).ToString(), itemCount, balance);
                        }
                    }
                }
            }
            
            if (!isRewardAvailable)
            {
                ZalreLiaManager.SendAnalyticsEvent(RGAnalyticsEvents.EVENT_TYPE_1.Quest.ToString(), commonParams1);
                PrintEventLogs(MethodInfo.GetCurrentMethod().Name, RGAnalyticsEvents.EVENT_TYPE_1.Quest.ToString(), commonParams1);
            }
        }
    #endregion
    #region PVP_Enter    
    /// <summary>
    /// The first field is the mode, Tag or 1V1. For Tag, the second field records rewardClicked
    /// through BoolEvaluator; for 1V1 it stays empty. The third field is the one-based progress
    /// reward index, filled only when data is given. Example: ProgressRewardIndex 2 sends "3".
    /// </summary>
    public static void OnPVPEnter(bool rewardClicked = false, bool isTag = false, EventData data = null)
        {
           if (BlockAllRGA) return;
           
        string matchType = isTag ? RGAnalyticsEvents.PvPModeType.Tag.ToString() : RGAnalyticsEvents.PvPModeType._1V1.ToString();
        string matchSubtype = string.Empty;
        if (isTag)
        {
            matchSubtype = BoolEvaluator(rewardClicked);
        }
        string rankPointIndex = string.Empty;
        if (data != null)
        {
            rankPointIndex = (data.ProgressRewardIndex + 1).ToString();
        }
        
        string param1 = GetCompleteParamString(matchType, matchSubtype, rankPointIndex,string.Empty,string.Empty,string.Empty,
            GetXPStatus()/*xp*/,string.Empty, string.Empty, string.Empty, string.Empty);
        // When data marks a team-select event, the payload is rebuilt. For Tag, "|" plus
        // GetTeamSelectString is added to the mode field. The 1V1 mode text and the other fields
        // keep the values computed above.
        if (data != null && data.IsTeamSelect)
        {
            string matchType1 = isTag ? RGAnalyticsEvents.PvPModeType.Tag.ToString() + "|" + GetTeamSelectString() : RGAnalyticsEvents.PvPModeType._1V1.ToString();
            string matchSubtype1 = isTag ? BoolEvaluator(rewardClicked) : string.Empty;
            string rankPointIndex1 = (data != null) ? (data.ProgressRewardIndex + 1).ToString() : string.Empty;
            param1 = GetCompleteParamString(matchType1, matchSubtype1, rankPointIndex1, string.Empty, string.Empty, string.Empty,
            GetXPStatus()/*xp*/, string.Empty, string.Empty, string.Empty, string.Empty);
        }
        ZalreLiaManager.SendAnalyticsEvent(RGAnalyticsEvents.EVENT_TYPE_1.PvP_Enter.ToString(), param1);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, RGAnalyticsEvents.EVENT_TYPE_1.PvP_Enter.ToString(), param1);
    }
    #endregion
    #region PVP_Add_Superstar
    /// <summary>
    /// Describes up to three chosen characters through GetCharacterInfo, and a null slot becomes an
    /// empty field. The win streak, win count and loss count are always read from the 1v1 stats,
    /// even in Tag mode. The team-select check reads GameManager.Instance.CurrentEvent rather than
    /// a parameter.
    /// </summary>
    public static void OnPVP_Add_Superstar(CharacterDetails selectedChar, bool isTag = false, CharacterDetails selectedChar2 = null, CharacterDetails selectedChar3 = null)
    {
        if (BlockAllRGA) return;
        string winStreakCount = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.HighestWinstreak_1v1.ToString();
        string winCount = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.WinCount_1v1.ToString();
        string loseCount = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.LoseCount_1v1.ToString();

        string slot1CharacterData = selectedChar != null ? GetCharacterInfo(selectedChar) : string.Empty;
        string slot2CharacterData = selectedChar2 != null ? GetCharacterInfo(selectedChar2) : string.Empty;
        string slot3CharacterData = selectedChar3 != null ? GetCharacterInfo(selectedChar3) : string.Empty;

        // Joins two pairs through GetBarSeperatorParam, with a "|" between them. The first pair is
        // the owned-character count with the highest win streak, and the second is wins with
        // losses.
        string param4 = GetBarSeperatorParam(GameManager.Instance.MyPlayerData.GetOwnedCharacters().Count.ToString(),winStreakCount) + "|" + GetBarSeperatorParam(winCount, loseCount);

        string matchType = isTag ? RGAnalyticsEvents.PvPModeType.Tag.ToString() : RGAnalyticsEvents.PvPModeType._1V1.ToString();
        string param1 = slot1CharacterData;
        string param2 = slot2CharacterData;
        string param3 = slot3CharacterData;
        string param5 = string.Empty;
        // The stats field is sent only for 1V1; in Tag mode that position stays empty.
        string param6 = isTag ? string.Empty : param4;

        string param7 = GetCompleteParamString(matchType, param1, param2, param3, param5, param6,
            GetXPStatus()/*xp*/, string.Empty, string.Empty, string.Empty, string.Empty);
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
        {
            matchType = isTag ? RGAnalyticsEvents.PvPModeType.Tag.ToString() + "|" + GetTeamSelectString() : RGAnalyticsEvents.PvPModeType._1V1.ToString();
            param7 = GetCompleteParamString(matchType, param1, param2, param3, param5, param6,
          GetXPStatus()/*xp*/, string.Empty, string.Empty, string.Empty, string.Empty);
        }
        ZalreLiaManager.SendAnalyticsEvent(RGAnalyticsEvents.EVENT_TYPE_1.PvP_Add_Superstar.ToString(), param7);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, RGAnalyticsEvents.EVENT_TYPE_1.PvP_Add_Superstar.ToString(), param7);
    }
    #endregion
    #region PVP_Find_Match    
    /// <summary>
    /// Gathers the player's first three team slots and the opponents. For 1V1 only the first
    /// opponent is read, from the 1v1 progression data. For Tag, up to three are read from the
    /// current event's tag-mode opponent data. The event name depends on isFindAgain, and the event
    /// also carries the currency spent, the cost and that currency's balance.
    /// </summary>
    public static void OnPVP_FindMatch(bool isFindAgain, NorneRex.eCurrency currType, int costOfFindMatch, bool isTag = false, string tagID="")
    {
        if (BlockAllRGA) return;
        // Each slot is read only when the slot list exists and is long enough, so a team with
        // fewer slots yields null instead of an index error.
        CharacterDetails slot1Char = (GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots != null && GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count > 0) ? GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[0].GetCharacter() : null;
        CharacterDetails slot2Char = (GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots != null && GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count > 1) ? GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[1].GetCharacter() : null;
        CharacterDetails slot3Char = (GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots != null && GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count > 2) ? GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[2].GetCharacter() : null;

        CharacterDetails oppSlot1Char = null;
        CharacterDetails oppSlot2Char = null;
        CharacterDetails oppSlot3Char = null;
       
        if (!isTag)
        {
            oppSlot1Char = (GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData != null
                && GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam != null
                && GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam.Count > 0)
                ? GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam[0].m_characterDetails : null;
        }
        else
        {
            oppSlot1Char = (GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails() != null
                && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails().Count > 0)
                ? GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails()[0] : null;
           
            oppSlot2Char = (GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails() != null
                && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails().Count > 1)
                ? GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails()[1] : null;
           
            oppSlot3Char = (GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails() != null
                && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails().Count > 2)
                ? GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails()[2] : null;
        }

        string myCharSlot1Info = string.Empty;
       
        string myCharSlot2Info = string.Empty;
        
        string myCharSlot3Info = string.Empty;

        string matchStats = string.Empty;
        string oppTagCharSlot1Info = string.Empty;
        string oppTagCharSlot2Info = string.Empty;
        string oppTagCharSlot3Info = string.Empty;

        if (slot1Char != null)
        {
            // Each character field has the form rating|name|rarity.
            myCharSlot1Info = slot1Char.CharRating.ToString() + "|" + slot1Char.NameDisplay + "|" + slot1Char.CharacterRarity.ToString() ;
        }
        // In 1V1, the second "my" field holds the opponent's first character, and the
        // opponent-specific fields stay empty. In Tag, the player's slots 2 and 3 and the
        // opponents' slots 1 to 3 each fill their own fields.
        if (!isTag)
        {
            if (oppSlot1Char != null)
            {
                myCharSlot2Info = oppSlot1Char.CharRating.ToString() + "|" + oppSlot1Char.NameDisplay + "|" + oppSlot1Char.CharacterRarity.ToString();
            }
        }
        else
        {
            if (slot2Char != null)
            {
                myCharSlot2Info = slot2Char.CharRating.ToString() + "|" + slot2Char.NameDisplay + "|" + slot2Char.CharacterRarity.ToString() ;
            }
            if (oppSlot1Char != null)
            {
                oppTagCharSlot1Info = oppSlot1Char.CharRating.ToString() + "|" + oppSlot1Char.NameDisplay + "|" + oppSlot1Char.CharacterRarity.ToString() ;
            }
            if (oppSlot2Char != null)
            {
                oppTagCharSlot2Info = oppSlot2Char.CharRating.ToString() + "|" + oppSlot2Char.NameDisplay + "|" + oppSlot2Char.CharacterRarity.ToString();
            }
            if (slot3Char != null)
            {
                myCharSlot3Info = slot3Char.CharRating.ToString() + "|" + slot3Char.NameDisplay + "|" + slot3Char.CharacterRarity.ToString();
            }
            if (oppSlot3Char != null)
            {
                oppTagCharSlot3Info = oppSlot3Char.CharRating.ToString() + "|" + oppSlot3Char.NameDisplay + "|" + oppSlot3Char.CharacterRarity.ToString();
            }
        }
        // Prefixes the owned-character count to GetMatchStatsParam's "streak|wins|losses". Those
        // stats are the global 1v1 totals, or for Tag the per-event stats keyed by tagID.
        matchStats = GetBarSeperatorParam(GameManager.Instance.MyPlayerData.GetOwnedCharacters().Count.ToString(), GetMatchStatsParam(tagID, isTag));
       

        string analyticsEventName = isFindAgain ? RGAnalyticsEvents.EVENT_TYPE_1.PvP_Find_Match_Again.ToString() : RGAnalyticsEvents.EVENT_TYPE_1.PvP_Find_Match.ToString();
        string param1 = string.Empty;
        if(!isTag)
        {
            // Example: with m_sessionCount 5 and PvP_Single_FightCount 7, this gives "4|7|"
            // followed by the _1V1 enum name, which string concatenation converts to text.
            param1 = (GameManager.Instance.MyPlayerData.m_sessionCount - 1).ToString() + "|" + PvP_Single_FightCount.ToString() + "|" + RGAnalyticsEvents.PvPModeType._1V1;
        }
        else
        {
            // The Tag form is the tag fight count, "Tag" and the tag id, for example "3|Tag|" plus
            // tagID.
            param1 = PvP_Tag_FightCount.ToString() + "|" + RGAnalyticsEvents.PvPModeType.Tag.ToString() + "|" + tagID;
        }
        string param2 = GetCompleteParamString(param1, myCharSlot1Info, myCharSlot2Info, oppTagCharSlot1Info, oppTagCharSlot2Info, matchStats,
            GetXPStatus()/*xp*/, myCharSlot3Info, oppTagCharSlot3Info, string.Empty, SinkStr);
        // The team-select branch rebuilds the first field from scratch. It writes the 1V1 form and
        // then overwrites it with the Tag form when isTag is set, so in either case the field ends
        // with "|" plus GetTeamSelectString.
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
        {
            param1 = (GameManager.Instance.MyPlayerData.m_sessionCount - 1).ToString() + "|" + PvP_Single_FightCount.ToString() + "|" + RGAnalyticsEvents.PvPModeType._1V1+ "|" + GetTeamSelectString();
            if (isTag)
            {
                param1 = PvP_Tag_FightCount.ToString() + "|" + RGAnalyticsEvents.PvPModeType.Tag.ToString() + "|" + tagID + "|" + GetTeamSelectString();
            }
            param2 = GetCompleteParamString(param1, myCharSlot1Info, myCharSlot2Info, oppTagCharSlot1Info, oppTagCharSlot2Info, matchStats,
                GetXPStatus()/*xp*/, myCharSlot3Info, oppTagCharSlot3Info, string.Empty, SinkStr);
        }
        string itemType = currType.ToString();
        string itemCount = costOfFindMatch.ToString();
        string balance = (currType == NorneRex.eCurrency.GOLD) ? GetGoldBalance() : GetCashBalance();
        // The event gets the currency as its integer value, while the log below gets the enum
        // name. The balance is GOLD's balance for GOLD and the cash balance for every other
        // currency.
        ZalreLiaManager.SendAnalyticsEvent(analyticsEventName, param2, ((int)currType).ToString(), costOfFindMatch.ToString(), (currType == NorneRex.eCurrency.GOLD) ? GetGoldBalance() : GetCashBalance());
        PrintEventLogs(MethodInfo.GetCurrentMethod().Name, analyticsEventName, param2, itemType, itemCount, balance);
    }
    #endregion
    #region PVP_FIGHT_START    
    /// <summary>
    /// Sends the fight-start event. It carries the mode field, both teams as
    /// name|rarity|rank|health per character, the opponents' AI behaviour and difficulty, the XP
    /// status and the active boost ids. Tag mode lists several characters per team, separated by
    /// "||".
    /// </summary>
    public static void OnPVP_FightStart(bool isTag = false, string tagID = "")
    {
        if (BlockAllRGA) return;
        // The same bounds checks as in OnPVP_FindMatch turn missing slots into null.
        CharacterDetails myCharSlot1 = (GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots != null  && GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count>0)?GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[0].GetCharacter():null;
        CharacterDetails myCharSlot2 = (GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots != null && GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count > 1) ? GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[1].GetCharacter() : null;
        CharacterDetails myCharSlot3 = (GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots != null && GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count > 2) ? GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[2].GetCharacter() : null;

        CharacterDetails oppCharSlot1 = null;
        CharacterDetails oppCharSlot2 = null;
        CharacterDetails oppCharSlot3 = null;
        if (!isTag)
        {
            oppCharSlot1 = (GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData != null
                && GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam != null
                && GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam.Count > 0)
              ? GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam[0].m_characterDetails : null;
        }
        else
        {
            oppCharSlot1 = (GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails() != null
               && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails().Count > 0)
           ? GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails()[0] : null;

            oppCharSlot2 = (GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails() != null
                && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails().Count > 1)
                ? GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails()[1] : null;

            oppCharSlot3 = (GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails() != null
                && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails().Count > 2)
                ? GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails()[2] : null;
        }
        // Collects the boost id of every non-null entry in the active boost collection. The output
        // order follows the dictionary's enumeration order.
        List<eBoostID> l_boostList = new List<eBoostID>();
        Dictionary<eBoostType, OwnedBoostInfo> boostCollections = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.m_ActiveBoostCollection;
        foreach(KeyValuePair<eBoostType, OwnedBoostInfo> item in boostCollections)
        {
            if (item.Value != null)
            {
                l_boostList.Add(item.Value.m_eBoostID);
            }
        }
        string boostIds = string.Empty;
        // Adds "|" between ids but not after the last one. For example, two boosts give "X|Y", and
        // no active boosts leave an empty string.
        for(int i=0;i<l_boostList.Count;i++)
        {
            boostIds += l_boostList[i].ToString();
            if(i<l_boostList.Count-1)
            {
                boostIds += "|";
            }
        }
        string param1 = string.Empty;
        // The 1V1 form is written first and replaced by the Tag form when isTag is set. For
        // team-select events, "|" plus GetTeamSelectString is appended to whichever form was
        // chosen.
        param1 = (GameManager.Instance.MyPlayerData.m_sessionCount - 1).ToString() + "|" + PvP_Single_FightCount.ToString() + "|" + RGAnalyticsEvents.PvPModeType._1V1;
        if (isTag)
        {
            param1 = PvP_Tag_FightCount.ToString() + "|" + RGAnalyticsEvents.PvPModeType.Tag.ToString() + "|" + tagID;
        }

        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
        {
            param1 = param1 + "|" + GetTeamSelectString();
        }
        // A missing first-slot character leaves this field empty. In Tag mode, later characters
        // are still appended after it.
        string param2 = myCharSlot1 != null ? myCharSlot1.CharNameEnum.ToString() + "|" + myCharSlot1.CharacterRarity.ToString() + "|" + myCharSlot1.CurrentRank.ToString() + "|" + myCharSlot1.CurrentHealth.ToString() : string.Empty;
        if (isTag)
        {
            // "|" separates one character's fields and "||" separates characters. Example for two
            // characters: "A|R|3|100||B|E|2|80".
            param2 = param2 + (myCharSlot2 != null ? "||" + myCharSlot2.CharNameEnum.ToString() + "|" + myCharSlot2.CharacterRarity.ToString() + "|" + myCharSlot2.CurrentRank.ToString() + "|" + myCharSlot2.CurrentHealth.ToString() : string.Empty);
            param2 = param2 + (myCharSlot3 != null ? "||" + myCharSlot3.CharNameEnum.ToString() + "|" + myCharSlot3.CharacterRarity.ToString() + "|" + myCharSlot3.CurrentRank.ToString() + "|" + myCharSlot3.CurrentHealth.ToString() : string.Empty);
        }
        string param3 = oppCharSlot1 != null ? oppCharSlot1.CharNameEnum.ToString() + "|" + oppCharSlot1.CharacterRarity.ToString() + "|" + oppCharSlot1.CurrentRank.ToString() + "|" + oppCharSlot1.CurrentHealth.ToString() : string.Empty;
        if (isTag)
        {
            param3 = param3 + (oppCharSlot2 != null ? "||" + oppCharSlot2.CharNameEnum.ToString() + "|" + oppCharSlot2.CharacterRarity.ToString() + "|" + oppCharSlot2.CurrentRank.ToString() + "|" + oppCharSlot2.CurrentHealth.ToString() : string.Empty);
            param3 = param3 + (oppCharSlot3 != null ? "||" + oppCharSlot3.CharNameEnum.ToString() + "|" + oppCharSlot3.CharacterRarity.ToString() + "|" + oppCharSlot3.CurrentRank.ToString() + "|" + oppCharSlot3.CurrentHealth.ToString() : string.Empty);
        }
        // param4 is never filled but still passed, so the later values keep their positions in
        // GetCompleteParamString.
        string param4 = string.Empty;
        string param5 = string.Empty;
        string param6 = string.Empty;
        // AI fields are filled only for opponents whose character was found. 1V1 reports the first
        // opponent; Tag reports at most the first two, joined by "||", and a third opponent is not
        // included here.
        if (!isTag)
        {
            if (oppCharSlot1 != null)
            {
                param5 = "AI 1 : " + GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam[0].m_aiBehaviour.ToString();
                param6 = "AI 1 : " + GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam[0].m_aiDifficulty.ToString();
            }
        }
        else
        {
            // In Tag mode the AI values are read from OpponentData.OpponentTeam, while the
            // characters above came from GetTeamDetails.
            if(oppCharSlot1!=null)
            {
                param5 = "AI 1 : " + GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.OpponentTeam[0].m_aiBehaviour.ToString();
                param6 = "AI 1 : " + GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.OpponentTeam[0].m_aiDifficulty.ToString();
            }
            if (oppCharSlot2 != null)
            {
                param5 = param5 + "|| AI 2 : " + GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.OpponentTeam[1].m_aiBehaviour.ToString();
                param6 = param6 + "|| AI 2 : " + GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.OpponentTeam[1].m_aiDifficulty.ToString();
            }
        }
        // The boost ids go in the eighth position, directly after the XP status.
        string param7 = GetCompleteParamString(param1, param2, param3, param4, param5, param6,
           GetXPStatus()/*xp*/, boostIds, string.Empty, string.Empty, string.Empty);
        ZalreLiaManager.SendAnalyticsEvent(RGAnalyticsEvents.EVENT_TYPE_1.PvP_Fight_Start.ToString(), param7);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, RGAnalyticsEvents.EVENT_TYPE_1.PvP_Fight_Start.ToString(), param7);
    }
    #endregion

    /// <summary>
    /// Returns "streak|wins|losses". For 1V1 it reads the global 1v1 stats. For Tag it looks up
    /// eventId's event-specific data and keeps "0" for each value when no entry is found, giving
    /// "0|0|0". Example: a best streak of 3, 10 wins and 4 losses give "3|10|4".
    /// </summary>
    private static string GetMatchStatsParam(string eventId, bool isTag)
    {
        string winSteakCount = "0";
        string winCount = "0";
        string loseCount = "0";
        if (!isTag)
        {
            winSteakCount = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.HighestWinstreak_1v1.ToString();
            winCount = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.WinCount_1v1.ToString();
            loseCount = GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.LoseCount_1v1.ToString();
        }
        else
        {
            EventSpecificData elemData = null;
            elemData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(eventId);
            if (elemData != null)
            {
                winSteakCount = elemData.m_BestWinSteak.ToString();
                winCount = elemData.m_WinCount.ToString();
                loseCount = elemData.m_LoseCount.ToString();
            }
        }
        return winSteakCount + "|" + winCount + "|" + loseCount;
    }
}
