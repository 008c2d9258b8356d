/*
 * Builds analytics events for story-mode (PVE) play and sends each one through
 * ZalreLiaManager.SendAnalyticsEvent, then hands the same values to PrintEventLogs along with the
 * calling method's name found by reflection. Every public method returns at once when BlockAllRGA
 * is set. Otherwise it reads shared state from GameManager.Instance, such as the current team, tag
 * teams, fight, episode, inventory and progression. It then joins fields into semicolon- or
 * bar-separated strings, directly or through GetCompleteParamString and GetBarSeperatorParam.
 * Fight-end, episode-end and season-end events send one event per gold or cash reward, carrying
 * amount and balance, and fall back to a single plain event when no such reward applies. The
 * reward methods split a reward list into three families and send one event for each family that
 * is not empty.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using UnityEngine;
using System;
using ZalreLia;

public partial class RGA
{
    #region PVE
    /// <summary>
    /// Builds the episode-start event: the story-mode status, then one field per character slot of
    /// the current team, then XP status, episode name and an optional choice field. A locked slot
    /// gives "Locked". An unlocked slot gives the live character, or, when editTeam is set, the
    /// next entry of squadInfo, resolved through the player's owned character details.
    /// </summary>
    public static void OnPveBeginEpisode(bool isRatingMismatch = false, bool editTeam = false, List<SquadInfo> squadInfo = null)
    {
        if (BlockAllRGA)
        {
            return;
        }
        string param = GetStoryModeStatus();

        CharacterDetails playerData = null;
        // count walks squadInfo separately from the slot index i, so locked slots use up no squad
        // entry. Example: slots [unlocked, locked, unlocked] with two squad entries give
        // squadInfo[0], "Locked", squadInfo[1].
        int count = 0;
        for(int i = 0; i < GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count; i++)
        {

            if (GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].IsUnlocked())
            {
                if (!editTeam)
                {
                    playerData = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].GetCharacter();
                    // An unlocked slot with no character assigned is reported as "Empty" rather
                    // than skipped, so every slot always adds exactly one field.
                    if (playerData != null)
                    {
                        param += ";" + GetCharacterInfo(playerData);
                    }
                    else
                    {
                        param += ";" + "Empty";
                    }
                }
                else
                {
                    // When squadInfo is null or already used up, the unlocked slot is reported as
                    // "Empty" instead of indexing past the list.
                    if(squadInfo != null && count < squadInfo.Count)
                    {
                        param += ";" + GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(squadInfo[count].ID, squadInfo[count].Rarity));
                        count++;
                    }
                    else
                    {
                        param += ";" + "Empty";
                    }
                }
            }
            else
            {
                param += ";" + "Locked";
            }
        }

        // The last field appears only when isRatingMismatch is true: "Edit_Team" if editTeam, else
        // "Continue". Without a mismatch the event has one field fewer. GetXPStatus(0) reports XP
        // with no gain.
        param += ";" + GetXPStatus(0) + ";" + GameManager.Instance.CurrentEpisode.m_episodeName + ((isRatingMismatch) ? (";" + ((editTeam) ? "Edit_Team" : "Continue")) : (string.Empty));
        ZalreLiaManager.SendAnalyticsEvent("PVE_Begin_Episode", param);
        // The log call receives the same event name and param that were sent, so console output
        // matches the analytics payload.
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Begin_Episode", param);
    }

    /// <summary>
    /// Builds the fight-start event. It gathers the non-null characters of both tag teams, the
    /// current fight's opponent AI settings, the active boosts and the default-mode energy, and
    /// passes them to GetCompleteParamString as fixed positional fields.
    /// </summary>
    public static void OnPveFightStart()
    {
        if (BlockAllRGA)
        {
            return;
        }
        List<CharacterDetails> allPlayerCharcters = new List<CharacterDetails>();
        // Tag players whose CharacterDetails is null are dropped, so the list index is the
        // position among filled players, not the tag-team slot.
        foreach (TagPlayer player in GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList)
        {
            if (player.CharacterDetails != null)
            {
                allPlayerCharcters.Add(player.CharacterDetails);
            }
        }

        List<CharacterDetails> allOppCharacters = new List<CharacterDetails>();

        foreach (TagPlayer opp in GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList)
        {
            if (opp.CharacterDetails != null)
            {
                allOppCharacters.Add(opp.CharacterDetails);
            }
        }

        // No event is sent when there is no story episode node. This check comes after the tag
        // teams are read but before any field is built.
        EpisodeNode node = GetStoryEpisodeNode();
        if (node == null)
        {
            return;
        }
        // Synergy is "Yes" if either of the first two player characters reports it. The third
        // character is never checked. With one character, GetSynergyStatus receives null for the
        // second.
        bool hasSynergy = false;
        hasSynergy |= GetSynergyStatus(allPlayerCharcters[0]);
        hasSynergy |= GetSynergyStatus(allPlayerCharcters.Count > 1? allPlayerCharcters[1]:null);

        // Collects the boost ID of every non-null entry in the active boost dictionary, in the
        // dictionary's enumeration order, one per boost type key.
        List<eBoostID> activeBoosts = new List<eBoostID>();
        Dictionary<eBoostType, OwnedBoostInfo> collection = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.m_ActiveBoostCollection;
        foreach (KeyValuePair<eBoostType, OwnedBoostInfo> pair in collection)
        {
            if (pair.Value != null)
            {
                activeBoosts.Add(pair.Value.m_eBoostID);
            }
        }

        // Joins the IDs with "|" and no trailing separator. For example [A, B, C] gives "A|B|C",
        // one boost gives just its name, and none gives an empty string.
        string activeBoostsString = string.Empty;
        for (int i = 0; i < activeBoosts.Count; i++)
        {
            activeBoostsString = activeBoostsString + activeBoosts[i].ToString();
            if (i < activeBoosts.Count - 1)
            {
                activeBoostsString += "|";
            }
        }

        // Reports opponent 0's AI behaviour, and adds "|" plus opponent 1's only when more than
        // one non-null opponent character was collected. Opponents past the second are not
        // reported. Difficulty below follows the same rule.
        string aiBehaviourString = GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0).m_aiBehaviour.ToString() + (allOppCharacters.Count > 1 ? ("|" + GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 1).m_aiBehaviour.ToString()) : (string.Empty));

        string aiDifficultyString = GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0).m_aiDifficulty.ToString() + (allOppCharacters.Count > 1 ? ("|" + GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 1).m_aiDifficulty.ToString()) : (string.Empty));

        // Positional fields: story status, player characters, opponent characters, an empty field,
        // AI behaviour, AI difficulty, XP status with no gain, synergy, boosts, default-mode
        // energy as "current|max", and a final empty field. Missing second or third characters are
        // passed as null.
        string param = GetCompleteParamString(GetStoryModeStatus(),
                                              GetCharacterInfo(allPlayerCharcters[0], allPlayerCharcters.Count >= 2 ? allPlayerCharcters[1] : null, allPlayerCharcters.Count >= 3 ? allPlayerCharcters[2] : null, false),
                                              GetCharacterInfo(allOppCharacters[0], allOppCharacters.Count >= 2 ? allOppCharacters[1] : null, allOppCharacters.Count >= 3 ? allOppCharacters[2] : null, false),
                                              string.Empty,
                                              aiBehaviourString,
                                              aiDifficultyString,
                                              GetXPStatus(0),
                                              (hasSynergy ? "Yes" : "No"),
                                              activeBoostsString,
                                              GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).EnergyLevel.ToString() + "|" + GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).MaxEnergyLevel.ToString(),
                                              string.Empty);

        ZalreLiaManager.SendAnalyticsEvent("PVE_Fight_Start", param);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Fight_Start", param);

    }

    /// <summary>
    /// The last field is "Yes" when the exit was attempted and confirmed from the popup, "Cancel"
    /// when it was attempted but not confirmed, and empty when no exit was attempted. For example,
    /// (true, false) gives the status plus ";Cancel".
    /// </summary>
    public static void OnPVE_Exit_Episode(bool attemptExitEpisode, bool hasExitEpisodeFromPopUp)
    {
        if (BlockAllRGA)
        {
            return;
        }
        string param = GetStoryModeStatus() + ";" + (attemptExitEpisode ? (hasExitEpisodeFromPopUp ? "Yes" : "Cancel") : (string.Empty));
        ZalreLiaManager.SendAnalyticsEvent("PVE_Exit_Episode", param);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Exit_Episode", param);
    }

    /// <summary>
    /// Builds and sends the fight-end event. The fight, episode, season and difficulty indexes are
    /// passed in explicitly rather than read from current progression. _goldBefore and _cashBefore
    /// are the starting balances to which won currency is added for reporting.
    /// </summary>
    public static void OnPveFightEnd(Reward reward, Reward beltReward, bool fightWon, bool fightQuit, float a_fightTime, float a_fightShards, int _FightNodeIndex, int _EpisodeIndex, int _SeasonIndex, int _difficultyIndex, long _goldBefore, long _cashBefore)
    {
        if (BlockAllRGA)
        {
            return;
        }
        bool isBelt = false;
        List<RewardItem> rewardList1 = Utility.GenerateValidRewardList(reward.ItemList);
        List<RewardItem> rewardList2 = null;
        // The belt bonus counts only when an active belt bonus exists, has at least one bonus
        // entry and is valid for story mode. Only then is the belt reward list built and isBelt
        // set, which later enables the multiplier and belt currency.
        if(GameManager.Instance.MyPlayerData.ActiveBeltBonus != null && GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList != null
            && GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0 && GameManager.Instance.MyPlayerData.ActiveBeltBonus.HasValidBelt(eGameMode.STORY_MODE))
        {
            isBelt = true;
            rewardList2 = Utility.GenerateValidRewardList(beltReward.ItemList);
        }

        // exp sums the quantities of every XP item across the base and belt reward lists. It is
        // reported only on a win; a loss or quit reports GetXPStatus(0).
        int exp = 0;
        int rewardIndex = 0;
        if (rewardList1 != null)
        {
            for (int i = 0; i < rewardList1.Count; i++)
            {
                if (rewardList1[i].ItemCat == eItemCategory.XP)
                {
                    exp += rewardList1[i].Quantity;
                }
            }
            rewardIndex++;
        }
        if (rewardList2 != null)
        {
            for (int i = 0; i < rewardList2.Count; i++)
            {
                if (rewardList2[i].ItemCat == eItemCategory.XP)
                {
                    exp += rewardList2[i].Quantity;
                }
                rewardIndex++;
            }
        }

        bool hasSynergy = false;

        CharacterDetails playerChar1 = null;
        CharacterDetails playerChar2 = null;
        CharacterDetails playerChar3 = null;
        CharacterDetails oppChar1 = null;
        CharacterDetails oppChar2 = null;
        CharacterDetails oppChar3 = null;

        // The first entry of each tag team is read unconditionally. The second and third are read
        // only when the list is long enough and otherwise stay null, which GetCharacterInfo
        // receives as absent characters.
        TagTeam playerTagTeam = GameManager.Instance.MyTagManager.PlayerTagTeam;
        TagTeam oppTagTeam = GameManager.Instance.MyTagManager.OpponentTagTeam;

        playerChar1 = playerTagTeam.PlayerList[0].CharacterDetails;
        oppChar1 = oppTagTeam.PlayerList[0].CharacterDetails;
        if (playerTagTeam.PlayerList.Count >= 2)
        {
            playerChar2 = playerTagTeam.PlayerList[1].CharacterDetails;
            if (playerTagTeam.PlayerList.Count > 2)
            {
                playerChar3 = playerTagTeam.PlayerList[2].CharacterDetails;
            }
        }
        if (oppTagTeam.PlayerList.Count >= 2)
        {
            oppChar2 = oppTagTeam.PlayerList[1].CharacterDetails;

            if (oppTagTeam.PlayerList.Count > 2)
            {
                oppChar3 = oppTagTeam.PlayerList[2].CharacterDetails;
            }
        }

        hasSynergy |= GetSynergyStatus(playerChar1);
        hasSynergy |= GetSynergyStatus(playerChar2);

        // Fields: status from the passed indexes, both teams, reward count ("0" unless won),
        // result ("Quit" takes precedence over "Win"/"Loss"), fight time in minutes (90 seconds
        // gives "1.5"), XP status, synergy, belt count with the belt flag, and "STORY" with shards
        // earned (0 unless won and not quit) plus the current story-shard balance.
        string param = GetCompleteParamString(GetStoryModeStatus(string.Empty, _FightNodeIndex, _EpisodeIndex, _SeasonIndex, _difficultyIndex),
                                              GetCharacterInfo(playerChar1, playerChar2, playerChar3, false),
                                              GetCharacterInfo(oppChar1, oppChar2, oppChar3, false),
                                              fightWon?rewardIndex.ToString():"0",
                                              fightQuit? "Quit": (fightWon ? "Win" : "Loss"),
                                              (a_fightTime / 60f).ToString(),
                                              (fightWon ? GetXPStatus(exp) : GetXPStatus(0)),
                                              BoolEvaluator(hasSynergy),
                                              GetBarSeperatorParam(GetBeltBonusCount(), BoolEvaluator(isBelt)),
                                              GetBarSeperatorParam(GetBarSeperatorParam("STORY", (fightQuit || !fightWon) ? "0" : a_fightShards.ToString() ),
                                                                   GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.STORY_SHARDS).ToString()), 
                                              string.Empty);

        int moneyRewardAmount1 = 0;
        int moneyRewardAmount2 = 0;
        // The after-balances start from the passed-in before-values and grow only by the reward
        // reported in the same event. The actual inventory is not re-read here.
        long moneyAfter1 = _goldBefore;
        long moneyAfter2 = _cashBefore;
        if (fightWon)
        {
            // Gold is the first valid currency item whose subtype is eCurrency.None. Only that
            // first match counts. An empty filter leaves the amount at 0.
            List<RewardItem> goldItemList = Utility.GenerateValidRewardList(reward.ItemList).Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == (int)NorneRex.eCurrency.None).ToList();
            if (goldItemList != null && goldItemList.Count > 0)
            {
                moneyRewardAmount1 = goldItemList[0].Quantity;
            }
            else
            {
                moneyRewardAmount1 = 0;
            }
            if (isBelt)
            {
                // With a belt, the base gold is scaled by the belt multiplier and truncated to
                // int, then the first belt gold item is added. Example: 100 gold at a 1.5
                // multiplier gives 150, plus a 20-gold belt item gives 170.
                moneyRewardAmount1 = (int)(moneyRewardAmount1 * GameManager.Instance.MyPlayerData.ActiveBeltBonus.GetMultiplier());
                List<RewardItem> beltGoldItemList = Utility.GenerateValidRewardList(beltReward.ItemList).Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == (int)NorneRex.eCurrency.None).ToList();
                if (beltGoldItemList != null && beltGoldItemList.Count > 0)
                {
                    moneyRewardAmount1 += beltGoldItemList[0].Quantity;
                }
            }

            // Cash is handled the same way as gold: the first Cash-subtype currency item of the
            // base rewards, then scaled and topped up from the belt rewards when isBelt is set.
            List<RewardItem> cashItemList = Utility.GenerateValidRewardList(reward.ItemList).Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == (int)NorneRex.eCurrency.Cash).ToList();
            if (cashItemList != null && cashItemList.Count > 0)
            {
                moneyRewardAmount2 = cashItemList[0].Quantity;
            }
            else
            {
                moneyRewardAmount2 = 0;
            }

            if (isBelt)
            {
                moneyRewardAmount2 = (int)(moneyRewardAmount2 * GameManager.Instance.MyPlayerData.ActiveBeltBonus.GetMultiplier());
                List<RewardItem> beltGoldItemList = Utility.GenerateValidRewardList(beltReward.ItemList).Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == (int)NorneRex.eCurrency.Cash).ToList();
                if (beltGoldItemList != null && beltGoldItemList.Count > 0)
                {
                    moneyRewardAmount2 += beltGoldItemList[0].Quantity;
                }
            }

            // A win sends one PVE_Fight_End for each currency with a positive amount, so up to two
            // events share param plus SourceStr. Each carries the currency's integer id, the
            // amount and the computed after-balance.
            if (moneyRewardAmount1 > 0)
            {
                moneyAfter1 += moneyRewardAmount1;
                ZalreLiaManager.SendAnalyticsEvent("PVE_Fight_End", param + SourceStr, ((int)NorneRex.eCurrency.None).ToString(), moneyRewardAmount1.ToString(), moneyAfter1.ToString());
                PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Fight_End", param + SourceStr, ((int)NorneRex.eCurrency.None).ToString(), moneyRewardAmount1.ToString(), moneyAfter1.ToString());
            }
            if (moneyRewardAmount2 > 0)
            {
                moneyAfter2 += moneyRewardAmount2;
                ZalreLiaManager.SendAnalyticsEvent("PVE_Fight_End", param + SourceStr, ((int)NorneRex.eCurrency.Cash).ToString(), moneyRewardAmount2.ToString(), moneyAfter2.ToString());
                PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Fight_End", param + SourceStr, ((int)NorneRex.eCurrency.Cash).ToString(), moneyRewardAmount2.ToString(), moneyAfter2.ToString());
            }

            // A win that produced no positive gold or cash still sends a single PVE_Fight_End,
            // without SourceStr or currency fields.
            if(moneyRewardAmount1 <= 0 && moneyRewardAmount2 <= 0)
            {
                ZalreLiaManager.SendAnalyticsEvent("PVE_Fight_End", param);
                PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Fight_End", param);
            }
        }
        else
        {
            // Losses and quits always send the plain event with no currency fields, whatever the
            // reward lists contain.
            ZalreLiaManager.SendAnalyticsEvent("PVE_Fight_End", param);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Fight_End", param);
        }
    }

    /// <summary>
    /// Fills the ref outputs from the current episode node's fight at a_fightIndex and from
    /// a_players. All outputs stay as passed in when there is no current node or
    /// EpisodeNode.GetNodeFight says its node type is not a fight.
    /// </summary>
    private static void SetAllFightCharcters(ref CharacterDetails a_char1, ref CharacterDetails a_char2, ref CharacterDetails a_opp1, ref CharacterDetails a_opp2, List<CharacterDetails> a_players, int a_fightIndex)
    {
        if (GameManager.Instance.CurrentEpisodeNode == null || (GameManager.Instance.CurrentEpisodeNode != null && !EpisodeNode.GetNodeFight(GameManager.Instance.CurrentEpisodeNode.m_nodeType)))
        {
            return;
        }

        // Requires a_fightIndex to be within the node's fight list and at least one opponent. Only
        // the first two opponents are read.
        a_opp1 = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[a_fightIndex].m_opponentList[0].m_characterDetails;
        if (GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[a_fightIndex].m_opponentList.Count > 1)
        {
            a_opp2 = GameManager.Instance.CurrentEpisodeNode.m_nodeFightList[a_fightIndex].m_opponentList[1].m_characterDetails;
        }

        // The opponents are already assigned before this check, so a null a_players sets the
        // opponent outputs and leaves the player outputs unchanged.
        if (a_players == null)
        {
            return;
        }
        a_char1 = a_players[0];

        if (a_players.Count > 1)
        {
            a_char2 = a_players[1];
        }
    }

    /// <summary>
    /// Splits a fight's reward list into three families with GetParamList_RewardOthers,
    /// GetParamList_RewardLvlUp and GetParamList_RewardRankUp. Each non-empty family is sent as its
    /// own event, prefixed by the story-mode status. When all three are empty, nothing is sent.
    /// </summary>
    public static void OnPveFightReward(List<RewardItem> rewards)
    {
        if (BlockAllRGA)
        {
            return;
        }
        // Each family has its own copy of the prefix, so appending one family's list never leaks
        // into another family's event.
        string param = GetStoryModeStatus();
        string expRewardParam = GetStoryModeStatus();
        string gachaShardRewardParam = GetStoryModeStatus();
        string otherParams = GetParamList_RewardOthers(rewards);
        string lvlUpParams = GetParamList_RewardLvlUp(rewards);
        string rankUpParams = GetParamList_RewardRankUp(rewards);
        if (otherParams != string.Empty)
        {
            param = param + ";" + otherParams;
            ZalreLiaManager.SendAnalyticsEvent("PVE_Fight_Reward_Others", param);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Fight_Reward_Others", param);
        }
        if (lvlUpParams != string.Empty)
        {
            expRewardParam = expRewardParam + ";" + lvlUpParams;
            ZalreLiaManager.SendAnalyticsEvent("PVE_Fight_Level_Up_Rewards", expRewardParam);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Fight_Level_Up_Rewards", expRewardParam);
        }
        if (rankUpParams != string.Empty)
        {
            gachaShardRewardParam = gachaShardRewardParam + ";" + rankUpParams;
            ZalreLiaManager.SendAnalyticsEvent("PVE_Fight_Rank_Up_Rewards", gachaShardRewardParam);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Fight_Rank_Up_Rewards", gachaShardRewardParam);
        }
    }
    /// <summary>
    /// Same three-family split as the fight reward. The prefix is built from the arguments as
    /// "SEO", season, "_EP", episode, then "|" and the eDifficulty name of difficultyIdx. For
    /// example, season 2, episode 5 starts with "SEO2_EP5|".
    /// </summary>
    public static void OnPVE_Episode_Reward(int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
    {
        if (BlockAllRGA)
        {
            return;
        }

        string param = "SEO" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        string expRewardParam = "SEO" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        string gachaShardRewardParam = "SEO" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        string otherParams = GetParamList_RewardOthers(rewards);
        string lvlUpParams = GetParamList_RewardLvlUp(rewards);
        string rankUpParams = GetParamList_RewardRankUp(rewards);
        if (otherParams != string.Empty)
        {
            param = param + ";" + otherParams;
            ZalreLiaManager.SendAnalyticsEvent("PVE_Episode_Reward_Others", param);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Episode_Reward_Others", param);
        }
        if (lvlUpParams != string.Empty)
        {
            expRewardParam = expRewardParam + ";" + lvlUpParams;
            ZalreLiaManager.SendAnalyticsEvent("PVE_Episode_Level_Up_Rewards", expRewardParam);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Episode_Level_Up_Rewards", expRewardParam);
        }
        if (rankUpParams != string.Empty)
        {
            gachaShardRewardParam = gachaShardRewardParam + ";" + rankUpParams;
            ZalreLiaManager.SendAnalyticsEvent("PVE_Episode_Rank_Up_Rewards", gachaShardRewardParam);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Episode_Rank_Up_Rewards", gachaShardRewardParam);
        }
    }

    /// <summary>
    /// Builds the episode-end event. A scan of the rewards sets isCurrencyReward if any currency
    /// item exists and sets _exp to the quantity of the last XP item in the list. Later XP items
    /// replace earlier ones.
    /// </summary>
    public static void OnPVE_Episode_End(int seasonIdx, int episodeIdx, int diffIdx, List<RewardItem> rewards)
    {
        if (BlockAllRGA)
        {
            return;
        }
        bool isCurrencyReward = false;
        int _exp = 0;
        for (int i = 0; i < rewards.Count; i++)
        {
            switch (rewards[i].ItemCat)
            {
                case eItemCategory.CURRENCY:
                    isCurrencyReward = true;
                    break;

                case eItemCategory.XP:
                    _exp = rewards[i].Quantity;
                    break;
            }
        }

        // Positional fields: the episode id with its difficulty, "Reward", four empty fields, XP
        // status, three empty fields, and SourceStr as the last field only when a currency item is
        // present.
        string param = GetCompleteParamString("SEO" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)diffIdx).ToString(),
                                                "Reward",
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                GetXPStatus(_exp),
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                (isCurrencyReward ? SourceStr : string.Empty));


        NorneRex.eCurrency CurrencyType = NorneRex.eCurrency.None;
        int quantity = -1;
        // Sends one PVE_Episode_End for each gold (None) or Cash currency item, with the currency
        // id, the quantity and the balance read at send time from GetGoldBalance or
        // GetCashBalance. A currency item of any other subtype sets isCurrencyReward but sends no
        // event here.
        foreach (RewardItem r in rewards)
        {
            if (r.ItemCat == eItemCategory.CURRENCY)
            {
                if (r.SubType1 == (int)NorneRex.eCurrency.Cash || r.SubType1 == (int)NorneRex.eCurrency.None)
                {
                    CurrencyType = (NorneRex.eCurrency)r.SubType1;
                    quantity = r.Quantity;

                    ZalreLiaManager.SendAnalyticsEvent("PVE_Episode_End", param, ((int)CurrencyType).ToString(), quantity.ToString(), (CurrencyType == NorneRex.eCurrency.None) ? (GetGoldBalance()) : (GetCashBalance()));
                    // The log call receives the currency's enum name, while the analytics event
                    // above receives its integer value.
                    PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Episode_End", param, CurrencyType.ToString(), quantity.ToString(), (CurrencyType == NorneRex.eCurrency.None) ? (GetGoldBalance()) : (GetCashBalance()));
                }
            }
        }

        // The plain event is sent only when the rewards contain no currency item at all.
        if (!isCurrencyReward)
        {
            ZalreLiaManager.SendAnalyticsEvent("PVE_Episode_End", param);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Episode_End", param);
        }
    }

    /// <summary>
    /// Same three-family reward split as the episode reward, under PVE_Season_* event names. The
    /// prefix still includes the episode index as well as the season.
    /// </summary>
    public static void OnPVE_Season_Reward(int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
    {
        if (BlockAllRGA)
        {
            return;
        }
        string param = "SEO" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        string expRewardParam = "SEO" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        string gachaShardRewardParam = "SEO" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        string otherParams = GetParamList_RewardOthers(rewards);
        string lvlUpParams = GetParamList_RewardLvlUp(rewards);
        string rankUpParams = GetParamList_RewardRankUp(rewards);
        if (otherParams != string.Empty)
        {
            param = param + ";" + otherParams;
            ZalreLiaManager.SendAnalyticsEvent("PVE_Season_Reward_Others", param);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Season_Reward_Others", param);
        }
        if (lvlUpParams != string.Empty)
        {
            expRewardParam = expRewardParam + ";" + lvlUpParams;
            ZalreLiaManager.SendAnalyticsEvent("PVE_Season_Level_Up_Rewards", expRewardParam);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Season_Level_Up_Rewards", expRewardParam);
        }
        if (rankUpParams != string.Empty)
        {
            gachaShardRewardParam = gachaShardRewardParam + ";" + rankUpParams;
            ZalreLiaManager.SendAnalyticsEvent("PVE_Season_Rank_Up_Rewards", gachaShardRewardParam);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Season_Rank_Up_Rewards", gachaShardRewardParam);
        }
    }
    /// <summary>
    /// Mirrors the episode-end logic under the PVE_Season_End name. It has the same XP scan,
    /// positional fields, one event per gold or cash item, and a plain event only when no currency
    /// item is present.
    /// </summary>
    public static void OnPVE_Season_End(int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
    {
        if (BlockAllRGA)
        {
            return;
        }
        bool isCurrencyReward = false;
        int _exp = 0;
        for (int i = 0; i < rewards.Count; i++)
        {
            switch (rewards[i].ItemCat)
            {
                case eItemCategory.CURRENCY:
                    isCurrencyReward = true;
                    break;

                case eItemCategory.XP:
                    _exp = rewards[i].Quantity;
                    break;
            }
        }

        string param = GetCompleteParamString("SEO" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString(),
                                                "Reward",
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                GetXPStatus(_exp),
                                                string.Empty,
                                                string.Empty,
                                                string.Empty,
                                                (isCurrencyReward ? SourceStr : string.Empty));

        NorneRex.eCurrency CurrencyType = NorneRex.eCurrency.None;
        int quantity = -1;
        foreach (RewardItem r in rewards)
        {
            if (r.ItemCat == eItemCategory.CURRENCY)
            {
                if (r.SubType1 == (int)NorneRex.eCurrency.Cash || r.SubType1 == (int)NorneRex.eCurrency.None)
                {
                    CurrencyType = (NorneRex.eCurrency)r.SubType1;
                    quantity = r.Quantity;

                    ZalreLiaManager.SendAnalyticsEvent("PVE_Season_End", param, ((int)CurrencyType).ToString(), quantity.ToString(), (CurrencyType == NorneRex.eCurrency.None) ? (GetGoldBalance()) : (GetCashBalance()));
                    PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Season_End", param, CurrencyType.ToString(), quantity.ToString(), (CurrencyType == NorneRex.eCurrency.None) ? (GetGoldBalance()) : (GetCashBalance()));
                }
            }
        }

        if (!isCurrencyReward)
        {
            ZalreLiaManager.SendAnalyticsEvent("PVE_Season_End", param);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Season_End", param);
        }
    }

    /// <summary>
    /// Reports the chosen rival and the other offered rivals as bar-separated ID and rarity pairs.
    /// With selectedIDX set, that entry becomes param3 and the first two other entries fill param1
    /// and param2; any further entries are ignored. Example: three entries with selectedIDX 1 give
    /// param3 = entry 1, param1 = entry 0, param2 = entry 2.
    /// </summary>
    public static void OnPVE_Select_Rival(List<SquadInfo> unwantedCharacterDetails, int selectedIDX = -1)
    {
        if (BlockAllRGA)
        {
            return;
        }
        int storyMode = GameManager.Instance.StoryModeMgr.StoryIndex;

        string param1 = string.Empty;
        string param2 = string.Empty;
        string param3 = string.Empty;

        // A null list leaves all three fields empty, and the event is still sent.
        if (unwantedCharacterDetails != null)
        {
            if (selectedIDX != -1)
            {
                for (int i = 0; i < unwantedCharacterDetails.Count; i++)
                {
                    if (selectedIDX == i)
                    {
                        param3 = GetBarSeperatorParam(unwantedCharacterDetails[i].ID.ToString(), unwantedCharacterDetails[i].Rarity.ToString());
                    }
                    else if (string.IsNullOrEmpty(param1))
                    {
                        param1 = GetBarSeperatorParam(unwantedCharacterDetails[i].ID.ToString(), unwantedCharacterDetails[i].Rarity.ToString());
                    }
                    else if (string.IsNullOrEmpty(param2))
                    {
                        param2 = GetBarSeperatorParam(unwantedCharacterDetails[i].ID.ToString(), unwantedCharacterDetails[i].Rarity.ToString());
                    }
                }
            }
            else
            {
                // With the default index of -1, entry 0 is reported as the selected rival and
                // param1 and param2 stay empty.
                param3 = GetBarSeperatorParam(unwantedCharacterDetails[0].ID.ToString(), unwantedCharacterDetails[0].Rarity.ToString());
            }
        }

        // The episode id comes from the progression data of the current story index and has no
        // difficulty part. Fields: id, selected rival, four empty fields, XP level, an empty
        // field, the two other rivals, and a final empty field.
        string param = GetCompleteParamString("SEO" + GameManager.Instance.ProgressionData.GetStoryModeData(storyMode).CurrentSeasonIndex + "_EP" + GameManager.Instance.ProgressionData.GetStoryModeData(storyMode).CurrentEpisodeIndex,
                                            param3,
                                            string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            string.Empty,
                                            GetXPLevel(),
                                            string.Empty,
                                            param1,
                                            param2,
                                            string.Empty);

        ZalreLiaManager.SendAnalyticsEvent("PVE_Select_Rival", param);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "PVE_Select_Rival", param);
    }
    #endregion PVE
} //class RGA
