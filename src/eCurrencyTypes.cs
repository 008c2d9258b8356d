/// <summary>
/// Two currency kinds, PREMIUM at 1 and GRIND at 2, after NONE at 0; MAX is 3.
/// </summary>
public enum eCurrencyTypes
{
    NONE = 0,
    PREMIUM = 1,
    GRIND = 2,
    MAX
}
