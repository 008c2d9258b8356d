/// <summary>
/// Five sort keys numbered 0 to 4: level, rank, rating, tier and type.
/// </summary>
public enum eFilterSort
{
    LEVEL = 0,
    RANK = 1,
    RATING = 2,
    TIER = 3,
    TYPE = 4,
}
