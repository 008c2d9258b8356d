// The start: does the Unity player's part headless. Builds the first scene from the scene table, runs frames, reads commands from standard input.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	// Each scene (as SceneIdentifier names it, in build order) with the manager components its roots hold; classes are found by name in Game.dll.
	static readonly (string, string[])[] SceneTable =
	{
		("_Intro", new[] { "AsyncGameManager", "GameManager+TutorialManager+QualityCheck", "UIManager", "PopupManager", "AudioManager", "IAPManager", "RG_DailyReward" }),
		("Loading", new string[0]),
		("MainMenu", new[] { "MenuManager" }),
		("Fight", new[] { "LevelManager", "HealthManager", "ModifierManager", "VFXManager", "Camera+PostProcessingScriptable" }),
		("InGameUI", new string[0]),
		("Arena_1", new[] { "ArenaManager" }), ("Arena_2", new[] { "ArenaManager" }), ("Arena_3", new[] { "ArenaManager" }),
		("Arena_4", new[] { "ArenaManager" }), ("Arena_5", new[] { "ArenaManager" }), ("Arena_6", new[] { "ArenaManager" }),
		("Arena_7", new[] { "ArenaManager" }), ("Arena_8", new[] { "ArenaManager" }), ("Arena_9", new[] { "ArenaManager" }),
	};
	const float IdleBound = 10f;
	static Assembly game;

	static int Main()
	{
		Boot();
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
			if (!Command(line)) break;
		Host.Quit();
		return 0;
	}

	// Builds the first scene and runs it until the game waits for the user, as the phone's player does.
	public static void Boot()
	{
		try { game = Assembly.Load("Game"); } catch (Exception e) { Console.WriteLine("Game.dll: " + e.Message); }
		SceneManager.SetSceneTable(SceneTable);
		Host.LoadScene(0);
		Host.RunUntilIdle(IdleBound);
		Host.SendFocus(true);
		Host.SendPause(false);
		Host.RunUntilIdle(IdleBound);
	}

	// Runs one command line; false at quit.
	public static bool Command(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		Console.WriteLine("> " + line);
		string[] p = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = p.Length > 1 ? p[1] : "";
		if (p[0] == "quit") return false;
		try
		{
			switch (p[0])
			{
				case "wait":
					float s;
					if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out s)) Host.RunSeconds(s); else Console.WriteLine("usage: wait SECONDS");
					return true;
				case "call": Call(rest); break;
				case "type": TypeInto(rest); break;
				case "screen": ShowScreen(); return true;
				default: Console.WriteLine("unknown command: " + p[0] + " (wait, call, type, screen, quit)"); return true;
			}
		}
		catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
		Host.RunUntilIdle(IdleBound);
		return true;
	}

	static void Call(string rest)
	{
		string[] a = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length < 2) { Console.WriteLine("usage: call OBJECT METHOD [ARG]"); return; }
		GameObject g = Host.FindActive(a[0]);
		if (g == null) { Console.WriteLine("no active object " + a[0]); return; }
		// A tap reaches a button through its collider: one that the game turned off takes none.
		Collider[] colliders = g.GetComponents<Collider>();
		if (colliders.Length > 0 && !Array.Exists(colliders, c => c.enabled))
		{
			Console.WriteLine("no tap on " + a[0] + ": its collider is off");
			return;
		}
		if (a.Length > 2) g.SendMessage(a[1], a[2]); else g.SendMessage(a[1]);
	}

	static void TypeInto(string rest)
	{
		string[] a = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length < 1) { Console.WriteLine("usage: type OBJECT TEXT"); return; }
		string text = a.Length > 1 ? a[1] : "";
		GameObject g = Host.FindActive(a[0]);
		System.Type t = game?.GetType("UIInput");
		Component input = g == null || t == null ? null : g.GetComponent(t) ?? g.GetComponentInChildren(t);
		if (input == null) { Console.WriteLine("no UIInput on " + a[0]); return; }
		const BindingFlags F = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		PropertyInfo vp = t.GetProperty("value", F);
		FieldInfo vf = t.GetField("value", F);
		if (vp != null) vp.SetValue(input, text); else if (vf != null) vf.SetValue(input, text);
		else { Console.WriteLine("UIInput has no value"); return; }
		MethodInfo submit = t.GetMethod("Submit", F, null, System.Type.EmptyTypes, null);
		MemberInfo cur = (MemberInfo)t.GetProperty("current", F) ?? t.GetField("current", F);
		Set(cur, input);
		if (vp == null) Execute(t, input, "onChange");
		if (submit == null) Execute(t, input, "onSubmit");
		Set(cur, null);
		if (submit != null) submit.Invoke(input, null);
	}

	static void Set(MemberInfo m, object v)
	{
		try { if (m is PropertyInfo p && p.CanWrite) p.SetValue(null, v); else if (m is FieldInfo f) f.SetValue(null, v); } catch (Exception) { }
	}

	static void Execute(System.Type t, object input, string list)
	{
		const BindingFlags F = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		object l = t.GetField(list, F)?.GetValue(input) ?? t.GetProperty(list, F)?.GetValue(input);
		MethodInfo ex = game?.GetType("EventDelegate")?.GetMethod("Execute", BindingFlags.Public | BindingFlags.Static, null, new[] { l?.GetType() ?? typeof(object) }, null);
		if (l != null && ex != null) ex.Invoke(null, new[] { l });
	}

	static void ShowScreen()
	{
		MethodInfo r = game?.GetType("ScreenRenderer")?.GetMethod("Render", BindingFlags.Public | BindingFlags.Static, null, System.Type.EmptyTypes, null);
		if (r == null) { Console.WriteLine("(no renderer)"); return; }
		Console.WriteLine(r.Invoke(null, null));
	}
}
