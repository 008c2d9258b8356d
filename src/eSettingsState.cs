/*
 * Four settings states 0 to 3, with NONE at -1.
 */
using UnityEngine;

public enum eSettingsState
{
    NONE = -1,

    SETTINGS = 0,
    SUPPORT,
    ABOUT,
    HELP
};
