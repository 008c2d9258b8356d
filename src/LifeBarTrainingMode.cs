/// <summary>
/// Sets the training modes for the life bars.
/// </summary>
public enum LifeBarTrainingMode {
	/// <summary>
	/// The health and super meters restore themselves if not damaged.
	/// </summary>
	Refill,
	
	/// <summary>
	/// The health and super meters are always full.
	/// </summary>
	Infinite,
	
	/// <summary>
	/// The health and super meters act normally.
	/// </summary>
	Normal
}
