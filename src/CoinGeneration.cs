using System;

/// <summary>
/// A squad's timed income: when the clock reaches CollectedTimeStamp (before the expiry), the
/// coins of one period are generated and OnCoinsGenerated tells the owner by its tag, which then
/// starts the next period.
/// </summary>
public class CoinGeneration
{
    public static Action<string> OnCoinsGenerated;

    public long CollectedTimeStamp;
    public double CoinsPerPeriod;
    public long RateSec;
    public long ExpiryTimeStamp;
    public double GeneratedCoins;

    public void Intiate(long collectedTimeStamp, double coins, long rateSec, long expiryTimeStamp)
    {
        CollectedTimeStamp = collectedTimeStamp;
        CoinsPerPeriod = coins;
        RateSec = rateSec;
        ExpiryTimeStamp = expiryTimeStamp;
    }

    public long TimeRemaining
    {
        get { return Math.Max(0, CollectedTimeStamp - GameManager.TimeInSeconds); }
    }

    /// <summary>
    /// Generates the period's coins once its time has come; true when it did.
    /// </summary>
    public bool Update(string tag)
    {
        long now = GameManager.TimeInSeconds;
        if (CollectedTimeStamp <= 0 || now < CollectedTimeStamp || (ExpiryTimeStamp > 0 && CollectedTimeStamp > ExpiryTimeStamp))
            return false;
        GeneratedCoins += CoinsPerPeriod;
        long due = CollectedTimeStamp;
        CollectedTimeStamp = 0;
        if (OnCoinsGenerated != null) OnCoinsGenerated(tag);
        // Without an owner to start the next period, it follows on from this one.
        if (CollectedTimeStamp == 0 && RateSec > 0) CollectedTimeStamp = due + RateSec;
        return true;
    }

    public void Clear()
    {
        CollectedTimeStamp = 0;
        GeneratedCoins = 0;
    }
}
