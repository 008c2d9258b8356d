/// <summary>
/// One of two sides, Left (0) or Right (1), with no neutral value.
/// </summary>
public enum Side {
	Left,
	Right
}
