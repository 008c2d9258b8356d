/// <summary>
/// Character stances: standing, crouching, three jump directions, and down.
/// </summary>
public enum PossibleStates {
	Stand,
	Crouch,
	StraightJump,
	ForwardJump,
	BackJump,
	Down
}
