/*
 * Card icon categories; NONE is zero, so an unset field reads as NONE.
 */
using UnityEngine;

public enum eCardIcon
{
    NONE,
    AERIAL,
    HOLD,
    STRIKE,
    THROW,
    WEAPON,
    SMASH,
    KICK,
	CHOKE
}
