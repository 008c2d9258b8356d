/// <summary>
/// How a league's mode is paid for.
/// </summary>
public class RG_LeagueMode
{
    public enum RG_CostType { None, Coin, Gem, Energy }
}
