/// <summary>
/// Target choice: the character itself (Self) or its opponent (Opponent).
/// </summary>
public enum TargetCharacter {
	Self,
	Opponent
}
