/// <summary>
/// Arena kinds; NONE is -1, so RAW is 0 and MAX is 8.
/// </summary>
public enum eArenaType
{
	NONE = -1,
	RAW,
	SMACKDOWN,
	MAYHEM,
	DORTEDEX_NETWORK,
	WRESTLEMANIA,
	RETRO,
    HELL,
    HOLIDAY,
    MAX
}
