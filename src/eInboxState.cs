/// <summary>
/// Inbox views: LIST at 0 and MESSAGE at 1, with NONE at -1.
/// </summary>
public enum eInboxState
{
	NONE = -1,
	LIST,
	MESSAGE
};
