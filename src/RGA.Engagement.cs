/*
 * Turns engagement moments in the game (daily rewards, news-feed banners, home-menu and HUD
 * actions, settings, inbox claims, wallet changes, superstar and overdrive screens, outfits and
 * PvE node choices) into analytics events sent through ZalreLiaManager.SendAnalyticsEvent. Every
 * public method first checks the shared BlockAllRGA flag and returns at once when it is set, so
 * nothing is built or sent. After that, each method builds a payload, most often through
 * GetCompleteParamString with eleven positional values, reading live state from GameManager,
 * AudioManager and the player's wallet. When a reward is Gold or Cash, the method uses the longer
 * overload that also carries a currency id, an amount and the current balance; other cases send
 * only the event name and the payload. Most methods then pass the same payload to PrintEventLogs
 * under their own method name, which they get from reflection.
 */
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using ZalreLia;

/// <summary>
/// Class that handles DORTEDEX_RGA Network.
/// </summary>

public partial class RGA
{
	#region ENGAGEMENT
	/// <summary>
	/// Sends one Daily_Reward event per call, and the shape of the event depends on the reward's
	/// category and currency. A Gold or Cash reward adds the currency id, the quantity and the
	/// matching wallet balance. Every other reward, including currencies other than Gold and Cash,
	/// sends only the name and the parameters. The item must not be null, because its category and
	/// quantity are read before any branch.
	/// </summary>
	public static void OnDailyReward(string dailyRewardType, int numDay, RewardItem item, bool claimDouble = false)
	{

		if (BlockAllRGA)
			return;
		
		string mode = dailyRewardType;
		string content = GetItemNameQty(item);
		string eventParams;
		string action = item.ItemCat.ToString();
		string line_id = numDay.ToString();
		// Chooses the label for the claim type in the fifth positional slot: the double label when
		// claimDouble is true, otherwise "Claim".
		string claim_type = claimDouble ? " Claim_Double" : "Claim";
		eventParams = GetCompleteParamString (mode, content, action, line_id, claim_type, string.Empty,
			GetXPLevel(), string.Empty, string.Empty, string.Empty, string.Empty);
		// The currency check has two steps. A CURRENCY item whose sub-type is neither Gold nor
		// Cash falls through to the plain branch, the same as a non-currency item.
		if (item.ItemCat == eItemCategory.CURRENCY) {
			if (item.SubType1 == (int)NorneRex.eCurrency.Gold || 
				item.SubType1 == (int)NorneRex.eCurrency.Cash)
			{
				// SourceStr is appended only on the currency path. The analytics call receives the
				// currency as its numeric enum value, while the log call below prints the enum
				// name, so the two records show the currency differently. The balance comes from
				// GetGoldBalance when the currency is Gold and from GetCashBalance otherwise.
				ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Daily_Reward", eventParams + SourceStr,
					item.SubType1.ToString(),
					item.Quantity.ToString(), 
					(NorneRex.eCurrency)item.SubType1 == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());
				PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
					"Daily_Reward", eventParams + SourceStr, ((NorneRex.eCurrency)item.SubType1).ToString(),
					item.Quantity.ToString(), 
					(NorneRex.eCurrency)item.SubType1 == NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());
			} else {
				ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Daily_Reward", eventParams);
				PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "Daily_Reward", eventParams);
			}

		} else {
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Daily_Reward", eventParams);
			PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "Daily_Reward", eventParams);
		}
	}

	public static void OnNewsFeed(int a_bannerindex, string a_tag = "")
	{

		if (BlockAllRGA)
			return;
		
		string eventParams = string.Empty;
		// Builds "Banner;<index>" and appends ";<tag>" only when a tag is given. For example,
		// index 2 with tag "promo" gives "Banner;2;promo", and an empty or null tag gives
		// "Banner;2".
		eventParams = eventParams + "Banner;" + a_bannerindex + (string.IsNullOrEmpty(a_tag) ? string.Empty : ";" + a_tag);
		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("News_Feed", eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "News_Feed", eventParams);
	}

	public static void OnNewsFeedTrackCount(int a_bannerindex, int count)
	{
		if (BlockAllRGA)
			return;

		string eventParams = string.Empty;
		// The payload is the banner index and the count joined by a semicolon, so banner 3 seen 10
		// times gives "3;10".
		eventParams = eventParams + a_bannerindex + ";" + count;
		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("News_Feed_Counter", eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "News_Feed_Counter", eventParams);
	}

	public static void OnHomeMenu()
	{
		if (BlockAllRGA)
			return;
		
		// Sends Home_Menu with an empty parameter string. Unlike the neighbouring methods, it does
		// not call PrintEventLogs.
		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Home_Menu", "");
	}

	public static void OnHomeMenuLootCase ()
	{
		if (BlockAllRGA)
			return;
		
		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Home_Menu", "Found_In_LootCase");
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
			"Home_Menu", "Found_In_LootCase");
	}

	public static void OnHomeMenuFreeLoot()
	{
		if (BlockAllRGA)
			return;
		
		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Home_Menu", "FreeLoot");
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "Home_Menu", "FreeLoot");
	}

	/// <summary>
	/// Reports an attempt to redeem a code by QR scan or by typed entry. The event is tagged
	/// New_Character or Character_Overdrive according to how many copies of the character the
	/// player holds after the attempt. The defaults None and MAX are still passed to
	/// GetOwnedCharacter, and a null result makes the event report a new character.
	/// </summary>
	public static void OnHomeMenuTTL(bool isQrScan, bool successfull, eCharacterNames charName = eCharacterNames.None, eRarity charRarity = eRarity.MAX)
	{

		if (BlockAllRGA)
			return;
		
		bool isOverdrive = false;
		
		COwnedCharacter currentOwnedCharacter = GameManager.Instance.MyPlayerData.GetOwnedCharacter (charName, charRarity);
		
		if (currentOwnedCharacter != null) {
			// The distance from one decides the overdrive tag. A quantity of 1 gives 0, which is
			// not overdrive. A quantity of 2 gives 1, and so does a quantity of 0, so both count
			// as overdrive.
			int diff = Mathf.Abs (currentOwnedCharacter.Quantity - 1);
			bool thisCharacterHasCrossedTheOverdriveX3Limit = diff > 0;
			if (thisCharacterHasCrossedTheOverdriveX3Limit) {
				isOverdrive = true;
			} else {
				isOverdrive = false;
			}
		} else {
			isOverdrive = false;
		}
		
		
		string mode = "TTL";
		string content = isQrScan ? "Scan_QR" : "Enter_Code";
		string action = successfull ? "Successful" : "Unsuccessful";
		// When successfull is true this reads currentOwnedCharacter.Character only if the lookup
		// above returned an owned character; otherwise line_id stays empty.
		string line_id =  successfull && currentOwnedCharacter != null && currentOwnedCharacter.Character != null ? GetCharacterInfo (currentOwnedCharacter.Character) : string.Empty ;
		// The claim type is set only on success. A failed attempt leaves both claim_type and
		// line_id empty, so a failure never carries character data.
		string claim_type = successfull ? (isOverdrive ? "Character_Overdrive" : "New_Character") : string.Empty;
		
		// The XP level slot is left empty here, unlike most other events in this class.
		string eventParams = GetCompleteParamString (mode, content, action, line_id, claim_type, string.Empty,
			string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Home_Menu", eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
			"Home_Menu", eventParams);
	}

	public static void OnHomeMenuSuperStarInfo(CharacterDetails details)
	{
		if (BlockAllRGA)
			return;

		// Prefixes the character description with "SuperStar_info;" and sends it under Home_Menu,
		// not under the Superstars event that OnSuperstars_Info uses.
		string eventParams ="SuperStar_info;" + GetCharacterInfo(details);
		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Home_Menu", eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "Home_Menu", eventParams);
	}

	/// <summary>
	/// Events for the faction events
	/// </summary>
	public static void Choose_Faction(eShowType _type)
	{
		if (BlockAllRGA)
			return;

		string eventname = "Choose_Faction";
		// Only the first slot carries data, the show type converted by GetShowTypeString. The
		// other ten slots are empty. Conclude_Faction below builds exactly the same payload under
		// a different event name.
		string eventParams = GetCompleteParamString
			(
				GetShowTypeString(_type),
				string.Empty,
				string.Empty
				, string.Empty, string.Empty, string.Empty,
				string.Empty, 
				string.Empty, string.Empty, string.Empty, string.Empty);

		ZalreLia.ZalreLiaManager.SendAnalyticsEvent (eventname, eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, eventname, eventParams);
	}

	public static void Conclude_Faction(eShowType _type)
	{
		if (BlockAllRGA)
			return;

		string eventname = "Conclude_Faction";
		string eventParams = GetCompleteParamString
			(
				GetShowTypeString(_type),
				string.Empty,
				string.Empty, 
				string.Empty, string.Empty, string.Empty,
				string.Empty, 
				string.Empty, string.Empty, string.Empty, string.Empty);

		ZalreLia.ZalreLiaManager.SendAnalyticsEvent (eventname, eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, eventname, eventParams);
	}

	public static void OnHudMenu(string a_param)
	{
		if (BlockAllRGA)
			return;

		// The caller's string goes into the first slot. The seventh and eighth slots hold the
		// current XP level and the XP balance, read when the event is built.
		string eventParams = GetCompleteParamString
			(
				a_param,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty, 
				string.Empty,
				GetXPLevel(),
				GetXPBalance(),
				string.Empty, string.Empty, string.Empty);

		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("HUD_Menu", eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "HUD_Menu", eventParams);
	}

	/// <summary>
	/// For any state other than SETTINGS, the payload is just the enum name. For SETTINGS, the
	/// payload is rebuilt as label/value pairs that describe the current audio, battery, graphics
	/// and resolution options.
	/// </summary>
	public static void OnSettings(eSettingsState state)
	{
		if (BlockAllRGA)
			return;

		string eventParams = state.ToString();

		if (state == eSettingsState.SETTINGS)
		{
			eventParams = GetCompleteParamString
			(
				state.ToString(),
				"MUSIC", AudioManager.Instance.MuteMusic ? OffStr : OnStr, 
				"SFX", AudioManager.Instance.MuteSFX ? OffStr : OnStr,
				"Battery_Saver", GameManager.Instance.MyGameSettingsData.IsBatterySaverOn ? OnStr : OffStr,
				"Graphics", GameManager.Instance.MyGameSettingsData.GraphicsLevel == 0 ? "Low" : (GameManager.Instance.MyGameSettingsData.GraphicsLevel == 3 ? "Med" : "High"),
				"Resolution",(GameManager.Instance.MyGameSettingsData.ResoultionFactor * 100).ToString());
			}

		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Settings", eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
			"Settings", eventParams);
	}

	public static void OnSocialInbox(string a_param, string a_paramType)
	{
		if (BlockAllRGA)
			return;

		// The payload is a fixed three-part string, for example "gift;friend;Inbox", and no XP
		// level or balance is attached.
		string eventParams = a_param + ";" + a_paramType + ";Inbox";

		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Social", eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
			"Social", eventParams);
	}

	/// <summary>
	/// Should be called whenever Player received some reward for some event 
	/// </summary>
	public static void OnWalletUpdate(NorneRex.eCurrency currencyID, string type,int amount)
	{
		if (BlockAllRGA)
			return;

		// The wallet-update label fills the first slot and the current screen, from
		// GetCurrentScreen(false), fills the second. The caller's type string goes into the
		// eleventh, last slot.
		string eventParams = GetCompleteParamString ("Wallet_Update", GetCurrentScreen(false), string.Empty, string.Empty, string.Empty, string.Empty, 
			string.Empty, string.Empty,string.Empty, string.Empty, type);

		// The balance argument is the Gold balance only for Gold. Any other currency id, including
		// ones that are not Cash, reports the Cash balance.
		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Wallet_Update", eventParams, 
			((int)currencyID).ToString(), amount.ToString (),
			(int)currencyID == (int)NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "Wallet_Update", eventParams, 
			currencyID.ToString(), amount.ToString (),
			(int)currencyID == (int)NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());
	}

	/// <summary>
	/// Sends one Inbox event for each reward item in the message, so claiming a message that holds
	/// three items produces three events. A null message, a null reward list or a null reference
	/// reward message produces no events.
	/// </summary>
	public static void OnInbox(InboxMessage message, bool claimAll = false)
	{
		if (BlockAllRGA)
			return;
		
		if (message == null) {
			return;
		}
		//If multiple rewards, iterate through list
		if (message.m_RewardItem != null && message.m_RefRewardMsg != null) {
			foreach (RewardItem rewardItem in message.m_RewardItem) {
				eItemCategory itemCat = rewardItem.ItemCat;
				// Gold and Cash rewards take the currency overload. The RewardId of the reference
				// message identifies which inbox reward was claimed, and SourceStr is placed in
				// the last slot.
				if (itemCat == eItemCategory.CURRENCY && 
					(rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash || rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold)) {
					NorneRex.eCurrency currencyID = (NorneRex.eCurrency)rewardItem.SubType1;

					int amount = rewardItem.Quantity;

					string eventParams;
					eventParams = GetCompleteParamString
						(
							message.m_RefRewardMsg.RewardId.ToString(),
							itemCat.ToString(),
							claimAll ? "Claim_All" : "Claim",
							string.Empty,
							string.Empty,
							string.Empty,
							GetXPLevel(),
							string.Empty, string.Empty, string.Empty, SourceStr);
					ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Inbox", eventParams,
						((int)currencyID).ToString (), amount.ToString (),
						(int)currencyID == (int)NorneRex.eCurrency.Gold ? GetGoldBalance () : GetCashBalance ());
					PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "Inbox", eventParams,
						currencyID.ToString (), amount.ToString (),
						(int)currencyID == (int)NorneRex.eCurrency.Gold ? GetGoldBalance () : GetCashBalance ());
				} else {
					string eventParams = string.Empty;

					string typeStr = string.Empty;
					string ownedStr = string.Empty;
					string claimType = string.Empty;
					string quantityStr = string.Empty;

					// The quantity and owned/unowned fields are filled only for character rewards.
					// For every other category they stay empty.
					if (itemCat == eItemCategory.CHARACTERS) {
						quantityStr = rewardItem.Quantity.ToString ();

						COwnedCharacter charac = GameManager.Instance.MyPlayerData.GetOwnedCharacter ((eCharacterNames)rewardItem.SubType1, (eRarity)rewardItem.SubType2);
						if (charac != null) {
							// The item is treated as already owned when the held count differs
							// from the reward quantity, which suggests the player had copies
							// before. For example, holding 3 after a reward of 1 gives a
							// difference of 2, which reports "Owned". Holding 1 after a reward of
							// 1 gives 0, which reports "UnOwned".
							int diff = Mathf.Abs (charac.Quantity - rewardItem.Quantity);
							bool thisCharacterHasCrossedTheOverdriveX3Limit = diff > 0;
							if (thisCharacterHasCrossedTheOverdriveX3Limit) {
								ownedStr = "Owned";
							} else {
								ownedStr = "UnOwned";
							}
						} else {
							ownedStr = "UnOwned";
						}
					}


					eventParams = GetCompleteParamString
							(
							message.m_RefRewardMsg.RewardId.ToString(),
							itemCat.ToString(),
							claimAll ? "Claim_All" : "Claim",
							string.IsNullOrEmpty(quantityStr) ?  GetItemNameQty(rewardItem) : GetBarSeperatorParam(GetItemNameQty(rewardItem), quantityStr),
							string.Empty,
							string.Empty,
							GetXPLevel(),
							string.Empty, ownedStr, string.Empty, string.Empty);

					ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Inbox", eventParams);
				
					PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
						"Inbox", eventParams);
				}
			}
		}
	}

    public static void OnSuperstars_Info(CharacterDetails a_details, string a_section)
    {
        if (BlockAllRGA)
            return;

        // "IDLE" is used only when the mode's text form is empty. Otherwise the enum name is sent
        // as it is.
        string currentModeStr = a_details.CurrentMode.ToString() != string.Empty ? a_details.CurrentMode.ToString() : "IDLE";

        string eventParams = GetCompleteParamString
            (
                "Superstar_Info",
                GetCharacterInfo(a_details),
                currentModeStr,
                a_section,
                string.Empty,
                string.Empty,
                GetXPLevel(),
                "" + (int)a_details.Health + "|" + (int)a_details.Damage,
                string.Empty, string.Empty, string.Empty);

        ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Superstars", eventParams);
        PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
            "Superstars", eventParams);
    }

    public static void OnSuperstars_MaxUpgradePlayer(CharacterDetails details)
    {
        if (BlockAllRGA)
            return;

        string eventParams = GetCompleteParamString
            (
                "Max_Upgrade_Player",
                GetCharacterInfo(details),
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                GetXPLevel(),
                "" + (int)details.Health + "|" + (int)details.Damage,
                string.Empty, string.Empty, string.Empty);

        ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Superstars", eventParams);
        PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name,
            "Superstars", eventParams);
    }

    /// <summary>
    /// Sends one Character_Overdrive event for each Gold or Cash reward in the list, and skips
    /// every other reward. If the list holds no such currency, nothing is sent. The list itself
    /// must not be null, because foreach would throw.
    /// </summary>
    public static void OnCharacter_Overdrive(CharacterDetails details, List<RewardItem> rewards, bool a_isExtendedStory)
	{
		if (BlockAllRGA)
			return;

		NorneRex.eCurrency currencyID = NorneRex.eCurrency.None;
		int amount = -1;

		foreach (RewardItem rewardItem in rewards) {
			if (rewardItem.ItemCat == eItemCategory.CURRENCY && 
				(rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash || rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold)) {
				currencyID = (NorneRex.eCurrency)rewardItem.SubType1;
				// Only Gold or Cash reach this branch, so the empty-string fallback at the end of
				// this expression is never chosen here.
				string currencyStr = rewardItem.SubType1 == (int)NorneRex.eCurrency.Gold ? "Gold" : ( ( rewardItem.SubType1 == (int)NorneRex.eCurrency.Cash ) ? "Cash" : string.Empty);
				amount = rewardItem.Quantity;
                // The story progression is fetched on every currency reward, but it is read only
                // in the extended-story branch below, where it supplies PrevEpisodeIndex.
                StoryModeProgressionData storyModeprogression = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex);

                // The tenth slot describes the current game mode. NONE gives the literal "NONE".
                // STORY_MODE gives the extended or regular story status, chosen by the caller's
                // flag. PVE_EVENT gives the PvE status. Any other mode falls through to the PvP
                // status for PanelMenuVersus.Mode.
                string eventParams = GetCompleteParamString (GetCharacterInfo(details), details.OverDriveLevel.ToString(),
					string.Empty, string.Empty, string.Empty, string.Empty,
					GetXPLevel(), string.Empty, currencyStr, 
					GameManager.Instance.CurrentMode == eGameMode.NONE ? "NONE" : ( GameManager.Instance.CurrentMode == eGameMode.STORY_MODE ? (a_isExtendedStory ? GetStoryModeStatus_Ext(
                        eGameMode.STORY_MODE.ToString(), -1, storyModeprogression.PrevEpisodeIndex, -1, -1) : GetStoryModeStatus(
                        eGameMode.STORY_MODE.ToString(), -1, -1, -1, -1)) : ( GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT ? GetPvEEventModeStatus(
                        eGameMode.PVE_EVENT.ToString(), -1, -1) : GetPVPModeStatus(PanelMenuVersus.Mode))),
					SourceStr);
				ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Character_Overdrive", eventParams,
					((int)currencyID).ToString(), amount.ToString (),
					(int)currencyID == (int)NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());
				PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "Character_Overdrive", eventParams, 
					currencyID.ToString(), amount.ToString (),
					(int)currencyID == (int)NorneRex.eCurrency.Gold ? GetGoldBalance() : GetCashBalance());
			}
		}
	}

	public static void OnCharacter_Overdrive_Reward(CharacterDetails details, List<RewardItem> rewards)
	{
		if (BlockAllRGA)
			return;

		// Each of the three payloads starts with the character description and a semicolon. A
		// reward list is appended only if it is non-empty, so between zero and three separate
		// events can be sent.
		string eventParams_rewardOthers = GetCharacterInfo(details) + ";";
		string eventParams_rewardLevelUp = GetCharacterInfo(details) + ";";
		string eventParams_rewardRankUp = GetCharacterInfo(details) + ";";

		// The same reward list is split three ways by the GetParamList_* helpers, each called with
		// null as its second argument.
		string rewardOtherItemCategoryList = GetParamList_RewardOthers(rewards, null);
		string rewardLevelUpItemCategoryList = GetParamList_RewardLvlUp(rewards, null);
		string rewardRankUpItemCategoryList = GetParamList_RewardRankUp(rewards, null);

		if (rewardOtherItemCategoryList != string.Empty) {
			eventParams_rewardOthers += rewardOtherItemCategoryList;
			string eventname = "Character_Overdrive_Reward_Others";
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent (eventname, eventParams_rewardOthers);
			PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
				eventname, eventParams_rewardOthers);
		}

		if (rewardLevelUpItemCategoryList != string.Empty) {
			string eventname = "Character_Overdrive_Level_Up_Rewards";
			eventParams_rewardLevelUp += rewardLevelUpItemCategoryList;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent (eventname, eventParams_rewardLevelUp);
			PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
				eventname, eventParams_rewardLevelUp);
		}

		if (rewardRankUpItemCategoryList != string.Empty) {
			string eventname = "Character_Overdrive_Rank_Up_Rewards";
			eventParams_rewardRankUp += rewardRankUpItemCategoryList;
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent (eventname, eventParams_rewardRankUp);
			PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
				eventname, eventParams_rewardRankUp);
		}
	}

	public static void OnCharacter_Overdrive_Item(CharacterDetails details, string starClassType)
	{
		if (BlockAllRGA)
			return;

		string eventParams;

		// Uses the same mode-status chain as OnCharacter_Overdrive. The differences are that the
		// extended-story choice comes from StoryModeMgr.IsExtendedStory() rather than from a
		// parameter, that the story status receives an empty mode string, and that there is no
		// currency slot.
		eventParams = GetCompleteParamString
			(
				GetCharacterInfo(details),
				details.OverDriveLevel.ToString(),
				starClassType, 
				string.Empty, string.Empty, string.Empty,
				GetXPLevel(),
				string.Empty, string.Empty,
				GameManager.Instance.CurrentMode == eGameMode.NONE ? "NONE" : ( GameManager.Instance.CurrentMode == eGameMode.STORY_MODE ? (GameManager.Instance.StoryModeMgr.IsExtendedStory() ? GetStoryModeStatus_Ext(
					string.Empty, -1, -1, -1, -1) :GetStoryModeStatus(string.Empty, -1, -1, -1, -1)) : ( GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT ? GetPvEEventModeStatus(
					eGameMode.PVE_EVENT.ToString(), -1, -1) : GetPVPModeStatus(PanelMenuVersus.Mode))),
				string.Empty);
		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Character_Overdrive_Item", eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
			"Character_Overdrive_Item", eventParams);
	}

	public static void OnCharacter_Skill_Item(CharacterDetails details, string skillType)
	{
		if (BlockAllRGA)
			return;
		
		string eventParams;
		
		// Builds exactly the same shape as the overdrive-item payload, with the skill type in the
		// third slot. It is sent under Character_Skill.
		eventParams = GetCompleteParamString
			(
				GetCharacterInfo(details),
				details.OverDriveLevel.ToString(),
				skillType, 
				string.Empty, string.Empty, string.Empty,
				GetXPLevel(),
				string.Empty, string.Empty,
				GameManager.Instance.CurrentMode == eGameMode.NONE ? "NONE" : ( GameManager.Instance.CurrentMode == eGameMode.STORY_MODE ? (GameManager.Instance.StoryModeMgr.IsExtendedStory() ? GetStoryModeStatus_Ext(
					string.Empty, -1, -1, -1, -1) :GetStoryModeStatus(string.Empty, -1, -1, -1, -1)) : ( GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT ? GetPvEEventModeStatus(
					eGameMode.PVE_EVENT.ToString(), -1, -1) : GetPVPModeStatus(PanelMenuVersus.Mode))),
				string.Empty);
		ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("Character_Skill", eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
			"Character_Skill", eventParams);
	}
	#endregion

	#region CSI_SETNETWORK
	/// <summary>
	/// Reports the outfit counts for one character and rarity. The total comes from the warehouse
	/// catalogue and the owned count from the player's inventory.
	/// </summary>
	public static void Outfits(CharacterDetails a_details)
	{
		if (BlockAllRGA)
			return;

		int TotalOutFits = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitsFor (a_details.CharNameEnum, a_details.CharacterRarity).Count;
		int ownedOutFits = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetOwnedCharOutfitsFor (a_details.CharNameEnum, a_details.CharacterRarity).Count;
		// The unowned count is the catalogue total minus the owned count, so 8 outfits in total
		// with 3 owned reports 5.
		int unownedOutFits = TotalOutFits - ownedOutFits;
		string eventname = "Outfits";
		string eventParams = GetCompleteParamString (
			                     a_details.CharNameEnum.ToString (),
			                     a_details.CharacterRarity.ToString (), 
			                     a_details.CharRating.ToString (),
			                     a_details.CurrentRank.ToString (),
			                     a_details.CharacterColor.ToString (),
			                     GetCharacterShowTypeInfo(a_details),
			                     a_details.m_eAppliedOutFit.ToString (),
			                     ownedOutFits.ToString (),
			                     unownedOutFits.ToString (), string.Empty, string.Empty);

		ZalreLia.ZalreLiaManager.SendAnalyticsEvent (eventname, eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, eventname, eventParams);  
	}

	public static void Outfit_Action(CharacterDetails a_details, CharOutfit a_Outfit, bool a_apply = true)
	{
		if (BlockAllRGA)
			return;

		string eventname = "Outfit_Action";
		// a_apply chooses between "Apply" and "Preview". A null outfit is reported as the None
		// outfit id, while the character's currently applied outfit is always sent in the third
		// slot.
		string eventParams = GetCompleteParamString (
			                     a_apply ? "Apply" : "Preview",
			                     a_Outfit != null ? a_Outfit.m_eOutFitID.ToString () : eCharOutFitIDs.None.ToString (),
			                     a_details.m_eAppliedOutFit.ToString (),
			                     a_details.CharNameEnum.ToString(),
			                     a_details.CharacterRarity.ToString(), 
			                     a_details.CharRating.ToString(), 
			                     a_details.CurrentRank.ToString(),
			                     a_details.CharacterColor.ToString(),
			                     GetCharacterShowTypeInfo(a_details),
			                     string.Empty, string.Empty);

		ZalreLia.ZalreLiaManager.SendAnalyticsEvent (eventname, eventParams);
		PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, eventname, eventParams); 
	}

	public static void OnPveNodeSelection(Reward nodeReward, int TraverseEnergy)
	{
        if (BlockAllRGA)
            return;

        // The story status string becomes the first positional value of the final payload, so any
        // event from this method starts with it.
        string eventParams = GetStoryModeStatus(string.Empty, -1, -1, -1, -1);
		// Only the first reward item is described. A null reward, a null item list or an empty
		// item list leaves both the item text and the category text empty.
		string itemCategoryStr = nodeReward != null && nodeReward.ItemList != null && nodeReward.ItemList.Count > 0 ? GetItemNameQty(nodeReward.ItemList[0]) : string.Empty ;
		string groupStr = string.Empty;
		string actionStr = nodeReward != null && nodeReward.ItemList != null && nodeReward.ItemList.Count > 0 ? nodeReward.ItemList [0].ItemCat.ToString () : string.Empty;


        // The tenth slot joins the energy spent to traverse, the current default-mode energy and
        // its maximum with bars. For example, spending 5 with 20 of 30 energy gives "5|20|30".
        eventParams = GetCompleteParamString(eventParams, itemCategoryStr, groupStr, actionStr, string.Empty, string.Empty,
                    GetXPLevel(),
                    string.Empty, string.Empty, TraverseEnergy.ToString()+"|"+GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).EnergyLevel.ToString()+"|" + GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(eEnergyMode.DEFAULT).MaxEnergyLevel.ToString(), string.Empty);

		// The balances are copied before the reward is added, and each is cast to int, which drops
		// any fraction.
		int goldIn = (int)GameManager.Instance.MyPlayerData.MyWallet.Gold;
		int cashIn = (int)GameManager.Instance.MyPlayerData.MyWallet.Cash;

		if (nodeReward != null && nodeReward.ItemList != null && nodeReward.ItemList.Count > 0 && nodeReward.ItemList[0].ItemCat == eItemCategory.CURRENCY && 
			(nodeReward.ItemList[0].SubType1 == (int)NorneRex.eCurrency.Cash || nodeReward.ItemList[0].SubType1 == (int)NorneRex.eCurrency.Gold)) {
			int currencyID = nodeReward.ItemList[0].SubType1;
			int amount = nodeReward.ItemList[0].Quantity;

			// The reported balance is the wallet amount plus the reward. For example, 500 Gold
			// with a 100 Gold node reward reports 600, so the figure already includes the reward
			// even if the wallet has not been credited yet.
			if (currencyID == (int)NorneRex.eCurrency.Gold) {
				goldIn+=amount;
			}

			if (currencyID == (int)NorneRex.eCurrency.Cash) {
				cashIn+=amount;
			}

			// As in OnDailyReward, the analytics call gets the numeric currency id and the log
			// call gets the enum name. SourceStr is appended only on this currency path.
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("PVE_Node_Selection", eventParams + SourceStr,
				currencyID.ToString (), amount.ToString (),
				currencyID == (int)NorneRex.eCurrency.Gold ? goldIn.ToString() : cashIn.ToString());
			PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, "PVE_Node_Selection", eventParams + SourceStr, 
				((NorneRex.eCurrency)currencyID).ToString (), amount.ToString (),
				currencyID == (int)NorneRex.eCurrency.Gold ? goldIn.ToString() : cashIn.ToString());
		} else {
			ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("PVE_Node_Selection", eventParams);
			PrintEventLogs (System.Reflection.MethodInfo.GetCurrentMethod ().Name, 
				"PVE_Node_Selection", eventParams);
		}
	}

    /// <summary>
    /// Sends PVE_Node_Req with the story status, whether the given characters meet the node's entry
    /// rule ("Yes" or "No"), and each eligibility list joined with "+". This method does not call
    /// PrintEventLogs.
    /// </summary>
    public static void OnPveNodeRequirement(EpisodeNode a_episodeNode, List<CharacterDetails> a_characters)
    {
        if (BlockAllRGA)
            return;

        string eventParams = string.Empty;
        string sReason = string.Empty;

        eventParams = GetStoryModeStatus(string.Empty, -1, -1, -1, -1);
        
        // GetEligible runs while the payload is built, with true as its second argument. The
        // reason it returns through the out parameter is not included in the event.
        eventParams = GetCompleteParamString(eventParams, 
            a_episodeNode.m_entryEligibility.GetEligible(a_characters,true, out sReason)?"Yes":"No", 
            
            ListValuesToString(a_episodeNode.m_entryEligibility.showTypeList,"+"),  
                            ListValuesToString(a_episodeNode.m_entryEligibility.moveGender,"+"),
                            ListValuesToString(a_episodeNode.m_entryEligibility.colorList,"+"),
                            ListValuesToString(a_episodeNode.m_entryEligibility.characterList,"+"),
                            ListValuesToString(a_episodeNode.m_entryEligibility.rarityList,"+"),
                            ListValuesToString(a_episodeNode.m_entryEligibility.overDriveList,"+"),
                            string.Empty,string.Empty,string.Empty);
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent ("PVE_Node_Req", eventParams);
    }

    /// <summary>
    /// Joins the ToString of each list element with the separator placed only between elements. For
    /// example, [A, B, C] with "+" gives "A+B+C". A null list or an empty list gives an empty
    /// string.
    /// </summary>
    private static string ListValuesToString<T>(List<T> a_list,string a_sep)
    {
        string sReturnVal = string.Empty;
        if (a_list == null)
            return sReturnVal; 
        
        for (int iIndex = 0; iIndex < a_list.Count;iIndex++ )
        {
            // The index check stops a separator from being added after the last element. The
            // string is rebuilt on each pass, which is fine for the short eligibility lists passed
            // in here.
            sReturnVal = sReturnVal + a_list[iIndex].ToString() + (iIndex == a_list.Count-1 ? string.Empty : a_sep);
        }

        return sReturnVal;
    }
	#endregion
}
