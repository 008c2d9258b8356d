/// <summary>
/// Three explicitly numbered character categories: EASY 0, MEDIUM 1 and HARD 2.
/// </summary>
public enum eCharacterCategory
{
    EASY = 0,
    MEDIUM = 1,
    HARD = 2
}
