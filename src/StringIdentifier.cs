using UnityEngine;

/// <summary>
/// Shared string constants: resource paths, server file paths, storage keys, event names and
/// separators.
/// </summary>
public static class StringIdentifier {
	/// <summary>
    /// Gets the male female string.
    /// </summary>
    /// <returns>The male female string.</returns>
    /// <param name="a_characterDetails">A character details.</param>
    public static string GetMaleFemaleString(CharacterDetails a_characterDetails)
    {
        // The returned word becomes a folder name in the deck paths below, so its spelling must
        // match those folders.
        if (a_characterDetails.m_IsMale)
        {
            return "Male";
        }
        else
        {
            return "Female";
        }
    }

    public static string GetMaleFemaleString(bool a_isMale)
    {
        if (a_isMale)
        {
            return "Male";
        }
        else
        {
            return "Female";
        }
    }

    /// <summary>
    /// Gets the decks for particular character.
    /// </summary>
    /// <returns>The decks for character.</returns>
    /// <param name="a_isMale">If set to <c>true</c> a male.</param>
    public static string Get_Path_PlayerClassDeck(bool a_isMale)
    {
        // The path ends in a slash so that a deck file name can be appended directly, for example
        // "07_CardCollection/CharacterConfigs/Male/BasicDecks/" plus the name.
        return "07_CardCollection/CharacterConfigs/"+ GetMaleFemaleString(a_isMale) + "/BasicDecks/";
    }

    /// <summary>
    /// Gets the fight specific deck for particular character.
    /// </summary>
    /// <returns>The fight specific deck.</returns>
    /// <param name="a_isMale">A is male.</param>
    public static string Get_Path_FightSpecificDeck(bool a_isMale)
    {
        return "07_CardCollection/CharacterConfigs/" + GetMaleFemaleString(a_isMale) + "/FightSpecificDecks/";
    }

    /// <summary>
    /// Gets the player deck.
    /// </summary>
    /// <returns>The player deck.</returns>
    /// <param name="a_isMale">If set to <c>true</c> a is male.</param>
    public static string Get_Path_PlayerDeck(bool a_isMale)
    {        
        return "07_CardCollection/CharacterConfigs/" + GetMaleFemaleString(a_isMale) + "/CharacterDecks/";
    }

    #region Localization Keys
    /// <summary>
    /// These are static fields rather than constants, so any code can reassign them at runtime.
    /// </summary>
    public static string LOC_homeLocalizationKey = "k_NAV_HOME";
    public static string LOC_squadLocalizationKey = "k_NAV_SQUAD";
    public static string LOC_storyLocalizationKey = "k_NAV_STORY";
    public static string LOC_eventsLocalizationKey = "k_NAV_EVENTS";
    public static string LOC_allianceLocalizationKey = "k_NAV_ALLIANCE";
    public static string LOC_versusLocalizationKey = "k_NAV_VERSUS";
    public static string LOC_lootLocalizationKey = "k_NAV_LOOT";
    #endregion

	#region Resource Path Constants
	/// <summary>
	/// The UI_PREFA b_ de fault.
	/// </summary>
	public const string UI_PREFAB_DEFAULT = "03_UI_Assets/Prefabs/";
	/// <summary>
	/// The UI_PREFA b_ MENU.
	/// </summary>
	public const string UI_PREFAB_MENU = UI_PREFAB_DEFAULT+"Menu/";
		
	/// <summary>
	/// The UI_PREFA b_ GAM.
	/// </summary>
	public const string UI_PREFAB_GAME = UI_PREFAB_DEFAULT+"Game/";

	/// <summary>
	/// The UI_PREFA b_ POPU.
	/// </summary>
	public const string UI_PREFAB_POPUP = UI_PREFAB_DEFAULT+"Popup/";
	/// <summary>
	/// Each prefab path is built on UI_PREFAB_DEFAULT, so changing that base moves every prefab
	/// folder with it.
	/// </summary>
	public const string UI_PREFAB_MISC = UI_PREFAB_DEFAULT+"Misc/";
	#endregion
	
	/// <summary>
	/// These names are plain strings, so renaming the matching scene object requires changing the
	/// value here.
	/// </summary>
	public const string GAME_CONTROLLER_NAME = "GameManager";
	public const string ControlFreak = "ControlFreak";
	public const string LevelManagerObject = "LevelManagers";
	public const string ArenaManagerObject = "ArenaManagers";
	public const string UIManagerObject = "UIManager";
	
	// LoadingSceneObject will only contain a LoadingScene and no other Monobehaviour
	public const string LoadingSceneObject = "LoadingSceneObject";
	public const string HackerMgrObject = "HackerManager";


    /// <summary>
    /// Stored as the text "NULL" and "NONE", which are ordinary strings and are distinct from a
    /// null reference.
    /// </summary>
    public const string NULL = "NULL";
    public const string NONE = "NONE";

	#region Item String related Constants
	/// <summary>
	/// The donation delimiter must differ from this one so that a donation string holding item ids
	/// can still be split.
	/// </summary>
	public const string ITEM_ID_DELIMETER = ".";
	/// <summary>
	/// DO NOT USE SAME DELIMETERS BETWEEN VARIOUS OBJECT IDENTIFIERS
	/// </summary>
	public const char ITEM_DONATION_DELIMETER = '`';
	#endregion

	#region ALLIANCE RELATED CONSTANTS
	/// <summary>
	/// The ALLIANC e_ USE r_ INF o_ TAG.
	/// </summary>
	public const string ALLIANCE_USER_INFO_TAG = "SUMMARY_DATA_FOR_ALLIANCE";

	/// <summary>
	/// The ALLIANC e_ ST a_ INF o_ TAG.
	/// </summary>
	public const string ALLIANCE_STAT_INFO_TAG = "SUMMARY_DATA_FOR_ALLIANCE_SILENT";
	#endregion

    #region Audio Path Constants
    public const string AUDIO_GROUP = "14_AudioAssets/";
    #endregion
	
	/// <summary>
	/// Keys into persistent storage; changing one loses any value already saved under the old key.
	/// </summary>
	public const string EULA_PREF_KEY = "EulaAccepted";
	public const string DONATION_ITEM_PREF_KEY = "LastDonationItem";

    /// <summary>
    /// The qui t_ wit h_ outro.
    /// </summary>
    public const string QUIT_WITH_OUTRO = "QUIT_WITH_OUTRO";
    
    /// <summary>
    /// The qui t_ withou t_ outro.
    /// </summary>
    public const string QUIT_WITHOUT_OUTRO = "QUIT_WITHOUT_OUTRO";

    /// <summary>
    /// The pla y_ LIS t_ STAT e_ PRE f s_ KEY
    /// </summary>
    public const string PLAYLIST_STATE_PREFS_KEY = "PLAYLIST_PREFS_STATE";

    #region Path Constants
    /// <summary>
    /// The awaken path
    /// </summary>
    public const string AUG_ICON_PATH = "03_UI_Assets/Aug_Icons/";
    /// <summary>
    /// The char icon path
    /// </summary>
    public const string CHAR_ICON_PATH = "03_UI_Assets/Char_Icons/";
    /// <summary>
    /// Path to all the Counter Matrices
    /// </summary>
    public const string SO_PATH_AI_CONFIG_COUNTER_MATRICES = "04_AI_Configs/Weighted_Matrices/";
    /// <summary>
    /// Path to all Decision Taking Matrices
    /// </summary>
    public const string SO_PATH_AI_CONFIG_DECISION_MATRICES = "04_AI_Configs/Weighted_Matrices/";
    /// <summary>
    /// Path to Enemy Behaviour Data
    /// </summary>
    public const string SO_PATH_AI_CONFIG_BEHAVOIUR = "04_AI_Configs/Behaviour_Info/";
    /// <summary>
    /// The path for move relation configuration in resources folder (no assets folder included) from parent directory
    /// </summary>
    public const string SO_PATH_MOVE_RELATION = "09_MoveRelationInfo/MoveRelation";
    /// <summary>
    /// The path for card collection from resource folder 
    /// </summary>
    public const string SO_PATH_CARDS_COLLECTION = "07_CardCollection/Cards/CardCollection";
    /// <summary>
    /// The character collection prefab path from data resource folder.
    /// </summary>
    public const string SO_PATH_CHARACTER_COLLECTION = "08_CharacterDataAssets/CharacterCollection";
    /// <summary>
    /// Resource paths have no file extension, as expected by Resources.Load, while the CDN paths
    /// below include ".txt".
    /// </summary>
    public const string SO_PATH_CHAR_RANK_CONFIG_COLLECTION = "08_CharacterDataAssets/CharacterStar/RankConfigCollection";
    public const string SO_PATH_CHAR_MASTER_COLLECTION = "08_CharacterDataAssets/CharMasterCollection";
    /// <summary>
    /// The collection path for pin data
    /// </summary>
    public const string SO_PATH_PINS_COLLECTION = "10_PinCollection/PinCollection";
    /// <summary>
    /// The morph data path in resources directory
    /// </summary>
    public const string SO_PATH_MORPH_DATA = "11_MorphData/MorphData";
    /// <summary>
    /// The rank up material collection
    /// </summary>
    public const string SO_PATH_RANK_UP_COLLECTION = "13_ItemCollections/RankUpMaterials/RankUpCollection";
    public const string SO_PATH_LEVEL_UP_COLLECTION = "13_ItemCollections/LevelUpMaterials/LevelUpCollection";
    /// <summary>
    /// The player xp level.
    /// </summary>
    public const string SO_PATH_PLAYER_XP_LEVEL = "02_PlayerData/PlayerXpLevel";
    /// <summary>
    /// CharacterSlots
    /// </summary>
    public const string SO_PATH_CHARACTER_SLOTS = "02_PlayerData/";
    /// <summary>
    /// The boost collection.
    /// </summary>
    public const string SO_PATH_BOOST_COLLECTION = "13_ItemCollections/Boosts/BoostCollection";
    public const string SO_PATH_ALLIANCE_BOOST_COLLECTION = "13_ItemCollections/Boosts/AllianceBoostCollection";
    /// <summary>
    /// The heal revive collection.
    /// </summary>
    public const string SO_PATH_HEAL_REVIVE_COLLECTION = "13_ItemCollections/HealReviveKits/HealReviveCollection";
    public const string SO_PATH_ALLIANCE_HEAL_REVIVE_COLLECTION = "13_ItemCollections/AllianceHealReviveKits/AllianceHealReviveCollection";
    /// <summary>
    /// The energy refills collection.
    /// </summary>
    public const string SO_PATH_ENERGY_REFILLS_COLLECTION = "13_ItemCollections/EnergyRefills/EnergyRefillsCollection";
    public const string SO_PATH_MODE_ENERGY_COLLECTION = "13_ItemCollections/ModeEnergyRefills/ModeEnergyCollection";

    /// <summary>
    /// The ability collection.
    /// </summary>
    public const string SO_PATH_ABILITY_COLLECTION = "08_CharacterDataAssets/CharacterAbilities/AbilitiesCollection";
    /// <summary>
    /// The synergy collection.
    /// </summary>
    public const string SO_PATH_SYNERGY_COLLECTION = "08_CharacterDataAssets/CharacterSynergies/SynergyCollection";
    /// <summary>
    /// SO path for Overdrive Buddy rewards data.
    /// </summary>
    public const string SO_PATH_OVERDRIVE_RWD = "08_CharacterDataAssets/OverDriveRewards/OverDriveRwdData";
    /// <summary>
    /// Path for the gacha pool collection
    /// </summary>
    public const string SO_PATH_GACHA_POOL_COLLECTION = "13_ItemCollections/Gacha/GachaPoolCollection";
    /// <summary>
    /// Path for the gacha collection
    /// </summary>
    public const string SO_PATH_GACHA_COLLECTION = "13_ItemCollections/Gacha/GachaCollection";
    /// <summary>
    /// Path for the Fixed Season Narration data
    /// </summary>
    public const string SO_PATH_FIXED_SEASON_NARRATION_DATA = "20_Narration/NarrationData";
    public const string SO_PATH_EPISODE_NARRATION_DATA = "20_Narration/EpisodeNarrationData_TEST";
    public const string SO_PATH_SEASON_NARRATION_DATA = "20_Narration/SeasonNarrationData_TEST";
    /// <summary>
    /// SO path for the store page prrefab data
    /// </summary>
    public const string SO_PATH_STORE_DATA = "13_ItemCollections/StoreData/StoreData";
    /// <summary>
    /// TEST: SO path for test prefab data
    /// </summary>
    public const string SO_PATH_STORE_DATA_TEST = "13_ItemCollections/StoreData/StoreDataTest";
    /// <summary>
    /// SO path for Bundle Item data
    /// </summary>
    public const string SO_PATH_BUNDLE_ITEM_DATA = "13_ItemCollections/Bundle/BundlePackCollection";
    /// <summary>
    /// SO path for Daily Offer data
    /// </summary>
    public const string SO_PATH_DAILY_OFFER_DATA = "13_ItemCollections/Offers/DailyOffer";
    /// <summary>
    /// SO path for Ingame Offer data
    /// </summary>
    public const string SO_PATH_INGAME_OFFER_DATA = "13_ItemCollections/Offers/IngameOffer";
    /// <summary>
    /// SO path for Product Values data
    /// </summary>
    public const string SO_PATH_PRODUCT_VALUES_DATA = "13_ItemCollections/StoreData/ProductValues";
    /// <summary>
    /// SO path for Daily Rewards data
    /// </summary>
    public const string SO_PATH_DAILY_REWARDS_DATA = "Assets/Resources/23_DailyRewardData/";
    /// <summary>
    /// The parentheses are part of the asset name.
    /// </summary>
    public const string SO_PATH_DAILY_REWARDS_INDEX = "23_DailyRewardData/(DailyRewardIndex)";
    /// <summary>
    /// Path for the reward pool collection
    /// </summary>
    public const string SO_PATH_REWARD_POOL_COLLECTION = "13_ItemCollections/Rewards/RewardPoolCollection";
    public const string SO_PATH_STORY_MODE_REWARD_COLLECTION = "13_ItemCollections/Rewards/StoryModeRewardCollection";

    /// <summary>
    /// The daily reward paths come in pairs: a folder ending in a slash for per-entry files and a
    /// separate index file path.
    /// </summary>
    public const string SO_PATH_DAILY_REWARDS_JSON = "SeldeTroData/game_variable_api_files/cdn_files/DailyRewards/";
    public const string SO_PATH_DAILY_REWARDS_INDEX_JSON = "SeldeTroData/game_variable_api_files/cdn_files/DailyRewards/DailyRewardIndex";
    /// <summary>
    /// SO path for 1v1 Rewards data
    /// </summary>
    public const string SO_PATH_PVP_1V1_MODE_REWARD_COLLECTION = "13_ItemCollections/Rewards/PVP_1v1_Rewards";
    /// <summary>
    /// SO path for Tag Rewards data
    /// </summary>
    public const string SO_PATH_PVP_TAG_MODE_REWARD_COLLECTION = "13_ItemCollections/Rewards/PVP_Tag_Rewards";
    /// <summary>
    /// SO path for PvPRivals Rewards data
    /// </summary>
    public const string SO_PATH_PVP_RIVALS_MODE_REWARD_COLLECTION = "13_ItemCollections/Rewards/PvPRivalsRewards";
    /// <summary>
    /// SO path for Achievement config data
    /// </summary>
    public const string SO_PATH_ACHIEVEMENT_CONFIG = "25_Achievements/AchievementConfigData";
    public const string SO_PATH_GAME_ALLIANCE = "24_AllianceData/";
    /// <summary>
    /// SO path for storing title offer data
    /// </summary>
    public const string SO_PATH_TITLE_MATCH_OFFER = "13_ItemCollections/TitleOffer/TitleOfferRewards";
    /// <summary>
    /// SO path for storing upgrade offer data
    /// </summary>
    public const string SO_PATH_UPGRADE_OFFER = "13_ItemCollections/UpgradeOffer/UpgradeOffer";
    /// <summary>
    /// SO path for storing xp level up rewards data
    /// </summary>
    public const string SO_PATH_XP_LEVELUP_REWARD = "13_ItemCollections/Rewards/XpLevelUpRewards";
    /// <summary>
    /// SO path for storing overdrive buddy leveling up materials
    /// </summary>
    public const string SO_PATH_OVERDRIVE_COLLECTION = "13_ItemCollections/OverDriveMaterials/OverDriveMatCollection";
    /// <summary>
    /// SO path for smashing skills collection
    /// </summary>
    public const string SO_PATH_SMASHING_SKILL_COLLECTION = "13_ItemCollections/Skills/SmashingSkillsCollection";
    /// <summary>
    /// Paths that start with "Assets/Resources/" are project-relative paths and cannot be passed to
    /// Resources.Load, which expects paths relative to a Resources folder.
    /// </summary>
    public const string SO_PATH_LOCAL_PUSH_DATA = "Assets/Resources/26_LocalPushNotification/";
    public const string SO_PATH_ALTERNATE_LOC_DATA = "Assets/Resources/27_AlternateLocData/";
    public const string SO_PATH_STYLE_SKILL_COLLECTION = "13_ItemCollections/Skills/StyleSkillsCollection";
    public const string SO_PATH_STEAL_SKILL_COLLECTION = "13_ItemCollections/Skills/StealSkillsCollection";

    public const string SO_PATH_PVE_EVENT_REWARD_COLLECTION = "13_ItemCollections/Rewards/PvEEventRewardCollection";


    /// <summary>
    /// The player xp level config.
    /// </summary>
    public const string SO_PATH_PLAYER_XP_LEVEL_CONFIG = "GameBalancing/PlayerXpLevelConfig.txt";
    /// <summary>
    /// Gets the path for tiered prices
    /// </summary>
    public const string SO_PATH_TIERED_COUNTRY = "13_ItemCollections/StoreData/TieredCountry";
    /// <summary>
    /// The editor path and the runtime path point at the same folder; the runtime one drops the
    /// "Assets/Resources/" prefix.
    /// </summary>
    public const string SO_PATH_PLAYLIST_INFO_EDITOR = "Assets/Resources/28_Playlists/";
    public const string SO_PATH_PLAYLIST_INFO = "28_Playlists/";

    /// <summary>
    /// Path for the Vip system data collection
    /// </summary>
    public const string SO_PATH_VIP_SYSTEM_DATA = "13_ItemCollections/VIPSystem/VIPSystem";

    /// <summary>
    /// Path for the Vip Auto win ticket collection
    /// </summary>
    public const string SO_PATH_AUTO_WIN_TICKET_COLLECTION = "13_ItemCollections/VIPSystem/AutoWinTicketCollection";

    /// <summary>
    /// The mt dew rwd collection prefab path from data resource folder.
    /// </summary>
    public const string SO_PATH_ELLAREX_RWD_COLLECTION  = "13_ItemCollections/SponsoredEvents/EllaRexEvents/EllaRexRwdCollection";

    /// <summary>
    /// The path to DonationData file.
    /// </summary>
    public const string SO_PATH_DONATION_COLLECTION = "24_AllianceData/Donation Data";

    /// <summary>
    /// Outfit collection
    /// </summary>
    public const string SO_PATH_CHAR_OUTFIT_COLLECTION = "08_CharacterDataAssets/CharOutFits/CharOutFitCollection";
    /// <summary>
    /// Alliance Battle Groups Costing Data
    /// </summary>
    public const string SO_PATH_ALLIANCE_BATTLE_GROUPS_COSTING = "24_AllianceData/AllianceBattleGroupsCostingData";
    #endregion

    #region Json file paths
    /// <summary>
    /// The character collection path in game_variable_api_files/CharacterFiles
    /// </summary>
    public const string CDN_PATH_CHARACTER_FILES = "CharacterFiles/Char_Master_Collection.txt";
    /// <summary>
    /// CDN paths are relative to the server file root, and those ending in a slash expect a per-key
    /// file name appended.
    /// </summary>
    public const string CDN_PATH_CHAR_RANK_CONFIG_COLLECTION_FILES = "CharacterFiles/CharRankConfigCollection.txt";
    /// <summary>
    /// The ability path in game_variable_api_files/AbilityFiles 
    /// </summary>
    public const string CDN_PATH_ABILITY_FILES = "AbilityFiles/AbilitiesConfig.txt";
    /// <summary>
    /// The level config character json as per key in game_variable_api_files/CharacterFiles/Level
    /// </summary>
    public const string CDN_PATH_LEVEL_CONFIG_FILES = "CharacterFiles/LevelConfigFiles/";
    public const string CDN_PATH_RANKUP_REQ_CONFIG_FILES = "CharacterFiles/RankUpReqConfigFiles/";
    public const string CDN_PATH_RANK_CONFIG_FILES = "CharacterFiles/RankConfigFiles/";
    /// <summary>
    /// The synergy path in game_variable_api_files/SynergyFiles
    /// </summary>
    public const string CDN_PATH_SYNERGY_FILES = "SynergyFiles/SynergyCollection.txt";
    /// <summary>
    /// The deck as per character as per key in game_variable_api_files/CharacterDecks
    /// </summary>
    public const string CDN_PATH_DECK_FILES = "CharacterDecks/";
    /// <summary>
    /// The card data for as per key 
    /// </summary>
    public const string CDN_PATH_CARD_COLLECTION_FILES = "CardCollection/";
    /// <summary>
    /// Cdn path for Overdrive buddy rewards
    /// </summary>
    public const string CDN_PATH_OVERDRIVE_RWD_FILES = "OverDriveRewards/OverDriveRewards.txt";
    /// <summary>
    /// The material config for leveling up char as per key miscfiles/LevelUpMaterials
    /// </summary>
    public const string CDN_PATH_LEVELUP_COLLECTION_FILES = "ItemCollections/LevelUpMaterials/LevelUpCollection.txt";
    /// <summary>
    /// The material config to rank up char as per key miscfiles/RankUpMaterials
    /// </summary>
    public const string CDN_PATH_RANKUP_COLLECTION_FILES = "ItemCollections/RankUpMaterials/RankUpCollection.txt";
    /// <summary>
    /// The boost config data in miscdata/Boosts
    /// </summary>
    public const string CDN_PATH_BOOST_COLLECTION_FILES = "ItemCollections/Boosts/BoostCollection.txt";
    /// <summary>
    /// The heal revive config data in miscdata/HealReviveKits
    /// </summary>
    public const string CDN_PATH_HEAL_REVIVE_COLLECTION_FILES = "ItemCollections/HealReviveKits/HealReviveCollection.txt";
    public const string CDN_PATH_ALLIANCE_HEAL_REVIVE_COLLECTION_FILES = "ItemCollections/AllianceHealReviveKits/AllianceHealReviveCollection.txt";
    /// <summary>
    /// The energy refills config data in miscdata/EnergyRefills
    /// </summary>
    public const string CDN_PATH_ENERGY_REFILLS_FILES = "ItemCollections/EnergyRefills/EnergyRefillsCollection.txt";

    public const string CDN_PATH_MODE_ENERGY_REFILLS_FILES = "ItemCollections/ModeEnergyRefills/ModeEnergyCollection.txt";

    /// <summary>
    /// AI hardware performance treshold
    /// </summary>
    public const string CDN_PATH_AI_BALANCE_INFO = "AI_Configs/Behaviour_Info/OpponentBalanceInfo.txt";
    /// <summary>
    /// AI matrices
    /// </summary>
    public const string CDN_PATH_AI_MATRICES = "AI_Configs/Weighted_Matrices/";

    /// <summary>
    /// The game balance data
    /// </summary>
    public const string CDN_PATH_GAME_BALANCING = "GameBalancing/";
    /// <summary>
    /// Ends in a slash so that file names can be appended directly; CDN_PATH_DONATION_COLLECTION
    /// sits inside this folder.
    /// </summary>
    public const string CDN_PATH_GAME_ALLIANCE = "Alliance/";

    public const string CDN_PATH_DAILY_REWARDS_JSON = "DailyRewards/";
    public const string CDN_PATH_DAILY_REWARDS_INDEX_JSON = "DailyRewards/DailyRewardIndex";
    /// <summary>
    /// The material config for leveling up overdrive buddy as per key miscdata/OverDriveMaterials
    /// </summary>
    public const string CDN_PATH_OVERDRIVE_COLLECTION_FILES = "ItemCollections/OverDriveMaterials/OverDriveCollection.txt";
    /// <summary>
    /// The material config for smashing skills as per key miscdata/Skills
    /// </summary>
    public const string CDN_PATH_SMASHING_SKILLS_COLLECTION_FILES = "ItemCollections/Skills/SmashingSkillsCollection.txt";
    public const string CDN_PATH_STYLE_SKILL_COLLECTION_FILES = "ItemCollections/Skills/StyleSkillsCollection.txt";
    public const string CDN_PATH_STEAL_SKILL_COLLECTION_FILES = "ItemCollections/Skills/StealSkillsCollection.txt";

    public const string CDN_PATH_AUTO_WIN_TICKET_COLLECTION_FILES = "ItemCollections/AutoWinTicket/AutoWinTicketCollection.txt";

    /// <summary>
    /// The mt dew rwd collection json path on the server
    /// </summary>
    public const string CDN_PATH_ELLAREX_RWD_COLLECTION = "ItemCollections/SponsoredEvents/EllaRexEvents/EllaRexRwdCollection.txt";

    public const string CDN_PATH_PLAYER_TEAM_CONFIG_FILE = "PlayerTeamSystem/PlayerTeamConfig.txt";

    /// <summary>
    /// The path for outfit collection json path on the server
    /// </summary>
    public const string CDN_PATH_CHAR_OUTFIT_FILE = "CharacterFiles/CharOutFits/CharOutFitCollection.txt";

    public const string CDN_PATH_DONATION_COLLECTION = "Alliance/DonationData.txt";
    #endregion
	/// <summary>
    /// The function reversal window end.
    /// </summary>
    public const string FUNCTION_REVERSAL_WINDOW_END ="ReversalResponseWindow_End";
    /// <summary>
    /// Event and state machine names must match the names used by the animation assets exactly,
    /// letter case included.
    /// </summary>
    public const string EVENT_MORPH_START = "StartMorphEvent";
    public const string EVENT_MORPH_END = "EndMorphEvent";

    #region STATE_MACHINE_VARIABLE
    public const string STATE_MACHINE_VAR_ROPECONTROL = "RopeControl";
    public const string STATE_MACHINE_VAR_FORCEEXIT = "ForceExit";
    #endregion

    #region CHAT 
    public const string CHAT_PAYLOAD_COOP_EVENT = "COOP_EVENT_PAYLOAD";
    public const string CHAT_PAYLOAD_COOP_EVENT_GROUP = "COOP_EVENT_GROUP_PAYLOAD";
    public const string CHAT_PAYLOAD_SINGLE_PLAYER_EVENT = "CHAT_PAYLOAD_SINGLE_PLAYER_EVENT";
    public const string CHAT_PAYLOAD_ALLIANCE = "ALLIANCE_PAYLOAD";
    /// <summary>
    /// The separator must not occur inside the values it joins, or splitting the payload will give
    /// extra parts.
    /// </summary>
    public const string CHAT_PAYLOAD_ALLIANCE_CHAT_SEP = "|AC|";
    /// <summary>
    /// The tag filter is the prefix followed by the suffix placeholder; replacing the suffix with a
    /// clan id gives the actual tag.
    /// </summary>
    public const string CHAT_PAYLOAD_ALLIANCE_CLAN_TAG_FILTER = "AllianceEventChat_<clan_id>";
    public const string CHAT_PAYLOAD_ALLIANCE_CLAN_TAG_PREFIX = "AllianceEventChat_";
    public const string CHAT_PAYLOAD_ALLIANCE_CLAN_TAG_SUFFIX = "<clan_id>";
    public const string CHAT_PAYLOAD_ALLIANCE_USER_DETAIL_TAG = "CHAT_PAYLOAD_ALLIANCE_USER_DETAIL_TAG";
    #endregion

    #region Invite Via Link
    public const string ALLIANCE_INVITE_PREFIX = "ALLIANCE_INVITE_PREFIX";
    /// <summary>
    /// This uses the same character as ITEM_DONATION_DELIMETER, so invite and donation strings must
    /// not be nested inside each other.
    /// </summary>
    public const string ALLIANCE_INVITE_SEP = "`";
    public const string ALLIANCE_INVITE_INFO_TAG = "ALLIANCE|INVITE|INFO|TAG";
    #endregion

    #region CHANNEL_STORY_DATA_DELIMITERS
    /// <summary>
    /// Two-character separators make a clash with ordinary text less likely; each one must stay
    /// unique among these four.
    /// </summary>
    public const string SEP_STORY_PROG_DATA = "&%"; 
    public const string SEP_STORY_DATA = "!@";
    public const string SEP_ABLITY = "1^";
    public const string SEP_ABLITY_PLAYER = "2^";
    #endregion

    #region ALLIANCE DONATION STRING
    public const string DONATION_REPLY_ITEM_TAG = "DONATION_REPLY_ITEM_TAG";
    public const string GIFTING_ITEM_TAG = "GIFTING_ITEM_TAG";
    #endregion
}
