/// <summary>
/// Each KEY when you access the Action Matrix will let you get an instance of a ActionMatrixConfiguration
/// CONVENTION: Difficulty_State
/// Make sure you add the corresponding enumeration to the
/// "initializeActionMatrixTable" function.
/// </summary>
public enum eAIDecisionMatrix
{
	/// <summary>
	/// Same order as eAICounterMatrix; keep both in step so their values line up.
	/// </summary>
	Normal_Easy,			//Normal Easy
	Normal_Hard,			//Normal Hard
	Aggro_Easy,				//Aggro Easy
	Aggro_Hard,				//Aggro Hard
	Defensive_Easy,			//Defensive Easy
	Defensive_Hard,			//Defensive Hard
	Wild_Easy,				//Wild Easy
	Wild_Hard,				//Wild Hard
	Perfect_Easy,			//Perfect Easy
	Perfect_Hard,			//Perfect Hard
	Test,					//Test
	AI_FTUE_Easy,			//AI_FTUE_Easy
	AI_FTUE_Hard,			//AI_FTUE_Hard
	AI_FTUE_2_Easy,			//AI_FTUE_2_Easy
	AI_FTUE_2_Hard, 		//AI_FTUE_2_Hard
	AI_Class_Brawler,		//AI_Class_Brawler
	AI_Class_Wildcard,		//AI_Class_Wildcard
	AI_Class_Technician,	//AI_Class_Technician
	AI_Class_Powerhouse,	//AI_Class_Powerhouse
	AI_Class_HighFlyer,		//AI_Class_HighFlyer
	AI_Class_Showman,		//AI_Class_Showman
	/// <summary>
	/// MAX equals 21, the number of keys above it, so new keys go before it.
	/// </summary>
	MAX
}
