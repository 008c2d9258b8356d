/// <summary>
/// Character classes numbered 1 to 6 after TRANSPERENT at 0; MAX is 7.
/// </summary>
public enum eCharacterColors
{
    TRANSPERENT = 0,
    BRAWLER = 1,
    WILDCARD = 2,
    TECHNICAL = 3,
    POWERHOUSE = 4,
    HIGHFLYER = 5,
    SHOWMAN = 6,

    MAX
}
