/*
 * Alliance join screen modes; NONE is -1, JOIN is 0, CREATE 1.
 */
using UnityEngine;

public enum eAllianceJoinState
{
    NONE = -1,
    JOIN,
    CREATE    
}
