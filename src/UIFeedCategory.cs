/// <summary>
/// Feed item categories: none, feature, offer, or more games, NONE being 0.
/// </summary>
public enum UIFeedCategory
{
    NONE,
    FEATURE,
    OFFER,
    MORE_GAMES
}
