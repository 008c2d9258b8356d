/*
 * Models one collectible fighter card: its configuration (names, rarity, class color, Min/Max stat
 * ranges, ability slots, synergies) and its progression and combat state. Every stat lookup
 * indexes a per-rank list of levels, so InitializeCharRankList or the copy constructor must fill
 * that list before any Init or Calculate method runs. Stats are built in layers. A base value is
 * interpolated between each Min/Max pair by the level's InterpMultiplier, adjusted by the
 * overdrive percent and, for owned cards, by the player's active boosts. It is then copied into
 * the *Synergy fields, which ComputeTotalStatsFromSynergies raises for a whole team, and into the
 * *ClassBonus fields, which the class-color matchup adjusts against one opponent. After the stats
 * are built, InitializeCharAbilities fills two ability dictionaries from the warehouse collection,
 * and during a match the trigger, resist, cancel and update methods route game events to those
 * ability objects.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Serializable store item of category CHARACTERS. Public and [SerializeField] fields carry
/// authored data. Fields marked [NonSerialized] hold per-session derived values and are rebuilt by
/// the stat, synergy and class-bonus methods rather than loaded.
/// </summary>
[Serializable]
public class CharacterDetails : StoreItem
{
    public static string ColorHTMLOverDriveText = "[00D9FF]";
    public static Color ColorOverDrive2 = new Color(0f, 0.851f, 1f);
    /// <summary>
    /// Format string filled with an icon name by GetCharacterTexture and GetNoneCharacterTexture.
    /// The result is passed to Resources.Load, so it is a path relative to a Resources folder with
    /// no file extension.
    /// </summary>
    public const string PATH_TEXTURE = "03_UI_Assets/Textures/Characters/{0}";
    public const string PATH_TEXTURE_LOGO = "03_UI_Assets/Textures/Menu/Vault/{0}";
    /// <summary>
    /// Filled with the eCharacterNames value's enum name in GetCharacterInfo to form a localization
    /// key.
    /// </summary>
    public const string TEXT_INFO = "k_ABILITY_{0}";

    // Name & Logo
    public string m_name;
    /// <summary>
    /// First and last name hold localization keys that ScriptLocalization.Get resolves, not display
    /// text. An empty first name makes NameDisplay fall back to the last name alone.
    /// </summary>
    public string m_nameFirst;
    public string m_nameLast;
    /// <summary>
    /// When set, GetNameDisplay shows only the localized last name.
    /// </summary>
    public bool m_nameLong;
    /// <summary>
    /// Read by both GetCharacterGender overloads and by GetCharacterHeight, where false subtracts
    /// 0.1 from the height scale.
    /// </summary>
    public bool m_IsMale = true;
    public eCharacterNames m_eNames;
    /// <summary>
    /// Identity used for matching rather than display. UpdateMySynergies compares a synergy's
    /// enabling name against teammates' values here, and SetOutfit accepts outfits whose character
    /// matches either this or m_eNames.
    /// </summary>
    public eCharacterNames m_IsActualChar;
    public bool m_disableCharacter;

    // Stars, Color, Height, Deck
    [SerializeField]
    private eRarity m_characterRarity;
    /// <summary>
    /// Class color that drives the matchup cycle in checkClassBonus, the overdrive material lookup
    /// in SetOverDriveLevel and the quest callback on rank-up.
    /// </summary>
    [SerializeField]
    private eCharacterColors m_characterColors;
    /// <summary>
    /// Mapped to a scale factor by GetCharacterHeight, with level 1 at 1.0 and level 5 at 1.16 for
    /// male characters.
    /// </summary>
    public eCharacterHeightClass m_heightClass;
    public string m_currentDeckKey;

    // AI
    public eAiBalanceInfo m_aiType = eAiBalanceInfo.B1_Normal;

    // Resource Names
    public string m_icon;
    public string m_logo;
    public string m_charAssetName;
    public string m_prefabName;

    // Ranking Stats
    private List<CharacterRank> m_characterRankList;
    /// <summary>
    /// Name looked up in the warehouse rank config collection by InitializeCharRankList to build
    /// m_characterRankList.
    /// </summary>
    public eRankConfigName m_eRankConfigName;
    public string m_strCharRankConfigResPath = string.Empty;
    public eOutroNames m_outroName;                     //name of post match character outro to use.
    /// <summary>
    /// Each Min/Max pair below is the stat's range across progression. The Get* helpers return Min
    /// + (Max - Min) × InterpMultiplier of the current rank and level, so an InterpMultiplier of 0
    /// gives Min and 1 gives Max.
    /// </summary>
    public ObscuredFloat m_MinEnergyGain;
    public ObscuredFloat m_MaxEnergyGain;
    public bool m_ShowTicker;
    /// <summary>
    /// With the defaults, health runs from 75 to 375. A level whose InterpMultiplier is 0.5 gets 75
    /// + 300 × 0.5 = 225 before any multiplier or overdrive.
    /// </summary>
    public ObscuredFloat m_MinHealth = 75;
    public ObscuredFloat m_MaxHealth = 375;
    public ObscuredFloat m_MinDamage = 50;
    public ObscuredFloat m_MaxDamage = 250;
    public ObscuredFloat m_MinCritPercent = 0.1f;
    public ObscuredFloat m_MaxCritPercent = 0.1f;
    public ObscuredFloat m_MinCritDamage = 0;
    public ObscuredFloat m_MaxCritDamage = 0;
    public ObscuredFloat m_MinBlockPrevent = 0.8f;
    public ObscuredFloat m_MaxBlockPrevent = 1f;
    public ObscuredFloat m_MinHealthRegen = 0;
    public ObscuredFloat m_MaxHealthRegen = 0;
    /// <summary>
    /// The rating pair also bounds m_statLerpValue, which the Init methods compute as
    /// InverseLerp(min, max, current rating).
    /// </summary>
    public ObscuredFloat m_MinCharRating = 15;
    public ObscuredFloat m_MaxCharRating = 3100;

    // Character Stats
    private eOpponentOverride m_StatOverride;
    /// <summary>
    /// Current rank and level index into m_characterRankList and its LevelList, so they must stay
    /// within MaxRank and that rank's level count or every Get* stat helper indexes outside the
    /// lists.
    /// </summary>
    private ObscuredInt m_currentRank;
    private ObscuredInt m_currentXp;
    private ObscuredInt m_currentLevel;
    /// <summary>
    /// Projected values mirror the current progression fields for previewing an upgrade. The
    /// ProjectedUpgrade methods seed them from the current values before
    /// CalculateProjectedCharStats fills m_projectedHealth, m_projectedDamage and
    /// m_projectedRating.
    /// </summary>
    private ObscuredInt m_projectedXp;
    private ObscuredInt m_projectedRank;
    private ObscuredInt m_projectedLevel;
    /// <summary>
    /// Factor applied to base health, damage and rating in the Get*Upgraded helpers. A value above
    /// 1, together with a positive m_statLerpValue, also makes the Calculate methods lerp health
    /// and damage by m_statLerpValue instead of reading rank and level.
    /// CalculateStatMultipliedRankAndLevel resets it to 1.
    /// </summary>
    private float m_statMultiplier = 1;
    /// <summary>
    /// Position of the current rating between m_MinCharRating and m_MaxCharRating, clamped to 0..1
    /// by InverseLerp. It is used only in the multiplier branch of the stat calculations.
    /// </summary>
    private float m_statLerpValue = 1;
    private ObscuredFloat m_projectedHealth;
    private ObscuredFloat m_projectedDamage;
    private ObscuredFloat m_projectedRating;//projected character rating value based on projected rank and level.
    private ObscuredInt m_ProjectedLevelUpCost;
    private ObscuredInt m_LevelUpCost;
    private ObscuredFloat m_Health = 0;
    private ObscuredFloat m_CurrentHealth = 0;
    /// <summary>
    /// Ratio of current to maximum health. It starts at 1 and is used by
    /// UpdateCurrentAndSlotHealthInRatio to rescale current health whenever maximum health is
    /// recalculated for an owned card.
    /// </summary>
    private ObscuredFloat m_CurrentHealthFactor = 1;
    private ObscuredFloat m_Damage = 0;
    private ObscuredFloat m_CritPercent = 0;
    private ObscuredFloat m_CritDamage = 0;
    private ObscuredFloat m_EnergyGain = 0;
    private ObscuredFloat m_BlockPrevent = 0;
    private ObscuredFloat m_HealthRegen = 0;
    private ObscuredFloat m_CharRating = 0;

    private eGameMode m_ActiveMode;

    // Synergy
    [NonSerialized]
    public ObscuredFloat m_HealthSynergy = 0;
    /// <summary>
    /// The *Synergy fields are the middle stat layer. ResetSynergizedStats copies the base stats
    /// into them, and ComputeTotalStatsFromSynergies then adds the team's synergy boosts.
    /// </summary>
    [NonSerialized]
    public ObscuredFloat m_DamageSynergy = 0;
    [NonSerialized]
    public ObscuredFloat m_CritPercentSynergy = 0;
    [NonSerialized]
    public ObscuredFloat m_CritDamageSynergy = 0;
    [NonSerialized]
    public ObscuredFloat m_EnergyGainSynergy = 0;
    [NonSerialized]
    public ObscuredFloat m_BlockPreventSynergy = 0;
    [NonSerialized]
    public ObscuredFloat m_HealthRegenSynergy = 0;
    [NonSerialized]
    public ObscuredFloat m_CharRatingSynergy = 0;
    /// <summary>
    /// Outcome of the last class matchup from checkClassBonus: 1, -1, or 0 when no matchup applies.
    /// ResetClassBonusStat sets it back to 0.
    /// </summary>
    [NonSerialized]
    public ObscuredInt m_ClassBonus = 0;
    /// <summary>
    /// The *ClassBonus fields are the top stat layer. ResetClassBonusStat copies the *Synergy
    /// values into them, and CalculateClassBonusStat then adds the matchup percentages on top.
    /// </summary>
    [NonSerialized]
    public ObscuredFloat m_HealthClassBonus = 0;
    [NonSerialized]
    public ObscuredFloat m_DamageClassBonus = 0;
    [NonSerialized]
    public ObscuredFloat m_CritPercentClassBonus = 0;
    [NonSerialized]
    public ObscuredFloat m_CritDamageClassBonus = 0;
    [NonSerialized]
    public ObscuredFloat m_EnergyGainClassBonus = 0;
    [NonSerialized]
    public ObscuredFloat m_BlockPreventClassBonus = 0;
    [NonSerialized]
    public ObscuredFloat m_HealthRegenClassBonus = 0;
    [NonSerialized]
    public ObscuredFloat m_CharRatingClassBonus = 0;

    // Stats
    private ObscuredInt m_OverDriveLevel = 0;
    /// <summary>
    /// Overdrive expressed as a percent, equal to OVERDRIVE_LEVEL_PERCENT × m_OverDriveLevel.
    /// ApplyOverdriveToStat applies it to every base stat, including rating.
    /// </summary>
    private ObscuredFloat m_OverDrivePercent = 0;

    // Abilities
    public eCharacterAbility m_SignatureAbility;
    /// <summary>
    /// Added to m_MyAbilities only while m_OverDriveLevel is above 0 and enablePassiveAbilities is
    /// true. The same condition makes it count as owned in IsOwnedAbility.
    /// </summary>
    public eCharacterAbility m_PassiveAbility;
    public float m_AbilityProb = 0.5f;
    public float m_AbilityDuration = 0.5f;
    public float m_AbilityParam = 0.5f;
    /// <summary>
    /// Five shared ability slots. A slot whose abilityName is NONE is skipped. Otherwise
    /// InitializeCharAbilities creates or reuses the matching dictionary entry and configures it
    /// from the slot with SetVariables.
    /// </summary>
    public SharedAbility m_SharedAbility1 = new SharedAbility(eCharacterAbility.NONE, eAbilityTriggerType.NONE, false);
    public SharedAbility m_SharedAbility2 = new SharedAbility(eCharacterAbility.NONE, eAbilityTriggerType.NONE, false);
    public SharedAbility m_SharedAbility3 = new SharedAbility(eCharacterAbility.NONE, eAbilityTriggerType.NONE, false);
    public SharedAbility m_SharedAbility4 = new SharedAbility(eCharacterAbility.NONE, eAbilityTriggerType.NONE, false);
    public SharedAbility m_SharedAbility5 = new SharedAbility(eCharacterAbility.NONE, eAbilityTriggerType.NONE, false);
    /// <summary>
    /// Signature-move slots pair an ability with a button and a start/end flag. Their abilities
    /// live in m_MySigMoveAbilities and fire only through CheckSignatureMoveAbilityTrigger.
    /// </summary>
    public SignatureMoveAbility m_SigMoveAbility1 = new SignatureMoveAbility(eCharacterAbility.NONE, eMyButton.NONE, false);
    public SignatureMoveAbility m_SigMoveAbility2 = new SignatureMoveAbility(eCharacterAbility.NONE, eMyButton.NONE, false);
    public SignatureMoveAbility m_SigMoveAbility3 = new SignatureMoveAbility(eCharacterAbility.NONE, eMyButton.NONE, false);
    /// <summary>
    /// Slot for a signature move taken from an opponent. It is filled by SetStealSignatureAbility
    /// and is reset to NONE in the copy constructor.
    /// </summary>
    public SignatureMoveAbility m_StealSigMoveAbility = new SignatureMoveAbility(eCharacterAbility.NONE, eMyButton.NONE, false);
    /// <summary>
    /// Authored synergies. UpdateMySynergies sets each entry's m_IsEnabled from the current team,
    /// and ComputeTotalStatsFromSynergies reads only the enabled ones.
    /// </summary>
    public List<SynergyConfig> m_SynergyList;
    /// <summary>
    /// Percent and flat boosts accumulated from the team's enabled synergies. The whole object is
    /// reset and refilled on every ComputeTotalStatsFromSynergies call.
    /// </summary>
    [NonSerialized]
    public StatBoost m_MySynergyBoost;
    /// <summary>
    /// Last overdrive boost written by ApplyOverdriveToStat. CalculateProjectedCharStats reuses its
    /// percentages for projected stats, so it must reflect the current overdrive before a
    /// projection.
    /// </summary>
    [NonSerialized]
    public StatBoost m_MyOverDriveBoost;
    
    private AbilityBase m_SpecialAbility;
    /// <summary>
    /// Stun and taunt abilities are fetched fresh from the warehouse on every
    /// InitializeCharAbilities call and kept outside both dictionaries. Bulk operations over the
    /// dictionaries therefore skip them, while AbilitiesUpdate and GetAbilityByKey handle them
    /// separately.
    /// </summary>
    private AbilityBase m_StunAbility;
    private AbilityBase m_TauntAbility;
    /// <summary>
    /// Abilities keyed by ability id: the signature and passive abilities, the shared slots and
    /// dynamic abilities. One key can hold only one entry, so two slots naming the same ability
    /// share one object and the last slot's SetVariables wins.
    /// </summary>
    private Dictionary<eCharacterAbility, AbilityBase> m_MyAbilities;
    /// <summary>
    /// Abilities from the signature-move slots and the steal slot, kept apart so that
    /// category-based triggers in CheckForAbilityTriggers never fire them.
    /// </summary>
    private Dictionary<eCharacterAbility, AbilityBase> m_MySigMoveAbilities;  

    /// <summary>
    /// Gates the passive ability in both InitializeCharAbilities and IsOwnedAbility, so these two
    /// decisions stay consistent.
    /// </summary>
    private bool enablePassiveAbilities = true;

    // Daily Token
    public List<eShowType> m_ShowList;

    // Preferred Move
    public ePreferredMove m_PreferredMove;

    // Edit
    [NonSerialized]
    public int m_iCountAppliedODMatsMyType = 0;
    /// <summary>
    /// Counters of applied overdrive materials and skills. AppliedODMats sums the two material
    /// counts, and SetOverDriveLevel turns the own-type material count into extra overdrive levels.
    /// </summary>
    [NonSerialized]
    public int m_iCountAppliedODMatsTrans = 0;
    [NonSerialized]
    public int m_iCountAppliedSmashSkill = 0;
    [NonSerialized]
    public int m_iCountAppliedStealSkill = 0;
    /// <summary>
    /// Outfit applied through SetOutfit. Any value above None makes GetCharacterIcon and
    /// GetCharacterPrefab look up the outfit's assets first.
    /// </summary>
    [NonSerialized]
    public eCharOutFitIDs m_eAppliedOutFit = eCharOutFitIDs.None;

    public string m_nickName = string.Empty;

    /// <summary>
    /// Starts with empty ability dictionaries, fresh boosts and zeroed stats. The two Reset calls
    /// then copy those zeros up through the synergy and class-bonus layers so all three layers
    /// agree.
    /// </summary>
    public CharacterDetails() : base(eItemCategory.CHARACTERS)
    {
        m_MyAbilities = new Dictionary<eCharacterAbility, AbilityBase>();
        m_MySigMoveAbilities = new Dictionary<eCharacterAbility, AbilityBase>();
        m_MySynergyBoost = new StatBoost();
        m_MyOverDriveBoost = new StatBoost();
        m_Health = 0;
        m_CurrentHealth = 0;
        m_CurrentHealthFactor = 1;
        m_Damage = 0;
        m_CritPercent = 0;
        m_CritDamage = 0;
        m_EnergyGain = 0;
        m_BlockPrevent = 0;
        m_HealthRegen = 0;
        m_CharRating = 0;
        m_StatOverride = eOpponentOverride.NONE;
        m_IsMale = true;
        ResetSynergizedStats();
        ResetClassBonusStat();
        m_ShowList = new List<eShowType>();
        m_nickName = string.Empty;
    }

    /// <summary>
    /// Builds an independent card from another one. It copies identity, progression and stat
    /// ranges, rebuilds the rank table, synergy configs and boosts as new objects, and leaves both
    /// ability dictionaries empty, so InitializeCharAbilities must run before the copy is used in a
    /// match.
    /// </summary>
    public CharacterDetails(CharacterDetails charDetails) : base(eItemCategory.CHARACTERS)
    {
        m_ItemKey = charDetails.m_ItemKey;
        m_name = charDetails.m_name;
        m_nameFirst = charDetails.m_nameFirst;
        m_nameLast = charDetails.m_nameLast;
        m_nameLong = charDetails.m_nameLong;
        m_eNames = charDetails.m_eNames;
        m_IsActualChar = charDetails.m_IsActualChar;
        m_IsMale = charDetails.m_IsMale;
        m_characterRarity = charDetails.m_characterRarity;
        m_characterColors = charDetails.m_characterColors;
        m_currentDeckKey = charDetails.m_currentDeckKey;
        m_icon = charDetails.m_icon;
        m_logo = charDetails.m_logo;
        m_charAssetName = charDetails.m_charAssetName;
        m_prefabName = charDetails.m_prefabName;
        m_currentRank = charDetails.m_currentRank;
        m_currentXp = charDetails.m_currentXp;
        m_projectedXp = charDetails.m_projectedXp;
        m_projectedRank = charDetails.m_projectedRank;
        m_heightClass = charDetails.m_heightClass;
        m_MinHealth = charDetails.m_MinHealth;
        m_MaxHealth = charDetails.m_MaxHealth;
        m_MinDamage = charDetails.m_MinDamage;
        m_MaxDamage = charDetails.m_MaxDamage;
        m_MinCritPercent = charDetails.m_MinCritPercent;
        m_MaxCritPercent = charDetails.m_MaxCritPercent;
        m_MinCritDamage = charDetails.m_MinCritDamage;
        m_MaxCritDamage = charDetails.m_MaxCritDamage;
        m_MinEnergyGain = charDetails.m_MinEnergyGain;
        m_MaxEnergyGain = charDetails.m_MaxEnergyGain;
        m_MinBlockPrevent = charDetails.m_MinBlockPrevent;
        m_MaxBlockPrevent = charDetails.m_MaxBlockPrevent;
        m_MinHealthRegen = charDetails.m_MinHealthRegen;
        m_MaxHealthRegen = charDetails.m_MaxHealthRegen;
        m_MinCharRating = charDetails.m_MinCharRating;
        m_MaxCharRating = charDetails.m_MaxCharRating;
        m_aiType = charDetails.m_aiType;
        m_outroName = charDetails.m_outroName;
        m_Health = charDetails.m_Health;
        m_CritDamage = charDetails.m_CritDamage;
        m_CritPercent = charDetails.m_CritPercent;
        m_Damage = charDetails.m_Damage;
        m_EnergyGain = charDetails.m_EnergyGain;
        m_BlockPrevent = charDetails.m_BlockPrevent;
        m_HealthRegen = charDetails.m_HealthRegen;
        m_CharRating = charDetails.m_CharRating;
        m_CurrentHealth = charDetails.m_CurrentHealth;
        m_CurrentHealthFactor = charDetails.m_CurrentHealthFactor;
        m_AbilityProb = charDetails.m_AbilityProb;
        m_AbilityDuration = charDetails.m_AbilityDuration;
        m_AbilityParam = charDetails.m_AbilityParam;
        m_SignatureAbility = charDetails.m_SignatureAbility;
        m_PassiveAbility = charDetails.m_PassiveAbility;
        m_SharedAbility1 = charDetails.m_SharedAbility1;
        m_SharedAbility2 = charDetails.m_SharedAbility2;
        m_SharedAbility3 = charDetails.m_SharedAbility3;
        m_SharedAbility4 = charDetails.m_SharedAbility4;
        m_SharedAbility5 = charDetails.m_SharedAbility5;
        m_SigMoveAbility1 = charDetails.m_SigMoveAbility1;
        m_SigMoveAbility2 = charDetails.m_SigMoveAbility2;
        m_SigMoveAbility3 = charDetails.m_SigMoveAbility3;
        // The steal slot is not carried over. A copy starts with no stolen signature move.
        m_StealSigMoveAbility = new SignatureMoveAbility(eCharacterAbility.NONE, eMyButton.NONE, false);

        // Ranking
        m_strCharRankConfigResPath = charDetails.m_strCharRankConfigResPath;
        // Each rank, level and rank-up requirement is recreated field by field from the source's
        // table, so editing the copy's rank list leaves the source's objects untouched. The loop
        // bound is inclusive because MaxRank is Count - 1.
        m_characterRankList = new List<CharacterRank>();
        for (int maxRankIndex = 0; maxRankIndex <= charDetails.MaxRank; maxRankIndex++)
        {
            CharacterRank charRank = new CharacterRank();
            CurrentLevel = charDetails.CurrentLevel;
            for (int levelIndex = 0; levelIndex < charDetails.m_characterRankList[maxRankIndex].LevelList.Count; levelIndex++)
            {
                CharacterLevel charLevel = new CharacterLevel();
                charLevel.ID = charDetails.m_characterRankList[maxRankIndex].LevelList[levelIndex].ID;
                charLevel.UpgradeXp = charDetails.m_characterRankList[maxRankIndex].LevelList[levelIndex].UpgradeXp;
                charLevel.InterpMultiplier = charDetails.m_characterRankList[maxRankIndex].LevelList[levelIndex].InterpMultiplier;
                charRank.LevelList.Add(charLevel);
            }
            for (int x = 0; x < charDetails.m_characterRankList[maxRankIndex].RankUpReq.Count; x++)
            {
                CharacterRankUp charRankUp = new CharacterRankUp();
                charRankUp.Tier = charDetails.m_characterRankList[maxRankIndex].RankUpReq[x].Tier;
                charRankUp.TrnType = charDetails.m_characterRankList[maxRankIndex].RankUpReq[x].TrnType;
                charRankUp.Quantity = charDetails.m_characterRankList[maxRankIndex].RankUpReq[x].Quantity;
                charRank.RankUpCost = charDetails.m_characterRankList[maxRankIndex].RankUpCost;
                charRank.RankUpReq.Add(charRankUp);
            }
            m_characterRankList.Add(charRank);
        }

        // New empty dictionaries. Abilities hold a reference to their owner through Init(this), so
        // reusing the source's instances would tie them to the wrong card.
        m_MyAbilities = new Dictionary<eCharacterAbility, AbilityBase>();
        m_MySigMoveAbilities = new Dictionary<eCharacterAbility, AbilityBase>();

        // Each SynergyConfig goes through its copy constructor so enabling synergies on one team
        // does not toggle them on the other card.
        m_SynergyList = new List<SynergyConfig>();
        for (int i = 0; i < charDetails.m_SynergyList.Count; i++)
        {
            m_SynergyList.Add(new SynergyConfig(charDetails.m_SynergyList[i]));
        }
        m_MySynergyBoost = new StatBoost(charDetails.m_MySynergyBoost);
        m_MyOverDriveBoost = new StatBoost(charDetails.m_MyOverDriveBoost);
        m_ActiveMode = charDetails.m_ActiveMode;
        // Runs after the base stats were copied so the synergy and class-bonus layers start equal
        // to the copied base values instead of zero.
        ResetSynergizedStats();
        ResetClassBonusStat();

        //preferred move
        m_PreferredMove = charDetails.m_PreferredMove;

        // GamePlay Details
        m_ShowList = new List<eShowType>();
        m_ShowList = charDetails.m_ShowList;
    }

    // Added 1.6
    public int AppliedODMats
    {
        get
        {
            // Total of both overdrive material counters. Only the own-type count feeds
            // SetOverDriveLevel.
            return m_iCountAppliedODMatsMyType + m_iCountAppliedODMatsTrans;
        }
    }
    ~CharacterDetails() { }

    /// <summary>
    /// Returns the full localized name of a character.
    /// </summary>
    public string NameDisplay
    {
        get
        {
            // Joins the localized first and last names. For right-to-left languages the order is
            // reversed to last then first, and an empty first name yields only the last name with
            // no extra space.
            string first = GetLocalizedFirstName;
            if (!string.IsNullOrEmpty(first))
            {
                string displayText;
                if (LocalizationManager.IsRight2Left)
                    displayText = GetLocalizedLastName + " " + first;
                else
                    displayText = first + " " + GetLocalizedLastName;
                return displayText;
            }
            else
            {
                return GetLocalizedLastName;
            }

        }
    }

    /// <summary>
    /// Gets the localized first name of the character.
    /// </summary>
    public string GetLocalizedFirstName
    {
        get
        {
            // An empty key returns an empty string without asking the localization system.
            // NameDisplay relies on this to drop the first name.
            if (string.IsNullOrEmpty(m_nameFirst))
            {
                return string.Empty;
            }
            return I2.Loc.ScriptLocalization.Get(m_nameFirst);
        }
    }

    /// <summary>
    /// Gets the localized last name of the character.
    /// </summary>
    public string GetLocalizedLastName
    {
        // Unlike the first name, the key goes to ScriptLocalization.Get even when empty.
        get { return I2.Loc.ScriptLocalization.Get(m_nameLast); }
    }

    public List<CharacterRank> CharRankList { get { return m_characterRankList; } }

    public ObscuredFloat CurrentHealth
    {
        get { return m_CurrentHealth; }
        set
        {
            m_CurrentHealth = value;
            // Values above maximum health are clamped before the ratio is computed. With health
            // 300, setting 450 stores 300 and a factor of 1, and setting 150 stores a factor of
            // 0.5.
            if (m_CurrentHealth > m_Health)
            {
                m_CurrentHealth = m_Health;
            }
            m_CurrentHealthFactor = (ObscuredFloat)m_CurrentHealth / (ObscuredFloat)m_Health;
        }
    }

    public ObscuredFloat Health { get { return m_Health; } }
    public eOpponentOverride StatOverride { get { return m_StatOverride; } }
    /// <summary>
    /// HEALTH_DAMAGE counts for both flags, so callers must check each flag independently rather
    /// than switching on a single value.
    /// </summary>
    public bool HealthOverride { get { return m_StatOverride == eOpponentOverride.HEALTH || m_StatOverride == eOpponentOverride.HEALTH_DAMAGE; } }
    public bool DamageOverride { get { return m_StatOverride == eOpponentOverride.DAMAGE || m_StatOverride == eOpponentOverride.HEALTH_DAMAGE; } }
    /// <summary>
    /// Only values strictly between NONE and MAX count as a valid override.
    /// </summary>
    public bool StatOverrideValid { get { return m_StatOverride > eOpponentOverride.NONE && m_StatOverride < eOpponentOverride.MAX; } }
    /// <summary>
    /// Writing the factor directly does not change current health. That happens the next time
    /// UpdateCurrentAndSlotHealthInRatio runs during an owned stat calculation.
    /// </summary>
    public ObscuredFloat CurrentHealthFactor { get { return m_CurrentHealthFactor; } set { m_CurrentHealthFactor = value; } }
    public ObscuredFloat Damage { get { return m_Damage; } }
    public ObscuredFloat CritPercent { get { return m_CritPercent; } }
    public ObscuredFloat CritDamage { get { return m_CritDamage; } }
    public ObscuredFloat EnergyGain { get { return m_EnergyGain; } }
    public ObscuredFloat BlockPrevent { get { return m_BlockPrevent; } }
    public ObscuredFloat HealthRegen { get { return m_HealthRegen; } }
    public ObscuredFloat CharRating { get { return m_CharRating; } }

    public ObscuredInt CurrentRank { get { return m_currentRank; } set { m_currentRank = value; } }
    public ObscuredInt CurrentLevel { get { return m_currentLevel; } set { m_currentLevel = value; } }
    public ObscuredInt CurrentXp { get { return m_currentXp; } set { m_currentXp = value; } }

    public ObscuredInt ProjectedLevel { get { return m_projectedLevel; } set { m_projectedLevel = value; } }
    public ObscuredInt ProjectedXp { get { return m_projectedXp; } set { m_projectedXp = value; } }
    public ObscuredInt ProjectedRank { get { return m_projectedRank; } set { m_projectedRank = value; } }

    public eGameMode CurrentMode { get { return m_ActiveMode; } set { m_ActiveMode = value; } }

    /// <summary>
    /// Highest valid rank index. It is -1 while the rank list is empty.
    /// </summary>
    public int MaxRank { get { return m_characterRankList.Count - 1; } }

    public ObscuredFloat ProjectedHealth { get { return m_projectedHealth; } }
    public ObscuredFloat ProjectedDamage { get { return m_projectedDamage; } }
    public ObscuredFloat ProjectedRating { get { return m_projectedRating; } }

    public ObscuredInt LevelUpCost { get { return m_LevelUpCost; } set { m_LevelUpCost = value; } }
    public ObscuredInt ProjectedLevelUpCost { get { return m_ProjectedLevelUpCost; } set { m_ProjectedLevelUpCost = value; } }
    public ObscuredInt OverDriveLevel { get { return m_OverDriveLevel; } }

    public eCharacterColors CharacterColor { get { return m_characterColors; } set { m_characterColors = value; } }
    public eCharacterNames CharNameEnum { get { return m_eNames; } set { m_eNames = value; } }
    public eRarity CharacterRarity { get { return m_characterRarity; } set { m_characterRarity = value; } }
    /// <summary>
    /// Builds a new SquadInfo from name and rarity on every read.
    /// </summary>
    public SquadInfo Info { get { return new SquadInfo(m_eNames, m_characterRarity); } }
    public float StatsMultiplier { get { return m_statMultiplier; } }

    public bool GetCharacterShow(eShowType show)
    {
        // True when the show list holds the given show.
        return m_ShowList.Contains(show);
    }

    public bool GetCharacterShow(List<int> shows)
    {
        // True if any id in the list, cast to eShowType, is in the show list. An empty list
        // returns false.
        for (int i = 0; i < shows.Count; i++)
        {
            if (m_ShowList.Contains((eShowType)shows[i]))
            {
                return true;
            }
        }
        return false;
    }

    public bool GetCharacterGender(eMoveGender gender)
    {
        // A female character passes only FEMALE_ONLY, and a male character passes every other
        // value. With FEMALE_ONLY a male gets false, and with MALE_ONLY a female gets false.
        return !m_IsMale && gender == eMoveGender.FEMALE_ONLY ||
                m_IsMale && gender != eMoveGender.FEMALE_ONLY;
    }

    public bool GetCharacterGender(List<int> genders)
    {
        // Unlike the single-value overload, this needs the explicit MALE_ONLY or FEMALE_ONLY id in
        // the list. A list holding only other values matches nobody.
        return (m_IsMale && genders.Contains((int)eMoveGender.MALE_ONLY)) ||
                (!m_IsMale && genders.Contains((int)eMoveGender.FEMALE_ONLY));
    }

    //func to init stuff in character details like Pricingtool reference etc
    public override void InitItem()
    {
        // Store key in the form category.name.rarity, all lowercase, from the enum names, for
        // example "characters.<name>.<rarity>".
        m_ItemKey = m_ItemCategory.ToString().ToLower() + "." + m_eNames.ToString().ToLower() + "." + m_characterRarity.ToString().ToLower();
        // Looks up the pricing entry by that key. OnSetStoreItemReff is passed as the callback and
        // repeats the same lookup with itself as callback when invoked.
        m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff);
    }

    void OnSetStoreItemReff()
    { m_StoreItemRef = GameManager.Instance.GetPricingToolItem(m_ItemKey, OnSetStoreItemReff); }
        
        

    public void CallBack_IsActualChar(string a_value, int a_optional)
    {
        m_IsActualChar = Utility.ParseEnum(eCharacterNames.MAX, a_value);
    }



	/// <summary>
	/// Order matters. InitItem sets the store key. The stat calculation, with IsOwned deciding
	/// whether overdrive comes from the inventory and boosts apply, must run before
	/// InitializeCharAbilities, because Init and ModifyAbilityParams read this card's final stats.
	/// </summary>
	public void InitCharacterDetails(bool IsOwned)
	{
        InitItem();
        CalculateCharStatsForCurrentRankLevel(IsOwned);
	    InitializeCharAbilities();    
	}

    /// <summary>
    /// Replaces the rank table with one CharacterRank per entry of the named config, each filled by
    /// InitializeRank.
    /// </summary>
    public void InitializeCharRankList()
    {
        CharRankConfig RankConfigRef = GameManager.Instance.MyWareHouse.AllRankConfigCollection.GetRankConfigByName(m_eRankConfigName);
        m_characterRankList = new List<CharacterRank>();
        if (RankConfigRef != null)
        {
            for (int i = 0; i < RankConfigRef.m_RankList.Count; i++)
            {
                CharacterRank newcharrank = new CharacterRank();
                newcharrank.InitializeRank(RankConfigRef.m_RankList[i]);
                m_characterRankList.Add(newcharrank);
            }
        }
        else
        {
            // When the config is missing, the list is left empty, MaxRank becomes -1, and every
            // later stat or rank lookup would index an empty list.
            Debug.LogError("Character = " + m_eNames + "_" + CharacterRarity + " No Suitable Character Rank config Found " + m_eRankConfigName);
        }
    }

    public void InitCharacterDetailsForMaxRankAndLevel()
    {
        // Picks the last rank and its last level, then runs the standard rank-and-level init with
        // the default multiplier and no overdrive.
        int rank = MaxRank;
        int level = m_characterRankList[rank].MaxLevel;
        InitCharacterDetailsForRankAndLevel(rank, level);
    }

    /// <summary>
    /// Prepares a non-owned card at a requested strength. Called with only a multiplier above 1, it
    /// searches for the rank and level whose rating best fits the base rating times that
    /// multiplier. Otherwise it uses the given rank, level and overdrive directly. Ability objects
    /// are set up last in both cases.
    /// </summary>
    public void InitCharacterDetailsForRankAndLevel(int a_Rank = 0, int a_level = 0, float a_multiplier = 1f, int a_AIODLvl = 0)
	{
        // Computed from the rating currently held, before it is recalculated below. With the
        // default range 15..3100, a rating of 1557.5 gives 0.5, and ratings outside the range
        // clamp to 0 or 1.
        m_statLerpValue = Mathf.InverseLerp(m_MinCharRating, m_MaxCharRating, m_CharRating);
        // Automatic placement needs a multiplier above 1 and all of rank, level and overdrive left
        // at 0. Any explicit value takes the else branch, even together with a multiplier.
        if (a_multiplier > 1
            && a_Rank == 0
            && a_level == 0
            && a_AIODLvl == 0)
        {
            // The search sets rank, level and m_OverDriveLevel and resets m_statMultiplier to 1,
            // so the following calculation uses plain level values plus the overdrive the search
            // found.
            CalculateStatMultipliedRankAndLevel(a_multiplier);
            CalculateCharStatsForCurrentRankLevel(false, m_OverDriveLevel);
        }
        else
        {
            // A multiplier above 1 kept here, together with a positive m_statLerpValue, makes the
            // calculation lerp health and damage by rating position instead of reading rank and
            // level.
            m_statMultiplier = a_multiplier;
            m_currentRank = a_Rank;
            m_currentLevel = a_level;
            CalculateCharStatsForCurrentRankLevel(false ,a_AIODLvl);
        }
        InitializeCharAbilities();
	}

    /// <summary>
    /// Same as the explicit branch of InitCharacterDetailsForRankAndLevel, without the automatic
    /// search even when rank and level are 0 and the multiplier is above 1.
    /// </summary>
    public void InitCharacterDetailsForExactRankAndLevel(int a_Rank, int a_level, float a_multiplier = 1f, int a_AIODLvl = 0)
    {
        m_statLerpValue = Mathf.InverseLerp(m_MinCharRating, m_MaxCharRating, m_CharRating);
        m_statMultiplier = a_multiplier;
        m_currentRank = a_Rank;
        m_currentLevel = a_level;
        CalculateCharStatsForCurrentRankLevel(false, a_AIODLvl);
        InitializeCharAbilities();
    }

    /// <summary>
    /// Variant for opponents whose health and/or damage are forced to given values, selected by
    /// a_overrideType. Automatic placement applies only with a multiplier above 1 and rank and
    /// level at 0. The explicit branch always passes overdrive level 0.
    /// </summary>
    public void InitCharacterDetailsForRankAndLevel(int a_Rank, int a_level, float a_health, float a_damage, eOpponentOverride a_overrideType, float a_multiplier = 1f)
    {
        m_statLerpValue = Mathf.InverseLerp(m_MinCharRating, m_MaxCharRating, m_CharRating);
        if (a_multiplier > 1
            && a_Rank == 0
            && a_level == 0)
        {
            CalculateStatMultipliedRankAndLevel(a_multiplier);
            CalculateCharStatsWithForcedHealthAndDamage(a_health, a_damage, a_overrideType, false, m_OverDriveLevel);
        }
        else
        {
            m_statMultiplier = a_multiplier;
            m_currentRank = a_Rank;
            m_currentLevel = a_level;
            CalculateCharStatsWithForcedHealthAndDamage(a_health, a_damage, a_overrideType, false ,0);
        }
        InitializeCharAbilities();
    }
	
    /// <summary>
    /// Builds or refreshes ability objects from the slot fields. Existing dictionary entries are
    /// reused and reconfigured rather than replaced, so calling this again keeps dynamic counters
    /// and parameters that were added earlier. It ends with RefreshCharAbilities so every entry is
    /// initialised against this card.
    /// </summary>
    public void InitializeCharAbilities()
	{

        // The signature ability is stored with trigger type PASSIVE, which keeps it out of
        // CheckForAbilityTriggers unless that method is called with PASSIVE.
        if (m_SignatureAbility != eCharacterAbility.NONE)
        {
            if (!m_MyAbilities.ContainsKey(m_SignatureAbility))
            {
                m_MyAbilities.Add(m_SignatureAbility, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_SignatureAbility, true));
            }
            m_MyAbilities[m_SignatureAbility].m_eTriggerType = eAbilityTriggerType.PASSIVE;
        }

        // The passive ability is only added while overdrive is above 0. An entry added earlier is
        // not removed here if the overdrive level later drops.
        if (enablePassiveAbilities && m_OverDriveLevel > 0 && m_PassiveAbility != eCharacterAbility.NONE)
        {
            if (!m_MyAbilities.ContainsKey(m_PassiveAbility))
            {
                m_MyAbilities.Add(m_PassiveAbility, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_PassiveAbility, true));
            }
            m_MyAbilities[m_PassiveAbility].SetVariablesPassiveAbility();
        }

        // Each shared slot copies its own trigger settings into the ability through SetVariables.
        if (m_SharedAbility1.abilityName != eCharacterAbility.NONE)
        {
            if (!m_MyAbilities.ContainsKey(m_SharedAbility1.abilityName))
            {
                m_MyAbilities.Add(m_SharedAbility1.abilityName, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_SharedAbility1.abilityName, true));
            }
            m_MyAbilities[m_SharedAbility1.abilityName].SetVariables(m_SharedAbility1);
        }

		if(m_SharedAbility2.abilityName != eCharacterAbility.NONE)
		{
			if(!m_MyAbilities.ContainsKey(m_SharedAbility2.abilityName))
			{
                m_MyAbilities.Add(m_SharedAbility2.abilityName, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_SharedAbility2.abilityName, true));
			}
			m_MyAbilities[m_SharedAbility2.abilityName].SetVariables(m_SharedAbility2);
        }

		if(m_SharedAbility3.abilityName != eCharacterAbility.NONE)
		{
			if(!m_MyAbilities.ContainsKey(m_SharedAbility3.abilityName))
			{
                m_MyAbilities.Add(m_SharedAbility3.abilityName, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_SharedAbility3.abilityName, true));
			}
			m_MyAbilities[m_SharedAbility3.abilityName].SetVariables(m_SharedAbility3);
        }

		if(m_SharedAbility4.abilityName != eCharacterAbility.NONE)
		{
			if(!m_MyAbilities.ContainsKey(m_SharedAbility4.abilityName))
			{
                m_MyAbilities.Add(m_SharedAbility4.abilityName, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_SharedAbility4.abilityName, true));
			}
			m_MyAbilities[m_SharedAbility4.abilityName].SetVariables(m_SharedAbility4);
		}

		if(m_SharedAbility5.abilityName != eCharacterAbility.NONE)
		{
			if(!m_MyAbilities.ContainsKey(m_SharedAbility5.abilityName))
			{
                m_MyAbilities.Add(m_SharedAbility5.abilityName, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_SharedAbility5.abilityName, true));
			}
			m_MyAbilities[m_SharedAbility5.abilityName].SetVariables(m_SharedAbility5);
		}

        // Signature-move slots go into their own dictionary and are configured with
        // SetVariablesSigMove, which takes the button and start flag.
        if (m_SigMoveAbility1.abilityName != eCharacterAbility.NONE)
        {
            if (!m_MySigMoveAbilities.ContainsKey(m_SigMoveAbility1.abilityName))
            {
                m_MySigMoveAbilities.Add(m_SigMoveAbility1.abilityName, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_SigMoveAbility1.abilityName, true));
            }
            m_MySigMoveAbilities[m_SigMoveAbility1.abilityName].SetVariablesSigMove(m_SigMoveAbility1);
        }

        if (m_SigMoveAbility2.abilityName != eCharacterAbility.NONE)
        {
            if (!m_MySigMoveAbilities.ContainsKey(m_SigMoveAbility2.abilityName))
            {
                m_MySigMoveAbilities.Add(m_SigMoveAbility2.abilityName, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_SigMoveAbility2.abilityName, true));
            }
            m_MySigMoveAbilities[m_SigMoveAbility2.abilityName].SetVariablesSigMove(m_SigMoveAbility2);
        }

        if (m_SigMoveAbility3.abilityName != eCharacterAbility.NONE)
        {
            if (!m_MySigMoveAbilities.ContainsKey(m_SigMoveAbility3.abilityName))
            {
                m_MySigMoveAbilities.Add(m_SigMoveAbility3.abilityName, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_SigMoveAbility3.abilityName, true));
            }
            m_MySigMoveAbilities[m_SigMoveAbility3.abilityName].SetVariablesSigMove(m_SigMoveAbility3);
        }


        // Requested again on every call and initialised immediately, because these two abilities
        // are not part of the refresh loops.
        m_StunAbility = GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(eCharacterAbility.STUN_LOW_HEALTH, true);
        m_StunAbility.Init(this);
        m_TauntAbility = GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(eCharacterAbility.ENERGY_GAIN_TAUNT, true);
        m_TauntAbility.Init(this);
		
		RefreshCharAbilities();
    }

    /// <summary>
    /// Re-runs Init, parameter scaling and rarity-based probabilities for every entry of both
    /// dictionaries. It must follow any change to stats or rarity that abilities read.
    /// </summary>
    public void RefreshCharAbilities()
    {
        foreach(KeyValuePair<eCharacterAbility, AbilityBase> kvp in m_MyAbilities)
        {
            kvp.Value.Init(this);
            kvp.Value.ModifyAbilityParams();
            kvp.Value.SetProbabilities(m_characterRarity);
        }

        foreach(KeyValuePair<eCharacterAbility, AbilityBase> kvp in m_MySigMoveAbilities)
        {
            kvp.Value.Init(this);
            kvp.Value.ModifyAbilityParams();
            kvp.Value.SetProbabilities(m_characterRarity);
        }
    }
	
	/// <summary>
	/// Adds an ability granted by a node or an episode. Its parameters are multipliers above 1, so
	/// a second grant of the same ability stacks the excess rather than multiplying. The per-source
	/// counter records how many grants are active so RemoveDynamicAbility can undo them.
	/// </summary>
	public void AddDynamicAbility(DynamicAbilityGroup a_abilityGroup, bool a_isNodeAbility)
	{
		AbilityBase dynamicAbility = GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(a_abilityGroup.m_ability, true);
		if(m_MyAbilities.ContainsKey(a_abilityGroup.m_ability))
		{
			AbilityBase charAbility = m_MyAbilities[a_abilityGroup.m_ability];
			// Existing 1.2 plus dynamic 1.1 gives 1 + 0.2 + 0.1 = 1.3. The maximum parameter is
			// combined the same way.
			charAbility.m_AbilityParam1 = 1 + ((charAbility.m_AbilityParam1 - 1) + (dynamicAbility.m_AbilityParam1 - 1));
			charAbility.m_AbilityParam1Max = 1 + ((charAbility.m_AbilityParam1Max - 1) + (dynamicAbility.m_AbilityParam1Max - 1));
			// The dynamic group's trigger replaces the entry's existing trigger type, including
			// for an ability the character owns through a slot.
			charAbility.m_eTriggerType = a_abilityGroup.m_abilityTrigger;

            if(a_isNodeAbility)
            {
                ++charAbility.m_nodeDynamicCount;
            }
            else
            {
                ++charAbility.m_episodeDynamicCount;
            }
		}
		else
		{
			// A new entry is the fresh instance from the collection with only its trigger type and
			// counter set. Init and probability setup come from the next RefreshCharAbilities or
			// stat recalculation.
			dynamicAbility.m_eTriggerType = a_abilityGroup.m_abilityTrigger;

            if(a_isNodeAbility)
            {
                ++dynamicAbility.m_nodeDynamicCount;
            }
            else
            {
                ++dynamicAbility.m_episodeDynamicCount;
            }

			m_MyAbilities.Add(a_abilityGroup.m_ability, dynamicAbility);
		}
	}
	
	/// <summary>
	/// Reverses AddDynamicAbility for one grant. It looks up a fresh copy of the ability to learn
	/// the amount that one grant contributed.
	/// </summary>
	public void RemoveDynamicAbility(DynamicAbilityGroup a_abilityGroup, bool a_isNodeAbility)
	{
		AbilityBase dynamicAbility = GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(a_abilityGroup.m_ability, true);
		Dictionary<eCharacterAbility, AbilityBase> SelectedDCharAbilities = m_MyAbilities;
		if(SelectedDCharAbilities.ContainsKey(a_abilityGroup.m_ability))
		{
			AbilityBase dCharAbility = SelectedDCharAbilities[a_abilityGroup.m_ability];

			// When the stored value equals one dynamic copy exactly and the ability is not one of
			// the character's own, the whole entry is dropped, counters included, instead of being
			// reduced. The comparison is exact float equality.
			if(dCharAbility.m_AbilityParam1 == dynamicAbility.m_AbilityParam1 && !IsOwnedAbility(a_abilityGroup.m_ability))
			{
				SelectedDCharAbilities.Remove(a_abilityGroup.m_ability);
			}
			else
			{
				// Subtracts one grant's excess. Stored 1.3 minus dynamic 1.1 gives 1 + 0.3 - 0.1 =
				// 1.2.
				dCharAbility.m_AbilityParam1 = 1 + ((dCharAbility.m_AbilityParam1 - 1) - (dynamicAbility.m_AbilityParam1 - 1));
				dCharAbility.m_AbilityParam1Max = 1 + ((dCharAbility.m_AbilityParam1Max - 1) - (dynamicAbility.m_AbilityParam1Max - 1));

                if (a_isNodeAbility)
                {
                    --dCharAbility.m_nodeDynamicCount;
                }
                else
                {
                    --dCharAbility.m_episodeDynamicCount;
                }
			}
		}
	}

    /// <summary>
    /// True when the ability comes from the signature slot, the active passive, or any shared slot.
    /// Signature-move and steal slots do not count, and NONE is never owned.
    /// </summary>
    private bool IsOwnedAbility(eCharacterAbility ability)
    {
        if (ability == eCharacterAbility.NONE)
            return false;
        return ability == m_SignatureAbility ||
            (enablePassiveAbilities && m_OverDriveLevel > 0 && ability == m_PassiveAbility) ||
            ability == m_SharedAbility1.abilityName ||
            ability == m_SharedAbility2.abilityName ||
            ability == m_SharedAbility3.abilityName ||
            ability == m_SharedAbility4.abilityName ||
            ability == m_SharedAbility5.abilityName;
    }

    /// <summary>
    /// Sets the steal signature ability. For some abilities we have to ensure that they are random
    /// </summary>
    public void SetStealSignatureAbility(SignatureMoveAbility sigMove)
    {
        // Copies the button and start flag, then resolves the random categories to fixed
        // abilities: RANDOM_BUFF becomes DAMAGE and RANDOM_DEBUFF becomes ENERGY_BLEED.
        m_StealSigMoveAbility.abilityMove = sigMove.abilityMove;
        m_StealSigMoveAbility.triggerAtStart = sigMove.triggerAtStart;

        if (sigMove.abilityName == eCharacterAbility.RANDOM_BUFF)
        {
            m_StealSigMoveAbility.abilityName = eCharacterAbility.DAMAGE;
        }
        else if (sigMove.abilityName == eCharacterAbility.RANDOM_DEBUFF)
        {
            m_StealSigMoveAbility.abilityName = eCharacterAbility.ENERGY_BLEED;
        }
        else
        {
            m_StealSigMoveAbility.abilityName = sigMove.abilityName;
        }

        // The stolen ability is created and fully initialised only when no signature-move entry
        // has that id. If the card already has it, the existing entry keeps its own slot settings.
        if (!m_MySigMoveAbilities.ContainsKey(m_StealSigMoveAbility.abilityName))
        {
            m_MySigMoveAbilities.Add(m_StealSigMoveAbility.abilityName, GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility(m_StealSigMoveAbility.abilityName, true));
            m_MySigMoveAbilities[m_StealSigMoveAbility.abilityName].SetVariablesSigMove(m_StealSigMoveAbility);

            m_MySigMoveAbilities[m_StealSigMoveAbility.abilityName].Init(this);
            m_MySigMoveAbilities[m_StealSigMoveAbility.abilityName].ModifyAbilityParams();
            m_MySigMoveAbilities[m_StealSigMoveAbility.abilityName].SetProbabilities(m_characterRarity);
        }
    }

    /// <summary>
    /// Gets the signature ability for the button passed in
    /// </summary>
    public SignatureMoveAbility GetSignatureAbilityByButton(eMyButton button)
    {
        // Returned as is when no slot matches: a NONE ability on button NONE. The steal slot is
        // not searched.
        SignatureMoveAbility btnSigMove = new SignatureMoveAbility(eCharacterAbility.NONE, eMyButton.NONE, false);

        // Slots are checked in order 1, 2, 3, so if two slots share a button the lower slot wins.
        if (button == m_SigMoveAbility1.abilityMove)
        {
            btnSigMove = m_SigMoveAbility1;
        }
        else if (button == m_SigMoveAbility2.abilityMove)
        {
            btnSigMove = m_SigMoveAbility2;
        }
        else if (button == m_SigMoveAbility3.abilityMove)
        {
            btnSigMove = m_SigMoveAbility3;   
        }

        return btnSigMove;
    }

    #region Methods

    /// <summary>
    /// Long-named characters show only their localized last name. Others use the full NameDisplay.
    /// </summary>
    public string GetNameDisplay()
    {
        //this check is needed for long names.
        if(m_nameLong)
        {
            return GetLocalizedLastName;
        }
        return NameDisplay;
    }

    /// <summary>
    /// Looks up the master card for an id. An unknown id yields an empty string.
    /// </summary>
    public static string GetNameDisplay(eCharacterNames id)
    {
        CharacterDetails CharDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterByCharacterName(id);
        return (CharDetails != null) ? CharDetails.GetNameDisplay() : string.Empty;
    }

    #endregion

    #region Ability Triggers

    /// <summary>
    /// Fires every m_MyAbilities entry whose trigger type equals a_type. NONE, MAX and
    /// SPECIFIC_MOVE never fire here. The oppSuccess flag must match the ability's
    /// m_triggerOnOppSuccess, so one event fires either the self-success group or the
    /// opponent-success group, never both.
    /// </summary>
    public void CheckForAbilityTriggers(int playerNum,eAbilityTriggerType a_type, bool oppSuccess = false, float duration = -1f)
    {
        foreach(KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            if(kvpAbility.Value.m_eTriggerType != eAbilityTriggerType.NONE &&
               kvpAbility.Value.m_eTriggerType != eAbilityTriggerType.MAX &&
				kvpAbility.Value.m_eTriggerType != eAbilityTriggerType.SPECIFIC_MOVE)
            {
                if (kvpAbility.Value.m_eTriggerType == a_type)
                {
                    if (oppSuccess && kvpAbility.Value.m_triggerOnOppSuccess)
                    {
                        // -1 is the sentinel for keeping the ability's configured duration. Any
                        // other value replaces it before the trigger check.
                        if (duration != -1f)
                        {
                            kvpAbility.Value.SetDuration(duration);
                        }

                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                    else if (!oppSuccess && !kvpAbility.Value.m_triggerOnOppSuccess)
                    {
                        if (duration != -1f)
                        {
                            kvpAbility.Value.SetDuration(duration);
                        }

                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fires signature-move abilities for a button press. Each SPECIFIC_MOVE entry fires only if
    /// some slot links that same ability id to this button with the same start flag. Slots are
    /// checked in order 1, 2, 3, then steal, and only the first match is used.
    /// </summary>
    public void CheckSignatureMoveAbilityTrigger(int playerNum, eMyButton move, bool atStart, bool atReverseWindow = false, float duration = -1f)
    {
        foreach(KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MySigMoveAbilities)
        {
            if(kvpAbility.Value.m_eTriggerType != eAbilityTriggerType.SPECIFIC_MOVE)
            {
                continue;
            }

            if( m_SigMoveAbility1.abilityMove == move && 
                m_SigMoveAbility1.abilityName == kvpAbility.Key &&
                m_SigMoveAbility1.triggerAtStart == atStart )
            {
                // NO_REVERSE_SIGNATURE abilities fire at move start only inside the reverse
                // window, with the duration override, and at move end only outside it, without the
                // override. The two mixed cases fire nothing. All other abilities fire whenever
                // the reverse window flag is false.
                if (kvpAbility.Value.m_eAbilityType == eAbilityCategoryType.NO_REVERSE_SIGNATURE)
                {
                    if (atReverseWindow && atStart)
                    {
                        if (duration != -1f)
                        {
                            kvpAbility.Value.SetDuration(duration);
                        }

                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                    else if (!atReverseWindow && !atStart)
                    {
                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                }
                else
                {
                    if( !atReverseWindow )
                    {
                        if (duration != -1f)
                        {
                            kvpAbility.Value.SetDuration(duration);
                        }

                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                }
            }
            else if( m_SigMoveAbility2.abilityMove == move &&
                m_SigMoveAbility2.abilityName == kvpAbility.Key &&
                m_SigMoveAbility2.triggerAtStart == atStart)
            {

                if (kvpAbility.Value.m_eAbilityType == eAbilityCategoryType.NO_REVERSE_SIGNATURE)
                {
                    if (atReverseWindow && atStart)
                    {
                        if (duration != -1f)
                        {
                            kvpAbility.Value.SetDuration(duration);
                        }

                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                    else if (!atReverseWindow && !atStart)
                    {
                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                }
                else
                {
                    if (!atReverseWindow)
                    {
                        if (duration != -1f)
                        {
                            kvpAbility.Value.SetDuration(duration);
                        }

                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                }
            }
            else if(m_SigMoveAbility3.abilityMove == move &&
                m_SigMoveAbility3.abilityName == kvpAbility.Key &&
                m_SigMoveAbility3.triggerAtStart == atStart)
            {
                if (kvpAbility.Value.m_eAbilityType == eAbilityCategoryType.NO_REVERSE_SIGNATURE)
                {
                    if (atReverseWindow && atStart)
                    {
                        if (duration != -1f)
                        {
                            kvpAbility.Value.SetDuration(duration);
                        }

                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                    else if (!atReverseWindow && !atStart)
                    {
                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                }
                else
                {
                    if (!atReverseWindow)
                    {
                        if (duration != -1f)
                        {
                            kvpAbility.Value.SetDuration(duration);
                        }

                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                }
            }
            else if(m_StealSigMoveAbility.abilityMove == move &&
                m_StealSigMoveAbility.abilityName == kvpAbility.Key &&
                m_StealSigMoveAbility.triggerAtStart == atStart)
            {
                if (kvpAbility.Value.m_eAbilityType == eAbilityCategoryType.NO_REVERSE_SIGNATURE)
                {
                    if (atReverseWindow && atStart)
                    {
                        if (duration != -1f)
                        {
                            kvpAbility.Value.SetDuration(duration);
                        }

                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                    else if (!atReverseWindow && !atStart)
                    {
                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                }
                else
                {
                    if (!atReverseWindow)
                    {
                        if (duration != -1f)
                        {
                            kvpAbility.Value.SetDuration(duration);
                        }

                        kvpAbility.Value.CheckForAbilityTrigger(playerNum);
                    }
                }
            }
        }
    }

    #endregion
    #region Resist

    /// <summary>
    /// Decides whether this card shrugs off an opponent ability of the given category. One random
    /// roll in 0..1 is shared by every resist check, which are tried in a fixed order. The first
    /// active resist ability whose category list includes the incoming type and whose percent
    /// chance covers the roll wins, shows the resist notice and returns true.
    /// </summary>
    public bool didAbilityResist(eAbilityCategoryType oppAbilityType, int playerNum)
    {
        // Because the roll is shared, a later resist ability can succeed after an earlier one
        // failed only if its probability threshold is higher than the roll.
        float probability = UnityEngine.Random.Range(0f, 1f);
        AbilityBase resistAbility = GetAbilityByCategory(eAbilityCategoryType.NO_DEBUFFS);
        if (resistAbility != null && resistAbility.IsActive)
        {
            // The broad debuff resist covers every listed debuff and denial category, including
            // stun and the no-reverse types.
            switch (oppAbilityType)
            {
                case eAbilityCategoryType.ENERGY_BLEED:
                case eAbilityCategoryType.ENERGY_STEAL:
                case eAbilityCategoryType.HEALTH_BLEED:
                case eAbilityCategoryType.HEALTH_STEAL:
                case eAbilityCategoryType.REDUCE_DAMAGE:
                case eAbilityCategoryType.REDUCE_CRITICAL_RATE:
                case eAbilityCategoryType.REDUCE_CRITICAL_DAMAGE:
				case eAbilityCategoryType.REDUCE_CRITICAL_ALL:
                case eAbilityCategoryType.REDUCE_BLOCK:
                case eAbilityCategoryType.RANDOM_DEBUFF:
                case eAbilityCategoryType.STUN:
                case eAbilityCategoryType.NO_oBUFFS:
                case eAbilityCategoryType.PIN_EARLY:
                case eAbilityCategoryType.NO_REVERSE_ALL:
                case eAbilityCategoryType.NO_REVERSE_CHARGE:
                case eAbilityCategoryType.NO_REVERSE_SPECIAL:
                case eAbilityCategoryType.NO_REVERSE_SIGNATURE:
                    // Probability is a percent. A value of 40 gives 0.4, so a roll of 0.35 resists
                    // and a roll of 0.5 does not.
                    if (probability <= resistAbility.Probability / 100f)
                    {
                        if (PanelGameNotification.OnUpdateActionEvent != null)
                            PanelGameNotification.OnUpdateActionEvent(playerNum, GameVariables.GetGameplayActionName(eGameplayAction.ABILITY_RESIST), 2f);
                        resistAbility.displayResistAbility();
                        return true;
                    }
                    break;
                default: break;
            }
        }

        // The narrower resists below each cover only a subset of the categories above and are
        // reached only if the broad resist is inactive or its roll failed.
        resistAbility = GetAbilityByCategory(eAbilityCategoryType.NO_ENERGY_BLEED);
        if (resistAbility != null && resistAbility.IsActive)
        {
            switch (oppAbilityType)
            {
                case eAbilityCategoryType.ENERGY_BLEED:
                case eAbilityCategoryType.ENERGY_STEAL:
                    if (probability <= resistAbility.Probability / 100f)
                    {
                        if (PanelGameNotification.OnUpdateActionEvent != null)
                            PanelGameNotification.OnUpdateActionEvent(playerNum, GameVariables.GetGameplayActionName(eGameplayAction.ABILITY_RESIST), 2f);
                        resistAbility.displayResistAbility();
                        return true;
                    }
                    break;
                default: break;
            }
        }

        resistAbility = GetAbilityByCategory(eAbilityCategoryType.NO_HEALTH_BLEED);
        if (resistAbility != null && resistAbility.IsActive)
        {
            switch (oppAbilityType)
            {
                case eAbilityCategoryType.HEALTH_BLEED:
                case eAbilityCategoryType.HEALTH_STEAL:
                    if (probability <= resistAbility.Probability / 100f)
                    {
                        if (PanelGameNotification.OnUpdateActionEvent != null)
                            PanelGameNotification.OnUpdateActionEvent(playerNum, GameVariables.GetGameplayActionName(eGameplayAction.ABILITY_RESIST), 2f);
                        resistAbility.displayResistAbility();
                        return true;
                    }
                    break;
                default: break;
            }
        }

        // This resist covers the opponent's buff categories, so despite the name it blocks buffs
        // the opponent would gain.
        resistAbility = GetAbilityByCategory(eAbilityCategoryType.NO_oBUFFS);
        if (resistAbility != null && resistAbility.IsActive)
        {
            switch(oppAbilityType)
            {
            case eAbilityCategoryType.DAMAGE:
            case eAbilityCategoryType.DAMAGE_T2T:
            case eAbilityCategoryType.DAMAGE_CHARGE:
            case eAbilityCategoryType.DAMAGE_SPECIAL:
            case eAbilityCategoryType.DAMAGE_SIGNATURE:
            case eAbilityCategoryType.ENERGY_GAIN:
            case eAbilityCategoryType.HEALTH_REGEN:
            case eAbilityCategoryType.CRITICAL_RATE:
            case eAbilityCategoryType.CRITICAL_DAMAGE:
            case eAbilityCategoryType.RANDOM_BUFF:
            case eAbilityCategoryType.CHARGE_UNBLOCKABLE:
            case eAbilityCategoryType.AUTO_REVERSE_ALL:
            case eAbilityCategoryType.HOT_TAG:
                if(probability <= resistAbility.Probability / 100f)
                {
                    if (PanelGameNotification.OnUpdateActionEvent != null)
                        PanelGameNotification.OnUpdateActionEvent(playerNum, GameVariables.GetGameplayActionName(eGameplayAction.ABILITY_RESIST), 2f);
                    resistAbility.displayResistAbility();
                    return true;
                }
                break;
            default:
                break;
            }
        }

        resistAbility = GetAbilityByCategory(eAbilityCategoryType.NO_REDUCE_DAMAGE);
        if(resistAbility != null && resistAbility.IsActive)
        {
            switch(oppAbilityType)
            {
            case eAbilityCategoryType.REDUCE_DAMAGE:
                if(probability <= resistAbility.Probability / 100f)
                {
                    if (PanelGameNotification.OnUpdateActionEvent != null)
                        PanelGameNotification.OnUpdateActionEvent(playerNum, GameVariables.GetGameplayActionName(eGameplayAction.ABILITY_RESIST), 2f);
                    resistAbility.displayResistAbility();
                    return true;
                }
                break;
            default: break;
            }
        }

        resistAbility = GetAbilityByCategory(eAbilityCategoryType.NO_STUN);
        if(resistAbility != null && resistAbility.IsActive)
        {
            switch(oppAbilityType)
            {
            case eAbilityCategoryType.STUN:
                if(probability <= resistAbility.Probability / 100f)
                {
                    if (PanelGameNotification.OnUpdateActionEvent != null)
                        PanelGameNotification.OnUpdateActionEvent(playerNum, GameVariables.GetGameplayActionName(eGameplayAction.ABILITY_RESIST), 2f);
                    resistAbility.displayResistAbility();
                    return true;
                }
                break;
            default: break;
            }
        }

        // No active resist ability matched or every roll failed.
        return false;
    }

    #endregion
    #region Stun

    /// <summary>
    /// playerNum is the attacking side. The defending side's card is asked to resist STUN with its
    /// own player number, and only if that fails does this card force its stun ability.
    /// </summary>
    public bool attemptTriggerStunAbility(int playerNum)
    {
        //Had to do this craziness because of a miss in design while making abilities.
        if (playerNum == 1)
        {
            if (UFE.GetPlayer2ControlsScript().CharacterDetailsRef.didAbilityResist(eAbilityCategoryType.STUN, 2))
                return false;
        }
        else
        {
            if (UFE.GetPlayer1ControlsScript().CharacterDetailsRef.didAbilityResist(eAbilityCategoryType.STUN, 1))
                return false;
        }
        m_StunAbility.StartAbilityForced(playerNum);
        return true;
    }
    #endregion
    #region Taunt
    public void TriggerTauntEnergyGainAbility(int playerNum)
    {
        m_TauntAbility.StartAbilityForced(playerNum);
    }
    #endregion

    #region Signature Move;
    public void TriggerSignatureAbility(int playerNum)
    {
        m_SpecialAbility.StartAbilityForced(playerNum);
    }

    public void SetTimeForSignatureAbilityTrigger(int playerNum, float dur)
    {
        m_SpecialAbility.SetDuration(dur);
    }
    #endregion

    /// <summary>
    /// Resets pity counters on both dictionaries. Stun and taunt are not included.
    /// </summary>
    public void ResetPityValueForAbilities(int playerNum)
    {
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvp in m_MyAbilities)
        {
            kvp.Value.ResetPityValue();
        }

        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvp in m_MySigMoveAbilities)
        {
            kvp.Value.ResetPityValue();
        }
    }

    #region Tag

    /// <summary>
    /// Stops every entry of both dictionaries. The stun and taunt abilities are not touched.
    /// </summary>
    public void CancelAllAbilitiesOnTagOut()
    {
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            kvpAbility.Value.StopAbility(true);
        }
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MySigMoveAbilities)
        {
            kvpAbility.Value.StopAbility(true);
        }
    }

    public void CancelDebuffAbilitiesOnTagOut()
    {
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            // Stops abilities for which GetAbilityPlayer, evaluated with this card as player 1,
            // does not return player 1.
            if (AbilityBase.GetAbilityPlayer(kvpAbility.Value.m_eAbilityType, 1) != 1)
                kvpAbility.Value.StopAbility(true);
        }

        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MySigMoveAbilities)
        {
            if (AbilityBase.GetAbilityPlayer(kvpAbility.Value.m_eAbilityType, 1) != 1)
                kvpAbility.Value.StopAbility(true);
        }
    }

    #endregion

    /// <summary>
    /// Stops active debuffs in both dictionaries and sends a single removal notice with category
    /// NONE, only if at least one was stopped.
    /// </summary>
    public void CancelDebuffAbilities(int playerNum)
    {
        int count = 0;
        foreach(KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            if (kvpAbility.Value.GetIsDeBuff() && kvpAbility.Value.IsActive)
            {
                kvpAbility.Value.StopAbility(true);
                count += 1;
            }
        }

        foreach(KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MySigMoveAbilities)
        {
            if (kvpAbility.Value.GetIsDeBuff() && kvpAbility.Value.IsActive)
            {
                kvpAbility.Value.StopAbility(true);
                count += 1;
            }
        }

        if (count > 0)
        {
            PanelGameNotification.OnRemoveAbilityEvent(playerNum, eAbilityCategoryType.NONE);
        }
    }

    /// <summary>
    /// Mirror of CancelDebuffAbilities for buffs. The single notice uses category MAX.
    /// </summary>
    public void CancelBuffAbilities(int playerNum)
    {
        int count = 0;
        foreach(KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            if(kvpAbility.Value.GetIsBuff() && kvpAbility.Value.IsActive)
            {
                kvpAbility.Value.StopAbility(true);
                count += 1;
            }
        }

        foreach(KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MySigMoveAbilities)
        {
            if( kvpAbility.Value.GetIsBuff() && kvpAbility.Value.IsActive)
            {
                kvpAbility.Value.StopAbility(true);
                count += 1;
            }
        }

        if(count > 0)
        {
            PanelGameNotification.OnRemoveAbilityEvent(playerNum, eAbilityCategoryType.MAX);
        }
    }
    #region Pin W/O AI

    /// <summary>
    /// Stops active abilities of one category and sends one notice naming that category, only if
    /// any stopped.
    /// </summary>
    public void CancelSpecificAbility(int playerNum, eAbilityCategoryType abilityType)
    {
        int count = 0;
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            if (kvpAbility.Value.m_eAbilityType == abilityType && kvpAbility.Value.IsActive)
            {
                kvpAbility.Value.StopAbility(true);
                count++;
            }
        }

        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MySigMoveAbilities)
        {
            if (kvpAbility.Value.m_eAbilityType == abilityType && kvpAbility.Value.IsActive)
            {
                kvpAbility.Value.StopAbility(true);
                count++;
            }
        }

        if (count > 0)
        {
            PanelGameNotification.OnRemoveAbilityEvent(playerNum, abilityType);
        }
    }
    /// <summary>
    /// Get all active abilities on a character
    /// </summary>
    public List<AbilityBase> getActiveAbilities()
    {
        // A new list on each call, holding active entries of m_MyAbilities first, then
        // m_MySigMoveAbilities. Stun and taunt are not included.
        List<AbilityBase> retList = new List<AbilityBase>();

        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            if (kvpAbility.Value.IsActive)
            {
                retList.Add(kvpAbility.Value);
            }
        }

        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MySigMoveAbilities)
        {
            if (kvpAbility.Value.IsActive)
            {
                retList.Add(kvpAbility.Value);
            }
        }
        return retList;
    }

    /// <summary>
    /// Pinning will actually set the move 'the second time' will reverse a move
    /// using abilities that's said to be triggered when u pin to a high energy move we will set
    /// the move to charge. Triggering the same move will set the charge. one other is to detect pin request from player1 :p
    /// </summary>
    public eMoveType getMoveTriggerPref()
    {

        // Returns the move type of the first self-triggered ability that the dictionary enumerates
        // with a charge, shared special, signature or dodge success trigger. MAX means none.
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            if (kvpAbility.Value.m_triggerOnOppSuccess)
            {
                continue;
            }
            else
            {
                switch (kvpAbility.Value.m_eTriggerType)
                {
                    case eAbilityTriggerType.CHARGE_SUCESS: return eMoveType.CHARGE; 
                    case eAbilityTriggerType.SHARED_SP_SUCCESS: return eMoveType.SPECIAL_MOVE; 
                    case eAbilityTriggerType.SIGNATURE_SUCCESS: return eMoveType.SIGNATURE; 
                    case eAbilityTriggerType.DODGE_SUCCESS: return eMoveType.DASH_BACKWARD;
					default: break;
                }
            }            
        }

        return eMoveType.MAX;
    }

    /// <summary>
    /// These work if something is being forced on the opp. Like forcs the opponet to sig 
    /// but u pinned him earlier.
    /// </summary>
    public eMoveType getMoveTriggerPrefOpp()
    {
        // Same scan for opponent-success abilities. There is no dodge mapping here.
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            if (kvpAbility.Value.m_triggerOnOppSuccess)
            {
                switch (kvpAbility.Value.m_eTriggerType)
                {
                    case eAbilityTriggerType.CHARGE_SUCESS: return eMoveType.CHARGE;
                    case eAbilityTriggerType.SHARED_SP_SUCCESS: return eMoveType.SPECIAL_MOVE;
                    case eAbilityTriggerType.SIGNATURE_SUCCESS: return eMoveType.SIGNATURE;
					default: break;
                }
            }
        }
        return eMoveType.MAX;
    }

    /// <summary>
    /// Used in the replay mode hiding. Getting also those abilities which have modifed characteristics
    /// after abilitiy stops. So stopping an energy increase will not stop the ai because the parameters have changed.
    /// </summary>
    public bool getHasTimeIntervalAbility()
    {
        // Only m_MyAbilities is searched.
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            if (kvpAbility.Value.m_eTriggerType == eAbilityTriggerType.TIME_INTERVAL)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    /// <summary>
    /// Called from BattleDirector in update
    /// </summary>
    public void AbilitiesUpdate()
    {
        // Per-frame tick for all ability objects. The three separate fields are null-checked
        // because they are only assigned by InitializeCharAbilities.
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            kvpAbility.Value.Update();
        }

        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MySigMoveAbilities)
        {
            kvpAbility.Value.Update();
        }

        if (m_SpecialAbility != null)
            m_SpecialAbility.Update();

        if (m_StunAbility != null)
            m_StunAbility.Update();
        if (m_TauntAbility != null)
            m_TauntAbility.Update();
    }

    /// <summary>
    /// BattleScene, on strting char, querying stuff.
    /// </summary>
    public List<AbilityBase> GetDynamicAbilities_Node()
    {
        // Entries that still carry at least one node grant. Episode grants are counted separately
        // by the next method.
        return m_MyAbilities.Values.Where(x => x.m_nodeDynamicCount > 0).ToList();
    }

    public List<AbilityBase> GetDynamicAbilities_Episode()
    {
        return m_MyAbilities.Values.Where(x => x.m_episodeDynamicCount > 0).ToList();
    }

    /// <summary>
    /// used for ability icons in info.
    /// </summary>
    public AbilityBase GetAbilityByKey(eCharacterAbility a_AbilKey)
    {
        // Taunt and stun are resolved from their own fields before the dictionary. Signature-move
        // abilities are not returned here.
        if (a_AbilKey == eCharacterAbility.ENERGY_GAIN_TAUNT)
        {
            return m_TauntAbility;
        }
        else if (a_AbilKey == eCharacterAbility.STUN_LOW_HEALTH)
        {
            return m_StunAbility;
        }
        else if (m_MyAbilities.ContainsKey(a_AbilKey))
        {
            return m_MyAbilities[a_AbilKey];
        }

        return null;
    }

    /// <summary>
    /// Used for not triggering Signature AI
    /// </summary>
    public AbilityBase GetSigMoveAbilityByKey(eCharacterAbility a_AbilKey)
    {
        if (m_MySigMoveAbilities.ContainsKey(a_AbilKey))
        {
            return m_MySigMoveAbilities[a_AbilKey];
        }
        return null;
    }

    /// <summary>
    /// Used for pinn/force etc.
    /// </summary>
    public AbilityBase GetAbilityByCategory(eAbilityCategoryType abilityType)
    {
        // Returns the first active entry of that category, searching m_MyAbilities before
        // m_MySigMoveAbilities. Inactive abilities are ignored, so resist lookups only see
        // abilities that are running.
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MyAbilities)
        {
            if (kvpAbility.Value.IsActive && kvpAbility.Value.m_eAbilityType == abilityType)
            {
                return kvpAbility.Value;
            }
        }

        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvpAbility in m_MySigMoveAbilities)
        {
            if (kvpAbility.Value.IsActive && kvpAbility.Value.m_eAbilityType == abilityType)
            {
                return kvpAbility.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Resets both dictionaries. Stun and taunt are not reset here.
    /// </summary>
    public void ResetAbilities()
    {
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvp in m_MyAbilities)
        {
            kvp.Value.ResetAbility();
        }
        foreach (KeyValuePair<eCharacterAbility, AbilityBase> kvp in m_MySigMoveAbilities)
        {
            kvp.Value.ResetAbility();
        }
    }

    /// <summary>
    /// Rebuilds all derived stats. For an owned card, overdrive comes from the inventory, then
    /// overdrive and active boosts are applied and current health is rescaled. A non-owned card
    /// gets overdrive only. The synergy and class-bonus layers are then reset to the new base, and
    /// abilities rescale to it.
    /// </summary>
    public void CalculateCharStatsForCurrentRankLevel(bool IsOwned, int a_AIODLvl = 0)
    {
        if (IsOwned)
        {
            SetOverDriveLevel();//First Get overdrive from dupplicate Characters owned so far
        }
        else
        {
            // A non-owned card takes an explicit overdrive only when it is at least 1. With 0, the
            // level and percent from the previous calculation stay in place.
            if (a_AIODLvl >= 1)
            {
                m_OverDriveLevel = a_AIODLvl;
                m_OverDrivePercent = (ObscuredFloat)(GameManager.Instance.m_gameVariables.CharData.OVERDRIVE_LEVEL_PERCENT * m_OverDriveLevel);
            }
        }

        //First Calculate Char Stats from Rank Level
        if (m_statMultiplier > 1f && m_statLerpValue > 0f)
        {

            // Multiplier mode: health and damage come from the card's rating position between the
            // Min/Max endpoints rather than from rank and level. With lerp 0.5 and the defaults,
            // health is 225 and damage 150.
            m_Health = Mathf.Lerp(m_MinHealth, m_MaxHealth, m_statLerpValue);
            m_Damage = Mathf.Lerp(m_MinDamage, m_MaxDamage, m_statLerpValue);
        }
        else
        {
            // Level mode: health and damage are interpolated by the level's InterpMultiplier and
            // scaled by m_statMultiplier.
            m_Health = GetUpgradedHealth(CurrentRank, CurrentLevel);
            m_Damage = GetUpgradedDamage(CurrentRank, CurrentLevel);
        }
        m_CritPercent = GetUpgradedCriticalPercent(CurrentRank, CurrentLevel);
        m_CritDamage = GetUpgradedCriticalDamage(CurrentRank, CurrentLevel);
        m_EnergyGain = GetUpgradedEnergyGain(CurrentRank, CurrentLevel);
        m_BlockPrevent = GetUpgradedBlockPrevent(CurrentRank, CurrentLevel);
        m_HealthRegen = GetUpgradedHealthRegen(CurrentRank, CurrentLevel);
        // Rating is scaled by m_statMultiplier in both modes. The other stats are never scaled.
        m_CharRating = GetUpgradedRatingMultiplied(CurrentRank, CurrentLevel);

        // A normal recalculation clears any forced health or damage override.
        m_StatOverride = eOpponentOverride.NONE;

        if (IsOwned)
        {
            //Then apply the OverdrivePercents on them to increase the stats as per Overdrives
            ApplyOverdriveToStat();

            //Then apply the active Boosts
            ApplyBoostsOnStat();

            //Update health to current ratio
            UpdateCurrentAndSlotHealthInRatio(m_CurrentHealthFactor);
        }
        else
        {
            // Non-owned cards skip boosts and keep their current health as is.
            ApplyOverdriveToStat();
        }

        //Then Apply Synergies to the Synergy stat
        ResetSynergizedStats();
        ResetClassBonusStat();//Reset the Class bonus stat

        //update all ability params for current multiplier
        foreach(KeyValuePair<eCharacterAbility, AbilityBase> kvp in m_MyAbilities)
        {
            // Abilities derive their parameters and chances from the new stats and rarity, so they
            // are updated after every recalculation.
            kvp.Value.ModifyAbilityParams();
            kvp.Value.SetProbabilities(m_characterRarity);
        }

        foreach(KeyValuePair<eCharacterAbility, AbilityBase> kvp in m_MySigMoveAbilities)
        {
            kvp.Value.ModifyAbilityParams();
            kvp.Value.SetProbabilities(m_characterRarity);
        }
    }

    /// <summary>
    /// Call this if Character has Health/Damage Override From Episodes
    /// Basically in PvP
    /// </summary>
    public void CalculateCharStatsWithForcedHealthAndDamage(float a_health, float a_damage, eOpponentOverride a_overrideType, bool IsOwned, int a_AIODLvl = 0)
    {
        // Same pipeline as CalculateCharStatsForCurrentRankLevel, except that forced health and/or
        // damage replace the computed values after overdrive. Abilities are not rescaled here, so
        // callers run InitializeCharAbilities afterwards.
        if (IsOwned)
        {
            SetOverDriveLevel();//First Get overdrive from dupplicate Characters owned so far
        }
        else
        {
            if (a_AIODLvl >= 1)
            {
                m_OverDriveLevel = a_AIODLvl;
                m_OverDrivePercent = (ObscuredFloat)(GameManager.Instance.m_gameVariables.CharData.OVERDRIVE_LEVEL_PERCENT * m_OverDriveLevel);
            }
        }

        //First Calculate Char Stats from Rank Level
        if (m_statMultiplier > 1f && m_statLerpValue > 0f)
        {
            m_Health = Mathf.Lerp(m_MinHealth, m_MaxHealth, m_statLerpValue);
            m_Damage = Mathf.Lerp(m_MinDamage, m_MaxDamage, m_statLerpValue);
        }
        else
        {
            m_Health = GetUpgradedHealth(CurrentRank, CurrentLevel);
            m_Damage = GetUpgradedDamage(CurrentRank, CurrentLevel);
        }
        m_CritPercent = GetUpgradedCriticalPercent(CurrentRank, CurrentLevel);
        m_CritDamage = GetUpgradedCriticalDamage(CurrentRank, CurrentLevel);
        m_EnergyGain = GetUpgradedEnergyGain(CurrentRank, CurrentLevel);
        m_BlockPrevent = GetUpgradedBlockPrevent(CurrentRank, CurrentLevel);
        m_HealthRegen = GetUpgradedHealthRegen(CurrentRank, CurrentLevel);
        m_CharRating = GetUpgradedRatingMultiplied(CurrentRank, CurrentLevel); 
        m_StatOverride = a_overrideType;

        //Then apply the OverdrivePercents on them to increase the stats as per Overdrives
        ApplyOverdriveToStat();

        // Forced values replace the overdrive-adjusted stat, so overdrive has no effect on a
        // forced stat. Boosts for owned cards still apply on top.
        if (a_overrideType == eOpponentOverride.HEALTH ||
            a_overrideType == eOpponentOverride.HEALTH_DAMAGE)
        {
            m_Health = a_health;
        }
        if (a_overrideType == eOpponentOverride.DAMAGE ||
            a_overrideType == eOpponentOverride.HEALTH_DAMAGE)
        {
            m_Damage = a_damage;
        }

        if(IsOwned)
        {
            //Then apply the active Boosts
            ApplyBoostsOnStat();

            //Update health to current ratio
            UpdateCurrentAndSlotHealthInRatio(m_CurrentHealthFactor);
        }
        

        //Then Apply Synergies
        ResetSynergizedStats();
        ResetClassBonusStat();//Reset the Class bonus stat
    }
    
    /// <summary>
    /// Preview of stats at another rank and level. Health, damage and rating come from the level
    /// table, then take the percentages from the last overdrive calculation and the player's active
    /// boosts. The current stats are not changed.
    /// </summary>
    public void CalculateProjectedCharStats(int a_Rank, int a_level)
    {
        // Projected Stats based on Projected Level
        m_projectedHealth = GetUpgradedHealth(a_Rank, a_level);
        m_projectedDamage = GetUpgradedDamage(a_Rank, a_level);
        m_projectedRating = GetUpgradedRatingMultiplied(a_Rank, a_level);

        //Apply Bosts to them(this will be the maximum limit if applied on Projected Stats)
        m_projectedHealth += (m_projectedHealth * m_MyOverDriveBoost.m_fHealthPercent / 100f);
        // With an overdrive percent of 10, projected damage 200 becomes 220.
        m_projectedDamage += (m_projectedDamage * m_MyOverDriveBoost.m_fDamagePercent / 100f);
        m_projectedRating += (m_projectedRating * m_MyOverDriveBoost.m_fRatingPercent / 100f);
        ApplyBoostsOnProjectedStat();
    }

    /// <summary>
    /// Finds the progression point whose rating matches the base rating times a_multiplier, then
    /// resets the multiplier to 1 so the stats are not scaled twice. If even the top rank and level
    /// fall short, cards above one star make up the gap with overdrive levels.
    /// </summary>
    public void CalculateStatMultipliedRankAndLevel(float a_multiplier)
    {
        // The target is relative to the card's own rank 0 level 0 rating. If that rating is 100
        // and the multiplier is 2.5, the target is 250.
        float finalStat = GetRatingForRankAndLevel(0, 0) * a_multiplier;
        CharUpgradeInfo upgradeInfo = GetRankAndLevelClosestToRating(finalStat);
        float resultStat = GetRatingForRankAndLevel(upgradeInfo.Rank, upgradeInfo.Level);

        m_statMultiplier = 1;
        m_currentLevel = upgradeInfo.Level;
        m_currentRank = upgradeInfo.Rank;
        // Overdrive is added only when the card is one-star-plus, sits at the very top rank and
        // level, and is still below target. Every other case sets overdrive to 0.
        if(m_characterRarity > eRarity.STAR_1 &&
            resultStat < finalStat &&
            upgradeInfo.Level == m_characterRankList[m_currentRank].MaxLevel &&
            upgradeInfo.Rank == MaxRank)
        {
            m_OverDriveLevel = GetOverdriveClosestToRating(resultStat, finalStat);
        }
        else
        {
            m_OverDriveLevel = 0;
        }
    }

    /// <summary>
    /// This will be multiplied before and after calculating base stats
    /// At this point, it is only calculated for final (damage) AI rebalancing
    /// </summary>
    public float GetPreferredMoveMultiplier()
    {
        // Rank position from 0 to 1 that picks a point between each preferred move's min and max
        // damage multipliers. Rank 2 of MaxRank 4 gives 0.5, the midpoint. Preferred moves without
        // a case return 1.
        float rankInterp = ((float)CurrentRank / (float)(MaxRank));
        switch(m_PreferredMove)
        {
        case ePreferredMove.ALL:
            return Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_ALL_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_ALL_MAX, rankInterp); 
        case ePreferredMove.STRIKE:
            return Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_STRIKE_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_STRIKE_MAX, rankInterp);
        case ePreferredMove.CHARGE:
            return Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_CHARGE_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_CHARGE_MAX, rankInterp);
        case ePreferredMove.SPECIAL:
            return Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SPECIAL_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SPECIAL_MAX, rankInterp);
        case ePreferredMove.SIGNATURE:
            return Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SIGNATURE_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SIGNATURE_MAX, rankInterp);
        case ePreferredMove.SUBMISSION:
            return Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SUBMISSION_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SUBMISSION_MAX, rankInterp); 
        case ePreferredMove.NODQ:
            return Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_NODQ_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_NODQ_MAX, rankInterp); 
        default:
            return 1;
        }
    }

    /// <summary>
    /// Keeps the health ratio when maximum health changes. At ratio 0.5 and new health 300, current
    /// health becomes 150. Every team that exists is then told to rescale this card's slot so slots
    /// stay consistent with the card.
    /// </summary>
    private void UpdateCurrentAndSlotHealthInRatio(float a_Ratio)
    {
        m_CurrentHealthFactor = a_Ratio;
        m_CurrentHealth = m_Health * a_Ratio;
        //update current health of character in slot in ratio. for slot to slot consistency 
        if(GameManager.Instance.MyPlayerData.MyTeam.GetStoryModeTeam != null)
            GameManager.Instance.MyPlayerData.MyTeam.GetStoryModeTeam.UpdateSlotHealthInRatio(this);
        if(GameManager.Instance.MyPlayerData.MyTeam.GetPvEEventTeam != null)
            GameManager.Instance.MyPlayerData.MyTeam.GetPvEEventTeam.UpdateSlotHealthInRatio(this);
        if(GameManager.Instance.MyPlayerData.MyTeam.GetPvPRivalTeam != null)
            GameManager.Instance.MyPlayerData.MyTeam.GetPvPRivalTeam.UpdateSlotHealthInRatio(this);
        if(GameManager.Instance.MyPlayerData.MyTeam.GetPvPRivalDefenseTeam != null)
            GameManager.Instance.MyPlayerData.MyTeam.GetPvPRivalDefenseTeam.UpdateSlotHealthInRatio(this);
        if(GameManager.Instance.MyPlayerData.MyTeam.GetPvPEventTeam != null)
            GameManager.Instance.MyPlayerData.MyTeam.GetPvPEventTeam.UpdateSlotHealthInRatio(this);
    }


    #region TO be called when Char is not owned
    /// <summary>
    /// To Be called when Char is not Owned
    /// </summary>
	private ObscuredFloat GetUpgradedHealth(int a_rank, int a_level)
	{
		// Example with the defaults and InterpMultiplier 0.5 and multiplier 1: 75 + 300 × 0.5 =
		// 225. With multiplier 2 the result is 450.
		return (m_MinHealth + ((m_MaxHealth - m_MinHealth) * m_characterRankList[a_rank].LevelList[a_level].InterpMultiplier))*m_statMultiplier;
	}
	
    /// <summary>
    /// To Be called when Char is not Owned
    /// </summary>
	private ObscuredFloat GetUpgradedDamage(int a_rank, int a_level)
	{
		return (m_MinDamage + ((m_MaxDamage - m_MinDamage) * m_characterRankList[a_rank].LevelList[a_level].InterpMultiplier)) * m_statMultiplier;	
	}
	
    /// <summary>
    /// To Be called when Char is not Owned
    /// </summary>
	private ObscuredFloat GetUpgradedCriticalPercent(int a_rank, int a_level)
	{
		// Crit, block, energy and regen helpers use the same interpolation but ignore
		// m_statMultiplier.
		return m_MinCritPercent + ((m_MaxCritPercent - m_MinCritPercent) * m_characterRankList[a_rank].LevelList[a_level].InterpMultiplier);	
	}
	
    /// <summary>
    /// To Be called when Char is not Owned
    /// </summary>
	private ObscuredFloat GetUpgradedCriticalDamage(int a_rank, int a_level)
	{
		return m_MinCritDamage + ((m_MaxCritDamage - m_MinCritDamage) * m_characterRankList[a_rank].LevelList[a_level].InterpMultiplier);	
	}
	
    /// <summary>
    /// To Be called when Char is not Owned
    /// </summary>
	private ObscuredFloat GetUpgradedEnergyGain(int a_rank,int a_level)
	{
		return m_MinEnergyGain + ((m_MaxEnergyGain - m_MinEnergyGain) * m_characterRankList[a_rank].LevelList[a_level].InterpMultiplier);	
	}
	
    /// <summary>
    /// To Be called when Char is not Owned
    /// </summary>
	private ObscuredFloat GetUpgradedBlockPrevent(int a_rank,int a_level)
	{
		return m_MinBlockPrevent + ((m_MaxBlockPrevent - m_MinBlockPrevent) * m_characterRankList[a_rank].LevelList[a_level].InterpMultiplier);	
	}
	
    /// <summary>
    /// To Be called when Char is not Owned
    /// </summary>
	private ObscuredFloat GetUpgradedHealthRegen(int a_rank, int a_level)
	{
		return m_MinHealthRegen + ((m_MaxHealthRegen - m_MinHealthRegen) * m_characterRankList[a_rank].LevelList[a_level].InterpMultiplier);	
	}

	/// <summary>
	/// Unscaled rating at a rank and level. Unlike the method below, it does not change stored
	/// state.
	/// </summary>
	public float GetRatingForRankAndLevel(int a_rank, int a_level)
	{
		return GetUpgradedRating(a_rank, a_level);	
	}

    /// <summary>
    /// Stores the probed rating into m_CharRating as well as returning it.
    /// </summary>
    public float SetRatingForRankAndLevel(int a_rank, int a_level)
    {
        m_CharRating = GetUpgradedRating(a_rank, a_level);
        return m_CharRating;
    }

    private ObscuredFloat GetUpgradedRating(int a_rank, int a_level)
    {
        return m_MinCharRating + ((m_MaxCharRating - m_MinCharRating) * m_characterRankList[a_rank].LevelList[a_level].InterpMultiplier);
    }

    private ObscuredFloat GetUpgradedRatingMultiplied(int a_rank, int a_level)
    {
        return GetUpgradedRating(a_rank, a_level) * m_statMultiplier;
    }
    #endregion
    /// <summary>
    /// Walks the table in rank then level order and stops at the first level whose rating reaches
    /// a_rating. If overshooting that level is farther than the last undershoot, it steps back one
    /// level, crossing to the previous rank's last level when needed. A rating above every level
    /// returns the top rank and level.
    /// </summary>
    public CharUpgradeInfo GetRankAndLevelClosestToRating(float a_rating)
    {
        CharUpgradeInfo result = new CharUpgradeInfo();
        int rankIndex = 0;
        int levelIndex = 0;
        float lerpVal;
        float currentDist = 9999;
        lerpVal = 0;

        foreach (CharacterRank cRank in m_characterRankList)
        {
            result.Rank = rankIndex;
            levelIndex = 0;

            foreach (CharacterLevel cLevel in cRank.LevelList)
            {
                result.Level = levelIndex;
                // Each probe goes through SetRatingForRankAndLevel, so m_CharRating is left at the
                // rating of the last level examined. Example with ratings 900, 1000, 1100 and
                // target 1040: the undershoot reaches 40, the overshoot at 1100 is 60, so the
                // result steps back to the 1000 level. With target 1080, the overshoot 20 beats
                // the undershoot 80 and 1100 is kept.
                lerpVal = (SetRatingForRankAndLevel(rankIndex, levelIndex) - a_rating);
                if (lerpVal < 0)
                {
                    currentDist = Mathf.Abs(lerpVal);
                }
                else
                {
                    // The first level examined starts with a distance of 9999, so an overshoot
                    // there is never stepped back.
                    if (currentDist < lerpVal)
                    {
                        if (result.Level >= 1)
                        {
                            result.Level--;
                        }
                        else
                        {
                            if (result.Rank >= 1)
                                result.Rank--;
                            result.Level = m_characterRankList[result.Rank].LevelList.Count - 1;
                        }
                    }
                    return result;
                }
                levelIndex++;
            }

            rankIndex++;
        }
        if (lerpVal < 0)
        {
            result.Rank = MaxRank;
            result.Level = m_characterRankList[result.Rank].LevelList.Count - 1;
        }
        return result;
    }

    /// <summary>
    /// Counts overdrive levels until the boosted rating reaches the target or the combined
    /// overdrive cap is hit. The result is the first level at or above the target, not the nearest
    /// one.
    /// </summary>
    public int GetOverdriveClosestToRating(float a_rating, float a_targetRating)
    {
        int OD_count = 0;
        int MAX_OD_count = GameVariables.Instance.CharData.MAX_OVERDRIVE_COUNT + GameVariables.Instance.CharData.MAX_OVERDRIVE_ITEM_COUNT;
        float OD_percent = (float)GameVariables.Instance.CharData.OVERDRIVE_LEVEL_PERCENT / 100f;

        float resultStat = 0;

        // With a level percent of 5, rating 1000 and target 1120: 1050, then 1100, then 1150, so 3
        // is returned. A target at or below 0 returns 0.
        while (resultStat < a_targetRating && OD_count < MAX_OD_count)
        {
            OD_count++;
            resultStat = a_rating * (1 + (OD_percent * OD_count));
        }

        return OD_count;
    }

    #region Get Character Stuff

    /// <summary>
    /// Returns the Char FullName along with rarity and color concatenated as per convention.
    /// </summary>
    public string GetCharacterKey()
	{
		// Enum name plus rarity name. Two cards of the same character and rarity share a key,
		// which UpdateMySynergies uses to skip the card itself.
		return CharNameEnum.ToString() + CharacterRarity.ToString();
	}

	/// <summary>
	/// Converts the characters rarity to a number. No colors.
	/// </summary>
	/// <returns>The character stars.</returns>
	public int GetCharacterStars()
	{
		return GetCharacterStars(m_characterRarity);
	}


	/// <summary>
	/// HERO returns -1. Every other rarity returns its enum value plus 1, so a value of 2 gives 3
	/// stars.
	/// </summary>
	public static int GetCharacterStars(eRarity rarity)
	{
		switch(rarity)
		{
		case eRarity.HERO:
			return -1;
		default:
			return ((int)rarity + 1);
		}
	}
	
	/// <summary>
	/// Returns character height depending on gender and height level
	/// </summary>
	/// <returns>The character height.</returns>
	public float GetCharacterHeight()
	{
		return GetCharacterHeight(m_heightClass, m_IsMale);
	}
	
	/// <summary>
	/// Female characters are 0.1 shorter at every height level. A level-3 female gives 0.98. MAX
	/// and unknown values map to level 5 and level 1 respectively.
	/// </summary>
	public static float GetCharacterHeight(eCharacterHeightClass height, bool isMale)
	{
		float heightOffset = 0f;
		if (!isMale)
			heightOffset = 0.1f;
		switch (height) 
		{
			case eCharacterHeightClass.HEIGHT_LEVEL_1:
				return (1f - heightOffset);
			case eCharacterHeightClass.HEIGHT_LEVEL_2:
				return (1.04f - heightOffset);
			case eCharacterHeightClass.HEIGHT_LEVEL_3:
				return (1.08f - heightOffset);
			case eCharacterHeightClass.HEIGHT_LEVEL_4:
				return (1.12f - heightOffset);
			case eCharacterHeightClass.HEIGHT_LEVEL_5:
			case eCharacterHeightClass.MAX:
				return (1.16f - heightOffset);
			default:
				return (1f - heightOffset);
		}
	}


	/// <summary>
	/// Gets the character info.
	/// </summary>
	/// <returns>The character info.</returns>
	public string GetCharacterInfo()
	{
		// Localized ability description keyed by the character's name.
		return I2.Loc.ScriptLocalization.Get(string.Format(TEXT_INFO, CharNameEnum));
	}

	public string GetCharacterIcon(bool useOutfit = true)
	{
		// An applied outfit's icon wins when it exists and is non-empty. Otherwise the card's own
		// icon is used, and an empty icon falls back to "None", the name GetNoneCharacterTexture
		// also loads.
		if (useOutfit && m_eAppliedOutFit > eCharOutFitIDs.None)
		{
			CharOutfit outfit = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitbyID(m_eAppliedOutFit, false);

			if (outfit != null && !string.IsNullOrEmpty(outfit.m_strIcon))
				return outfit.m_strIcon;
		}

		return string.IsNullOrEmpty(m_icon)? "None" : m_icon;
	}

	public string GetCharacterPrefab(bool useOutfit = true)
	{
		if (useOutfit && m_eAppliedOutFit > eCharOutFitIDs.None)
		{
			CharOutfit outfit = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitbyID(m_eAppliedOutFit, false);

			if (outfit != null && !string.IsNullOrEmpty(outfit.m_strPrefabName))
				return outfit.m_strPrefabName;
		}

		// Outfit prefab first under the same rules as the icon. Unlike the icon, there is no
		// "None" fallback here.
		return m_prefabName;
	}

	public Texture GetCharacterTexture()
	{
        // Goes through GetCharacterIcon with the outfit enabled, so the texture follows the
        // applied outfit.
        return Resources.Load<Texture>(string.Format(PATH_TEXTURE, GetCharacterIcon()));
	}

    public static Texture GetNoneCharacterTexture()
    {
        return Resources.Load<Texture>(string.Format(PATH_TEXTURE, "None"));
    }

	public string GetCharacterLogo()
	{
		return string.IsNullOrEmpty(m_logo) ? "None" : m_logo;
	}

	public Texture GetCharacterLogoTexture()
	{
        return Resources.Load<Texture>(string.Format(PATH_TEXTURE_LOGO, GetCharacterLogo()));
	}
	#endregion
	#region Public Functions
	/// <summary>
	/// Sums each non-null member's synergized rating times its rarity's weight, rounding every term
	/// up separately. A weight of 1.5 on rating 101 adds 152. Rarities other than the five listed
	/// add nothing.
	/// </summary>
	public static float GetTeamRating(List<CharacterDetails> a_CharList)
	{
		float val = 0;
		int charCount = 0;
		for (int charIndex = 0; charIndex < a_CharList.Count; charIndex++)
		{
			if(a_CharList[charIndex] != null)
			{
				charCount ++;
				if (a_CharList[charIndex].CharacterRarity == eRarity.STAR_1)
				{
					val += Mathf.CeilToInt( GameVariables.Instance.TeamConstants.m_Wt_TeamRating_Star1 * (float)a_CharList[charIndex].m_CharRatingSynergy);
				}
				else if (a_CharList[charIndex].CharacterRarity == eRarity.STAR_2)
				{
					val += Mathf.CeilToInt( GameVariables.Instance.TeamConstants.m_Wt_TeamRating_Star2 * (float)a_CharList[charIndex].m_CharRatingSynergy);
				}
				else if (a_CharList[charIndex].CharacterRarity == eRarity.STAR_3)
				{
					val += Mathf.CeilToInt( GameVariables.Instance.TeamConstants.m_Wt_TeamRating_Star3 * (float)a_CharList[charIndex].m_CharRatingSynergy);
				}
				else if (a_CharList[charIndex].CharacterRarity == eRarity.STAR_4)
				{
					val += Mathf.CeilToInt( GameVariables.Instance.TeamConstants.m_Wt_TeamRating_Star4 * (float)a_CharList[charIndex].m_CharRatingSynergy);
				}
				else if (a_CharList[charIndex].CharacterRarity == eRarity.HERO)
				{
					val += Mathf.CeilToInt( GameVariables.Instance.TeamConstants.m_Wt_TeamRating_Hero * (float)a_CharList[charIndex].m_CharRatingSynergy);
				}
			}
		}
		return val;
	}
	/// <summary>
	/// Opponent version: uses CharRating, which includes overdrive but no synergy, with the
	/// opponent weights and no rounding.
	/// </summary>
	public static float GetTeamRatingOpponent(List<CharacterDetails> a_CharList)
	{
		float val = 0;
		int charCount = 0;
		for (int charIndex = 0; charIndex < a_CharList.Count; charIndex++)
		{
			if(a_CharList[charIndex] != null)
			{
				charCount ++;
				if (a_CharList[charIndex].CharacterRarity == eRarity.STAR_1)
				{
					val += GameVariables.Instance.TeamConstants.m_Wt_TeamRating_Star1_opp * (float)a_CharList[charIndex].CharRating;
				}
				else if (a_CharList[charIndex].CharacterRarity == eRarity.STAR_2)
				{
					val += GameVariables.Instance.TeamConstants.m_Wt_TeamRating_Star2_opp * (float)a_CharList[charIndex].CharRating;
				}
				else if (a_CharList[charIndex].CharacterRarity == eRarity.STAR_3)
				{
					val += GameVariables.Instance.TeamConstants.m_Wt_TeamRating_Star3_opp * (float)a_CharList[charIndex].CharRating;
				}
				else if (a_CharList[charIndex].CharacterRarity == eRarity.STAR_4)
				{
					val += GameVariables.Instance.TeamConstants.m_Wt_TeamRating_Star4_opp * (float)a_CharList[charIndex].CharRating;
				}
				else if (a_CharList[charIndex].CharacterRarity == eRarity.HERO)
				{
					val += GameVariables.Instance.TeamConstants.m_Wt_TeamRating_Hero_opp * (float)a_CharList[charIndex].CharRating;
				}
			}
		}
		return val;
	}

    /// <summary>
    /// Rank-up is offered only when the current rank has no level-up left and is below MaxRank.
    /// With the flag set, the held materials must also cover the requirements.
    /// </summary>
    public bool IsRankUpAvailable(bool bCheckRankUpMaterialAvailable = true)
    {
        if (m_currentRank == m_characterRankList.Count)
            return false;

        if (!m_characterRankList[CurrentRank].IsLevelUpAvailable(this) && CurrentRank < MaxRank)
        {
            if (bCheckRankUpMaterialAvailable)
                return IsRankUpConditionSatisfied();
            else
                return true;
        }
        return false;
    }

    /// <summary>
    /// True only at the last level of the last rank.
    /// </summary>
    public bool IsMaxedOut()
    {
        if(m_currentRank == MaxRank && m_currentLevel == m_characterRankList[CurrentRank].MaxLevel)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every requirement of the current rank must be held in at least the required quantity. A
    /// material the player does not own fails the check, and a rank with no requirements passes.
    /// </summary>
    public bool IsRankUpConditionSatisfied()
    {
        for (int reqIndex = 0; reqIndex < m_characterRankList[CurrentRank].RankUpReq.Count; reqIndex++)
        {
            OwnedRankUpMaterial upMat = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetRankUpMaterial
                                        (m_characterRankList[CurrentRank].RankUpReq[reqIndex].m_tier, Utility.GetRankUpMatFromTrainingType(m_characterRankList[CurrentRank].RankUpReq[reqIndex].m_TrnType, this));
            if (upMat == null)
                return false;

            if (upMat.m_quantity < m_characterRankList[CurrentRank].RankUpReq[reqIndex].Quantity)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Deducts each requirement of the current rank. It must run before CurrentRank is incremented,
    /// because it reads the current rank's list.
    /// </summary>
    private void ConsumeRankupMaterial()
    {
        for (int reqIndex = 0; reqIndex < m_characterRankList[CurrentRank].RankUpReq.Count; reqIndex++)
        {
            OwnedRankUpMaterial upMat = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetRankUpMaterial
                                        (m_characterRankList[CurrentRank].RankUpReq[reqIndex].m_tier, Utility.GetRankUpMatFromTrainingType(m_characterRankList[CurrentRank].RankUpReq[reqIndex].m_TrnType, this));
            if (upMat.m_quantity >= m_characterRankList[CurrentRank].RankUpReq[reqIndex].Quantity)
                upMat.ConsumeQuantity(m_characterRankList[CurrentRank].RankUpReq[reqIndex].Quantity);
        }
    }

    /// <summary>
    /// This only returns true if Rankup Condition is satisfied and no further level up is Available.
    /// </summary>
    public bool CheckCharacterRankUp()
    {
        // Materials held and the current rank's levels used up. Unlike IsRankUpAvailable, this
        // does not check whether the card is already at MaxRank.
        if (IsRankUpConditionSatisfied() && !m_characterRankList[CurrentRank].IsLevelUpAvailable(this))
            return true;

        return false;
    }

    /// <summary>
    /// Performs a rank-up. It resets level and XP on both the current and the projected track, pays
    /// materials for the old rank, advances the rank, then recalculates owned stats so health is
    /// rescaled. Player profile updates and the quest callback then see the new rank.
    /// </summary>
    public bool CheckAndUpgradeCharacterRank()
    {
        if (CheckCharacterRankUp())
        {
            CurrentLevel = 0;
            ProjectedLevel = 0;
            CurrentXp = 0;
            ProjectedXp = 0;
            ConsumeRankupMaterial();
            CurrentRank++;
            ProjectedRank = CurrentRank;
            CalculateCharStatsForCurrentRankLevel(true);
            GameManager.Instance.MyPlayerData.SetTopCharacter();
            GameManager.Instance.MyPlayerData.UpdateProfileforCharacter();
			if(GameManager.Instance.QuestCallbackSystem.m_OnRankUp!=null)
				GameManager.Instance.QuestCallbackSystem.m_OnRankUp(this.m_eNames,this.CharacterRarity ,this.CharacterColor , this.CurrentRank);
            return true;
        }
        Debug.LogError("Rank Up Condition is not  Satisfied");
        return false;

    }

    /// <summary>
    /// Use this for actual level up. XP will be reomoved, and the entire xp will NOT be carried
    /// over.
    /// </summary>
    public void UpgradeLevel(int totalXP)
    {
        // Leveling is handled by the current rank object, and only while that rank still has a
        // level-up available.
        if (m_characterRankList[CurrentRank].IsLevelUpAvailable(this))
        {
            m_characterRankList[CurrentRank].UpgradeLevel(this, totalXP);
        }
    }

    /// <summary>
    /// Projection for a rank change starts at the current rank and level with zero XP.
    /// </summary>
    public void ProjectedUpgradeRank()
    {
        ProjectedRank = CurrentRank;
        ProjectedLevel = CurrentLevel;
        ProjectedXp = 0;
        CalculateProjectedCharStats(ProjectedRank, ProjectedLevel);
    }

    /// <summary>
    /// Use this for projecting the level up cost. This will be when moving the slider.
    /// The XP has NOT been paid yet, so it will attempt to incremenet the Level An xp.
    /// </summary>
    public void ProjectedUpgradeLevel(int totalXP)
    {
        // The projection is seeded from the current values each time, so moving the slider never
        // compounds earlier previews. When no projected level-up is available, the stats are still
        // refreshed at the current level.
        ProjectedRank = CurrentRank;
        ProjectedLevel = CurrentLevel;
        ProjectedXp = CurrentXp;
        if (m_characterRankList[ProjectedRank].IsProjectedLevelUpAvailable(this))
        {
            m_characterRankList[ProjectedRank].ProjectedUpgradeLevel(this, totalXP);
        }
        else
        {
            CalculateProjectedCharStats(ProjectedRank, ProjectedLevel);
        }

    }

    /// <summary>
    /// Only checks that the projected rank is within the table's count.
    /// </summary>
    public bool IsProjectedRankUpAvailable()
    {
        if (ProjectedRank >= m_characterRankList.Count)
            return false;

        return true;
    }

    /// <summary>
    /// XP still needed to finish the query level. It sums UpgradeXp from the current level through
    /// the query level, inclusive, and subtracts the XP already earned. With current level 2 at 30
    /// XP and levels 2 and 3 costing 100 and 150, querying level 3 gives 220. A query below the
    /// current level gives 0.
    /// </summary>
    public int GetRequiredXPToLevelFromCurrent(int a_QueryLvl)
    {
        if (a_QueryLvl < CurrentLevel) return 0;

        int val = 0;
        for (int lvl = CurrentLevel; lvl <= a_QueryLvl; lvl++)
        {
            val += CharRankList[CurrentRank].LevelList[lvl].UpgradeXp;
        }
        val -= CurrentXp;
        return val;
    }
    #endregion

    #region Synergies Start

    public void UpdateMySynergies(List<CharacterDetails> _MyTeamChars)
    {
        // In sponsored tag PvP events every synergy is switched off and no teammate is checked.
        if (GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT
            && PanelMenuVersus.Mode == eVersusMode.TAG
            && GameManager.Instance.CurrentEvent != null
            && GameManager.Instance.CurrentEvent.IsSponsored)
        {
            for (int i = 0; i < m_SynergyList.Count; i++)
            {
                m_SynergyList[i].m_IsEnabled = false;
            }
            return;
        }

        for (int i = 0; i < m_SynergyList.Count; i++)
        {
            m_SynergyList[i].m_IsEnabled = false;
            for (int j = 0; j < _MyTeamChars.Count; j++)
            {
                // Teammates with the same name and rarity key as this card are skipped, so a card
                // never enables its own synergy.
                if (GetCharacterKey() == _MyTeamChars[j].GetCharacterKey()) continue;

                // A synergy turns on when any other teammate's m_IsActualChar equals the synergy's
                // enabling name. It stays on even if later teammates do not match.
                if (m_SynergyList[i].m_Requirements.m_eEnablingCharName == _MyTeamChars[j].m_IsActualChar)
                {
                    m_SynergyList[i].m_IsEnabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Copies the current base stats into the synergy layer. It must run before
    /// ResetClassBonusStat, which reads the synergy layer.
    /// </summary>
    public void ResetSynergizedStats()
    {
        m_HealthSynergy = m_Health;
        m_DamageSynergy = m_Damage;
        m_CritPercentSynergy = m_CritPercent;
        m_CritDamageSynergy = m_CritDamage;
        m_EnergyGainSynergy = m_EnergyGain;
        m_BlockPreventSynergy = m_BlockPrevent;
        m_HealthRegenSynergy = m_HealthRegen;
        m_CharRatingSynergy = m_CharRating;
    }

    /// <summary>
    /// Copies the synergy layer into the class-bonus layer and clears the matchup result.
    /// </summary>
    public void ResetClassBonusStat()
    {
        m_HealthClassBonus = m_HealthSynergy;
        m_DamageClassBonus = m_DamageSynergy;
        m_CritPercentClassBonus = m_CritPercentSynergy;
        m_CritDamageClassBonus = m_CritDamageSynergy;
        m_EnergyGainClassBonus = m_EnergyGainSynergy;
        m_BlockPreventClassBonus = m_BlockPreventSynergy;
        m_HealthRegenClassBonus = m_HealthRegenSynergy;
        m_CharRatingClassBonus = m_CharRatingSynergy;
        m_ClassBonus = 0;
    }

    /// <summary>
    /// Applies synergies across a team in three passes. First it refreshes each member's enabled
    /// flags and clears its boost. Then every enabled synergy of any member adds its percentages to
    /// every member, itself included. Finally it turns the percentages into flat amounts on each
    /// member's stats and resets the class-bonus layer.
    /// </summary>
    public static void ComputeTotalStatsFromSynergies(List<CharacterDetails> a_TeamChars)
    {
        if (GameManager.Instance.CurrentMode == eGameMode.PVP_EVENT
            && PanelMenuVersus.Mode == eVersusMode.TAG
            && GameManager.Instance.CurrentEvent != null
            && GameManager.Instance.CurrentEvent.IsSponsored)
        {
            // Sponsored tag events end with all three layers equal to the base stats and empty
            // synergy boosts.
            for (int charIndex = 0; charIndex < a_TeamChars.Count; charIndex++)
            {
                a_TeamChars[charIndex].UpdateMySynergies(a_TeamChars);
                a_TeamChars[charIndex].m_MySynergyBoost.ResetAll();
                a_TeamChars[charIndex].ResetSynergizedStats();
                a_TeamChars[charIndex].ResetClassBonusStat();
            }
            return;
        }

        for (int charIndex = 0; charIndex < a_TeamChars.Count; charIndex++)
        {
            a_TeamChars[charIndex].UpdateMySynergies(a_TeamChars);
            a_TeamChars[charIndex].m_MySynergyBoost.ResetAll();
            a_TeamChars[charIndex].ResetSynergizedStats();
        }


        // Percentages stack. Two enabled health synergies of 5 percent give every member 10
        // percent health and their rating boost twice. Stat types without a case here, health
        // regen among them, add nothing in this pass.
        for (int charIndex = 0; charIndex < a_TeamChars.Count; charIndex++)
        {
            for (int synergyIndex = 0; synergyIndex < a_TeamChars[charIndex].m_SynergyList.Count; synergyIndex++)
            {
                if (a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_IsEnabled == true)
                {
                    switch (a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_eStatType)
                    {
                        case eCharStatTypeID.Health:
                            {
                                for (int charIndex2 = 0; charIndex2 < a_TeamChars.Count; charIndex2++)
                                {
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fHealthPercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fStatBoost;
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fRatingPercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fRatingBoost;
                                }
                            }
                            break;
                        case eCharStatTypeID.Damage:
                            {
                                for (int charIndex2 = 0; charIndex2 < a_TeamChars.Count; charIndex2++)
                                {
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fDamagePercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fStatBoost;
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fRatingPercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fRatingBoost;
                                }
                            }
                            break;
                        case eCharStatTypeID.CriticalPerc:
                            {
                                for (int charIndex2 = 0; charIndex2 < a_TeamChars.Count; charIndex2++)
                                {
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fCriticalProbPercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fStatBoost;
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fRatingPercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fRatingBoost;
                                }
                            }
                            break;
                        case eCharStatTypeID.CriticalDamage:
                            {
                                for (int charIndex2 = 0; charIndex2 < a_TeamChars.Count; charIndex2++)
                                {
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fCriticalDamagePercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fStatBoost;
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fRatingPercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fRatingBoost;
                                }
                            }
                            break;
                        case eCharStatTypeID.EnergyGain:
                            {
                                for (int charIndex2 = 0; charIndex2 < a_TeamChars.Count; charIndex2++)
                                {
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fEnergyGainPercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fStatBoost;
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fRatingPercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fRatingBoost;
                                }
                            }
                            break;
                        case eCharStatTypeID.BlockPrevent:
                            {
                                for (int charIndex2 = 0; charIndex2 < a_TeamChars.Count; charIndex2++)
                                {
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fBlockPreventPercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fStatBoost;
                                    a_TeamChars[charIndex2].m_MySynergyBoost.m_fRatingPercent += a_TeamChars[charIndex].m_SynergyList[synergyIndex].m_SynergyData.m_fRatingBoost;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // Flat amounts use the base stats including overdrive and boosts. With health 300 and 10
        // percent, the synergy health is 330.
        for (int charIndex = 0; charIndex < a_TeamChars.Count; charIndex++)
        {
            a_TeamChars[charIndex].m_MySynergyBoost.m_fHealth = ((float)a_TeamChars[charIndex].Health * (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fHealthPercent / 100f);
            a_TeamChars[charIndex].m_MySynergyBoost.m_fCurrentHealth = ((float)a_TeamChars[charIndex].CurrentHealth * (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fHealthPercent / 100f);
            a_TeamChars[charIndex].m_MySynergyBoost.m_fDamage = ((float)a_TeamChars[charIndex].Damage * (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fDamagePercent / 100f);
            // Crit chance is additive rather than proportional: a 5 percent boost adds 0.05 to the
            // crit chance regardless of its base value.
            a_TeamChars[charIndex].m_MySynergyBoost.m_fCriticalProb = ((float)a_TeamChars[charIndex].m_MySynergyBoost.m_fCriticalProbPercent / 100f);
            a_TeamChars[charIndex].m_MySynergyBoost.m_fCriticalDamage = ((float)a_TeamChars[charIndex].CritDamage * (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fCriticalDamagePercent / 100f);
            a_TeamChars[charIndex].m_MySynergyBoost.m_fEnergyGain = ((float)a_TeamChars[charIndex].EnergyGain * (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fEnergyGainPercent / 100f);
            a_TeamChars[charIndex].m_MySynergyBoost.m_fBlockPrevent = ((float)a_TeamChars[charIndex].BlockPrevent * (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fBlockPreventPercent / 100f);
            a_TeamChars[charIndex].m_MySynergyBoost.m_fHealthRegen = ((float)a_TeamChars[charIndex].HealthRegen * (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fHealthRegenPercent / 100f);
            a_TeamChars[charIndex].m_MySynergyBoost.m_fRating = ((float)a_TeamChars[charIndex].CharRating * (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fRatingPercent / 100f);

            a_TeamChars[charIndex].m_HealthSynergy = (float)a_TeamChars[charIndex].Health + (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fHealth;
            a_TeamChars[charIndex].m_DamageSynergy = (float)a_TeamChars[charIndex].Damage + (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fDamage;
            a_TeamChars[charIndex].m_CritPercentSynergy = (float)a_TeamChars[charIndex].CritPercent + (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fCriticalProb;
            a_TeamChars[charIndex].m_CritDamageSynergy = (float)a_TeamChars[charIndex].CritDamage + (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fCriticalDamage;
            a_TeamChars[charIndex].m_EnergyGainSynergy = (float)a_TeamChars[charIndex].EnergyGain + (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fEnergyGain;
            a_TeamChars[charIndex].m_BlockPreventSynergy = (float)a_TeamChars[charIndex].BlockPrevent + (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fBlockPrevent;
            a_TeamChars[charIndex].m_HealthRegenSynergy = (float)a_TeamChars[charIndex].HealthRegen + (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fHealthRegen;
            a_TeamChars[charIndex].m_CharRatingSynergy = (float)a_TeamChars[charIndex].CharRating + (float)a_TeamChars[charIndex].m_MySynergyBoost.m_fRating;
            // The class-bonus layer is refreshed from the new synergy values, so any earlier
            // matchup must be calculated again.
            a_TeamChars[charIndex].ResetClassBonusStat();
        }
    }

    #endregion

    #region Overdrive Calculations

    /// <summary>
    /// Overdrive for an owned card. One level per extra copy owned, capped at MAX_OVERDRIVE_COUNT,
    /// plus the levels granted by each applied own-type material. One-star cards return early and
    /// keep their previous values.
    /// </summary>
    public void SetOverDriveLevel()
    {
        if (m_characterRarity == eRarity.STAR_1)
            return;

        int ConsecutiveUnlocks = 0;
        if (GameManager.Instance.MyPlayerData.GetOwnedCharacter(m_eNames, m_characterRarity) != null)
            ConsecutiveUnlocks = GameManager.Instance.MyPlayerData.GetOwnedCharacter(m_eNames, m_characterRarity).Quantity;

        // Owning 4 copies gives 3 levels, and 1 copy or none gives 0.
        if (ConsecutiveUnlocks > 1)
            m_OverDriveLevel = ConsecutiveUnlocks - 1;
        else
            m_OverDriveLevel = 0;

        // The cap applies before materials are added, so materials can raise the total above
        // MAX_OVERDRIVE_COUNT.
        m_OverDriveLevel = Mathf.Min(GameManager.Instance.m_gameVariables.CharData.MAX_OVERDRIVE_COUNT, m_OverDriveLevel);

        COwnedCharacter currentCharacter = GameManager.Instance.MyPlayerData.GetOwnedCharacter(m_eNames, m_characterRarity);

        if (currentCharacter != null)
        {
            int overdrive = 0;
            // The material for this rarity and color sets how many levels each application grants.
            // With 2 levels per material and 1 applied, a level of 3 becomes 5.
            OverDriveMaterial FinalOverDriveMat = GameManager.Instance.MyWareHouse.ODMatCollection.GetOverDriveMaterialCopy(CharacterRarity, CharacterColor);
            if(FinalOverDriveMat != null)
                overdrive += (int)FinalOverDriveMat.m_iOverDriveLevels * m_iCountAppliedODMatsMyType;

            m_OverDriveLevel += overdrive;
        }

        // With a level percent of 5, level 5 becomes 25 percent.
        m_OverDrivePercent = (ObscuredFloat)(GameManager.Instance.m_gameVariables.CharData.OVERDRIVE_LEVEL_PERCENT * m_OverDriveLevel);
    }

    /// <summary>
    /// Call this after setting overdrive percentage
    /// </summary>
    private void ApplyOverdriveToStat()
    {
        // One overdrive percent applies to every stat, including rating, and the resulting flat
        // amounts are kept in m_MyOverDriveBoost for later projections.
        m_MyOverDriveBoost.m_fHealthPercent = m_MyOverDriveBoost.m_fDamagePercent = m_MyOverDriveBoost.m_fCriticalProbPercent = m_MyOverDriveBoost.m_fCriticalDamagePercent = m_MyOverDriveBoost.m_fEnergyGainPercent = m_MyOverDriveBoost.m_fBlockPreventPercent = m_MyOverDriveBoost.m_fHealthRegenPercent = m_MyOverDriveBoost.m_fRatingPercent = m_OverDrivePercent;
        m_MyOverDriveBoost.m_fHealth = ((float)m_Health * (float)m_MyOverDriveBoost.m_fHealthPercent / 100f);
        m_MyOverDriveBoost.m_fDamage = ((float)m_Damage * (float)m_MyOverDriveBoost.m_fDamagePercent / 100f);
        m_MyOverDriveBoost.m_fCriticalProb = ((float)m_CritPercent * (float)m_MyOverDriveBoost.m_fCriticalProbPercent / 100f);
        m_MyOverDriveBoost.m_fCriticalDamage = ((float)m_CritDamage * (float)m_MyOverDriveBoost.m_fCriticalDamagePercent / 100f);
        m_MyOverDriveBoost.m_fEnergyGain = ((float)m_EnergyGain * (float)m_MyOverDriveBoost.m_fEnergyGainPercent / 100f);
        m_MyOverDriveBoost.m_fBlockPrevent = ((float)m_BlockPrevent * (float)m_MyOverDriveBoost.m_fBlockPreventPercent / 100f);
        m_MyOverDriveBoost.m_fHealthRegen = ((float)m_HealthRegen * (float)m_MyOverDriveBoost.m_fHealthRegenPercent / 100f);
        m_MyOverDriveBoost.m_fRating = ((float)m_CharRating * (float)m_MyOverDriveBoost.m_fRatingPercent / 100f);

        // Adds the flat amounts to the base stats. Calling this twice without recomputing the base
        // stats would apply overdrive twice.
        m_Health = (float)m_Health + (float)m_MyOverDriveBoost.m_fHealth;
        m_Damage = (float)m_Damage + (float)m_MyOverDriveBoost.m_fDamage;
        m_CritPercent = (float)m_CritPercent + (float)m_MyOverDriveBoost.m_fCriticalProb;
        m_CritDamage = (float)m_CritDamage + (float)m_MyOverDriveBoost.m_fCriticalDamage;
        m_EnergyGain = (float)m_EnergyGain + (float)m_MyOverDriveBoost.m_fEnergyGain;
        m_BlockPrevent = (float)m_BlockPrevent + (float)m_MyOverDriveBoost.m_fBlockPrevent;
        m_HealthRegen = (float)m_HealthRegen + (float)m_MyOverDriveBoost.m_fHealthRegen;
        m_CharRating = (float)m_CharRating + (float)m_MyOverDriveBoost.m_fRating;
    }

    #endregion

    #region Boost

    /// <summary>
    /// Applies the player's active HP, super and attack boosts in that order. Each boost receives
    /// the value left by the previous one, so health can be boosted by both HP and super, and
    /// damage by both super and attack.
    /// </summary>
    public void ApplyBoostsOnStat()
    {
        HP_Boost hPBoost_Copy = (HP_Boost)GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType(eBoostType.HP_BOOST);
        SuperBoost superBoost_Copy = (SuperBoost)GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType(eBoostType.SUPER_BOOST);
        ATK_Boost aTKBoost_Copy = (ATK_Boost)GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType(eBoostType.ATK_BOOST);

        if (hPBoost_Copy != null)
        {
            m_Health = hPBoost_Copy.GetBoostedHP(m_Health, this);
        }

        if (superBoost_Copy != null)
        {
            m_Health = superBoost_Copy.GetBoostedHP(m_Health, this);
            m_Damage = superBoost_Copy.GetBoostedDamage(m_Damage, this);
        }

        if (aTKBoost_Copy != null)
        {
            m_Damage = aTKBoost_Copy.GetBoostedDamage(m_Damage, this);
        }
    }

    /// <summary>
    /// Apply boost on projected stats to get limits
    /// </summary>
    private void ApplyBoostsOnProjectedStat()
    {
        // Same boost order as ApplyBoostsOnStat, applied to the projected health and damage only.
        HP_Boost hPBoost_Copy = (HP_Boost)GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType(eBoostType.HP_BOOST);
        SuperBoost superBoost_Copy = (SuperBoost)GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType(eBoostType.SUPER_BOOST);
        ATK_Boost aTKBoost_Copy = (ATK_Boost)GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType(eBoostType.ATK_BOOST);

        if (hPBoost_Copy != null)
        {
            m_projectedHealth = hPBoost_Copy.GetBoostedHP(m_projectedHealth, this);
        }

        if (superBoost_Copy != null)
        {
            m_projectedHealth = superBoost_Copy.GetBoostedHP(m_projectedHealth, this);
            m_projectedDamage = superBoost_Copy.GetBoostedDamage(m_projectedDamage, this);
        }

        if (aTKBoost_Copy != null)
        {
            m_projectedDamage = aTKBoost_Copy.GetBoostedDamage(m_projectedDamage, this);
        }
    }

    #endregion

    #region ClassBonus Start

    /// <summary>
    /// AI calls this function as well, hence, this must have AI clone of MyTeam
    /// </summary>
    public static void CalculatePlayerClassBonusStat_1v1(List<CharacterDetails> _PlayerChars, CharacterDetails _OpponentChar)
    {
        // Resets every non-null member's class-bonus layer, then, outside PvP events, applies the
        // matchup of each member against the one opponent. In PvP events the layer stays equal to
        // the synergy values with a matchup result of 0.
        for (int i = 0; i < _PlayerChars.Count; i++)
        {
            if(_PlayerChars[i] != null)
            {
                _PlayerChars[i].ResetClassBonusStat();
            }
        }

        if (GameManager.Instance.CurrentMode != eGameMode.PVP_EVENT)
            for (int i = 0; i < _PlayerChars.Count; i++)
            {
                if (_PlayerChars[i] != null && _OpponentChar != null)
                {
                    CalculateClassBonusStat(_PlayerChars[i], _OpponentChar);
                }
                
            }
    }

    /// <summary>
    /// This is required for Fantasy, to calculate Opponent's Class Bonus as per Selected Player Char
    /// </summary>
    public static void CalculateOpponentClassBonusStat_1v1(CharacterDetails _OpponentChar, CharacterDetails _SelectedPlayerChar)
    {
        // Resets the opponent's class-bonus layer, then computes its matchup against the selected
        // player card. Unlike the player version, this applies in every game mode.
        if (_OpponentChar != null)
        {
            _OpponentChar.ResetClassBonusStat();
        }

        if (_OpponentChar != null && _SelectedPlayerChar != null)
        {
            CalculateClassBonusStat(_OpponentChar, _SelectedPlayerChar);
        }
    }
    /// <summary>
    /// Picks the positive bonus, the negative bonus or an empty boost from the color matchup. It
    /// then adds each percentage of the chosen boost to a_Char1's synergy values only. a_Char2 is
    /// read for its color alone.
    /// </summary>
    private static void CalculateClassBonusStat(CharacterDetails a_Char1, CharacterDetails a_Char2)
    {
        int result = checkClassBonus(a_Char1.CharacterColor, a_Char2.CharacterColor);
        StatBoost classBonus;
        if (result == 1)
        {
            classBonus = new StatBoost(GameManager.Instance.m_gameVariables.ClassBonusConfig.PositiveBonus);
        }
        else if (result == -1)
        {
            classBonus = new StatBoost(GameManager.Instance.m_gameVariables.ClassBonusConfig.NegativeBonus);
        }
        else
        {
            classBonus = new StatBoost();
        }


        // With a positive health bonus of 10 percent and synergy health 330, class-bonus health is
        // 363.
        classBonus.m_fHealth = ((float)a_Char1.m_HealthSynergy * (float)classBonus.m_fHealthPercent / 100f);
        classBonus.m_fDamage = ((float)a_Char1.m_DamageSynergy * (float)classBonus.m_fDamagePercent / 100f);
        classBonus.m_fCriticalProb = ((float)a_Char1.m_CritPercentSynergy * (float)classBonus.m_fCriticalProbPercent / 100f);
        classBonus.m_fCriticalDamage = ((float)a_Char1.m_CritDamageSynergy * (float)classBonus.m_fCriticalDamagePercent / 100f);
        classBonus.m_fEnergyGain = ((float)a_Char1.m_EnergyGainSynergy * (float)classBonus.m_fEnergyGainPercent / 100f);
        classBonus.m_fBlockPrevent = ((float)a_Char1.m_BlockPreventSynergy * (float)classBonus.m_fBlockPreventPercent / 100f);
        classBonus.m_fHealthRegen = ((float)a_Char1.m_HealthRegenSynergy * (float)classBonus.m_fHealthRegenPercent / 100f);
        classBonus.m_fRating = ((float)a_Char1.m_CharRatingSynergy * (float)classBonus.m_fRatingPercent / 100f);

        a_Char1.m_ClassBonus = result;
        a_Char1.m_HealthClassBonus = (float)a_Char1.m_HealthSynergy + (float)classBonus.m_fHealth;
        a_Char1.m_DamageClassBonus = (float)a_Char1.m_DamageSynergy + (float)classBonus.m_fDamage;
        a_Char1.m_CritPercentClassBonus = (float)a_Char1.m_CritPercentSynergy + (float)classBonus.m_fCriticalProb;
        a_Char1.m_CritDamageClassBonus = (float)a_Char1.m_CritDamageSynergy + (float)classBonus.m_fCriticalDamage;
        a_Char1.m_EnergyGainClassBonus = (float)a_Char1.m_EnergyGainSynergy + (float)classBonus.m_fEnergyGain;
        a_Char1.m_BlockPreventClassBonus = (float)a_Char1.m_BlockPreventSynergy + (float)classBonus.m_fBlockPrevent;
        a_Char1.m_HealthRegenClassBonus = (float)a_Char1.m_HealthRegenSynergy + (float)classBonus.m_fHealthRegen;
        a_Char1.m_CharRatingClassBonus = (float)a_Char1.m_CharRatingSynergy + (float)classBonus.m_fRating;
    }

    /// <summary>
    /// +1 is Positive Bonus, -1 is NegativeBonus, and 0 is no bonus.
    /// </summary>
    public static int checkClassBonus(eCharacterColors plColor, eCharacterColors opColor)
    {
        // Classes form a cycle where each one beats the next: BRAWLER, WILDCARD, TECHNICAL,
        // POWERHOUSE, HIGHFLYER, SHOWMAN, then back to BRAWLER. The reverse pair returns -1, and
        // non-adjacent or equal classes, such as BRAWLER against TECHNICAL, return 0.
        switch (plColor)
        {
            case eCharacterColors.BRAWLER:
                if (opColor == eCharacterColors.WILDCARD)
                {
                    return 1;
                }
                if (opColor == eCharacterColors.SHOWMAN)
                {
                    return -1;
                }
                break;

            case eCharacterColors.WILDCARD:
                if (opColor == eCharacterColors.TECHNICAL)
                {
                    return 1;
                }
                if (opColor == eCharacterColors.BRAWLER)
                {
                    return -1;
                }
                break;

            case eCharacterColors.TECHNICAL:
                if (opColor == eCharacterColors.POWERHOUSE)
                {
                    return 1;
                }
                if (opColor == eCharacterColors.WILDCARD)
                {
                    return -1;
                }
                break;

            case eCharacterColors.POWERHOUSE:
                if (opColor == eCharacterColors.HIGHFLYER)
                {
                    return 1;
                }
                if (opColor == eCharacterColors.TECHNICAL)
                {
                    return -1;
                }
                break;

            case eCharacterColors.HIGHFLYER:
                if (opColor == eCharacterColors.SHOWMAN)
                {
                    return 1;
                }
                if (opColor == eCharacterColors.POWERHOUSE)
                {
                    return -1;
                }
                break;

            case eCharacterColors.SHOWMAN:
                if (opColor == eCharacterColors.BRAWLER)
                {
                    return 1;
                }
                if (opColor == eCharacterColors.HIGHFLYER)
                {
                    return -1;
                }
                break;
            default:
                break;
        }
        return 0;
    }

    #endregion

    #region Outfit

    /// <summary>
    /// Null clears the outfit. An outfit for another character, or one whose rarity list lacks both
    /// this rarity and MAX, leaves the previous outfit unchanged. MAX in the list accepts every
    /// rarity.
    /// </summary>
    public void SetOutfit(CharOutfit outfit)
    {
        if(outfit == null)
            m_eAppliedOutFit = eCharOutFitIDs.None;
        else if(outfit.m_eCharName == CharNameEnum || outfit.m_eCharName == m_IsActualChar) //note: m_IsActualChar also matches character variants
        {
            if(outfit.m_lstCharRarity.Contains(eRarity.MAX) || outfit.m_lstCharRarity.Contains(CharacterRarity))
                m_eAppliedOutFit = outfit.m_eOutFitID;
        }

        // Save data is written on every call, even when the outfit did not change.
        GameManager.Instance.MySaveData.Save(true, true);
    }

    #endregion
}
