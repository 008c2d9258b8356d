/// <summary>
/// HEIGHT_LEVEL_1 is 0, so each level's value is one below its name; MAX is 5.
/// </summary>
public enum eCharacterHeightClass
{
    HEIGHT_LEVEL_1 = 0,
    HEIGHT_LEVEL_2 = 1,
    HEIGHT_LEVEL_3 = 2,
    HEIGHT_LEVEL_4 = 3,
    HEIGHT_LEVEL_5 = 4,
    MAX
};
