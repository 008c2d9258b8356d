/*
 * Four versus modes from SINGLE = 0 to THREEVTHREE = 3; NONE is -1.
 */
using UnityEngine;

public enum eVersusMode
{
    NONE = -1,

    SINGLE = 0,
    TAG,
    RIVALS,
    THREEVTHREE
}
