/*
 * Battle group status: none (0), in progress, completed, expired, then MAX.
 */
using UnityEngine;

public enum eBattleGroupStatus
{
    NONE = 0,
    IN_PROGRESS,
    COMPLETED,
    EXPIRED,   
    MAX
}
