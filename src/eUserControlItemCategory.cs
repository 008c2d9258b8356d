/*
 * Item categories run from CHARACTERS = 1 to GACHA_SOURCE_SINK = 14 after NONE = 0; MAX is 15.
 */
using UnityEngine;

public enum eUserControlItemCategory
{
    NONE = 0,

    CHARACTERS,
    CHAR_LEVELUP_MATERIAL,
    CHAR_RANKUP_MATERIAL,
    CURRENCY,
    HEAL_REVIVE_KIT,
    BOOSTS,
    GACHA,
    GACHA_SHARDS,
    ENERGY_REFILLS,
    ITEM_BUNDLE,
    XP,
    USER_LEVEL,
    CURRENCY_SOURCE_SINK,
    GACHA_SOURCE_SINK,

    MAX
}
