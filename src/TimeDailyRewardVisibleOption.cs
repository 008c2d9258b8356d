/// <summary>
/// Visibility option for daily rewards: weekly, monthly, or both together.
/// </summary>
public enum TimeDailyRewardVisibleOption
{
    WEEKLY,
    MONTHLY,
    BOTH
}
