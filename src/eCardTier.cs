/*
 * Card tiers with NONE as zero; MAX, placed last, counts the values before it.
 */
using UnityEngine;

public enum eCardTier
{
	NONE,
	BASIC,
	SP_CHARGE,
	SP_SHARED,
	SP_SIGNATURE,
	SP_SUPER,
	TAG_TRANSITION,
	AUTO_MOVE,

	MAX
}
