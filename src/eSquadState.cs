/*
 * ALL follows NONE = -1, so it is 0; INACTIVE is 6.
 */
using UnityEngine;

public enum eSquadState
{
    NONE = -1,

    ALL,
    INFO,
    INFO_TAG,
    SELECT,
    DEFENSE,
    HIDDEN,
    INACTIVE,
};
