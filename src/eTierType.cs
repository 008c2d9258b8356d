using UnityEngine;

/// <summary>
/// TIER_1 to TIER_5 equal 1 to 5; NONE is 0, MAX 6.
/// </summary>
public enum eTierType
{
    NONE = 0,

    TIER_1,
    TIER_2,
    TIER_3,
    TIER_4,
    TIER_5,

    MAX
}
