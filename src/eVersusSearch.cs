/*
 * Four search kinds from NORMAL = 0 to SEARCH = 3.
 */
using UnityEngine;

public enum eVersusSearch
{
    NORMAL = 0,
    QUICKMATCH,
    MEMBERS,
    SEARCH
}
