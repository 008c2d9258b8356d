/*
 * Two effect types at 0 and 1; None is -1.
 */
using UnityEngine;

public enum eVFXType
{
    None = -1,

    PartBreakVFX = 0,
    HitVFX
}
