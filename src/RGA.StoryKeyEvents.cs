/*
 * Reports story-mode episode, tour and act completions and their rewards to the ZalreLia analytics
 * service. Each method also echoes what it sent through PrintEventLogs, tagged with its own
 * reflected method name. Every method returns at once while BlockAllRGA is set; otherwise it
 * builds a key string from the story index (or "Default"), act, episode and difficulty. The End
 * methods scan the reward list for XP and currency, pack the result through
 * GetCompleteParamString, and send either one event per gold or cash reward or a single plain
 * event. The Reward methods split the list into other, level-up and rank-up parameter lists and
 * send one event per non-empty list. Each "100" method repeats its partner's logic under event
 * names that contain "_100".
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using ZalreLia;
using UnityEngine;

public partial class RGA
{
	#region SPVE Story

	#region EPISODE KEY EVENTS

	/// <summary>
	/// Sends "SPVE_Episode_End" for a finished episode. The first pass over rewards collects XP and
	/// whether any currency was given. The second pass sends one event per gold or cash reward. If
	/// no currency reward exists, one plain event goes out instead. A null rewards list throws at
	/// rewards.Count before anything is sent.
	/// </summary>
	public static void OnSPVE_Episode_End_EXT (int seasonIdx, int episodeIdx, int diffIdx, List<RewardItem> rewards)
	{
		// Global switch shared by every method here; when set, nothing is built, sent or logged.
		if (BlockAllRGA)
		{
			return;
		}
			
		// isGetCur decides both the extra field (SourceStr) and whether the plain fallback event
		// is sent at the end.
		bool isGetCur = false;
		int xpGained = 0;
		// An empty list leaves xpGained at 0 and isGetCur false, so exactly one plain event is
		// sent.
		for (int i = 0; i < rewards.Count; i++)
		{
			Was_Properties.eItemCategory itemCat = rewards[i].ItemCat;
			if (itemCat != Was_Properties.eItemCategory.CURRENCY)
			{
				if (itemCat == Was_Properties.eItemCategory.XP)
				{
					// Assigned rather than added, so with several XP rewards only the last one's
					// quantity is reported.
					xpGained = rewards[i].Quantity;
				}
			}
			else
			{
				// Set by any currency-category reward, whatever its SubType1, so it does not
				// guarantee a gold or cash event is sent below.
				isGetCur = true;
			}
		}
			
		// Key format: with StoryIndex 2, seasonIdx 1 and episodeIdx 3 this starts "T2_ACT1_EP3|"
		// followed by the eDifficulty value's name. A negative StoryIndex gives
		// "TDefault_ACT1_EP3|…".
		string param1 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)diffIdx;
		string empty = string.Empty;
		string empty2 = string.Empty;
		string empty3 = string.Empty;
		string empty4 = string.Empty;
		string empty5 = string.Empty;
		// The XP status string goes in the seventh slot of GetCompleteParamString; the call below
		// passes it in that position.
		string p_nme_stat = GetXPStatus(xpGained);
		string empty6 = string.Empty;
		string empty7 = string.Empty;
		string empty8 = string.Empty;
		// The extra (last) slot carries SourceStr only when a currency reward was seen, and stays
		// empty otherwise.
		string p_xtra = ((!isGetCur) ? string.Empty : SourceStr);
		// Eleven positional slots. In this no-currency form only the key, the XP status and the
		// extra slot are filled. This text is what the fallback event sends.
		string text = GetCompleteParamString(param1, empty, empty2, empty3, empty4, empty5, p_nme_stat, empty6, empty7, empty8, p_xtra);
						
		NorneRex.eCurrency eCurrency = NorneRex.eCurrency.None;
		// eCurrency and quantity are only read after the loop assigns them, so the None and -1
		// starting values never reach an event.
		int quantity = -1;
		foreach (RewardItem item in rewards)
		{
			// Only GOLD and CASH sub-types send here. Each matching reward produces its own event,
			// so two gold rewards give two events.
			if (item.ItemCat == Was_Properties.eItemCategory.CURRENCY && (item.SubType1 == (int)NorneRex.eCurrency.GOLD || item.SubType1 == (int)NorneRex.eCurrency.CASH))
			{
				eCurrency = (NorneRex.eCurrency)item.SubType1;
				quantity = item.Quantity;

				// Rebuilt on each match with the same inputs, so it always equals param1.
				string param2 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)diffIdx;
				// Unlike the no-currency text, the second slot now carries the currency's display
				// name.
				string strCurrencyName = GetCurrencyName(eCurrency);
				string empty9 = string.Empty;
				string empty10 = string.Empty;
				string empty11 = string.Empty;
				string empty12 = string.Empty;
				string p_nme_stat2 = GetXPStatus(xpGained);
				string empty13 = string.Empty;
				string empty14 = string.Empty;
				string empty15 = string.Empty;
				// Inside this branch isGetCur is already true, so this always evaluates to
				// SourceStr.
				string p_xtra2 = ((!isGetCur) ? string.Empty : SourceStr);
				// Overwrites text. That is harmless for the fallback, because the fallback runs
				// only when isGetCur is false, and then this loop never matched.
				text = GetCompleteParamString(param2, strCurrencyName, empty9, empty10, empty11, empty12, p_nme_stat2, empty13, empty14, empty15, p_xtra2);
				// The event carries the currency as its numeric enum value and the amount as a
				// string. The balance is GetCashBalance whenever that numeric value is nonzero,
				// and GetGoldBalance when it is zero.
				ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Episode_End", text, ((int)eCurrency).ToString(), quantity.ToString(), (eCurrency != 0) ? GetCashBalance() : GetGoldBalance());
				// The log line receives the currency's enum name instead of its number, so logs
				// and sent events differ in that field.
				PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Episode_End", text, eCurrency.ToString(), quantity.ToString(), (eCurrency != 0) ? GetCashBalance() : GetGoldBalance());
			}
		}

		// Runs only when no reward had the currency category; the event then carries just the
		// packed text with no currency fields.
		if (!isGetCur)
		{
			//If no currency given.
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Episode_End", text);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Episode_End", text);
			return;
		}
	}


	/// <summary>
	/// Same flow as OnSPVE_Episode_End_EXT: XP and currency scan, one event per gold or cash
	/// reward, or a plain fallback. Every event here is named "SPVE_Episode_100_End".
	/// </summary>
	public static void OnSPVE_Episode_100_End_EXT (int seasonIdx, int episodeIdx, int diffIdx, List<RewardItem> rewards)
	{
		if (BlockAllRGA)
		{
			return;
		}
			
		bool isGetCur = false;
		int xpGained = 0;
		for (int i = 0; i < rewards.Count; i++)
		{
			Was_Properties.eItemCategory itemCat = rewards[i].ItemCat;
			if (itemCat != Was_Properties.eItemCategory.CURRENCY)
			{
				if (itemCat == Was_Properties.eItemCategory.XP)
				{
					// As in the other End methods, the last XP reward in the list wins.
					xpGained = rewards[i].Quantity;
				}
			}
			else
			{
				isGetCur = true;
			}
		}

		// Same key as the non-100 episode event, so the two are told apart only by event name.
		string param1 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)diffIdx;
		string empty = string.Empty;
		string empty2 = string.Empty;
		string empty3 = string.Empty;
		string empty4 = string.Empty;
		string empty5 = string.Empty;
		string p_nme_stat = GetXPStatus(xpGained);
		string empty6 = string.Empty;
		string empty7 = string.Empty;
		string empty8 = string.Empty;
		string p_xtra = ((!isGetCur) ? string.Empty : SourceStr);
		string text = GetCompleteParamString(param1, empty, empty2, empty3, empty4, empty5, p_nme_stat, empty6, empty7, empty8, p_xtra);
		
		NorneRex.eCurrency eCurrency = NorneRex.eCurrency.None;
		int quantity = -1;
		foreach (RewardItem item in rewards)
		{
			if (item.ItemCat == Was_Properties.eItemCategory.CURRENCY && (item.SubType1 == (int)NorneRex.eCurrency.GOLD || item.SubType1 == (int)NorneRex.eCurrency.CASH))
			{
				eCurrency = (NorneRex.eCurrency)item.SubType1;
				quantity = item.Quantity;
				string param2 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)diffIdx;
				string strCurrencyName = GetCurrencyName(eCurrency);
				string empty9 = string.Empty;
				string empty10 = string.Empty;
				string empty11 = string.Empty;
				string empty12 = string.Empty;
				string p_nme_stat2 = GetXPStatus(xpGained);
				string empty13 = string.Empty;
				string empty14 = string.Empty;
				string empty15 = string.Empty;
				string p_xtra2 = ((!isGetCur) ? string.Empty : SourceStr);
				text = GetCompleteParamString(param2, strCurrencyName, empty9, empty10, empty11, empty12, p_nme_stat2, empty13, empty14, empty15, p_xtra2);
				// Balance choice follows the same rule: nonzero currency value reports cash, zero
				// reports gold.
				ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Episode_100_End", text, ((int)eCurrency).ToString(), quantity.ToString(), (eCurrency != 0) ? GetCashBalance() : GetGoldBalance());
				PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Episode_100_End", text, eCurrency.ToString(), quantity.ToString(), (eCurrency != 0) ? GetCashBalance() : GetGoldBalance());
			}
		}

		// Fallback for lists without any currency-category reward; it sends the no-currency text
		// built above.
		if (!isGetCur)
		{
			//If no currency given.
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Episode_100_End", text);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Episode_100_End", text);
			return;
		}
	}

	#endregion

	#region TOUR KEY EVENTS

	/// <summary>
	/// Sends the tour reward events.
	/// </summary>
	/// <param name="seasonIdx">Season index.</param>
	/// <param name="episodeIdx">Episode index.</param>
	/// <param name="difficultyIdx">Difficulty index.</param> 
	/// <param name="rewards">Player rewards.</param>
	public static void OnSPVE_Tour_Reward_EXT (int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
	{
		// Checked first, so blocked calls do no string building or reward parsing.
		if (BlockAllRGA)
		{
			return;
		}
			
		// The three key strings are identical. Each one gets its own reward list appended, so one
		// key prefixes up to three separate events.
		string empty = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		string empty2 = string.Empty;
		empty2 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		string empty3 = string.Empty;
		empty3 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		// The same rewards list is passed to all three helpers, each with null as the second
		// argument. Each helper's result is sent only if it is non-empty.
		string paramList_RewardOthers = GetParamList_RewardOthers(rewards, null);
		string paramList_RewardLvlUp = GetParamList_RewardLvlUp(rewards, null);
		string paramList_RewardRankUp = GetParamList_RewardRankUp(rewards, null);
		// An empty parameter list suppresses its event, so a call can send zero to three events in
		// the fixed order others, level-up, rank-up.
		if (paramList_RewardOthers != string.Empty)
		{
			// A ";" separates the key from the list. For example, key "T2_ACT1_EP3|…" plus list L
			// becomes "T2_ACT1_EP3|…;L".
			empty = empty + ";" + paramList_RewardOthers;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Tour_Reward_Others", empty);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Tour_Reward_Others", empty);
		}

		if (paramList_RewardLvlUp != string.Empty)
		{
			// Same key-plus-list pattern, sent as "SPVE_Tour_Level_Up_Rewards".
			empty2 = empty2 + ";" + paramList_RewardLvlUp;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Tour_Level_Up_Rewards", empty2);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Tour_Level_Up_Rewards", empty2);
		}

		if (paramList_RewardRankUp != string.Empty)
		{
			// Rank-up rewards go last; this event is independent of whether the previous two were
			// sent.
			empty3 = empty3 + ";" + paramList_RewardRankUp;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Tour_Rank_Up_Rewards", empty3);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Tour_Rank_Up_Rewards", empty3);
		}
	}

	/// <summary>
	/// Sends the tour 100 reward events.
	/// </summary>
	/// <param name="seasonIdx">Season index.</param>
	/// <param name="episodeIdx">Episode index.</param>
	/// <param name="difficultyIdx">Difficulty index.</param>
	/// <param name="rewards">Player rewards.</param>
	public static void OnSPVE_Tour_100_Reward_EXT (int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
	{
		if (BlockAllRGA)
		{
			return;
		}
			
		// Same key as OnSPVE_Tour_Reward_EXT; only the event names below carry "_100".
		string empty = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		string empty2 = string.Empty;
		empty2 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		string empty3 = string.Empty;
		empty3 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		// The helpers split the list exactly as in the non-100 tour method.
		string paramList_RewardOthers = GetParamList_RewardOthers(rewards, null);
		string paramList_RewardLvlUp = GetParamList_RewardLvlUp(rewards, null);
		string paramList_RewardRankUp = GetParamList_RewardRankUp(rewards, null);
		if (paramList_RewardOthers != string.Empty)
		{
			empty = empty + ";" + paramList_RewardOthers;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Tour_100_Reward_Others", empty);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Tour_100_Reward_Others", empty);
		}
		// Each of the three checks is independent; none depends on another having been sent.
		if (paramList_RewardLvlUp != string.Empty)
		{
			empty2 = empty2 + ";" + paramList_RewardLvlUp;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Tour_100_Level_Up_Rewards", empty2);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Tour_100_Level_Up_Rewards", empty2);
		}

		if (paramList_RewardRankUp != string.Empty)
		{
			empty3 = empty3 + ";" + paramList_RewardRankUp;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Tour_100_Rank_Up_Rewards", empty3);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Tour_100_Rank_Up_Rewards", empty3);
		}
	}



	/// <summary>
	/// Tour completion report, following the same steps as OnSPVE_Episode_End_EXT under the name
	/// "SPVE_Tour_End".
	/// </summary>
	public static void OnSPVE_Tour_End_EXT (int seasonIdx, int episodeIdx, int diffIdx, List<RewardItem> rewards)
	{
		if (BlockAllRGA)
		{
			return;
		}
			
		bool isGetCur = false;
		int xpGained = 0;
		for (int i = 0; i < rewards.Count; i++)
		{
			Was_Properties.eItemCategory itemCat = rewards[i].ItemCat;
			if (itemCat != Was_Properties.eItemCategory.CURRENCY)
			{
				if (itemCat == Was_Properties.eItemCategory.XP)
				{
					// Overwritten by each later XP reward, so only the final XP quantity feeds
					// GetXPStatus.
					xpGained = rewards[i].Quantity;
				}
			}
			else
			{
				isGetCur = true;
			}
		}

		string param1 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)diffIdx;
		string empty = string.Empty;
		string empty2 = string.Empty;
		string empty3 = string.Empty;
		string empty4 = string.Empty;
		string empty5 = string.Empty;
		string p_nme_stat = GetXPStatus(xpGained);
		string empty6 = string.Empty;
		string empty7 = string.Empty;
		string empty8 = string.Empty;
		// Empty whenever no currency-category reward was found; that is also the case where this
		// text is sent by the fallback.
		string p_xtra = ((!isGetCur) ? string.Empty : SourceStr);
		string text = GetCompleteParamString(param1, empty, empty2, empty3, empty4, empty5, p_nme_stat, empty6, empty7, empty8, p_xtra);
		
		NorneRex.eCurrency eCurrency = NorneRex.eCurrency.None;
		int quantity = -1;
		foreach (RewardItem item in rewards)
		{
			// Currency rewards of any other sub-type set isGetCur but send nothing in this loop.
			if (item.ItemCat == Was_Properties.eItemCategory.CURRENCY && (item.SubType1 == (int)NorneRex.eCurrency.GOLD || item.SubType1 == (int)NorneRex.eCurrency.CASH))
			{
				eCurrency = (NorneRex.eCurrency)item.SubType1;
				quantity = item.Quantity;
				string param2 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)diffIdx;
				string strCurrencyName = GetCurrencyName(eCurrency);
				string empty9 = string.Empty;
				string empty10 = string.Empty;
				string empty11 = string.Empty;
				string empty12 = string.Empty;
				string p_nme_stat2 = GetXPStatus(xpGained);
				string empty13 = string.Empty;
				string empty14 = string.Empty;
				string empty15 = string.Empty;
				string p_xtra2 = ((!isGetCur) ? string.Empty : SourceStr);
				text = GetCompleteParamString(param2, strCurrencyName, empty9, empty10, empty11, empty12, p_nme_stat2, empty13, empty14, empty15, p_xtra2);
				// One event per gold or cash reward. The third and fourth arguments are the
				// numeric currency value and the quantity, and the last is the matching balance.
				ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Tour_End", text, ((int)eCurrency).ToString(), quantity.ToString(), (eCurrency != 0) ? GetCashBalance() : GetGoldBalance());
				PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Tour_End", text, eCurrency.ToString(), quantity.ToString(), (eCurrency != 0) ? GetCashBalance() : GetGoldBalance());
			}
		}
		// Reached without sending only when isGetCur is false; the return changes nothing, since
		// the method ends here either way.
		if (!isGetCur)
		{
			//If no currency given.
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Tour_End", text);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Tour_End", text);
			return;
		}
	}



	/// <summary>
	/// Tour "100" completion, with the same logic as OnSPVE_Tour_End_EXT and events named
	/// "SPVE_Tour_100_End".
	/// </summary>
	public static void OnSPVE_Tour_100_End_EXT (int seasonIdx, int episodeIdx, int diffIdx, List<RewardItem> rewards)
	{
		
		if (BlockAllRGA)
		{
			return;
		}
			
		bool isGetCur = false;
		int xpGained = 0;
		for (int i = 0; i < rewards.Count; i++)
		{
			Was_Properties.eItemCategory itemCat = rewards[i].ItemCat;
			if (itemCat != Was_Properties.eItemCategory.CURRENCY)
			{
				if (itemCat == Was_Properties.eItemCategory.XP)
				{
					// Last XP reward wins here too.
					xpGained = rewards[i].Quantity;
				}
			}
			else
			{
				isGetCur = true;
			}
		}

		// Key built exactly as in the other End methods.
		string param1 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)diffIdx;
		string empty = string.Empty;
		string empty2 = string.Empty;
		string empty3 = string.Empty;
		string empty4 = string.Empty;
		string empty5 = string.Empty;
		string p_nme_stat = GetXPStatus(xpGained);
		string empty6 = string.Empty;
		string empty7 = string.Empty;
		string empty8 = string.Empty;
		string p_xtra = ((!isGetCur) ? string.Empty : SourceStr);
		string text = GetCompleteParamString(param1, empty, empty2, empty3, empty4, empty5, p_nme_stat, empty6, empty7, empty8, p_xtra);

		NorneRex.eCurrency eCurrency = NorneRex.eCurrency.None;
		int quantity = -1;
		foreach (RewardItem item in rewards)
		{
			if (item.ItemCat == Was_Properties.eItemCategory.CURRENCY && (item.SubType1 == (int)NorneRex.eCurrency.GOLD || item.SubType1 == (int)NorneRex.eCurrency.CASH))
			{
				eCurrency = (NorneRex.eCurrency)item.SubType1;
				quantity = item.Quantity;
				string param2 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)diffIdx;
				string strCurrencyName = GetCurrencyName(eCurrency);
				string empty9 = string.Empty;
				string empty10 = string.Empty;
				string empty11 = string.Empty;
				string empty12 = string.Empty;
				string p_nme_stat2 = GetXPStatus(xpGained);
				string empty13 = string.Empty;
				string empty14 = string.Empty;
				string empty15 = string.Empty;
				string p_xtra2 = ((!isGetCur) ? string.Empty : SourceStr);
				text = GetCompleteParamString(param2, strCurrencyName, empty9, empty10, empty11, empty12, p_nme_stat2, empty13, empty14, empty15, p_xtra2);
				// Numeric currency value, quantity and the matching cash or gold balance are sent.
				// The paired log below shows the enum name instead of the number.
				ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Tour_100_End", text, ((int)eCurrency).ToString(), quantity.ToString(), (eCurrency != 0) ? GetCashBalance() : GetGoldBalance());
				PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Tour_100_End", text, eCurrency.ToString(), quantity.ToString(), (eCurrency != 0) ? GetCashBalance() : GetGoldBalance());
			}
		}
		// Plain event only when the list held no currency-category reward at all.
		if (!isGetCur)
		{
			//If no currency given.
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Tour_100_End", text);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Tour_100_End", text);
			return;
		}
	}

	#endregion

	#region ACT KEY EVENTS

	/// <summary>
	/// Act reward report. It splits the same rewards into other, level-up and rank-up lists and
	/// sends one "SPVE_Act_…" event for each non-empty list.
	/// </summary>
	public static void OnSPVE_Act_Reward_EXT (int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
	{
		if (BlockAllRGA)
		{
			return;
		}
			
		// Three identical keys, one per possible event. Appending to one never affects the others.
		string empty = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		string empty2 = string.Empty;
		empty2 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		string empty3 = string.Empty;
		empty3 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		// All three lists come from the same rewards with a null second argument; their order here
		// does not affect which events are sent.
		string paramList_RewardOthers = GetParamList_RewardOthers(rewards, null);
		string paramList_RewardLvlUp = GetParamList_RewardLvlUp(rewards, null);
		string paramList_RewardRankUp = GetParamList_RewardRankUp(rewards, null);
		// The order of the three checks fixes the send order: others, then level-up, then rank-up.
		if (paramList_RewardOthers != string.Empty)
		{
			empty = empty + ";" + paramList_RewardOthers;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Act_Reward_Others", empty);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Act_Reward_Others", empty);
		}
		if (paramList_RewardLvlUp != string.Empty)
		{
			empty2 = empty2 + ";" + paramList_RewardLvlUp;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Act_Level_Up_Rewards", empty2);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Act_Level_Up_Rewards", empty2);
		}
		if (paramList_RewardRankUp != string.Empty)
		{
			empty3 = empty3 + ";" + paramList_RewardRankUp;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Act_Rank_Up_Rewards", empty3);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Act_Rank_Up_Rewards", empty3);
		}
	}

	/// <summary>
	/// Same as OnSPVE_Act_Reward_EXT, with each event name carrying "_100".
	/// </summary>
	public static void OnSPVE_Act_100_Reward_EXT (int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
	{
		if (BlockAllRGA)
		{
			return;
		}
			
		string empty = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		string empty2 = string.Empty;
		empty2 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		string empty3 = string.Empty;
		empty3 = "T" + ((GameManager.Instance.StoryModeMgr.StoryIndex >= 0) ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + "_ACT" + seasonIdx + "_EP" + episodeIdx + "|" + (eDifficulty)difficultyIdx;
		// Same helper calls as the non-100 act method, so the two send matching payloads and
		// differ only in event name.
		string paramList_RewardOthers = GetParamList_RewardOthers(rewards, null);
		string paramList_RewardLvlUp = GetParamList_RewardLvlUp(rewards, null);
		string paramList_RewardRankUp = GetParamList_RewardRankUp(rewards, null);
		if (paramList_RewardOthers != string.Empty)
		{
			empty = empty + ";" + paramList_RewardOthers;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Act_100_Reward_Others", empty);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Act_100_Reward_Others", empty);
		}
		if (paramList_RewardLvlUp != string.Empty)
		{
			empty2 = empty2 + ";" + paramList_RewardLvlUp;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Act_100_Level_Up_Rewards", empty2);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Act_100_Level_Up_Rewards", empty2);
		}
		// Like the two checks above, this one sends only when its helper returned a non-empty
		// list.
		if (paramList_RewardRankUp != string.Empty)
		{
			empty3 = empty3 + ";" + paramList_RewardRankUp;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent("SPVE_Act_100_Rank_Up_Rewards", empty3);
			PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Act_100_Rank_Up_Rewards", empty3);
		}
	}


	#endregion
	#endregion
}
