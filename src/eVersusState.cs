/*
 * NONE is -2, LOCKED -1, and MODES to SELECT_SQUAD 0 to 7.
 */
using UnityEngine;

public enum eVersusState
{
    NONE = -2,
    LOCKED = -1,

    MODES= 0,
    RIVALS,
    MATCH,
    PROGRESS,
    SELECT_DEFENSE,

    SELECT_NODE,
    SELECT_TEAM,
    SELECT_SQUAD,
}
