/*
 * Formats a seconds count as a clock string and sets a colour's alpha.
 */
using System;
using UnityEngine;

public static class ExtensionMethods
{
    public static string SecondsToHHMMSS(this long seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(Math.Max(0L, seconds));
        // Hours are not wrapped at a day, so 90061 gives "25:01:01"; negative counts give
        // "00:00:00".
        return string.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
    }

    public static Color CopyAlpha(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }
}
