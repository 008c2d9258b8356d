/// <summary>
/// Input manager type.
/// </summary>
public enum InputManagerType {
	/// <summary>
	/// Values are implicit from zero; reordering changes any stored numbers.
	/// </summary>
	UnityInputManager,
	cInput,
	ControlFreak,
	Custom
}
