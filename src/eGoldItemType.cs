/// <summary>
/// Twenty gold item kinds whose value equals the number in the name, from GOLD_1 at 1 to GOLD_20 at
/// 20; no member is 0.
/// </summary>
public enum eGoldItemType
{
    GOLD_1 = 1,
    GOLD_2 = 2,
    GOLD_3 = 3,
    GOLD_4 = 4,
    GOLD_5 = 5,
    GOLD_6 = 6,
    GOLD_7 = 7,
    GOLD_8 = 8,
    GOLD_9 = 9,
    GOLD_10 = 10,
    GOLD_11 = 11,
    GOLD_12 = 12,
    GOLD_13 = 13,
    GOLD_14 = 14,
    GOLD_15 = 15,
    GOLD_16 = 16,
    GOLD_17 = 17,
    GOLD_18 = 18,
    GOLD_19 = 19,
    GOLD_20 = 20
};
