/*
 * Three social states from INBOX = 0 to CHAT = 2; NONE is -1.
 */
using UnityEngine;

public enum eSocialState
{
    NONE = -1,

    INBOX = 0,
    QUEST,
    CHAT
}
