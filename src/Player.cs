/// <summary>
/// Identifies one of exactly two players, Player1 (0) or Player2 (1).
/// </summary>
public enum Player {
	Player1,
	Player2
}
