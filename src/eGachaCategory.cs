/// <summary>
/// Three explicitly numbered gacha categories: SPECIAL 0, PROMO 1 and TIME_BASED 2.
/// </summary>
public enum eGachaCategory
{
    SPECIAL = 0,
    PROMO = 1 , 
    TIME_BASED = 2,
}
