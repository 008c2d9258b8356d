// Stand-in for the maker's SDK core (ZalreLia): analytics that only log, plug-in variables read from src/Resources/ZalreLiaSettings.json, and the small native helpers, none of which reaches a host.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ZalreLia.Utilities;

namespace ZalreLia
{
    public static class ZalreLiaManager
    {
        public static void InitializeUtilClasses() { DeviceInfoManager.GetBuildVersion(); }

        public static void SendAnalyticsEvent(string name, string param, string currency = null, string amount = null, string balance = null)
        {
            Debug.Log("Analytics " + name + ": " + param + (currency == null ? "" : " | " + currency + " " + amount + " " + balance));
        }
    }

    public static class PluginsManager
    {
        public static string gameId { get { return Application.identifier; } }
        static Dictionary<string, string> vars;

        public static string GetVariableValue(string key)
        {
            if (vars == null)
            {
                TextAsset t = Resources.Load<TextAsset>("ZalreLiaSettings");
                vars = t == null ? new Dictionary<string, string>() : JsonHelper.DeserializeObject<Dictionary<string, string>>(t.text);
            }
            string v;
            return key != null && vars.TryGetValue(key, out v) ? v : string.Empty;
        }

        public static T GetVariableValue<T>(string key) { return (T)Convert.ChangeType(GetVariableValue(key), typeof(T)); }

        public static string GetFileData(string path)
        {
            TextAsset t = Resources.Load<TextAsset>(Path.ChangeExtension(path, null));
            return t == null ? string.Empty : t.text;
        }

        public static void DeleteZalreLiaData()
        {
            ZalreLia.InboxSystem.InboxSystem.Rewards.Clear();
            ZalreLia.InboxSystem.InboxSystem.Save();
        }

        public static void RegisterRGPushNotification() { ZalreLiaLogs.Log("Push notifications registered (local only)"); }
        public static void DestroyNewsFeedListImages() { }
    }

    public enum ProgressBarPosition { TOP_CENTER, BOTTOM, BOTTOMCENTER }

    public static class RGProgressBar_Circle
    {
        public static bool Shown;
        public static void ShowProgressBar(ProgressBarPosition pos, int size) { Shown = true; }
        public static void HideProgressBar() { Shown = false; }
    }

    public class GameUpdateConfigData { public bool IsVersionChanged; }

    public static class RGGameUpdateManager
    {
        public static GameUpdateConfigData CheckForGameUpdate() { return new GameUpdateConfigData(); }
        public static void OpenAppStore() { ZalreLiaLogs.Log("OpenAppStore: no store on this device"); }
    }

    public static class UnityBGImageManager { public static void HideAndDestroyImage() { } }

    public static class RGQRCodeManager
    {
        public class ServerResponse { public string status, developerData, errorCode; }
        public static void CheckCodeWithServer(string code, string playerId, Action<ServerResponse> cb) { cb(null); }
        public static void CheckQRCodeWithServer(string code, string playerId, Action<ServerResponse> cb) { cb(null); }
    }

    public static class RGTickerSystem
    {
        public static void PostUserDataToServer(string data) { ZalreLiaLogs.Log("Ticker (not sent): " + data); }
    }

    public static class LocalRewardPush { public static void CheckForRewardAvailability() { } }

    public static class RGAnalyticsEvents
    {
        public enum EVENT_TYPE_1 { Quest, PvP_Enter, PvP_Add_Superstar, PvP_Find_Match, PvP_Find_Match_Again, PvP_Fight_Start }
        public enum PvPModeType { _1V1, Tag }
    }
}
