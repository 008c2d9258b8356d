using UnityEngine;

/// <summary>
/// TIER1 to TIER5 equal 1 to 5; NONE is 0 and DEFAULT is 6.
/// </summary>
public enum eTierOfCountry
{
    NONE = 0,

    TIER1,
    TIER2,
    TIER3,
    TIER4,
    TIER5,

    DEFAULT
}
