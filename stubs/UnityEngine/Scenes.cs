// Stand-in for Unity's scene loading: scenes are built from the scene table that the start hands in (scene name, the components its roots hold).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene : IEquatable<Scene>
	{
		internal int m_handle;
		public int handle { get { return m_handle; } }
		public string name { get { SceneManager.Info i = SceneManager.Get(m_handle); return i != null ? i.name : null; } }
		/// <summary>
		/// The path is built from the scene name. It is not read from build settings.
		/// </summary>
		public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
		public int buildIndex { get { SceneManager.Info i = SceneManager.Get(m_handle); return i != null ? i.index : -1; } }
		public bool isLoaded { get { SceneManager.Info i = SceneManager.Get(m_handle); return i != null && i.loaded; } }
		public bool isDirty { get { return false; } }
		public int rootCount { get { return GetRootGameObjects().Length; } }
		public bool IsValid() { return SceneManager.Get(m_handle) != null; }
		public GameObject[] GetRootGameObjects() { int h = m_handle; return World.roots.Where(g => !g.dead && g.m_scene.m_handle == h).ToArray(); }
		public void GetRootGameObjects(List<GameObject> l) { l.Clear(); l.AddRange(GetRootGameObjects()); }
		public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
		public bool Equals(Scene o) { return m_handle == o.m_handle; }
		public override bool Equals(object o) { return o is Scene s && s.m_handle == m_handle; }
		public override int GetHashCode() { return m_handle; }
	}

	public static class SceneManager
	{
		internal class Info { public string name; public int index; public bool loaded; }
		class Load { public int index; public LoadSceneMode mode; public AsyncOperation op; public int frame; }
		static readonly List<KeyValuePair<string, string[]>> table = new List<KeyValuePair<string, string[]>>();
		static readonly Dictionary<int, Info> scenes = new Dictionary<int, Info>();
		internal static readonly List<object> pending = new List<object>();
		static int handles = 1, active;
		internal static Scene ddolScene;
		static SceneManager() { Reset(); }
		internal static void Reset()
		{
			scenes.Clear(); pending.Clear(); handles = 1;
			scenes[0] = new Info { name = "Untitled", index = -1, loaded = true }; active = 0;
			ddolScene = new Scene { m_handle = -1 }; scenes[-1] = new Info { name = "DontDestroyOnLoad", index = -1, loaded = true };
		}
		internal static Info Get(int h) { Info i; return scenes.TryGetValue(h, out i) ? i : null; }

		public static void SetSceneTable(params (string name, string[] roots)[] t) { table.Clear(); foreach (var e in t) table.Add(new KeyValuePair<string, string[]>(e.name, e.roots)); }
		internal static bool IsSceneRoot(Type t) { return table.Any(e => e.Value.Any(r => r.Split('+').Any(n => n.Trim() == t.Name))); }
		public static string[] SceneNames { get { return table.Select(e => e.Key).ToArray(); } }
		internal static int Index(string n) { int i = table.FindIndex(e => e.Key == n); if (i < 0 && n != null) i = table.FindIndex(e => n.EndsWith("/" + e.Key) || n.EndsWith("/" + e.Key + ".unity")); return i; }

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;
		public static int sceneCount { get { return scenes.Values.Count(s => s.loaded) - 1; } }
		public static int sceneCountInBuildSettings { get { return table.Count; } }
		public static Scene GetActiveScene() { return new Scene { m_handle = active }; }
		public static bool SetActiveScene(Scene s) { if (!s.isLoaded) return false; Scene old = GetActiveScene(); active = s.m_handle; if (old != s) World.Safe(() => activeSceneChanged?.Invoke(old, s)); return true; }
		public static Scene GetSceneAt(int i) { return new Scene { m_handle = scenes.Where(kv => kv.Value.loaded && kv.Key >= 0).Select(kv => kv.Key).ElementAtOrDefault(i) }; }
		public static Scene GetSceneByName(string n) { foreach (var kv in scenes) if (kv.Key >= 0 && kv.Value.loaded && kv.Value.name == n) return new Scene { m_handle = kv.Key }; return new Scene { m_handle = int.MinValue }; }
		public static Scene GetSceneByBuildIndex(int i) { foreach (var kv in scenes) if (kv.Key >= 0 && kv.Value.loaded && kv.Value.index == i) return new Scene { m_handle = kv.Key }; return new Scene { m_handle = int.MinValue }; }

		public static void LoadScene(string n) { LoadScene(n, LoadSceneMode.Single); }
		public static void LoadScene(string n, LoadSceneMode m) { Queue(Index(n), n, m); }
		public static void LoadScene(int i) { LoadScene(i, LoadSceneMode.Single); }
		public static void LoadScene(int i, LoadSceneMode m) { Queue(i, "#" + i, m); }
		public static AsyncOperation LoadSceneAsync(string n) { return LoadSceneAsync(n, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string n, LoadSceneMode m) { return Queue(Index(n), n, m); }
		public static AsyncOperation LoadSceneAsync(int i) { return LoadSceneAsync(i, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int i, LoadSceneMode m) { return Queue(i, "#" + i, m); }
		public static AsyncOperation UnloadSceneAsync(string n) { return UnloadSceneAsync(GetSceneByName(n)); }
		public static AsyncOperation UnloadSceneAsync(int i) { return UnloadSceneAsync(GetSceneByBuildIndex(i)); }
		/// <summary>
		/// Unloading happens at once, and the returned operation is already done, unlike Unity's
		/// asynchronous unload.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene s) { Unload(s); AsyncOperation o = new AsyncOperation(); o.Finish(); return o; }
		public static bool UnloadScene(string n) { return Unload(GetSceneByName(n)); }
		public static bool UnloadScene(Scene s) { return Unload(s); }

		static AsyncOperation Queue(int i, string n, LoadSceneMode m)
		{
			if (i < 0 || i >= table.Count) { Debug.LogError("Scene '" + n + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."); return null; }
			AsyncOperation op = new AsyncOperation { m_progress = 0f };
			pending.Add(new Load { index = i, mode = m, op = op, frame = Time.frameCount });
			return op;
		}
		internal static void ProcessPending()
		{
			foreach (Load l in pending.Cast<Load>().ToArray())
			{
				if (!l.op.allowSceneActivation) { l.op.m_progress = 0.9f; continue; }
				pending.Remove(l);
				Build(l.index, l.mode);
				l.op.Finish();
			}
		}
		static bool Unload(Scene s)
		{
			Info i = Get(s.m_handle); if (i == null || !i.loaded || s.m_handle < 0) return false;
			foreach (GameObject g in s.GetRootGameObjects()) World.DestroyNow(g);
			i.loaded = false; scenes.Remove(s.m_handle);
			World.Safe(() => sceneUnloaded?.Invoke(s));
			if (active == s.m_handle) active = scenes.Keys.Where(k => k >= 0 && scenes[k].loaded).DefaultIfEmpty(0).Last();
			return true;
		}
		/// <summary>
		/// Each root in the table entry is named by component classes joined with '+'. A GameObject
		/// named after the first found class is given every class that is found, and a name with no
		/// matching Component class is logged and skipped. Unity instead reads the objects from a
		/// serialized scene asset.
		/// </summary>
		internal static Scene Build(int index, LoadSceneMode mode)
		{
			var entry = table[index];
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject g in World.roots.ToArray()) if (!g.keep && !g.dead) World.DestroyNow(g);
				foreach (int h in scenes.Keys.Where(k => k >= 0).ToArray()) { Scene old = new Scene { m_handle = h }; scenes.Remove(h); World.Safe(() => sceneUnloaded?.Invoke(old)); }
				Time.m_levelStart = Time.m_time;
			}
			int hnd = handles++;
			scenes[hnd] = new Info { name = entry.Key, index = index, loaded = true };
			Scene s = new Scene { m_handle = hnd };
			Scene prev = GetActiveScene();
			if (mode == LoadSceneMode.Single || active == 0) active = hnd;
			List<GameObject> made = new List<GameObject>();
			List<Component> comps = new List<Component>();
			foreach (string root in entry.Value)
			{
				string[] names = root.Split('+');
				GameObject g = null;
				foreach (string n in names)
				{
					Type t = World.FindType(n.Trim());
					if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.Log("Scene " + entry.Key + ": no component class " + n.Trim() + ", skipped"); continue; }
					if (g == null) { g = new GameObject(names[0].Trim(), false); g.m_scene = s; made.Add(g); }
					Component c = World.AddComponent(g, t, false); if (c != null) comps.Add(c);
				}
			}
			Filler.sceneRoots = made;
			try
			{
				foreach (Component c in comps) Filler.Fill(c);
				// A root's values as the scene leaves them.
				foreach (Component c in comps) Filler.SceneValues(c);
			}
			finally { Filler.sceneRoots = null; }
			foreach (GameObject g in made) if (!g.dead) g.SetActive(true);
			World.Safe(() => sceneLoaded?.Invoke(s, mode));
			if (active == hnd && prev != s) World.Safe(() => activeSceneChanged?.Invoke(prev, s));
			return s;
		}
	}
}
