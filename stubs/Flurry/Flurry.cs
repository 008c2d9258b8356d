// Stand-in for the Flurry analytics SDK (namespace Analytics): sessions and user ids are only logged.
using UnityEngine;

namespace Analytics
{
    public class Flurry
    {
        public static readonly Flurry Instance = new Flurry();
        public void StartSession(string androidKey, string iosKey) { Debug.Log("Flurry: session started (logged only)"); }
        public void LogUserID(string id) { Debug.Log("Flurry: user " + id); }
    }

    public static class FlurryAndroid { public static void SetLogEnabled(bool on) { } }
    public static class FlurryIOS { public static void SetDebugLogEnabled(bool on) { } }
}
