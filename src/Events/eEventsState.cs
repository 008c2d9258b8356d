/*
 * Selection states for the events flow, numbered 0 to 5, with LOCKED at -1 and NONE at -2.
 */
using UnityEngine;

namespace Events
{
    public enum eEventsState
    {
        NONE = -2,
        LOCKED = -1,
        EVENTS = 0,
        SELECT_EPISODE = 1,
        SELECT_NODE = 2,
        SELECT_TEAM = 3,
        SELECT_SQUAD = 4,
        SELECT_BATTLEGROUP = 5
    };
}
