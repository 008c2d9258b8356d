/// <summary>
/// Phases of a jump from takeoff through landing, plus Any and Other.
/// </summary>
public enum JumpArc {
	Any,
	TakeOff, 
	Jumping, 
	Top, 
	Falling, 
	Landing,
	Other
}
