/*
 * Control statuses BLOCK, UNBLOCK and BYPASS at 1 to 3; NONE is 0.
 */
using UnityEngine;

public enum eUserControlStatus
{
    NONE = 0,

    BLOCK,
    UNBLOCK,
    BYPASS
}
