// Stand-in for the maker's SDK utilities (ZalreLia.Utilities): logs, device info of this host, JSON through Newtonsoft.Json, images, permissions, connectivity and home-screen shortcuts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ZalreLia.Utilities
{
    public static class ZalreLiaLogs
    {
        public static void Log(string msg) { Debug.Log(msg); }
        public static void LogImportant(string msg) { Debug.Log(msg); }
    }

    public static class RG_ExternDeclarations
    {
        public enum LogType { Normal, Error }
        public static void NativeLog(string msg, LogType type) { if (type == LogType.Error) Debug.LogError(msg); else Debug.Log(msg); }
    }

    public enum Plateform { Android, iOS }

    public abstract class DeviceInformation
    {
        protected string deviceCurrentCountry = RegionInfo.CurrentRegion.TwoLetterISORegionName;
        public virtual string GetDeviceUniqueIdentifier() { return Util.GetUnityDeviceID(); }
        public virtual string GetVendorId() { return string.Empty; }
        public virtual string GetDeviceOSVersion() { return Environment.OSVersion.VersionString; }
        public virtual string GetDeviceModel() { return SystemInfo.deviceModel; }
        public virtual string GetDeviceMACId() { return string.Empty; }
        public virtual string GetDeviceMACIdSHA1() { return string.Empty; }
        public virtual string GetDeviceODIN1() { return string.Empty; }
        public virtual string GetDeviceManufacturer() { return string.Empty; }
        public virtual int GetDeviceAPILevel() { return 0; }
        public virtual string GetBuildVersion() { return Application.version; }
        public virtual string GetAdvertiserId() { return string.Empty; }
        public virtual string GetBundleIdentifier() { return Application.identifier; }
        public virtual string GetDeviceCurrentCountry() { return deviceCurrentCountry; }
        public virtual string GetApplicationName() { return Application.identifier; }
        public virtual string GetCPU_ABI1() { return string.Empty; }
        public virtual string GetCPU_ABI2() { return string.Empty; }
        public virtual bool IsBuildPirated() { return false; }
        public virtual Plateform GetPlatform() { return Plateform.Android; }
    }

    public class DeviceInfoAndroid : DeviceInformation { }

    public static class DeviceInfoManager
    {
        static DeviceInformation info;
        static DeviceInformation Info { get { if (info == null) info = new DeviceInfo(); return info; } }
        public static void Initialize(DeviceInformation d) { info = d; }
        public static string GetDeviceUniqueIdentifier() { return Info.GetDeviceUniqueIdentifier(); }
        public static string GetBuildVersion() { return Info.GetBuildVersion(); }
        public static string GetAdvertiserId() { return Info.GetAdvertiserId(); }
    }

    public static class Util
    {
        public static string GetUnityDeviceID()
        {
            using (SHA1 sha = SHA1.Create())
                return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName))).ToLowerInvariant();
        }

        public static object GetObjectFromJson(Dictionary<string, object> dict, string key, object def)
        {
            object v;
            return dict != null && dict.TryGetValue(key, out v) ? v : def;
        }

        public static long GetMilliSeconds(DateTime t) { return (long)(t.ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds; }
    }

    public static class JsonHelper
    {
        public static T DeserializeObject<T>(string s) { return JsonConvert.DeserializeObject<T>(s); }
        public static string SerializeObject(object o) { return JsonConvert.SerializeObject(o); }
    }

    // MiniJSON's shape: objects as Dictionary<string, object>, arrays as List<object>, numbers as long or double.
    public static class Json
    {
        public static object Deserialize(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            try { return Conv(JsonConvert.DeserializeObject<JToken>(s, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })); }
            catch (JsonException) { return null; }
        }

        static object Conv(JToken t)
        {
            if (t is JObject)
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                foreach (KeyValuePair<string, JToken> p in (JObject)t) d[p.Key] = Conv(p.Value);
                return d;
            }
            if (t is JArray)
            {
                List<object> l = new List<object>();
                foreach (JToken x in t) l.Add(Conv(x));
                return l;
            }
            return t == null ? null : ((JValue)t).Value;
        }

        public static string Serialize(object o) { return JsonConvert.SerializeObject(o); }
    }

    public static class RGImageUtil
    {
        // Images are never downloaded: no network. Only those in the game's resources load.
        public static Texture GetImageFromUrl(string url)
        {
            return string.IsNullOrEmpty(url) || url.Contains("://") ? null : Resources.Load<Texture>(url);
        }

        public static void DownloadImagesFromUrl(string url, Action<int> cb) { if (cb != null) cb(0); }
    }

    public class PermissionData
    {
        public string name;
        public bool isGranted;
        public override string ToString() { return name + " granted " + isGranted; }
    }

    public static class AndroidPermissionUtil
    {
        public const string PERMISSION_CAMERA = "android.permission.CAMERA";
        public static HashSet<string> Granted = new HashSet<string>();
        public static Action<bool> onAllRequiredPermissionGrantedCallback;
        public static Action<PermissionData[]> OnPermissionRequestCallback;

        public static bool IsPermissionGranted(string p) { return Granted.Contains(p); }
        public static bool CanAskForPermission(string p) { return true; }

        public static void RequestSelectiveAndroidPermission(string msg1, string msg2, string p, Action<PermissionData[]> cb)
        {
            OnPermissionRequestCallback = cb;
            if (cb != null) cb(new PermissionData[] { new PermissionData { name = p, isGranted = IsPermissionGranted(p) } });
        }

        public static void OpenAppSettings() { ZalreLiaLogs.Log("OpenAppSettings: no settings app on this device"); }

        // The game asks for no dangerous permission at start, so all required ones count as granted.
        public static void AskAndroidPermissionsOnStart()
        {
            if (onAllRequiredPermissionGrantedCallback != null) onAllRequiredPermissionGrantedCallback(true);
        }
    }

    public static class RGInternetConnectionUtil
    {
        public static bool IsInternetConnectionAvailable() { return Application.internetReachability != NetworkReachability.NotReachable; }
        public static void StartMonitoringInternetConnection() { }
        public static void StopMonitoringInternetConnection() { }
    }

    public static class RGNativeShortcutIconUtil
    {
        public static List<string> Icons = new List<string>();
        public static string LaunchValue = string.Empty;
        public static void AddHomeScreenIcon(string title, string desc, string key, string icon) { if (!Icons.Contains(key)) Icons.Add(key); }
        public static string GetShortcutIconLaunchValue() { return LaunchValue; }
        public static void ResetShortcutIconLaunchValue() { LaunchValue = string.Empty; }
    }

    public static class RGCurrencyUtil
    {
        public static double GetPriceInUSD(double price, string currencyCode) { return currencyCode == "USD" ? price : 0d; }
    }
}
