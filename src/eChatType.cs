/*
 * Chat entry kinds numbered 0 to 3, from MESSAGE to ACTIVITY, with NONE at -1.
 */
using UnityEngine;

public enum eChatType
{
    NONE = -1,
    MESSAGE = 0,
    DONATE = 1,
    INVITE = 2,
    ACTIVITY = 3
};
