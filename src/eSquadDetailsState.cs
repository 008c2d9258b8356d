/*
 * Three squad detail states 0 to 2, with NONE at -1.
 */
using UnityEngine;

public enum eSquadDetailsState
{
    NONE = -1,

    UPGRADE = 0,
    ITEMS,
    OUTFITS
}
