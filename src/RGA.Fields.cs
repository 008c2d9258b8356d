/*
 * Builds story mode analytics events, sends them through ZalreLiaManager.SendAnalyticsEvent, and
 * echoes each one through PrintEventLogs. Static fields hold label strings wrapped in rich-text
 * colour tags, two global toggles, and gameplay counters and indices that other code fills in.
 * Each wrapper returns at once when BlockAllRGA is set, assembles an eleven-slot parameter string
 * with GetCompleteParamString, and sends it. The act-end wrappers first scan the reward list. They
 * send one event for each gold-or-cash currency reward, with the type, amount and balance
 * attached, and one plain event when no currency reward is present.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalreLia;
using System;
using System.Reflection;

public partial class RGA
{
    private static string LOG = string.Empty;
    
    public static string screenName = string.Empty;
    
    /// <summary>
    /// Short tags for parameter slots; in this file only SourceStr is used, as the last slot of the
    /// act-end events when a currency reward is present.
    /// </summary>
    private static string SourceStr = "Source";
    private static string SinkStr = "Sink";
    private static string OnStr = "On";
    private static string OffStr = "Off";
    
    private static string DASHBACK 	= "DASHBACK";
    private static string DASHFOR 	= "DASHFOR";
    private static string BLOCK 	= "BLOCK";
    private static string TAP 		= "TAP";
    private static string SWIPE 	= "SWIPE";
    private static string INIT 		= "INIT";
    private static string UNBLOCKABLE = "UNBLOCKABLE";
    private static string CHARGE     = "CHARGE";
    private static string SHARED     = "SHARED";
    private static string SIGNATURE  = "SIGNATURE";
    private static string SUPER = "SUPER";
    private static string REVERSAL = "REVERSAL";

    /// <summary>
    /// Unity rich-text colour tags make these labels stand out in the console when PrintEventLogs
    /// writes them.
    /// </summary>
    private static string rgaEventPrefix               = string.Format("<color=yellow>{0}</color>", "RGA_EVENT - ");
    private static string rgaEventMethodNameLabel      = string.Format("<color=lime>{0}</color>", " Method Name - ");
    private static string rgaEventNameLabel            = string.Format("<color=lime>{0}</color>", " Event Name - ");
    private static string rgaEventParametersLabel      = string.Format("<color=lime>{0}</color>", " Parameter(s) - ");

    private static string currencyTypeLabel     = string.Format("<color=red>{0}</color>", " Currency Type - ");
    private static string currencyValueLabel    = string.Format("<color=red>{0}</color>", " Currency Amount - ");
    private static string currencyBalanceLabel  = string.Format("<color=red>{0}</color>", " Currency Balance - ");
    
    #region Global Toggles

    /// <summary>
    /// Starts true; nothing in this file reads it. BlockAllRGA, by contrast, is the first check in
    /// every wrapper below.
    /// </summary>
    public static bool BlockGameRGA = true;
    /// <summary>
    /// This Property is just to prevent bugs while teting during local development, 
    /// </summary>
    public static bool BlockAllRGA = false;

    #endregion
	#region Store Item status tracking

	#region MyStash specific tracking

	/// <summary>
	/// Plain data holder with public fields and no logic of its own.
	/// </summary>
	public class StashItemInfoRGA
	{
		public StashItemInfoRGA()
		{
		}
		
		public eItemCategory itemCategory;
		public int			 itemSubType1;
		public int			 itemSubType2;
		public string 		 itemName;
		public int    		 itemQuantity;
		public int    		 itemCost;
	}


	#endregion

	#endregion
    #region Gameplay vars for tracking
    public class PinStatus
    {
        public PinStatus()
        {
        }
        
        /// <summary>
        /// playerIdx is zero-based but printed one-based. Example: prefix "P", playerIdx 0,
        /// isForcePin true, success false, healthAmount 0.5 gives "P1T:Fail|0.5".
        /// </summary>
        public string Format()
        {
            return prefix + (playerIdx + 1).ToString() + (isForcePin ? "T" : "F") + ":" + (success ? "Success" : "Fail") + "|" + healthAmount;
        }
        
        public string prefix;
        public int playerIdx;
        public bool success;
        public float healthAmount;
        public bool isForcePin;
    }
    
    /// <summary>
    /// Shared static list, so entries from every caller build up until some code clears it.
    /// </summary>
    public static List<PinStatus>			listOfPinStatus = new List<PinStatus>();
    /// <summary>
    /// These indices start at -1 and the PvP counters at 0; nothing in this file assigns any of
    /// them.
    /// </summary>
    public static int                       CompletedFightNodeIndex         = (-1);
    public static int                       CompletedFightSeasonIndex       = (-1);
    public static int                       CompletedFightEpisodeIndex      = (-1);
    public static int                       CompletedDifficultyIndex        = (-1);
    public static int                       PvP_Single_FightCount           = 0;
    public static int                       PvP_Tag_FightCount              = 0;
    public static int                       PvP_Rival_FightCount            = 0;

    #endregion

    #region Story Mode Wrapper Functions

    /// <summary>
    /// The first pass over rewards only sets the currency flag and records XP; if several XP
    /// rewards exist, the last one's quantity wins.
    /// </summary>
    public static void OnSPVE_Act_End_EXT(int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
    {
    	if(BlockAllRGA)
			return;
		
		//See if we have currency to record also
		bool currencyPresent = false;
		int xp = 0;
		for(int i = 0; i < rewards.Count; i++)
		{
			switch(rewards[i].ItemCat)
			{
				case eItemCategory.CURRENCY:
				{
					currencyPresent = true;
				}
				break;
				
				case eItemCategory.XP:
				{
					xp = rewards[i].Quantity;
				}
				break;
				
				default:
				{
				}
				break;
			}
		}

    	// Example: StoryIndex 2, seasonIdx 1, episodeIdx 3 gives "T2_ACT1_EP3|" followed by the
    	// eDifficulty name for difficultyIdx; a negative StoryIndex gives "TDefault_ACT1_EP3|…".
    	// If difficultyIdx matches no enum member, the number is printed instead.
    	string currToUse = "T" + (GameManager.Instance.StoryModeMgr.StoryIndex >= 0 ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + 
    						"_ACT" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + (eDifficulty)difficultyIdx;
    	string parameterString = "";

		// This version has no currency name in the second slot and is sent only on the no-currency
		// path below.
		parameterString = GetCompleteParamString(currToUse,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			GetXPStatus(xp),
			string.Empty,
			string.Empty,
			string.Empty,
			(currencyPresent == true ? SourceStr : string.Empty)
		);

        NorneRex.eCurrency currencyType = NorneRex.eCurrency.None;
        int currencyAmount = -1;

		foreach(RewardItem reward in rewards)
		{
			if(reward.ItemCat == eItemCategory.CURRENCY)
			{
				// Only SubType1 values 0 and 1 are cast to a currency; a currency reward with any
				// other subtype sends nothing here, and because currencyPresent is already true,
				// the plain event below is skipped as well.
				if(reward.SubType1 == 1 || reward.SubType1 == 0)
				{
					currencyType = (NorneRex.eCurrency)reward.SubType1;
					
						currencyAmount = reward.Quantity;

						// Rebuilds the same status string, then fills the second slot with the
						// currency name, so each qualifying reward produces its own parameter
						// string.
						currToUse = "T" + (GameManager.Instance.StoryModeMgr.StoryIndex >= 0 ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + 
							"_ACT" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + (eDifficulty)difficultyIdx;
    					parameterString = GetCompleteParamString(currToUse,
    						GetCurrencyName(currencyType),
    						string.Empty,
    						string.Empty,
							string.Empty,
							string.Empty,
    						GetXPStatus(xp),
							string.Empty,
							string.Empty,
    						string.Empty,
    						(currencyPresent == true ? SourceStr : string.Empty)
    					);
    					
    					// Sent once per qualifying reward, so a gold reward plus a cash reward
    					// yields two events. Currency value 0 attaches GetGoldBalance and any
    					// other value attaches GetCashBalance.
    					ZalreLiaManager.SendAnalyticsEvent("SPVE_Act_End", parameterString, ((int)currencyType).ToString(), currencyAmount.ToString(), ((int)currencyType == 0) ? GetGoldBalance() : GetCashBalance());
						// The log shows the currency enum name, while the sent event carries its
						// numeric value.
						PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Act_End", parameterString, currencyType.ToString(), currencyAmount.ToString(), ((int)currencyType == 0) ? GetGoldBalance() : GetCashBalance());
				}
			}
		}

		//no currency for this reward, but we still need to send the event
		if(currencyPresent == false)
		{
    		ZalreLiaManager.SendAnalyticsEvent("SPVE_Act_End", parameterString);
    		PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Act_End", parameterString);
		}
    }
    
    /// <summary>
    /// Same flow as OnSPVE_Act_End_EXT, including the per-reward currency events and the
    /// no-currency fallback; only the event name "SPVE_Act_100_End" differs.
    /// </summary>
    public static void OnSPVE_Act_100_End_EXT(int seasonIdx, int episodeIdx, int difficultyIdx, List<RewardItem> rewards)
    {
    	if(BlockAllRGA)
			return;
		
		//See if we have currency to record also
		bool currencyPresent = false;
		int xp = 0;
		for(int i = 0; i < rewards.Count; i++)
		{
			switch(rewards[i].ItemCat)
			{
				case eItemCategory.CURRENCY:
				{
					currencyPresent = true;
				}
				break;
				
				case eItemCategory.XP:
				{
					xp = rewards[i].Quantity;
				}
				break;
				
				default:
				{
				}
				break;
			}
		}

    	string currToUse = "T" + (GameManager.Instance.StoryModeMgr.StoryIndex >= 0 ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + 
    						"_ACT" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + (eDifficulty)difficultyIdx;
    	string parameterString = "";

		parameterString = GetCompleteParamString(currToUse,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			GetXPStatus(xp),
			string.Empty,
			string.Empty,
			string.Empty,
			(currencyPresent == true ? SourceStr : string.Empty)
		);

        NorneRex.eCurrency currencyType = NorneRex.eCurrency.None;
        int currencyAmount = -1;

		foreach(RewardItem reward in rewards)
		{
			if(reward.ItemCat == eItemCategory.CURRENCY)
			{
				if(reward.SubType1 == 1 || reward.SubType1 == 0)
				{
					currencyType = (NorneRex.eCurrency)reward.SubType1;
					
						currencyAmount = reward.Quantity;

						currToUse = "T" + (GameManager.Instance.StoryModeMgr.StoryIndex >= 0 ? GameManager.Instance.StoryModeMgr.StoryIndex.ToString() : "Default") + 
							"_ACT" + seasonIdx.ToString() + "_EP" + episodeIdx.ToString() + "|" + (eDifficulty)difficultyIdx;
    					parameterString = GetCompleteParamString(currToUse,
    						GetCurrencyName(currencyType),
    						string.Empty,
    						string.Empty,
							string.Empty,
							string.Empty,
    						GetXPStatus(xp),
							string.Empty,
							string.Empty,
    						string.Empty,
    						(currencyPresent == true ? SourceStr : string.Empty)
    					);
    					
    					ZalreLiaManager.SendAnalyticsEvent("SPVE_Act_100_End", parameterString, ((int)currencyType).ToString(), currencyAmount.ToString(), ((int)currencyType == 0) ? GetGoldBalance() : GetCashBalance());
						PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Act_100_End", parameterString, currencyType.ToString(), currencyAmount.ToString(), ((int)currencyType == 0) ? GetGoldBalance() : GetCashBalance());
				}
			}
		}

		//no currency for this reward, but we still need to send the event
		if(currencyPresent == false)
		{
    		ZalreLiaManager.SendAnalyticsEvent("SPVE_Act_100_End", parameterString);
    		PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Act_100_End", parameterString);
		}
    }

    /// <summary>
    /// The helper takes its arguments as fight node, episode, season, difficulty, which is not this
    /// method's parameter order. The first slot holds that status string, the second holds
    /// nodeString, and the rest stay empty.
    /// </summary>
    public static void OnSPVE_FightEndBranch(int _FightNodeIndex, int _difficultyIndex, string nodeString, int _episodeIndex, int _seasonIndex)
    {
        if(BlockAllRGA)
            return;
        
        string parameterString =		GetCompleteParamString(GetStoryModeStatus_Ext(string.Empty, _FightNodeIndex, _episodeIndex, _seasonIndex, _difficultyIndex),
                                        nodeString,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty
                                        );
        
        ZalreLiaManager.SendAnalyticsEvent("SPVE_Fight_End_Branch", parameterString);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Fight_End_Branch", parameterString);
    }

    /// <summary>
    /// Built the same way as OnSPVE_FightEndBranch, but sent under the name "SPVE_Path_Complete".
    /// </summary>
    public static void OnSPVE_BranchPathComplete(int _FightNodeIndex, int _difficultyIndex, string nodeString, int _episodeIndex, int _seasonIndex)
    {
        if(BlockAllRGA)
            return;
        
        string parameterString =		GetCompleteParamString(GetStoryModeStatus_Ext(string.Empty, _FightNodeIndex, _episodeIndex, _seasonIndex, _difficultyIndex),
                                        nodeString,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty,
                                        string.Empty
                                        );
        
        ZalreLiaManager.SendAnalyticsEvent("SPVE_Path_Complete", parameterString);
        PrintEventLogs(MethodBase.GetCurrentMethod().Name, "SPVE_Path_Complete", parameterString);
    }

    #endregion
}
