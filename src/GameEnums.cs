public enum eRarity { NONE = -1, STAR_1, STAR_2, STAR_3, STAR_4, HERO, MAX, COMMON = STAR_1, BASIC = STAR_1, STAR_5 = HERO }
public enum eCharacterRarity { ONE_STAR, TWO_STAR, THREE_STAR, FOUR_STAR, FIVE_STAR }
public enum eRankUpMaterialTypes { BASIC, ADVANCED, BRAWLER, WILDCARD, TECHNICAL, POWERHOUSE, HIGHFLYER, SHOWMAN, LAST, CARDS, WAR_REP_GOLD_FEM, WAR_REP_GOLD_MALE, WAR_REP_HARDCORE_LEGEND_FEM, WAR_REP_HARDCORE_LEGEND_MALE, WAR_REP_SILVER_FEM, WAR_REP_SILVER_MALE, WAR_REP_ACTION_FEM, CHARACTER_MATERIAL = BASIC, UPGRADE_MATERIAL_PURPLE = SHOWMAN }
public enum eMatchType { NONE, STANDARD, HIAC, RUMBLE, LADDER, MITB, NoDQ, SUBMISSION, ELIMINATION, CAGE }
public enum eMyButton { NONE, Leap_Of_Faith, Taunt, Running_Knee, Final_Drop, Block, Charged_Punch, MAX }
public enum eNodeType { NORMAL_NODE, FIGHT, FIGHT_REWARD, FIGHT_EMPTY, EMPTY_NODE, REWARD_BOX, REWARD_ONLY, CHOICE_NODE, INTERFERENCE, TREASURE_CHEST, ALLIANCE_COOP_NODE }
public enum eIngameOfferPlacement { NONE, HOME_SCREEN, PAID_USER_HOME_SCREEN, STORE, VAULT, STORY_START, STORY_END, EVENT_START, SURPRISE_FIGHT, FTUE_END, CHARACTER_SKILL, CHARACTER_RANKUP, CHARACTER_OVERDRIVE, PVP_CHARACTER_UPSALE, EVENT_CHARACTER_UPSALE }
public enum eIngameOfferId { NONE }
public enum ePvEEventMode { SINGLE_DIFFICULTY, EVENT_SET, COOP, TTL, UNSTOPPABLE_GIANT, SUPERSTAR, SPECIAL, PPV, CLASS }
public enum ePvEEventRandomOpponentType { NONE, SHOW, RARITY, RARITY_SHOW, CLASS_SHOW, CLASS_RARITY, MAX }
public enum eOpponentType { SPECIFIC, RANDOM, CLASS_TYPE, RIVAL }
public enum eOpponentOverride { NONE, HEALTH, DAMAGE, HEALTH_DAMAGE, MAX }
public enum eMoveType { TAP, SWIPE, SWIPE_FAR, CHARGE, BLOCK, DASH_BACKWARD, DASH_FOWARD, DASH_FORWARD_FAR, TAUNT, TAG_TRANSITION, SPECIAL_MOVE, SIGNATURE, SUPER, UNBLOCKABLE, MAX }
public enum eMoveGender { BOTH, MALE_ONLY, FEMALE_ONLY }
public enum ePreferredMove { ALL, STRIKE, CHARGE, SPECIAL, SIGNATURE, SUBMISSION, NODQ }
public enum eReversalResult { NONE, BASIC, INIT_1, INIT_2, LOOP, REVERSE, REACTION_REVERSE, COUNTER, SUCCESS, MAX }
public enum ePinType { NONE, MAX }
public enum eLoopType { NONE, MAX }
public enum eModifierTypes { HellInTheCellCage }
public enum eModifierState { ENABLE, DISABLE, EFFECT_ONLY, Clip_1, Clip_2, Clip_3, Clip_4, Clip_5, Clip_6 }
public enum eOutroNames { NONE }
public enum eRankConfigName { NONE }
public static class eCharOverDriveLevel { public const int None = 0, Level_1 = 1; }
public enum eOverDriveLevel { NO_OVERDRIVE }
public enum eSpecialSubType { GACHAPOOL = -1 }
public enum eEllaRexRwdID { NONE }
public enum eItemSponsoredCategory { NONE, MT_DEW }
public enum eLootState { NONE = -1, GACHA, GACHA_SHARDS, INVENTORY, STASH }
public enum eLootGachaState { NONE, LIST, CLAIM }
public enum eItemsState { NONE, HEAL_REVIVE, BOOST }
public enum eFilterRankUpItemType { ITEM = 100 }
public enum eFilterSkillMaterialItemType { ITEM = 101 }
public enum eFilterClassType { NONE }
public enum eItemTimerType { NONE, VISIBILITY, PRICE_DISCOUNT, QUANTITY_BONUS }
public enum eCurrencyType { NONE = -1, PVE_EVENT_CURRENCY, PREMIUM_CURRENCY, PVP_EVENT_CURRENCY, ALLI_CURRENCY, GOLD = PVE_EVENT_CURRENCY, CASH = PREMIUM_CURRENCY, DIAMOND = PREMIUM_CURRENCY }
public enum eBoostsPackContentType { NORMAL, XP }
public enum eRewardItemOptionType { REWARD_ITEM, REWARD_POOL }
public enum eStoryModeRewardType { DIFFICULTY, FIGHT_100, CHEST, WC_BELT_STORY_FIGHT_BONUS }
public enum RewardType { TournamentReward }
public enum eQuestTaskTypes { FIGHT_WIN_AGAINST_OPP, FIGHT_WIN_FIGHT_TYPE, CHAR_LVL_UP, CHAR_RANK_UP, OPEN_LOOTCASE, USE_ITEM, OVERDRIVE_CHAR, GIFT_ITEM, EPISODE_COMPLETION, PERFORM_SPECIALS, INFLICT_DAMAGE }
public enum eMessageType { RIVAL_WIN_PRE_MSG, RIVAL_WIN_POST_MSG, RIVAL_LOSE_PRE_MSG, RIVAL_LOSE_POST_MSG }
public enum ePlayerSpendingType { NPU, PU }
public enum ePVPRewardsType { PVP_1v1_Rewards, PVP_Tag_Rewards }
public enum eRivalsGroup { PHOENIX, ROYALCOBRA, NONE }
public enum eRequestFilter { LEVEL, XP, TOTAL_LOYALTY }
public enum ePlayerTeamType { NONE, RAW_VS_SMACKDOWN, ICONS_VS_FREE_AGENTS }
public enum eLoginType { None, Facebook }
public enum ePurchaseType { Consumable, Subscription }
public enum BundlePurchaseType { CONSUMABLE, SUBSCRIPTION }
public enum eIAPPurchaseType { CONSUMABLE, NON_INHOUSE_SUBSCRIPTION }
public enum eCountryTier { TIER_1, TIER_2, TIER_3 }
public enum ePlaylistEndState { Stop, Loop, PlayNext }
public enum ePlaylistRestartState { Restart, Continue }
