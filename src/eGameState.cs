/// <summary>
/// Six top-level game states with implicit numbers, from NULL at 0 to GAME at 5.
/// </summary>
public enum eGameState
{
	NULL,
	LOAD,
	INTRO,
	INITIALIZATION,
	MENU,
	GAME
} ;
