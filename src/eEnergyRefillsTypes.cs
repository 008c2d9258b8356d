/// <summary>
/// Two refill kinds, units at 0 and max at 1; LAST is 2, their count.
/// </summary>
public enum eEnergyRefillsTypes
{
    ENERGY_REFILLS_UNITS    = 0,
    ENERGY_REFILLS_MAX,
    LAST
};
