/*
 * Two rivals states, DEFENSE = 0 and OPPONENT = 1; NONE is -1.
 */
using UnityEngine;

public enum eVersusRivalsState 
{
    NONE = -1,

    DEFENSE = 0,
    OPPONENT
}
