/*
 * Turns the menu the player is on or came from into a pipe-joined screen string, and sends quest,
 * currency and lootcase analytics events. GetSourceScreen reads the stored previous menu state and
 * GetCurrentScreen reads the current one, and both build the same strings; Currency_Conversion and
 * OnLootcase_Reward_Viewed put GetSourceScreen into their payload. Each event method returns at
 * once while BlockAllRGA is set, and otherwise builds a tag, passes it to
 * ZalreLia.ZalreLiaManager.SendAnalyticsEvent and then to RGA.PrintEventLogs with the same values.
 */
using System.Collections.Generic;

public partial class RGA
{
    /// <summary>
    /// Returns the screen string for prevMenuState: the menu name, then "|"-separated sub-state and
    /// progress parts where that menu has them. With onlyscreenName true, the story and event
    /// progress tags are left out so only the screen and sub-state remain. Menu states with no case
    /// here fall back to the current game or menu state name rather than a menu name.
    /// </summary>
    public static string GetSourceScreen(bool onlyscreenName = false)
    {
        // prevMenuState is a static shared with the rest of this partial class, so the result
        // depends on when it was last set, not on what is shown now.
        switch (prevMenuState)
        {
            case UIManager.MenuState.HOME:
                return UIManager.MenuState.HOME.ToString();
            case UIManager.MenuState.SQUAD:
                // Squad screens always carry a second part, the squad info sub-state, even when
                // the flag asks for the screen name only.
                return UIManager.MenuState.SQUAD.ToString() + "|" + UIManager.Instance.GetSquadInfoState();
            case UIManager.MenuState.STORY:
                {
                    // Starts empty so the sub-state cases below append nothing when progression
                    // data or the story entry is missing.
                    string episodeNodeTag = string.Empty;
                    StoryModeProgressionData storyModeData = null;

                    // ProgressionData may not be loaded yet; the lookup then stays null and no
                    // episode tag is built.
                    if (GameManager.Instance.ProgressionData != null)
                    {
                        storyModeData = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);
                    }

                    if (storyModeData != null)
                    {
                        // Extended stories add the story index and call the season an act.
                        // Example: story 2, season 1, episode 3, node 4 gives "T2_ACT1_EP3_NODE4_"
                        // plus the eDifficulty member name; an index with no defined member prints
                        // as its number.
                        if (GameManager.Instance.StoryModeMgr.IsExtendedStory())
                        {
                            episodeNodeTag =
                                "T" + GameManager.Instance.StoryModeMgr.StoryIndex +
                                "_ACT" + storyModeData.CurrentSeasonIndex +
                                "_EP" + storyModeData.CurrentEpisodeIndex +
                                "_NODE" + storyModeData.CurrentNodeIndex +
                                "_" + ((eDifficulty)storyModeData.CurrentDifficultyIndex);
                        }
                        else
                        {
                            // Standard stories omit the story index. Example: season 1, episode 3,
                            // node 4 gives "SEO1_EP3_NODE4_" plus the difficulty name.
                            episodeNodeTag =
                                "SEO" + storyModeData.CurrentSeasonIndex +
                                "_EP" + storyModeData.CurrentEpisodeIndex +
                                "_NODE" + storyModeData.CurrentNodeIndex +
                                "_" + ((eDifficulty)storyModeData.CurrentDifficultyIndex);
                        }
                    }

                    // The tag is built first and cleared afterwards, so the progression lookup
                    // runs even when the caller only wants the screen name.
                    if (onlyscreenName)
                    {
                        episodeNodeTag = string.Empty;
                    }

                    // Only the four selection sub-states carry the episode tag, as a third "|"
                    // part, and only when it is non-empty; NONE and unlisted sub-states give the
                    // bare "STORY".
                    switch (UIManager.Instance.GetStorySubState())
                    {
                        case eStoryState.NONE:
                            return UIManager.MenuState.STORY.ToString();
                        case eStoryState.SELECT_EPISODE:
                            return UIManager.MenuState.STORY.ToString() + "|" + eStoryState.SELECT_EPISODE.ToString() + (!string.IsNullOrEmpty(episodeNodeTag) ? ("|" + episodeNodeTag) : string.Empty);
                        case eStoryState.SELECT_NODE:
                            return UIManager.MenuState.STORY.ToString() + "|" + eStoryState.SELECT_NODE.ToString() + (!string.IsNullOrEmpty(episodeNodeTag) ? ("|" + episodeNodeTag) : string.Empty);
                        case eStoryState.SELECT_TEAM:
                            return UIManager.MenuState.STORY.ToString() + "|" + eStoryState.SELECT_TEAM.ToString() + (!string.IsNullOrEmpty(episodeNodeTag) ? ("|" + episodeNodeTag) : string.Empty);
                        case eStoryState.SELECT_SQUAD:
                            return UIManager.MenuState.STORY.ToString() + "|" + eStoryState.SELECT_SQUAD.ToString() + (!string.IsNullOrEmpty(episodeNodeTag) ? ("|" + episodeNodeTag) : string.Empty);
                        default:
                            return UIManager.MenuState.STORY.ToString();
                    }
                }
            case UIManager.MenuState.ALLIANCE:
                return UIManager.MenuState.ALLIANCE.ToString();
            case UIManager.MenuState.VERSUS:
                // The versus status is appended only when it is not empty, so with no status the
                // result is just "VERSUS" without a trailing bar.
                return UIManager.MenuState.VERSUS.ToString() + (GetPVPModeStatus(PanelMenuVersus.Mode) != string.Empty ? ("|" + GetPVPModeStatus(PanelMenuVersus.Mode)) : string.Empty);
            case UIManager.MenuState.EVENTS:
                {
                    // Event progress comes from the current event's PvE data; with no current
                    // event both stay null or empty and the tag below may stay empty.
                    PvEProgressionData pveData = null;
                    string eventNodeTag = string.Empty;
                    if (GameManager.Instance.CurrentEvent != null)
                    {
                        pveData = GameManager.Instance.CurrentEvent.PvEModeData;
                    }

                    if (pveData != null)
                    {
                        // Example: node 5 with difficulty index 1 gives "NODE5_" plus the name of
                        // eDifficulty value 1.
                        eventNodeTag = "NODE" + pveData.CurrentNodeIndex + "_" + ((eDifficulty)pveData.CurrentDifficultyIndex).ToString();
                    }

                    // Cleared before the league prefix is added, so the league part still survives
                    // when only the screen name is asked for.
                    if (onlyscreenName)
                    {
                        eventNodeTag = string.Empty;
                    }

                    // The league id goes in front of the node tag. Example: league "12" and
                    // "NODE5_x" give "EV12_NODE5_x"; with onlyscreenName true, or with no PvE
                    // data, the tag is just "EV12".
                    if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league != null)
                    {
                        eventNodeTag = "EV" + GameManager.Instance.CurrentEvent.league.id + (!string.IsNullOrEmpty(eventNodeTag) ? ("_" + eventNodeTag) : string.Empty);
                    }

                    // LOCKED and EVENTS report their sub-state but never the event tag; only the
                    // four selection sub-states append it.
                    switch (UIManager.Instance.GetEventSubState())
                    {
                        case eEventsState.NONE:
                            return UIManager.MenuState.EVENTS.ToString();
                        case eEventsState.LOCKED:
                            return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.LOCKED.ToString();
                        case eEventsState.EVENTS:
                            return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.EVENTS.ToString();
                        case eEventsState.SELECT_EPISODE:
                            return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.SELECT_EPISODE.ToString() + (!string.IsNullOrEmpty(eventNodeTag) ? ("|" + eventNodeTag) : string.Empty);
                        case eEventsState.SELECT_NODE:
                            return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.SELECT_NODE.ToString() + (!string.IsNullOrEmpty(eventNodeTag) ? ("|" + eventNodeTag) : string.Empty);
                        case eEventsState.SELECT_TEAM:
                            return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.SELECT_TEAM.ToString() + (!string.IsNullOrEmpty(eventNodeTag) ? ("|" + eventNodeTag) : string.Empty);
                        case eEventsState.SELECT_SQUAD:
                            return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.SELECT_SQUAD.ToString() + (!string.IsNullOrEmpty(eventNodeTag) ? ("|" + eventNodeTag) : string.Empty);
                        default:
                            return UIManager.MenuState.EVENTS.ToString();
                    }
                }
            case UIManager.MenuState.LOOT:
                {
                    // Loot screens add the loot sub-state, and the gacha pages also add the gacha
                    // sub-state as a third part, for example "LOOT|GACHA|" plus that value.
                    switch (UIManager.Instance.GetLootSubState())
                    {
                        case eLootState.NONE:
                            return UIManager.MenuState.LOOT.ToString();
                        case eLootState.GACHA:
                            return UIManager.MenuState.LOOT.ToString() + "|" + eLootState.GACHA.ToString() + "|" + UIManager.Instance.GetLootGachaSubState();
                        case eLootState.GACHA_SHARDS:
                            return UIManager.MenuState.LOOT.ToString() + "|" + eLootState.GACHA_SHARDS.ToString() + "|" + UIManager.Instance.GetLootGachaSubState();
                        case eLootState.INVENTORY:
                            return UIManager.MenuState.LOOT.ToString() + "|" + eLootState.INVENTORY.ToString();
                        case eLootState.STASH:
                            return UIManager.MenuState.LOOT.ToString() + "|" + eLootState.STASH.ToString();
                        default:
                            return UIManager.MenuState.LOOT.ToString();
                    }
                }
            case UIManager.MenuState.SETTINGS:
                // Settings always has two parts: "SETTINGS|" plus the settings sub-state.
                return UIManager.MenuState.SETTINGS.ToString() + "|" + UIManager.Instance.GetSettingSubState();
            case UIManager.MenuState.SOCIAL:
                return UIManager.MenuState.SOCIAL.ToString();
            case UIManager.MenuState.ENERGY:
                return UIManager.MenuState.ENERGY.ToString();
            case UIManager.MenuState.STORE:
                return UIManager.MenuState.STORE.ToString();
            default:
                // Non-menu previous states are reported by the UI's own state: the in-game state
                // name while in a game, otherwise the menu state name held by UIManager.
                if (UIManager.State == UIManager.UIState.GAME)
                {
                    return UIManager.StateGame.ToString();
                }
                return UIManager.StateMenu.ToString();
        }
    }

    /// <summary>
    /// Builds the same strings as GetSourceScreen, but reads currMenuState and only when the UI is
    /// in menu mode. Outside the menu it returns the in-game state name, or the bare UI state name
    /// in any other mode.
    /// </summary>
    public static string GetCurrentScreen(bool onlyscreenName = false)
    {
        // The menu switch is used only in menu mode, so a stale currMenuState never names the
        // screen during gameplay.
        if (UIManager.State == UIManager.UIState.MENU)
        {
            switch (currMenuState)
            {
                case UIManager.MenuState.HOME:
                    return UIManager.MenuState.HOME.ToString();
                case UIManager.MenuState.SQUAD:

                    // Same two-part squad string as the source-screen version.
                    return UIManager.MenuState.SQUAD.ToString() + "|" + UIManager.Instance.GetSquadInfoState();
                case UIManager.MenuState.STORY:
                    {
                        string episodeNodeTag = string.Empty;
                        StoryModeProgressionData storyModeData = null;

                        if (GameManager.Instance.ProgressionData != null)
                        {
                            storyModeData = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);
                        }

                        if (storyModeData != null)
                        {
                            // Same tag rules as the source-screen path: "T<story>_ACT" for
                            // extended stories, "SEO" otherwise, then episode, node and difficulty
                            // name.
                            if (GameManager.Instance.StoryModeMgr.IsExtendedStory())
                            {
                                episodeNodeTag =
                                    "T" + GameManager.Instance.StoryModeMgr.StoryIndex +
                                    "_ACT" + storyModeData.CurrentSeasonIndex +
                                    "_EP" + storyModeData.CurrentEpisodeIndex +
                                    "_NODE" + storyModeData.CurrentNodeIndex +
                                    "_" + ((eDifficulty)storyModeData.CurrentDifficultyIndex);
                            }
                            else
                            {
                                episodeNodeTag =
                                    "SEO" + storyModeData.CurrentSeasonIndex +
                                    "_EP" + storyModeData.CurrentEpisodeIndex +
                                    "_NODE" + storyModeData.CurrentNodeIndex +
                                    "_" + ((eDifficulty)storyModeData.CurrentDifficultyIndex);
                            }
                        }

                        // Clearing here drops the story tag from every sub-state string below.
                        if (onlyscreenName)
                        {
                            episodeNodeTag = string.Empty;
                        }

                        switch (UIManager.Instance.GetStorySubState())
                        {
                            case eStoryState.NONE:
                                return UIManager.MenuState.STORY.ToString();
                            case eStoryState.SELECT_EPISODE:
                                return UIManager.MenuState.STORY.ToString() + "|" + eStoryState.SELECT_EPISODE.ToString() + (!string.IsNullOrEmpty(episodeNodeTag) ? ("|" + episodeNodeTag) : string.Empty);
                            case eStoryState.SELECT_NODE:
                                return UIManager.MenuState.STORY.ToString() + "|" + eStoryState.SELECT_NODE.ToString() + (!string.IsNullOrEmpty(episodeNodeTag) ? ("|" + episodeNodeTag) : string.Empty);
                            case eStoryState.SELECT_TEAM:
                                return UIManager.MenuState.STORY.ToString() + "|" + eStoryState.SELECT_TEAM.ToString() + (!string.IsNullOrEmpty(episodeNodeTag) ? ("|" + episodeNodeTag) : string.Empty);
                            case eStoryState.SELECT_SQUAD:
                                return UIManager.MenuState.STORY.ToString() + "|" + eStoryState.SELECT_SQUAD.ToString() + (!string.IsNullOrEmpty(episodeNodeTag) ? ("|" + episodeNodeTag) : string.Empty);
                            default:
                                return UIManager.MenuState.STORY.ToString();
                        }
                    }
                case UIManager.MenuState.ALLIANCE:
                    return UIManager.MenuState.ALLIANCE.ToString();
                case UIManager.MenuState.VERSUS:
                    // Status is appended only when non-empty, as in GetSourceScreen.
                    return UIManager.MenuState.VERSUS.ToString() + (GetPVPModeStatus(PanelMenuVersus.Mode) != string.Empty ? ("|" + GetPVPModeStatus(PanelMenuVersus.Mode)) : string.Empty);
                case UIManager.MenuState.EVENTS:
                    {
                        PvEProgressionData pveData = null;
                        string eventNodeTag = string.Empty;
                        if (GameManager.Instance.CurrentEvent != null)
                        {
                            pveData = GameManager.Instance.CurrentEvent.PvEModeData;
                        }

                        if (pveData != null)
                        {
                            eventNodeTag = "NODE" + pveData.CurrentNodeIndex + "_" + ((eDifficulty)pveData.CurrentDifficultyIndex).ToString();
                        }

                        if (onlyscreenName)
                        {
                            eventNodeTag = string.Empty;
                        }

                        // The league id is still prefixed after the clear, so "EV<id>" can appear
                        // even in screen-name-only results.
                        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.league != null)
                        {
                            eventNodeTag = "EV" + GameManager.Instance.CurrentEvent.league.id + (!string.IsNullOrEmpty(eventNodeTag) ? ("_" + eventNodeTag) : string.Empty);
                        }

                        switch (UIManager.Instance.GetEventSubState())
                        {
                            case eEventsState.NONE:
                                return UIManager.MenuState.EVENTS.ToString();
                            case eEventsState.LOCKED:
                                return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.LOCKED.ToString();
                            case eEventsState.EVENTS:
                                return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.EVENTS.ToString();
                            case eEventsState.SELECT_EPISODE:
                                return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.SELECT_EPISODE.ToString() + (!string.IsNullOrEmpty(eventNodeTag) ? ("|" + eventNodeTag) : string.Empty);
                            case eEventsState.SELECT_NODE:
                                return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.SELECT_NODE.ToString() + (!string.IsNullOrEmpty(eventNodeTag) ? ("|" + eventNodeTag) : string.Empty);
                            case eEventsState.SELECT_TEAM:
                                return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.SELECT_TEAM.ToString() + (!string.IsNullOrEmpty(eventNodeTag) ? ("|" + eventNodeTag) : string.Empty);
                            case eEventsState.SELECT_SQUAD:
                                return UIManager.MenuState.EVENTS.ToString() + "|" + eEventsState.SELECT_SQUAD.ToString() + (!string.IsNullOrEmpty(eventNodeTag) ? ("|" + eventNodeTag) : string.Empty);
                            default:
                                return UIManager.MenuState.EVENTS.ToString();
                        }
                    }
                // Loot sub-state strings match GetSourceScreen exactly, so source and current
                // values can be compared directly.
                case UIManager.MenuState.LOOT:
                    {
                        switch (UIManager.Instance.GetLootSubState())
                        {
                            case eLootState.NONE:
                                return UIManager.MenuState.LOOT.ToString();
                            case eLootState.GACHA:
                                return UIManager.MenuState.LOOT.ToString() + "|" + eLootState.GACHA.ToString() + "|" + UIManager.Instance.GetLootGachaSubState();
                            case eLootState.GACHA_SHARDS:
                                return UIManager.MenuState.LOOT.ToString() + "|" + eLootState.GACHA_SHARDS.ToString() + "|" + UIManager.Instance.GetLootGachaSubState();
                            case eLootState.INVENTORY:
                                return UIManager.MenuState.LOOT.ToString() + "|" + eLootState.INVENTORY.ToString();
                            case eLootState.STASH:
                                return UIManager.MenuState.LOOT.ToString() + "|" + eLootState.STASH.ToString();
                            default:
                                return UIManager.MenuState.LOOT.ToString();
                        }
                    }
                case UIManager.MenuState.SETTINGS:
                    return UIManager.MenuState.SETTINGS.ToString() + "|" + UIManager.Instance.GetSettingSubState();
                case UIManager.MenuState.SOCIAL:
                    return UIManager.MenuState.SOCIAL.ToString();
                case UIManager.MenuState.ENERGY:
                    return UIManager.MenuState.ENERGY.ToString();
                case UIManager.MenuState.STORE:
                    return UIManager.MenuState.STORE.ToString();
                // Menu states with no case here give UIManager's menu state name in place of a
                // currMenuState name.
                default:
                    return UIManager.StateMenu.ToString();
            }
        }
        if (UIManager.State == UIManager.UIState.GAME)
        {
            return UIManager.StateGame.ToString();
        }
        // Reached for any UI state that is neither menu nor game, and returns that state's enum
        // name.
        return UIManager.State.ToString();
    }

    /// <summary>
    /// Sends one currency conversion event. The tag carries the XP level, the previous screen and
    /// the given source/sink label; the currency's integer value and the amount follow as separate
    /// values.
    /// </summary>
    public static void Currency_Conversion(string SourceSink, NorneRex.eCurrency currency, long Amount)
    {
        // Every event method here starts with this check, so while BlockAllRGA is set nothing is
        // sent and nothing is logged.
        if (BlockAllRGA)
        {
            return;
        }
        string eventTag = string.Empty;
        // Named arguments fill only XPLevel, screen and SourceSink; the five empty positional
        // arguments leave those tag fields blank.
        eventTag = RGA.GetCompleteParamString("Insufficient_Coin", string.Empty, string.Empty, string.Empty, string.Empty,
            string.Empty, XPLevel: RGA.GetXPLevel(), screen: RGA.GetSourceScreen(), SourceSink: SourceSink);
        // Currency value 0 reports the gold balance; any other value reports the cash balance, so
        // a third currency would also get the cash balance.
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Currency_Conversion",
                                                                eventTag, ((int)currency).ToString(), Amount.ToString(), ((int)currency == 0) ? RGA.GetGoldBalance() : RGA.GetCashBalance());
        // The log line repeats the sent values and gets the method name through reflection, so
        // renaming the method changes the logged name.
        RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Currency_Conversion", eventTag, ((int)currency).ToString(), Amount.ToString(), (int)currency == 0 ? RGA.GetGoldBalance() : RGA.GetCashBalance());

    }

    /// <summary>
    /// isStore picks the "Store" or "InGameOffer" label and packName fills the second tag field;
    /// the screen is the previous one, not the current one.
    /// </summary>
    public static void OnLootcase_Reward_Viewed(bool isStore, string packName)
    {
        if (BlockAllRGA)
        {
            return;
        }
        string eventTag = string.Empty;
        // SourceSink is passed explicitly as empty because this event has no source or sink.
        eventTag = RGA.GetCompleteParamString(isStore ? "Store" : "InGameOffer", packName, string.Empty, string.Empty, string.Empty,
                                              string.Empty, XPLevel: RGA.GetXPLevel(), screen: RGA.GetSourceScreen(), SourceSink: string.Empty);
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Lootcase_Items_Viewed",
                                                        eventTag);
        RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Lootcase_Reward_Viewed", eventTag);
    }

    /// <summary>
    /// Sends a fixed "Social" event with the value "Quests" and takes no arguments.
    /// </summary>
    public static void OnSocialQuest()
    {
        if (BlockAllRGA)
        {
            return;
        }
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Social", "Quests");
        RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Social", "Quests");
    }

    /// <summary>
    /// All nine values are strings already, so the caller is responsible for formatting progress
    /// and points.
    /// </summary>
    public static void OnQuest_Sub_Task(string questType, string questID, string objectiveID, string objectiveDesc, string subtaskDetails, string objectProgress, string objectivePointsEarned, string ObjectiveCurrPoints, string completionStatus)
    {
        if (BlockAllRGA)
        {
            return;
        }
        string eventTag = string.Empty;
        // Pairs are joined with GetBarSeperatorParam so that eleven tag slots hold more values:
        // type with ID, objective ID with description, and points earned with current points.
        // GetXPStatus(0) fills the XP slot because a sub-task reports no XP gain here.
        eventTag = RGA.GetCompleteParamString(RGA.GetBarSeperatorParam(questType, questID), RGA.GetBarSeperatorParam(objectiveID, objectiveDesc), subtaskDetails, objectProgress, RGA.GetBarSeperatorParam(objectivePointsEarned, ObjectiveCurrPoints),
                                              string.Empty, completionStatus, string.Empty, string.Empty, RGA.GetXPStatus(0), string.Empty);
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Quest_Sub_Task",
                                                        eventTag);
        RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Quest_Sub_Task", eventTag);
    }

    public static void OnQuest_Complete(string questType, string questID, string startTimerDetails, string endTimerDetails, int totalObjectives, int totalObjectivesCompleted, int xpEarned)
    {
        if (BlockAllRGA)
        {
            return;
        }
        string eventTag = string.Empty;
        // Counts are turned into strings in fixed slots; xpEarned goes through GetXPStatus so the
        // XP slot matches the one in Quest_Sub_Task.
        eventTag = RGA.GetCompleteParamString(RGA.GetBarSeperatorParam(questType, questID), startTimerDetails, endTimerDetails, totalObjectives.ToString(), totalObjectivesCompleted.ToString(), string.Empty,
                                              string.Empty, string.Empty, string.Empty, RGA.GetXPStatus(xpEarned), string.Empty);
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Quest_Complete",
                                                        eventTag);
        RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Quest_Complete", eventTag);
    }

    /// <summary>
    /// Splits one reward list into up to three events (other rewards, level-up rewards and rank-up
    /// rewards) and sends only the groups whose list string is non-empty. An empty rewards list
    /// therefore sends nothing.
    /// </summary>
    public static void OnQuestRankRewards(string questType, string questID, List<RewardItem> rewards, long rankAchieved)
    {
        if (BlockAllRGA)
        {
            return;
        }
        // All three tags start the same way: the joined type and ID, then a semicolon.
        string eventTag1 = GetBarSeperatorParam(questType, questID) + ";", eventTag2 = GetBarSeperatorParam(questType, questID) + ";", eventTag3 = GetBarSeperatorParam(questType, questID) + ";";
        string others = GetParamList_RewardOthers(rewards);
        string levelUpOthers = GetParamList_RewardLvlUp(rewards);
        string rankUpOthers = GetParamList_RewardRankUp(rewards);
        // The rank is appended straight after the list string with no separator. Example: list
        // string "A" and rank 3 give the prefix plus "A3".
        if (others != string.Empty)
        {
            eventTag1 += others + rankAchieved;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Quest_Rank_Reward_Others", eventTag1);
            RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Quest_Rank_Reward_Others", eventTag1);
        }
        if (levelUpOthers != string.Empty)
        {
            eventTag2 += levelUpOthers + rankAchieved;
            // This event name and the label logged below are passed as written, so searches in the
            // data must use the exact strings.
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Quest_Rank _Level_Up_Rewards", eventTag2);
            RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "_Level_Up_Rewards", eventTag2);
        }
        if (rankUpOthers != string.Empty)
        {
            eventTag3 += rankUpOthers + rankAchieved;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Quest_Rank_Rank_Up_Rewards", eventTag3);
            RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Quest_Rank_Rank_Up_Rewards", eventTag3);
        }
    }

    /// <summary>
    /// Same three-way split and send rules as OnQuestRankRewards, with the milestone number in
    /// place of the rank.
    /// </summary>
    public static void OnQuestMilestoneRewards(string questType, string questID, List<RewardItem> rewards, int milestoneAchieved)
    {
        if (BlockAllRGA)
        {
            return;
        }
        // Each tag starts with the joined type and ID and a semicolon; a group's list string and
        // the milestone number follow only when that group is sent.
        string eventTag1 = GetBarSeperatorParam(questType, questID) + ";", eventTag2 = GetBarSeperatorParam(questType, questID) + ";", eventTag3 = GetBarSeperatorParam(questType, questID) + ";";
        string others = GetParamList_RewardOthers(rewards);
        string levelUpOthers = GetParamList_RewardLvlUp(rewards);
        string rankUpOthers = GetParamList_RewardRankUp(rewards);
        if (others != string.Empty)
        {
            // Example: list string "B" and milestone 2 give the prefix plus "B2", with nothing
            // between list and number.
            eventTag1 += others + milestoneAchieved;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Quest_Milestone_Reward_Others", eventTag1);
            RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Quest_Milestone_Reward_Others", eventTag1);
        }
        if (levelUpOthers != string.Empty)
        {
            eventTag2 += levelUpOthers + milestoneAchieved;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Quest_Milestone_Level_Up_Rewards", eventTag2);
            RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Quest_Milestone_Level_Up_Rewards", eventTag2);
        }
        if (rankUpOthers != string.Empty)
        {
            eventTag3 += rankUpOthers + milestoneAchieved;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Quest_Milestone_Rank_Up_Rewards", eventTag3);
            RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Quest_Milestone_Rank_Up_Rewards", eventTag3);
        }
    }

	/// <summary>
	/// The one-argument form sends the type alone as the "Quest" event value.
	/// </summary>
	public static void OnQuest(string type)
    {
        if (BlockAllRGA)
        {
            return;
        }
        string eventTag = type;
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Quest", eventTag);
        RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Quest", eventTag);
    }

    /// <summary>
    /// Adds a tab to the same "Quest" event as "type;tab", so both overloads give one event name
    /// whose value has one or two parts.
    /// </summary>
    public static void OnQuest(string type, string tab)
    {
        if (BlockAllRGA)
        {
            return;
        }
        string eventTag = type + ";" + tab;
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Quest", eventTag);
        RGA.PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Quest", eventTag);
    }
}
