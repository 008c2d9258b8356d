/// <summary>
/// Four filter kinds numbered 1 to 4, from CLASS to GENDER, with NONE at 0.
/// </summary>
public enum eFilterType
{
    NONE = 0,
    CLASS = 1,
    TIER = 2,
    TYPE = 3,
    GENDER = 4,
}
