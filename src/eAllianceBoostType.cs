/// <summary>
/// Alliance boost kinds; NONE is -1, so ALLIANCE_HP_BOOST starts at 0.
/// </summary>
public enum eAllianceBoostType
{
	NONE = -1,
	ALLIANCE_HP_BOOST,
	ALLIANCE_ATK_BOOST,
	ALLIANCE_SUPER_BOOST,
	ALLIANCE_XP_BOOST,

	MAX
}
