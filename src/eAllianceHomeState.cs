/*
 * Alliance home tabs; NONE is -1, so INFO is 0 through TREASURY 4.
 */
using UnityEngine;

public enum eAllianceHomeState
{
    NONE = -1,
    INFO,
    MEMBERS,
    CHAT,
    EVENTS,
    TREASURY
}
