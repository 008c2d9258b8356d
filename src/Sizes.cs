/// <summary>
/// Size levels after None, in ascending order: Small, Medium, High.
/// </summary>
public enum Sizes {
	None,
	Small,
	Medium,
	High
}
