/// <summary>
/// Parry stun is either a fixed value or a block-stun percentage.
/// </summary>
public enum ParryStunType {
	Fixed,
	BlockStunPercentage
}
