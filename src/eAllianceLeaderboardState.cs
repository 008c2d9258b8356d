/*
 * Leaderboard scope; NONE is -1, ALLIANCE is 0, GLOBAL is 1.
 */
using UnityEngine;

public enum eAllianceLeaderboardState
{
    NONE = -1,
    ALLIANCE,
    GLOBAL
}
