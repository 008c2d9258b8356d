/// <summary>
/// Visibility option for timed gacha: hourly, daily, or both together.
/// </summary>
public enum TimeGachaVisibleOption
{
    HOURLY,
    DAILY,
    BOTH
}
