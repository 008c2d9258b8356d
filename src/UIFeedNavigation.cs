/// <summary>
/// Navigation targets for feed items: top-level screens plus store sub-tabs, loot views and game
/// modes; NONE is 0.
/// </summary>
public enum UIFeedNavigation
{
    NONE,
    SUPERSTARS,
    STORY,
    EVENTS,
    LOOT_CASES,
    LOOT_STASH,
    LOOT_ITEMS,
    STORE,
    SETTINGS,
    SOCIAL,
    PVP_MODE,
    ALLIANCE_MODE,
    STORE_GOLD,
    STORE_OFFERS,
    STORE_LOOTCASES,
    STORE_HEAL,
    STORE_REVIVE,
    STORE_BOOST,
    STORE_ENERGY,
    STORE_FEATURED,
    STORE_HEAL_TEAM,
    STORE_REVIVE_TEAM,
    LOOT_GACHA,
    GET_MORE_GAMES
}
