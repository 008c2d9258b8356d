/*
 * Five play stages from ALL = 0 to MODIFIERS_AND_WEAPONS = 4.
 */
using UnityEngine;

public enum eVOPlayStages
{
    ALL = 0,
    NORMAL,
    MODIFIERS,
    WEAPONS,
    MODIFIERS_AND_WEAPONS
}
