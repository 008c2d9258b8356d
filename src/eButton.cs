/*
 * Lists button values; MAX, placed last, equals the number of values before it.
 */
using UnityEngine;

public enum eButton
{
	RIGHT_SWIPE,
	TAP,
	MOVE_1,
	MOVE_2,
	MOVE_3,
	CHARGE,
	DUMMY_1,
	BLOCK,
	DASH_BACK,
	DASH_FORWARD,
	RIGHT_SWIPE_FAR,
	DASH_FORWARD_FAR,
	TAUNT,
	TAG,

	MAX
}
