using UnityEngine;

/// <summary>
/// Three training kinds 0 to 2, with LAST at 3 after them.
/// </summary>
public enum eTrainingTypes
{
    BASIC = 0,
    ADVANCED,
    CHAR_COLOR,
    LAST
}
