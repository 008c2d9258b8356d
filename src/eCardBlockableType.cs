/*
 * Classifies cards as UNBLOCKABLE, BLOCKABLE or TAG_TRANSITION; UNBLOCKABLE is the zero default.
 */
using UnityEngine;

public enum  eCardBlockableType
{
	UNBLOCKABLE,   
	BLOCKABLE,     
	TAG_TRANSITION
}
