/*
 * Thirteen tutorial steps from GAMEPLAY_1 = 0 to ALLIANCE_1 = 12; NONE is -1 and MAX 13.
 */
using UnityEngine;

public enum eTutorial
{
    NONE = -1,

    GAMEPLAY_1 = 0,
    LOOT_1,
    STORY_1,
    GAMEPLAY_2,
    STORY_2,
    GAMEPLAY_3,
    UPGRADE_1,
    HEAL_1,
    REVIVE_1,
    TEAM_1,
    EVENTS_1,
    VERSUS_1,
    ALLIANCE_1,

    MAX
}
