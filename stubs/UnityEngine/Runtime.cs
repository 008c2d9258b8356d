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
		/// <summary>
		/// Each call moves the clock by a fixed frameStep, scaled by timeScale for time and
		/// deltaTime, unlike Unity, whose frame length follows real elapsed time.
		/// </summary>
		internal static void Advance() { m_frame++; m_udt = frameStep; m_dt = frameStep * m_scale; m_time += m_dt; unscaled += m_udt; }
		internal static void Reset() { m_time = m_fixedTime = unscaled = m_levelStart = 0; m_dt = m_udt = 0; m_frame = 0; m_scale = 1f; fixedDeltaTime = 0.02f; }
		public static float time { get { return (float)(inFixed ? m_fixedTime : m_time); } }
		public static double timeAsDouble { get { return m_time; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : m_dt; } }
		public static float unscaledTime { get { return (float)unscaled; } }
		public static float unscaledDeltaTime { get { return m_udt; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return m_scale; } set { m_scale = Math.Max(0f, value); } }
		public static int frameCount { get { return m_frame; } }
		/// <summary>
		/// This returns the simulated unscaled clock rather than wall-clock time since startup, as
		/// Unity does.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaled; } }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }


	public static class Debug
	{
		internal static Action<string> output = s => Console.Out.WriteLine(s);
		/// <summary>
		/// Output goes to standard output on one line, with newlines joined by " | ", and with no
		/// stack trace. Listeners to Application log events get an empty stack trace, unlike Unity,
		/// which supplies one.
		/// </summary>
		static void Write(LogType t, object m)
		{
						string s = m == null ? "Null" : m.ToString();
			string line = (t == LogType.Log ? "" : t == LogType.Warning ? "Warning: " : "Error: ") + s.Replace("\r\n", "\n").TrimEnd('\n').Replace("\n", " | ");
			lock (output) output(line);
			Application.Notify(s, "", t);
		}
		public static void Log(object m) { Write(LogType.Log, m); }
		/// <summary>
		/// The context object is ignored in this stub and in the other overloads that take one.
		/// </summary>
		public static void Log(object m, Object ctx) { Write(LogType.Log, m); }
		public static void LogWarning(object m) { Write(LogType.Warning, m); }
		public static void LogWarning(object m, Object ctx) { Write(LogType.Warning, m); }
		public static void LogError(object m) { Write(LogType.Error, m); }
		public static void LogError(object m, Object ctx) { Write(LogType.Error, m); }
		public static void LogException(Exception e)
		{
			string at = "";
			if (e.StackTrace != null) { string[] fr = e.StackTrace.Split('\n'); if (fr.Length > 0) at = " (" + fr[0].Trim() + ")"; }
			Write(LogType.Exception, e.GetType().Name + ": " + e.Message + at);
		}
		public static void LogException(Exception e, Object ctx) { LogException(e); }
		/// <summary>
		/// Assertions are logged as Error rather than as LogType.Assert, as Unity logs them.
		/// </summary>
		public static void LogAssertion(object m) { Write(LogType.Error, "Assertion: " + m); }
		public static void Assert(bool c) { if (!c) LogAssertion("failed"); }
		public static void Assert(bool c, object m) { if (!c) LogAssertion(m); }
		public static void Assert(bool c, string m) { if (!c) LogAssertion(m); }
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
		internal void Finish() { m_done = true; m_progress = 1f; Action<AsyncOperation> c = m_completed; m_completed = null; if (c != null) World.Safe(() => c(this)); }
	}
	public class ResourceRequest : AsyncOperation { internal Object m_asset; public Object asset { get { return m_asset; } } }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public struct Resolution { public int width, height, refreshRate; public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; } }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;
		public static event Action<bool> focusChanged;
		[ThreadStatic] static bool notifying;
		internal static void Notify(string m, string st, LogType t) { if (notifying) return; notifying = true; try { logMessageReceived?.Invoke(m, st, t); logMessageReceivedThreaded?.Invoke(m, st, t); } catch (Exception) { } finally { notifying = false; } }
		internal static void FireQuitting() { World.Safe(() => quitting?.Invoke()); }
		internal static void FireFocus(bool f) { World.Safe(() => focusChanged?.Invoke(f)); }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.company.game";
		static string m_data;
		public static string persistentDataPath
		{
			get
			{
				// The path comes from the GAME_DATA_DIR environment variable, or from a ".data"
				// folder under the working directory, instead of Unity's per-platform location.
				if (m_data == null) { string e = Environment.GetEnvironmentVariable("GAME_DATA_DIR"); m_data = Path.GetFullPath(string.IsNullOrEmpty(e) ? ".data" : e); }
				Directory.CreateDirectory(m_data); return m_data;
			}
		}
		internal static void ResetPaths() { m_data = null; }
		public static string dataPath { get { return Resources.Root ?? AppContext.BaseDirectory; } }
		/// <summary>
		/// The stub only logs the URL and opens nothing.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Host.quitRequested = true; }
		/// <summary>
		/// The exit code is ignored. Quitting only sets a flag for the host to read.
		/// </summary>
		public static void Quit(int code) { Host.quitRequested = true; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 30 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		/// <summary>
		/// The refresh rate argument is ignored in this stub.
		/// </summary>
		public static void SetResolution(int w, int h, bool full, int hz) { SetResolution(w, h, full); }
		internal static void Reset() { width = 1920; height = 1080; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Headless"; } }
		public static int systemMemorySize { get { return 4096; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 3.0 (headless)"; } }
		public static int supportsStencil { get { return 1; } }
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
		public static void SetString(string k, string v) { D[k] = v ?? ""; }
		public static int GetInt(string k, int def = 0) { object v; return D.TryGetValue(k, out v) && v is int i ? i : def; }
		public static float GetFloat(string k, float def = 0f) { object v; return D.TryGetValue(k, out v) && v is float f ? f : def; }
		public static string GetString(string k, string def = "") { object v; return D.TryGetValue(k, out v) && v is string s ? s : def; }
		public static bool HasKey(string k) { return D.ContainsKey(k); }
		public static void DeleteKey(string k) { D.Remove(k); }
		public static void DeleteAll() { D.Clear(); }
		/// <summary>
		/// Prefs reach the file only when Save is called, and only if they were loaded first. Unity
		/// also saves on quit.
		/// </summary>
		public static void Save() { if (d == null) return; File.WriteAllText(FilePath, JsonConvert.SerializeObject(d, Formatting.Indented)); }
	}


	public static class Input
	{
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127 }



	public static class QualitySettings
	{
		public static bool softVegetation { get; set; }
		public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
		static int level = 2;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int l) { level = l; }
		public static void SetQualityLevel(int l, bool b) { level = l; }
	}
}
