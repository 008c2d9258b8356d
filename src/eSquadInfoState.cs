/*
 * Four squad info states from SELECT = 0 to UNLOCK = 3; NONE is -1.
 */
using UnityEngine;

public enum eSquadInfoState
{
    NONE = -1,

    SELECT = 0,
    DETAILS,
    LEVELUP,
    UNLOCK
};
