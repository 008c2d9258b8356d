/// <summary>
/// Four sides from GENERIC = 0 to FRONT = 3; MAX is 4.
/// </summary>
public enum eRingSides
{
    GENERIC = 0,
    RIGHT,
    LEFT,
    FRONT,
    MAX
}
