/// <summary>
/// Three energy modes with implicit numbers 0 to 2; MAX is 3, their count.
/// </summary>
public enum eEnergyMode
{
    DEFAULT,
    ALLIANCE_EVENTS,
    ALLIANCE_WAR,
    MAX
}
