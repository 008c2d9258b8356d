/*
 * Numbers scenes, fixing 0 to 15 explicitly and letting the arena entries continue implicitly.
 */
using UnityEngine;

public enum eScene
{
    SPLASH_SCENE  = 0,
    LOADING_SCENE = 1,
    FIGHT_SCENE   = 2,
    IN_GAME_UI_SCENE = 3,
    RESULT_SCENE  = 4,
    TAG_SELECT_SCENE = 5,
    UPGRADE_SCENE = 6,
    PRE_FIGHT_SCENE = 7,
    MAIN_MENU_SCENE = 8,
    SEASON_SELECT_SCENE = 9,
    EPISODE_SELECT_SCENE = 10,
    NODE_SELECT_SCENE   = 11,
    TEAM_SCENE          = 12,
    PVP_MODES_SCENE     = 13,
    SELECT_CHARACTER_SCENE = 14,
    INTRO_SCENE         = 15,

    //--------------------Arenas-------------------------
    ARENA_1,
    /// <summary>
    /// ARENA_1 follows INTRO_SCENE = 15 and so is 16; this entry is 17, ARENA_9 is 24 and MAX is
    /// 25.
    /// </summary>
    ARENA_2,
    ARENA_3,
    ARENA_4,
    ARENA_5,
    ARENA_6,
    ARENA_7,
    ARENA_8,
    ARENA_9,
    //---------------------------------------------------
    
    MAX   
};
