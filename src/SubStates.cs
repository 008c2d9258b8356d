/// <summary>
/// Sub-states within a stance: resting, moving forward or back, blocking, stunned.
/// </summary>
public enum SubStates {
	Resting,
	MovingForward,
	MovingBack,
	Blocking,
	Stunned
}
