/// <summary>
/// Clan UI action modes after none: manage, dissolve, donate, join, leave.
/// </summary>
public enum UIClanActionState
{
    none,
    manage,
    dissolve,
    donate,
    join,
    leave
}
