/*
 * Stand-up kinds 1 to 3 after NONE = 0; MAX is 4.
 */
using UnityEngine;

public enum eStandUpType
{
    NONE = 0,
    IsStanding,
    OnGround,
    IsAfterTagReaction,
    
    MAX
}
