// Stand-in for Unity's runtime services: Time (game clock), Debug (stdout), coroutine yields, Application, Screen, SystemInfo, Input, PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static double m_time, m_fixedTime, unscaled, m_levelStart;
		internal static float m_dt, m_udt;
		internal static bool inFixed;
		internal static int m_frame;
		static float m_scale = 1f;
		internal static float frameStep = 1f / 30f;
		internal static void Advance() { m_frame++; m_udt = frameStep; m_dt = frameStep * m_scale; m_time += m_dt; unscaled += m_udt; }
		internal static void Reset() { m_time = m_fixedTime = unscaled = m_levelStart = 0; m_dt = m_udt = 0; m_frame = 0; m_scale = 1f; fixedDeltaTime = 0.02f; }
		public static float time { get { return (float)(inFixed ? m_fixedTime : m_time); } }
		public static double timeAsDouble { get { return m_time; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : m_dt; } }
		public static float unscaledTime { get { return (float)unscaled; } }
		public static double unscaledTimeAsDouble { get { return unscaled; } }
		public static float unscaledDeltaTime { get { return m_udt; } }
		public static float smoothDeltaTime { get { return m_dt; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
		public static float fixedTime { get { return (float)m_fixedTime; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get { return m_scale; } set { m_scale = Math.Max(0f, value); } }
		public static int frameCount { get { return m_frame; } }
		public static int renderedFrameCount { get { return m_frame; } }
		public static float realtimeSinceStartup { get { return (float)unscaled; } }
		public static double realtimeSinceStartupAsDouble { get { return unscaled; } }
		public static float timeSinceLevelLoad { get { return (float)(m_time - m_levelStart); } }
		public static int captureFramerate { get; set; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public interface ILogger { bool logEnabled { get; set; } void Log(object m); void LogError(string tag, object m); }
	class StdLogger : ILogger { public bool logEnabled { get; set; } = true; public void Log(object m) { Debug.Log(m); } public void LogError(string tag, object m) { Debug.LogError(tag + ": " + m); } }

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static bool developerConsoleVisible { get; set; }
		public static ILogger unityLogger { get; } = new StdLogger();
		public static ILogger logger { get { return unityLogger; } }
		internal static Action<string> output = s => Console.Out.WriteLine(s);
		static void Write(LogType t, object m)
		{
			if (!unityLogger.logEnabled) return;
			string s = m == null ? "Null" : m.ToString();
			string line = (t == LogType.Log ? "" : t == LogType.Warning ? "Warning: " : "Error: ") + s.Replace("\r\n", "\n").TrimEnd('\n').Replace("\n", " | ");
			lock (unityLogger) output(line);
			Application.Notify(s, "", t);
		}
		public static void Log(object m) { Write(LogType.Log, m); }
		public static void Log(object m, Object ctx) { Write(LogType.Log, m); }
		public static void LogFormat(string f, params object[] a) { Write(LogType.Log, string.Format(f, a)); }
		public static void LogFormat(Object ctx, string f, params object[] a) { Write(LogType.Log, string.Format(f, a)); }
		public static void LogWarning(object m) { Write(LogType.Warning, m); }
		public static void LogWarning(object m, Object ctx) { Write(LogType.Warning, m); }
		public static void LogWarningFormat(string f, params object[] a) { Write(LogType.Warning, string.Format(f, a)); }
		public static void LogWarningFormat(Object ctx, string f, params object[] a) { Write(LogType.Warning, string.Format(f, a)); }
		public static void LogError(object m) { Write(LogType.Error, m); }
		public static void LogError(object m, Object ctx) { Write(LogType.Error, m); }
		public static void LogErrorFormat(string f, params object[] a) { Write(LogType.Error, string.Format(f, a)); }
		public static void LogErrorFormat(Object ctx, string f, params object[] a) { Write(LogType.Error, string.Format(f, a)); }
		public static void LogException(Exception e)
		{
			string at = "";
			if (e.StackTrace != null) { string[] fr = e.StackTrace.Split('\n'); if (fr.Length > 0) at = " (" + fr[0].Trim() + ")"; }
			Write(LogType.Exception, e.GetType().Name + ": " + e.Message + at);
		}
		public static void LogException(Exception e, Object ctx) { LogException(e); }
		public static void LogAssertion(object m) { Write(LogType.Error, "Assertion: " + m); }
		public static void Assert(bool c) { if (!c) LogAssertion("failed"); }
		public static void Assert(bool c, object m) { if (!c) LogAssertion(m); }
		public static void Assert(bool c, string m) { if (!c) LogAssertion(m); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float d = 0, bool t = true) { }
		public static void DrawRay(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 a, Vector3 b, Color c, float d = 0, bool t = true) { }
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float s) { m_Seconds = s; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner; internal IEnumerator root; internal string method;
		internal Stack<IEnumerator> st = new Stack<IEnumerator>();
		internal int kind, frame; internal double until; internal object wait; internal bool done;
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime { get; set; }
		double end = -1;
		public WaitForSecondsRealtime(float t) { waitTime = t; }
		public override bool keepWaiting { get { if (end < 0) end = Time.unscaled + waitTime; if (Time.unscaled < end) return true; end = -1; return false; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction { Func<bool> f; public WaitUntil(Func<bool> p) { f = p; } public override bool keepWaiting { get { return !f(); } } }
	public sealed class WaitWhile : CustomYieldInstruction { Func<bool> f; public WaitWhile(Func<bool> p) { f = p; } public override bool keepWaiting { get { return f(); } } }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done; internal float m_progress;
		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : m_progress; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed { add { if (m_done) value(this); else m_completed += value; } remove { m_completed -= value; } }
		Action<AsyncOperation> m_completed;
		internal void Finish() { m_done = true; m_progress = 1f; Action<AsyncOperation> c = m_completed; m_completed = null; if (c != null) c(this); }
	}
	public class ResourceRequest : AsyncOperation { internal Object m_asset; public Object asset { get { return m_asset; } } }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ThreadPriority { Low, BelowNormal, Normal, High = 4 }
	public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
	public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }
	public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }

	public struct Resolution { public int width, height, refreshRate; public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; } }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public delegate void LowMemoryCallback();
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event LowMemoryCallback lowMemory;
		public static event Action quitting;
		public static event Func<bool> wantsToQuit;
		public static event Action<bool> focusChanged;
		public static event Action<string> deepLinkActivated;
		[ThreadStatic] static bool notifying;
		internal static void Notify(string m, string st, LogType t) { if (notifying) return; notifying = true; try { logMessageReceived?.Invoke(m, st, t); logMessageReceivedThreaded?.Invoke(m, st, t); } catch (Exception) { } finally { notifying = false; } }
		internal static void FireQuitting() { quitting?.Invoke(); }
		internal static void FireFocus(bool f) { focusChanged?.Invoke(f); }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isConsolePlatform { get { return false; } }
		public static bool isFocused { get { return true; } }
		public static bool isBatchMode { get { return true; } }
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.company.game";
		public static string bundleIdentifier { get { return identifier; } }
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "Company";
		public static string unityVersion { get { return "2019.4.0f1"; } }
		public static string buildGUID { get { return "00000000000000000000000000000000"; } }
		public static string cloudProjectId { get { return ""; } }
		public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.Store; } }
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		static string m_data;
		public static string persistentDataPath
		{
			get
			{
				if (m_data == null) { string e = Environment.GetEnvironmentVariable("GAME_DATA_DIR"); m_data = Path.GetFullPath(string.IsNullOrEmpty(e) ? ".data" : e); }
				Directory.CreateDirectory(m_data); return m_data;
			}
		}
		internal static void ResetPaths() { m_data = null; }
		public static string dataPath { get { return Resources.Root ?? AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static string temporaryCachePath { get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }
		public static string absoluteURL { get { return ""; } }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Host.quitRequested = true; }
		public static void Quit(int code) { Host.quitRequested = true; }
		public static bool CanStreamedLevelBeLoaded(string n) { return SceneManager.Index(n) >= 0; }
		public static bool CanStreamedLevelBeLoaded(int i) { return i >= 0 && i < SceneManager.sceneCountInBuildSettings; }
		public static bool HasUserAuthorization(UserAuthorization m) { return false; }
		public static AsyncOperation RequestUserAuthorization(UserAuthorization m) { AsyncOperation o = new AsyncOperation(); o.Finish(); return o; }
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback cb) { return false; }
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
		public static void CaptureScreenshot(string f) { }
	}
	public enum UserAuthorization { WebCam = 1, Microphone = 2 }

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static float dpi { get { return 320f; } }
		public static bool fullScreen { get; set; } = true;
		public static FullScreenMode fullScreenMode { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 30 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		public static void SetResolution(int w, int h, bool full, int hz) { SetResolution(w, h, full); }
		public static void SetResolution(int w, int h, FullScreenMode m) { SetResolution(w, h, true); }
		internal static void Reset() { width = 1920; height = 1080; }
	}
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public enum GraphicsDeviceType { OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, Vulkan = 21, Null = 4 }
	public static class SystemInfo
	{
		public const string unsupportedIdentifier = "n/a";
		public static string deviceModel { get { return "Headless"; } }
		public static string deviceName { get { return "headless"; } }
		public static string deviceUniqueIdentifier { get { return "0000headless0000device0000id0000"; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static OperatingSystemFamily operatingSystemFamily { get { return OperatingSystemFamily.Linux; } }
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0 (headless)"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
		public static int graphicsShaderLevel { get { return 35; } }
		public static bool graphicsMultiThreaded { get { return false; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "cpu"; } }
		public static int processorFrequency { get { return 2000; } }
		public static bool supportsStencil { get { return true; } }
		public static int supportedRenderTargetCount { get { return 4; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsShadows { get { return true; } }
		public static bool supportsInstancing { get { return true; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsVibration { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		public static int maxTextureSize { get { return 4096; } }
		public static float batteryLevel { get { return 1f; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat f) { return true; }
		public static bool SupportsTextureFormat(TextureFormat f) { return true; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> d;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		static Dictionary<string, object> D
		{
			get
			{
				if (d != null) return d;
				d = new Dictionary<string, object>();
				try
				{
					if (File.Exists(FilePath))
						foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
							d[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double x ? (object)(float)x : kv.Value?.ToString() ?? "";
				}
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
				return d;
			}
		}
		internal static void Forget() { d = null; }
		public static void SetInt(string k, int v) { D[k] = v; }
		public static void SetFloat(string k, float v) { D[k] = v; }
		public static void SetString(string k, string v) { D[k] = v ?? ""; }
		public static int GetInt(string k, int def = 0) { object v; return D.TryGetValue(k, out v) && v is int i ? i : def; }
		public static float GetFloat(string k, float def = 0f) { object v; return D.TryGetValue(k, out v) && v is float f ? f : def; }
		public static string GetString(string k, string def = "") { object v; return D.TryGetValue(k, out v) && v is string s ? s : def; }
		public static bool HasKey(string k) { return D.ContainsKey(k); }
		public static void DeleteKey(string k) { D.Remove(k); }
		public static void DeleteAll() { D.Clear(); }
		public static void Save() { if (d == null) return; File.WriteAllText(FilePath, JsonConvert.SerializeObject(d, Formatting.Indented)); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum TouchType { Direct, Indirect, Stylus }
	public struct Touch
	{
		public int fingerId; public Vector2 position, deltaPosition, rawPosition; public float deltaTime, pressure; public int tapCount; public TouchPhase phase; public TouchType type;
	}
	public enum IMECompositionMode { Auto, On, Off }
	public struct AccelerationEvent { public Vector3 acceleration; public float deltaTime; }
	public class Gyroscope { public bool enabled { get; set; } public Quaternion attitude { get { return Quaternion.identity; } } public Vector3 gravity { get { return Vector3.down; } } }
	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }
	public struct LocationInfo { public float latitude, longitude, altitude, horizontalAccuracy, verticalAccuracy; public double timestamp; }
	public class LocationService
	{
		public bool isEnabledByUser { get { return false; } }
		public LocationServiceStatus status { get { return LocationServiceStatus.Stopped; } }
		public LocationInfo lastData { get { return new LocationInfo(); } }
		public void Start() { } public void Start(float a) { } public void Start(float a, float b) { } public void Stop() { }
	}
	public class Compass { public bool enabled { get; set; } public float trueHeading { get { return 0; } } public float magneticHeading { get { return 0; } } }

	public static class Input
	{
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return false; }
		public static bool GetKey(string k) { return false; }
		public static bool GetKeyDown(string k) { return false; }
		public static bool GetKeyUp(string k) { return false; }
		public static bool GetButton(string b) { return false; }
		public static bool GetButtonDown(string b) { return false; }
		public static bool GetButtonUp(string b) { return false; }
		public static float GetAxis(string a) { return 0f; }
		public static float GetAxisRaw(string a) { return 0f; }
		public static bool GetMouseButton(int b) { return false; }
		public static bool GetMouseButtonDown(int b) { return false; }
		public static bool GetMouseButtonUp(int b) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static bool mousePresent { get { return false; } }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int i) { return new Touch(); }
		public static bool touchSupported { get { return false; } }
		public static bool multiTouchEnabled { get; set; }
		public static bool simulateMouseWithTouches { get; set; }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static int accelerationEventCount { get { return 0; } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
		public static string inputString { get { return ""; } }
		public static string compositionString { get { return ""; } }
		public static IMECompositionMode imeCompositionMode { get; set; }
		public static Vector2 compositionCursorPos { get; set; }
		public static bool imeIsSelected { get { return false; } }
		public static Gyroscope gyro { get; } = new Gyroscope();
		public static LocationService location { get; } = new LocationService();
		public static Compass compass { get; } = new Compass();
		public static void ResetInputAxes() { }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Colon = 58, Semicolon = 59, Equals = 61, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, LeftCommand = 310, LeftWindows = 311,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
	}

	public static class Handheld
	{
		public static void Vibrate() { }
		public static bool use32BitDisplayBuffer { get; set; }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
		public static void PlayFullScreenMovie(string p, Color c = default(Color), FullScreenMovieControlMode m = FullScreenMovieControlMode.Full) { }
	}
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public sealed class TouchScreenKeyboard
	{
		public string text { get; set; } = "";
		public bool active { get; set; }
		public bool done { get { return true; } }
		public bool wasCanceled { get { return false; } }
		public Status status { get { return Status.Done; } }
		public static bool hideInput { get; set; }
		public static bool isSupported { get { return false; } }
		public static bool visible { get { return false; } }
		public static Rect area { get { return new Rect(); } }
		public int characterLimit { get; set; }
		public static TouchScreenKeyboard Open(string t, TouchScreenKeyboardType k = TouchScreenKeyboardType.Default, bool a = true, bool m = false, bool s = false, bool al = false, string p = "", int l = 0) { return new TouchScreenKeyboard { text = t ?? "" }; }
		public enum Status { Visible, Done, Canceled, LostFocus }
	}
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, NintendoNetworkAccount, Social, Search }

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static float shadowDistance { get; set; }
		public static float lodBias { get; set; } = 1;
		public static int maximumLODLevel { get; set; }
		public static int masterTextureLimit { get; set; }
		public static int pixelLightCount { get; set; }
		public static bool softVegetation { get; set; }
		public static bool softParticles { get; set; }
		public static bool realtimeReflectionProbes { get; set; }
		public static bool billboardsFaceCameraPosition { get; set; }
		public static ShadowQuality shadows { get; set; }
		public static ShadowResolution shadowResolution { get; set; }
		public static int shadowCascades { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; }
		public static BlendWeights blendWeights { get; set; }
		public static SkinWeights skinWeights { get; set; }
		public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
		static int level = 2;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int l) { level = l; }
		public static void SetQualityLevel(int l, bool b) { level = l; }
		public static void IncreaseLevel(bool b = false) { level++; }
		public static void DecreaseLevel(bool b = false) { level--; }
	}
	public enum ShadowQuality { Disable, HardOnly, All }
	public enum ShadowResolution { Low, Medium, High, VeryHigh }
	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
	public enum SkinWeights { OneBone = 1, TwoBones = 2, FourBones = 4, Unlimited = 255 }
}
