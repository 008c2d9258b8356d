/// <summary>
/// Two-valued boolean enum in which TRUE is 0 and FALSE is 1.
/// </summary>
public enum UFEBoolean {
	TRUE,
	FALSE
}
