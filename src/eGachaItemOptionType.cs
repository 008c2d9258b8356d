/// <summary>
/// A gacha option is either OPTION_ITEM at 0 or OPTION_POOL at 1.
/// </summary>
public enum eGachaItemOptionType
{
    OPTION_ITEM = 0,
    OPTION_POOL = 1
}
