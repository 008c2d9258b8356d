/*
 * Two serializable rope controller kinds, 0 and 1, plus MAX at 2.
 */
using UnityEngine;

[System.Serializable]
public enum eRopeControllerType
{
    ROPES_DEFAULT = 0,
    ROPES_DENSE,
    MAX
}
