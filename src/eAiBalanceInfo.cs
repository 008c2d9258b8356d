/// <summary>
/// Each KEY when you access the Action Matrix will let you get an instance of a ActionMatrixConfiguration
/// CONVENTION: Difficulty_State
/// Make sure you add the corresponding enumeration to the
/// "initializeActionMatrixTable" function.
/// </summary>
public enum eAiBalanceInfo
{
	NONE,
	/// <summary>
	/// Because NONE is zero, B-prefixed values match their number, e.g. B8_Perfect is 8.
	/// </summary>
	B1_Normal,				// Normal
	B2_Aggro,				// Aggro
	B3_Defensive,			// Defensive
	B4_Wild,				// Wild
	B5_TEST,				// Teste
	B6_FTUE_1,				// FTUE_1
	B7_FTUE_2,				// FTUE_2
	B8_Perfect,				// Perfect (butter)
	BC_Brawler,
	BC_Wildcard,
	BC_Technician,
	BC_Powerhouse,
	BC_HighFlyer,
	BC_Showman,
	/// <summary>
	/// MAX is 15, one past BC_Showman.
	/// </summary>
	MAX
}
