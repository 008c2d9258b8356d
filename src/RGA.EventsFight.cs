/*
 * Builds analytics events for the PvE event flow: node selection, node entry requirements, event
 * begin, fight start and fight end. Each method returns at once when BlockAllRGA is set. Otherwise
 * it reads the live state from GameManager, packs it into delimited strings with
 * GetCompleteParamString and helpers such as GetPvEEventModeStatus, sends it through
 * ZalreLia.ZalreLiaManager.SendAnalyticsEvent and repeats it to PrintEventLogs. When a Gold or
 * Cash amount is involved, the currency overload is used with type, amount and balance. Nothing is
 * cached here, so each method must be called while the event, node and fight it reports on are
 * still current in GameManager.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using TapjoyUnity;
public partial class RGA
{
    /// <summary>
    /// Reports a node choice. Only the first reward item is inspected: it supplies the XP amount
    /// when it is XP, or the currency type and amount when it is Gold or Cash.
    /// </summary>
    public static void OnEvents_Node_Selection(Reward reward, int currNodeIdx = -1, int TraverseEnergy = 1)
    {
        if (BlockAllRGA) return;

        int xpEarned = 0;
        // A null reward, a null ItemList or an empty list leaves xpItem null, so the item name and
        // category fields become empty strings and XP status is taken for 0.
        RewardItem xpItem = (reward != null && reward.ItemList != null && reward.ItemList.Count > 0) ? reward.ItemList[0] : null;
        // xpEarned stays 0 unless the first item is in the XP category. It only feeds GetXPStatus.
        if (xpItem != null && xpItem.ItemCat == eItemCategory.XP)
            xpEarned = xpItem.Quantity;

        // Stays empty when there is no current event or it has no GroupInfo.
        string sEventGId = string.Empty;
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.GroupInfo != null)
            sEventGId = GameManager.Instance.CurrentEvent.GroupInfo.id;

        string eventModeParam = GetPvEEventModeStatus(string.Empty, currNodeIdx);

        string strItemName = (xpItem != null) ? GetItemNameQty(xpItem) : string.Empty;

        // "-1" marks that there is no current event.
        string mileStone = (GameManager.Instance.CurrentEvent != null) ? GameManager.Instance.CurrentEvent.milestoneRank.ToString() : "-1";

        // The tenth field packs traversal cost, current default-mode energy and max default-mode
        // energy with "|". For example, TraverseEnergy 1 with 7 of 30 energy gives "1|7|30". The
        // fifth field is the player's event shard count and the sixth is a fixed "0".
        string eventCompParam = GetCompleteParamString(eventModeParam, strItemName, mileStone, (xpItem != null) ? xpItem.ItemCat.ToString() : string.Empty, GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.EVENT_SHARDS).ToString(), "0", GetXPStatus(xpEarned), sEventGId, string.Empty, TraverseEnergy.ToString()+"|"+GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).EnergyLevel.ToString()+"|"+ GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).MaxEnergyLevel.ToString(), string.Empty);

        // For team-select events the payload is rebuilt and replaces the one above. The only
        // different argument is the ninth field, which carries GetTeamSelectString() instead of an
        // empty string.
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
        {
            string eventModeParamTeam = GetPvEEventModeStatus(string.Empty, currNodeIdx);

            string strItemNameTeam = (xpItem != null) ? GetItemNameQty(xpItem) : string.Empty;

            string mileStoneTeam = (GameManager.Instance.CurrentEvent != null) ? GameManager.Instance.CurrentEvent.milestoneRank.ToString() : "-1";

            eventCompParam = GetCompleteParamString(eventModeParamTeam, strItemNameTeam, mileStoneTeam, (xpItem != null) ? xpItem.ItemCat.ToString() : string.Empty, GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.EVENT_SHARDS).ToString(), "0", GetXPStatus(xpEarned), sEventGId, GetTeamSelectString(), TraverseEnergy.ToString() + "|" + GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).EnergyLevel.ToString() + "|" + GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).MaxEnergyLevel.ToString(), string.Empty);
        }
        // A currency item takes the currency path only for Gold or Cash. Any other currency
        // subtype falls through to the plain event below.
        if (xpItem != null && xpItem.ItemCat == eItemCategory.CURRENCY)
        {
            if (xpItem.SubType1 == ((int)NorneRex.eCurrency.Gold) || xpItem.SubType1 == ((int)NorneRex.eCurrency.Cash))
            {
                int val1 = xpItem.SubType1;
                int val2 = xpItem.Quantity;
                // The currency overload sends the subtype as its int value, the quantity, and the
                // balance of the matching currency. RGA.SourceStr is appended straight to the
                // payload with no separator.
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Node_Selection", (eventCompParam + RGA.SourceStr), val1.ToString(), val2.ToString(), (val1 == ((int)NorneRex.eCurrency.Gold)) ? GetGoldBalance() : GetCashBalance());
                // The log shows the currency enum name, while the analytics call above sends its
                // numeric value.
                PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Events_Node_Selection", (eventCompParam + RGA.SourceStr), ((NorneRex.eCurrency)val1).ToString(), val2.ToString(), (val1 == ((int)NorneRex.eCurrency.Gold)) ? GetGoldBalance() : GetCashBalance());
                // Returning here keeps the plain Events_Node_Selection from also being sent, so
                // one call produces exactly one event.
                return;
            }

        }
        // Used when there is no reward item, when the item is not currency, or when it is a
        // currency other than Gold or Cash.
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Node_Selection", eventCompParam);
        PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Events_Node_Selection", eventCompParam);
    }


    /// <summary>
    /// Reports whether the given characters meet a node's entry eligibility, along with the node's
    /// restriction lists. Unlike the other methods it sends no currency data.
    /// </summary>
    public static void OnEvents_Node_Requirement(EpisodeNode a_episodeNode, List<CharacterDetails> a_characters, int currNodeIdx = -1)
    {
        if (BlockAllRGA) return;

        string eventCompParam = string.Empty;

        string reason = string.Empty;
        // The out reason is not used. Only the boolean result is logged, as "Yes" or "No".
        string sGenderEligibility = (a_episodeNode.m_entryEligibility.GetEligible(a_characters, true, out reason)) ? "Yes" : "No";
        string eventModeParam = GetPvEEventModeStatus(string.Empty, currNodeIdx);

        // Each restriction list is joined with "+" through ListValuesToString. The field order is
        // mode, eligibility, show types, move gender, colours, character names, rarity and
        // overdrive rarity, followed by three empty fields.
        eventCompParam = GetCompleteParamString(eventModeParam, sGenderEligibility, ListValuesToString<eShowType>(a_episodeNode.m_entryEligibility.showTypeList, "+"), ListValuesToString<eMoveGender>(a_episodeNode.m_entryEligibility.moveGender, "+"), ListValuesToString<eCharacterColors>(a_episodeNode.m_entryEligibility.colorList, "+"), ListValuesToString<eCharacterNames>(a_episodeNode.m_entryEligibility.characterList, "+"), ListValuesToString<eRarity>(a_episodeNode.m_entryEligibility.rarityList, "+"), ListValuesToString<eRarity>(a_episodeNode.m_entryEligibility.overDriveList, "+"), string.Empty, string.Empty, string.Empty);

        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Node_Req", eventCompParam);
        PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Events_Node_Req", eventCompParam);
    }


    /// <summary>
    /// Reports the start of an event. The restriction data comes from the passed EventData when
    /// given, otherwise from GameManager.Instance.CurrentEvent. Events_Begin is always sent;
    /// Events_Begin_Loc is sent as well when the mode has location eligibility.
    /// </summary>
    public static void OnEventsBegin(bool conditionMet, string Replayable, EventData data = null, NorneRex.eCurrency currType = NorneRex.eCurrency.None, float currVal = -1f)
    {
        if (BlockAllRGA) return;

        string sEventEligibility = string.Empty;
        string sEventLocEligibility = string.Empty;
        ModeData eventModeDatetoUse = null;
        // The current event is used only when data is null. If data is given but its modeData is
        // null, neither branch runs: eligibility stays empty and no location event follows.
        if (data == null && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.modeData != null)
        {
            if (GameManager.Instance.CurrentEvent.modeData.colorList != null && GameManager.Instance.CurrentEvent.modeData.colorList.Count > 0)
            {
                // Sections are added in a fixed order: CLASS, RARITY, OVERDRIVE, SHOWTYPE, then
                // the team string, with "|" between values and "||" before each later section. For
                // example, colours A, B and rarity C give "CLASS|A|B||RARITY|C".
                sEventEligibility = "CLASS";
                foreach (eCharacterColors eCharColor in GameManager.Instance.CurrentEvent.modeData.colorList)
                    sEventEligibility += "|" + eCharColor.ToString();
            }

            if (GameManager.Instance.CurrentEvent.modeData.rarityList != null && GameManager.Instance.CurrentEvent.modeData.rarityList.Count > 0)
            {
                // This appends to the string, so when there is no colour list the result begins
                // with "||RARITY" rather than "RARITY".
                sEventEligibility += "||RARITY";
                foreach (eRarity rarity in GameManager.Instance.CurrentEvent.modeData.rarityList)
                    sEventEligibility += "|" + rarity.ToString();
            }

            if (GameManager.Instance.CurrentEvent.modeData.overDriveList != null && GameManager.Instance.CurrentEvent.modeData.overDriveList.Count > 0)
            {
                sEventEligibility += "||OVERDRIVE";
                foreach (eRarity rarity in GameManager.Instance.CurrentEvent.modeData.overDriveList)
                    sEventEligibility += "|" + rarity.ToString();
            }

            if (GameManager.Instance.CurrentEvent.modeData.showTypeList != null && GameManager.Instance.CurrentEvent.modeData.showTypeList.Count > 0)
            {
                sEventEligibility += "||SHOWTYPE";
                foreach (eShowType showType in GameManager.Instance.CurrentEvent.modeData.showTypeList)
                    sEventEligibility += "|" + showType.ToString();
            }

            if (GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                // For team-select events the team description becomes the last "||" section.
                sEventEligibility += "||" + GetTeamSelectString();
            }

            eventModeDatetoUse = GameManager.Instance.CurrentEvent.modeData;
        }
        else if (data != null && data.modeData != null)
        {
            // Same section layout as the branch above, but read from the passed data.
            if (data.modeData.colorList != null && data.modeData.colorList.Count > 0)
            {
                sEventEligibility = "CLASS";
                foreach (eCharacterColors eCharColor in data.modeData.colorList)
                    sEventEligibility += "|" + eCharColor.ToString();
            }

            if (data.modeData.rarityList != null && data.modeData.rarityList.Count > 0)
            {
                sEventEligibility += "||RARITY";
                foreach (eRarity rarity in data.modeData.rarityList)
                    sEventEligibility += "|" + rarity.ToString();
            }

            if (data.modeData.overDriveList != null && data.modeData.overDriveList.Count > 0)
            {
                sEventEligibility += "||OVERDRIVE";
                foreach (eRarity rarity in data.modeData.overDriveList)
                    sEventEligibility += "|" + rarity.ToString();
            }

            if (data.modeData.showTypeList != null && data.modeData.showTypeList.Count > 0)
            {
                sEventEligibility += "||SHOWTYPE";
                foreach (eShowType showType in data.modeData.showTypeList)
                    sEventEligibility += "|" + showType.ToString();
            }
            if (data.IsTeamSelect)
            {
                sEventEligibility += "||" + GetTeamSelectString();
            }
            eventModeDatetoUse = data.modeData;
        }
        // This default mode string is used only without data. With data it is replaced below by
        // "EV" plus league id and name.
        string eventModeParam = GetPvEEventModeStatus(string.Empty, -1);
        string currEvtType = string.Empty;

        // The event type is the league name, and passed data takes precedence over the current
        // event. It stays empty when neither is available.
        if (data != null)
            currEvtType = data.league.name;
        else if (GameManager.Instance.CurrentEvent != null)
            currEvtType = GameManager.Instance.CurrentEvent.league.name;

        // For example, league id 3 named "X" gives "EV3_X".
        if (data != null)
            eventModeParam = "EV" + data.league.id + "_" + currEvtType;

        // The location record always has ten semicolon-separated fields: mode, longitude,
        // latitude, radius, then six empty fields. The team-select variants below put the team
        // string in the ninth field instead.
        if (eventModeDatetoUse != null && eventModeDatetoUse.GetEligibilityLocation())
        {
            sEventLocEligibility = eventModeParam + ";" + eventModeDatetoUse.longitude + ";" + eventModeDatetoUse.latitude + ";" + eventModeDatetoUse.radius + ";;;;;;";
            // The team-select check follows the same source choice as above, so the current event
            // is checked only when data is null.
            if (data == null && GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
            {
                sEventLocEligibility = eventModeParam + ";" + eventModeDatetoUse.longitude + ";" + eventModeDatetoUse.latitude + ";" + eventModeDatetoUse.radius + ";;;;;" + GetTeamSelectString()+ ";";

            }
            else if (data != null && data.IsTeamSelect)
            {
                sEventLocEligibility = eventModeParam + ";" + eventModeDatetoUse.longitude + ";" + eventModeDatetoUse.latitude + ";" + eventModeDatetoUse.radius + ";;;;;" + GetTeamSelectString() + ";";
            }
        }
        CharacterDetails tempCharDetails = null;

        // Adds one field per team slot: character info for an unlocked slot holding a character,
        // "Empty" for an unlocked empty slot, and "Locked" otherwise. For example, three slots
        // with the second locked give ";info;Locked;info".
        for (int i = 0; i < GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots.Count; i++)
        {
            if (GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].IsUnlocked())
            {
                tempCharDetails = GameManager.Instance.MyPlayerData.CurrentTeam.CharacterSlots[i].GetCharacter();
                if (tempCharDetails != null)
                    eventModeParam += ";" + GetCharacterInfo(tempCharDetails);
                else
                    eventModeParam += ";Empty";
            }
            else
            {
                eventModeParam += ";Locked";
            }
        }
        // A non-empty Replayable is attached after "||" to the condition flag. An empty or null
        // value adds nothing, and SLoyaltyBoostInfo holds the same string.
        string sRepeatEvent = string.IsNullOrEmpty(Replayable) ? string.Empty : "||" + Replayable;
        string SLoyaltyBoostInfo = sRepeatEvent;

        // The payload ends with the XP status, event type, eligibility string and condition flag,
        // after the mode string and the per-slot fields.
        eventModeParam += ";" + GetXPStatus(0) + ";" + currEvtType + ";" + sEventEligibility + ";" + BoolEvaluator(conditionMet) + SLoyaltyBoostInfo;

        // The currency form is used only when both a currency type and a value other than the
        // default -1 are supplied. The balance sent is the Gold balance for Gold and the Cash
        // balance for every other type.
        if (currType != NorneRex.eCurrency.None && currVal != -1)
        {
            // Here RGA.SinkStr is joined with ";", unlike the SourceStr suffix in the node
            // selection and fight end events.
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Begin", (eventModeParam + ";" + RGA.SinkStr), ((int)currType).ToString(), currVal.ToString(), (((int)currType) == ((int)NorneRex.eCurrency.Gold)) ? GetGoldBalance() : GetCashBalance());
            if (!string.IsNullOrEmpty(sEventLocEligibility))
            {
                // The location event gets the same currency arguments and sink suffix as
                // Events_Begin.
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Begin_Loc", (sEventLocEligibility + ";" + RGA.SinkStr), ((int)currType).ToString(), currVal.ToString(), (((int)currType) == ((int)NorneRex.eCurrency.Gold)) ? GetGoldBalance() : GetCashBalance());
            }
            PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Events_Begin", (eventModeParam + ";" + RGA.SinkStr), currType.ToString(), currVal.ToString(), (((int)currType) == ((int)NorneRex.eCurrency.Gold)) ? GetGoldBalance() : GetCashBalance());
            // Returning here keeps the plain forms below from also being sent.
            return;
        }

        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Begin", eventModeParam);
        if (!string.IsNullOrEmpty(sEventLocEligibility))
        {
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Begin_Loc", sEventLocEligibility);
        }
        PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Events_Begin", eventModeParam);
    }

    /// <summary>
    /// Reports the line-ups at the start of a fight: characters on both sides, opponent AI
    /// settings, active boosts, alliance group size and energy.
    /// </summary>
    public static void OnEventsFightStart()
    {
        if (BlockAllRGA) return;

        // Only tag team members with CharacterDetails are kept, so list positions can differ from
        // PlayerList positions.
        List<CharacterDetails> playerCharacters = new List<CharacterDetails>();
        foreach (var player in GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList)
        {
            if (player.CharacterDetails != null)
                playerCharacters.Add(player.CharacterDetails);
        }

        List<CharacterDetails> opponentCharacters = new List<CharacterDetails>();
        foreach (var player in GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList)
        {
            if (player.CharacterDetails != null)
                opponentCharacters.Add(player.CharacterDetails);
        }

        EpisodeNode currNode = GameManager.Instance.CurrentEpisodeNode;

        bool bSynergy = false;

        // Synergy is true when either of the first two player characters reports it. With only one
        // character, null is passed for the second.
        bSynergy |= GetSynergyStatus(playerCharacters[0]);

        bSynergy |= GetSynergyStatus((playerCharacters.Count > 1) ? playerCharacters[1] : null);

        List<eBoostID> boostIds = new List<eBoostID>();
        // Collects the ID of each non-null active boost in dictionary enumeration order.
        Dictionary<eBoostType, OwnedBoostInfo> boostCollection = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.m_ActiveBoostCollection;
        foreach (KeyValuePair<eBoostType, OwnedBoostInfo> kVPair in boostCollection)
        {
            if (kVPair.Value != null)
                boostIds.Add(kVPair.Value.m_eBoostID);
        }

        string loyaltyBoostInfo = string.Empty;
        // The IDs are joined with "|" and no trailing separator: two boosts give "A|B", and none
        // gives an empty string.
        for (int i = 0; i < boostIds.Count; i++)
        {
            loyaltyBoostInfo += boostIds[i].ToString();
            if (i < boostIds.Count - 1)
                loyaltyBoostInfo += "|";
        }
        // For team-select events the team description follows after "||".
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
        {
            loyaltyBoostInfo += "||" + GetTeamSelectString();
        }
        // Opponent slot 0 is always read from the current fight at CurrentFightIndex. Slot 1 is
        // added after "|" only when more than one opponent character was collected.
        string aiBehaviour = GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0).m_aiBehaviour.ToString() + ((opponentCharacters.Count > 1) ? ("|" + GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 1).m_aiBehaviour.ToString()) : string.Empty);

        // Built the same way as aiBehaviour, from the opponents' difficulty settings.
        string aiDifficulty = GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0).m_aiDifficulty.ToString() + ((opponentCharacters.Count > 1) ? ("|" + GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 1).m_aiDifficulty.ToString()): string.Empty);

        // Uses 0 members when the player has not joined a clan.
        int iMembersCount = (BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan) ? BriviTec.BriviTecMultiplayer.Instance.Clan.memberCount : 0;
        string gEventParam = string.Empty;
        // Stays empty unless there is an alliance event with GroupInfo and at least one group
        // config. Only the first config's groupSize is used, followed by "|" and the group id.
        if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.GroupInfo != null)
        {
            if (GameManager.Instance.CurrentAllianceEvent.league.groupConfigs != null && GameManager.Instance.CurrentAllianceEvent.league.groupConfigs.Count > 0)
            {
                gEventParam = GetBarSeperatorParam(iMembersCount.ToString(), GameManager.Instance.CurrentAllianceEvent.league.groupConfigs[0].groupSize.ToString());
                gEventParam += ("|" + GameManager.Instance.CurrentAllianceEvent.GroupInfo.id);
            }
        }

        string eventModeParam = GetPvEEventModeStatus(string.Empty, -1);

        // Up to three characters per side are passed on, and missing positions are null.
        CharacterDetails playerChar1 = playerCharacters[0];
        CharacterDetails playerChar2 = (playerCharacters.Count >= 2) ? playerCharacters[1] : null;
        CharacterDetails playerChar3 = (playerCharacters.Count >= 3) ? playerCharacters[2] : null;

        string playerCharInfo = GetCharactersInfo(playerChar1, playerChar2, playerChar3, true);

        CharacterDetails opponentChar1 = opponentCharacters[0];
        CharacterDetails opponentChar2 = (opponentCharacters.Count >= 2) ? opponentCharacters[1] : null;
        CharacterDetails opponentChar3 = (opponentCharacters.Count >= 3) ? opponentCharacters[2] : null;

        // Field order is mode, player info, opponent info, alliance group, AI behaviour, AI
        // difficulty, XP status, synergy flag, boosts, then current and max energy joined with
        // "|".
        string eventCompParam = GetCompleteParamString(eventModeParam, playerCharInfo, GetCharactersInfo(opponentChar1, opponentChar2, opponentChar3, true), gEventParam, aiBehaviour, aiDifficulty, GetXPStatus(0), BoolEvaluator(bSynergy),loyaltyBoostInfo, GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).EnergyLevel.ToString() + "|" + GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).MaxEnergyLevel.ToString(), string.Empty);
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Fight_Start", eventCompParam);
        PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Events_Fight_Start", eventCompParam);
    }

    /// <summary>
    /// Reports the result of a fight. Won fights are split by Gold and Cash earned, and their
    /// rewards are handed on to OnEventsFightReward. Losses and quits send one plain event. The
    /// gold and cash "before" values come from the caller, and the earned amounts are added to them
    /// here.
    /// </summary>
    public static void OnEventsFightEnd(Reward reward, Reward beltReward, bool fightWon, bool fightQuit, float a_fightTime, float a_fightShards,int _FightNodeIndex, int _difficultyIndex, long _goldBefore, long _cashBefore, bool _isCoOpEvent, bool _isCoOpNode, float _OpponentDamFight)
    {

         if (BlockAllRGA) return;

        int xpEarned = 0;
        float xpEarnedSynergy = 0;

        bool bBeltReward = false;
        
        // Rewards are run through Utility.GenerateValidRewardList, and those results are used for
        // every count below.
        List<RewardItem> actualRewardItems = Utility.GenerateValidRewardList(reward.ItemList);
        
        List<RewardItem> beltRewardItems = null;
        // A belt bonus counts only when one is active, its bonus list is non-empty and it holds a
        // valid belt for PVE_EVENT mode. Belt reward items are read only in that case.
        if (GameManager.Instance.MyPlayerData.ActiveBeltBonus != null  && GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList !=null && GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Count > 0 && GameManager.Instance.MyPlayerData.ActiveBeltBonus.HasValidBelt(eGameMode.PVE_EVENT))
        {
            bBeltReward = true;
            beltRewardItems = Utility.GenerateValidRewardList(beltReward.ItemList);
        }

        ItemInfo itemInfo = null;

        // The event shard entry always comes first. Its quantity is taken from Gacha for the
        // current mode and difficulty, so the list has at least one entry even when there are no
        // rewards.
        ItemInfo eventShardInfo = new ItemInfo(eItemCategory.GACHA_SHARDS, (int)Gacha.GetGachaType(GameManager.Instance.CurrentMode), 0, 0, 0);
        eventShardInfo.Quantity = Gacha.GetFightRewardShards(GameManager.Instance.CurrentMode, (eDifficulty)GameManager.Instance.GetDifficulty());

        List<ItemInfo> tempFinalList = new List<ItemInfo>();

        tempFinalList.Add(eventShardInfo);

        if ( actualRewardItems!=null)
        {
            for (int i = 0; i < actualRewardItems.Count; i++)
            {
                itemInfo = new ItemInfo(actualRewardItems[i]);
                // When belt items exist, each base reward's Value is doubled in this list. For
                // example, a Value of 50 becomes 100.
                if (beltRewardItems != null)
                    itemInfo.Value *= 2;

                tempFinalList.Add(itemInfo);
            }
        }

        // The sort runs before the belt items are added, so the belt entries stay unsorted at the
        // end.
        tempFinalList = tempFinalList.OrderBy(x => ItemBase.GetItemOrder(x.Item)).ToList();

        if ( beltRewardItems!=null)
        {
            for (int i = 0; i < beltRewardItems.Count; i++)
            {
                tempFinalList.Add(new ItemInfo(beltRewardItems[i]));
            }
        }

        // xpEarned counts entries, including the shard entry and belt items. xpEarnedSynergy sums
        // the Value of XP entries. For example, the shard entry, two rewards and one belt item
        // give xpEarned 4.
        foreach (var item in tempFinalList)
        {
            xpEarned++;
            if (item.Item == eItemCategory.XP)
                xpEarnedSynergy += item.Value;
        }
        bool bSynergy = false;

        CharacterDetails playerChar1 = null;
        CharacterDetails playerChar2 = null;
        CharacterDetails playerChar3 = null;

        CharacterDetails opponentChar1 = null;
        CharacterDetails opponentChar2 = null;
        CharacterDetails opponentChar3 = null;


        TagTeam playerTag = GameManager.Instance.MyTagManager.PlayerTagTeam;
        TagTeam opponentTag = GameManager.Instance.MyTagManager.OpponentTagTeam;

        // These are read straight from the tag teams without skipping null details, so each slot
        // matches its PlayerList position.
        playerChar1 = playerTag.PlayerList[0].CharacterDetails;
        opponentChar1 = opponentTag.PlayerList[0].CharacterDetails;

        if (playerTag.PlayerList.Count >= 2)
        {
            playerChar2 = playerTag.PlayerList[1].CharacterDetails;
            if (playerTag.PlayerList.Count >= 3)
            {
                playerChar3 = playerTag.PlayerList[2].CharacterDetails;
            }
        }

        if (opponentTag.PlayerList.Count >= 2)
        {
            opponentChar2 = opponentTag.PlayerList[1].CharacterDetails;
            if (opponentTag.PlayerList.Count >= 3)
            {
                opponentChar3 = opponentTag.PlayerList[2].CharacterDetails;
            }
        }
       
            // Synergy is checked only for the first two player characters.
            bSynergy |= GetSynergyStatus(playerChar1);
            bSynergy |= GetSynergyStatus(playerChar2);

        // The group id comes from CurrentAllianceEvent here, while node selection reads it from
        // CurrentEvent.
        string sEventGId = string.Empty;
        if (GameManager.Instance.CurrentAllianceEvent != null && GameManager.Instance.CurrentAllianceEvent.GroupInfo != null)
        {
            sEventGId = GameManager.Instance.CurrentAllianceEvent.GroupInfo.id;
        }

        // A won fight gives the entry count, a loss gives "0". For co-op events the group id is
        // appended, and for co-op nodes the opponent damage rounded up. For example, "4|g|121" for
        // damage 120.3.
        string finalXpEarned = (fightWon) ? xpEarned.ToString() : "0";
        if (_isCoOpEvent && !string.IsNullOrEmpty(sEventGId))
            finalXpEarned += "|" + sEventGId;
        if (_isCoOpEvent && _isCoOpNode)
            finalXpEarned += "|" + Mathf.CeilToInt(_OpponentDamFight).ToString();
        // Shards are reported only for a fight that was won and not quit.
        string strItemsEarnedCount = (fightQuit || !fightWon) ? "0" :  (a_fightShards).ToString() ;
        

        string eventModeParam = GetPvEEventModeStatus(string.Empty, _FightNodeIndex, _difficultyIndex);

        string player = GetCharactersInfo(playerChar1, playerChar2, playerChar3, true);
        string opponent = GetCharactersInfo(opponentChar1, opponentChar2, opponentChar3, true);

        string finalXpEarnedSynergy = finalXpEarned;
        string beltBonusCount = GetBeltBonusCount();

        // The result field puts "Quit" ahead of Win or Loss. Fight time is sent in minutes, so 90
        // seconds gives "1.5". The XP status uses the summed XP value only on a win.
        string eventCompParam = GetCompleteParamString(eventModeParam, player, opponent, finalXpEarnedSynergy, (fightQuit) ? "Quit" : ((fightWon) ? "Win" : "Loss"), ((a_fightTime / 60.0f)).ToString(), (fightWon) ? GetXPStatus((int)xpEarnedSynergy) : GetXPStatus(0), BoolEvaluator(bSynergy), GetBarSeperatorParam(beltBonusCount, BoolEvaluator(bBeltReward)), GetBarSeperatorParam(GetBarSeperatorParam("EVENTS" , strItemsEarnedCount), GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.EVENT_SHARDS).ToString()), string.Empty);

        // For team-select events the payload is replaced. This version leaves the group id out of
        // the co-op field and adds the team string to the belt field.
        if (GameManager.Instance.CurrentEvent != null && GameManager.Instance.CurrentEvent.IsTeamSelect)
        {
            string eventModeParamTeam = GetPvEEventModeStatus(string.Empty, _FightNodeIndex, _difficultyIndex);

            string playerTeam = GetCharactersInfo(playerChar1, playerChar2, playerChar3, true);
            string opponentTeam = GetCharactersInfo(opponentChar1, opponentChar2, opponentChar3, true);

            // For a co-op node the value is the XP count or "0" joined with the rounded-up
            // opponent damage. Otherwise it is the count or "0" alone.
            string finalXpEarnedTeam = (_isCoOpEvent && _isCoOpNode) ? GetBarSeperatorParam((fightWon) ? xpEarned.ToString() : "0", Mathf.CeilToInt(_OpponentDamFight).ToString()) : ((fightWon) ? xpEarned.ToString() : "0");

            eventCompParam = GetCompleteParamString(eventModeParamTeam, playerTeam, opponentTeam, finalXpEarnedTeam, (fightQuit) ? "Quit" : ((fightWon) ? "Win" : "Loss"), ((a_fightTime / 60.0f)).ToString(), (fightWon) ? GetXPStatus((int)xpEarnedSynergy) : GetXPStatus(0), BoolEvaluator(bSynergy),GetBarSeperatorParam(GetBarSeperatorParam(beltBonusCount, BoolEvaluator(bBeltReward)), GetTeamSelectString()), GetBarSeperatorParam(GetBarSeperatorParam("EVENTS", strItemsEarnedCount), GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(GachaType.EVENT_SHARDS).ToString()), string.Empty);
        }
        int iEventMoneyEarned = 0;
        int iEventDiamondsEarned = 0;

        long eventGoldBefore = _goldBefore;
        long eventCashbefor = _cashBefore;

        // Currency is tallied only on a win. Only the first Gold and first Cash entry of each list
        // is counted.
        if (fightWon)
        {
            List<RewardItem> _tempList = Utility.GenerateValidRewardList(reward.ItemList).Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == (int)NorneRex.eCurrency.Gold).ToList();
            if (_tempList != null && _tempList.Count > 0)
            {
                iEventMoneyEarned = _tempList[0].Quantity;
            }
            else
            {
                iEventMoneyEarned = 0;
            }

            if ( bBeltReward )
            {
                // The belt multiplier scales the base gold before the belt's own gold is added,
                // and the int cast truncates. For example, 100 gold at 1.5 gives 150, plus 20 belt
                // gold gives 170.
                iEventMoneyEarned = (int)(iEventMoneyEarned * GameManager.Instance.MyPlayerData.ActiveBeltBonus.GetMultiplier());
                List<RewardItem> _tempBeltList = Utility.GenerateValidRewardList(beltReward.ItemList).Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == (int)NorneRex.eCurrency.Gold).ToList();
                if (_tempBeltList != null && _tempBeltList.Count > 0)
                    iEventMoneyEarned += _tempBeltList[0].Quantity;
            }

            List<RewardItem> _tempList2 = Utility.GenerateValidRewardList(reward.ItemList).Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == (int)NorneRex.eCurrency.Cash).ToList();
            if (_tempList2 != null && _tempList2.Count > 0)
            {
                iEventDiamondsEarned = _tempList2[0].Quantity;
            }
            else
            {
                iEventDiamondsEarned = 0;
            }
            if (bBeltReward )
            {
                // Cash follows the same multiply-then-add steps as gold.
                iEventDiamondsEarned = (int)(iEventDiamondsEarned * GameManager.Instance.MyPlayerData.ActiveBeltBonus.GetMultiplier());
                List<RewardItem> _tempBeltList = Utility.GenerateValidRewardList(beltReward.ItemList).Where(x => x.ItemCat == eItemCategory.CURRENCY && x.SubType1 == (int)NorneRex.eCurrency.Cash).ToList();
                if (_tempBeltList != null && _tempBeltList.Count > 0)
                    iEventDiamondsEarned += _tempBeltList[0].Quantity;
            }

            // Gold and Cash each get their own event, whose balance is the before value plus the
            // amount earned. For example, 1000 plus 170 gives 1170.
            if (iEventMoneyEarned > 0)
            {
                eventGoldBefore += iEventMoneyEarned;
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Fight_End", (eventCompParam + RGA.SourceStr), ((int)NorneRex.eCurrency.Gold).ToString(), (iEventMoneyEarned).ToString(), (eventGoldBefore).ToString());
                PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Events_Fight_End", (eventCompParam + RGA.SourceStr), ((int)NorneRex.eCurrency.Gold).ToString(), (iEventMoneyEarned).ToString(), (eventGoldBefore).ToString());
              
                
            }

            if (iEventDiamondsEarned > 0)
            {
                eventCashbefor += iEventDiamondsEarned;
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Fight_End", (eventCompParam + RGA.SourceStr), ((int)NorneRex.eCurrency.Cash).ToString(), (iEventDiamondsEarned).ToString(), (eventCashbefor).ToString());
                PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Events_Fight_End", (eventCompParam + RGA.SourceStr), ((int)NorneRex.eCurrency.Cash).ToString(), (iEventDiamondsEarned).ToString(), (eventCashbefor).ToString());
               
                
            }

            // This plain form is sent only when no currency was earned, so every won fight sends
            // at least one Events_Fight_End.
            if (iEventMoneyEarned == 0 && iEventDiamondsEarned == 0)
            {
                ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Fight_End", (eventCompParam));
                PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Events_Fight_End", (eventCompParam));
            }

            // Builds the list for OnEventsFightReward from new RewardItem instances, made from
            // each validated base reward and validated again.
            List<RewardItem> vRewardItems = new List<RewardItem>();
            List<RewardItem> vBeltRewardItems = new List<RewardItem>();

            foreach (var rewEarned in actualRewardItems )
            {
                vBeltRewardItems.Add(new RewardItem(rewEarned));
            }

            vRewardItems.AddRange (Utility.GenerateValidRewardList(vBeltRewardItems));
            if (beltRewardItems !=null && beltRewardItems.Count > 0)
            {
                // When belt rewards exist, base quantities are doubled before the belt items are
                // appended.
                vRewardItems.ForEach(x => x.Quantity *= 2);
                
                List<RewardItem> vBeltRewardItemsList = new List<RewardItem>();
                foreach (var rewEarned in beltRewardItems)
                {
                    vBeltRewardItemsList.Add(new RewardItem(rewEarned));
                }
                vRewardItems.AddRange(Utility.GenerateValidRewardList(vBeltRewardItemsList));
            }

            // Fight rewards are reported only for won fights.
            OnEventsFightReward(vRewardItems, _FightNodeIndex, _difficultyIndex);
        }
        else
        {
            // A loss or quit sends one plain event and reports no rewards.
            ZalreLia.ZalreLiaManager.SendAnalyticsEvent("Events_Fight_End", (eventCompParam));
            PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Events_Fight_End", (eventCompParam));
        }
    }


}
