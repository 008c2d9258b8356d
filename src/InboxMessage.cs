/*
 * Turns a server inbox reward record into client-side fields and a list of reward items, and
 * builds local inbox records in the same text format. Init splits the record's comma-separated
 * rewardData, then splits its payload into '~'-separated entries of
 * 'category;type1;type2;quantity'. The private string-to-int GetType1 and GetType2 map each name
 * to an enum value. The public static int-to-string overloads run that mapping backwards, and
 * PushReward uses them to write a payload that Init can read back. PushMessage and PushReward both
 * hand their records to InboxSystem.PushLocalRewardData.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using System.Extension;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using I2.Loc;
using ZalreLia;
using ZalreLia.InboxSystem;
using ZalreLia.Utilities;
using BriviTec;

/// <summary>
/// Holds one inbox entry: the source Reward, flags parsed from its rewardData, and the parsed
/// reward items; the row object lowers m_ElapseTime while it counts down.
/// </summary>
public class InboxMessage//MessageData
{
	/// <summary>
	/// True when field 0 of rewardData contains YES; the row uses it to label its button claim
	/// instead of read.
	/// </summary>
	public bool		m_bIsRewardMessage;
	/// <summary>
	/// Set from field 1 of rewardData; the true default holds only until Init runs.
	/// </summary>
	public bool		m_bIsTimerActive = true;
	public string	m_URL;
	public string	m_URLText;
	public string	m_RewardPayload;
    /// <summary>
    /// Filled only from an INBOX_PROGRESSION payload entry with at least two ';' parts: type takes
    /// the marker and version takes the second part.
    /// </summary>
    public string version { get; private set; }
    public string type { get; private set; }
    /// <summary>
    /// Cleared at the start of each Init, so calling Init again replaces the items rather than
    /// appending to them.
    /// </summary>
    public List<RewardItem>		m_RewardItem = new List<RewardItem>();
	public ZalreLia.InboxSystem.Reward m_RefRewardMsg;

	public float	m_ElapseTime;

    /// <summary>
    /// True only when an INBOX_PROGRESSION entry supplied both parts; the row's select handler uses
    /// this to choose the collect event over the read event.
    /// </summary>
    public bool IsProgressionReward
    {
        get { return !string.IsNullOrEmpty(type) && type == "INBOX_PROGRESSION" && !string.IsNullOrEmpty(version); }
    }
	
	/// <summary>
	/// Precondition: rwd.rewardData must split on ',' into at least five fields, or indexing fields
	/// 1 to 4 throws IndexOutOfRangeException; the payload in field 4 must hold no commas, since
	/// text after another comma lands in field 5 and is ignored.
	/// </summary>
	public void	Init(ZalreLia.InboxSystem.Reward rwd)
	{
		m_RefRewardMsg = rwd;
		// m_ElapseTime starts from the server's remaining milliseconds converted to seconds. For
		// example, 90000 ms gives 90. The row's coroutine then
		// counts it down by one per tick.
		if( m_RefRewardMsg.RemainingTime > 0 )
		{
			m_ElapseTime = (float)TimeSpan.FromMilliseconds(m_RefRewardMsg.RemainingTime).TotalSeconds;
		}
		else
			m_ElapseTime = 0;
		
		string[] rewardDataArr = rwd.rewardData.Split(new char[] {','});
		// Contains is a substring test, so YES anywhere in the field sets the flag; an empty field
		// or NO clears it.
		m_bIsRewardMessage = rewardDataArr[0].Contains("YES")?true:false;
		m_bIsTimerActive = rewardDataArr[1].Contains("YES")?true:false;
		
		m_URL = rewardDataArr[2];
		m_URLText = rewardDataArr[3];
		m_RewardPayload = rewardDataArr[4];
		
		m_RewardItem.Clear();
		// An empty payload leaves the list empty, as with PushMessage's record, whose field 4 is
		// empty.
		if( !string.IsNullOrEmpty(m_RewardPayload) )
		{
			string[] rewards = m_RewardPayload.Split(new char[]{'~'});
			for( int k = 0;k < rewards.Length; ++k )
			{
				// Entries other than the progression marker need all four ';' parts, or indexing
				// throws.
				string[] infos = rewards[k].Split(new char[]{';'});
				// The progression marker is not an item: it records type and version and is left
				// out of m_RewardItem.
				if (infos[0] == "INBOX_PROGRESSION")
				{
				    if (infos.Length >= 2)
				    {
                        type = infos[0];
                        version = infos[1];
				    }
				    continue;
				}
				
                // Enum.Parse throws ArgumentException for a category name not in eItemCategory,
                // which stops the rest of Init.
                eItemCategory cat = (eItemCategory) System.Enum.Parse(typeof (eItemCategory), infos[0]);
				
				//Type1
				int aType1 = GetType1(cat, infos[1]);
				// Categories that GetType2 does not handle return -1, so 'CURRENCY;Cash;;100'
				// gives type1 PREMIUM_CURRENCY, type2 -1 and quantity 100.
				int aType2 = GetType2(cat, infos[2]);
				// Convert.ToInt32 throws FormatException on a non-numeric quantity.
				int qty = System.Convert.ToInt32(infos[3]);
				
				RewardItem rw = new RewardItem(cat, aType1, aType2, qty);
				m_RewardItem.Add(rw);
			}
		}
	}
    
    /// <summary>
    /// Maps a type1 name to the int value of the enum that fits the category; returns -1 for
    /// categories not listed and for unknown currency names, while Enum.Parse throws for a name the
    /// chosen enum lacks.
    /// </summary>
    private int GetType1(eItemCategory cat, string type1)
	{
		switch( cat )
		{
		case eItemCategory.CHARACTERS:
			eCharacterNames charName = (eCharacterNames)System.Enum.Parse(typeof(eCharacterNames), type1);
			return (int)charName;
			
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			eTierType tierLevel = (eTierType)System.Enum.Parse(typeof(eTierType), type1);
			return (int)tierLevel;
			
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			eTierType tierRankLvl = (eTierType)System.Enum.Parse(typeof(eTierType), type1);
			return (int)tierRankLvl;
			
		case eItemCategory.OVERDRIVE_MATERIAL:
			eRarity rarity = (eRarity)System.Enum.Parse(typeof(eRarity), type1);
			return (int)rarity;
			
		case eItemCategory.SKILL_MATERIAL_SMASH:
			eRarity smashrarity = (eRarity)System.Enum.Parse(typeof(eRarity), type1);
			return (int)smashrarity;
			
		case eItemCategory.SKILL_MATERIAL_STYLE:
			eRarity stylerarity = (eRarity)System.Enum.Parse(typeof(eRarity), type1);
			return (int)stylerarity;
			
		case eItemCategory.SKILL_MATERIAL_STEAL:
			eRarity stealrarity = (eRarity)System.Enum.Parse(typeof(eRarity), type1);
			return (int)stealrarity;
			
		case eItemCategory.CURRENCY:
			// Currency uses fixed display names instead of enum names; these must stay in step
			// with the reverse switch in the static overload.
			switch(type1)
			{
			case "Gold":
				return (int)eCurrencyType.PVE_EVENT_CURRENCY;
			case "Cash":
				return (int)eCurrencyType.PREMIUM_CURRENCY;
			case "Hustle":
				return (int)eCurrencyType.PVP_EVENT_CURRENCY;
			case "Stable":
				return (int)eCurrencyType.ALLI_CURRENCY;
			default:
                return -1;
			}
				
		case eItemCategory.HEAL_REVIVE_KIT:
			eHealKitType kitType = (eHealKitType)System.Enum.Parse(typeof(eHealKitType), type1);
			return (int)kitType;
			
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			eAllianceHealKitType aKitType = (eAllianceHealKitType)System.Enum.Parse(typeof(eAllianceHealKitType), type1);
			return (int)aKitType;

		case eItemCategory.BOOSTS:
			eBoostID bId = (eBoostID)System.Enum.Parse(typeof(eBoostID), type1);
			return (int)bId;
			
		case eItemCategory.GACHA:
			GachaType gType = (GachaType)System.Enum.Parse(typeof(GachaType), type1);
			return (int)gType;
			
		case eItemCategory.GACHA_SHARDS:
			GachaType gType1 = (GachaType)System.Enum.Parse(typeof(GachaType), type1);
			return (int)gType1;
			
		case eItemCategory.ENERGY_REFILLS:
			// An empty type1 for energy refills defaults to ENERGY_REFILLS_UNITS instead of
			// failing the parse.
			if( string.IsNullOrEmpty(type1))
			{
				type1 = eEnergyRefillsTypes.ENERGY_REFILLS_UNITS.ToString();
			}
			eEnergyRefillsTypes energyToAdd = (eEnergyRefillsTypes)System.Enum.Parse(typeof(eEnergyRefillsTypes), type1);
			return (int)energyToAdd;
			
		case eItemCategory.AUTO_WIN_TICKET:
			eEpisodeDifficulty eDiff= (eEpisodeDifficulty)System.Enum.Parse(typeof(eEpisodeDifficulty), type1);
			return (int)eDiff;
		case eItemCategory.CHAR_OUTFIT:
			eCharOutFitIDs eOutlitId= (eCharOutFitIDs)System.Enum.Parse(typeof(eCharOutFitIDs), type1);
			return (int)eOutlitId;
			
		}
		return -1;
	}
	/// <summary>
	/// Reverse of the private overload: casts the int to the category's enum and returns its name,
	/// the currency display name, or string.Empty for unlisted categories. For an int not defined
	/// in the enum, ToString yields its digits and Enum.Parse accepts them, so 999 comes back as
	/// '999'.
	/// </summary>
	public static string GetType1(eItemCategory cat, int type1)
	{
		switch( cat )
		{
		case eItemCategory.CHARACTERS:
			eCharacterNames charName = (eCharacterNames)System.Enum.Parse(typeof(eCharacterNames), ((eCharacterNames)type1).ToString());
			return charName.ToString();
			
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			eTierType tierLevel = (eTierType)System.Enum.Parse(typeof(eTierType), ((eTierType)type1).ToString());
			return tierLevel.ToString();
			
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			eTierType tierRankLvl = (eTierType)System.Enum.Parse(typeof(eTierType), ((eTierType)type1).ToString());
			return tierRankLvl.ToString();
			
		case eItemCategory.OVERDRIVE_MATERIAL:
			eRarity rarity = (eRarity)System.Enum.Parse(typeof(eRarity), ((eRarity)type1).ToString());
			return rarity.ToString();
			
		case eItemCategory.SKILL_MATERIAL_SMASH:
			eRarity smashrarity = (eRarity)System.Enum.Parse(typeof(eRarity), ((eRarity)type1).ToString());
			return smashrarity.ToString();
			
		case eItemCategory.SKILL_MATERIAL_STYLE:
			eRarity stylerarity = (eRarity)System.Enum.Parse(typeof(eRarity), ((eRarity)type1).ToString());
			return stylerarity.ToString();
			
		case eItemCategory.SKILL_MATERIAL_STEAL:
			eRarity stealrarity = (eRarity)System.Enum.Parse(typeof(eRarity), ((eRarity)type1).ToString());
			return stealrarity.ToString();
			
		case eItemCategory.CURRENCY:
			eCurrencyType etype = ((eCurrencyType)type1);
			switch(etype)
			{
			case eCurrencyType.PVE_EVENT_CURRENCY:
				return "Gold";
			case eCurrencyType.PREMIUM_CURRENCY:
				return "Cash";
			case eCurrencyType.PVP_EVENT_CURRENCY:
				return "Hustle";
			case eCurrencyType.ALLI_CURRENCY:
				return "Stable";
			default:
				// Unlisted currency values give 'None', which the private GetType1 maps back to -1
				// through its default case.
				return "None";
			}
				
			case eItemCategory.HEAL_REVIVE_KIT:
				eHealKitType kitType = (eHealKitType)System.Enum.Parse(typeof(eHealKitType), ((eHealKitType)type1).ToString());
				return kitType.ToString();
				
			case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
				eAllianceHealKitType aKitType = (eAllianceHealKitType)System.Enum.Parse(typeof(eAllianceHealKitType), ((eAllianceHealKitType)type1).ToString());
				return aKitType.ToString();
			case eItemCategory.BOOSTS:
				eBoostID bId = (eBoostID)System.Enum.Parse(typeof(eBoostID), ((eBoostID)type1).ToString());
				return bId.ToString();
			case eItemCategory.GACHA:
				GachaType gType = (GachaType)System.Enum.Parse(typeof(GachaType), ((GachaType)type1).ToString());
				return gType.ToString();
			case eItemCategory.GACHA_SHARDS:
				GachaType gType1 = (GachaType)System.Enum.Parse(typeof(GachaType), ((GachaType)type1).ToString());
				return gType1.ToString();
			case eItemCategory.ENERGY_REFILLS:
				eEnergyRefillsTypes energyToAdd1 = (eEnergyRefillsTypes)System.Enum.Parse(typeof(eEnergyRefillsTypes), ((eEnergyRefillsTypes)type1).ToString());
				return energyToAdd1.ToString();
			case eItemCategory.AUTO_WIN_TICKET:
				eEpisodeDifficulty eDiff= (eEpisodeDifficulty)System.Enum.Parse(typeof(eEpisodeDifficulty), ((eEpisodeDifficulty)type1).ToString());
				return eDiff.ToString();
		    case eItemCategory.CHAR_OUTFIT:
                eCharOutFitIDs eType = (eCharOutFitIDs)System.Enum.Parse(typeof(eCharOutFitIDs), ((eCharOutFitIDs)type1).ToString());
				return eType.ToString();
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Maps type2 to an enum int: rarity for characters, color for level-up, overdrive and skill
	/// materials, material type for rank-up, or energy mode; all other categories return -1 without
	/// reading type2.
	/// </summary>
	private int GetType2(eItemCategory cat, string type2)
	{
		switch( cat )
		{
		case eItemCategory.CHARACTERS:
			eRarity rarity = (eRarity)System.Enum.Parse(typeof(eRarity), type2);
			return (int)rarity;
				
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			eCharacterColors eColor = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), type2);
			return (int)eColor;
				
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			eRankUpMaterialTypes mType = (eRankUpMaterialTypes)System.Enum.Parse(typeof(eRankUpMaterialTypes), type2);
			return (int)mType;
				
		case eItemCategory.OVERDRIVE_MATERIAL:
			eCharacterColors ovColor = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), type2);
			return (int)ovColor;
				
		case eItemCategory.SKILL_MATERIAL_SMASH:
			eCharacterColors sColor = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), type2);
			return (int)sColor;
				
		case eItemCategory.SKILL_MATERIAL_STYLE:
			eCharacterColors stColor = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), type2);
			return (int)stColor;
				
		case eItemCategory.SKILL_MATERIAL_STEAL:
			eCharacterColors stlColor = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), type2);
			return (int)stlColor;
				
		case eItemCategory.ENERGY_REFILLS:
			// An empty type2 defaults to eEnergyMode.DEFAULT, matching the clamp in the static
			// overload.
			if( string.IsNullOrEmpty(type2))
			{
				return (int)eEnergyMode.DEFAULT;
			}
			eEnergyMode energyToAdd = (eEnergyMode)System.Enum.Parse(typeof(eEnergyMode), type2);
			return (int)energyToAdd;

		}
		return -1;
	}
	/// <summary>
	/// Reverse of the private GetType2; returns string.Empty for categories it does not list, so a
	/// currency or gacha item writes an empty type2 field.
	/// </summary>
	public static string GetType2(eItemCategory cat, int type2)
	{
		switch( cat )
		{
		case eItemCategory.CHARACTERS:
			eRarity rarity = (eRarity)System.Enum.Parse(typeof(eRarity), ((eRarity)type2).ToString());
			return rarity.ToString();
				
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			eCharacterColors eColor = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), ((eCharacterColors)type2).ToString());
			return eColor.ToString();
				
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			eRankUpMaterialTypes mType = (eRankUpMaterialTypes)System.Enum.Parse(typeof(eRankUpMaterialTypes), ((eRankUpMaterialTypes)type2).ToString());
			return mType.ToString();
				
		case eItemCategory.OVERDRIVE_MATERIAL:
			eCharacterColors ovColor = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), ((eCharacterColors)type2).ToString());
			return ovColor.ToString();
				
		case eItemCategory.SKILL_MATERIAL_SMASH:
			eCharacterColors sColor = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), ((eCharacterColors)type2).ToString());
			return sColor.ToString();
				
		case eItemCategory.SKILL_MATERIAL_STYLE:
			eCharacterColors stColor = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), ((eCharacterColors)type2).ToString());
			return stColor.ToString();
				
		case eItemCategory.SKILL_MATERIAL_STEAL:
			eCharacterColors stlColor = (eCharacterColors)System.Enum.Parse(typeof(eCharacterColors), ((eCharacterColors)type2).ToString());
			return stlColor.ToString();
				
		case eItemCategory.ENERGY_REFILLS:
			// Values outside 0 up to MAX, exclusive, become DEFAULT, so the -1 of an unset subtype
			// writes 'DEFAULT' rather than a number.
			if( type2 < 0 || type2 >= (int)eEnergyMode.MAX )
			{
				type2 = (int)eEnergyMode.DEFAULT;
			}
			eEnergyMode energyToAdd = (eEnergyMode)System.Enum.Parse(typeof(eEnergyMode), ((eEnergyMode)type2).ToString());
			return energyToAdd.ToString();
			
		}
		return string.Empty;
	}
    /// <summary>
    /// Send Generic Message to player through Inbox with simple title and description.
    /// </summary>
	/// <param name="name">Name of the Message for Title.</param>
	/// <param name="description">Description of the message.</param>
    public static void PushMessage(string name, string description)
	{
		// Expiry hours and icon URL come from game variables; expiredTimeStamp is the creation
		// time plus that many hours.
		var expireTimeInHr = GameManager.Instance.m_gameVariables.InboxMessageExpiryTimeInHrs;
		var url = GameManager.Instance.m_gameVariables.InboxMessageURL;
        string localized = ScriptLocalization.Get(name);
        // The localized text replaces the title only when the lookup yields text; otherwise the
        // raw name stays.
        name = localized.isNotEmpty() ? localized : name;
		var msg = new ZalreLia.InboxSystem.Reward();
		msg.rewardName = name;
		msg.description = description;
		
		var inBoxMsg = new InboxMessage();
		inBoxMsg.m_bIsRewardMessage = false;
		msg.npc_icon_url = url;
        msg.createdTimeStamp = ZalreLia.Utilities.Util.GetMilliSeconds(DateTime.UtcNow);
        msg.expiredTimeStamp = ZalreLia.Utilities.Util.GetMilliSeconds(DateTime.UtcNow.AddHours(expireTimeInHr));
		//   0        1      2      3       4
		// REWARD,  Timer,  URL, URL_TEXT, REWARD_STR
		msg.rewardData = "NO,YES,,,";
		// Init reads 'NO,YES,,,' as a non-reward message with an active timer, no URL and no
		// items.
		InboxSystem.PushLocalRewardData(msg);
	}
    
    /// <summary>
    /// Pushes a local reward message with seven fixed items: 100 each of two currencies and one
    /// each of five gacha types; name and description are stored without localization.
    /// </summary>
    static public void PushReward(string name, string description)
	{
		
		string PayloadStr           = "";
		
		List<RewardItem> rewardlist = new List<RewardItem>();
		rewardlist.Add(new RewardItem(eItemCategory.CURRENCY, (int) eCurrencyType.PREMIUM_CURRENCY, -1, 100));
		rewardlist.Add(new RewardItem(eItemCategory.CURRENCY, (int) eCurrencyType.PVE_EVENT_CURRENCY, -1, 100));
		rewardlist.Add(new RewardItem(eItemCategory.GACHA, (int) GachaType.GACHA_TYPE_35, -1, 1));
		rewardlist.Add(new RewardItem(eItemCategory.GACHA, (int) GachaType.GACHA_TYPE_23, -1, 1));
		rewardlist.Add(new RewardItem(eItemCategory.GACHA, (int) GachaType.GACHA_TYPE_24, -1, 1));
		rewardlist.Add(new RewardItem(eItemCategory.GACHA, (int) GachaType.GACHA_TYPE_27, -1, 1));
		rewardlist.Add(new RewardItem(eItemCategory.GACHA, (int) GachaType.GACHA_TYPE_25, -1, 1));
		
		
		
		// Items are joined by '~' with none after the last; the first writes 'CURRENCY;Cash;;100'
		// because the static GetType2 returns empty for currency.
		for(int k = 0; k < rewardlist.Count; ++k)
		{
			PayloadStr += rewardlist[k].ItemCat.ToString() + ";";
			PayloadStr += GetType1(rewardlist[k].ItemCat, rewardlist[k].SubType1) + ";";
			PayloadStr += GetType2(rewardlist[k].ItemCat, rewardlist[k].SubType2) + ";";
			PayloadStr += rewardlist[k].Quantity.ToString();
			
			if( k != (rewardlist.Count - 1) )
			{
				PayloadStr += "~";
			}
		}
		
		// Four commas give the fields YES, empty, empty, empty and payload, so Init reads a reward
		// message with its timer off and no URL.
		string rewardDataStr = "YES" + ",,,," + PayloadStr;
		InboxSystem.PushLocalRewardData(new ZalreLia.InboxSystem.Reward() {rewardName = name, description = description, rewardData = rewardDataStr});
	}
}
