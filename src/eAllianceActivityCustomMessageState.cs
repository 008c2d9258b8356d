/*
 * Alliance activity message states: none (0), joined battle group, fight start, fight end.
 */
using UnityEngine;

public enum eAllianceActivityCustomMessageState
{
    NONE = 0,
    JOINED_BATTLE_GROUP,
    FIGHT_START,
    FIGHT_END,
    MAX
}
