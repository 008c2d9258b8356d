/// <summary>
/// Five eligibility criteria numbered 0 to 4, such as rarity and color, with NONE at -1.
/// </summary>
public enum eEligibilityType
{
    NONE        = -1,
    RARITY      = 0,
    COLOR       = 1,
    SHOWTYPE    = 2,
    OVERDRIVE   = 3,
    CHARACTERS  = 4,
}
