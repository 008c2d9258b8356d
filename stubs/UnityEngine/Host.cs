// The host's side of the player (not Unity API): runs frames on the game clock, sends the phone's focus/pause/quit messages, resets the world for tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public static bool quitRequested;
		public static int IdleFrames = 15;
		public static float FrameTime { get { return Time.frameStep; } }
		public static void Step() { World.Step(); }
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) World.Step(); }
		public static void RunSeconds(float s) { RunFrames(Math.Max(0, (int)Math.Ceiling(s / Time.frameStep - 1e-4))); }
		public static int RunUntilIdle(float maxSeconds = 10f)
		{
			int n = 0, calm = 0, max = (int)Math.Ceiling(maxSeconds / Time.frameStep);
			while (n < max && calm < IdleFrames && !quitRequested) { World.Step(); n++; calm = World.Idle(1f) ? calm + 1 : 0; }
			return n;
		}
		public static void AddBusyCheck(Func<bool> busy) { World.busy.Add(busy); }
		// A part of the game that waits for the user while its frames run on (a fight's round): the host reads the next command then.
		public static void AddWaitCheck(Func<bool> waits) { World.waiting.Add(waits); }
		// Each Resources.Load as the game asks it: path, type, the file found (null if none).
		public static Action<string, Type, string> Loading;
		public static Action<string> LogOutput { get { return Debug.output; } set { Debug.output = value ?? (s => Console.Out.WriteLine(s)); } }
		public static Scene LoadScene(string name) { int i = SceneManager.Index(name); if (i < 0) { Debug.LogError("Scene '" + name + "' is not in the scene table."); return default(Scene); } return SceneManager.Build(i, LoadSceneMode.Single); }
		public static Scene LoadScene(int index) { return SceneManager.Build(index, LoadSceneMode.Single); }
		public static void SendFocus(bool focus) { Application.FireFocus(focus); World.BroadcastAll("OnApplicationFocus", focus); }
		public static void SendPause(bool pause) { World.BroadcastAll("OnApplicationPause", pause); }
		public static void Quit()
		{
			SendPause(true);
			World.BroadcastAll("OnApplicationQuit");
			Application.FireQuitting();
			// The scenes' objects go first, then those kept across loads, as the player unloads them.
			foreach (GameObject g in World.roots.OrderBy(r => r.keep).ToArray()) World.DestroyNow(g);
			try { PlayerPrefs.Save(); } catch (Exception e) { Debug.LogError("PlayerPrefs.Save: " + e.Message); }
		}
		public static GameObject FindActive(string name)
		{
			// NAME#N: the N-th (from 0) of several active objects of that name, such as the tabs of a bar.
			int k = name.LastIndexOf('#'), n;
			if (k > 0 && int.TryParse(name.Substring(k + 1), out n)) { foreach (Object o in World.FindAll(typeof(GameObject), false)) if (((GameObject)o).name == name.Substring(0, k) && n-- == 0) return (GameObject)o; return null; }
			GameObject g = GameObject.Find(name);
			if (g != null) return g;
			foreach (Object o in World.FindAll(typeof(MonoBehaviour), false)) if (o.GetType().Name == name) return ((Component)o).go;
			return null;
		}
		public static IEnumerable<GameObject> Roots { get { return World.roots.Where(g => !g.dead).ToArray(); } }
		public static void Reset()
		{
			World.Clear(); Time.Reset(); SceneManager.Reset(); Resources.Reset(); PlayerPrefs.Forget(); Application.ResetPaths(); Screen.Reset();
			Random.InitState(0); Input.down.Clear(); quitRequested = false;
		}
	}
}
