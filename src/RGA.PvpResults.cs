/*
 * Builds analytics payloads for PvP fight results, reward grants, milestone and rank achievements,
 * and global season milestones and ranks. Each payload goes to
 * ZalreLia.ZalreLiaManager.SendAnalyticsEvent, and the same arguments are echoed to PrintEventLogs
 * under the calling method's name. Every method returns at once while BlockAllRGA is set. The
 * match-based methods start from a common prefix: the mode's fight counter, a mode label and, in
 * team-select events, GetTeamSelectString. Achievement methods scan rewards for XP and gold or
 * cash, then send either one event per gold or cash item with that currency's balance, or one
 * plain event. Reward methods split a reward list into three groups, and each group is sent as its
 * own event only when it is non-empty. The code reads GameManager.Instance state and the RGA fight
 * counters but never changes them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public partial class RGA
{
    /// <summary>
    /// Collects the player's first three team characters and the opponent's characters, then counts
    /// rewards and notes XP and currency. It joins match, character, result, XP, respect and shard
    /// fields into one string through GetCompleteParamString and sends it as "PvP_Fight_End". In
    /// 1v1 only one opponent is read, from PvP1v1ProgressionData; in Tag up to three are read, from
    /// the current event's PvPTagModeData.
    /// </summary>
    public static void OnPVP_FightEnd(bool isWin, Reward reward = null, int respectPointEarned=0, int fightShards = 0, GachaType shardsType = GachaType.MAX, bool isTag=false, string tagID = "")
    {
        if (BlockAllRGA)
            return;

        // Each slot lookup checks for a null list and a large enough Count before indexing. A team
        // with fewer than three slots gives null for the missing ones, and a null character later
        // becomes an empty string, not an error.
        CharacterDetails myTag0char = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots != null && GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count > 0 ? GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[0].GetCharacter() : null;
        CharacterDetails myTag1char = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots != null && GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count > 1 ? GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[1].GetCharacter() : null;
        CharacterDetails myTag2char = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots != null && GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count > 2 ? GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[2].GetCharacter() : null;

        // All three opponent characters start null. The 1v1 branch fills only the first, so
        // oppTag1char and oppTag2char stay null and add nothing to the opponent details.
        CharacterDetails oppTag0char = null;
        CharacterDetails oppTag1char = null;
        CharacterDetails oppTag2char = null;
        if (!isTag)
            oppTag0char = GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData != null && GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam != null && GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam.Count > 0 ? GameManager.Instance.ProgressionData.PvPProgressionData.PvP1v1ProgressionData.OpponentData.OpponentTeam[0].m_characterDetails : null;
        else
        {
            // GetTeamDetails() is called again in each check and in the indexer. Each expression
            // tests OpponentData, then the list, then Count, so a short or missing Tag team gives
            // nulls instead of an out-of-range index.
            oppTag0char = GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails() != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails().Count > 0 ? GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails()[0] : null;
            oppTag1char = GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails() != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails().Count > 1 ? GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails()[1] : null;
            oppTag2char = GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails() != null && GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails().Count > 2 ? GameManager.Instance.CurrentEvent.PvPTagModeData.OpponentData.GetTeamDetails()[2] : null;
        }

        // This value holds the owned-character count combined with GetMatchStatsParam(tagID,
        // isTag), not a character name. It is sent as param5.
        string myTag0CharName = GetBarSeperatorParam(GameManager.Instance.MyPlayerData.GetOwnedCharacters().Count.ToString(), GetMatchStatsParam(tagID, isTag));
        int xpEarned = 0;
        int rewardItemsCount = 0;
        bool isCurrencyPresent = false;
        if (fightShards > 0)
        {
            // Positive fight shards count as one extra reward item, on top of the items in reward.
            rewardItemsCount += 1;
        }
        if (reward != null)
        {
            foreach (RewardItem rewardItem in reward.ItemList)
            {
                // Only items with Probability exactly 1 are counted. The XP and currency checks
                // below still run on every item. Example: probabilities 1, 0.5 and 1 with
                // fightShards 4 give a count of 3.
                if (rewardItem.Probability == 1)
                    rewardItemsCount += 1;

                // XP is assigned, not summed, so with several XP items the last one's quantity is
                // used.
                if (rewardItem.ItemCat == eItemCategory.XP)
                    xpEarned = rewardItem.Quantity;
                else if (rewardItem.ItemCat == eItemCategory.CURRENCY)
                {
                    // This flag picks the send path at the end. Any gold or cash item switches to
                    // one event per currency item with SourceStr and a balance.
                    if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold || rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash)
                        isCurrencyPresent = true;
                }
            }
        }

        string matchOtherDetails = string.Empty;
        // The 1v1 prefix is session count minus one, the single fight counter and "1V1". Example:
        // session count 5 and fight count 12 give "4|12|1V1". The Tag prefix is the Tag fight
        // counter, "Tag" and tagID, e.g. "3|Tag|abc".
        if (!isTag)
            matchOtherDetails = (GameManager.Instance.MyPlayerData.m_sessionCount - 1).ToString() + "|" + RGA.PvP_Single_FightCount.ToString() + "|1V1";
        else
            matchOtherDetails = RGA.PvP_Tag_FightCount.ToString() + "|Tag" + "|" + tagID;

        // The team-select suffix is added only when a current event exists and has IsTeamSelect
        // set, whatever the mode.
        if(GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            matchOtherDetails += "|" + GetTeamSelectString();

        string myTag0CharDetails;
        // A character record is "name|rarity|rank|health" from the enum name, rarity, rank and
        // current health. A null character gives an empty string.
        myTag0CharDetails = myTag0char != null ? myTag0char.CharNameEnum.ToString() + "|" + myTag0char.CharacterRarity.ToString() + "|" + myTag0char.CurrentRank.ToString() + "|" + myTag0char.CurrentHealth.ToString() : string.Empty;

        if (isTag)
        {
            // In Tag, each extra teammate record is prefixed with "||", giving e.g.
            // "A|R|2|100||B|R|3|80". A null teammate adds nothing, so a missing second slot moves
            // the third record into second place.
            myTag0CharDetails += (myTag1char != null ? "||" + myTag1char.CharNameEnum.ToString() + "|" + myTag1char.CharacterRarity.ToString() + "|" + myTag1char.CurrentRank.ToString() + "|" + myTag1char.CurrentHealth.ToString() : string.Empty);
            myTag0CharDetails += (myTag2char != null ? "||" + myTag2char.CharNameEnum.ToString() + "|" + myTag2char.CharacterRarity.ToString() + "|" + myTag2char.CurrentRank.ToString() + "|" + myTag2char.CurrentHealth.ToString() : string.Empty);
        }

        string oppTag0CharDetails;
        // The opponent record uses the same format and the same Tag rule as the player's records
        // below.
        oppTag0CharDetails = oppTag0char != null ? oppTag0char.CharNameEnum.ToString() + "|" + oppTag0char.CharacterRarity.ToString() + "|" + oppTag0char.CurrentRank.ToString() + "|" + oppTag0char.CurrentHealth.ToString() : string.Empty;

        if (isTag)
        {
            oppTag0CharDetails += (oppTag1char != null ? "||" + oppTag1char.CharNameEnum.ToString() + "|" + oppTag1char.CharacterRarity.ToString() + "|" + oppTag1char.CurrentRank.ToString() + "|" + oppTag1char.CurrentHealth.ToString() : string.Empty);
            oppTag0CharDetails += (oppTag2char != null ? "||" + oppTag2char.CharNameEnum.ToString() + "|" + oppTag2char.CharacterRarity.ToString() + "|" + oppTag2char.CurrentRank.ToString() + "|" + oppTag2char.CurrentHealth.ToString() : string.Empty);
        }

        EventSpecificData eventSpecificData = null;
        // Event-specific respect is looked up only in Tag when the current event has a league with
        // a non-empty id. In 1v1 or without such a league, eventSpecificData stays null.
        if (isTag && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league != null && !string.IsNullOrEmpty(GameManager.Instance.CurrentEvent.league.id))
        {
            eventSpecificData = GameManager.Instance.ProgressionData.PvPProgressionData.EventSpecificDataHandler.GetEventSpecificData(GameManager.Instance.CurrentEvent.league.id);
        }

        string Tag_RestPointOfEvent = "0";
        if(eventSpecificData != null)
        {
            // In any case where no event data was found, the Tag total stays "0".
            Tag_RestPointOfEvent = eventSpecificData.m_RepectPoints.ToString();
        }

        string param0 = matchOtherDetails;
        string param1 = myTag0CharDetails;
        string param2 = oppTag0CharDetails;
        string param3 = rewardItemsCount.ToString();
        string param4 = isWin ? "Win" : "Loss";
        string param5 = myTag0CharName;
        // XP status reflects earned XP only on a win. A loss reports GetXPStatus(0) even if the
        // reward held an XP item.
        string param6 = isWin ? GetXPStatus(xpEarned) : GetXPStatus(0);
        string param7 = string.Empty;
        string param8 = respectPointEarned.ToString();
        // The respect total is the stored 1v1 total in 1v1 and the event-specific value, or "0",
        // in Tag.
        string param9 = !isTag ? GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_1v1.ToString() : Tag_RestPointOfEvent;

        string param11 = fightShards.ToString();
        // param8 and param9 reach the payload only through this combined param10. param11 reaches
        // it only through param12.
        string param10 = GetBarSeperatorParam(param8, param9);
        // The shard field stays empty when shardsType is MAX, the default. Otherwise it nests the
        // shard type, the shards earned and the player's current shard count of that type through
        // GetBarSeperatorParam.
        string param12 = (shardsType == GachaType.MAX) ? string.Empty : GetBarSeperatorParam(GetBarSeperatorParam(shardsType.ToString(), param11), GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(shardsType).ToString());

        // GetCompleteParamString takes eleven positional slots, so their order decides where each
        // field lands. param7 and the last slot are empty here; SourceStr is added only on the
        // currency path below.
        string completeParam = GetCompleteParamString(param0, param1, param2, param3, param4, param5, param6, param7, param10, param12, string.Empty);

        if (isCurrencyPresent)
        {
            // reward is non-null here, because isCurrencyPresent can only be set inside the reward
            // null check. A reward with both gold and cash sends two PvP_Fight_End events with the
            // same payload, differing in currency, quantity and balance.
            foreach (RewardItem rewardItem in reward.ItemList)
            {
                if (rewardItem.ItemCat == eItemCategory.CURRENCY)
                {
                    if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold)
                    {
                        // The analytics call gets the currency as its numeric SubType1, while the
                        // log call gets the enum name. Both read the current gold balance at send
                        // time.
                        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Fight_End", completeParam + SourceStr, rewardItem.SubType1.ToString(), rewardItem.Quantity.ToString(), GetGoldBalance());
                        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Fight_End", completeParam + SourceStr, NorneRex.eCurrency.Gold.ToString(), rewardItem.Quantity.ToString(), GetGoldBalance());
                    }
                    else if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash)
                    {
                        // The cash branch mirrors the gold branch but reports the cash balance.
                        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Fight_End", completeParam + SourceStr, rewardItem.SubType1.ToString(), rewardItem.Quantity.ToString(), GetCashBalance());
                        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Fight_End", completeParam + SourceStr, NorneRex.eCurrency.Cash.ToString(), rewardItem.Quantity.ToString(), GetCashBalance());
                    }
                }
            }
        }
        else
        {
            // Without gold or cash, one event is sent with the payload alone: no SourceStr,
            // currency, quantity or balance.
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Fight_End", completeParam);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Fight_End", completeParam);
        }
    }

    //this function sends rewards
    public static void OnPVP_FightRewards(List<RewardItem> rewards, bool isTag = false, string tagID = "")
    {
        if (BlockAllRGA)
            return;

        // Builds the same match prefix as OnPVP_FightEnd, so reward events use the same leading
        // fields as the fight-end event.
        string matchOtherDetails = string.Empty;
        if (!isTag)
            matchOtherDetails = (GameManager.Instance.MyPlayerData.m_sessionCount - 1).ToString() + "|" + RGA.PvP_Single_FightCount.ToString() + "|1V1";
        else
            matchOtherDetails = RGA.PvP_Tag_FightCount.ToString() + "|Tag" + "|" + tagID;

        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            matchOtherDetails += "|" + GetTeamSelectString();

        // Three copies are kept because each event appends its own list. Strings are immutable, so
        // appending to one copy leaves the others as the bare prefix.
        string otherParam0 = matchOtherDetails;
        string otherParam1 = matchOtherDetails;
        string otherParam2 = matchOtherDetails;

        // The three helpers split rewards into other rewards, level-up rewards and rank-up
        // rewards. Each non-empty list gives one event, so a call sends between zero and three
        // events.
        string otherList = GetParamList_RewardOthers(rewards);
        string lvlList = GetParamList_RewardLvlUp(rewards);
        string rankList = GetParamList_RewardRankUp(rewards);
        //send 1 event for rest of rewards

        if (otherList != string.Empty)
        {
            // A semicolon separates the match prefix from the reward list, e.g. "4|12|1V1;"
            // followed by the list.
            otherParam0 += ";";
            otherParam0 += otherList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Fight_Reward_Others", otherParam0);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Fight_Reward_Others", otherParam0);

        }

        //send 1 event for level up rank up rewards
        if (lvlList != string.Empty)
        {
            // The level-up list gets its own event name so it can be counted apart from the other
            // rewards.
            otherParam1 += ";";
            otherParam1 += lvlList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Fight_Level_Up_Rewards", otherParam1);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Fight_Level_Up_Rewards", otherParam1);

        }
        if (rankList != string.Empty)
        {
            // Rank-up rewards follow the same prefix-plus-semicolon layout under a third event
            // name.
            otherParam2 += ";";
            otherParam2 += rankList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Fight_Rank_Up_Rewards", otherParam2);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Fight_Rank_Up_Rewards", otherParam2);

        }
    }

    /// <summary>
    /// Reports a SuperStar spend in the given mode with the character, currency and amount, under
    /// the Sink source string. Rivals uses its own event name. A mode outside the three cases
    /// leaves the prefix empty and keeps the PvP event name.
    /// </summary>
    public static void OnPVP_SuperStarExhausted(eVersusMode mode, CharacterDetails charDetails, NorneRex.eCurrency currency, float amount)
    {
        if (BlockAllRGA)
            return;
        string matchOtherDetails = string.Empty;
        // Despite its name, matchMode holds the session count minus one. Only the SINGLE and
        // RIVALS prefixes use it.
        uint matchMode = (GameManager.Instance.MyPlayerData.m_sessionCount - 1);
        string eventName = "PvP_SuperStar_Exhausted";
        switch (mode)
        {
            case eVersusMode.SINGLE:
                matchOtherDetails = matchMode.ToString() + "|" + RGA.PvP_Single_FightCount.ToString() + "|1V1";
                break;
            case eVersusMode.TAG:
                // In Tag mode the league id is read whenever a current event with a league exists.
                matchOtherDetails = RGA.PvP_Tag_FightCount.ToString() + "|Tag" + "|" + (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league != null ? GameManager.Instance.CurrentEvent.league.id : string.Empty);
                break;
            case eVersusMode.RIVALS:
                // The Rivals prefix has no mode label, only "session-1|rivalCount", e.g. "4|7".
                matchOtherDetails = matchMode.ToString() + "|" + RGA.PvP_Rival_FightCount.ToString();
                eventName = "Rivals_SuperStar_Exhausted";
                break;
        }

        // This is the same current-event team-select check as the other match prefixes, so it also
        // applies to Rivals.
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            matchOtherDetails += "|" + GetTeamSelectString();

        string param0 = matchOtherDetails;

        string matchEntityDetails;
        // The single character record uses the same "name|rarity|rank|health" format as the
        // fight-end records and is empty for a null character.
        matchEntityDetails = charDetails != null ? charDetails.CharNameEnum.ToString() + "|" + charDetails.CharacterRarity.ToString() + "|" + charDetails.CurrentRank.ToString() + "|" + charDetails.CurrentHealth.ToString() : string.Empty;

        // SinkStr fills the last slot here, where the achievement methods append SourceStr
        // instead. The XP status is always for 0.
        string completeParam = GetCompleteParamString(param0, matchEntityDetails, string.Empty, string.Empty, string.Empty, string.Empty, GetXPStatus(0), string.Empty, string.Empty, string.Empty, SinkStr);

        // The balance is the gold balance only for Gold. Every other currency value reports the
        // cash balance. The amount float is formatted with its default ToString.
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent(eventName, completeParam, ((int)currency).ToString(), amount.ToString(), (currency == NorneRex.eCurrency.Gold)?GetGoldBalance():GetCashBalance());
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, eventName, completeParam, currency.ToString(), amount.ToString(), (currency == NorneRex.eCurrency.Gold) ? GetGoldBalance() : GetCashBalance());
    }

    /// <summary>
    /// Reports reaching a PvP milestone with its number, the previous milestone amount, the Tag
    /// respect total and the XP status. Gold or cash rewards are sent as one event each.
    /// </summary>
    public static void OnPVP_MilestoneAchieved(int milestoneNo, float lastMileStoneAmount, List<RewardItem> rewards)
    {
        if (BlockAllRGA)
            return;
        int xpEarned = 0;
        bool isCurrencyPresent = false;
        if (rewards != null)
        {
            foreach (RewardItem rewardItem in rewards)
            {
                // As in the fight-end method, the last XP item's quantity is used and gold or cash
                // only sets the flag.
                if (rewardItem.ItemCat == eItemCategory.XP)
                    xpEarned = rewardItem.Quantity;
                else if (rewardItem.ItemCat == eItemCategory.CURRENCY)
                {
                    if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold || rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash)
                        isCurrencyPresent = true;
                }
            }
        }

        // Slot layout: milestone number, last milestone amount, Tag respect total, six empty
        // slots, XP status in the tenth slot, and an empty eleventh.
        string completeParam = GetCompleteParamString(milestoneNo.ToString(),
                                                      lastMileStoneAmount.ToString(),
                                                      GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_Tag.ToString(),
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      GetXPStatus(xpEarned),
                                                      string.Empty);

        // In a team-select event the whole string is rebuilt with the team-select text joined to
        // the milestone number. The first payload is discarded, not patched.
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            completeParam = GetCompleteParamString(milestoneNo.ToString() + "|" + GetTeamSelectString(),
                                                        lastMileStoneAmount.ToString(),
                                                        GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_Tag.ToString(),
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        GetXPStatus(xpEarned),
                                                        string.Empty);

        if (isCurrencyPresent)
        {
            // The event count follows the gold and cash items in rewards, one each. Their order
            // decides the send order.
            foreach (RewardItem rewardItem in rewards)
            {
                if (rewardItem.ItemCat == eItemCategory.CURRENCY)
                {
                    if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold)
                    {
                        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Milestone_Achieved", completeParam + SourceStr, rewardItem.SubType1.ToString(), rewardItem.Quantity.ToString(), GetGoldBalance());
                        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Milestone_Achieved", completeParam + SourceStr, NorneRex.eCurrency.Gold.ToString(), rewardItem.Quantity.ToString(), GetGoldBalance());
                    }
                    else if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash)
                    {
                        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Milestone_Achieved", completeParam + SourceStr, rewardItem.SubType1.ToString(), rewardItem.Quantity.ToString(), GetCashBalance());
                        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Milestone_Achieved", completeParam + SourceStr, NorneRex.eCurrency.Cash.ToString(), rewardItem.Quantity.ToString(), GetCashBalance());
                    }
                }
            }
        }
        else
        {
            // Without gold or cash rewards, a single event with the bare payload is sent.
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Milestone_Achieved ", completeParam);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Milestone_Achieved ", completeParam);
        }
    }
    //this function sends rewards
    public static void OnPVP_MilestoneRewards(List<RewardItem> rewards, bool isTag = false, string tagID = "")
    {
        if (BlockAllRGA)
            return;

        // This is the same prefix rule as the fight reward events, with mode and tagID taken from
        // the caller, not from the current mode.
        string matchOtherDetails = string.Empty;
        if (!isTag)
            matchOtherDetails = (GameManager.Instance.MyPlayerData.m_sessionCount - 1).ToString() + "|" + RGA.PvP_Single_FightCount.ToString() + "|1V1";
        else
            matchOtherDetails = RGA.PvP_Tag_FightCount.ToString() + "|Tag" + "|" + tagID;

        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            matchOtherDetails += "|" + GetTeamSelectString();

        string otherParam0 = matchOtherDetails;
        string otherParam1 = matchOtherDetails;
        string otherParam2 = matchOtherDetails;

        // Each of the three reward groups becomes its own Milestone event only when its list is
        // non-empty.
        string otherList = GetParamList_RewardOthers(rewards);
        string lvlList = GetParamList_RewardLvlUp(rewards);
        string rankList = GetParamList_RewardRankUp(rewards);
        //send 1 event for rest of rewards

        if (otherList != string.Empty)
        {
            otherParam0 += ";";
            otherParam0 += otherList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Milestone_Reward_Others", otherParam0);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Milestone_Reward_Others", otherParam0);

        }

        //send 1 event for level up rank up rewards
        if (lvlList != string.Empty)
        {
            // The level-up event reuses the prefix copy set aside for it, plus a semicolon and the
            // level-up list.
            otherParam1 += ";";
            otherParam1 += lvlList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Milestone_Level_Up_Rewards", otherParam1);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Milestone_Level_Up_Rewards", otherParam1);

        }
        if (rankList != string.Empty)
        {
            // The rank-up event is built the same way from the third prefix copy.
            otherParam2 += ";";
            otherParam2 += rankList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Milestone_Rank_Up_Rewards", otherParam2);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Milestone_Rank_Up_Rewards", otherParam2);

        }
    }

    /// <summary>
    /// Reports reaching a PvP rank with the rank and XP status. _evtData is dereferenced without a
    /// null check, so callers must pass an event.
    /// </summary>
    public static void OnPVP_RankAchieved(long rank, List<RewardItem> rewards, EventData _evtData)
    {
        if (BlockAllRGA)
            return;

        int xpEarned = 0;
        bool isCurrencyPresent = false;
        if (rewards != null)
        {
            // Only XP items are inspected in this scan. With several XP items, the last one's
            // quantity is used.
            foreach (RewardItem rewardItem in rewards)
            {
                if (rewardItem.ItemCat == eItemCategory.XP)
                    xpEarned = rewardItem.Quantity;
            }
        }

        // The rank is the first slot and the XP status the tenth, with every other slot empty.
        string completeParam = GetCompleteParamString(rank.ToString(),
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      string.Empty,
                                                      GetXPStatus(xpEarned),
                                                      string.Empty);

        // Team-select is read from the passed _evtData, not GameManager.Instance.CurrentEvent, and
        // the payload is rebuilt with the suffix on the rank.
        if (_evtData.IsTeamSelect)
            completeParam = GetCompleteParamString(rank.ToString() + "|" + GetTeamSelectString(),
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        string.Empty,
                                                        GetXPStatus(xpEarned),
                                                        string.Empty);

        if (isCurrencyPresent)
        {
            // Each gold or cash item here sends a Rank_Achieved event with SourceStr, the numeric
            // currency, the quantity and that currency's balance.
            foreach (RewardItem rewardItem in rewards)
            {
                if (rewardItem.ItemCat == eItemCategory.CURRENCY)
                {
                    if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold)
                    {
                        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Rank_Achieved", completeParam + SourceStr, rewardItem.SubType1.ToString(), rewardItem.Quantity.ToString(), GetGoldBalance());
                        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Rank_Achieved", completeParam + SourceStr, NorneRex.eCurrency.Gold.ToString(), rewardItem.Quantity.ToString(), GetGoldBalance());
                    }
                    else if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash)
                    {
                        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Rank_Achieved", completeParam + SourceStr, rewardItem.SubType1.ToString(), rewardItem.Quantity.ToString(), GetCashBalance());
                        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Rank_Achieved", completeParam + SourceStr, NorneRex.eCurrency.Cash.ToString(), rewardItem.Quantity.ToString(), GetCashBalance());
                    }
                }
            }
        }
        else
        {
            // This single event carries the rank payload alone, with no currency fields.
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Rank_Achieved ", completeParam);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Rank_Achieved ", completeParam);
        }
    }

    //this function sends rewards
    public static void OnPVP_RankRewards(List<RewardItem> rewards, EventData _evtData, bool isTag = false, string tagID = "")
    {
        if (BlockAllRGA)
            return;

        // This is the same mode prefix as the other reward methods, built from isTag and tagID.
        string matchOtherDetails = string.Empty;
        if (!isTag)
            matchOtherDetails = (GameManager.Instance.MyPlayerData.m_sessionCount - 1).ToString() + "|" + RGA.PvP_Single_FightCount.ToString() + "|1V1";
        else
            matchOtherDetails = RGA.PvP_Tag_FightCount.ToString() + "|Tag" + "|" + tagID;

        // Like OnPVP_RankAchieved, this reads team-select from _evtData, so a null event data
        // object cannot be passed.
        if (_evtData.IsTeamSelect)
            matchOtherDetails += "|" + GetTeamSelectString();

        string otherParam0 = matchOtherDetails;
        string otherParam1 = matchOtherDetails;
        string otherParam2 = matchOtherDetails;

        // Rank rewards are split the same way, and empty groups are skipped.
        string otherList = GetParamList_RewardOthers(rewards);
        string lvlList = GetParamList_RewardLvlUp(rewards);
        string rankList = GetParamList_RewardRankUp(rewards);
        //send 1 event for rest of rewards

        if (otherList != string.Empty)
        {
            otherParam0 += ";";
            otherParam0 += otherList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Rank_Reward_Others", otherParam0);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Rank_Reward_Others", otherParam0);

        }

        //send 1 event for level up rank up rewards
        if (lvlList != string.Empty)
        {
            // This follows the same prefix, semicolon and list pattern as the other reward events.
            otherParam1 += ";";
            otherParam1 += lvlList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Rank_Level_Up_Rewards", otherParam1);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Rank_Level_Up_Rewards", otherParam1);
        }
        if (rankList != string.Empty)
        {
            // The third event name carries the rank-up list for rank rewards.
            otherParam2 += ";";
            otherParam2 += rankList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Rank_Rank_Up_Rewards", otherParam2);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "Rank_Rank_Up_Rewards", otherParam2);
        }
    }

    /// <summary>
    /// Reports a global season milestone with the match prefix, season id, milestone progress,
    /// current score against the width of the current milestone band, time remaining, the final
    /// milestone score and the XP status. The mode comes from the static PanelMenuVersus.Mode, not
    /// a parameter.
    /// </summary>
    public static void On_SEASON_MilestoneAchieved(string globalSeasonID, int milestoneNo, int totalMilestone, List<RewardItem> rewards)
    {
        if (BlockAllRGA)
            return;

        uint matchMode = (GameManager.Instance.MyPlayerData.m_sessionCount - 1);

        string matchOtherDetails = string.Empty;
        string matchMilestones = string.Empty, timeRemaining = string.Empty, milestoneEndScore = string.Empty;

        switch (PanelMenuVersus.Mode)
        {
            case eVersusMode.SINGLE:
                matchOtherDetails = matchMode.ToString() + "|" + RGA.PvP_Single_FightCount.ToString() + "|1V1";
                break;
            case eVersusMode.TAG:
                // The Tag prefix adds the league id only when a current event exists. It reads
                // CurrentEvent.league.id without checking league.
                matchOtherDetails = RGA.PvP_Tag_FightCount.ToString() + "|Tag";
                if (GameManager.Instance.CurrentEvent != null)
                    matchOtherDetails += "|" + GameManager.Instance.CurrentEvent.league.id;
                break;
            case eVersusMode.RIVALS:
                // The Rivals prefix again has no mode label.
                matchOtherDetails = matchMode.ToString() + "|" + RGA.PvP_Rival_FightCount.ToString();
                break;
        }

        PvPSeasons pvPSeasons = GameManager.Instance.ProgressionData.PvPProgressionData.PvPSeasonsData;
        // The season fields are filled only for an active season whose status is Started.
        // Otherwise score, time and end score stay empty strings.
        if (pvPSeasons.activeSeasons != null && pvPSeasons.activeSeasons.Status == BriviTec.BriviTecMultiplayer.RG_LeagueStatus.Started)
        {
            // diff stays -1 unless the current reward's Limit is at most the score. Then it is the
            // width of that band: Limit[i] minus Limit[i-1], or Limit[0] at index 0. Example:
            // limits 100, 250 and 500, index 1, score 260 give 150; score 200 leaves -1.
            double diff = -1;
            // ProgressRewardIndex is used to index progressRewards directly, so it must lie within
            // the list's range.
            if (pvPSeasons.activeSeasons.progressRewards[pvPSeasons.activeSeasons.ProgressRewardIndex].Limit <= (float)pvPSeasons.activeSeasons.Score)
            {
                if (pvPSeasons.activeSeasons.ProgressRewardIndex > 0)
                    diff = pvPSeasons.activeSeasons.progressRewards[pvPSeasons.activeSeasons.ProgressRewardIndex].Limit - pvPSeasons.activeSeasons.progressRewards[pvPSeasons.activeSeasons.ProgressRewardIndex - 1].Limit;
                else
                    diff = pvPSeasons.activeSeasons.progressRewards[pvPSeasons.activeSeasons.ProgressRewardIndex].Limit;
            }
            // The score is clamped at 0 and floored before it is paired with diff. Example: score
            // 260.7 gives "260" with "150"; a negative score gives "0".
            matchMilestones = GetBarSeperatorParam(Mathf.FloorToInt(Mathf.Max(0, (float)pvPSeasons.activeSeasons.Score)).ToString(), diff.ToString());
            // timeRemaining is cast to long before BriviTecMultiplayer.FormattedTime turns it into
            // text.
            timeRemaining = BriviTec.BriviTecMultiplayer.FormattedTime((long)pvPSeasons.activeSeasons.league.timeRemaining);
            // The end score is the last progress reward's Limit, 500 in the example above. This
            // requires a non-empty progressRewards list.
            milestoneEndScore = pvPSeasons.activeSeasons.progressRewards[pvPSeasons.activeSeasons.progressRewards.Count - 1].Limit.ToString();
        }

        int xpEarned = 0;
        bool isCurrencyPresent = false;
        if (rewards != null)
        {
            // The same scan as the other achievement methods: the last XP quantity is kept, and
            // any gold or cash sets the flag.
            foreach (RewardItem rewardItem in rewards)
            {
                if (rewardItem.ItemCat == eItemCategory.XP)
                    xpEarned = rewardItem.Quantity;
                else if (rewardItem.ItemCat == eItemCategory.CURRENCY)
                {
                    if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold || rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash)
                        isCurrencyPresent = true;
                }
            }
        }

        // The param numbers skip 2 and 8. The slot order below is prefix, season id, milestone
        // progress, score and band, time remaining, end score, three empty slots, XP status and an
        // empty last slot.
        string param0 = matchOtherDetails;
        string param1 = globalSeasonID;
        string param3 = milestoneNo.ToString();
        // The milestone number and the total milestone count are combined into one field through
        // GetBarSeperatorParam.
        string param4 = GetBarSeperatorParam(param3, totalMilestone.ToString());
        string param5 = matchMilestones;
        string param6 = timeRemaining;
        string param7 = milestoneEndScore;
        string param9 = GetXPStatus(xpEarned);

        string completeParam = GetCompleteParamString(param0, param1, param4, param5, param6, param7, string.Empty, string.Empty, string.Empty, param9, string.Empty);

        if (isCurrencyPresent)
        {
            foreach (RewardItem rewardItem in rewards)
            {
                // As elsewhere, each gold or cash item sends a PvP_Global_Milestone event with
                // SourceStr and that currency's balance.
                if (rewardItem.ItemCat == eItemCategory.CURRENCY)
                {
                    if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold)
                    {
                        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Global_Milestone", completeParam + SourceStr, rewardItem.SubType1.ToString(), rewardItem.Quantity.ToString(), GetGoldBalance());
                        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Global_Milestone", completeParam + SourceStr, NorneRex.eCurrency.Gold.ToString(), rewardItem.Quantity.ToString(), GetGoldBalance());
                    }
                    else if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash)
                    {
                        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Global_Milestone", completeParam + SourceStr, rewardItem.SubType1.ToString(), rewardItem.Quantity.ToString(), GetCashBalance());
                        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Global_Milestone", completeParam + SourceStr, NorneRex.eCurrency.Cash.ToString(), rewardItem.Quantity.ToString(), GetCashBalance());
                    }
                }
            }
        }
        else
        {
            // Without gold or cash, one event carries the season payload alone.
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Global_Milestone ", completeParam);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Global_Milestone ", completeParam);
        }
    }

    //this function sends rewards
    public static void On_SEASON_MilestoneRewards(List<RewardItem> rewards, string globalSeasonID)
    {
        if (BlockAllRGA)
            return;

        // Season reward events use only the global season id as their prefix, without mode or
        // fight counters.
        string otherParam0 = globalSeasonID;
        string otherParam1 = globalSeasonID;
        string otherParam2 = globalSeasonID;

        // Each non-empty group becomes one event, so a call sends between zero and three events.
        string otherList = GetParamList_RewardOthers(rewards);
        string lvlList = GetParamList_RewardLvlUp(rewards);
        string rankList = GetParamList_RewardRankUp(rewards);
        //send 1 event for rest of rewards

        if (otherList != string.Empty)
        {
            otherParam0 += ";";
            otherParam0 += otherList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Global_Milestone_Reward_Others", otherParam0);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Global_Milestone_Reward_Others", otherParam0);

        }

        //send 1 event for level up rank up rewards
        if (lvlList != string.Empty)
        {
            // The level-up list goes after the season id and a semicolon.
            otherParam1 += ";";
            otherParam1 += lvlList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Global_Milestone_Level_Up_Rewards", otherParam1);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Global_Milestone_Level_Up_Rewards", otherParam1);

        }
        if (rankList != string.Empty)
        {
            // The rank-up list uses the third copy of the season id prefix.
            otherParam2 += ";";
            otherParam2 += rankList;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Global_Milestone_Rank_Up_Rewards", otherParam2);
            PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Global_Milestone_Rank_Up_Rewards", otherParam2);

        }
    }

    /// <summary>
    /// Reports the final global season rank as exactly one event whenever logging is not blocked.
    /// Gold and cash amounts are placed in their own payload slots, not sent as separate currency
    /// events, and no balance or SourceStr is attached.
    /// </summary>
    public static void On_SEASON_RankAchieved(string globalSeasonID, long rank, List<RewardItem> rewards)
    {
        if (BlockAllRGA)
            return;

        string goldInnerList = string.Empty;
        string cashInnerList = string.Empty;
        int xpEarned = 0;
        if (rewards != null)
        {
            foreach (RewardItem rewardItem in rewards)
            {
                if (rewardItem.ItemCat == eItemCategory.XP)
                    xpEarned = rewardItem.Quantity;
                else if (rewardItem.ItemCat == eItemCategory.CURRENCY)
                {
                    // Each currency field holds a label combined with the quantity. With several
                    // gold or several cash items, only the last of each kind is kept.
                    if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold)
                        goldInnerList = GetBarSeperatorParam("Gold", rewardItem.Quantity.ToString());
                    else if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash)
                        cashInnerList = GetBarSeperatorParam("Cash", rewardItem.Quantity.ToString());
                }
            }
        }

        // Slot layout: empty first slot, season id, rank, total respect across all modes, two
        // empty slots, gold field, cash field, an empty slot, XP status and an empty last slot.
        string completeParam = GetCompleteParamString(string.Empty,
                                                      globalSeasonID,
                                                      rank.ToString(),
                                                      GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.AllModeTotalRespectPoints.ToString(),
                                                      string.Empty,
                                                      string.Empty,
                                                      goldInnerList,
                                                      cashInnerList,
                                                      string.Empty,
                                                      GetXPStatus(xpEarned),
                                                      string.Empty);

        // Only the payload is sent, with no currency id, amount or balance arguments.
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("PvP_Global_Rank ", completeParam);
        PrintEventLogs(System.Reflection.MethodInfo.GetCurrentMethod().Name, "PvP_Global_Rank ", completeParam);
    }
}
