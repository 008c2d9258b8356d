/*
 * Six stat groups of three levels each, Health1 = 0 to Block3 = 17; None is -1.
 */
using UnityEngine;

public enum eSynergyID
{
    None = -1,

    Health1 = 0,
    Health2,
    Health3,
    Damage1,
    Damage2,
    Damage3,
    CriticalPerc1,
    CriticalPerc2,
    CriticalPerc3,
    CriticalDam1,
    CriticalDam2,
    CriticalDam3,
    Energy1,
    Energy2,
    Energy3,
    Block1,
    Block2,
    Block3
}
