/// <summary>
/// Boost kinds; NONE is -1, so HP_BOOST is 0 and MAX is 4.
/// </summary>
public enum eBoostType
{
	NONE = -1,
	HP_BOOST,
	ATK_BOOST,
	SUPER_BOOST,
	XP_BOOST,

	MAX
}
