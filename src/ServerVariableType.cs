/// <summary>
/// Value types a server variable can hold: float, integer, string, boolean.
/// </summary>
public enum ServerVariableType {
	Float,
	Integer,
	String,
	Boolean
}
