/*
 * Five story states from MODES = 0 to SELECT_SQUAD = 4; NONE is -1.
 */
using UnityEngine;

public enum eStoryState
{
    NONE = -1,

    MODES = 0,
    SELECT_EPISODE,
    SELECT_NODE,
    SELECT_TEAM,
    SELECT_SQUAD
}
