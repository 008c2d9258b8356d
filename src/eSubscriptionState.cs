/*
 * Three subscription states; INACTIVE is 0 and so is the default value.
 */
using UnityEngine;

public enum eSubscriptionState
{
    INACTIVE = 0,
    COLLECT,
    UPDATE_TIMER
}
