/*
 * Builds analytics events for first-time-user-experience steps and gameplay errors, and holds
 * shared helpers that turn rewards, items and balances into delimited strings. Each public On_
 * method first returns when BlockAllRGA is set. It then assembles a payload and passes the same
 * category and payload to ZalreLiaManager.SendAnalyticsEvent and to PrintEventLogs, tagged with
 * its own method name through reflection. Payloads use ';' between fields, '|' between parts of a
 * field and '||' between items of a list. Reward builders split a list by category into a fixed
 * run of ';'-terminated slots, writing a bare ';' for an empty slot so each category keeps its
 * position, and return an empty string when nothing fills them. Balance helpers read live player
 * state from GameManager.Instance on every call.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using ZalreLia;
using UnityEngine;
using System.Linq;


public partial class RGA
{
	//====================================
	// Flags
	//====================================
	// Done for FTUE Season 1 Start
	public static void On_FTUE_Season1_Rewards(Reward _reward)
	{
		// Every public event method in this file starts with this same guard; while BlockAllRGA is
		// true nothing is sent and nothing is logged, and no reward parsing takes place.
		if (BlockAllRGA == true)
			return;

		//===================
		// Param_0
		//===================
		string param_0 = "Season1_Complete_Rewards" +
						 ";" +
						 "Season1_Reward_Collect" + ";";
		//===================
		// Param_1
		//===================
		string param_1 = GetParamList_RewardAll_FTUE(_reward.ItemList);

		// Example: a list holding one CHARACTERS item and nothing else gives param_1
		// "<name>|<rarity>;;;;;;;;", its own slot plus seven empty ones. The payload is then
		// "Season1_Complete_Rewards;Season1_Reward_Collect;<name>|<rarity>;;;;;;;;".
		param_0 += param_1;

		// GetParamList_RewardAll_FTUE returns empty when none of its eight categories has an item,
		// for example a list of only currency or XP items, and then no event is sent or logged.
		if (param_1 != string.Empty)
		{
			//Send Event
			ZalreLiaManager.SendAnalyticsEvent("FTUE", param_0);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", param_0);
		}
	}

	// Done for FTUE Season 1 Pass Upgrade
	public static void On_FTUE_Upgrade(string a_param, string a_param1, string a_param2)
	{
		if (BlockAllRGA == true)
			return;

		// The three values are joined with ';' exactly as given; a null argument concatenates as
		// an empty field, so the field count stays at three.
		ZalreLiaManager.SendAnalyticsEvent("FTUE", a_param + ";" +
													a_param1 + ";" +
													a_param2);

		PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", a_param + ";" +
																   a_param1 + ";" +
																   a_param2);
	}

	/// <summary>
	/// Sends a sink-style FTUE event. The first payload argument is the three names padded to
	/// eleven ';'-separated fields with "Sink" last, giving "a;b;c;;;;;;;;Sink" with eight ';'
	/// between c and Sink. The literal 1, the cost and the current cash balance follow as separate
	/// arguments.
	/// </summary>
	public static void On_FTUE_Upgrade_LevelUp(string a_param, string a_param1, string a_param2, int a_cost)
	{
		if (BlockAllRGA == true)
			return;

		//===================
		// Param_0
		//===================
		string a_param_0 = GetCompleteParamString(a_param,
													 a_param1,
													 a_param2,
													 string.Empty,
													 string.Empty,
													 string.Empty,
			    								 	 string.Empty,
													 string.Empty,
													 string.Empty,
													 string.Empty,
													 "Sink");

		//===================
		// Send Event
		//===================
		ZalreLiaManager.SendAnalyticsEvent("FTUE",
												a_param_0,
												1.ToString(),
												a_cost.ToString(),
												GetCashBalance());

		// The logged copy receives the Cash currency name in the slot where SendAnalyticsEvent
		// received "1". The cost and the cash balance match what was sent, but the balance is read
		// again here rather than reused.
		PrintEventLogs(MethodBase.GetCurrentMethod().Name,
						"FTUE", 
			       		a_param_0,
						NorneRex.eCurrency.Cash.ToString(),
			      	    a_cost.ToString(),
			      	    GetCashBalance());
	}

	public static void On_FTUE_Node_Select(eTutorial _tut)
	{
		if (BlockAllRGA == true)
			return;

		// Only STORY_1 and STORY_2 produce an event, reported as Fight2 and Fight3. Every other
		// tutorial value falls through both branches, and nothing is sent or logged.
		if (_tut == eTutorial.STORY_1)
		{
			ZalreLiaManager.SendAnalyticsEvent("FTUE", "Intro_Fight2" + ";" +
													"Fight2_Node_Select" );

			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", "Intro_Fight2" + ";" +
																		"Fight2_Node_Select");
		}
		else if (_tut == eTutorial.STORY_2)
		{
			ZalreLiaManager.SendAnalyticsEvent("FTUE", "Intro_Fight3" + ";" +
													"Fight3_Node_Select");

			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", "Intro_Fight3" + ";" +
				                                                       "Fight3_Node_Select");
		}
	}

	public static void On_FTUE_Fight_Start(eTutorial _tut)
	{
		if (BlockAllRGA == true)
			return;

		// Uses the same mapping as On_FTUE_Node_Select, but with "_Start" markers: STORY_1 reports
		// Fight2, STORY_2 reports Fight3, and any other value sends nothing.
		if (_tut == eTutorial.STORY_1)
		{
			ZalreLiaManager.SendAnalyticsEvent("FTUE", "Intro_Fight2" + ";" +
													"Fight2_Start" );

			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", "Intro_Fight2" + ";" +
																		"Fight2_Start");
		}
		else if (_tut == eTutorial.STORY_2)
		{
			ZalreLiaManager.SendAnalyticsEvent("FTUE", "Intro_Fight3" + ";" +
													"Fight3_Start");

			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", "Intro_Fight3" + ";" +
				                                                       "Fight3_Start");
		}
	}

	public static void On_Take_New_Superstar(string superStartName)
	{
		if (BlockAllRGA == true)
			return;
		
		//===================
		// Param_0
		//===================
		string a_param_0 = "Take_New_Superstar";

		// The marker fills both of the first two fields and the name goes last. For a name "X"
		// this gives "Take_New_Superstar;Take_New_Superstar;X", and a null name leaves the third
		// field empty.
		string param = a_param_0 + ";" +
						a_param_0 + ";" +
						superStartName;

		ZalreLiaManager.SendAnalyticsEvent("FTUE", param);
		
		PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", param);
	}

	public static void On_Episode2_Available()
	{
		if (BlockAllRGA == true)
			return;

		//===================
		// Param_0
		//===================
		string a_param_0 = "Episode2_Available";

		// The same marker fills both fields, giving the constant payload
		// "Episode2_Available;Episode2_Available".
		string param = a_param_0 + ";" +
						a_param_0;

		ZalreLiaManager.SendAnalyticsEvent("FTUE", param);

		PrintEventLogs(MethodBase.GetCurrentMethod().Name, "FTUE", param);
	}

	public static void OnGameplay_Errors(string a_value)
	{
		if (BlockAllRGA == true)
			return;
		
		// a_value is sent unchanged as the whole payload of a Gameplay_Errors event, with no
		// padding or separators added.
		ZalreLiaManager.SendAnalyticsEvent("Gameplay_Errors",
		                                     a_value);
		
		PrintEventLogs(MethodBase.GetCurrentMethod().Name, 
			"Gameplay_Errors", 
			a_value);
	}

	public static void OnGameplay_ErrorsNullCard(string a_value, string a_PlayerType, MoveInfo a_move, CharacterDetails a_CharDetails)
	{
		// a_CharDetails is read without a null check to build the fourth field
		// "<CharNameEnum>/<CharacterRarity>", so it must be non-null. A null a_move is tolerated
		// because getLoopTypeForMoveInfo turns it into "NULL".
		if (BlockAllRGA == true)
			return;

		//===================
		// Param_0
		//===================
		string a_param_0 = GetCompleteParamString(a_value,
			a_PlayerType,
			getLoopTypeForMoveInfo(a_move),
			a_CharDetails.CharNameEnum.ToString() + "/" + a_CharDetails.CharacterRarity.ToString(),
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty);

		// The payload is four values followed by seven empty fields, for example
		// "v;p;<loop>;<name>/<rarity>;;;;;;;", which ends in seven ';'.
		ZalreLiaManager.SendAnalyticsEvent("Gameplay_Errors",
			a_param_0);

		PrintEventLogs(MethodBase.GetCurrentMethod().Name,
			"Gameplay_Errors",
			a_param_0);
	}

	private static string getLoopTypeForMoveInfo(MoveInfo a_move)
	{
		// A missing move yields the literal "NULL" rather than an exception, so error reports
		// still go out when the move itself is absent.
		if (a_move == null)
			return "NULL";
		
		// For the INIT_1 and INIT_2 reversal results the target's loop type is reported; for every
		// other reversal result the source's loop type is reported.
		if (a_move.m_reversalType == eReversalResult.INIT_1 ||
			a_move.m_reversalType == eReversalResult.INIT_2)
		{
			return a_move.m_targetLoopType.ToString();
		}
		else
			return a_move.m_sourceLoopType.ToString();
	}

	//====================================
	// Generic Methods and Resolvers
	//====================================
	/// <summary>
	/// Gets the complete param string.
	/// </summary>
	/// <returns>The complete param string.</returns>
	/// <param name="a_parameter">Parameter.</param>
	/// <param name="a_param_1">Parameter 1.</param>
	/// <param name="a_param_2">Parameter 2.</param>
	/// <param name="a_param_3">Parameter 3.</param>
	/// <param name="a_param_4">Parameter 4.</param>
	/// <param name="a_param_5">Parameter 5.</param>
	/// <param name="a_param_6">Parameter 6.</param>
	/// <param name="a_param_7">Parameter 7.</param>
	/// <param name="a_param_8">Parameter 8.</param>
	/// <param name="a_param_9">Parameter 9.</param>
	/// <param name="a_param_10">Parameter 10.</param>
	private static string GetCompleteParamString(string a_parameter,
	                                             string a_param_1,
	                                             string a_param_2,
	                                             string a_param_3,
	                                             string a_param_4,
	                                             string a_param_5,
	                                             string a_param_6,
	                                             string a_param_7,
	                                             string a_param_8,
	                                             string a_param_9,
	                                             string a_param_10)
	{
		// Always joins exactly eleven values with ten ';', so an empty or null value still
		// occupies its field and positions stay fixed. For example, ("a", "b", "", …) starts
		// "a;b;;". A value that itself contains ';' would shift the apparent field count.
		string m_param_str = a_parameter + ";" +
							 a_param_1   + ";" +
							 a_param_2   + ";" +
							 a_param_3   + ";" +
							 a_param_4   + ";" +
							 a_param_5   + ";" +
							 a_param_6   + ";" +
							 a_param_7   + ";" +
							 a_param_8   + ";" +
							 a_param_9   + ";" +
							 a_param_10;
		return m_param_str;
	}

	/// <summary>
	/// Gets the synergy status.
	/// </summary>
	/// <returns><c>true</c>, if synergy status was gotten, <c>false</c> otherwise.</returns>
	/// <param name="a_char">A character.</param>
	private static bool GetSynergyStatus(CharacterDetails a_char)
	{
		int synergies = 0;
		bool activ = false;

		if (a_char == null)
			return false;
		
		// A null character, or a null or empty synergy list, counts as having no active synergy
		// and returns false without searching.
		if (a_char.m_SynergyList != null &&
		    a_char.m_SynergyList.Count > 0)
		{
			// Counts the synergies whose m_IsEnabled is true. Any exception while counting is
			// swallowed and leaves the count at zero, so the method then returns false.
			try
			{
				synergies = a_char.m_SynergyList.FindAll(q =>
					{
						bool eval = true;
						return q.m_IsEnabled == eval;
					}).ToList().Count;
			}
			catch
			{
				//do nothing
			}
		}
		
		// Any non-zero count means active. For example, three synergies with one enabled gives a
		// count of 1 and a result of true.
		if (synergies > 0)
			activ = true;
		
		return activ;
	}

	/// <summary>
	/// Gets the name of the currency.
	/// </summary>
	/// <returns>The currency name.</returns>
	/// <param name="curr">Curr.</param>
	private static string GetCurrencyName(NorneRex.eCurrency curr)
	{
		// Only the four listed currencies map to names; any other eCurrency value reaches the
		// default branch and returns an empty string.
		switch (curr)
		{
			case NorneRex.eCurrency.Gold:	
				return "Gold";
			case NorneRex.eCurrency.Cash:	
				return "Cash";
			case NorneRex.eCurrency.Hustle:	
				return "Hustle";
			case NorneRex.eCurrency.Stable:
				return "Stable";
			default:
				break;
		}
		return string.Empty;
	}

	/// <summary>
	/// Bools the evaluator.
	/// </summary>
	/// <returns>The evaluator.</returns>
	/// <param name="a_bool">A bool.</param>
	private static string BoolEvaluator(bool a_bool)
	{
		string m_str;
		
		if (a_bool == true)
			m_str = "YES";
		else
			m_str = "NO";
		
		return m_str;
	}

	/// <summary>
	/// The active belt bonus's count as text, "0" when there is no bonus list.
	/// </summary>
	private static string GetBeltBonusCount()
	{
		// GameManager.Instance and MyPlayerData are dereferenced directly and assumed present;
		// only ActiveBeltBonus and its BonusList are null-checked before Count is read.
		return (GameManager.Instance.MyPlayerData.ActiveBeltBonus != null && GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList != null) ? GameManager.Instance.MyPlayerData.ActiveBeltBonus.BonusList.Count.ToString() : "0";
	}

	/// <summary>
	/// Gets the bar seperator param.
	/// </summary>
	/// <returns>The bar seperator param.</returns>
	/// <param name="param1">Param1.</param>
	/// <param name="param2">Param2.</param>
	private static string GetBarSeperatorParam(string param1, string param2)
	{
		// Returns empty only when both parts are null or empty. If just one part is set the bar is
		// kept, so ("A", "") gives "A|" and ("", "B") gives "|B".
		if (!string.IsNullOrEmpty(param1) ||
		    !string.IsNullOrEmpty(param2))
			return param1 + "|" + param2;
		else
			return string.Empty;
	}

	/// <summary>
	/// Gets the double bar seperator param.
	/// </summary>
	/// <returns>The double bar seperator param.</returns>
	/// <param name="param1">Param1.</param>
	/// <param name="param2">Param2.</param>
	private static string GetDoubleBarSeperatorParam(string param1, string param2)
	{
		// Unlike GetBarSeperatorParam this always joins, so two empty parts still give "||".
		return param1 + "||" + param2;
	}

	/// <summary>
	/// Gets the name of the item.
	/// </summary>
	/// <returns>The item name.</returns>
	/// <param name="_item">Item.</param>
	private static string GetItemName(RewardItem _item)
	{
		// Any category not handled below falls back to its category name alone. CURRENCY reads
		// SubType1 as an eCurrency, and CHARACTERS joins the name and rarity with '_'.
		string m_name = _item.ItemCat.ToString();
		
		switch (_item.ItemCat)
		{
			case eItemCategory.CURRENCY:
				m_name = ((NorneRex.eCurrency)_item.SubType1).ToString();
				break;
			case eItemCategory.CHARACTERS:
				m_name = ((eCharacterNames)_item.SubType1).ToString() + "_" + ((eRarity)_item.SubType2).ToString();
				break;
		}
		
		return m_name;
	}

	/// <summary>
	/// Gets the name of the item qty full.
	/// </summary>
	/// <returns>The item name qty full.</returns>
	/// <param name="_item">Item.</param>
	private static string GetItemNameQtyFull(RewardItem _item)
	{
		// Produces three '|'-separated fields: name, second qualifier and quantity. Categories
		// with one qualifier leave the middle empty, so a heal kit of 5 becomes "<type>||5".
		// Categories not listed return only the category name, without any quantity.
		string m_name = _item.ItemCat.ToString();
		
		switch (_item.ItemCat)
		{
			case eItemCategory.CHARACTERS:
				m_name = ((eCharacterNames)_item.SubType1).ToString() + "|" + 
							((eRarity)_item.SubType2).ToString() + "|" +
							_item.Quantity;
				break;
			case eItemCategory.HEAL_REVIVE_KIT:
				m_name = ((eHealKitType)_item.SubType1).ToString()  + "|" +
						   "|" +
							_item.Quantity.ToString();
				break;
			case eItemCategory.BOOSTS:
				m_name = ((eBoostID)_item.SubType1).ToString()	  + "|" +
							"|" +
							_item.Quantity.ToString();
				break;
			case eItemCategory.ENERGY_REFILLS:
				m_name = ((eEnergyRefillsTypes)_item.SubType1).ToString()  + "|" +
							"|" + 
							_item.Quantity.ToString();
				break;
			case eItemCategory.GACHA:
				m_name = ((GachaType)_item.SubType1).ToString() + "|" +
							"|" +
						  	_item.Quantity.ToString();
				break;
			case eItemCategory.GACHA_SHARDS:
				m_name = ((GachaType)_item.SubType1).ToString() + "|" +
							"|" +
							_item.Quantity.ToString();
				break;
			case eItemCategory.CHAR_LEVELUP_MATERIAL:
				// For level-up materials SubType1 holds the tier and SubType2 the color, but the
				// color is written first in the string.
				eCharacterColors colorLvl = (eCharacterColors)_item.SubType2;
				eTierType tierLvl = (eTierType)_item.SubType1;
				
				m_name = colorLvl.ToString() + "|" + 
							tierLvl.ToString() + "|" +
							_item.Quantity.ToString();
				break;
			case eItemCategory.CHAR_RANKUP_MATERIAL:
				m_name = ((eRankUpMaterialTypes)_item.SubType2).ToString() + "|" +
							((eTierType)_item.SubType1).ToString() + "|" + 
							_item.Quantity.ToString();
				break;
			case eItemCategory.CURRENCY:
				string m_currency = string.Empty;
				
				// Currency is resolved from the raw SubType1 rather than through GetCurrencyName.
				// 0 gives Gold, 1 gives Cash, and any other value leaves the name empty, so
				// SubType1 2 with quantity 40 gives "||40".
				if (_item.SubType1 == 0)
					m_currency = "Gold";
				else if (_item.SubType1 == 1)
					m_currency = "Cash";
				
				m_name = m_currency + "|" +
							"|" +
							_item.Quantity.ToString();
				break;
			case eItemCategory.XP:
				m_name = "XP" + "|" +
						 "|" +
							_item.Quantity.ToString();
				break;
			case eItemCategory.OVERDRIVE_MATERIAL:
			case eItemCategory.SKILL_MATERIAL_SMASH:
			case eItemCategory.SKILL_MATERIAL_STYLE:
			case eItemCategory.SKILL_MATERIAL_STEAL:
				// Both parts are prefixed with the category and so are never empty, which means
				// the bar helper always joins them. The result is
				// "<CAT>_<rarity>|<CAT>_<color>|<qty>".
				m_name = GetBarSeperatorParam(_item.ItemCat.ToString() + "_" + ((eRarity)_item.SubType1).ToString(),
											  _item.ItemCat.ToString() + "_" + ((eCharacterColors)_item.SubType2).ToString()) + "|" +
									_item.Quantity.ToString();
				break;
			case eItemCategory.AUTO_WIN_TICKET:
				m_name = ((eEpisodeDifficulty)_item.SubType1).ToString()  + "|" +
							"|" + 
							_item.Quantity.ToString();
				break;
		}
		
		return m_name;
	}

	/// <summary>
	/// Gets the name of the item qty.
	/// </summary>
	/// <returns>The item name qty.</returns>
	/// <param name="_item">Item.</param>
	private static string GetItemNameQty(RewardItem _item)
	{
		// Like GetItemNameQtyFull but without the empty middle field. Single-qualifier items give
		// "<type>|<qty>", characters give name and rarity with no quantity, and unlisted
		// categories give only the category name.
		string m_name = _item.ItemCat.ToString();
		
		switch (_item.ItemCat)
		{
			case eItemCategory.CHARACTERS:
				m_name = ((eCharacterNames)_item.SubType1).ToString() + "|" + 
							((eRarity)_item.SubType2).ToString();
				break;
			case eItemCategory.HEAL_REVIVE_KIT:
				m_name = ((eHealKitType)_item.SubType1).ToString() + "|" + _item.Quantity.ToString();
				break;
			case eItemCategory.BOOSTS:
				m_name = ((eBoostID)_item.SubType1).ToString()	  + "|" + _item.Quantity.ToString();
				break;
			case eItemCategory.ENERGY_REFILLS:
				m_name = ((eEnergyRefillsTypes)_item.SubType1).ToString() + "|" + _item.Quantity.ToString();
				break;
			case eItemCategory.GACHA:
				m_name = ((GachaType)_item.SubType1).ToString() + "|" + _item.Quantity.ToString();
				break;
			case eItemCategory.GACHA_SHARDS:
				m_name = ((GachaType)_item.SubType1).ToString() + "|" + _item.Quantity.ToString();
				break;
			case eItemCategory.CHAR_LEVELUP_MATERIAL:
				eCharacterColors colorLvl = (eCharacterColors)_item.SubType2;
				eTierType tierLvl = (eTierType)_item.SubType1;

				// The level-up entry gains a fourth field, the material's m_xp looked up in the
				// warehouse collection by tier and color. This gives "<color>|<tier>|<qty>|<xp>",
				// and the lookup runs for every level-up item formatted.
				int xp = (int)GameManager.Instance.MyWareHouse.MyLevelUpCollection.GetLevelUpMaterial(tierLvl, colorLvl).m_xp;
				
				m_name = colorLvl.ToString() + "|" + tierLvl.ToString() + "|" + _item.Quantity.ToString() + "|" + xp;
				break;
			case eItemCategory.CHAR_RANKUP_MATERIAL:
				m_name = ((eRankUpMaterialTypes)_item.SubType2).ToString() + "|" +
							((eTierType)_item.SubType1).ToString() + "|" + _item.Quantity.ToString();
				break;
			case eItemCategory.CURRENCY:
				string m_currency = string.Empty;
				
				// Uses the same raw SubType1 mapping as GetItemNameQtyFull: 0 gives Gold, 1 gives
				// Cash, and any other value gives an empty name, so the string begins with '|'.
				if (_item.SubType1 == 0)
					m_currency = "Gold";
				else if (_item.SubType1 == 1)
					m_currency = "Cash";
				
				m_name = m_currency + "|" + _item.Quantity.ToString();
				break;
			case eItemCategory.XP:
				m_name = "XP" + "|" + _item.Quantity.ToString();
				break;
			case eItemCategory.OVERDRIVE_MATERIAL:
			case eItemCategory.SKILL_MATERIAL_SMASH:
			case eItemCategory.SKILL_MATERIAL_STYLE:
			case eItemCategory.SKILL_MATERIAL_STEAL:
				// The inner helper yields "<rarity>|<color>", which is never empty, so the result
				// has four fields: "<CAT>|<rarity>|<color>|<qty>".
				m_name = GetBarSeperatorParam(_item.ItemCat.ToString(),
											  GetBarSeperatorParam(((eRarity)_item.SubType1).ToString(), 
					                           					   ((eCharacterColors)_item.SubType2).ToString())) + "|" +
									_item.Quantity.ToString();
				break;
			case eItemCategory.AUTO_WIN_TICKET:
				m_name = ((eEpisodeDifficulty)_item.SubType1).ToString() + "|" + _item.Quantity.ToString();
				break;
		}
		
		return m_name;
	}

	/// <summary>
	/// Gets the name of the item qty for list.
	/// </summary>
	/// <returns>The item name qty for list.</returns>
	/// <param name="_itemList">Item list.</param>
	/// <param name="_evt">_evt.</param>
	private static string GetItemNameQtyForList(List<RewardItem> _itemList, EventData _evt = null)
	{
		string m_List = string.Empty;
		
		// Items are joined with "||". Item strings use single '|' inside, so the double bar marks
		// item boundaries; for example, two boosts give "A|2||B|1".
		for (int i = 0; i < _itemList.Count; i++)
		{
			m_List += GetItemNameQty(_itemList[i]);
			
			if (i < _itemList.Count - 1)
				m_List += "||";
		}
		
		// For a team-select event the team string is appended to the last item after a single '|',
		// so it sits inside the same slot.
		if (_evt != null && _evt.IsTeamSelect == true)	// Opponent Deck Boss
			m_List = m_List + "|" + GetTeamSelectString();
		
		// The closing ';' is added only to non-empty output. An empty list without team select
		// returns "", which is why callers write an empty slot's ';' themselves.
		if (m_List != string.Empty)
			m_List += ";";
		return m_List;
	}

	/// <summary>
	/// Gets the param list reward all.
	/// </summary>
	/// <returns>The param list reward all.</returns>
	/// <param name="a_rewardList">A reward list.</param>
	/// <param name="_evt">_evt.</param>
	private static string GetParamList_RewardOthers(List<RewardItem> a_rewardList, EventData _evt = null)
	{
		string m_param = string.Empty;
		
		// Characters_Rewards
		List<RewardItem> m_cards = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.CHARACTERS);
		
		// Heal_Kit_Rewards
		List<RewardItem> m_heal_kit = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.HEAL_REVIVE_KIT);
		
		// Boost_Rewards
		List<RewardItem> m_boosts = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.BOOSTS);
		
		// Energy_Refill_Rewards
		List<RewardItem> m_refills = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.ENERGY_REFILLS);
		
		// Gacha_Rewards
		List<RewardItem> m_gacha = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.GACHA);
		
		// Gacha_Shard_Rewards
		List<RewardItem> m_gacha_shard = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.GACHA_SHARDS);
		
		// Overdrive_Material_Rewards
		List<RewardItem> m_overdrive_material = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.OVERDRIVE_MATERIAL);
		
		// Skillup_Material_Rewards
		List<RewardItem> m_skillup_material = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.SKILL_MATERIAL_SMASH ||
		                                                                x.ItemCat == eItemCategory.SKILL_MATERIAL_STYLE ||
		                                                                x.ItemCat == eItemCategory.SKILL_MATERIAL_STEAL);
		
		// XP_Level_Rewards
		List<RewardItem> m_xp_level = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.XP);
		
		// Eight slots follow in fixed order: characters, heal kits, boosts, refills, gacha, gacha
		// shards, overdrive and skill-up materials, each ending in ';'. List.FindAll returns an
		// empty list rather than null, so the Count test decides each slot.
		if (m_cards == null || m_cards.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_cards);
		
		if (m_heal_kit == null || m_heal_kit.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_heal_kit);
		
		if (m_boosts == null || m_boosts.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_boosts);
		
		if (m_refills == null || m_refills.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_refills);
		
		if (m_gacha == null || m_gacha.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_gacha);
		
		if (m_gacha_shard == null || m_gacha_shard.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_gacha_shard);
		
		if (m_overdrive_material == null || m_overdrive_material.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_overdrive_material);
		
		// The team-select string lands in the last slot. It stands alone when there are no
		// skill-up materials; otherwise GetItemNameQtyForList appends it after those items.
		if (m_skillup_material == null || m_skillup_material.Count == 0)
		{
			if (_evt != null && _evt.IsTeamSelect == true)
				m_param += GetTeamSelectString() + ";";
			else
				m_param += ";";
		}
		else
			m_param += GetItemNameQtyForList(m_skillup_material, _evt);
		
		// Eight bare ';' means every slot was empty and no team select applied. The method then
		// returns "" and drops the XP field as well, so a list of only XP items also yields an
		// empty string.
		if (m_param == ";;;;;;;;")
		{
			m_param = string.Empty;
			return m_param;
		}
		
		// XP quantities are summed across all XP items and appended as the closing field. For
		// example, items of 50 and 25 give 75, which is written as "<level>|75|<balance>;".
		int xp_total = 0;
		
		for (int i = 0; i < m_xp_level.Count; i++)
			xp_total += m_xp_level[i].Quantity;
		
		m_param += GetXPStatus(xp_total) + ";";
		
		return m_param;
	}

	/// <summary>
	/// Gets the param list reward all.
	/// </summary>
	/// <returns>The param list reward all.</returns>
	/// <param name="a_rewardList">A reward list.</param>
	/// <param name="_evt">_evt.</param>
	private static string GetParamList_RewardLvlUp(List<RewardItem> a_rewardList, EventData _evt = null)
	{
		string m_param = string.Empty;
		
		// Level_Up_Rewards
		List<RewardItem> m_levelup = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.CHAR_LEVELUP_MATERIAL);
		
		// XP_Level_Rewards
		List<RewardItem> m_xp_level = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.XP);
		
		// Merges level-up items by color 0..6 and tier 1..5, summing quantities into one new
		// RewardItem per pair. For example, two tier-2 items of color 3 with quantities 4 and 6
		// become one item of 10. Items whose color or tier falls outside these ranges are dropped.
		List<RewardItem> m_lvlup_param = new List<RewardItem>();
		
		// Special Handling for Level Up Material Types
		for (int _color = 0; _color < 7; _color++)
		{
			for (int _tier = 1; _tier < 6; _tier++)
			{
				// The lambda captures the loop variables, but FindAll runs at once, so each pass
				// filters on the current _color and _tier values.
				List<RewardItem> item = m_levelup.FindAll(x => x.SubType1 == _tier &&
				                                               x.SubType2 == _color);
				
				if (item != null && item.Count > 0)
				{
					int totalQty = item.Sum(x => x.Quantity);
					// The merged item copies its category and subtypes from the first match; only
					// its quantity is the summed total.
					RewardItem i = new RewardItem(item[0].ItemCat, item[0].SubType1, item[0].SubType2, totalQty);
					m_lvlup_param.Add(i);
				}
			}
		}
		
		// Without any level-up materials the result is empty, even if the list also held XP or
		// team-select data.
		if (m_lvlup_param == null || m_lvlup_param.Count == 0)
		{
			m_param = string.Empty;
			return m_param;
		}
		
		List<RewardItem> m_whiteLvlUpMat = m_lvlup_param.FindAll(x => x.SubType2 == (int)eCharacterColors.TRANSPERENT);
		List<RewardItem> m_blueLvlUpMat = m_lvlup_param.FindAll(x => x.SubType2 == (int)eCharacterColors.POWERHOUSE);
		List<RewardItem> m_greenLvlUpMat = m_lvlup_param.FindAll(x => x.SubType2 == (int)eCharacterColors.BRAWLER);
		List<RewardItem> m_orangeLvlUpMat = m_lvlup_param.FindAll(x => x.SubType2 == (int)eCharacterColors.HIGHFLYER);
		List<RewardItem> m_purpleLvlUpMat = m_lvlup_param.FindAll(x => x.SubType2 == (int)eCharacterColors.SHOWMAN);
		List<RewardItem> m_yellowLvlUpMat = m_lvlup_param.FindAll(x => x.SubType2 == (int)eCharacterColors.TECHNICAL);
		List<RewardItem> m_redLvlupMat = m_lvlup_param.FindAll(x => x.SubType2 == (int)eCharacterColors.WILDCARD);
		
		// Seven color slots follow in the fixed order TRANSPERENT, POWERHOUSE, BRAWLER, HIGHFLYER,
		// SHOWMAN, TECHNICAL, WILDCARD, each ending in ';'. Because of the merge loop order, items
		// within a slot appear by ascending tier.
		if (m_whiteLvlUpMat == null || m_whiteLvlUpMat.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_whiteLvlUpMat);
		
		if (m_blueLvlUpMat == null || m_blueLvlUpMat.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_blueLvlUpMat);
		
		if (m_greenLvlUpMat == null || m_greenLvlUpMat.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_greenLvlUpMat);
		
		if (m_orangeLvlUpMat == null || m_orangeLvlUpMat.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_orangeLvlUpMat);
		
		if (m_purpleLvlUpMat == null || m_purpleLvlUpMat.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_purpleLvlUpMat);
		
		if (m_yellowLvlUpMat == null || m_yellowLvlUpMat.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_yellowLvlUpMat);
		
		if (m_redLvlupMat == null || m_redLvlupMat.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_redLvlupMat);
		
		int xp_total = 0;
		
		for (int i = 0; i < m_xp_level.Count; i++)
			xp_total += m_xp_level[i].Quantity;
		
		// An eighth slot holds the team-select string or stays empty, then the XP status closes
		// the payload. For example, no team select and 0 XP ends the payload with
		// "…;;<level>|0|<balance>;".
		if (_evt != null && _evt.IsTeamSelect == true)
			m_param = m_param + GetTeamSelectString() + ";" + GetXPStatus(xp_total) + ";";
		else
			m_param += ";" + GetXPStatus(xp_total) + ";";
		
		return m_param;
	}

	/// <summary>
	/// Gets the param list reward all.
	/// </summary>
	/// <returns>The param list reward all.</returns>
	/// <param name="a_rewardList">A reward list.</param>
	/// <param name="_evt">_evt.</param>
	private static string GetParamList_RewardRankUp(List<RewardItem> a_rewardList, EventData _evt = null)
	{
		string m_param = string.Empty;
		
		// Rank_Up_Rewards
		List<RewardItem> m_rankup = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.CHAR_RANKUP_MATERIAL);
		
		// XP_Level_Rewards
		List<RewardItem> m_xp_level = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.XP);
		
		// Merges rank-up items by material type 0..7 and tier 1..5, in the same way as the
		// level-up builder, summing quantities per pair and dropping items outside those ranges.
		List<RewardItem> m_rankup_param = new List<RewardItem>();
		
		// Special Handling for Rank Up Material Types
		for (int _matType = 0; _matType < 8; _matType++)
		{
			for (int _tier = 1; _tier < 6; _tier++)
			{
				List<RewardItem> item = m_rankup.FindAll(x => x.SubType1 == _tier &&
				                                              x.SubType2 == _matType);
				
				if (item != null && item.Count > 0)
				{
					int totalQty = item.Sum(x => x.Quantity);
					RewardItem i = new RewardItem(item[0].ItemCat, item[0].SubType1, item[0].SubType2, totalQty);
					m_rankup_param.Add(i);
				}
			}
		}
		
		// Without any rank-up materials the result is empty, whatever XP the list holds.
		if (m_rankup_param == null || m_rankup_param.Count == 0)
		{
			m_param = string.Empty;
			return m_param;
		}
		
		List<RewardItem> m_cardMat = m_rankup_param.FindAll(x => x.SubType2 == (int)eRankUpMaterialTypes.CARDS);
		List<RewardItem> m_warHarF = m_rankup_param.FindAll(x => x.SubType2 == (int)eRankUpMaterialTypes.WAR_REP_GOLD_FEM);
		List<RewardItem> m_warHarM = m_rankup_param.FindAll(x => x.SubType2 == (int)eRankUpMaterialTypes.WAR_REP_GOLD_MALE);
		List<RewardItem> m_warReputationF = m_rankup_param.FindAll(x => x.SubType2 == (int)eRankUpMaterialTypes.WAR_REP_HARDCORE_LEGEND_FEM);
		List<RewardItem> m_warReputationM = m_rankup_param.FindAll(x => x.SubType2 == (int)eRankUpMaterialTypes.WAR_REP_HARDCORE_LEGEND_MALE);
		List<RewardItem> m_warRepSilF = m_rankup_param.FindAll(x => x.SubType2 == (int)eRankUpMaterialTypes.WAR_REP_SILVER_FEM);
		List<RewardItem> m_warRepSilM = m_rankup_param.FindAll(x => x.SubType2 == (int)eRankUpMaterialTypes.WAR_REP_SILVER_MALE);
		List<RewardItem> m_warRepActF = m_rankup_param.FindAll(x => x.SubType2 == (int)eRankUpMaterialTypes.WAR_REP_ACTION_FEM);
		
		// Eight material slots follow in fixed order, from CARDS through WAR_REP_ACTION_FEM, each
		// ending in ';' whether it is filled or empty.
		if (m_cardMat == null || m_cardMat.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_cardMat);
		
		if (m_warHarF == null || m_warHarF.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_warHarF);
		
		if (m_warHarM == null || m_warHarM.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_warHarM);
		
		if (m_warReputationF == null || m_warReputationF.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_warReputationF);
		
		if (m_warReputationM == null || m_warReputationM.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_warReputationM);
		
		if (m_warRepSilF == null || m_warRepSilF.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_warRepSilF);
		
		if (m_warRepSilM == null || m_warRepSilM.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_warRepSilM);
		
		// The last slot also carries the team-select string, alone when the slot is empty or
		// appended after its items. There is no separate team slot here, unlike the level-up
		// builder, so the XP field follows directly.
		if (m_warRepActF == null || m_warRepActF.Count == 0)
		{
			if (_evt != null && _evt.IsTeamSelect == true)
				m_param = m_param + GetTeamSelectString() + ";";
			else
				m_param += ";";
		}
		else
			m_param += GetItemNameQtyForList(m_warRepActF, _evt);
		
		int xp_total = 0;
		for (int i = 0; i < m_xp_level.Count; i++)
			xp_total += m_xp_level[i].Quantity;

		// The summed XP of all XP items closes the payload as "<level>|<earned>|<balance>;".
		m_param += GetXPStatus(xp_total) + ";";
		
		return m_param;
	}

	/// <summary>
	/// Gets the param list reward all.
	/// </summary>
	/// <returns>The param list reward all.</returns>
	/// <param name="a_rewardList">A reward list.</param>
	private static string GetParamList_RewardAll_FTUE(List<RewardItem> a_rewardList)
	{
		string m_param = string.Empty;
		
		// Characters_Rewards
		List<RewardItem> m_cards = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.CHARACTERS);
		
		// Heal_Kit_Rewards
		List<RewardItem> m_heal_kit = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.HEAL_REVIVE_KIT);
		
		// Boost_Rewards
		List<RewardItem> m_boosts = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.BOOSTS);
		
		// Energy_Refill_Rewards
		List<RewardItem> m_refills = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.ENERGY_REFILLS);
		
		// Gacha_Rewards
		List<RewardItem> m_gacha = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.GACHA);
		
		// Gacha_Shard_Rewards
		List<RewardItem> m_gacha_shard = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.GACHA_SHARDS);
		
		// Level_Up_Rewards
		List<RewardItem> m_levelup = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.CHAR_LEVELUP_MATERIAL);
		
		// Rank_Up_Rewards
		List<RewardItem> m_rankup = a_rewardList.FindAll(x => x.ItemCat == eItemCategory.CHAR_RANKUP_MATERIAL);
		
		// Eight slots follow in fixed order: characters, heal kits, boosts, refills, gacha, gacha
		// shards, level-up and rank-up materials. Unlike the other builders, items are not merged
		// and no XP or team-select field is added. Level-up items still trigger the warehouse xp
		// lookup in GetItemNameQty.
		if (m_cards == null || m_cards.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_cards);
		
		if (m_heal_kit == null || m_heal_kit.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_heal_kit);
		
		if (m_boosts == null || m_boosts.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_boosts);
		
		if (m_refills == null || m_refills.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_refills);
		
		if (m_gacha == null || m_gacha.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_gacha);
		
		if (m_gacha_shard == null || m_gacha_shard.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_gacha_shard);
		
		if (m_levelup == null || m_levelup.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_levelup);
		
		if (m_rankup == null || m_rankup.Count == 0)
			m_param += ";";
		else
			m_param += GetItemNameQtyForList(m_rankup);
		
		// When all eight slots are empty the result collapses to "", which On_FTUE_Season1_Rewards
		// treats as nothing to send.
		if (m_param == ";;;;;;;;")
		{
			m_param = string.Empty;
		}
		
		return m_param;
	}

	//====================================
	// Currency Balance
	//====================================
	private static string GetAllCurrencyBallance()
	{
		// Three balances joined by '|', in the order cash, gold, then current XP.
		return GetCashBalance() + "|" +
			   GetGoldBalance() + "|" +
			   GetXPBalance();
	}

	/// <summary>
	/// Gets the cash balance.
	/// </summary>
	/// <returns>The cash balance.</returns>
	private static string GetCashBalance()
	{
		// Reports the wallet's huv value as text; this is the balance On_FTUE_Upgrade_LevelUp
		// sends and logs.
		return GameManager.Instance.MyPlayerData.MyWallet.huv.ToString();
	}

	/// <summary>
	/// Gets the gold balance.
	/// </summary>
	/// <returns>The gold balance.</returns>
	private static string GetGoldBalance()
	{
		// Reports the wallet's huu value as text.
		return GameManager.Instance.MyPlayerData.MyWallet.huu.ToString();
	}

	/// <summary>
	/// Gets the xp balance.
	/// </summary>
	/// <returns>The xp balance.</returns>
	private static string GetXPBalance()
	{
		return GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXp.ToString();
	}

	/// <summary>
	/// Gets the xp level.
	/// </summary>
	/// <returns>The xp level.</returns>
	private static string GetXPLevel()
	{
		return GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel.ToString();
	}

	/// <summary>
	/// Gets the XP status.
	/// </summary>
	/// <returns>The XP status.</returns>
	/// <param name="_xpEarn">Xp earn.</param>
	private static string GetXPStatus(int _xpEarn = 0)
	{
		// Builds three '|' fields: the current XP level, the XP passed in (0 by default) and the
		// current XP balance. For example, 75 earned gives "<level>|75|<balance>".
		return GetXPLevel() + "|" +
			   _xpEarn + "|" +
			   GetXPBalance();
	}
}
