/// <summary>
/// AI counter profiles, mostly style_difficulty pairs then class entries; MAX is 21, the number of
/// members before it.
/// </summary>
public enum eAICounterMatrix
{
	Normal_Easy,
	Normal_Hard,
	Aggro_Easy,
	Aggro_Hard,
	Defensive_Easy,
	Defensive_Hard,
	Wild_Easy,
	Wild_Hard,
	Perfect_Easy,
	Perfect_Hard,
	Test,
	AI_FTUE_Easy,
	AI_FTUE_Hard,
	AI_FTUE_2_Easy,
	AI_FTUE_2_Hard,
	AI_Class_Brawler,
	AI_Class_Wildcard,
	AI_Class_Technician,
	AI_Class_Powerhouse,
	AI_Class_HighFlyer,
	AI_Class_Showman,
	MAX
}
