/*
 * Six statuses from LOCKED = 0 to INVALID = 5; MAX is 6.
 */
using UnityEngine;

public enum eStatus
{
    LOCKED = 0,
    UNLOCKED,
    ACTIVE,
    COMPLETED,
    INACTIVE,
    INVALID,

    MAX
}
