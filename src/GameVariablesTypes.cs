/*
 * Holds the game's tuning values as plain serializable data classes, each one section of settings
 * that GameVariablesWrapper gathers into a single root object through one field per section. Some
 * sections nest further: STORY_MODE_CONFIG carries an episode config, which holds a list of
 * per-difficulty configs. The classes hold no logic, apart from STORY_MODE_CARD_CONFIG, which
 * checks its card image URLs and requests the download of each one found on the server. Nothing
 * here checks ranges, Min/Max order or null members; readers get the values exactly as they were
 * filled in.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WALLET_DATA
{
    /// <summary>
    /// Initial balances pair by name with the maxima on the next line, one pair for each of six
    /// currencies; the Wallet class in this document moves only Gold, Cash, Hustle and Stable.
    /// </summary>
    public int GoldInitial, CashInitial, HustleInitial, StableInitial, LoyaltyInitial, RespectInitial;
    public int GoldMax, CashMax, HustleMax, StableMax, LoyaltyMax, RespectMax;
}
/// <summary>
/// Has no fields, so its section in the wrapper carries no values.
/// </summary>
[Serializable] public class TREASURY { }
[Serializable]
public class TUTORIAL_DATA
{
    public eCharacterNames TutorialChar_1, TutorialChar_2_1, TutorialChar_2_2;
    public eRarity Tutorial_CharRarity_1, Tutorial_CharRarity_2;
    /// <summary>
    /// NorneRex.eCurrency is the same enum the Wallet switches over; CostType goes with CostAmt and
    /// CostType2 with CostAmt2.
    /// </summary>
    public NorneRex.eCurrency Tutorial_CostType, Tutorial_CostType2;
    public int Tutorial_CostAmt, Tutorial_CostAmt2;
}
[Serializable]
public class PLAYER_DATA
{
    public int MIN_TROPHIES;
}
[Serializable]
public class UPGRADE_DATA
{
    public float LEVEL_UP_COST_FACTOR;
}
[Serializable]
public class CHAR_DATA
{
    /// <summary>
    /// Per-character limits; OVERDRIVE_LEVEL_PERCENT is an int, so it can hold only whole
    /// percentages.
    /// </summary>
    public int MAX_STEAL_SKILL_PER_CHAR, MAX_SMASH_SKILL_PER_CHAR, MAX_OVERDRIVE_ITEM_COUNT, MAX_OVERDRIVE_COUNT, OVERDRIVE_LEVEL_PERCENT;
}
[Serializable] public class MOVE_DATA { }
[Serializable]
public class APICalculation
{
    /// <summary>
    /// The refresh time is in seconds, as the _sec suffix says; the poll size is a count.
    /// </summary>
    public int activity_refresh_time_sec, activity_poll_size;
}
[Serializable]
public class GAMEPLAY_VARIABLES
{
    /// <summary>
    /// Most floats below come in Min/Max pairs, split by mode (HIAC, Rumble) and by side (names
    /// ending in Opp against those without); nothing enforces Min ≤ Max.
    /// </summary>
    public int CIRCLE_COUNT;
    public bool m_DisableGameCamOnPause;
    public float FIGHT_TIMER_HIAC, FIGHT_TIMER_LADDER, FIGHT_TIMER_RUMBLE, PIN_HEALTH_QTE, aiSmashSkillChancePercent, energyDamagePercentMax;
    public float energyDamagePercentMin, energyGainOnBlockMax, energyGainOnBlockMin, energyGotHitMax, energyGotHitMin, energyHIACFillRateFinishHimOpp;
    public float energyHIACFillRateFinishHimPlayer, energyHIACFillRateOppMax, energyHIACFillRateOppMin, energyHIACFillRatePlayerMax, energyHIACFillRatePlayerMin, energyHIACGotHitMultiplierMax;
    public float energyHIACGotHitMultiplierMaxOpp, energyHIACGotHitMultiplierMin, energyHIACGotHitMultiplierMinOpp, energyHIACOnBlockMultiplierMax, energyHIACOnBlockMultiplierMaxOpp, energyHIACOnBlockMultiplierMin;
    public float energyHIACOnBlockMultiplierMinOpp, energyHIACOnHitMultiplierMax, energyHIACOnHitMultiplierMaxOpp, energyHIACOnHitMultiplierMin, energyHIACOnHitMultiplierMinOpp, energyHIACTauntMultiplier;
    public float energyLossOnBlockMax, energyLossOnBlockMin, energyOnDodge, energyOnHitMax, energyOnHitMin, energyOnMissMax;
    public float energyOnMissMin, energyRatingDecreaseAmt, energyRatingDecreaseMax, energyRatingDecreaseMin, energyRatingGainAmt, energyRatingGainMax;
    public float energyRatingGainMin, energyRumbleFillRateFinishHimOpp, energyRumbleFillRateFinishHimPlayer, energyRumbleFillRateOppMax, energyRumbleFillRateOppMin, energyRumbleFillRatePlayerMax;
    public float energyRumbleFillRatePlayerMin, energyRumbleGotHitMultiplierMax, energyRumbleGotHitMultiplierMaxOpp, energyRumbleGotHitMultiplierMin, energyRumbleGotHitMultiplierMinOpp, energyRumbleOnBlockMultiplierMax;
    public float energyRumbleOnBlockMultiplierMaxOpp, energyRumbleOnBlockMultiplierMin, energyRumbleOnBlockMultiplierMinOpp, energyRumbleOnHitMultiplierMax, energyRumbleOnHitMultiplierMaxOpp, energyRumbleOnHitMultiplierMin;
    public float energyRumbleOnHitMultiplierMinOpp, energyRumbleTauntMultiplier, m_AIEnableDelayPlayerTag, m_MaxEnergy, m_MaxEnergySubmission, m_MaxEnergySuper;
    public float m_fillRateOppFinishHim, m_fillRateOpponent, m_fillRatePlayer, m_fillRatePlayerFinishHim;
}
[Serializable]
public class CARD_DAMAGE_DATA
{
    /// <summary>
    /// Damage factors; the DAMAGE_PREF_* fields pair _MIN with _MAX for each move kind.
    /// </summary>
    public float DAMAGE_ABILITY_REGEN, DAMAGE_ABILITY_BLEED, DAMAGE_CHARGE, DAMAGE_CRITICAL_HIT, DAMAGE_DOUBLE_TEAM, DAMAGE_MULTIPLIER_MODIFIED, DAMAGE_MULTIPLIER_WEAPON;
    public float DAMAGE_PREF_ALL_MAX, DAMAGE_PREF_ALL_MIN, DAMAGE_PREF_CHARGE_MAX, DAMAGE_PREF_CHARGE_MIN, DAMAGE_PREF_NODQ_MAX, DAMAGE_PREF_NODQ_MIN;
    public float DAMAGE_PREF_SIGNATURE_MAX, DAMAGE_PREF_SIGNATURE_MIN, DAMAGE_PREF_SPECIAL_MAX, DAMAGE_PREF_SPECIAL_MIN, DAMAGE_PREF_STRIKE_MAX, DAMAGE_PREF_STRIKE_MIN;
    public float DAMAGE_PREF_SUBMISSION_MAX, DAMAGE_PREF_SUBMISSION_MIN, DAMAGE_SMASH_MAX, DAMAGE_SMASH_MIN, DAMAGE_SP_CHARGE, DAMAGE_SP_INIT;
    public float DAMAGE_SP_SHARED, DAMAGE_SP_SIGNATURE, DAMAGE_SP_SUPER, DAMAGE_STEAL_SIGNATURE, DAMAGE_STEAL_SIG_MAX, DAMAGE_STEAL_SIG_MIN;
    public float DAMAGE_SUBMISSION, DAMAGE_SUBMISSION_SIG, DAMAGE_SUBMISSION_TAP, DAMAGE_SWIPE, DAMAGE_TAP, m_DamageIncPerReversal;
}
[Serializable]
public class ABILITY_VARIABLES
{
    /// <summary>
    /// The arrays list trigger types and abilities that are excluded from the matching probability,
    /// parameter or duration rule named in each field.
    /// </summary>
    public eAbilityTriggerType[] IGNORE_CHARSTAT_PROB, IGNORE_RARITY_PROB, IGNORE_OPP_PROB;
    public eCharacterAbility[] IGNORE_CHARSTAT_PARAM, IGNORE_CHARSTAT_DURATION, IGNORE_RARITY_PARAM, IGNORE_RARITY_DURATION;
    /// <summary>
    /// Most floats below pair a _Prob with a _ProbMax of the same prefix; the STAR1 to STAR4 and
    /// HERO groups each hold a PROB, PARAM and DURATION.
    /// </summary>
    public float ABILITY_TIME_INTERVAL, ABILITY_PIN_EARLY_THRESHOLD, ABILITY_ALL_Prob, ABILITY_ALL_ProbMax, ABILITY_BIG_DAMAGE_THRESHOLD, ABILITY_BUFF_Prob, ABILITY_BUFF_ProbMax, ABILITY_CHARSTAT_DURATION;
    public float ABILITY_CHARSTAT_PARAM, ABILITY_CHARSTAT_PROB, ABILITY_DEBUFF_Prob, ABILITY_DEBUFF_ProbMax, ABILITY_HERO_DURATION, ABILITY_HERO_PARAM;
    public float ABILITY_HERO_PROB, ABILITY_OPP_PROB, ABILITY_STAR1_DURATION, ABILITY_STAR1_PARAM, ABILITY_STAR1_PROB, ABILITY_STAR2_DURATION;
    public float ABILITY_STAR2_PARAM, ABILITY_STAR2_PROB, ABILITY_STAR3_DURATION, ABILITY_STAR3_PARAM, ABILITY_STAR3_PROB, ABILITY_STAR4_DURATION;
    public float ABILITY_STAR4_PARAM, ABILITY_STAR4_PROB, BIG_DAMAGE_Prob, BIG_DAMAGE_ProbMax, BLOCK_SUCCESS_Prob, BLOCK_SUCCESS_ProbMax;
    public float CHARGE_SUCESS_Prob, CHARGE_SUCESS_ProbMax, COMBO_NUMBER_Prob, COMBO_NUMBER_ProbMax, CRITICAL_HIT_SUCCESS_Prob, CRITICAL_HIT_SUCCESS_ProbMax;
    public float DODGE_SUCCESS_Prob, DODGE_SUCCESS_ProbMax, FULL_ENERGY_Prob, FULL_ENERGY_ProbMax, HIT_SUCCESS_Prob, HIT_SUCCESS_ProbMax;
    public float INIT_ALL_Prob, INIT_ALL_ProbMax, INIT_CHARGE_Prob, INIT_CHARGE_ProbMax, INIT_SHARED_SP_Prob, INIT_SHARED_SP_ProbMax;
    public float INIT_SIGNATURE_Prob, INIT_SIGNATURE_ProbMax, LOW_HEALTH_Prob, LOW_HEALTH_ProbMax, NODQ_SUCCESS_Prob, NODQ_SUCCESS_ProbMax;
    public float PARRY_SUCCESS_Prob, PARRY_SUCCESS_ProbMax, PASSIVE_Prob, PASSIVE_ProbMax, PIN_BREAK_Prob, PIN_BREAK_ProbMax;
    public float REVERSE_SUCCESS_Prob, REVERSE_SUCCESS_ProbMax, SHARED_SP_SUCCESS_Prob, SHARED_SP_SUCCESS_ProbMax, SIGNATURE_SUCCESS_Prob, SIGNATURE_SUCCESS_ProbMax;
    public float SPECIAL_SUCCESS_Prob, SPECIAL_SUCCESS_ProbMax, SPECIFIC_MOVE_Prob, SPECIFIC_MOVE_ProbMax, START_MATCH_LOWHEALTH_Prob, START_MATCH_LOWHEALTH_ProbMax;
    public float START_MATCH_Prob, START_MATCH_ProbMax, SUBMISSION_SUCCESS_Prob, SUBMISSION_SUCCESS_ProbMax, TAG_SUCCESS_Prob, TAG_SUCCESS_ProbMax;
    public float TAP_SWIPE_SUCCESS_Prob, TAP_SWIPE_SUCCESS_ProbMax, TAUNT_SUCCESS_Prob, TAUNT_SUCCESS_ProbMax, TIME_INTERVAL_Prob, TIME_INTERVAL_ProbMax;
}
[Serializable] public class CHARACTER_SETUP_DATA { }
[Serializable]
public class VERSUS_SQUAD
{
    /// <summary>
    /// Both counts are in seconds, as their Sec suffix says.
    /// </summary>
    public int CoinGenerationRateSec, ClaimCoinsTimeSec;
    /// <summary>
    /// Coin and rating bounds come as Min/Max pairs for each of 1 to 4 stars and Hero, ten pairs in
    /// all.
    /// </summary>
    public float CoinMax1Star, CoinMax2Star, CoinMax3Star, CoinMax4Star, CoinMaxHero, CoinMin1Star;
    public float CoinMin2Star, CoinMin3Star, CoinMin4Star, CoinMinHero, RatingMax1Star, RatingMax2Star;
    public float RatingMax3Star, RatingMax4Star, RatingMaxHero, RatingMin1Star, RatingMin2Star, RatingMin3Star;
    public float RatingMin4Star, RatingMinHero;
}
[Serializable]
public class PVE_MODE_CONFIG
{
    public int MediumLevelRequirement, HardLevelRequirement;
}
[Serializable]
public class STORY_MODE_CONFIG
{
    public EPISODE_AI_CONFIG AIConfig;
    public STORY_EPISODE_CONFIG EpisodeConfig;
    /// <summary>
    /// ExtStoryCount, FixedSeasonCount and the episode min/max are counts; the level requirements
    /// match those in PVE_MODE_CONFIG by name but are kept separately.
    /// </summary>
    public int ExtStoryCount, FixedSeasonCount, MinEpisodesInASeason, MaxEpisodesInASeason, MediumLevelRequirement, HardLevelRequirement;
    public float ChoiceNodeRewardMultiplier, RatingDiffPercentageForTagFight;
}
[Serializable]
public class STORY_EPISODE_CONFIG
{
    /// <summary>
    /// Three weights and a minimum difference, together with NumTopChars, feed the episode setup;
    /// the list holds one STORY_DIFFICULTY_CONFIG entry per difficulty.
    /// </summary>
    public float XpLevelWeight, EpCompWeight, AvgRatingWeight, MinDifference;
    public int NumTopChars;
    public List<STORY_DIFFICULTY_CONFIG> DifficultyConfig;
}
[Serializable]
public class STORY_DIFFICULTY_CONFIG
{
    /// <summary>
    /// Each difficulty keeps a base multiplier range plus separate ranges for 4-slot and 5-slot
    /// teams.
    /// </summary>
    public float DiffMinMultiplier, DiffMaxMultiplier, DiffMinMultiplier_4Slot, DiffMaxMultiplier_4Slot, DiffMinMultiplier_5Slot, DiffMaxMultiplier_5Slot;
    public float[] StarRatingStartSeason;
}
[Serializable]
public class STORY_MODE_CARD_CONFIG
{
    /// <summary>
    /// Card image URLs: a default one, an unavailable one and an optional list of extended-story
    /// cards.
    /// </summary>
    public string m_DefaultStoryCardUrl, m_UnavailableCardUrl;
    public List<string> m_ExtendedStoryCardUrlList;

    /// <summary>
    /// Hands the check to Utility.isImageUploadedOnServer and returns its answer unchanged.
    /// </summary>
    public bool IsImageUploadedOnServer(string url) { return Utility.isImageUploadedOnServer(url); }

    /// <summary>
    /// Asks for the download of each card image that lives on the server.
    /// </summary>
    public void UpdateImagesFromServer()
    {
        // The default and unavailable URLs always go into the list, even when null; only the
        // extended list is skipped when null.
        List<string> urls = new List<string> { m_DefaultStoryCardUrl, m_UnavailableCardUrl };
        if (m_ExtendedStoryCardUrlList != null) urls.AddRange(m_ExtendedStoryCardUrlList);
        // Each URL is checked on its own, so a URL that appears twice is requested twice.
        foreach (string url in urls)
            if (IsImageUploadedOnServer(url)) ZalreLia.Utilities.RGImageUtil.DownloadImagesFromUrl(url, delegate (int result) { });
    }
}
[Serializable]
public class TEAM_CONSTANTS
{
    /// <summary>
    /// The flag selects between target-rating methods; targetRatingNumTop is a count of top entries
    /// taken into account.
    /// </summary>
    public bool useNewTargetRating;
    public int targetRatingNumTop;
    /// <summary>
    /// Team rating weights for each star level and Hero, each with an _opp twin for the opposing
    /// side.
    /// </summary>
    public float m_Wt_TeamRating_Hero, m_Wt_TeamRating_Hero_opp, m_Wt_TeamRating_Star1, m_Wt_TeamRating_Star1_opp, m_Wt_TeamRating_Star2, m_Wt_TeamRating_Star2_opp;
    public float m_Wt_TeamRating_Star3, m_Wt_TeamRating_Star3_opp, m_Wt_TeamRating_Star4, m_Wt_TeamRating_Star4_opp, meterHealthConstant, meterHealthMax;
    /// <summary>
    /// Story target-rating multipliers come as Min/Max pairs for Easy, Medium and Hard.
    /// </summary>
    public float meterRatingConstant, meterRatingMax, tRatingStoryEasyMultiplierMax, tRatingStoryEasyMultiplierMin, tRatingStoryHardMultiplierMax, tRatingStoryHardMultiplierMin;
    public float tRatingStoryMediumMultiplierMax, tRatingStoryMediumMultiplierMin, targetRatingEasyFactor, targetRatingHardFactor, targetRatingMedFactor;
}
[Serializable]
public class ProgressionShardsFightRewards
{
    /// <summary>
    /// Shard rewards for each mode and difficulty, plus one flat amount for alliance mode.
    /// </summary>
    public int StoryModeShardsEasy, StoryModeShardsMedium, StoryModeShardsHard, EventModeShardsEasy, EventModeShardsMedium, EventModeShardsHard;
    public int AllianceModeShards;
}
[Serializable]
public class RateUsConfig
{
    /// <summary>
    /// Rate-us prompt timing: a period in seconds, a count of "later" answers and a number of
    /// fights per session.
    /// </summary>
    public int TimePeriodForNextShowInSeconds, RateUsLaterCount, FightCountPerSessionForShow;
}
[Serializable]
public class GameVariablesWrapper
{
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
    /// <summary>
    /// The field name adds a Sec prefix to its type's name; anything that reads or writes this
    /// section has to use the field name.
    /// </summary>
    public ProgressionShardsFightRewards SecProgressionShardsFightRewards;
    /// <summary>
    /// Units differ between the loose settings: hours here, seconds for the energy fill time and
    /// minutes, as a long, for stash expiry.
    /// </summary>
    public int InboxMessageExpiryTimeInHrs;
    public string InboxMessageURL;
    public int CashRewardVariancePercentage;
    public int PvEEventUnlockLevel;
    public int GetMoreVisibleCharacterMinCount;
    public int EnergyFillingTimeInSec;
    public long StashItemExpiryTimeInMins;
    public CLASS_BONUS_CONFIG ClassBonusConfig;
    /// <summary>
    /// One BELT_BONUS_CONFIG type serves two fields, one for story mode and one for PvE.
    /// </summary>
    public BELT_BONUS_CONFIG StoryModeBeltBonusConfig;
    public BELT_BONUS_CONFIG PvEBeltBonusConfig;
    public int VersusUnlockLevel;
    public int AllianceUnlockLevel;
    public PVP_CONFIG m_PvPConfig;
    public RateUsConfig m_RateUsConfig;
    public string m_PvPSingleModeBGName;
    public string m_PvPRivalModeBGName;
    /// <summary>
    /// An int array whose entries are star-rating indexes.
    /// </summary>
    public int[] GachaCharacterReceivedStarRatingIndex;
    public int ShowGameBalancingFilePopup;
    public PVP_1v1_CONFIG m_PvP_1v1_Config;
    /// <summary>
    /// PVP_TAG_CONFIG is used for three separate tag setups, each filled in on its own.
    /// </summary>
    public PVP_TAG_CONFIG m_PvP_Tag_Config;
    public PVP_TAG_CONFIG m_PvP_Tag_Config_3v3;
    public PVP_TAG_CONFIG m_PVP_Tag_Config_EllaRex;
    public PVP_RIVALS_CONFIG m_PvP_Rivals_Config;
    public ALLIANCE_DATA m_allianceData;
    /// <summary>
    /// One PLAYER_ENERGY entry per list element; the list can be empty.
    /// </summary>
    public List<PLAYER_ENERGY> m_PlayerEnergy;
}
