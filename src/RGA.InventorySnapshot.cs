#if XAVTS_PLUGIN
using ZalreLia;
#endif

/// <summary>
/// Game analytics events
/// </summary>
public partial class RGA
{	
	public static void Inventory_Snapshot_RGA_Events(uint _sessionId)
	{
		if (BlockAllRGA)
			return;
		
		PlayerInventory inventory = GameManager.Instance.MyPlayerData.MyPlayerInventory;

		string strParam_kits = GetCompleteParamString(_sessionId.ToString(), inventory.GetHealReviveKitCount(eHealKitType.HEAL_KIT).ToString(), inventory.GetHealReviveKitCount(eHealKitType.HEAL_KIT_XL).ToString(), inventory.GetHealReviveKitCount(eHealKitType.HEAL_KIT_XXL).ToString(), inventory.GetHealReviveKitCount(eHealKitType.HEAL_KIT_3XL).ToString(), inventory.GetHealReviveKitCount(eHealKitType.REVIVE_KIT).ToString(), inventory.GetHealReviveKitCount(eHealKitType.REVIVE_KIT_XL).ToString(), inventory.GetHealReviveKitCount(eHealKitType.REVIVE_KIT_XXL).ToString(), inventory.GetHealReviveKitCount(eHealKitType.REVIVE_KIT_3XL).ToString(), GetXPLevel(), string.Empty);
		if (inventory.GetHealReviveKitCount(eHealKitType.HEAL_KIT) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.HEAL_KIT_XL) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.HEAL_KIT_XXL) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.HEAL_KIT_3XL) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.REVIVE_KIT) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.REVIVE_KIT_XL) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.REVIVE_KIT_XXL) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.REVIVE_KIT_3XL) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Char_Heal_Revive_Kit", strParam_kits);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Char_Heal_Revive_Kit",strParam_kits);
		}

		string strParam_Teamkits = GetCompleteParamString(_sessionId.ToString(), inventory.GetHealReviveKitCount(eHealKitType.TEAM_HEAL_KIT).ToString(), inventory.GetHealReviveKitCount(eHealKitType.TEAM_HEAL_KIT_XL).ToString(), inventory.GetHealReviveKitCount(eHealKitType.TEAM_HEAL_KIT_XXL).ToString(), inventory.GetHealReviveKitCount(eHealKitType.TEAM_HEAL_KIT_3XL).ToString(), inventory.GetHealReviveKitCount(eHealKitType.TEAM_REVIVE_KIT).ToString(), inventory.GetHealReviveKitCount(eHealKitType.TEAM_REVIVE_KIT_XL).ToString(), inventory.GetHealReviveKitCount(eHealKitType.TEAM_REVIVE_KIT_XXL).ToString(), inventory.GetHealReviveKitCount(eHealKitType.TEAM_REVIVE_KIT_3XL).ToString(), GetXPLevel(), string.Empty);
		if (inventory.GetHealReviveKitCount(eHealKitType.TEAM_HEAL_KIT) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.TEAM_HEAL_KIT_XL) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.TEAM_HEAL_KIT_XXL) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.TEAM_HEAL_KIT_3XL) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.TEAM_REVIVE_KIT) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.TEAM_REVIVE_KIT_XL) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.TEAM_REVIVE_KIT_XXL) > 0 ||
			inventory.GetHealReviveKitCount(eHealKitType.TEAM_REVIVE_KIT_3XL) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Team_Heal_Revive_Kit", strParam_Teamkits);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Team_Heal_Revive_Kit",strParam_Teamkits);
		}

		string strParam_SuperBoosts = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_1).ToString(), inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_XL_1).ToString(), inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_BRAWLER_1).ToString(), inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_WILDCARD_1).ToString(), inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_TECHNICAL_1).ToString(), inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_POWERHOUSE_1).ToString(), inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_HIGHFLYER_1).ToString(), inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_SHOWMAN_1).ToString(), GetXPLevel(), string.Empty);
		if (inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_1) > 0 ||
			inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_XL_1) > 0 ||
			inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_BRAWLER_1) > 0 ||
			inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_WILDCARD_1) > 0 ||
			inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_TECHNICAL_1) > 0 ||
			inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_POWERHOUSE_1) > 0 ||
			inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_HIGHFLYER_1) > 0 ||
			inventory.GetOwnedBoostCount(eBoostID.SUPER_BOOST_SHOWMAN_1) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Super_Boosts", strParam_SuperBoosts);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Super_Boosts",strParam_SuperBoosts);
		}

		string strParam_XP_boosts = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedBoostCount(eBoostID.XP_BOOST_1).ToString(), inventory.GetOwnedBoostCount(eBoostID.XP_BOOST_XL_1).ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedBoostCount(eBoostID.XP_BOOST_1) > 0 ||
			inventory.GetOwnedBoostCount(eBoostID.XP_BOOST_XL_1) > 0) 
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_XP_Boosts", strParam_XP_boosts);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_XP_Boosts",strParam_XP_boosts);
		}

		string strParam_HP_boosts = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedBoostCount(eBoostID.HP_BOOST_1).ToString(), inventory.GetOwnedBoostCount(eBoostID.HP_BOOST_XL_1).ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedBoostCount(eBoostID.HP_BOOST_1) > 0 ||
			inventory.GetOwnedBoostCount(eBoostID.HP_BOOST_XL_1) > 0) 
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_HP_Boosts", strParam_HP_boosts);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_HP_Boosts",strParam_HP_boosts);
		}

		string strParam_ATK_boosts = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedBoostCount(eBoostID.ATK_BOOST_1).ToString(), inventory.GetOwnedBoostCount(eBoostID.ATK_BOOST_XL_1).ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedBoostCount(eBoostID.ATK_BOOST_1) > 0 ||
			inventory.GetOwnedBoostCount(eBoostID.ATK_BOOST_XL_1) > 0) 
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_ATK_Boosts", strParam_ATK_boosts);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_ATK_Boosts",strParam_ATK_boosts);
		}

		string strParam_energy_refills = GetCompleteParamString(_sessionId.ToString(), inventory.GetEnergyRefillsCount(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, eEnergyMode.DEFAULT).ToString(), inventory.GetEnergyRefillsCount(eEnergyRefillsTypes.ENERGY_REFILLS_MAX, eEnergyMode.DEFAULT).ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetEnergyRefillsCount(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, eEnergyMode.DEFAULT) > 0 ||
			inventory.GetEnergyRefillsCount(eEnergyRefillsTypes.ENERGY_REFILLS_MAX, eEnergyMode.DEFAULT) > 0) 
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Energy_Refills", strParam_energy_refills);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Energy_Refills",strParam_energy_refills);
		}

		string strParam_level_up_transparent = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.TRANSPERENT).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.TRANSPERENT).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.TRANSPERENT).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.TRANSPERENT).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.TRANSPERENT).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.TRANSPERENT) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.TRANSPERENT) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.TRANSPERENT) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.TRANSPERENT) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.TRANSPERENT) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Level_Up_Transparent", strParam_level_up_transparent);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Level_Up_Transparent",strParam_level_up_transparent);
		}

		string strParam_level_up_brawler = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.BRAWLER).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.BRAWLER).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.BRAWLER).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.BRAWLER).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.BRAWLER).ToString(), string.Empty, string.Empty, string.Empty, GetXPLevel(), string.Empty);
		if (inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.BRAWLER) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.BRAWLER) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.BRAWLER) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.BRAWLER) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.BRAWLER) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Level_Up_Brawler", strParam_level_up_brawler);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Level_Up_Brawler",strParam_level_up_brawler);
		}

		string strParam_level_up_wildcard = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.WILDCARD).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.WILDCARD).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.WILDCARD).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.WILDCARD).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.WILDCARD).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.WILDCARD) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.WILDCARD) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.WILDCARD) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.WILDCARD) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.WILDCARD) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Level_Up_WildCard", strParam_level_up_wildcard);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Level_Up_WildCard",strParam_level_up_wildcard);
		}

		string strParam_level_up_technical = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.TECHNICAL).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.TECHNICAL).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.TECHNICAL).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.TECHNICAL).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.TECHNICAL).ToString(), string.Empty, string.Empty, string.Empty, GetXPLevel(), string.Empty);
		if (inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.TECHNICAL) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.TECHNICAL) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.TECHNICAL) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.TECHNICAL) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.TECHNICAL) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Level_Up_Technical", strParam_level_up_technical);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Level_Up_Technical",strParam_level_up_technical);
		}

		string strParam_level_up_powerhouse = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.POWERHOUSE).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.POWERHOUSE).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.POWERHOUSE).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.POWERHOUSE).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.POWERHOUSE).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.POWERHOUSE) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.POWERHOUSE) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.POWERHOUSE) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.POWERHOUSE) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.POWERHOUSE) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Level_Up_Powerhouse", strParam_level_up_powerhouse);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Level_Up_Powerhouse",strParam_level_up_powerhouse);
		}

		string strParam_level_up_highflyer = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.HIGHFLYER).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.HIGHFLYER).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.HIGHFLYER).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.HIGHFLYER).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.HIGHFLYER).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.HIGHFLYER) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.HIGHFLYER) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.HIGHFLYER) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.HIGHFLYER) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.HIGHFLYER) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Level_Up_Highflyer", strParam_level_up_highflyer);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Level_Up_Highflyer",strParam_level_up_highflyer);
		}

		string strParam_level_up_showman = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.SHOWMAN).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.SHOWMAN).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.SHOWMAN).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.SHOWMAN).ToString(), inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.SHOWMAN).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_1, eCharacterColors.SHOWMAN) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_2, eCharacterColors.SHOWMAN) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_3, eCharacterColors.SHOWMAN) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_4, eCharacterColors.SHOWMAN) > 0 ||
			inventory.GetOwnedLevelUpMaterialCount(eTierType.TIER_5, eCharacterColors.SHOWMAN) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Level_Up_Showman", strParam_level_up_showman);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Level_Up_Showman",strParam_level_up_showman);
		}

		string strParam_rank_up_basic = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.BASIC).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.BASIC).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.BASIC).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.BASIC).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.BASIC).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.BASIC) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.BASIC) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.BASIC) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.BASIC) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.BASIC) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Rank_Up_Basic", strParam_rank_up_basic);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Rank_Up_Basic",strParam_rank_up_basic);
		}

		string strParam_rank_up_advanced = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.ADVANCED).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.ADVANCED).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.ADVANCED).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.ADVANCED).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.ADVANCED).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.ADVANCED) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.ADVANCED) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.ADVANCED) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.ADVANCED) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.ADVANCED) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Rank_Up_Advanced", strParam_rank_up_advanced);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Rank_Up_Advanced",strParam_rank_up_advanced);
		}

		string strParam_rank_up_brawler = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.BRAWLER).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.BRAWLER).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.BRAWLER).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.BRAWLER).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.BRAWLER).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.BRAWLER) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.BRAWLER) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.BRAWLER) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.BRAWLER) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.BRAWLER) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Rank_Up_Brawler", strParam_rank_up_brawler);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Rank_Up_Brawler",strParam_rank_up_brawler);
		}

		string strParam_rank_up_wildcard = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.WILDCARD).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.WILDCARD).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.WILDCARD).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.WILDCARD).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.WILDCARD).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.WILDCARD) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.WILDCARD) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.WILDCARD) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.WILDCARD) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.WILDCARD) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Rank_Up_Wildcard", strParam_rank_up_wildcard);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Rank_Up_Wildcard",strParam_rank_up_wildcard);
		}

		string strParam_rank_up_technical = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.TECHNICAL).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.TECHNICAL).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.TECHNICAL).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.TECHNICAL).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.TECHNICAL).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.TECHNICAL) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.TECHNICAL) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.TECHNICAL) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.TECHNICAL) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.TECHNICAL) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Rank_Up_Technical", strParam_rank_up_technical);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Rank_Up_Technical",strParam_rank_up_technical);
		}

		string strParam_rank_up_powerhouse = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.POWERHOUSE).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.POWERHOUSE).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.POWERHOUSE).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.POWERHOUSE).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.POWERHOUSE).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.POWERHOUSE) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.POWERHOUSE) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.POWERHOUSE) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.POWERHOUSE) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.POWERHOUSE) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Rank_Up_Powerhouse", strParam_rank_up_powerhouse);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Rank_Up_Powerhouse",strParam_rank_up_powerhouse);
		}

		string strParam_rank_up_highflyer = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.HIGHFLYER).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.HIGHFLYER).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.HIGHFLYER).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.HIGHFLYER).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.HIGHFLYER).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.HIGHFLYER) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.HIGHFLYER) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.HIGHFLYER) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.HIGHFLYER) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.HIGHFLYER) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Rank_Up_Highflyer", strParam_rank_up_highflyer);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Rank_Up_Highflyer",strParam_rank_up_highflyer);
		}

		string strParam_rank_up_showman = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.SHOWMAN).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.SHOWMAN).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.SHOWMAN).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.SHOWMAN).ToString(), inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.SHOWMAN).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
		if (inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_1, eRankUpMaterialTypes.SHOWMAN) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_2, eRankUpMaterialTypes.SHOWMAN) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_3, eRankUpMaterialTypes.SHOWMAN) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_4, eRankUpMaterialTypes.SHOWMAN) > 0 ||
			inventory.GetOwnedRankUpMaterialCount(eTierType.TIER_5, eRankUpMaterialTypes.SHOWMAN) > 0)
		{
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent("Inventory_Snapshot_Rank_Up_Showman", strParam_rank_up_showman);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, "Inventory_Snapshot_Rank_Up_Showman",strParam_rank_up_showman);
		}

		for (int i = (int)eCharacterColors.TRANSPERENT; i < (int)eCharacterColors.MAX; i++)
		{
			string owned_param = "Inventory_Snapshot_OVERDRIVE_MAT_" + ((eCharacterColors)i).ToString();
			string strParam_overdrive = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedOverDriveMaterialCount(eRarity.STAR_1, (eCharacterColors)i).ToString(), inventory.GetOwnedOverDriveMaterialCount(eRarity.STAR_2, (eCharacterColors)i).ToString(), inventory.GetOwnedOverDriveMaterialCount(eRarity.STAR_3, (eCharacterColors)i).ToString(), inventory.GetOwnedOverDriveMaterialCount(eRarity.STAR_4, (eCharacterColors)i).ToString(), inventory.GetOwnedOverDriveMaterialCount(eRarity.HERO, (eCharacterColors)i).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
			if (inventory.GetOwnedOverDriveMaterialCount(eRarity.STAR_1, (eCharacterColors)i) > 0 ||
				inventory.GetOwnedOverDriveMaterialCount(eRarity.STAR_2, (eCharacterColors)i) > 0 ||
				inventory.GetOwnedOverDriveMaterialCount(eRarity.STAR_3, (eCharacterColors)i) > 0 ||
				inventory.GetOwnedOverDriveMaterialCount(eRarity.STAR_4, (eCharacterColors)i) > 0 ||
				inventory.GetOwnedOverDriveMaterialCount(eRarity.HERO, (eCharacterColors)i) > 0)
			{
#if XAVTS_PLUGIN
                ZalreLiaManager.SendAnalyticsEvent(owned_param, strParam_overdrive);
#endif
				PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, owned_param,strParam_overdrive);
			}
		}

		for (int i = (int)eCharacterColors.TRANSPERENT; i < (int)eCharacterColors.MAX; i++)
		{
			string owned_param = "Inventory_Snapshot_SMASHING_SKILL_" + ((eCharacterColors)i).ToString();
			string strParam_Smashing = GetCompleteParamString(_sessionId.ToString(), inventory.GetOwnedSmashingSkillsMaterialCount(eRarity.STAR_1, (eCharacterColors)i).ToString(), inventory.GetOwnedSmashingSkillsMaterialCount(eRarity.STAR_2, (eCharacterColors)i).ToString(), inventory.GetOwnedSmashingSkillsMaterialCount(eRarity.STAR_3, (eCharacterColors)i).ToString(), inventory.GetOwnedSmashingSkillsMaterialCount(eRarity.STAR_4, (eCharacterColors)i).ToString(), inventory.GetOwnedSmashingSkillsMaterialCount(eRarity.HERO, (eCharacterColors)i).ToString(), string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
			if (inventory.GetOwnedSmashingSkillsMaterialCount(eRarity.STAR_1, (eCharacterColors)i) > 0 ||
				inventory.GetOwnedSmashingSkillsMaterialCount(eRarity.STAR_2, (eCharacterColors)i) > 0 ||
				inventory.GetOwnedSmashingSkillsMaterialCount(eRarity.STAR_3, (eCharacterColors)i) > 0 ||
				inventory.GetOwnedSmashingSkillsMaterialCount(eRarity.STAR_4, (eCharacterColors)i) > 0 ||
				inventory.GetOwnedSmashingSkillsMaterialCount(eRarity.HERO, (eCharacterColors)i) > 0)
			{
#if XAVTS_PLUGIN
                ZalreLiaManager.SendAnalyticsEvent(owned_param, strParam_Smashing);
#endif
				PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, owned_param,strParam_Smashing);
			}
		}

		int lootCaseCount=GameManager.Instance.MyPlayerData.MyPlayerInventory.MyItemsInventory.GetAllGachaClaimStateQuantity(eGachaTabType.ALL);
		if(lootCaseCount>0)
		{
			string owned_param="Inventory_Snapshot_Lootcase";
			string strParam_lootcase = GetCompleteParamString(_sessionId.ToString(), lootCaseCount.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,GetXPLevel(), string.Empty);
#if XAVTS_PLUGIN
            ZalreLiaManager.SendAnalyticsEvent(owned_param, strParam_lootcase);
#endif
			PrintEventLogs(System.Reflection.MethodBase.GetCurrentMethod().Name, owned_param,strParam_lootcase);
		}
	}
}
