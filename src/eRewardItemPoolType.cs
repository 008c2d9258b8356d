/*
 * Enumerates reward pools in consecutive blocks, with NONE at -1 and each block numbered on from
 * the one before.
 */
using UnityEngine;

public enum eRewardItemPoolType
{
    NONE = -1,

    /// <summary>
    /// Star pools take 0 to 4 and CHARACTER_POOL_HERO is 5, so the level-up block starts at 6.
    /// </summary>
    CHARACTER_POOL_STAR1 = 0,
    CHARACTER_POOL_STAR2,
    CHARACTER_POOL_STAR3,
    CHARACTER_POOL_STAR4,
    CHARACTER_POOL_STAR5,
    CHARACTER_POOL_HERO,
    CHAR_LEVELUP_MATERIAL_POOL_1,
    CHAR_LEVELUP_MATERIAL_POOL_2,
    CHAR_LEVELUP_MATERIAL_POOL_3,
    CHAR_LEVELUP_MATERIAL_POOL_4,
    CHAR_LEVELUP_MATERIAL_POOL_5,
    CHAR_LEVELUP_MATERIAL_POOL_6,
    /// <summary>
    /// Rank-up material pools run 12 to 17 and shard pools 18 to 23.
    /// </summary>
    CHAR_RANKUP_MATERIAL_POOL_1,
    CHAR_RANKUP_MATERIAL_POOL_2,
    CHAR_RANKUP_MATERIAL_POOL_3,
    CHAR_RANKUP_MATERIAL_POOL_4,
    CHAR_RANKUP_MATERIAL_POOL_5,
    CHAR_RANKUP_MATERIAL_POOL_6,
    CHAR_RANKUP_SHARDS_POOL_1,
    CHAR_RANKUP_SHARDS_POOL_2,
    CHAR_RANKUP_SHARDS_POOL_3,
    CHAR_RANKUP_SHARDS_POOL_4,
    CHAR_RANKUP_SHARDS_POOL_5,
    CHAR_RANKUP_SHARDS_POOL_6,
    /// <summary>
    /// Ten currency pools take 24 to 33; the heal, boost and energy blocks follow with eight each,
    /// ending at ENERGY_POOL_8 = 57.
    /// </summary>
    CURRENCY_POOL_1,
    CURRENCY_POOL_2,
    CURRENCY_POOL_3,
    CURRENCY_POOL_4,
    CURRENCY_POOL_5,
    CURRENCY_POOL_6,
    CURRENCY_POOL_7,
    CURRENCY_POOL_8,
    CURRENCY_POOL_9,
    CURRENCY_POOL_10,
    HEAL_REVIVE_KIT_POOL_1,
    HEAL_REVIVE_KIT_POOL_2,
    HEAL_REVIVE_KIT_POOL_3,
    HEAL_REVIVE_KIT_POOL_4,
    HEAL_REVIVE_KIT_POOL_5,
    HEAL_REVIVE_KIT_POOL_6,
    HEAL_REVIVE_KIT_POOL_7,
    HEAL_REVIVE_KIT_POOL_8,
    BOOSTS_POOL_1,
    BOOSTS_POOL_2,
    BOOSTS_POOL_3,
    BOOSTS_POOL_4,
    BOOSTS_POOL_5,
    BOOSTS_POOL_6,
    BOOSTS_POOL_7,
    BOOSTS_POOL_8,
    ENERGY_POOL_1,
    ENERGY_POOL_2,
    ENERGY_POOL_3,
    ENERGY_POOL_4,
    ENERGY_POOL_5,
    ENERGY_POOL_6,
    ENERGY_POOL_7,
    ENERGY_POOL_8
};
