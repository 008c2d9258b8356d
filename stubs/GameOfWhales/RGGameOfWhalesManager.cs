// Stand-in for the GameOfWhales analytics SDK behind the maker's RGGameOfWhalesManager: events are logged and go nowhere; no offers come back.
using System.Collections;
using UnityEngine;

public static class RGGameOfWhalesManager
{
    public static bool IsGameOfWhalesEnable = true;

    public static void SendUserEventData(string key, object value) { Debug.Log("GameOfWhales: " + key + " = " + value); }
    public static void SendUserEventData(IDictionary data) { Debug.Log("GameOfWhales: user data " + data.Count + " values"); }

    public static void Converting(string source, IDictionary items) { Debug.Log("GameOfWhales: converting " + source + " " + items.Count + " items"); }

    public static void Converting(string source, string item, long amount, string from, long fromAmount = 1)
    {
        Debug.Log("GameOfWhales: converting " + source + " " + item + " " + amount + " from " + from + " " + fromAmount);
    }

    public static string GetGoldRange(int gold) { return Range(gold); }
    public static string GetXPLevelRange(int level) { return Range(level); }

    // Buckets by powers of ten: 0-9, 10-99, 100-999 ...
    static string Range(int v)
    {
        int lo = 1;
        while (lo * 10L <= v) lo *= 10;
        return v < 10 ? "0-9" : lo + "-" + (lo * 10L - 1);
    }

    public static void CheckForGOWOffer(object item) { }
}
