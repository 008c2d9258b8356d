/// <summary>
/// Returns the int it is given as a long, unchanged.
/// </summary>
public static class ScoreTracker
{
    public static long hsn(int value) { return value; }
}
