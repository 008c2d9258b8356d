/*
 * Store display modes 0 to 2, with NONE at -1.
 */
using UnityEngine;

public enum eStoreDisplay
{
    NONE = -1,

    ITEMS = 0,
    IAP,
    ALL,
};
