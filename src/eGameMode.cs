/// <summary>
/// Game modes numbered 1 to 9 explicitly after NONE at 0; PVP_SEASONS then takes 10,
/// ALLIANCE_SEASONS 11 and MAX 12.
/// </summary>
public enum eGameMode
{
    NONE = 0,
    STORY_MODE = 1,
    PVE_EVENT  = 2,
    PVP_DEFENSE = 3,
    PVP_EVENT = 4,
    PVP_RIVAL = 5,
    QUEST = 6,
    ALLIANCE_DEFENSE = 7,
    ALLIANCE_EVENT = 8,
    ALLIANCE_RIVAL = 9,
    PVP_SEASONS,
    ALLIANCE_SEASONS,
    MAX
} ;
