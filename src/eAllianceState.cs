/*
 * Alliance screen states; NONE is -2, so LOCKED is -1 and JOIN 0.
 */
using UnityEngine;

public enum eAllianceState
{
    NONE = -2,
    LOCKED,
    JOIN,
    HOME,
    VERSUS,
    EVENTS
}
