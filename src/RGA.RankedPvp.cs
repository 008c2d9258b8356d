/*
 * Builds and sends analytics events for ranked PvP: season rank rewards, rival-mode defense, team
 * income, matchmaking, fights and rewards, and alliance unlock and join. Each method first returns
 * when BlockAllRGA is set. It then reads live game state from GameManager (PvP stats, the
 * PVP_DEFENSE team, rival session data, the current fight) and flattens it into a parameter
 * string. That string goes under one event name to both ZalreLiaManager.SendAnalyticsEvent and
 * PrintEventLogs. Most rival events open with a squad id built from the session count and
 * PvP_Rival_FightCount, and many share one respect, rating, winstreak and win-rate block. Reward
 * lists are split into others, level-up and rank-up parts, one event per non-empty part, and
 * OnRivalDefeated ends by calling OnRivalDefeatedRewards, so the defeat event precedes its
 * breakdown.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalreLia;
using System.Reflection;
using UnityEngine.UI;

public partial class RGA {

	//======================================================================================================

	#region All_Type_RANKED_PvP_GLOBAL_EVENTS

	public static void On_SEASON_RankRewards(List<RewardItem> rewards,string globalSeasonID){
		// Reports a season's rank rewards as up to three events, one per non-empty reward group,
		// each prefixed with the season id. Returning here before touching any game state is the
		// gate every method in this file uses.
		if(BlockAllRGA)
			return;

		// Each group gets its own copy of the id so that appending one group's parameters never
		// leaks into another event's string.
		string all = globalSeasonID;
		string lvl = globalSeasonID;
		string rank = globalSeasonID;

		// An event below is sent only when its helper returns a non-empty string, so an empty
		// group produces no event.
		string others = GetParamList_RewardOthers(rewards);
		string lvlUp = GetParamList_RewardLvlUp(rewards);
		string rankUp = GetParamList_RewardRankUp(rewards);

		// Example: season id S3 and an others string x give the parameter S3;x, sent as
		// PvP_Global_Rank_Reward_Others.
		if(others != string.Empty){
			all += ";"; 
			all += others;
			ZalreLiaManager.SendAnalyticsEvent("PvP_Global_Rank_Reward_Others",all);
			// MethodBase.GetCurrentMethod().Name resolves through reflection to this method's own
			// name, so the log line records which handler sent the event.
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"PvP_Global_Rank_Reward_Others",all);
		}
		if(lvlUp != string.Empty){
			lvl += ";"; 
			lvl += lvlUp;
			ZalreLiaManager.SendAnalyticsEvent("PvP_Global_Rank_Level_Up_Rewards",lvl);
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"PvP_Global_Rank_Level_Up_Rewards",lvl);
		}
		if(rankUp != string.Empty){
			rank += ";"; 
			rank += rankUp;
			ZalreLiaManager.SendAnalyticsEvent("PvP_Global_Rank_Rank_Up_Rewards",rank);
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"PvP_Global_Rank_Rank_Up_Rewards",rank);
		}
		
	}
	#endregion

	#region RANKED_PvP_RIVALS_EVENTS

	/// <summary>
	/// Sends one Rival_Defense event describing the player's defense squad, built as a
	/// fixed-position string.
	/// </summary>
	public static void OnRivalDefense(List<PanelMenuVersusDefenseObject> teamObjects) {

		if(BlockAllRGA)
			return;

		// Win rate is wins over wins plus losses as a percentage, with 0 when no fights are
		// recorded so there is no division by zero; 3 wins and 1 loss give 3 / 4 * 100 = 75. The
		// same calculation repeats in the other rival methods.
		PvPStatsData pvpData =  GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData;
		int totalDefenseWins =pvpData.WinCount_Rivals + pvpData.LoseCount_Rivals;
		float defenseWinRate = totalDefenseWins > 0 ? (float)pvpData.WinCount_Rivals / (float)totalDefenseWins *100f : 0;

		// Character data comes from the saved PVP_DEFENSE team; the panel objects passed in are
		// only a fallback for lock state.
		List<CharacterDetails>	squadTeam = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).GetCharacters();

		// The loop below builds Rival followed by ten semicolon-separated fields: indexes 1 to 8
		// write one squad slot each, 9 writes XP, income and defense wins joined by bars, and 10
		// writes the respect, rating, winstreak and win-rate block.
		string eventParamDef = string.Empty;
		//Add Rival Defense Squad of the player
		for (int i = 0; i <= 10; i++){
			if (i == 0){//Start Eventparam with Rival
				eventParamDef += "Rival";
			}
			else if(i > 0 && i < 9){//Rank 1 to 8
				// A slot shows character info when the squad has a character there, otherwise the
				// panel object's Locked or Unlocked state, and Locked when neither exists. Both
				// lists are indexed at 0 to 7 with no count check, so a non-null list needs at
				// least eight entries.
				eventParamDef += ";" + ((squadTeam != null && squadTeam[i - 1] != null) ? GetCharacterInfo(squadTeam[i - 1]) : (teamObjects != null && teamObjects[i - 1] != null ? (teamObjects[i - 1].Locked ? "Locked" : "Unlocked") : "Locked"));
			}
			else if(i == 9){//Add XP level, total income and squad defense wins
				// Values inside one field are joined with bars and fields with semicolons;
				// GetSquadDefenseWins is called with true here and in OnRivalFightEnd.
				eventParamDef += ";" + GetXPLevel() + "|" +
								GameManager.Instance.ProgressionData.PvPRivalData.SquadIncomeObj.TotalIncome.ToString() + "|" + 
								GameManager.Instance.ProgressionData.PvPRivalData.GetSquadDefenseWins(true).ToString();
			}
			else if(i == 10){//Add RespectPoints,Rating, WinStreak, DefenseWinrate
				// defenseWinRate is written through float.ToString, so it can carry a fractional
				// part, for example with 2 wins in 3 fights.
				eventParamDef += ";" + pvpData.RespectPoints_Rivals.ToString() + "|" + CharacterDetails.GetTeamRating(squadTeam).ToString() + "|" + pvpData.Winstreak_Rivals.ToString() + "|" + defenseWinRate.ToString();
			}
		}
			
		ZalreLiaManager.SendAnalyticsEvent("Rival_Defense",eventParamDef);
		PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"Rival_Defense",eventParamDef);
	}

	/// <summary>
	/// Sends Rival_Team_Income_collect with the number of filled defense slots, the coins just
	/// collected, XP status and the rating block.
	/// </summary>
	public static void OnRivalTeamIncomeCollect(int coinsCollected) {

		if(BlockAllRGA)
			return;

		PvPStatsData pvpData =  GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData;
		int totalDefenseWins =pvpData.WinCount_Rivals + pvpData.LoseCount_Rivals;
		float defenseWinRate = totalDefenseWins > 0 ? (float)pvpData.WinCount_Rivals / (float)totalDefenseWins *100f : 0;

		// Only non-null slots are counted, so a squad list such as A, null, B reports 2; the list
		// is enumerated directly and must not itself be null.
		int squadCharCount = 0;	

		List<CharacterDetails>	squadTeam = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).GetCharacters();
		foreach(CharacterDetails charDetails in squadTeam){
			if(charDetails != null){
				squadCharCount ++;
			}
		}

		// GetCompleteParamString takes eleven positional values, and string.Empty fills unused
		// positions so every value keeps its place: here the slot count is second, coins third, XP
		// status seventh and the rating block ninth.
		string eventParamDef = GetCompleteParamString(
			"Rival",
			squadCharCount.ToString(),
			coinsCollected.ToString(),
			string.Empty,
			string.Empty,
			string.Empty,
			GetXPStatus(),
			string.Empty,
			pvpData.RespectPoints_Rivals.ToString() + "|" + CharacterDetails.GetTeamRating(squadTeam).ToString() + "|" + pvpData.Winstreak_Rivals.ToString() + "|" + defenseWinRate.ToString(),
			string.Empty,
			string.Empty
		);

		ZalreLiaManager.SendAnalyticsEvent(
			"Rival_Team_Income_collect",
			eventParamDef
		);

		PrintEventLogs(
			System.Reflection.MethodBase.GetCurrentMethod().Name,
			"Rival_Team_Income_collect",
			eventParamDef
		);

	}

	/// <summary>
	/// Sends Rival_Find_Opponent when the player searches for a match or a new opponent, with the
	/// cost paid and the balance of the currency used.
	/// </summary>
	public static void OnRivalFindOpponent(bool isFindNew,float costOfFindMatch,NorneRex.eCurrency currType) {

		if(BlockAllRGA)
			return;

		PvPStatsData pvpData =  GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData;
		int totalDefenseWins =pvpData.WinCount_Rivals + pvpData.LoseCount_Rivals;
		float defenseWinRate = totalDefenseWins > 0 ? (float)pvpData.WinCount_Rivals / (float)totalDefenseWins *100f : 0;

		List<CharacterDetails>	squadTeam = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).GetCharacters();


		// The expression evaluates left to right, so the integer subtraction happens before string
		// concatenation: session count 5 and fight count 2 give 4|2. The same id opens the other
		// rival fight events.
		string squadID = GameManager.Instance.MyPlayerData.m_sessionCount - 1 + "|" + PvP_Rival_FightCount.ToString();
		// Player status reads owned-character count, highest rival winstreak, rival wins and rival
		// losses, built from two bar-joined pairs.
		string playerStatus = GetBarSeperatorParam(GameManager.Instance.MyPlayerData.GetOwnedCharacters().Count.ToString(),pvpData.HighestWinsteak_Rivals.ToString()) 
			+ "|" + GetBarSeperatorParam(pvpData.WinCount_Rivals.ToString(),pvpData.LoseCount_Rivals.ToString());

		// The eleventh position carries SinkStr, whereas the fight-end and defeat events below
		// append SourceStr to their parameters.
		string eventParamDef = GetCompleteParamString(
			squadID,
			isFindNew ? "Find_New" : "Find_Match",
			playerStatus,
			string.Empty,
			string.Empty,
			string.Empty,
			GetXPStatus(),
			string.Empty,
			pvpData.RespectPoints_Rivals.ToString() + "|" + CharacterDetails.GetTeamRating(squadTeam).ToString() + "|" + pvpData.Winstreak_Rivals.ToString() + "|" + defenseWinRate.ToString(),
			string.Empty,
			SinkStr
		);

		// The analytics call receives the currency as its integer value, while the log receives
		// its enum name. Any currency other than Gold reports the cash balance.
		ZalreLiaManager.SendAnalyticsEvent(
			"Rival_Find_Opponent",
			eventParamDef,
			((int)currType).ToString(),
			costOfFindMatch.ToString(),
			currType == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance()
		);

		PrintEventLogs(
			System.Reflection.MethodBase.GetCurrentMethod().Name,
			"Rival_Find_Opponent",
			eventParamDef,
			currType.ToString(),
			costOfFindMatch.ToString(),
			currType == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance()
		);

	}	

	/// <summary>
	/// Sends Rival_Fight_Begin with the attacking squad chosen in the selection panel, both player
	/// names, the defense rating block, the selected against recommended rating and the menu
	/// category.
	/// </summary>
	public static void OnRivalFightBegin(List<PanelMenuSquadSelectTeamObject> teamObjects,int totalRating,int recommendedRating) {

		if(BlockAllRGA)
			return;

		string squadID = GameManager.Instance.MyPlayerData.m_sessionCount - 1 + "|" + PvP_Rival_FightCount.ToString();

		PvPStatsData pvpData =  GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData;
		int totalDefenseWins =pvpData.WinCount_Rivals + pvpData.LoseCount_Rivals;
		float defenseWinRate = totalDefenseWins > 0 ? (float)pvpData.WinCount_Rivals / (float)totalDefenseWins * 100f : 0;

		List<CharacterDetails>	squadTeam = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).GetCharacters();
		int	highestCharRatIndex = -1;

		int charRating;
		int maxCharRating = 0;
		for (int i = 0; i < squadTeam.Count; i++) {
			if( squadTeam[i] == null){
				continue;
			}
			charRating =  (int)squadTeam[i].CharRating;
			if (charRating > maxCharRating) {
				maxCharRating = charRating;
				highestCharRatIndex = i;
			}
		}

		// Each of the five slots resolves in order. A missing or null panel object gives Locked,
		// and so does a locked object. An owned character matching its ID and Rarity gives that
		// character's info, looked up twice. Anything else gives UnLocked, spelled differently
		// from the Unlocked written by OnRivalDefense.
		string squadChar1 = teamObjects != null && teamObjects.Count > 0 && teamObjects[0] != null ? (teamObjects[0].Locked ? "Locked" : GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[0].ID, teamObjects[0].Rarity) != null ? GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[0].ID, teamObjects[0].Rarity)) : "UnLocked") : "Locked";
		string squadChar2 = teamObjects != null && teamObjects.Count > 1 && teamObjects[1] != null ? (teamObjects[1].Locked ? "Locked" : GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[1].ID, teamObjects[1].Rarity) != null ? GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[1].ID, teamObjects[1].Rarity)) : "UnLocked") : "Locked";
		string squadChar3 = teamObjects != null && teamObjects.Count > 2 && teamObjects[2] != null ? (teamObjects[2].Locked ? "Locked" : GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[2].ID, teamObjects[2].Rarity) != null ? GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[2].ID, teamObjects[2].Rarity)) : "UnLocked") : "Locked";
		string squadChar4 = teamObjects != null && teamObjects.Count > 3 && teamObjects[3] != null ? (teamObjects[3].Locked ? "Locked" : GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[3].ID, teamObjects[3].Rarity) != null ? GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[3].ID, teamObjects[3].Rarity)) : "UnLocked") : "Locked";
		string squadChar5 = teamObjects != null && teamObjects.Count > 4 && teamObjects[4] != null ? (teamObjects[4].Locked ? "Locked" : GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[4].ID, teamObjects[4].Rarity) != null ? GetCharacterInfo(GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(teamObjects[4].ID, teamObjects[4].Rarity)) : "UnLocked") : "Locked";
		// Revenge when the rival data has a revenge session on, otherwise Find; the fight-start
		// and fight-end events use the same rule.
		string menuCategory = GameManager.Instance.ProgressionData.PvPRivalData.IsRevengeSessionOn ? "Revenge" : "Find"; 
		PvPOpponentUserData opponentUserData = GameManager.Instance.ProgressionData.PvPRivalData.OpponentData;
		string opponentName = string.Empty;
		// Without opponent data the name stays empty, so the names field still holds the player's
		// own name followed by a bar.
		if(opponentUserData != null){
			opponentName = AsyncGameManager.GetInstance.GetUserName(opponentUserData.User);
		}


		string eventParamDef = GetCompleteParamString(
			squadID,
			squadChar1,
			squadChar2,
			squadChar3,
			squadChar4,
			squadChar5,
			GetXPStatus(),
			AsyncGameManager.GetInstance.GetUserName() + "|" + opponentName,
			pvpData.RespectPoints_Rivals.ToString() + "|" + CharacterDetails.GetTeamRating(squadTeam).ToString() + "|" + pvpData.Winstreak_Rivals.ToString() + "|" + defenseWinRate.ToString(),
			totalRating.ToString() + "|" + recommendedRating.ToString(),
			menuCategory
		);

		ZalreLiaManager.SendAnalyticsEvent(
			"Rival_Fight_Begin",
			eventParamDef
		);

		PrintEventLogs(
			System.Reflection.MethodBase.GetCurrentMethod().Name,
			"Rival_Fight_Begin",
			eventParamDef
		);			
	
	}

	/// <summary>
	/// Sends Rival_Fight_Start from the live tag teams of the current fight rather than from saved
	/// squads, with AI settings and active boosts.
	/// </summary>
	public static void OnRivalFightStart() {

		if(BlockAllRGA)
			return;

		string squadID = GameManager.Instance.MyPlayerData.m_sessionCount - 1 + "|" + PvP_Rival_FightCount.ToString();

		List<CharacterDetails> mySquadCharList = new List<CharacterDetails>();
		// Players without CharacterDetails are dropped. The first entry of each list is read
		// below, so each team needs at least one character.
		foreach (TagPlayer player in GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList) {
			if (player.CharacterDetails != null)
				mySquadCharList.Add(player.CharacterDetails);
		}

		List<CharacterDetails> rivalSquadCharList = new List<CharacterDetails>();
		foreach (TagPlayer player in GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList) {
			if (player.CharacterDetails != null)
				rivalSquadCharList.Add(player.CharacterDetails);
		}
		
		List<eBoostID> tempBoostList = new List<eBoostID>();
		// Active boosts are taken one per boost type, skipping entries whose value is null.
		Dictionary <eBoostType, OwnedBoostInfo> tempBoostCollection = GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.m_ActiveBoostCollection;
		foreach (KeyValuePair<eBoostType, OwnedBoostInfo> tempData in tempBoostCollection)
		{				
			if (tempData.Value != null)
			{
				tempBoostList.Add(tempData.Value.m_eBoostID);				
			}
		}	
		
		// Joined with bars and no trailing separator: boosts A, B and C give A|B|C, and no active
		// boosts leave the field empty.
		string boosts = string.Empty;
		for(int i=0; i<tempBoostList.Count; i++)
		{
			boosts += tempBoostList[i].ToString();
			if (i < tempBoostList.Count - 1)
				boosts +="|";
		}
		
		string menuCategory = GameManager.Instance.ProgressionData.PvPRivalData.IsRevengeSessionOn ? "Revenge" : "Find"; 
		// Opponent 0's AI behaviour and difficulty are always read; opponent 1's are appended
		// after a bar only when the rival team has more than one character.
		string characterBehaviour = GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0).m_aiBehaviour.ToString() + (rivalSquadCharList.Count > 1 ?  "|" + GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 1).m_aiBehaviour.ToString() : string.Empty);
		string characterDifficulty = GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 0).m_aiDifficulty.ToString() + (rivalSquadCharList.Count > 1 ?  "|" + GameManager.Instance.CurrentFight.GetOpponent(GameManager.Instance.CurrentFightIndex, 1).m_aiDifficulty.ToString() : string.Empty);
		
		// Up to three characters per side go to GetCharacterInfo, with null for a missing second
		// or third member and false as the last argument.
		string eventParamAtt = GetCompleteParamString(
		                                              squadID,
		                                              GetCharacterInfo(mySquadCharList[0], mySquadCharList.Count >= 2 ? mySquadCharList[1] : null, mySquadCharList.Count >= 3 ? mySquadCharList[2] : null, false),
		                                              GetCharacterInfo(rivalSquadCharList[0], rivalSquadCharList.Count >= 2 ? rivalSquadCharList[1] : null, rivalSquadCharList.Count >= 3 ? rivalSquadCharList[2] : null, false),
		                                              menuCategory,
		                                              characterBehaviour,
		                                              characterDifficulty,
		                                              GetXPStatus(),
		                                              boosts,
		                                              string.Empty,
		                                              string.Empty,
		                                              string.Empty
		                                              );
		
		ZalreLiaManager.SendAnalyticsEvent(
			"Rival_Fight_Start",
			eventParamAtt
			);
		
		PrintEventLogs(
			System.Reflection.MethodBase.GetCurrentMethod().Name,
			"Rival_Fight_Start",
			eventParamAtt
			);
	}

	/// <summary>
	/// Sends Rival_Fight_End with both fighters, win or loss, the reward count, XP and optional
	/// gacha shards. When the reward holds gold or cash, it sends one event per such currency item
	/// instead of one plain event.
	/// </summary>
	public static void OnRivalFightEnd(CharacterDetails playerCharDetails, CharacterDetails oppCharacterDetails,bool isWin, Reward reward = null, int	fightShards = 0, GachaType shardsType = GachaType.MAX) {

		if(BlockAllRGA)
			return;

		string squadID = GameManager.Instance.MyPlayerData.m_sessionCount - 1 + "|" + PvP_Rival_FightCount.ToString();

		PvPStatsData pvpData =  GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData;
		int totalDefenseWins =pvpData.WinCount_Rivals + pvpData.LoseCount_Rivals;
		float defenseWinRate = totalDefenseWins > 0 ? (float)pvpData.WinCount_Rivals / (float)totalDefenseWins * 100f : 0;

		List<CharacterDetails>	squadTeam = GameManager.Instance.MyPlayerData.MyTeam.GetTeam(eGameMode.PVP_DEFENSE).GetCharacters();

		int xpEarned = 0;
		int totalItems = 0;
		bool isCash_Gold = false;

		// Shards count as a single item however many are awarded, and reward items count only when
		// their Probability is exactly 1. So 5 shards plus two guaranteed items and one chance
		// item give 3.
		if(fightShards > 0){
			totalItems ++;
		}

		if (reward != null) {
			foreach (RewardItem reward_item in reward.ItemList)
			{
				if(reward_item.Probability == 1f){
					totalItems ++;
				}
				// If several XP items exist, the last one's quantity is the one reported.
				if (reward_item.ItemCat == eItemCategory.XP){
					xpEarned = reward_item.Quantity;
				}
				else if(reward_item.ItemCat == eItemCategory.CURRENCY){
					if(reward_item.SubType1 == (int)NorneRex.eCurrency.Gold || reward_item.SubType1 == (int)NorneRex.eCurrency.Cash){
						isCash_Gold = true;
					}
				}
			}
		}

		// On a win, XP status includes the earned amount; a loss reports plain XP status even if
		// the reward held XP.
		string menuCategory = GameManager.Instance.ProgressionData.PvPRivalData.IsRevengeSessionOn ? "Revenge" : "Find"; 
		// The tenth position holds shard type, amount and current total of that gacha type, and
		// stays empty when shardsType keeps its GachaType.MAX default.
		string eventParam = GetCompleteParamString(
			squadID,
			GetCharactersInfo(playerCharDetails),
			GetCharactersInfo(oppCharacterDetails),
			totalItems.ToString(),
			isWin ? "Win" : "Loss",
			menuCategory,
			isWin ? GetXPStatus(xpEarned) : GetXPStatus(),
			GameManager.Instance.ProgressionData.PvPRivalData.GetSquadDefenseWins(true).ToString(),
			pvpData.RespectPoints_Rivals.ToString() + "|" + CharacterDetails.GetTeamRating(squadTeam).ToString() + "|" + pvpData.Winstreak_Rivals.ToString() + "|" + defenseWinRate.ToString(),
			shardsType != GachaType.MAX ? GetBarSeperatorParam(GetBarSeperatorParam(shardsType.ToString(), fightShards.ToString()), GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetGachaShards(shardsType).ToString()) : string.Empty,
			string.Empty
			);
		
		// isCash_Gold is only set inside the reward != null branch, so reward is non-null here.
		// Each gold or cash item sends its own event with the shared parameter plus SourceStr, its
		// quantity and the matching balance. One gold item and one cash item therefore produce two
		// Rival_Fight_End events.
		if(isCash_Gold){
			foreach (RewardItem reward_item in reward.ItemList){
				if(reward_item.ItemCat == eItemCategory.CURRENCY){
					if(reward_item.SubType1 == (int)NorneRex.eCurrency.Gold){
						ZalreLiaManager.SendAnalyticsEvent(
							"Rival_Fight_End",
							eventParam + SourceStr,
							reward_item.SubType1.ToString(),
							reward_item.Quantity.ToString(),
							GetGoldBalance()
							);
						
						PrintEventLogs(
							System.Reflection.MethodBase.GetCurrentMethod().Name,
							"Rival_Fight_End",
							eventParam + SourceStr,
							NorneRex.eCurrency.Gold.ToString(),
							reward_item.Quantity.ToString(),
							GetGoldBalance()
							);
					}
					else if(reward_item.SubType1 == (int)NorneRex.eCurrency.Cash){
						ZalreLiaManager.SendAnalyticsEvent(
							"Rival_Fight_End",
							eventParam + SourceStr,
							reward_item.SubType1.ToString(),
							reward_item.Quantity.ToString(),
							GetCashBalance()
							);
						
						PrintEventLogs(
							System.Reflection.MethodBase.GetCurrentMethod().Name,
							"Rival_Fight_End",
							eventParam + SourceStr,
							NorneRex.eCurrency.Cash.ToString(),
							reward_item.Quantity.ToString(),
							GetCashBalance()
							);
					}
				}
			}
		}
		else{
			// With no gold or cash in the reward, the event goes out once without currency fields.
			ZalreLiaManager.SendAnalyticsEvent("Rival_Fight_End",eventParam);
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"Rival_Fight_End",eventParam);
		}

	}

	/// <summary>
	/// Splits a rival fight's rewards into others, level-up and rank-up events prefixed with the
	/// squad id, the same way season rank rewards are split.
	/// </summary>
	public static void OnRivalFightRewards(List<RewardItem> rewards) {

		if(BlockAllRGA)
			return;

		string squadID = GameManager.Instance.MyPlayerData.m_sessionCount - 1 + "|" + PvP_Rival_FightCount.ToString();

		string others = squadID;
		string lvlUp = squadID;
		string rankUp = squadID;

		string othersNew = GetParamList_RewardOthers(rewards);
		string lvlUpNew = GetParamList_RewardLvlUp(rewards);
		string rankUpNew = GetParamList_RewardRankUp(rewards);

		if(othersNew != string.Empty){
			others += ";"; 
			others += othersNew;
			ZalreLiaManager.SendAnalyticsEvent("Rival_Fight_Reward_Others",others);
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"Rival_Fight_Reward_Others",others);
		}
		if(lvlUpNew != string.Empty){
			lvlUp += ";"; 
			lvlUp += lvlUpNew;
			ZalreLiaManager.SendAnalyticsEvent("Rival_Fight_Level_Up_Rewards",lvlUp);
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"Rival_Fight_Level_Up_Rewards",lvlUp);
		}
		if(rankUpNew != string.Empty){
			rankUp += ";"; 
			rankUp += rankUpNew;
			ZalreLiaManager.SendAnalyticsEvent("Rival_Fight_Rank_Up_Rewards",rankUp);
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"Rival_Fight_Rank_Up_Rewards",rankUp);
		}

	}
	
	/// <summary>
	/// Sends Rival_Defeated for the first difficulty's reward of the rival episode, then hands over
	/// to the reward breakdown.
	/// </summary>
	public static void OnRivalDefeated() {

		if(BlockAllRGA)
			return;

		// Returns without sending while a rival session is on, or when any link to the reward
		// items or the opponent's defense team is null or empty. Because the checks short-circuit
		// in order, each later access only runs once the earlier ones are known to be non-null.
		if(GameManager.Instance.ProgressionData == null || GameManager.Instance.ProgressionData.PvPRivalData == null ||
		   GameManager.Instance.ProgressionData.PvPRivalData.IsPvPRivalSessionOn || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData == null || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty == null || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty.Count == 0 || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[0].m_difficultyReward == null || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[0].m_difficultyReward.ItemList == null || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[0].m_difficultyReward.ItemList.Count == 0 || 
		   GameManager.Instance.ProgressionData.PvPRivalData.OpponentData == null ||
		   GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.DefenseTeamList == null ||
		   GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.DefenseTeamList.Count == 0
			){
			return;
		}

		string squadID = GameManager.Instance.MyPlayerData.m_sessionCount - 1 + "|" + PvP_Rival_FightCount.ToString();

		// Only m_difficulty[0] is used, and Utility.GenerateValidRewardList turns its item list
		// into the rewards reported here.
		Reward reward = GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[0].m_difficultyReward;
		List<RewardItem> rewards = Utility.GenerateValidRewardList(reward.ItemList);
		int xpEarned = 0;
		bool isCash_Gold = false;
		if (rewards != null){
			foreach (RewardItem ritem in rewards){
				if (ritem.ItemCat == eItemCategory.XP){
					xpEarned = ritem.Quantity;
				}
				else if(ritem.ItemCat == eItemCategory.CURRENCY){
					if(ritem.SubType1 == (int)NorneRex.eCurrency.Gold || ritem.SubType1 == (int)NorneRex.eCurrency.Cash){
						isCash_Gold = true;
					}
				}
			}
		}

		// The second position is the opponent's defense team size. XP status always includes the
		// earned XP here, win or not, unlike the fight-end event.
		string eventParam = GetCompleteParamString(
			squadID,
			GameManager.Instance.ProgressionData.PvPRivalData.OpponentData.DefenseTeamList.Count.ToString(),
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			GetXPStatus(xpEarned),
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty
		);
		
		// Same per-currency split as in OnRivalFightEnd: each gold or cash item sends its own
		// event with SourceStr appended and the matching balance.
		if(isCash_Gold){
			foreach (RewardItem ritem in rewards){
				if(ritem.ItemCat == eItemCategory.CURRENCY){
					if(ritem.SubType1 == (int)NorneRex.eCurrency.Gold){
						ZalreLiaManager.SendAnalyticsEvent(
							"Rival_Defeated",
							eventParam + SourceStr,
							ritem.SubType1.ToString(),
							ritem.Quantity.ToString(),
							GetGoldBalance()
							);
						PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,
						               "Rival_Defeated",
						               eventParam + SourceStr,
						               NorneRex.eCurrency.Gold.ToString(),
						               ritem.Quantity.ToString(),
						               GetGoldBalance()
						              );
					}
					else if(ritem.SubType1 == (int)NorneRex.eCurrency.Cash){
						ZalreLiaManager.SendAnalyticsEvent(
							"Rival_Defeated",
							eventParam + SourceStr,
							ritem.SubType1.ToString(),
							ritem.Quantity.ToString(),
							GetCashBalance()
							);
						PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,
						               "Rival_Defeated",
						               eventParam + SourceStr,
						               NorneRex.eCurrency.Cash.ToString(),
						               ritem.Quantity.ToString(),
						               GetCashBalance()
						              );
					}
				}
			}
		}
		else{		        
			ZalreLiaManager.SendAnalyticsEvent("Rival_Defeated",eventParam);
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,
			               "Rival_Defeated",
			               eventParam
			               );
		}
		
		// Called last, so the breakdown follows the defeat event. The callee repeats the reward
		// guard and calls GenerateValidRewardList again instead of receiving this list.
		OnRivalDefeatedRewards();
	}

	/// <summary>
	/// Uses the same guard as OnRivalDefeated minus the opponent checks, and also returns when the
	/// generated reward list is null or empty.
	/// </summary>
	private static void OnRivalDefeatedRewards() {

		if(BlockAllRGA) return;

		if(GameManager.Instance.ProgressionData == null || GameManager.Instance.ProgressionData.PvPRivalData == null ||
		   GameManager.Instance.ProgressionData.PvPRivalData.IsPvPRivalSessionOn || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData == null || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty == null || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty.Count == 0 || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[0].m_difficultyReward == null || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[0].m_difficultyReward.ItemList == null || 
		   GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[0].m_difficultyReward.ItemList.Count == 0
			){
			return;
		}
		
		Reward reward = GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[0].m_difficultyReward;
		List<RewardItem> rewards = Utility.GenerateValidRewardList(reward.ItemList);

		if(rewards == null || rewards.Count == 0){
			return;
		}
		string squadID = GameManager.Instance.MyPlayerData.m_sessionCount - 1 + "|" + PvP_Rival_FightCount.ToString();


		// Each group starts from the squad id and is sent only when its helper string is
		// non-empty, as in OnRivalFightRewards.
		string others =  squadID;
		string lvlUp =  squadID;
		string rankUp =  squadID;
		
		string othersNew = GetParamList_RewardOthers(rewards);
		string lvlUpNew = GetParamList_RewardLvlUp(rewards);
		string rankUpNew = GetParamList_RewardRankUp(rewards);
		
		if(othersNew != string.Empty){
			others += ";"; 
			others += othersNew;
			ZalreLiaManager.SendAnalyticsEvent("Rival_Defeated_Reward_Others",others);
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"Rival_Defeated_Reward_Others",others);
		}
		if(lvlUpNew != string.Empty){
			lvlUp += ";"; 
			lvlUp += lvlUpNew;
			ZalreLiaManager.SendAnalyticsEvent("Rival_Defeated_Level_Up_Rewards",lvlUp);
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"Rival_Defeated_Level_Up_Rewards",lvlUp);
		}
		if(rankUpNew != string.Empty){
			rankUp += ";"; 
			rankUp += rankUpNew;
			ZalreLiaManager.SendAnalyticsEvent("Rival_Defeated_Rank_Up_Rewards",rankUp);
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,"Rival_Defeated_Rank_Up_Rewards",rankUp);
		}

	}

	#endregion
	
	#region RANKED_PvP_ALLIANCE_EVENTS

	/// <summary>
	/// Sends Alliance_Unlocked with the alliance count first and XP status seventh; both arguments
	/// default to 0 when omitted.
	/// </summary>
	public static void OnAllianceUnlocked(int totalNoOfAlliance = 0, int xpEarned = 0) {

		if(BlockAllRGA)
			return;

		string eventParam = GetCompleteParamString(
			totalNoOfAlliance.ToString(),
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			GetXPStatus(xpEarned),
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty
		);
		
		ZalreLiaManager.SendAnalyticsEvent("Alliance_Unlocked",eventParam);
		PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,
		               "Alliance_Unlocked",
		               eventParam
		              );
	}
	
	/// <summary>
	/// Sends Join_Alliance with the alliance's details in fixed positions. Matches won and played
	/// share one bar-joined field, XP status is seventh, and the leader and description fill the
	/// eighth and ninth positions.
	/// </summary>
	public static void OnJoinAlliance(string allianceName, string tag,string allianceType, int noOfMembers, int matchesWon, int matchesPlayed, int donationPerWeek, int xpEarned, string allianceLeader, string allianceDesc) {

		if(BlockAllRGA)
			return;

		string eventParam = GetCompleteParamString(
			allianceName,
			tag,
			allianceType,
			noOfMembers.ToString(),
			GetBarSeperatorParam(matchesWon.ToString(), matchesPlayed.ToString()),
			donationPerWeek.ToString(),
			GetXPStatus(xpEarned),
			allianceLeader,
			allianceDesc,
			string.Empty,
			string.Empty
		);
		
		ZalreLiaManager.SendAnalyticsEvent("Join_Alliance",eventParam);
		PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name,
		               "Join_Alliance",
		               eventParam
		              );
	}

	#endregion
}
