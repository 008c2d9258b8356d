/*
 * Holds the game's tunable balancing values in one Unity ScriptableObject asset and turns game
 * enums and ability data into localized display text. During play the shared instance comes from
 * GameManager; outside play it is loaded from Resources. The editor Save command copies every
 * field into a GameVariablesWrapper and writes it through iCDNUnityJSON to a GameBalancing text
 * file named after the asset. Load reads that file back field by field and then asks the
 * story-mode card config to refresh its images. The static helpers look up I2 Localization keys
 * with ScriptLocalization.Get and fall back to empty text or the enum's name. The ability helpers
 * combine those names with formatted numbers and color tags to build full descriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using System.Linq;
using I2.Loc;

/// <summary>
/// Balancing data lives in public serialized fields that Unity edits in the inspector. The static
/// methods need no instance, except where they read Instance for a constant, such as the ability
/// time interval, the pin-early threshold or the damage constants.
/// </summary>
public class GameVariables : ScriptableObject
{
    /// <summary>
    /// Resources-relative path that Instance loads outside play mode. Renaming or moving the asset
    /// out of a Resources folder makes that load return null.
    /// </summary>
    public static string AssetPath = "_GameVariables";

    /// <summary>
    /// Two sources of truth depending on mode: in play mode the object held by GameManager (which
    /// Load may have refreshed from the file), otherwise the raw asset on disk. Helpers that read
    /// Instance during play therefore depend on GameManager.Instance already existing.
    /// </summary>
    public static GameVariables Instance
    {
        get
        {
            // Inside this branch, GameManager.Instance and its m_gameVariables reference are used
            // without a null check, so they must be set before any caller reaches Instance at
            // runtime.
            if (Application.isPlaying)
            {
                return GameManager.Instance.m_gameVariables;
            }
            // Reached in the editor when not playing. Unity's Resources.Load returns null when no
            // asset of this type exists at AssetPath, so editor-time callers get null in that
            // case.
            return Resources.Load<GameVariables>(AssetPath);
        }
    }

    [Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
    public WALLET_DATA PlayerWallet;
    public TREASURY Treasury;
    public TUTORIAL_DATA TutorialData;
    public PLAYER_DATA PlayerData;
    public UPGRADE_DATA CharUpgradeData;
    public CHAR_DATA CharData;
    public MOVE_DATA MoveData;
    public APICalculation Calculation;
    public GAMEPLAY_VARIABLES GameplayVariables;
    public CARD_DAMAGE_DATA CardDamageVariables;
    public ABILITY_VARIABLES AbilityVariables;
    public CHARACTER_SETUP_DATA CharacterSetupData;
    public VERSUS_SQUAD VersusSquad;
    public PVE_MODE_CONFIG PvEModeConfig;
    public STORY_MODE_CONFIG StoryModeConfig;
    public STORY_MODE_CARD_CONFIG StoryModeCardConfig;
    public TEAM_CONSTANTS TeamConstants;
    public ProgressionShardsFightRewards SecProgressionShardsFightRewards;
    /// <summary>
    /// The initial values on these fields apply only when the asset is created or reset. After
    /// that, Unity keeps whatever is serialized in the asset, and Load overwrites them from the
    /// balancing file when that file exists.
    /// </summary>
    public int InboxMessageExpiryTimeInHrs = 0;
    public string InboxMessageURL;
    public int CashRewardVariancePercentage;
    public int PvEEventUnlockLevel = 3;
    public int GetMoreVisibleCharacterMinCount = 10;
    /// <summary>
    /// The default of 180, taken in seconds as the name says, is three minutes.
    /// </summary>
    public int EnergyFillingTimeInSec = 180;
    /// <summary>
    /// A long, so large minute counts fit. The default of 43200 minutes is 43200 / 60 / 24 = 30
    /// days.
    /// </summary>
    public long StashItemExpiryTimeInMins = 43200;
    public CLASS_BONUS_CONFIG ClassBonusConfig;
    public BELT_BONUS_CONFIG StoryModeBeltBonusConfig;
    public BELT_BONUS_CONFIG PvEBeltBonusConfig;
    public int VersusUnlockLevel	= 4;
	public int AllianceUnlockLevel	= 5;
 	public PVP_CONFIG m_PvPConfig;
 	public RateUsConfig m_RateUsConfig;
    /// <summary>
    /// Created non-null so code can iterate it before any Load. Load replaces the reference with
    /// whatever list the wrapper holds.
    /// </summary>
    public List<PLAYER_ENERGY> m_PlayerEnergy = new List<PLAYER_ENERGY> ();
 	public string m_PvPSingleModeBGName = "PvpBanner1v1";
 	public string m_PvPRivalModeBGName = "PvpBannerRivals";
 	/// <summary>
 	/// Starts as five zero entries. Load assigns the wrapper's array, so after loading its length
 	/// is whatever the file provided, not necessarily five.
 	/// </summary>
 	public int[] GachaCharacterReceivedStarRatingIndex = new int[5]; 
 	public int ShowGameBalancingFilePopup = 1;
 	
	/// <summary>
	/// Three of these fields share the PVP_TAG_CONFIG type. They differ only by which field a
	/// caller reads, so Save and Load must keep each one paired with the wrapper field of the same
	/// name.
	/// </summary>
	public PVP_1v1_CONFIG m_PvP_1v1_Config;
	public PVP_TAG_CONFIG m_PvP_Tag_Config;
	public PVP_TAG_CONFIG m_PvP_Tag_Config_3v3;
	public PVP_TAG_CONFIG m_PVP_Tag_Config_EllaRex;
	public PVP_RIVALS_CONFIG m_PvP_Rivals_Config;
 
 	public ALLIANCE_DATA m_allianceData;
    /// <summary>
    /// Unity's ContextMenu attribute adds "Save" to this asset's inspector context menu, so this
    /// private method runs only from the editor and nothing else calls it.
    /// </summary>
    [ContextMenu("Save")]
    void Save()
    {
        // A fresh serializer is made per save; no serializer state is kept between calls.
        iCDNUnityJSON JSON = new iCDNUnityJSON();
        // The wrapper is the serialized shape of this asset. Every field assigned below must also
        // exist on GameVariablesWrapper and be read back in Load, or a value silently stops
        // round-tripping.
        GameVariablesWrapper wrapper = new GameVariablesWrapper();

        // Each assignment copies the field's current value or reference as is, so the wrapper
        // reflects the inspector state at the moment Save runs.
        wrapper.PlayerWallet = PlayerWallet ;
        wrapper.Treasury = Treasury;
        wrapper.TutorialData = TutorialData;
        wrapper.PlayerData = PlayerData;
        wrapper.CharUpgradeData = CharUpgradeData;
        wrapper.CharData = CharData;
        wrapper.MoveData = MoveData;
        wrapper.Calculation = Calculation;
        wrapper.CardDamageVariables = CardDamageVariables;
        wrapper.AbilityVariables = AbilityVariables;
        wrapper.CharacterSetupData = CharacterSetupData;
        wrapper.VersusSquad = VersusSquad;
        wrapper.PvEModeConfig = PvEModeConfig;
        wrapper.StoryModeConfig = StoryModeConfig;
        wrapper.StoryModeCardConfig = StoryModeCardConfig;
        wrapper.TeamConstants = TeamConstants;
        wrapper.SecProgressionShardsFightRewards = SecProgressionShardsFightRewards;
        wrapper.InboxMessageExpiryTimeInHrs = InboxMessageExpiryTimeInHrs;
        wrapper.InboxMessageURL = InboxMessageURL;
        wrapper.CashRewardVariancePercentage = CashRewardVariancePercentage;
        wrapper.InboxMessageURL = InboxMessageURL;
        wrapper.PvEEventUnlockLevel = PvEEventUnlockLevel;
        wrapper.GetMoreVisibleCharacterMinCount = GetMoreVisibleCharacterMinCount;
        wrapper.EnergyFillingTimeInSec = EnergyFillingTimeInSec;
        wrapper.StashItemExpiryTimeInMins = StashItemExpiryTimeInMins;
        wrapper.ClassBonusConfig = ClassBonusConfig;
        wrapper.StoryModeBeltBonusConfig = StoryModeBeltBonusConfig;
        wrapper.GameplayVariables = GameplayVariables;

        // The unlock levels and PvE belt bonus are copied after the gameplay block. The order of
        // these assignments does not matter, because each one only sets a separate wrapper field.
        wrapper.VersusUnlockLevel = VersusUnlockLevel;
        wrapper.AllianceUnlockLevel = AllianceUnlockLevel;
        wrapper.PvEBeltBonusConfig = PvEBeltBonusConfig;
        
        wrapper.m_PvPConfig = m_PvPConfig;
        wrapper.m_RateUsConfig = m_RateUsConfig;
 		// Player energy entries are passed as the same list reference that the asset holds.
 		wrapper.m_PlayerEnergy = m_PlayerEnergy;

        wrapper.m_PvP_1v1_Config = m_PvP_1v1_Config;
        wrapper.m_PvP_Tag_Config = m_PvP_Tag_Config;
        wrapper.m_PvP_Tag_Config_3v3 = m_PvP_Tag_Config_3v3;
        wrapper.m_PVP_Tag_Config_EllaRex = m_PVP_Tag_Config_EllaRex;
        wrapper.m_PvP_Rivals_Config = m_PvP_Rivals_Config;
        
        wrapper.m_allianceData = m_allianceData;

        wrapper.m_PvPSingleModeBGName	= m_PvPSingleModeBGName;
        wrapper.m_PvPRivalModeBGName	= m_PvPRivalModeBGName;
        wrapper.GachaCharacterReceivedStarRatingIndex = GachaCharacterReceivedStarRatingIndex;
        wrapper.ShowGameBalancingFilePopup = ShowGameBalancingFilePopup;
        // The output path is "GameBalancing/" + asset name + ".txt"; an asset named
        // "GameVariables" writes "GameBalancing/GameVariables.txt". Load builds the same string,
        // so renaming the asset changes which file both methods use.
        JSON.SetObject(wrapper, "GameBalancing/" + this.name + ".txt", typeof(GameVariablesWrapper));
        // Converts the same CDN-relative path to a project path and refreshes it, so the editor
        // notices the newly written file. The path string must match the one passed to SetObject
        // just above.
        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("GameBalancing/" + this.name + ".txt"));
    }

    /// <summary>
    /// Public, so runtime code can refresh the in-memory values from the balancing file. It reads
    /// the same asset-named path that Save writes. Fields keep their current values when nothing
    /// comes back, and the story-mode card image refresh runs in either case.
    /// </summary>
    public void Load()
    {
        iCDNUnityJSON JSON = new iCDNUnityJSON();
        // The result of GetObject is cast directly to GameVariablesWrapper. A null result passes
        // through the cast as null and is handled by the check below.
        GameVariablesWrapper wrapper = (GameVariablesWrapper)JSON.GetObject("GameBalancing/" + this.name + ".txt", typeof(GameVariablesWrapper));

        // When no wrapper comes back, every field keeps its prior value instead of being cleared.
        // An absent file therefore leaves the asset's serialized or earlier-loaded values in
        // force.
        if (wrapper != null)
        {
           // Mirrors Save field for field. Any field present in the file replaces the current
           // value wholesale, including references to nested config objects and lists.
           PlayerWallet = wrapper.PlayerWallet ;
           Treasury = wrapper.Treasury;
           TutorialData = wrapper.TutorialData;
           PlayerData = wrapper.PlayerData;
           CharUpgradeData = wrapper.CharUpgradeData;
           CharData = wrapper.CharData;
           MoveData = wrapper.MoveData;
           Calculation = wrapper.Calculation;
           CardDamageVariables = wrapper.CardDamageVariables;
           AbilityVariables = wrapper.AbilityVariables;
           CharacterSetupData =  wrapper.CharacterSetupData;
           VersusSquad = wrapper.VersusSquad;
           PvEModeConfig = wrapper.PvEModeConfig;
           StoryModeConfig = wrapper.StoryModeConfig;
           StoryModeCardConfig = wrapper.StoryModeCardConfig;
           TeamConstants = wrapper.TeamConstants;
           SecProgressionShardsFightRewards = wrapper.SecProgressionShardsFightRewards;
           InboxMessageExpiryTimeInHrs = wrapper.InboxMessageExpiryTimeInHrs;
           InboxMessageURL = wrapper.InboxMessageURL;
           CashRewardVariancePercentage = wrapper.CashRewardVariancePercentage;
           InboxMessageURL = wrapper.InboxMessageURL;
           PvEEventUnlockLevel = wrapper.PvEEventUnlockLevel;
           GetMoreVisibleCharacterMinCount = wrapper.GetMoreVisibleCharacterMinCount;
           EnergyFillingTimeInSec = wrapper.EnergyFillingTimeInSec;
           StashItemExpiryTimeInMins = wrapper.StashItemExpiryTimeInMins;
           ClassBonusConfig = wrapper.ClassBonusConfig;
           StoryModeBeltBonusConfig = wrapper.StoryModeBeltBonusConfig;
           GameplayVariables = wrapper.GameplayVariables;
           
            // These assignments cover the fields that Save writes after its gameplay block, so the
            // set of fields read here matches the set written there.
            VersusUnlockLevel = wrapper.VersusUnlockLevel;
            AllianceUnlockLevel = wrapper.AllianceUnlockLevel;
            PvEBeltBonusConfig = wrapper.PvEBeltBonusConfig;
            
            m_PvPConfig = wrapper.m_PvPConfig;
            m_RateUsConfig = wrapper.m_RateUsConfig;
            m_PlayerEnergy = wrapper.m_PlayerEnergy;
            
            m_PvP_1v1_Config = wrapper.m_PvP_1v1_Config;
            m_PvP_Tag_Config = wrapper.m_PvP_Tag_Config;
            m_PvP_Tag_Config_3v3 = wrapper.m_PvP_Tag_Config_3v3;
            m_PVP_Tag_Config_EllaRex = wrapper.m_PVP_Tag_Config_EllaRex;
            m_PvP_Rivals_Config = wrapper.m_PvP_Rivals_Config;

            m_allianceData = wrapper.m_allianceData;
            
            m_PvPSingleModeBGName = wrapper.m_PvPSingleModeBGName;
            m_PvPRivalModeBGName = wrapper.m_PvPRivalModeBGName;
            // The star-rating array is replaced by the file's array, so its length follows the
            // file rather than the initial size of five.
            GachaCharacterReceivedStarRatingIndex = wrapper.GachaCharacterReceivedStarRatingIndex;
            ShowGameBalancingFilePopup = wrapper.ShowGameBalancingFilePopup;
        }

        // Runs whether or not a wrapper was loaded, so images refresh for whichever
        // StoryModeCardConfig is current. It is skipped only when that config is null.
        if (StoryModeCardConfig != null)
        {
            StoryModeCardConfig.UpdateImagesFromServer();
        }
    }

	/// <summary>
	/// Each known mode maps to one localization key. Any value not listed, including any mode added
	/// to the enum later, yields an empty string rather than an error, so a missing case shows up
	/// as a blank label.
	/// </summary>
	public static string GetModeName(eGameMode mode)
    {
        switch (mode)
        {
            case eGameMode.ALLIANCE_RIVAL:
                return ScriptLocalization.Get("k_MODE_ALLIANCE_RIVAL");
            case eGameMode.PVE_EVENT:
                return ScriptLocalization.Get("k_MODE_PVE_EVENT");
            case eGameMode.PVP_DEFENSE:
                return ScriptLocalization.Get("k_MODE_PVP_DEFENSE");
            case eGameMode.PVP_EVENT:
                return ScriptLocalization.Get("k_MODE_PVP_EVENT");
            case eGameMode.PVP_RIVAL:
                return ScriptLocalization.Get("k_MODE_PVP_RIVAL");
            case eGameMode.QUEST:
                return ScriptLocalization.Get("k_MODE_QUEST");
            case eGameMode.STORY_MODE:
                return ScriptLocalization.Get("k_MODE_STORY");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Same pattern as GetModeName: one key per versus mode, and an empty string for any other
    /// value.
    /// </summary>
    public static string GetModeVersusName(eVersusMode modeVersus)
    {
        switch (modeVersus)
        {
            case eVersusMode.RIVALS:
                return ScriptLocalization.Get("k_MODE_VERSUS_RIVALS");
            case eVersusMode.SINGLE:
                return ScriptLocalization.Get("k_MODE_VERSUS_SINGLE");
            case eVersusMode.TAG:
                return ScriptLocalization.Get("k_MODE_VERSUS_TAG");
            case eVersusMode.THREEVTHREE:
                return ScriptLocalization.Get("k_MODE_VERSUS_THREEVTHREE");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps PvE event sub-modes to their localized labels. Values without a case return an empty
    /// string.
    /// </summary>
    public static string GetModeEventName(ePvEEventMode modeEvent)
    {
        switch(modeEvent)
        {
            case ePvEEventMode.CLASS:
                return ScriptLocalization.Get("k_MODE_PVE_EVENT_CLASS");
            case ePvEEventMode.PPV:
                return ScriptLocalization.Get("k_MODE_PVE_EVENT_PPV");
            case ePvEEventMode.SPECIAL:
                return ScriptLocalization.Get("k_MODE_PVE_EVENT_SPECIAL");
            case ePvEEventMode.SUPERSTAR:
                return ScriptLocalization.Get("k_MODE_PVE_EVENT_SUPERSTAR");
            case ePvEEventMode.TTL:
                return ScriptLocalization.Get("k_MODE_PVE_EVENT_TTL");
            case ePvEEventMode.UNSTOPPABLE_GIANT:
                return ScriptLocalization.Get("k_MODE_PVE_EVENT_UNSTOPPABLE_GIANT");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Most fight types have their own key, but FIGHT_TAG, FIGHT_HANDICAP and FIGHT_2v2_MIX_TAG all
    /// resolve to k_FIGHT_TYPE_TAG and display the same text. Unlisted types return an empty
    /// string.
    /// </summary>
    public static string GetFightType(eFightType fightType)
    {
        switch(fightType)
        {
            case eFightType.FIGHT_1v1:
                return ScriptLocalization.Get("k_FIGHT_TYPE_1v1");
            case eFightType.FIGHT_1v1_MODIFIED:
                return ScriptLocalization.Get("k_FIGHT_TYPE_1v1_MODIFIED");
            case eFightType.FIGHT_1v1_TITLE:
                return ScriptLocalization.Get("k_FIGHT_TYPE_1v1_TITLE");
            case eFightType.FIGHT_3v3:
                return ScriptLocalization.Get("k_FIGHT_TYPE_3v3");
            case eFightType.FIGHT_SURPRISE:
                return ScriptLocalization.Get("k_FIGHT_TYPE_SURPRISE");
            case eFightType.FIGHT_TAG:
                return ScriptLocalization.Get("k_FIGHT_TYPE_TAG");
            case eFightType.FIGHT_TAG_TITLE:
                return ScriptLocalization.Get("k_FIGHT_TYPE_TAG_TITLE");
            case eFightType.FIGHT_TITLE_MODIFIED:
                return ScriptLocalization.Get("k_FIGHT_TYPE_TITLE_MODIFIED");
            // Handicap fights reuse the tag label rather than having a key of their own.
            case eFightType.FIGHT_HANDICAP:
                return ScriptLocalization.Get("k_FIGHT_TYPE_TAG");
            case eFightType.FIGHT_2v2_MIX_TAG:
                return ScriptLocalization.Get("k_FIGHT_TYPE_TAG");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Covers the four star tiers and HERO. Any other value, including a negative number cast to
    /// eRarity by GetItemCatName, returns an empty string.
    /// </summary>
    public static string GetRarityName(eRarity rarity)
    {
        switch (rarity)
        {
            case eRarity.STAR_1:
                return ScriptLocalization.Get("k_RARITY_STAR_1");
            case eRarity.STAR_2:
                return ScriptLocalization.Get("k_RARITY_STAR_2");
            case eRarity.STAR_3:
                return ScriptLocalization.Get("k_RARITY_STAR_3");
            case eRarity.STAR_4:
                return ScriptLocalization.Get("k_RARITY_STAR_4");
            case eRarity.HERO:
                return ScriptLocalization.Get("k_RARITY_HERO");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Resolves the name through the character master collection instead of a localization key,
    /// using the lowest-rarity entry for the given name. GameManager.Instance and its warehouse
    /// must exist, so this works only where those are set up.
    /// </summary>
    public static string GetCharacterName(eCharacterNames characterName)
    {
        CharacterDetails character = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterOfLowestRarity(characterName , true);
        // When no character matches, the raw enum identifier from ToString is shown instead of a
        // blank. For example, a missing entry displays its enum member name.
        if(character != null)
            return character.GetNameDisplay();
        else
            return characterName.ToString();
    }

    /// <summary>
    /// The TRANSPERENT member maps to the k_CLASS_BASIC key. Unlisted classes return an empty
    /// string.
    /// </summary>
    public static string GetClassName(eCharacterColors charClass)
    {
        switch(charClass)
        {
            case eCharacterColors.BRAWLER:
                return ScriptLocalization.Get("k_CLASS_BRAWLER");
            case eCharacterColors.HIGHFLYER:
                return ScriptLocalization.Get("k_CLASS_HIGHFLYER");
            case eCharacterColors.POWERHOUSE:
                return ScriptLocalization.Get("k_CLASS_POWERHOUSE");
            case eCharacterColors.SHOWMAN:
                return ScriptLocalization.Get("k_CLASS_SHOWMAN");
            case eCharacterColors.TECHNICAL:
                return ScriptLocalization.Get("k_CLASS_TECHNICAL");
            case eCharacterColors.TRANSPERENT:
                return ScriptLocalization.Get("k_CLASS_BASIC");
            case eCharacterColors.WILDCARD:
                return ScriptLocalization.Get("k_CLASS_WILDCARD");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps each show type to its localization key. Any value without a case returns an empty
    /// string.
    /// </summary>
    public static string GetShowTypeName(eShowType showType)
    {
        switch (showType)
        {
            case eShowType.RAW:
                return ScriptLocalization.Get("k_SHOW_RAW");
            case eShowType.SMACKDOWN:
                return ScriptLocalization.Get("k_SHOW_SMACKDOWN");
            case eShowType.ICONS:
                return ScriptLocalization.Get("k_SHOW_ICONS");
            case eShowType.FREE_AGENTS:
                return ScriptLocalization.Get("k_SHOW_FREE_AGENTS");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Only FEMALE_ONLY gives the female label. Every other eMoveGender value, whatever it is,
    /// falls to the male label, so this method never returns an empty string.
    /// </summary>
    public static string GetGenderName(eMoveGender moveGender)
    {
        switch (moveGender)
        {
            case eMoveGender.FEMALE_ONLY:
                return ScriptLocalization.Get("k_SQUAD_GENDER_FEMALE");
            default:
                return ScriptLocalization.Get("k_SQUAD_GENDER_MALE");
        }
    }

    /// <summary>
    /// Overload for fight gender: FEMALE and MIX have their own keys. Every other value gets the
    /// male label.
    /// </summary>
    public static string GetGenderName(eFightGender fightGender)
    {
        switch (fightGender)
        {
            case eFightGender.FEMALE:
                return ScriptLocalization.Get("k_SQUAD_GENDER_FEMALE");
            case eFightGender.MIX:
                return ScriptLocalization.Get("k_SQUAD_GENDER_MIX");
            default:
                return ScriptLocalization.Get("k_SQUAD_GENDER_MALE");
        }
    }

    /// <summary>
    /// A null item returns an empty string. Otherwise the item's category and both subtypes are
    /// forwarded to the overload below.
    /// </summary>
    public static string GetItemCatName(ItemInfo info)
    {
        if (info == null)
            return string.Empty;
        else
            return GetItemCatName(info.Item, info.Subtype1, info.Subtype2);
    }

    /// <summary>
    /// The subtypes default to -1, and only the CHARACTERS case reads one of them. Unlisted
    /// categories return the enum's own name rather than an empty string.
    /// </summary>
    public static string GetItemCatName(eItemCategory item, int subtype1 = -1, int subtype2 = -1)
    {
        switch(item)
        {
            case eItemCategory.CHARACTERS:
                // Subtype2 is read as a rarity and inserted into the superstar-rarity template.
                // With the default -1, GetRarityName returns an empty string, so the template is
                // filled with blank text instead of failing.
                return string.Format(ScriptLocalization.Get("k_SUPERSTAR_RARITY"), GetRarityName((eRarity)subtype2));
            case eItemCategory.BOOSTS:
                return ScriptLocalization.Get("k_QUEST_ITEMCAT_BOOST");
            case eItemCategory.CHAR_LEVELUP_MATERIAL:
                return ScriptLocalization.Get("k_QUEST_ITEMCAT_LVLUPMAT");
            case eItemCategory.CHAR_RANKUP_MATERIAL:
                return ScriptLocalization.Get("k_QUEST_ITEMCAT_RANKUPMAT");
            case eItemCategory.ENERGY_REFILLS:
                return ScriptLocalization.Get("k_QUEST_ITEMCAT_ENERGY_REFILL");
            case eItemCategory.HEAL_REVIVE_KIT:
                return ScriptLocalization.Get("k_QUEST_ITEMCAT_HEAL_REVIVE_KIT");
			case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
				return ScriptLocalization.Get("k_QUEST_ITEMCAT_ALLIANCE_HEAL_REVIVE_KIT");
            case eItemCategory.CURRENCY:
                return ScriptLocalization.Get("k_ITEM_CURRENCY_CASH");
            case eItemCategory.GACHA_SHARDS:
                return ScriptLocalization.Get("k_ITEM_SHARD");
            case eItemCategory.OVERDRIVE_MATERIAL:
                return ScriptLocalization.Get("k_QUEST_ITEMCAT_OVERDRIVE");
            // The three skill material kinds fall through to one shared label.
            case eItemCategory.SKILL_MATERIAL_SMASH:
            case eItemCategory.SKILL_MATERIAL_STYLE:
            case eItemCategory.SKILL_MATERIAL_STEAL:
                return ScriptLocalization.Get("k_QUEST_ITEMCAT_SKILL");
            default:
                return item.ToString();
        }
    }

    public static string GetEventCategoryName(eEventCategory category)
    {
        switch(category)
        {
            case eEventCategory.SPECIAL_PPV:
                return ScriptLocalization.Get("k_EVENT_CAT_PPV");
            case eEventCategory.EASY:
                return ScriptLocalization.Get("k_EVENT_CAT_EASY");
            case eEventCategory.DAILY:
                return ScriptLocalization.Get("k_EVENT_CAT_DAILY");
            case eEventCategory.SHOWS:
                return ScriptLocalization.Get("k_EVENT_CAT_SHOWS");
            case eEventCategory.ITEMS:
                return ScriptLocalization.Get("k_EVENT_CAT_ITEMS");
            case eEventCategory.PRO:
                return ScriptLocalization.Get("k_EVENT_CAT_PRO");
            case eEventCategory.COOP:
                return ScriptLocalization.Get("k_EVENT_CAT_COOP");
            case eEventCategory.VIP:
                return ScriptLocalization.Get("k_EVENT_CAT_VIP");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps in-fight action notifications to display text. Parry, reversal and dodge use short keys
    /// outside the notification prefix. Any other action returns an empty string.
    /// </summary>
    public static string GetGameplayActionName(eGameplayAction action)
    {
        switch (action)
        {
            case eGameplayAction.CHARGE_BLOCKED:
                return ScriptLocalization.Get("k_GAMEPLAY_NOTIFICATION_CH_BLOCKED");
            case eGameplayAction.CHARGE_INTERRUPT:
                return ScriptLocalization.Get("k_GAMEPLAY_NOTIFICATION_CH_INTERRUPT");
            case eGameplayAction.SPECIAL_BLOCKED:
                return ScriptLocalization.Get("k_GAMEPLAY_NOTIFICATION_SP_BLOCKED");
            case eGameplayAction.SPECIAL_INTERRUPT:
                return ScriptLocalization.Get("k_GAMEPLAY_NOTIFICATION_SP_INTERRUPT");
            case eGameplayAction.TAUNT_INIT:
                return ScriptLocalization.Get("k_GAMEPLAY_NOTIFICATION_TAUNT_START");
            case eGameplayAction.TAUNT_INTERRUPT:
                return ScriptLocalization.Get("k_GAMEPLAY_NOTIFICATION_TAUNT_INTERRUPT");
            case eGameplayAction.PARRY:
                return ScriptLocalization.Get("k_PARRY");
            case eGameplayAction.REVERSAL:
                return ScriptLocalization.Get("k_REVERSAL");
            case eGameplayAction.DODGE:
                return ScriptLocalization.Get("k_DODGE");
            case eGameplayAction.ABILITY_RESIST:
                return ScriptLocalization.Get("k_GAMEPLAY_NOTIFICATION_ABILITY_RESIST");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Looks up the card for the given move and returns its localized name in upper case. The card
    /// returned for moveName is used without a null check, so a card must exist for it, including
    /// the default NONE.
    /// </summary>
    public static string GetSignatureMoveAbilityName(eMyButton moveName = eMyButton.NONE)
    {
        Card card = GameManager.Instance.MyWareHouse.MyCardCollection.GetCardBy(moveName);
        
        return card.GetLocalizedCardName().ToUpper();
    }


    /// <summary>
    /// Builds the ability's short display name. Several abilities use keys whose names differ from
    /// the enum, such as STUN_LOW_HEALTH, ENERGY_BLEED_ALL and AUTO_REVERSE_ALL. Unlisted abilities
    /// return the enum identifier, never an empty string.
    /// </summary>
    public static string GetGameplayAbilityName(eCharacterAbility ability)
    {
        switch (ability)
        {
            case eCharacterAbility.HEALTH_REGEN_SIGNATURE:
                return ScriptLocalization.Get("k_ABILITY_HEALTH_REGEN_SIG");
            case eCharacterAbility.STUN_LOW_HEALTH:
                return ScriptLocalization.Get("k_ABILITY_STUN_HEALTH_ZERO");
            case eCharacterAbility.ENERGY_GAIN_TAUNT:
                return ScriptLocalization.Get("k_ABILITY_ENERGY_GAIN_TAUNT");
            case eCharacterAbility.ENERGY_BLEED:
                return ScriptLocalization.Get("k_ABILITY_ENERGY_BLEED");
            case eCharacterAbility.DAMAGE_CHARGE:
                return ScriptLocalization.Get("k_ABILITY_DAMAGE_CHARGE");
            case eCharacterAbility.CHARGE_UNBLOCKABLE:
                return ScriptLocalization.Get("k_ABILITY_CHARGE_UNBLOCKABLE");
            case eCharacterAbility.HEALTH_BLEED:
                return ScriptLocalization.Get("k_ABILITY_HEALTH_BLEED");
            case eCharacterAbility.HEALTH_REGEN:
                return ScriptLocalization.Get("k_ABILITY_HEALTH_REGEN");
            case eCharacterAbility.DAMAGE_SPECIAL:
                return ScriptLocalization.Get("k_ABILITY_DAMAGE_SPECIAL");
            case eCharacterAbility.REDUCE_DAMAGE:
                return ScriptLocalization.Get("k_ABILITY_REDUCE_DAMAGE");
            case eCharacterAbility.CRITICAL_RATE:
                return ScriptLocalization.Get("k_ABILITY_CRITICAL_RATE");
            case eCharacterAbility.ENERGY_GAIN:
                return ScriptLocalization.Get("k_ABILITY_ENERGY_GAIN");
            case eCharacterAbility.STUN:
                return ScriptLocalization.Get("k_ABILITY_STUN");
            case eCharacterAbility.DAMAGE:
                return ScriptLocalization.Get("k_ABILITY_DAMAGE");
            case eCharacterAbility.DAMAGE_T2T:
                return ScriptLocalization.Get("k_ABILITY_DAMAGE_T2T");
            case eCharacterAbility.DAMAGE_SIGNATURE:
                return ScriptLocalization.Get("k_ABILITY_DAMAGE_SIGNATURE");
            case eCharacterAbility.CRITICAL_DAMAGE:
                return ScriptLocalization.Get("k_ABILITY_CRITICAL_DAMAGE");
            case eCharacterAbility.ENERGY_BLEED_ALL:
                return ScriptLocalization.Get("k_ABILITY_CH_DOINK_ENERGY_BLEED");
            case eCharacterAbility.ENERGY_STEAL:
                return ScriptLocalization.Get("k_ABILITY_ENERGY_STEAL");
            case eCharacterAbility.CRITICAL_ALL:
                return ScriptLocalization.Get("k_ABILITY_CRITICAL_ALL");
            case eCharacterAbility.HEALTH_STEAL:
                return ScriptLocalization.Get("k_ABILITY_HEALTH_STEAL");
            case eCharacterAbility.NO_DEBUFFS:
                return ScriptLocalization.Get("k_ABILITY_NO_DEBUFFS");
            case eCharacterAbility.NO_ENERGY_BLEED:
                return ScriptLocalization.Get("k_ABILITY_NO_ENERGY_BLEED");
            case eCharacterAbility.NO_HEALTH_BLEED:
                return ScriptLocalization.Get("k_ABILITY_NO_HEALTH_BLEED");
            case eCharacterAbility.NO_oBUFFS:
                return ScriptLocalization.Get("k_ABILITY_NO_oBUFFS");
            case eCharacterAbility.NO_REDUCE_DAMAGE:
                return ScriptLocalization.Get("k_ABILITY_NO_REDUCE_DAMAGE");
            case eCharacterAbility.NO_REVERSE_ALL:
                return ScriptLocalization.Get("k_ABILITY_NO_REVERSE_ALL");
            case eCharacterAbility.NO_REVERSE_CHARGE:
                return ScriptLocalization.Get("k_ABILITY_NO_REVERSE_CHARGE");
            case eCharacterAbility.NO_REVERSE_SIGNATURE:
                return ScriptLocalization.Get("k_ABILITY_NO_REVERSE_SIGNATURE");
            case eCharacterAbility.NO_REVERSE_SPECIAL:
                return ScriptLocalization.Get("k_ABILITY_NO_REVERSE_SPECIAL");
            case eCharacterAbility.NO_STUN:
                return ScriptLocalization.Get("k_ABILITY_NO_STUN");
            case eCharacterAbility.PIN_2_LAST_CHANCE:
                return ScriptLocalization.Get("k_ABILITY_PIN_2_LAST_CHANCE");
            case eCharacterAbility.PIN_EARLY:
                return ScriptLocalization.Get("k_ABILITY_PIN_EARLY");
            case eCharacterAbility.PIN_EASY:
                return ScriptLocalization.Get("k_ABILITY_PIN_EASY");
            case eCharacterAbility.PIN_NO_LAST_CHANCE:
                return ScriptLocalization.Get("k_ABILITY_PIN_NO_LAST_CHANCE");
            case eCharacterAbility.RANDOM_BUFF:
                return ScriptLocalization.Get("k_ABILITY_RANDOM_BUFF");
            case eCharacterAbility.RANDOM_DEBUFF:
                return ScriptLocalization.Get("k_ABILITY_RANDOM_DEBUFF");
            case eCharacterAbility.REDUCE_BLOCK:
                return ScriptLocalization.Get("k_ABILITY_REDUCE_BLOCK");
            case eCharacterAbility.REDUCE_CRITICAL_ALL:
                return ScriptLocalization.Get("k_ABILITY_REDUCE_CRITICAL_ALL");
            case eCharacterAbility.REDUCE_CRITICAL_DAMAGE:
                return ScriptLocalization.Get("k_ABILITY_REDUCE_CRITICAL_DAMAGE");
            case eCharacterAbility.REDUCE_CRITICAL_RATE:
                return ScriptLocalization.Get("k_ABILITY_REDUCE_CRITICAL_RATE");
            case eCharacterAbility.AUTO_REVERSE_ALL:
                return ScriptLocalization.Get("k_ABILITY_AUTO_REVERSE");
            case eCharacterAbility.HOT_TAG:
                return ScriptLocalization.Get("k_ABILITY_HOT_TAG");
            default:
                return ability.ToString();
        }
    }

    /// <summary>
    /// Wraps text in a bracketed hex color tag closed by "[-]", with one color per group of ability
    /// categories. Callers upper-case the whole result afterwards; the tags survive that because
    /// their hex digits are already upper case and "[-]" has no letters.
    /// </summary>
    public static string GetGameplayAbilityColor(eAbilityCategoryType abilityType, string text)
    {
        switch (abilityType)
        {
            case eAbilityCategoryType.NO_STUN:        
            case eAbilityCategoryType.NO_REDUCE_DAMAGE:
            case eAbilityCategoryType.NO_ENERGY_BLEED: 
            case eAbilityCategoryType.NO_HEALTH_BLEED: 
            case eAbilityCategoryType.NO_DEBUFFS:    
            case eAbilityCategoryType.PIN_2_LAST_CHANCE:       
            case eAbilityCategoryType.AUTO_REVERSE_ALL:           
            case eAbilityCategoryType.HEALTH_REGEN:
                return string.Format("[40FF80]{0}[-]", text);

            case eAbilityCategoryType.ENERGY_GAIN:
                return string.Format("[58ACFF]{0}[-]", text);

            case eAbilityCategoryType.DAMAGE: 
            case eAbilityCategoryType.DAMAGE_T2T: 
            case eAbilityCategoryType.DAMAGE_CHARGE:
            case eAbilityCategoryType.DAMAGE_SPECIAL: 
            case eAbilityCategoryType.DAMAGE_SIGNATURE:
                return string.Format("[FF9900]{0}[-]", text);

            case eAbilityCategoryType.CRITICAL_RATE: 
            case eAbilityCategoryType.CRITICAL_DAMAGE: 
            case eAbilityCategoryType.CRITICAL_ALL:
                return string.Format("[AF54FF]{0}[-]", text);

            case eAbilityCategoryType.RANDOM_BUFF:
            case eAbilityCategoryType.CHARGE_UNBLOCKABLE:
            case eAbilityCategoryType.HOT_TAG:
                return string.Format("[FFFF5E]{0}[-]", text);

            // Every category not grouped above, including those added to the enum later, gets this
            // fallback color.
            default:
                return string.Format("[FF4747]{0}[-]", text);
        }
    }

    /// <summary>
    /// Fills a three-slot template: {0} is the chance as a percentage, {1} is the colored ability
    /// name, and {2} is the colored trigger name. The triggerDuring flag picks the "during
    /// signature move" wording. When moveName is not NONE, the trigger slot shows that card's name
    /// instead of a trigger label.
    /// </summary>
    public static string GetSignatureMoveAbilityTriggerDesc(AbilityBase ability, eMyButton moveName, bool triggerDuring)
    {
        if (triggerDuring)
            return string.Format(ScriptLocalization.Get("k_ABILITY_TRIGGER_SIG_MOVE_DESC", false), 
                GetGameplayAbilityChance(ability.Probability), 
                GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityName(ability.m_eAbility)).ToUpper(),
                string.Format("[00FF00]{0}[-]", GetGameplayAbilityTriggerName(ability.m_eTriggerType, ability.m_triggerOnOppSuccess, moveName).ToUpper()));

        // Same three arguments as above, only with the generic trigger template.
        return string.Format(ScriptLocalization.Get("k_ABILITY_TRIGGER_DESC", false),
            GetGameplayAbilityChance(ability.Probability), 
            GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityName(ability.m_eAbility)).ToUpper(),
            string.Format("[00FF00]{0}[-]", GetGameplayAbilityTriggerName(ability.m_eTriggerType, ability.m_triggerOnOppSuccess, moveName).ToUpper()));
    }

    /// <summary>
    /// Chooses a template from the trigger type alone. The four INIT_* triggers use the
    /// signature-move wording, PASSIVE uses the passive wording, and everything else uses the
    /// generic wording. The move is always NONE, so the trigger slot always comes from the
    /// trigger-type switch.
    /// </summary>
    public static string GetGameplayAbilityTriggerDesc(AbilityBase ability)
    {

        if (ability.m_eTriggerType == eAbilityTriggerType.INIT_ALL ||
            ability.m_eTriggerType == eAbilityTriggerType.INIT_CHARGE ||
            ability.m_eTriggerType == eAbilityTriggerType.INIT_SHARED_SP ||
            ability.m_eTriggerType == eAbilityTriggerType.INIT_SIGNATURE) // during sig move
            return string.Format(ScriptLocalization.Get("k_ABILITY_TRIGGER_SIG_MOVE_DESC", false),
                GetGameplayAbilityChance(ability.Probability),
                GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityName(ability.m_eAbility)).ToUpper(),
                string.Format("[00FF00]{0}[-]", GetGameplayAbilityTriggerName(ability.m_eTriggerType, ability.m_triggerOnOppSuccess, eMyButton.NONE).ToUpper()));
        else if (ability.m_eTriggerType == eAbilityTriggerType.PASSIVE)
            return string.Format(ScriptLocalization.Get("k_ABILITY_TRIGGER_PASSIVE_DESC", false),
                GetGameplayAbilityChance(ability.Probability),
                GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityName(ability.m_eAbility)).ToUpper(),
                string.Format("[00FF00]{0}[-]", GetGameplayAbilityTriggerName(ability.m_eTriggerType, ability.m_triggerOnOppSuccess, eMyButton.NONE).ToUpper()));
        else
            return string.Format(ScriptLocalization.Get("k_ABILITY_TRIGGER_DESC", false),
                GetGameplayAbilityChance(ability.Probability),
                GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityName(ability.m_eAbility)).ToUpper(),
                string.Format("[00FF00]{0}[-]", GetGameplayAbilityTriggerName(ability.m_eTriggerType, ability.m_triggerOnOppSuccess, eMyButton.NONE).ToUpper()));
    }

    /// <summary>
    /// A move other than NONE takes priority. The card's upper-cased name is returned and neither
    /// triggerType nor opponent is consulted. Otherwise the opponent flag selects the "_OPP" key
    /// variant for most trigger types.
    /// </summary>
    public static string GetGameplayAbilityTriggerName(eAbilityTriggerType triggerType, bool opponent, eMyButton moveName = eMyButton.NONE)
    {
        if (moveName != eMyButton.NONE)
        {
            Card card = GameManager.Instance.MyWareHouse.MyCardCollection.GetCardBy(moveName);
            return card.GetLocalizedCardName().ToUpper();
        }

        switch (triggerType)
        {
            case eAbilityTriggerType.CHARGE_SUCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_CHARGE_OPP" : "k_ABILITY_TRIGGER_CHARGE");

            case eAbilityTriggerType.SHARED_SP_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_SPECIAL_OPP" : "k_ABILITY_TRIGGER_SPECIAL");

            case eAbilityTriggerType.SIGNATURE_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_SIG_OPP" : "k_ABILITY_TRIGGER_SIG");

            case eAbilityTriggerType.REVERSE_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_REVERSAL_OPP" : "k_ABILITY_TRIGGER_REVERSAL");

            case eAbilityTriggerType.COMBO_NUMBER:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_COMBO_OPP" : "k_ABILITY_TRIGGER_COMBO");

            case eAbilityTriggerType.LOW_HEALTH:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_HEALTH_LOW_OPP" : "k_ABILITY_TRIGGER_HEALTH_LOW");

            case eAbilityTriggerType.FULL_ENERGY:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_ENERGY_FULL_OPP" : "k_ABILITY_TRIGGER_ENERGY_FULL");
            case eAbilityTriggerType.PIN_BREAK:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_PIN_BREAK_OPP" : "k_ABILITY_TRIGGER_PIN_BREAK");
            case eAbilityTriggerType.SUBMISSION_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_SUBMISSION_OPP" : "k_ABILITY_TRIGGER_SUBMISSION");
            case eAbilityTriggerType.TAUNT_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_TAUNT_OPP" : "k_ABILITY_TRIGGER_TAUNT");
            case eAbilityTriggerType.BLOCK_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_BLOCK_OPP" : "k_ABILITY_TRIGGER_BLOCK");
            case eAbilityTriggerType.PARRY_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_PARRY_OPP" : "k_ABILITY_TRIGGER_PARRY");
            case eAbilityTriggerType.DODGE_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_DODGE_OPP" : "k_ABILITY_TRIGGER_DODGE");
            case eAbilityTriggerType.TAP_SWIPE_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_TAP_OPP" : "k_ABILITY_TRIGGER_TAP");
            case eAbilityTriggerType.PASSIVE:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_PASSIVE_OPP" : "k_ABILITY_PASSIVE");
            case eAbilityTriggerType.HIT_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_HIT_OPP" : "k_ABILITY_TRIGGER_HIT");
            case eAbilityTriggerType.INIT_ALL:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_INIT_ALL_OPP" : "k_ABILITY_TRIGGER_INIT_ALL");
            case eAbilityTriggerType.INIT_CHARGE:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_INIT_CHARGE_OPP" : "k_ABILITY_TRIGGER_INIT_CHARGE");
            case eAbilityTriggerType.INIT_SHARED_SP:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_INIT_SPECIAL_OPP" : "k_ABILITY_TRIGGER_INIT_SPECIAL");
            case eAbilityTriggerType.INIT_SIGNATURE:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_INIT_SIGNATURE_OPP" : "k_ABILITY_TRIGGER_INIT_SIGNATURE");
            case eAbilityTriggerType.CRITICAL_HIT_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_CRITICAL_OPP" : "k_ABILITY_TRIGGER_CRITICAL");
            case eAbilityTriggerType.ABILITY_ALL:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_ABILITY_ALL_OPP" : "k_ABILITY_TRIGGER_ABILITY_ALL");
            case eAbilityTriggerType.ABILITY_BUFF:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_ABILITY_BUFF_OPP" : "k_ABILITY_TRIGGER_ABILITY_BUFF");
            case eAbilityTriggerType.ABILITY_DEBUFF:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_ABILITY_DEBUFF_OPP" : "k_ABILITY_TRIGGER_ABILITY_DEBUFF");
            case eAbilityTriggerType.NODQ_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_NODQ_OPP" : "k_ABILITY_TRIGGER_NODQ");
            case eAbilityTriggerType.TAG_SUCCESS:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_TAG_OPP" : "k_ABILITY_TRIGGER_TAG");
            case eAbilityTriggerType.BIG_DAMAGE:
                return ScriptLocalization.Get(opponent ? "k_ABILITY_TRIGGER_BIG_DAMAGE_OPP" : "k_ABILITY_TRIGGER_BIG_DAMAGE");
            // The start-of-match triggers ignore the opponent flag and always use their single
            // key.
            case eAbilityTriggerType.START_MATCH:
                return ScriptLocalization.Get("k_ABILITY_TRIGGER_START_MATCH");
            case eAbilityTriggerType.START_MATCH_LOWHEALTH:
                return ScriptLocalization.Get("k_ABILITY_TRIGGER_START_MATCH_LOWHEALTH");
            // Inserts AbilityVariables.ABILITY_TIME_INTERVAL into the localized template. This
            // reads Instance, so in play mode GameManager must already be set up.
            case eAbilityTriggerType.TIME_INTERVAL:
                return string.Format(ScriptLocalization.Get("k_ABILITY_TRIGGER_TIME_INTERVAL"), Instance.AbilityVariables.ABILITY_TIME_INTERVAL);
            // Returns fixed, unlocalized text rather than a lookup. Unlisted trigger types fall to
            // the empty string below.
            case eAbilityTriggerType.SPECIFIC_MOVE:
                return "SPECIFIC SIG";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Logs the ability's first parameter, enum and category on every call, then builds the text
    /// for always-on abilities. Crit bonuses go through ValuePercent, so they are read as
    /// multipliers; energy gain and the REDUCE_* cases go through Value, so they are read as
    /// fractions. Unlisted abilities return an empty string.
    /// </summary>
    public static string GetGameplayAbilityPassiveDesc(AbilityBase ability)
    {
        Debug.Log("ability: " + ability.m_AbilityParam1 + " | " + ability.m_eAbility + " | " + ability.m_eAbilityType);

        switch (ability.m_eAbility)
        {
            case eCharacterAbility.CRITICAL_DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_CRITICAL_DAMAGE_PASSIVE_DESC"),
                GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)));
            case eCharacterAbility.CRITICAL_RATE: return string.Format(ScriptLocalization.Get("k_ABILITY_CRITICAL_RATE_PASSIVE_DESC"),
                GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)));
            case eCharacterAbility.ENERGY_GAIN: return string.Format(ScriptLocalization.Get("k_ABILITY_ENERGY_GAIN_PASSIVE_DESC"),
                GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
            // These cases call string.Format with no arguments, so their localized text must
            // contain no "{n}" placeholders, and any literal braces must be doubled, or Format
            // throws.
            case eCharacterAbility.NO_DEBUFFS: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_DEBUFFS_PASSIVE_DESC"));
            case eCharacterAbility.NO_ENERGY_BLEED: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_ENERGY_BLEED_PASSIVE_DESC"));
            case eCharacterAbility.NO_HEALTH_BLEED: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_HEALTH_BLEED_PASSIVE_DESC"));
            case eCharacterAbility.NO_oBUFFS: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_oBUFFS_PASSIVE_DESC"));
            case eCharacterAbility.NO_REDUCE_DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_REDUCE_DAMAGE_PASSIVE_DESC"));
            case eCharacterAbility.NO_STUN: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_STUN_PASSIVE_DESC"));
            case eCharacterAbility.PIN_2_LAST_CHANCE: return string.Format(ScriptLocalization.Get("k_ABILITY_PIN_2_LAST_CHANCE_PASSIVE_DESC"));
            case eCharacterAbility.PIN_NO_LAST_CHANCE: return string.Format(ScriptLocalization.Get("k_ABILITY_PIN_NO_LAST_CHANCE_PASSIVE_DESC"));
            case eCharacterAbility.RANDOM_BUFF: return string.Format(ScriptLocalization.Get("k_ABILITY_RANDOM_BUFF_PASSIVE_DESC"));
            case eCharacterAbility.RANDOM_DEBUFF: return string.Format(ScriptLocalization.Get("k_ABILITY_RANDOM_DEBUFF_PASSIVE_DESC"));
            case eCharacterAbility.REDUCE_BLOCK: return string.Format(ScriptLocalization.Get("k_ABILITY_REDUCE_BLOCK_PASSIVE_DESC"),
                GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)));
            case eCharacterAbility.REDUCE_CRITICAL_ALL: return string.Format(ScriptLocalization.Get("k_ABILITY_REDUCE_CRITICAL_ALL_PASSIVE_DESC"),
                GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)));
            case eCharacterAbility.REDUCE_DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_REDUCE_DAMAGE_PASSIVE_DESC"),
                GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)));
            default:
                return string.Empty;
        }
    }


    /// <summary>
    /// The triggerAtStart flag chooses between the "_DURING_DESC" templates and the "_DESC"
    /// templates. The during set mostly omits duration; the other set adds a duration slot. Here
    /// damageMultiplier is used only for the health-based values (regen, bleed, steal, crit-all),
    /// which become rounded-up integers. Abilities not listed in the active branch return an empty
    /// string.
    /// </summary>
    public static string GetGameplayAbilityDesc(float damageMultiplier, AbilityBase ability, bool triggerAtStart)
    {
        if (triggerAtStart)
        {
            switch (ability.m_eAbility)
            {
                case eCharacterAbility.HEALTH_REGEN_SIGNATURE: return string.Format(ScriptLocalization.Get("k_ABILITY_HEALTH_REGEN_SIG_DURING_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValueHealth(damageMultiplier, ability.Param1, false)), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.DAMAGE_CHARGE: return string.Format(ScriptLocalization.Get("k_ABILITY_DAMAGE_CHARGE_DURING_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)));
                case eCharacterAbility.CRITICAL_RATE: return string.Format(ScriptLocalization.Get("k_ABILITY_CRITICAL_RATE_DURING_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)));
                case eCharacterAbility.CRITICAL_DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_CRITICAL_DAMAGE_DURING_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)));
                case eCharacterAbility.DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_DAMAGE_DURING_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)));
                case eCharacterAbility.DAMAGE_SIGNATURE: return string.Format(ScriptLocalization.Get("k_ABILITY_DAMAGE_SIGNATURE_DURING_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)));
                case eCharacterAbility.DAMAGE_SPECIAL: return string.Format(ScriptLocalization.Get("k_ABILITY_DAMAGE_SPECIAL_DURING_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)));
                case eCharacterAbility.NO_REVERSE_CHARGE: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_REVERSE_CHARGE_DURING_DESC"));
                case eCharacterAbility.NO_REVERSE_SIGNATURE: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_REVERSE_SIGNATURE_DURING_DESC"));
                case eCharacterAbility.NO_REVERSE_SPECIAL: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_REVERSE_SPECIAL_DURING_DESC"));
                // The pin-early value comes from AbilityVariables.ABILITY_PIN_EARLY_THRESHOLD, not
                // from the ability's own parameters, and is formatted as a fraction.
                case eCharacterAbility.PIN_EARLY: return string.Format(ScriptLocalization.Get("k_ABILITY_PIN_EARLY_DURING_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(Instance.AbilityVariables.ABILITY_PIN_EARLY_THRESHOLD)));
                case eCharacterAbility.PIN_NO_LAST_CHANCE: return string.Format(ScriptLocalization.Get("k_ABILITY_PIN_NO_LAST_CHANCE_DURING_DESC"));
                case eCharacterAbility.REDUCE_DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_REDUCE_DAMAGE_DURING_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)));
                // In this branch Param1 is formatted as a multiplier, so 1.2 shows as "20%". The
                // non-start branch formats ENERGY_BLEED through GetGameplayAbilityValue, where 0.2
                // shows as "20%".
                case eCharacterAbility.ENERGY_BLEED: return string.Format(ScriptLocalization.Get("k_ABILITY_ENERGY_BLEED_DURING_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)));
                default:
                    return string.Empty;
            }
        }
        else
        {
            switch (ability.m_eAbility)
            {
                case eCharacterAbility.HEALTH_REGEN_SIGNATURE: return string.Format(ScriptLocalization.Get("k_ABILITY_HEALTH_REGEN_SIG_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValueHealth(damageMultiplier, ability.Param1, false)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                // These two abilities use fixed text with no inserted values.
                case eCharacterAbility.STUN_LOW_HEALTH: return ScriptLocalization.Get("k_ABILITY_STUN_HEALTH_ZERO_DESC");
                case eCharacterAbility.ENERGY_GAIN_TAUNT: return ScriptLocalization.Get("k_ABILITY_ENERGY_GAIN_TAUNT_DESC");
                case eCharacterAbility.ENERGY_BLEED: return string.Format(ScriptLocalization.Get("k_ABILITY_ENERGY_BLEED_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.DAMAGE_CHARGE: return string.Format(ScriptLocalization.Get("k_ABILITY_DAMAGE_CHARGE_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.CHARGE_UNBLOCKABLE: return string.Format(ScriptLocalization.Get("k_ABILITY_CHARGE_UNBLOCKABLE_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.HEALTH_BLEED: return string.Format(ScriptLocalization.Get("k_ABILITY_HEALTH_BLEED_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValueHealth(damageMultiplier, ability.Param1, true)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.HEALTH_REGEN: return string.Format(ScriptLocalization.Get("k_ABILITY_HEALTH_REGEN_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValueHealth(damageMultiplier, ability.Param1, false)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.DAMAGE_SPECIAL: return string.Format(ScriptLocalization.Get("k_ABILITY_DAMAGE_SPECIAL_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.REDUCE_DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_REDUCE_DAMAGE_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.CRITICAL_RATE: return string.Format(ScriptLocalization.Get("k_ABILITY_CRITICAL_RATE_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.CRITICAL_DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_CRITICAL_DAMAGE_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.ENERGY_GAIN: return string.Format(ScriptLocalization.Get("k_ABILITY_ENERGY_GAIN_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.STUN: return string.Format(ScriptLocalization.Get("k_ABILITY_STUN_DESC"), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_DAMAGE_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.DAMAGE_T2T: return string.Format(ScriptLocalization.Get("k_ABILITY_DAMAGE_T2T_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.DAMAGE_SIGNATURE: return string.Format(ScriptLocalization.Get("k_ABILITY_DAMAGE_SIGNATURE_DESC"),
                        GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValuePercent(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.ENERGY_STEAL: return string.Format(ScriptLocalization.Get("k_ABILITY_ENERGY_STEAL_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                // Crit-all and health-steal go through the bleed form of the health helper, so
                // their first slot is an integer scaled by DAMAGE_ABILITY_BLEED, not a percentage.
                case eCharacterAbility.CRITICAL_ALL: return string.Format(ScriptLocalization.Get("k_ABILITY_CRITICAL_ALL_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValueHealth(damageMultiplier, ability.Param1, true)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.HEALTH_STEAL: return string.Format(ScriptLocalization.Get("k_ABILITY_HEALTH_STEAL_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValueHealth(damageMultiplier, ability.Param1, true)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.NO_DEBUFFS: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_DEBUFFS_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.NO_ENERGY_BLEED: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_ENERGY_BLEED_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.NO_HEALTH_BLEED: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_HEALTH_BLEED_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.NO_oBUFFS: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_oBUFFS_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.NO_REDUCE_DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_REDUCE_DAMAGE_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.NO_REVERSE_ALL: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_REVERSE_ALL_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.NO_REVERSE_CHARGE: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_REVERSE_CHARGE_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.NO_REVERSE_SIGNATURE: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_REVERSE_SIGNATURE_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.NO_REVERSE_SPECIAL: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_REVERSE_SPECIAL_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.NO_STUN: return string.Format(ScriptLocalization.Get("k_ABILITY_NO_STUN_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.PIN_2_LAST_CHANCE: return string.Format(ScriptLocalization.Get("k_ABILITY_PIN_2_LAST_CHANCE_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                // Argument order is duration first and then threshold, so this template expects
                // the duration in {0} and the threshold in {1}. This is the reverse of most other
                // templates here.
                case eCharacterAbility.PIN_EARLY: return string.Format(ScriptLocalization.Get("k_ABILITY_PIN_EARLY_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(Instance.AbilityVariables.ABILITY_PIN_EARLY_THRESHOLD)));
                case eCharacterAbility.PIN_EASY: return string.Format(ScriptLocalization.Get("k_ABILITY_PIN_EASY_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.PIN_NO_LAST_CHANCE: return string.Format(ScriptLocalization.Get("k_ABILITY_PIN_NO_LAST_CHANCE_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.RANDOM_BUFF: return string.Format(ScriptLocalization.Get("k_ABILITY_RANDOM_BUFF_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.RANDOM_DEBUFF: return string.Format(ScriptLocalization.Get("k_ABILITY_RANDOM_DEBUFF_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.REDUCE_BLOCK: return string.Format(ScriptLocalization.Get("k_ABILITY_REDUCE_BLOCK_DESC"), GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.REDUCE_CRITICAL_ALL: return string.Format(ScriptLocalization.Get("k_ABILITY_REDUCE_CRITICAL_ALL_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.REDUCE_CRITICAL_DAMAGE: return string.Format(ScriptLocalization.Get("k_ABILITY_REDUCE_CRITICAL_DAMAGE_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.REDUCE_CRITICAL_RATE: return string.Format(ScriptLocalization.Get("k_ABILITY_REDUCE_CRITICAL_RATE_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityValue(ability.Param1)), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.AUTO_REVERSE_ALL: return string.Format(ScriptLocalization.Get("k_ABILITY_AUTO_REVERSE_DESC"), 
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                case eCharacterAbility.HOT_TAG: return string.Format(ScriptLocalization.Get("k_ABILITY_HOT_TAG_DESC"),
                    GetGameplayAbilityColor(ability.m_eAbilityType, GetGameplayAbilityDuration(ability.Duration)));
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// The probability is already on a 0–100 scale. The "0.#" format keeps at most one decimal and
    /// drops a trailing zero: 12.5 becomes "12.5%", 30 becomes "30%", and 33.333 becomes "33.3%".
    /// </summary>
    public static string GetGameplayAbilityChance(float probability)
    {
        return string.Format("{0:0.#}%", probability);
    }

    /// <summary>
    /// For fractions: the value is multiplied by 100, so 0.15 becomes "15%" and 0.075 becomes
    /// "7.5%".
    /// </summary>
    public static string GetGameplayAbilityValue(float value)
    {
        return string.Format("{0:0.#}%", value * 100);
    }

    /// <summary>
    /// For multipliers: the value has 1 subtracted before scaling, so 1.25 becomes "25%" and 0.8
    /// becomes "-20%". A plain fraction passed here would show as a large negative number.
    /// </summary>
    public static string GetGameplayAbilityValuePercent(float value)
    {
        return string.Format("{0:0.#}%", (value - 1) * 100);
    }

    /// <summary>
    /// Multiplies the damage multiplier by the bleed or regen constant from CardDamageVariables and
    /// by the ability value, then rounds up. For example, if the constant were 10, a multiplier of
    /// 1.5 and a value of 0.5 give 7.5, which shows as "8".
    /// </summary>
    public static string GetGameplayAbilityValueHealth(float mult, float value, bool bleed)
    {
        if (bleed)
            return Mathf.CeilToInt(mult * Instance.CardDamageVariables.DAMAGE_ABILITY_BLEED * value).ToString();
        else
            return Mathf.CeilToInt(mult * Instance.CardDamageVariables.DAMAGE_ABILITY_REGEN * value).ToString();
    }

    /// <summary>
    /// Formats a duration with at most one decimal, so 5 becomes "5" and 2.25 becomes "2.3". Any
    /// unit text comes from the surrounding localized template.
    /// </summary>
    public static string GetGameplayAbilityDuration(float duration)
    {
        return string.Format("{0:0.#}", duration);
    }

    /// <summary>
    /// The gate flag selects the "_GATE" variant of the generic requirement template, which is
    /// filled with the rarity label. The class, show and move-gender requirements below reuse these
    /// same two keys.
    /// </summary>
    public static string GetNodeRequirementRarity(eRarity rarity, bool gate)
    {
        return string.Format(ScriptLocalization.Get(gate ? "k_NODE_REQ_GENERIC_GATE" : "k_NODE_REQ_GENERIC"), GetRarityName(rarity));
    }

    /// <summary>
    /// Uses the dedicated overdrive requirement keys, filled with the rarity label.
    /// </summary>
    public static string GetNodeRequirementOverdrive(eRarity rarity, bool gate)
    {
        return string.Format(ScriptLocalization.Get(gate ? "k_NODE_REQ_SUPERSTAR_OD_GATE" : "k_NODE_REQ_SUPERSTAR_OD"), GetRarityName(rarity));
    }

    public static string GetNodeRequirementClass(eCharacterColors color, bool gate)
    {
        return string.Format(ScriptLocalization.Get(gate ? "k_NODE_REQ_GENERIC_GATE" : "k_NODE_REQ_GENERIC"), GetClassName(color));
    }

    public static string GetNodeRequirementShow(eShowType show, bool gate)
    {
        return string.Format(ScriptLocalization.Get(gate ? "k_NODE_REQ_GENERIC_GATE" : "k_NODE_REQ_GENERIC"), GetShowTypeName(show));
    }

    /// <summary>
    /// The superstar requirement keys are filled with the character's display name. This goes
    /// through GetCharacterName and so needs GameManager's warehouse to exist.
    /// </summary>
    public static string GetNodeRequirementCharacter(eCharacterNames id, bool gate)
    {
        return string.Format(ScriptLocalization.Get(gate ? "k_NODE_REQ_SUPERSTAR_GATE" : "k_NODE_REQ_SUPERSTAR"), GetCharacterName(id));
    }

    public static string GetNodeRequirementGender(eMoveGender gender, bool gate)
    {
        return string.Format(ScriptLocalization.Get(gate ? "k_NODE_REQ_GENERIC_GATE" : "k_NODE_REQ_GENERIC"), GetGenderName(gender));
    }

    /// <summary>
    /// This fight-gender overload has no gate flag. MIX uses its own key with no inserted name.
    /// Every other value fills the generic template with the female or male label from
    /// GetGenderName.
    /// </summary>
    public static string GetNodeRequirementGender(eFightGender gender)
    {
        switch (gender)
        {
            case eFightGender.MIX:
                return ScriptLocalization.Get("k_NODE_REQ_MIX");
            default:
                return string.Format(ScriptLocalization.Get("k_NODE_REQ_GENERIC"), GetGenderName(gender));
        }
    }
}
