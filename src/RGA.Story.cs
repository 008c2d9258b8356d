/*
 * Builds analytics events for story-mode play, season score submission and user-control status,
 * and sends each one through ZalreLia.ZalreLiaManager.SendAnalyticsEvent. Each public method reads
 * game state from GameManager.Instance and its own arguments and packs them into one string,
 * mostly through the eleven positional slots of GetCompleteParamString. It then echoes the same
 * arguments to PrintEventLogs, tagged with its own name. The story-mode and user-control methods
 * return at once while the shared BlockAllRGA flag is set. Events that carry coin or cash use a
 * longer SendAnalyticsEvent call that also takes currency type, amount and resulting balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public partial class RGA
{
    /// <summary>
    /// Reports a user-control status under the event name "Pirated_user". BLOCK and BYPASS share
    /// one branch that adds the rule text, while UNBLOCK sends only the status name. Any other enum
    /// value matches no case, so nothing is sent or logged.
    /// </summary>
    public static void HackerBlockCodeRGAEvents(eUserControlStatus _status, string _ruleInfo)
    {
        // While BlockAllRGA is set this returns before PrintEventLogs as well, so the event leaves
        // no local log either.
        if (BlockAllRGA)
            return;

        string message = string.Empty;
        switch (_status)
        {
            case eUserControlStatus.BLOCK:
            case eUserControlStatus.BYPASS:
                {
                    // Slot one holds the status name, such as "BLOCK". Slot two holds the rule
                    // text with its commas turned into bars, so "r1,r2" becomes "r1|r2". The other
                    // nine slots are empty.
                    message = GetCompleteParamString(_status.ToString(), GetBarSeparatedRuleString(_ruleInfo), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

                    ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Pirated_user", message);
                    // MethodBase.GetCurrentMethod().Name gives "HackerBlockCodeRGAEvents" here, so
                    // the local log names its source without a hard-coded string.
                    PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Pirated_user", message);
                }
                break;

            case eUserControlStatus.UNBLOCK:
                {
                    message = GetCompleteParamString(_status.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

                    ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Pirated_user", message);
                    PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Pirated_user", message);
                }
                break;
        }
    }

    /// <summary>
    /// Sends the "Respect" event. Unlike the other public methods in this file, it has no
    /// BlockAllRGA check, so it sends even while that flag is set.
    /// </summary>
    public static void OnSubmitSeasonScore(string mode, double score, double totalscore, string seasonID, bool isTeamSelect)
    {
        string message = string.Empty;
        if (isTeamSelect)
        {
            // Slot three joins season and total, so seasonID "3" with totalscore 1200 gives
            // "Season_3|1200". On the team-select path, slot four also carries the string from
            // GetTeamSelectString. double.ToString follows the current culture, so a fractional
            // score may show a comma as its decimal separator.
            message = GetCompleteParamString(mode, score.ToString(), "Season_" + seasonID + "|" + totalscore.ToString(), GetTeamSelectString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }
        else
        {
            message = GetCompleteParamString(mode, score.ToString(), "Season_" + seasonID + "|" + totalscore.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Respect", message);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "Respect", message);
    }

    /// <summary>
    /// Returns empty when the rule text is empty or only whitespace. Otherwise it swaps every comma
    /// for a bar in the untrimmed text, so " r1,r2 " becomes " r1|r2 ", spaces kept.
    /// </summary>
    static string GetBarSeparatedRuleString(string _ruleStr)
    {
        string retValue = string.Empty;

        if (!string.IsNullOrEmpty(_ruleStr.Trim()))
        {
            retValue = _ruleStr.Replace(',', '|');
        }

        return retValue;
    }

    #region Team Select at Mode Select Screen

    /// <summary>
    /// Reads the show type the player has selected on the team system, so GameManager.Instance and
    /// its player data must already exist. A SMACKDOWN selection gives "Team_Select_SD".
    /// </summary>
    static string GetTeamSelectString()
    {
        return "Team_Select_" + GetShowTypeString(GameManager.Instance.MyPlayerData.MyPlayerTeamSystem.GetMySelectedShowType());
    }

    /// <summary>
    /// Maps RAW to "RAW" and SMACKDOWN to "SD". Any other value falls through to the literal text
    /// "NULL", so the caller always gets a usable string, never a null reference.
    /// </summary>
    static string GetShowTypeString(eShowType _type)
    {
        string retValue = "NULL";

        switch (_type)
        {
            case eShowType.RAW:
                retValue = "RAW";
                break;
            case eShowType.SMACKDOWN:
                retValue = "SD";
                break;
            default:
                break;
        }

        return retValue;
    }

    #endregion

    #region New RGA Events and Modifications

    #region 1  On Node Selection

    //We need to log Matche reward that is nodeReward.ItemList here and also need to log an extra matchEnergy
    public static void OnSPveNodeSelection_EXT(Reward nodeReward, int TraverseEnergy, int a_nodeIndex)
    {
        // Reports a story node selection as SPVE_Node_Selection. Only the first item of the node
        // reward is looked at, and exactly one event goes out per call: either the currency form
        // or the plain form.
        if (BlockAllRGA)
            return;


        // Only the node index is given here. The other indices are passed as -1, the same way
        // every other caller in this file passes the values it does not have.
        string storyModeStatus = GetStoryModeStatus_Ext(string.Empty, a_nodeIndex, -1, -1, -1);

        string nodeRewardm = "";

        // Name and quantity come from the first reward item alone; later items never reach the
        // message. Slot three (nodeRewardm2) stays empty in every case.
        if (nodeReward != null && nodeReward.ItemList != null && nodeReward.ItemList.Count > 0)
            nodeRewardm = GetItemNameQty(nodeReward.ItemList[0]);

        string nodeRewardm2 = "";
        string rewardIdm = "";
        if (nodeReward != null
            && nodeReward.ItemList != null
            && nodeReward.ItemList.Count > 0
            )
        {
            // rewardIdm holds the enum name of the first item's category, not a numeric id.
            rewardIdm = nodeReward.ItemList[0].ItemCat.ToString();
        }


        // Slot ten packs traverse cost, current energy and maximum energy of the DEFAULT energy
        // mode. A cost of 5 with 20 of 30 energy gives "5|20|30".
        string message = GetCompleteParamString(storyModeStatus, nodeRewardm, nodeRewardm2, rewardIdm, string.Empty, string.Empty, GetXPLevel(),
            string.Empty, string.Empty, TraverseEnergy.ToString() + "|" + GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).EnergyLevel.ToString() + "|" + GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).MaxEnergyLevel.ToString(), string.Empty);




        // Both wallet balances are cast to int here. A coin or cash reward is then added on top,
        // and that sum is reported as the balance after the reward.
        int CashIndex = (int)GameManager.Instance.MyPlayerData.MyWallet.Cash;
        int CoinIndex = (int)GameManager.Instance.MyPlayerData.MyWallet.Coins;
        if (nodeReward != null
            && nodeReward.ItemList != null
            && nodeReward.ItemList.Count > 0)
        {
            // Takes the currency form only for a CURRENCY item whose SubType1 is 0 (added to
            // coins) or 1 (added to cash). Any other currency subtype falls through to the plain
            // event below.
            if (nodeReward.ItemList[0].ItemCat == eItemCategory.CURRENCY
                && (nodeReward.ItemList[0].SubType1 == 1
                    || nodeReward.ItemList[0].SubType1 == 0)
                )
            {
                int subType = nodeReward.ItemList[0].SubType1;
                // Worked case: with 500 coins and a first item of 50 coins (SubType1 0), CoinIndex
                // becomes 550, and that is sent as the resulting balance.
                if (subType == 0)
                    CoinIndex += nodeReward.ItemList[0].Quantity;

                if (subType == 1)
                    CashIndex += nodeReward.ItemList[0].Quantity;

                // The analytics call sends the subtype as a number, here "0" or "1", next to
                // quantity and balance. The message has SourceStr appended in this form only.
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Node_Selection",
                                                              message + SourceStr,
                                                              subType.ToString(),
                                                              nodeReward.ItemList[0].Quantity.ToString(),
                                                              (subType == 0) ? CoinIndex.ToString() : CashIndex.ToString()
                                                             );
                // The local log prints the NorneRex.eCurrency name cast from the subtype where
                // analytics gets the raw number, so the two records differ in that one field.
                PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Node_Selection",
                                                                    message + SourceStr,
                                                                   ((NorneRex.eCurrency)subType).ToString(),
                                                                    nodeReward.ItemList[0].Quantity.ToString(),
                                                                   (subType == 0) ? CoinIndex.ToString() : CashIndex.ToString()
                                                                   );
                // Returning here keeps the plain SPVE_Node_Selection event below from also being
                // sent for the same selection.
                return;
            }
        }
        // Reached when the reward is null or empty, or when its first item is not coin or cash.
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Node_Selection", message);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Node_Selection", message);
    }

    #endregion

    #region 2.A On Node Requirement

    /// <summary>
    /// Reports whether the given characters meet a node's entry rules, and lists each rule.
    /// a_episodeNode and its m_entryEligibility are read without null checks, so both must be set.
    /// </summary>
    public static void OnSPveNodeRequirement_EXT(EpisodeNode a_episodeNode, List<CharacterDetails> a_characters, int a_nodeIndex = -1)
    {
        if (BlockAllRGA)
            return;

        string sourceStr = string.Empty;
        string result = string.Empty;
        string storyModeStatus = GetStoryModeStatus_Ext(string.Empty, a_nodeIndex, -1, -1, -1);
        // valueStr is "Yes" or "No" from GetEligible. The reason text it writes to result does not
        // go into the message.
        string valueStr = a_episodeNode.m_entryEligibility.GetEligible(a_characters, true, out result) ? "Yes" : "No";

        // Slot order: status, eligibility, show types, genders, colors, characters, rarities,
        // overdrive rarities, then three empty slots. Each list goes through ListValuesToString
        // with "+" passed as its separator.
        sourceStr = GetCompleteParamString(storyModeStatus, valueStr, ListValuesToString<eShowType>(a_episodeNode.m_entryEligibility.showTypeList, "+"), ListValuesToString<eMoveGender>(a_episodeNode.m_entryEligibility.moveGender, "+"), ListValuesToString<eCharacterColors>(a_episodeNode.m_entryEligibility.colorList, "+"), ListValuesToString<eCharacterNames>(a_episodeNode.m_entryEligibility.characterList, "+"), ListValuesToString<eRarity>(a_episodeNode.m_entryEligibility.rarityList, "+"), ListValuesToString<eRarity>(a_episodeNode.m_entryEligibility.overDriveList, "+"), string.Empty, string.Empty, string.Empty);
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Node_Req", sourceStr);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Node_Req", sourceStr);
    }

    #endregion

    #region 2.B On Begin Episode

    /// <summary>
    /// Reports the start of an episode with one ";" section for each character slot of the current
    /// team, then XP status, episode name and an optional choice made after a rating mismatch.
    /// </summary>
    public static void OnSPveBeginEpisode_EXT(bool isRatingMismatch = false, bool editTeam = false, List<SquadInfo> squadInfo = null)
    {
        if (BlockAllRGA)
            return;

        string storyModeStatus = GetStoryModeStatus_Ext(string.Empty, -1, -1, -1, -1);

        CharacterDetails characterDetails = null;
        int squadCounter = 0;
        for (int i = 0; i < GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count; i++)
        {
            // A locked slot always adds "Locked" and never uses a squadInfo entry, so locked slots
            // do not move squadCounter.
            if (GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].IsUnlocked())
            {
                // Without editTeam, characters come from the team slots themselves, and an
                // unlocked slot with no character adds "Empty".
                if (!editTeam)
                {
                    characterDetails = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].GetCharacter();
                    if (characterDetails != null)
                    {
                        storyModeStatus += ";" + GetCharacterInfo(characterDetails);
                    }
                    else
                    {
                        storyModeStatus += ";Empty";
                    }
                }
                else
                {
                    // With editTeam, each unlocked slot takes the next squadInfo entry in order.
                    // Slots unlocked, locked, unlocked with a single entry give
                    // ";charA;Locked;Empty", and a null squadInfo makes every unlocked slot
                    // "Empty".
                    if (squadInfo != null && squadCounter < squadInfo.Count)
                    {
                        // The squad entry's ID and Rarity look up the owned character, and
                        // GetCharacterInfo formats the result.
                        storyModeStatus += ";" + GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(squadInfo[squadCounter].ID, squadInfo[squadCounter].Rarity));
                        squadCounter++;
                    }
                    else
                    {
                        storyModeStatus += ";Empty";
                    }
                }

            }
            else
            {
                storyModeStatus += ";Locked";
            }
        }
        // XP status is always built with 0 earned. The last section is added only on a rating
        // mismatch: a mismatch without editTeam ends in ";<episode name>;Continue", with editTeam
        // in ";Edit_Team".
        storyModeStatus = storyModeStatus + ";" + GetXPStatus(0) + ";" + GameManager.Instance.CurrentEpisode.m_episodeName + ((isRatingMismatch) ? ";" + ((editTeam) ? "Edit_Team" : "Continue") : string.Empty);




        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Begin_Episode", storyModeStatus);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Begin_Episode", storyModeStatus);
    }
    #endregion

    #region 2.BA On Fight Start
    public static void OnSpveFightStart_EXT()
    {
        if (BlockAllRGA)
            return;

        #region Player Init
        List<CharacterDetails> playerCharDetailList = new List<CharacterDetails>();
        // Tag-team members whose CharacterDetails is null are skipped, so list positions count
        // only real characters.
        foreach (TagPlayer player in GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList)
        {
            if (player.CharacterDetails != null)
                playerCharDetailList.Add(player.CharacterDetails);
        }

        List<CharacterDetails> opponentCharDetailList = new List<CharacterDetails>();
        foreach (TagPlayer player in GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList)
        {
            if (player.CharacterDetails != null)
                opponentCharDetailList.Add(player.CharacterDetails);
        }
        #endregion

        #region Get Info

        // With no current story episode node, the method returns after building the team lists and
        // sends nothing.
        EpisodeNode epNode = GetStoryEpisodeNode();
        if (epNode == null)
            return;
        bool isSynergyActive = false;

        // Index 0 is read without a count check, so the player team must hold at least one
        // character with details. In a solo fight playerChar2 is null when passed to
        // GetSynergyStatus.
        CharacterDetails playerChar1 = playerCharDetailList[0];
        CharacterDetails playerChar2 = (playerCharDetailList.Count > 1) ? playerCharDetailList[1] : null;

        // Synergy counts as active if either of the first two player characters reports it; a
        // third character is not checked.
        isSynergyActive |= GetSynergyStatus(playerChar1);
        isSynergyActive |= GetSynergyStatus(playerChar2);

        List<eBoostID> playerActiveBoosts = new List<eBoostID>();
        // Boosts are read from m_ActiveBoostCollection, keyed by boost type. Null values are
        // skipped, so the list holds at most one boost id per type.
        Dictionary<eBoostType, OwnedBoostInfo> playerActiveBoostDictionary = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.m_ActiveBoostCollection;
        foreach (KeyValuePair<eBoostType, OwnedBoostInfo> pair in playerActiveBoostDictionary)
        {
            if (pair.Value != null)
            {
                playerActiveBoosts.Add(pair.Value.m_eBoostID);
            }
        }
        string playerActiveBoostsInString = string.Empty;
        // Boost ids are joined with "|" and no trailing bar, so two boosts give "A|B" and none
        // gives an empty string.
        for (int i = 0; i < playerActiveBoosts.Count; i++)
        {
            playerActiveBoostsInString += playerActiveBoosts[i].ToString();
            if (i < playerActiveBoosts.Count - 1)
                playerActiveBoostsInString += "|";
        }

        // Behaviour of the first opponent of the current fight, plus "|" and the second opponent's
        // only when more than one opponent has details. The solo profile on the next line follows
        // the same rule with m_aiDifficulty.
        string opponentBehaviourType = GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0).m_aiBehaviour.ToString() + (opponentCharDetailList.Count > 1 ? ("|" + GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 1).m_aiBehaviour.ToString()) : string.Empty);

        string opponentSoloProfile = GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0).m_aiDifficulty.ToString() + (opponentCharDetailList.Count > 1 ? ("|" + GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 1).m_aiDifficulty.ToString()) : string.Empty);

        string storyModeStatus = GetStoryModeStatus_Ext(string.Empty, -1, -1, -1, -1);
        // Up to three characters per side go to GetCharacterInfo, and missing positions are passed
        // as null.
        string playerStr1 = GetCharacterInfo(playerCharDetailList[0], playerCharDetailList.Count >= 2 ? playerCharDetailList[1] : null, playerCharDetailList.Count >= 3 ? playerCharDetailList[2] : null);
        string playerStr2 = GetCharacterInfo(opponentCharDetailList[0], opponentCharDetailList.Count >= 2 ? opponentCharDetailList[1] : null, opponentCharDetailList.Count >= 3 ? opponentCharDetailList[2] : null);
        string playerStr3 = string.Empty;
        string playerStr4 = opponentBehaviourType;
        string playerStr5 = opponentSoloProfile;
        string playerStr6 = GetXPStatus(0);
        string playerStr7 = isSynergyActive ? "Yes" : "No";
        string playerStr8 = playerActiveBoostsInString;
        #endregion

        // Slot four (playerStr3) is always empty. Slot ten is "current|max" of DEFAULT mode
        // energy, such as "20|30".
        string message = GetCompleteParamString(storyModeStatus, playerStr1, playerStr2, playerStr3, playerStr4, playerStr5, playerStr6, playerStr7, playerStr8, GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).EnergyLevel.ToString() + "|" + GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).MaxEnergyLevel.ToString(), string.Empty);

        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Fight_Start", message);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Fight_Start", message);
    }
    #endregion

    #region 2.C On Exit
    /// <summary>
    /// Reports leaving an episode without GetCompleteParamString: the message is the status, ";"
    /// and a choice. With no exit attempt the message ends in a bare ";". A pop-up exit adds "Yes"
    /// and any other attempt adds "Cancel".
    /// </summary>
    public static void OnSPVE_Exit_Episode_EXT(bool attemptExitEpisode, bool hasExitEpisodeFromPopUp)
    {
        if (BlockAllRGA)
            return;

        string valueStr2 = ";";
        string storyModeStatus = GetStoryModeStatus_Ext(string.Empty, -1, -1, -1, -1);
        string valueStr1 = attemptExitEpisode ? (hasExitEpisodeFromPopUp ? "Yes" : "Cancel") : string.Empty;
        string message = storyModeStatus + valueStr2 + valueStr1;
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Exit_Episode", message);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Exit_Episode", message);
    }
    #endregion

    #region 2.D On Fight End
    /// <summary>
    /// Reports the end of a fight. It counts rewards and XP, adds belt bonuses, builds one message,
    /// then sends one currency event each for coins and cash when the amount is positive, or a
    /// single plain event otherwise.
    /// </summary>
    public static void OnSPVE_FightEnd_EXT(Reward reward, Reward beltReward, bool fightWon, bool fightQuit, float a_fightTime, float a_fightShards, int _FightNodeIndex, int _EpisodeIndex, int _SeasonIndex, int _difficultyIndex, long _goldBefore, long _cashBefore)
    {
        if (BlockAllRGA)
            return;


        bool isBeltActive = false;


        // reward is read without a null check and must be set. Its ItemList goes through
        // Utility.GenerateValidRewardList before anything is counted.
        List<RewardItem> allRewards = Utility.GenerateValidRewardList(reward.ItemList);
        List<RewardItem> beltRewards = null;

        // The belt counts only when a bonus exists, its list is non-empty and HasValidBelt allows
        // STORY_MODE. beltReward is read only in that case, so it may be null otherwise.
        if (GameManager.Instance.MyPlayerData.ActiveBeltBonus != null
            && GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList != null
            && GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0
            && GameManager.Instance.MyPlayerData.ActiveBeltBonus.HasValidBelt(eGameMode.STORY_MODE))
        {
            isBeltActive = true;
            beltRewards = Utility.GenerateValidRewardList(beltReward.ItemList);
        }

        // xpEarned sums XP quantities from both lists, while rewardAmount counts entries of every
        // category. Three base items with 40 XP plus one belt item of 10 XP give xpEarned 50 and
        // rewardAmount 4.
        int xpEarned = 0;
        int rewardAmount = 0;

        if (allRewards != null)
        {
            for (int i = 0; i < allRewards.Count; i++)
            {
                if (allRewards[i].ItemCat == eItemCategory.XP)
                {
                    xpEarned += allRewards[i].Quantity;
                }
                rewardAmount++;
            }
        }



        if (beltRewards != null)
        {
            for (int i = 0; i < beltRewards.Count; i++)
            {
                if (beltRewards[i].ItemCat == eItemCategory.XP)
                {
                    xpEarned += beltRewards[i].Quantity;
                }
                rewardAmount++;
            }
        }

        #region Character info
        bool isSynergyActive = false;
        CharacterDetails playerChar1 = null;
        CharacterDetails playerChar2 = null;
        CharacterDetails playerChar3 = null;

        CharacterDetails opponentChar1 = null;
        CharacterDetails opponentChar2 = null;
        CharacterDetails opponentChar3 = null;


        TagTeam playerTeam = GameManager.Instance.MyTagManager.PlayerTagTeam;
        TagTeam opponentTeam = GameManager.Instance.MyTagManager.OpponentTagTeam;


        // The first member of each team is read without a count check, so both teams must have at
        // least one member.
        playerChar1 = playerTeam.PlayerList[0].CharacterDetails;
        opponentChar1 = opponentTeam.PlayerList[0].CharacterDetails;

        // Second and third characters are read only when the team is that large; otherwise they
        // stay null and are passed on as null.
        if (playerTeam.PlayerList.Count >= 2)
        {
            playerChar2 = playerTeam.PlayerList[1].CharacterDetails;

            if (playerTeam.PlayerList.Count > 2)
            {
                playerChar3 = playerTeam.PlayerList[2].CharacterDetails;

            }
        }
        if (opponentTeam.PlayerList.Count >= 2)
        {
            opponentChar2 = opponentTeam.PlayerList[1].CharacterDetails;

            if (opponentTeam.PlayerList.Count > 2)
            {
                opponentChar3 = opponentTeam.PlayerList[2].CharacterDetails;

            }
        }

        isSynergyActive |= GetSynergyStatus(playerChar1);
        isSynergyActive |= GetSynergyStatus(playerChar2);
        #endregion

        // Shards show "0" on a quit or a loss, whatever a_fightShards holds.
        string store_shard = fightQuit || !fightWon ? "0" : a_fightShards.ToString();

        string storyModeStatus = GetStoryModeStatus_Ext(string.Empty, _FightNodeIndex, _EpisodeIndex, _SeasonIndex, _difficultyIndex);
        // Slots: status, player side, opponent side, reward count ("0" on loss), "Quit", "Win" or
        // "Loss" (quit wins out), fight time in minutes (90 seconds gives 1.5), XP, synergy, belt
        // count with belt state, then "STORY", fight shards and the STORY_SHARDS inventory total
        // nested through GetBarSeperatorParam.
        string message = GetCompleteParamString(storyModeStatus, GetCharacterInfo(playerChar1, playerChar2, playerChar3), GetCharacterInfo(opponentChar1, opponentChar2, opponentChar3), fightWon ? rewardAmount.ToString() : "0", fightQuit ? "Quit" : (fightWon ? "Win" : "Loss"), (a_fightTime / 60f).ToString(), fightWon ? GetXPStatus(xpEarned) : GetXPStatus(0),
                                                                                        BoolEvaluator(isSynergyActive), GetBarSeperatorParam(GetBeltBonusCount(), BoolEvaluator(isBeltActive)), GetBarSeperatorParam(GetBarSeperatorParam("STORY", store_shard), GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.STORY_SHARDS).ToString()), string.Empty);
        int coinRewardAmount = 0;
        int cashRewardAmount = 0;

        // Balances start from the caller's _goldBefore and _cashBefore, not the wallet. The
        // reported balance is that value plus the computed reward.
        long coinAva = _goldBefore;
        long cashAva = _cashBefore;

        if (fightWon)
        {
            // Only the first coin item (CURRENCY, SubType1 0) of the base list counts; further
            // coin items are ignored.
            List<RewardItem> coinRewardList = allRewards.Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == 0).ToList();
            if (coinRewardList != null && coinRewardList.Count > 0)
                coinRewardAmount = coinRewardList[0].Quantity;
            else
                coinRewardAmount = 0;
            if (isBeltActive)
            {
                // The multiplier scales only the base amount, truncated to int, before the first
                // belt coin item is added. Base 100 with multiplier 1.5 and belt coins 20 gives
                // 150 + 20 = 170.
                coinRewardAmount = (int)(coinRewardAmount * GameManager.Instance.MyPlayerData.ActiveBeltBonus.GetMultiplier());
                List<RewardItem> beltCoinList = beltRewards.Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == 0).ToList();
                if (beltCoinList != null && beltCoinList.Count > 0)
                    coinRewardAmount += beltCoinList[0].Quantity;
            }




            // Cash uses SubType1 1 and the same steps as coins: first item only, multiplier, then
            // the first belt cash item.
            List<RewardItem> cashRewardList = allRewards.Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == 1).ToList();
            if (cashRewardList != null && cashRewardList.Count > 0)
                cashRewardAmount = cashRewardList[0].Quantity;
            else
                cashRewardAmount = 0;
            if (isBeltActive)
            {
                cashRewardAmount = (int)(cashRewardAmount * GameManager.Instance.MyPlayerData.ActiveBeltBonus.GetMultiplier());
                List<RewardItem> beltCashList = beltRewards.Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == 1).ToList();
                if (beltCashList != null && beltCashList.Count > 0)
                    cashRewardAmount += beltCashList[0].Quantity;
            }


            // Coins and cash are reported as separate events with the same message. A win paying
            // both sends two SPVE_Fight_End events.
            if (coinRewardAmount > 0)
            {
                coinAva += coinRewardAmount;
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Fight_End",
                                                                message + SourceStr,
                                                                ((int)NorneRex.eCurrency.COINS).ToString(),
                                                                coinRewardAmount.ToString(),
                                                                coinAva.ToString());
                PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Fight_End",
                                                                message + SourceStr,
                                                                ((int)NorneRex.eCurrency.COINS).ToString(),
                                                                coinRewardAmount.ToString(),
                                                                coinAva.ToString());
            }

            if (cashRewardAmount > 0)
            {
                cashAva += cashRewardAmount;
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Fight_End",
                                                               message + SourceStr,
                                                                ((int)NorneRex.eCurrency.CASH).ToString(),
                                                                cashRewardAmount.ToString(),
                                                                cashAva.ToString());
                PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Fight_End",
                                                               message + SourceStr,
                                                                ((int)NorneRex.eCurrency.CASH).ToString(),
                                                                cashRewardAmount.ToString(),
                                                                cashAva.ToString());
            }

            // A win with no positive coin or cash still sends one plain event, so every win is
            // reported at least once.
            if (coinRewardAmount <= 0 && cashRewardAmount <= 0)
            {
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Fight_End", message);
                PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Fight_End", message);
            }
        }
        else
        {
            // When fightWon is false, only the plain event is sent, with no currency data.
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Fight_End", message);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Fight_End", message);
        }

    }
    #endregion

    #region 3.A On Fight Reward
    /// <summary>
    /// Splits one list of fight rewards into three groups through the helper methods. Each
    /// non-empty group is sent as its own event after the shared story status, so one call sends
    /// zero to three events.
    /// </summary>
    public static void OnSpveFightReward_EXT(List<RewardItem> rewards)
    {
        if (BlockAllRGA)
            return;

        // All three status strings are built with the same -1 indices and start out equal. Each
        // gets only its own group appended.
        string storyModeStatus = GetStoryModeStatus_Ext(string.Empty, -1, -1, -1, -1);
        string storyModeStatus2 = GetStoryModeStatus_Ext(string.Empty, -1, -1, -1, -1);
        string storyModeStatus3 = GetStoryModeStatus_Ext(string.Empty, -1, -1, -1, -1);

        string others = GetParamList_RewardOthers(rewards);
        string lvllup = GetParamList_RewardLvlUp(rewards);
        string rankup = GetParamList_RewardRankUp(rewards);

        // An empty group sends nothing and leaves no local log either.
        if (others != string.Empty)
        {
            storyModeStatus += ";";
            storyModeStatus += others;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Fight_Reward_Others", storyModeStatus);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Fight_Reward_Others", storyModeStatus);
        }

        if (lvllup != string.Empty)
        {
            storyModeStatus2 += ";";
            storyModeStatus2 += lvllup;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Fight_Level_Up_Rewards", storyModeStatus2);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Fight_Level_Up_Rewards", storyModeStatus2);
        }


        if (rankup != string.Empty)
        {
            storyModeStatus3 += ";";
            storyModeStatus3 += rankup;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Fight_Rank_Up_Rewards", storyModeStatus3);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Fight_Rank_Up_Rewards", storyModeStatus3);
        }

    }
    #endregion

    #region 4.A On Episode Reward
    /// <summary>
    /// Builds the episode status from its arguments instead of GetStoryModeStatus_Ext:
    /// "T&lt;story&gt;_ACT&lt;season&gt;_EP&lt;episode&gt;|&lt;difficulty&gt;", with "Default" when
    /// StoryIndex is negative. StoryIndex 2, season 1, episode 4 gives "T2_ACT1_EP4|" plus the
    /// eDifficulty name.
    /// </summary>
    public static void OnSPVE_Episode_Reward_EXT(int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
    {
        if (BlockAllRGA)
            return;

        // If difficultyIdx matches no named eDifficulty value, the enum's ToString gives the bare
        // number instead of a name.
        string storyModeStatus = "T" + (GameManager.Instance.StoryModeMgr.StoryIndex >= 0 ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        string storyModeStatus2 = "T" + (GameManager.Instance.StoryModeMgr.StoryIndex >= 0 ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        string storyModeStatus3 = "T" + (GameManager.Instance.StoryModeMgr.StoryIndex >= 0 ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        // The same three helpers as the fight reward method split the list, and each non-empty
        // group becomes its own event.
        string others = GetParamList_RewardOthers(rewards);
        string lvllup = GetParamList_RewardLvlUp(rewards);
        string rankup = GetParamList_RewardRankUp(rewards);

        if (others != string.Empty)
        {
            storyModeStatus += ";";
            storyModeStatus += others;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Episode_Reward_Others", storyModeStatus);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Episode_Reward_Others", storyModeStatus);
        }

        if (lvllup != string.Empty)
        {
            storyModeStatus2 += ";";
            storyModeStatus2 += lvllup;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Episode_Level_Up_Rewards", storyModeStatus2);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Episode_Level_Up_Rewards", storyModeStatus2);
        }


        if (rankup != string.Empty)
        {
            storyModeStatus3 += ";";
            storyModeStatus3 += rankup;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Episode_Rank_Up_Rewards", storyModeStatus3);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Episode_Rank_Up_Rewards", storyModeStatus3);
        }
    }
    #endregion

    #region 4.DA On Ultimate Reward
    /// <summary>
    /// Same steps and status format as OnSPVE_Episode_Reward_EXT. Only the event names differ: each
    /// carries "Episode_100", so these rewards can be told apart from regular episode rewards.
    /// </summary>
    public static void OnSPVE_Episode_100_Reward_EXT(int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
    {
        if (BlockAllRGA)
            return;

        string storyModeStatus = "T" + (GameManager.Instance.StoryModeMgr.StoryIndex >= 0 ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        string storyModeStatus2 = "T" + (GameManager.Instance.StoryModeMgr.StoryIndex >= 0 ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        string storyModeStatus3 = "T" + (GameManager.Instance.StoryModeMgr.StoryIndex >= 0 ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + ((eDifficulty)difficultyIdx).ToString();
        // Each group sends at most one event, so a reward list with no level-up or rank-up items
        // sends only the Others event.
        string others = GetParamList_RewardOthers(rewards);
        string lvllup = GetParamList_RewardLvlUp(rewards);
        string rankup = GetParamList_RewardRankUp(rewards);

        if (others != string.Empty)
        {
            storyModeStatus += ";";
            storyModeStatus += others;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Episode_100_Reward_Others", storyModeStatus);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Episode_100_Reward_Others", storyModeStatus);
        }

        if (lvllup != string.Empty)
        {
            storyModeStatus2 += ";";
            storyModeStatus2 += lvllup;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Episode_100_Level_Up_Rewards", storyModeStatus2);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Episode_100_Level_Up_Rewards", storyModeStatus2);
        }


        if (rankup != string.Empty)
        {
            storyModeStatus3 += ";";
            storyModeStatus3 += rankup;
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Episode_100_Rank_Up_Rewards", storyModeStatus3);
            PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Episode_100_Rank_Up_Rewards", storyModeStatus3);
        }
    }
    #endregion

    #endregion
}
