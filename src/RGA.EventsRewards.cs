/*
 * Builds and sends analytics events for PvE event fights, branches, episodes, milestones, ranks
 * and completion rewards, plus a set of PvP and menu events, through
 * ZalreLiaManager.SendAnalyticsEvent. Every PvE method returns at once when BlockAllRGA is set and
 * copies each send to PrintEventLogs. Payloads are built in one of two ways: by concatenating an
 * EV prefix of league id, league name and difficulty, or by passing eleven positional fields to
 * GetCompleteParamString with empty strings in unused slots. When
 * GameManager.Instance.CurrentEvent is a team-select event, the methods add GetTeamSelectString or
 * pass the event to the reward list builders. Reward payloads are split into others, level-up and
 * rank-up categories, and a category is sent only when its list string is non-empty.
 */
using System.Collections.Generic;
using System.Reflection;
using ZalreLia;
using UnityEngine;

public partial class RGA
{
    /// <summary>
    /// Sends up to three events for the rewards of one event fight node. The prefix from
    /// GetPvEEventModeStatus for the given node and difficulty, followed by ';', starts each of the
    /// three payloads, and that category's reward list string follows it.
    /// </summary>
    private static void OnEventsFightReward(List<RewardItem> rewards, int _FightNodeIndex, int _difficultyIndex)
    {
        // When BlockAllRGA is set, nothing is built or sent.
        if (BlockAllRGA) return;

        // The same prefix is built three times so each category can be appended to on its own,
        // giving prefix;list for each event that is sent.
        string completeString__Events_Fight_Reward_Others = GetPvEEventModeStatus(string.Empty, _FightNodeIndex, _difficultyIndex) + ";";
        string completeString__Events_Fight_Level_Up_Rewards = GetPvEEventModeStatus(string.Empty, _FightNodeIndex, _difficultyIndex) + ";";
        string completeString__Events_Fight_Rank_Up_Rewards = GetPvEEventModeStatus(string.Empty, _FightNodeIndex, _difficultyIndex) + ";";

        // Each list string starts empty and stays empty if its builder returns empty, which later
        // suppresses that category's send.
        string paramString_RewardOthers = string.Empty, paramString_RewardLvlUp = string.Empty, paramString_RewardRankUp = string.Empty;

        {
            // With a team-select event, the current event is handed to the list builder; otherwise
            // null is passed. The same check is repeated for each of the three categories below.
            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                paramString_RewardOthers = GetParamList_RewardOthers(rewards, GameManager.Instance.CurrentEvent);
            }
            else
            {
                paramString_RewardOthers = GetParamList_RewardOthers(rewards, null);
            }

            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                paramString_RewardLvlUp = GetParamList_RewardLvlUp(rewards, GameManager.Instance.CurrentEvent);
            }
            else
            {
                paramString_RewardLvlUp = GetParamList_RewardLvlUp(rewards, null);
            }

            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                paramString_RewardRankUp = GetParamList_RewardRankUp(rewards, GameManager.Instance.CurrentEvent);
            }
            else
            {
                paramString_RewardRankUp = GetParamList_RewardRankUp(rewards, null);
            }
        }


        // A category whose builder returned an empty string is skipped, so one reward list can
        // produce anywhere from zero to three events.
        if (paramString_RewardOthers != string.Empty)
        {
            completeString__Events_Fight_Reward_Others += paramString_RewardOthers;
            // The analytics send and the log use the same event name and payload;
            // MethodBase.GetCurrentMethod().Name supplies this method's name for the log line.
            ZalreLiaManager.SendAnalyticsEvent("Events_Fight_Reward_Others", completeString__Events_Fight_Reward_Others);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Fight_Reward_Others", completeString__Events_Fight_Reward_Others);
        }

        // The level-up category is sent independently of the others category, so either can go out
        // without the other.
        if (paramString_RewardLvlUp != string.Empty)
        {
            completeString__Events_Fight_Level_Up_Rewards += paramString_RewardLvlUp;
            ZalreLiaManager.SendAnalyticsEvent("Events_Fight_Level_Up_Rewards", completeString__Events_Fight_Level_Up_Rewards);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Fight_Level_Up_Rewards", completeString__Events_Fight_Level_Up_Rewards);
        }

        if (paramString_RewardRankUp != string.Empty)
        {
            completeString__Events_Fight_Rank_Up_Rewards += paramString_RewardRankUp;
            ZalreLiaManager.SendAnalyticsEvent("Events_Fight_Rank_Up_Rewards", completeString__Events_Fight_Rank_Up_Rewards);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Fight_Rank_Up_Rewards", completeString__Events_Fight_Rank_Up_Rewards);
        }
    }

    /// <summary>
    /// Reports the end of a fight branch. nodeString fills the second slot of
    /// GetCompleteParamString, and every slot after it is empty.
    /// </summary>
    public static void OnEventsFightEndBranch(int _FightNodeIndex, int _difficultyIndex, string nodeString)
    {
        if (BlockAllRGA) return;

        string paramString = GetCompleteParamString(
            GetPvEEventModeStatus(string.Empty, _FightNodeIndex, _difficultyIndex), nodeString,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty);

        // For team-select events the payload is rebuilt with the same arguments plus
        // GetTeamSelectString in the ninth slot. The first string is replaced, not appended to.
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
        {
            paramString = GetCompleteParamString(
            GetPvEEventModeStatus(string.Empty, _FightNodeIndex, _difficultyIndex), nodeString,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
            string.Empty, GetTeamSelectString(), string.Empty, string.Empty);
        }

        ZalreLiaManager.SendAnalyticsEvent("Events_Fight_End_Branch", paramString);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Fight_End_Branch", paramString);
    }

    /// <summary>
    /// Same payload shape as OnEventsFightEndBranch, but sent under the Event_Path_Complete name.
    /// </summary>
    public static void OnEventBranchPathComplete(int _FightNodeIndex, int _difficultyIndex, string nodeString)
    {
        if (BlockAllRGA) return;

        string paramString = GetCompleteParamString(
            GetPvEEventModeStatus(string.Empty, _FightNodeIndex, _difficultyIndex), nodeString,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty);

        // The team-select rebuild is identical to the one in OnEventsFightEndBranch and also
        // replaces the first payload.
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
        {
            paramString = GetCompleteParamString(
            GetPvEEventModeStatus(string.Empty, _FightNodeIndex, _difficultyIndex), nodeString,
            string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
            string.Empty, GetTeamSelectString(), string.Empty, string.Empty);
        }

        ZalreLiaManager.SendAnalyticsEvent("Event_Path_Complete", paramString);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Event_Path_Complete", paramString);
    }

    /// <summary>
    /// Episode counterpart of OnEventsFightReward. The prefix is built directly from the current
    /// event's league and the passed difficulty instead of GetPvEEventModeStatus, and the three
    /// categories are sent under Events_Difficulty_ names.
    /// </summary>
    public static void OnEventsEpisodeReward(int difficultyIdx, List<RewardItem> rewards)
    {
        if (BlockAllRGA) return;

        // The prefix is "EV" + league id + "_" + league name + "|" + difficulty name + ";". For
        // league id 3 and name "Spring" it reads EV3_Spring|<member name>;, and an index with no
        // matching eDifficulty member prints as its number. These lines read CurrentEvent.league
        // directly, so a current event is expected here.
        string completeString__Events_Difficulty_Reward_Others = "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" + ((eDifficulty)difficultyIdx).ToString() + ";";
        string completeString__Events_Difficulty_Level_Up_Rewards = "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" + ((eDifficulty)difficultyIdx).ToString() + ";";
        string completeString__Events_Difficulty_Rank_Up_Rewards = "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" + ((eDifficulty)difficultyIdx).ToString() + ";";

        string paramString_RewardOthers = string.Empty, paramString_RewardLvlUp = string.Empty, paramString_RewardRankUp = string.Empty;

        {
            // The team-select check is repeated for each category, as in OnEventsFightReward.
            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                paramString_RewardOthers = GetParamList_RewardOthers(rewards, GameManager.Instance.CurrentEvent);
            }
            else
            {
                paramString_RewardOthers = GetParamList_RewardOthers(rewards, null);
            }

            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                paramString_RewardLvlUp = GetParamList_RewardLvlUp(rewards, GameManager.Instance.CurrentEvent);
            }
            else
            {
                paramString_RewardLvlUp = GetParamList_RewardLvlUp(rewards, null);
            }

            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                paramString_RewardRankUp = GetParamList_RewardRankUp(rewards, GameManager.Instance.CurrentEvent);
            }
            else
            {
                paramString_RewardRankUp = GetParamList_RewardRankUp(rewards, null);
            }
        }


        // Empty category lists are skipped, so nothing is sent for them.
        if (paramString_RewardOthers != string.Empty)
        {
            completeString__Events_Difficulty_Reward_Others += paramString_RewardOthers;
            ZalreLiaManager.SendAnalyticsEvent("Events_Difficulty_Reward_Others", completeString__Events_Difficulty_Reward_Others);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Difficulty_Reward_Others", completeString__Events_Difficulty_Reward_Others);
        }

        if (paramString_RewardLvlUp != string.Empty)
        {
            completeString__Events_Difficulty_Level_Up_Rewards += paramString_RewardLvlUp;
            ZalreLiaManager.SendAnalyticsEvent("Events_Difficulty_Level_Up_Rewards", completeString__Events_Difficulty_Level_Up_Rewards);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Difficulty_Level_Up_Rewards", completeString__Events_Difficulty_Level_Up_Rewards);
        }

        if (paramString_RewardRankUp != string.Empty)
        {
            completeString__Events_Difficulty_Rank_Up_Rewards += paramString_RewardRankUp;
            ZalreLiaManager.SendAnalyticsEvent("Events_Difficulty_Rank_Up_Rewards", completeString__Events_Difficulty_Rank_Up_Rewards);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Difficulty_Rank_Up_Rewards", completeString__Events_Difficulty_Rank_Up_Rewards);
        }
    }

    /// <summary>
    /// Reports a rank reward. It scans the reward data for XP and for one Cash or Gold amount, then
    /// sends a single Events_Rank_Reward event. Besides the payload, the event carries the currency
    /// type, amount and a balance as extra arguments.
    /// </summary>
    public static void OnEventsRankReward(RwdData data, long rank)
    {
        if (BlockAllRGA) return;

        // Null data or a null reward list ends the call with nothing sent.
        if (data == null || data.Rewards == null) return;

        // Defaults for a reward with no XP and no Cash or Gold are XP 0, currency None and amount
        // -1, and these are sent as they are.
        int _xp = 0;
        NorneRex.eCurrency _crncy = NorneRex.eCurrency.None;
        int _crncyAmount = -1;
        foreach (var item in data.Rewards)
        {
            if (item.ItemCat == eItemCategory.CURRENCY)
            {
                // Only Cash and Gold count, and other currency subtypes are ignored. If several
                // qualify, the last one in the list wins: Cash 100 followed by Gold 5 reports Gold
                // and 5.
                if (item.SubType1 == (int)NorneRex.eCurrency.Cash || item.SubType1 == (int)NorneRex.eCurrency.Gold)
                {
                    _crncy = (NorneRex.eCurrency)item.SubType1;
                    _crncyAmount = item.Quantity;
                }
            }
            else if (item.ItemCat == eItemCategory.XP)
            {
                // XP is overwritten, not summed, so XP items of 50 and 30 leave 30.
                _xp = item.Quantity;
            }
        }

        // GetPvEEventModeStatus builds the prefix with -1 for both node and difficulty indices.
        // The rank goes in the fourth slot and the event's milestoneRank (or "-1" with no current
        // event) in the fifth. GetXPStatus fills the seventh slot and SourceStr the eleventh.
        string completeString__Events_Rank_Reward = GetCompleteParamString(
        GetPvEEventModeStatus(string.Empty, -1, -1), string.Empty, string.Empty,
        rank.ToString(),
        GameManager.Instance.CurrentEvent != null ? GameManager.Instance.CurrentEvent.milestoneRank.ToString() : "-1",
        string.Empty, GetXPStatus(_xp), string.Empty,
        string.Empty, string.Empty, SourceStr);

        // The send passes the currency as its integer value, while the log gets the enum name. The
        // balance is the gold balance for Gold and the cash balance otherwise, including when no
        // currency was found and _crncy is None.
        ZalreLiaManager.SendAnalyticsEvent("Events_Rank_Reward", completeString__Events_Rank_Reward,
            ((int)_crncy).ToString(), _crncyAmount.ToString(),
            ((int)_crncy == (int)NorneRex.eCurrency.Gold) ? GetGoldBalance() : GetCashBalance());
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Rank_Reward", completeString__Events_Rank_Reward,
            _crncy.ToString(), _crncyAmount.ToString(),
            ((int)_crncy == (int)NorneRex.eCurrency.Gold) ? GetGoldBalance() : GetCashBalance());
    }

    /// <summary>
    /// Reports a completed milestone with the event's milestone rank and XP status. Unlike
    /// OnEventsRankReward, currency items are not inspected, and the rank and source slots stay
    /// empty.
    /// </summary>
    public static void OnEventsMilestoneReward(List<RewardItem> rewarditemList)
    {
        if (BlockAllRGA) return;

        // A null list sends nothing, but an empty list still sends with XP 0.
        if (rewarditemList == null) return;

        int _xp = 0;
        // The last XP item's quantity is kept; earlier ones are overwritten.
        foreach (var rewardItem in rewarditemList)
        {
            if (rewardItem.ItemCat == eItemCategory.XP)
            {
                _xp = rewardItem.Quantity;
            }
        }

        string completeString__Events_Milestone_Completed = GetCompleteParamString(
        GetPvEEventModeStatus(string.Empty, -1, -1), string.Empty, string.Empty,
        string.Empty,
        GameManager.Instance.CurrentEvent != null ? GameManager.Instance.CurrentEvent.milestoneRank.ToString() : "-1",
         string.Empty, GetXPStatus(_xp), string.Empty,
         string.Empty, string.Empty, string.Empty);

        ZalreLiaManager.SendAnalyticsEvent("Events_Milestone_Completed", completeString__Events_Milestone_Completed);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Milestone_Completed", completeString__Events_Milestone_Completed);
    }

    /// <summary>
    /// Reports leaving an episode. The second slot encodes the exit choice: no attempt leaves it
    /// empty, an attempt confirmed from the pop-up gives "Yes", and any other attempt gives
    /// "Cancel".
    /// </summary>
    public static void OnEvent_Exit_Episode(bool attemptExitEpisode, bool hasExitEpisodeFromPopUp)
    {
        if (BlockAllRGA) return;

        // GetXPLevel fills the seventh slot, and the prefix uses -1 for both node and difficulty
        // indices.
        string completeString = GetCompleteParamString(
       GetPvEEventModeStatus(string.Empty, -1, -1), attemptExitEpisode ? (hasExitEpisodeFromPopUp ? "Yes" : "Cancel") : string.Empty,
       string.Empty, string.Empty, string.Empty, string.Empty,
       GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);

        // The team-select rebuild adds GetTeamSelectString in the ninth slot and keeps every other
        // field.
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
        {
            completeString = GetCompleteParamString(
   GetPvEEventModeStatus(string.Empty, -1, -1), attemptExitEpisode ? (hasExitEpisodeFromPopUp ? "Yes" : "Cancel") : string.Empty,
   string.Empty, string.Empty, string.Empty, string.Empty, GetXPLevel(),
        string.Empty, GetTeamSelectString(), string.Empty, string.Empty);
        }

        ZalreLiaManager.SendAnalyticsEvent("Events_Exit_Episode", completeString);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Exit_Episode", completeString);
    }

    /// <summary>
    /// Reports full event completion under Event_Complete_100. One event is sent per Cash or Gold
    /// reward item, each with that item's currency and amount. If the list has no such item, or is
    /// null or empty, a single event with an empty currency slot is sent instead. The third slot is
    /// "Yes" unless isTimedOut is true.
    /// </summary>
    public static void OnEventComplete(List<RewardItem> rewarditemList = null, bool isTimedOut = false)
    {
        if (BlockAllRGA) return;

        // isCurrencyEncountered decides whether the fallback send at the end runs.
        int _xp = 0;
        bool isCurrencyEncountered = false;
        NorneRex.eCurrency _crncy = NorneRex.eCurrency.None;
        int _crncyAmount = -1;

        if (rewarditemList != null && rewarditemList.Count > 0)
        {
            // XP is collected in a separate first pass so every per-currency event below carries
            // the same XP value. The last XP item's quantity wins rather than a sum.
            foreach (var rewardItem in rewarditemList)
            {
                if (rewardItem.ItemCat == eItemCategory.XP)
                {
                    _xp = rewardItem.Quantity;
                }
            }

            foreach (var rewardItem in rewarditemList)
            {
                if (rewardItem.ItemCat == eItemCategory.CURRENCY)
                {
                    // Each qualifying item triggers its own send. Cash 100 and Gold 5 in one list
                    // produce two Event_Complete_100 events, the first with Cash and 100, the
                    // second with Gold and 5.
                    if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash || rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold)
                    {
                        isCurrencyEncountered = true;
                        _crncy = (NorneRex.eCurrency)rewardItem.SubType1;
                        _crncyAmount = rewardItem.Quantity;


                        // This prefix takes the difficulty from the event's
                        // PvEModeData.CurrentDifficultyIndex rather than from a parameter. It
                        // reads CurrentEvent.league before the team-select null check, so a
                        // current event is expected.
                        string completeString__Event_Complete_100 = GetCompleteParamString(
                        "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" +
                            ((eDifficulty)GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex).ToString(),
                       _crncy.ToString(),
                       (!isTimedOut) ? "Yes" : "No", string.Empty, string.Empty, string.Empty, GetXPStatus(_xp), string.Empty,
                        string.Empty, string.Empty, string.Empty);

                        // The team-select version replaces the payload, adding GetTeamSelectString
                        // in the ninth slot.
                        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
                        {
                            completeString__Event_Complete_100 = GetCompleteParamString(
                        "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" +
                            ((eDifficulty)GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex).ToString(),
                       _crncy.ToString(),
                       (!isTimedOut) ? "Yes" : "No", string.Empty, string.Empty, string.Empty, GetXPStatus(_xp), string.Empty,
                         GetTeamSelectString(), string.Empty, string.Empty);
                        }

                        // SourceStr is appended to the payload only on this currency path; the
                        // fallback send below omits it and passes no currency arguments.
                        ZalreLiaManager.SendAnalyticsEvent("Event_Complete_100", completeString__Event_Complete_100 + SourceStr,
                            ((int)_crncy).ToString(), _crncyAmount.ToString(),
                            ((int)_crncy == (int)NorneRex.eCurrency.Gold) ? GetGoldBalance() : GetCashBalance());
                        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Event_Complete_100", completeString__Event_Complete_100 + SourceStr,
                            _crncy.ToString(), _crncyAmount.ToString(),
                            ((int)_crncy == (int)NorneRex.eCurrency.Gold) ? GetGoldBalance() : GetCashBalance());
                    }
                }
            }
        }

        //if no encounter has happened for currency
        if (!isCurrencyEncountered)
        {
            // The fallback payload matches the currency one except for an empty second slot, and
            // it carries no SourceStr or currency arguments.
            string completeString__Event_Complete_100 = GetCompleteParamString(
                "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" +
                    ((eDifficulty)GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex).ToString(),
               string.Empty,
               (!isTimedOut) ? "Yes" : "No", string.Empty, string.Empty, string.Empty, GetXPStatus(_xp), string.Empty,
                string.Empty, string.Empty, string.Empty);

            // The team-select version adds GetTeamSelectString in the ninth slot.
            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                completeString__Event_Complete_100 = GetCompleteParamString(
            "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" +
                ((eDifficulty)GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex).ToString(),
           string.Empty,
           (!isTimedOut) ? "Yes" : "No", string.Empty, string.Empty, string.Empty, GetXPStatus(_xp), string.Empty,
            GetTeamSelectString(), string.Empty, string.Empty);
            }

            ZalreLiaManager.SendAnalyticsEvent("Event_Complete_100", completeString__Event_Complete_100);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Event_Complete_100", completeString__Event_Complete_100);
        }
    }

    /// <summary>
    /// Reports completing a difficulty under Event_Difficulty_Complete. It uses the same
    /// per-currency sending and empty-currency fallback as OnEventComplete, but has no timed-out
    /// field.
    /// </summary>
    public static void OnEventEpisodeComplete(List<RewardItem> rewarditemList)
    {
        if (BlockAllRGA) return;

        int _xp = 0;
        bool isCurrencyEncountered = false;
        NorneRex.eCurrency _crncy = NorneRex.eCurrency.None;
        int _crncyAmount = -1;

        if (rewarditemList != null && rewarditemList.Count > 0)
        {
            foreach (var rewardItem in rewarditemList)
            {
                if (rewardItem.ItemCat == eItemCategory.XP)
                {
                    // Unlike OnEventComplete, XP quantities are summed here, so items of 50 and 30
                    // give 80.
                    _xp += rewardItem.Quantity;
                }
            }

            foreach (var rewardItem in rewarditemList)
            {
                if (rewardItem.ItemCat == eItemCategory.CURRENCY)
                {
                    if (rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash || rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold)
                    {
                        isCurrencyEncountered = true;
                        _crncy = (NorneRex.eCurrency)rewardItem.SubType1;
                        _crncyAmount = rewardItem.Quantity;

                        // Starts empty and is always replaced by one of the two branches below.
                        string completeString__Event_Complete_100 = string.Empty;

                        // Team-select payloads include GetTeamSelectString in the ninth slot. The
                        // third slot stays empty in both branches.
                        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
                        {
                            completeString__Event_Complete_100 = GetCompleteParamString(
                        "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" +
                            ((eDifficulty)GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex).ToString(),
                       _crncy.ToString(),
                       string.Empty, string.Empty, string.Empty, string.Empty, GetXPStatus(_xp), string.Empty,
                         GetTeamSelectString(), string.Empty, string.Empty);
                        }
                        else
                        {
                            completeString__Event_Complete_100 = GetCompleteParamString(
                        "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" +
                            ((eDifficulty)GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex).ToString(),
                       _crncy.ToString(),
                       string.Empty, string.Empty, string.Empty, string.Empty, GetXPStatus(_xp), string.Empty,
                         string.Empty, string.Empty, string.Empty);
                        }


                        // The event name differs from the local variable's name. SourceStr is
                        // appended on this currency path only.
                        ZalreLiaManager.SendAnalyticsEvent("Event_Difficulty_Complete", completeString__Event_Complete_100 + SourceStr,
                            ((int)_crncy).ToString(), _crncyAmount.ToString(),
                            ((int)_crncy == (int)NorneRex.eCurrency.Gold) ? GetGoldBalance() : GetCashBalance());
                        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Event_Difficulty_Complete", completeString__Event_Complete_100 + SourceStr,
                            _crncy.ToString(), _crncyAmount.ToString(),
                            ((int)_crncy == (int)NorneRex.eCurrency.Gold) ? GetGoldBalance() : GetCashBalance());
                    }
                }
            }
        }

        //if no encounter has happened for currency
        if (!isCurrencyEncountered)
        {
            // The fallback has no team-select variant, so GetTeamSelectString does not appear when
            // no Cash or Gold item was found.
            string completeString__Event_Complete_100 = GetCompleteParamString(
                "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" +
                    ((eDifficulty)GameManager.Instance.CurrentEvent.PvEModeData.CurrentDifficultyIndex).ToString(),
               string.Empty,
               string.Empty, string.Empty, string.Empty, string.Empty, GetXPStatus(_xp), string.Empty,
                string.Empty, string.Empty, string.Empty);

            ZalreLiaManager.SendAnalyticsEvent("Event_Difficulty_Complete", completeString__Event_Complete_100);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Event_Difficulty_Complete", completeString__Event_Complete_100);
        }
    }

    /// <summary>
    /// Completion counterpart of OnEventsEpisodeReward. It builds the same EV prefix from the
    /// passed difficulty and skips empty categories the same way, but sends under
    /// Events_Complete_100_ names.
    /// </summary>
    public static void OnEventCompleteReward(int difficultyIdx, List<RewardItem> rewards)
    {
        if (BlockAllRGA) return;

        // Reads CurrentEvent.league directly, so a current event must be set when this is called.
        string completeString__Events_Complete_100_Reward_Others = "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" + ((eDifficulty)difficultyIdx).ToString() + ";";
        string completeString__Events_Complete_100_Level_Up_Rewards = "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" + ((eDifficulty)difficultyIdx).ToString() + ";";
        string completeString__Events_Complete_100_Rank_Up_Rewards = "EV" + GameManager.Instance.CurrentEvent.league.id + "_" + GameManager.Instance.CurrentEvent.league.name + "|" + ((eDifficulty)difficultyIdx).ToString() + ";";

        string paramString_RewardOthers = string.Empty, paramString_RewardLvlUp = string.Empty, paramString_RewardRankUp = string.Empty;

        {
            // The team-select event is passed to the builders, and null otherwise; this check
            // repeats per category.
            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                paramString_RewardOthers = GetParamList_RewardOthers(rewards, GameManager.Instance.CurrentEvent);
            }
            else
            {
                paramString_RewardOthers = GetParamList_RewardOthers(rewards, null);
            }

            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                paramString_RewardLvlUp = GetParamList_RewardLvlUp(rewards, GameManager.Instance.CurrentEvent);
            }
            else
            {
                paramString_RewardLvlUp = GetParamList_RewardLvlUp(rewards, null);
            }

            if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                paramString_RewardRankUp = GetParamList_RewardRankUp(rewards, GameManager.Instance.CurrentEvent);
            }
            else
            {
                paramString_RewardRankUp = GetParamList_RewardRankUp(rewards, null);
            }
        }


        // A category with an empty list string produces no event.
        if (paramString_RewardOthers != string.Empty)
        {
            completeString__Events_Complete_100_Reward_Others += paramString_RewardOthers;
            ZalreLiaManager.SendAnalyticsEvent("Events_Complete_100_Reward_Others", completeString__Events_Complete_100_Reward_Others);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Complete_100_Reward_Others", completeString__Events_Complete_100_Reward_Others);
        }

        if (paramString_RewardLvlUp != string.Empty)
        {
            completeString__Events_Complete_100_Level_Up_Rewards += paramString_RewardLvlUp;
            ZalreLiaManager.SendAnalyticsEvent("Events_Complete_100_Level_Up_Rewards", completeString__Events_Complete_100_Level_Up_Rewards);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Complete_100_Level_Up_Rewards", completeString__Events_Complete_100_Level_Up_Rewards);
        }

        if (paramString_RewardRankUp != string.Empty)
        {
            completeString__Events_Complete_100_Rank_Up_Rewards += paramString_RewardRankUp;
            ZalreLiaManager.SendAnalyticsEvent("Events_Complete_100_Rank_Up_Rewards", completeString__Events_Complete_100_Rank_Up_Rewards);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Events_Complete_100_Rank_Up_Rewards", completeString__Events_Complete_100_Rank_Up_Rewards);
        }
    }

    /// <summary>
    /// This PvP event and the others below send a fixed name with an empty payload and no log line.
    /// They do not consult BlockAllRGA, so they are sent even when the PvE methods would return
    /// early.
    /// </summary>
    public static void OnPvpFindMatch()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Find_Match", string.Empty);
    }

    public static void OnPvpFightStart()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Fight_Start", string.Empty);
    }

    public static void OnPvpFightEnd()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Fight_End", string.Empty);
    }

    /// <summary>
    /// Separate names distinguish wins in 1v1 fights from wins in tag fights.
    /// </summary>
    public static void OnPvp1v1FightWin()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_1v1_Fight_Win", string.Empty);
    }

    public static void OnPvpTagFightWin()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Tag_Fight_Win", string.Empty);
    }

    public static void OnPvpRechargeMenu()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Recharge_Menu", string.Empty);
    }

    /// <summary>
    /// Each rival step (entering, defence, opponent, fight start, end and win) sends its own event
    /// name.
    /// </summary>
    public static void OnPvpEnterRival()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Enter_Rival", string.Empty);
    }

    public static void OnPvpRivalDefence()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Rival_Defence", string.Empty);
    }

    public static void OnPvpRivalOpponent()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Rival_Opponent", string.Empty);
    }

    public static void OnPvpRivalFightStart()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Rival_Fight_Start", string.Empty);
    }

    public static void OnPvpRivalFightEnd()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Rival_Fight_End", string.Empty);
    }

    public static void OnPvpRivalFightWin()
    {
        ZalreLiaManager.SendAnalyticsEvent("PvP_Rival_Fight_Win", string.Empty);
    }

    /// <summary>
    /// Lootcase and Inventory, unlike the PvP events, return early when BlockAllRGA is set. Like
    /// them, they send an empty payload without logging.
    /// </summary>
    public static void OnLootCase()
    {
        if (BlockAllRGA) return;

        ZalreLiaManager.SendAnalyticsEvent("Lootcase", string.Empty);
    }

    public static void OnInventory()
    {
        if (BlockAllRGA) return;

        ZalreLiaManager.SendAnalyticsEvent("Inventory", string.Empty);
    }
}
