/// <summary>
/// How a server variable update is applied: ELO, plain set, or increment.
/// </summary>
public enum ServerVariableUpdateType {
	ELO,
	Set,
	Increment
}
