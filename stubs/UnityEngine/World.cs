// Stand-in for Unity's player loop: the game clock, component lifecycle, coroutines, Invoke, messages and destruction, driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<MonoBehaviour> live = new List<MonoBehaviour>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal class Inv { public MonoBehaviour mb; public string m; public double at; public float rate; }
		internal static List<Inv> invokes = new List<Inv>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<KeyValuePair<double, Object>> timedDoom = new List<KeyValuePair<double, Object>>();
		internal static List<Func<bool>> busy = new List<Func<bool>>();
		internal static List<Func<bool>> waiting = new List<Func<bool>>();
		internal static bool inFrame;

		internal static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); } }
		internal static void Clear()
		{
			foreach (GameObject g in roots.ToArray()) Kill(g);
			roots.Clear(); live.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); timedDoom.Clear();
		}
		static void Kill(GameObject g) { g.dead = true; foreach (Component c in g.comps) c.dead = true; foreach (Transform k in g.tr.kids) Kill(k.go); }

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static IEnumerable<Assembly> GameFirst() { Assembly[] a = AppDomain.CurrentDomain.GetAssemblies(); return a.Where(x => x.GetName().Name == "Game").Concat(a.Where(x => x.GetName().Name != "Game")); }
		internal static IEnumerable<Type> AllTypes(Assembly a) { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } }
		internal static Type FindType(string n)
		{
			Type t;
			if (typeCache.TryGetValue(n, out t)) return t;
			foreach (Assembly a in GameFirst()) { t = a.GetType(n); if (t != null) break; }
			if (t == null) foreach (Assembly a in GameFirst()) { if (a.IsDynamic) continue; t = AllTypes(a).FirstOrDefault(x => x.Name == n); if (t != null) break; }
			if (t != null) typeCache[n] = t;
			return t;
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo Method(Type t, string n, int args)
		{
			var key = (t, n, args);
			MethodInfo r;
			if (methods.TryGetValue(key, out r)) return r;
			for (Type x = t; x != null && r == null; x = x.BaseType)
				foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != n || m.IsGenericMethodDefinition) continue;
					int c = m.GetParameters().Length;
					if (args < 0 ? c == 0 : (c == args || (c == 0 && args == 1))) { if (r == null || m.GetParameters().Length == Math.Max(args, 0)) r = m; }
				}
			if (r == null && args < 0) r = Method(t, n, 1);
			methods[key] = r;
			return r;
		}
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) args = null;
				else if (args == null || args.Length < ps.Length) args = ps.Select(p => p.HasDefaultValue ? p.DefaultValue : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)).ToArray();
				else if (args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0]) && args[0] is IConvertible) args = new object[] { ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, args[0].ToString(), true) : Convert.ChangeType(args[0], ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		internal static object CallMsg(object target, string n, params object[] args)
		{
			MethodInfo m = Method(target.GetType(), n, args.Length == 0 ? -1 : args.Length);
			if (m == null || (args.Length == 0 && m.GetParameters().Length > 0)) return null;
			object r = Invoke(target, m, args);
			if (r is IEnumerator e && target is MonoBehaviour mb) return StartCoroutine(mb, e, null);
			return r;
		}
		internal static bool Send(GameObject g, string m, object v, bool hasArg, SendMessageOptions o)
		{
			bool any = false;
			if (g == null || !g.activeInHierarchy) return false;
			foreach (Component c in g.comps.ToArray())
			{
				if (c.dead || !(c is MonoBehaviour)) continue;
				MethodInfo mi = Method(c.GetType(), m, hasArg ? 1 : -1);
				if (mi == null) continue;
				any = true;
				object r = Invoke(c, mi, hasArg ? new object[] { v } : null);
				if (r is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, null);
			}
			if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
			return any;
		}
		internal static bool Broadcast(GameObject g, string m, object v, bool hasArg)
		{
			if (!g.activeInHierarchy) return false;
			bool any = Send(g, m, v, hasArg, SendMessageOptions.DontRequireReceiver);
			foreach (Transform k in g.tr.kids.ToArray()) any |= Broadcast(k.go, m, v, hasArg);
			return any;
		}

		internal static Component AddComponent(GameObject g, Type t, bool life)
		{
			if (g == null || t == null) return null;
			if (t == typeof(Transform)) return g.tr;
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 }) if (r != null && g.Own(r) == null && !r.IsAbstract) AddComponent(g, r, life);
			Component c;
			try { c = (Component)Activator.CreateInstance(t, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			c.go = g; g.comps.Add(c);
			if (life && g.activeInHierarchy) Awaken(c);
			return c;
		}
		internal static void Awaken(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.awoken || mb.dead) return;
			mb.awoken = true; live.Add(mb);
			CallMsg(mb, "Awake");
			if (!mb.dead && mb.enabled && mb.go.activeInHierarchy && !mb.enabledSent) { mb.enabledSent = true; CallMsg(mb, "OnEnable"); }
		}
		internal static void ActiveChanged(GameObject g, bool now)
		{
			if (now) Activate(g); else Deactivate(g);
		}
		static void Activate(GameObject g)
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.comps.ToArray())
			{
				if (!g.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.dead)
				{
					if (!mb.awoken) Awaken(mb);
					else if (mb.enabled && !mb.enabledSent) { mb.enabledSent = true; CallMsg(mb, "OnEnable"); }
				}
			}
			foreach (Transform k in g.tr.kids.ToArray()) if (k.go.selfActive) Activate(k.go);
		}
		static void Deactivate(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.dead)
				{
					StopCoroutines(mb, r => true);
					if (mb.enabledSent) { mb.enabledSent = false; CallMsg(mb, "OnDisable"); }
				}
			foreach (Transform k in g.tr.kids.ToArray()) if (k.go.selfActive) Deactivate(k.go);
		}
		internal static void EnableChanged(MonoBehaviour mb, bool on)
		{
			if (on && !mb.enabledSent) { mb.enabledSent = true; CallMsg(mb, "OnEnable"); }
			else if (!on && mb.enabledSent) { mb.enabledSent = false; CallMsg(mb, "OnDisable"); }
		}

		internal static void Destroy(Object o, float t)
		{
			if (o == null) return;
			if (t > 0) timedDoom.Add(new KeyValuePair<double, Object>(Time.timeAsDouble + t, o));
			else if (!doomed.Contains(o)) doomed.Add(o);
		}
		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) Deactivate(g);
				Teardown(g);
				if (g.tr.p != null) g.tr.p.kids.Remove(g.tr); else roots.Remove(g);
			}
			else if (o is Transform) { DestroyNow(((Transform)o).go); }
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb) { StopCoroutines(mb, r => true); invokes.RemoveAll(i => i.mb == (object)mb); if (mb.enabledSent) { mb.enabledSent = false; CallMsg(mb, "OnDisable"); } if (mb.awoken) CallMsg(mb, "OnDestroy"); }
				c.dead = true; if (c.go != null) c.go.comps.Remove(c);
			}
			else { if (o is ScriptableObject) { CallMsg(o, "OnDisable"); CallMsg(o, "OnDestroy"); } o.dead = true; }
		}
		static void Teardown(GameObject g)
		{
			foreach (Transform k in g.tr.kids.ToArray()) Teardown(k.go);
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.dead) { StopCoroutines(mb, r => true); invokes.RemoveAll(i => i.mb == (object)mb); if (mb.awoken) CallMsg(mb, "OnDestroy"); }
			foreach (Component c in g.comps) c.dead = true;
			g.dead = true;
		}
		internal static void KeepOnLoad(Object o)
		{
			GameObject g = o is Component c ? c.go : o as GameObject;
			if (g == null) return;
			g = g.tr.root.go; g.keep = true; SetScene(g, SceneManager.ddolScene);
		}
		internal static void SetScene(GameObject g, Scene s) { g.m_scene = s; foreach (Transform k in g.tr.kids) SetScene(k.go, s); }

		internal static void Walk(GameObject g, bool inactive, Action<GameObject> f) { if (!inactive && !g.activeInHierarchy) return; f(g); foreach (Transform k in g.tr.kids.ToArray()) Walk(k.go, inactive, f); }
		internal static List<Object> FindAll(Type t, bool inactive)
		{
			List<Object> l = new List<Object>();
			if (t == typeof(GameObject)) { foreach (GameObject r in roots.ToArray()) Walk(r, inactive, g => l.Add(g)); return l; }
			foreach (GameObject r in roots.ToArray()) Walk(r, inactive, g => { foreach (Component c in g.comps) if (!c.dead && t.IsInstanceOfType(c)) l.Add(c); });
			return l;
		}
		internal static GameObject Find(string n)
		{
			if (string.IsNullOrEmpty(n)) return null;
			if (n.IndexOf('/') >= 0)
			{
				string s = n.TrimStart('/'); int i = s.IndexOf('/'); string first = i < 0 ? s : s.Substring(0, i);
				foreach (GameObject r in roots) if (r.name == first && r.activeInHierarchy) { Transform t = i < 0 ? r.tr : r.tr.Find(s.Substring(i + 1)); if (t != null && t.go.activeInHierarchy) return t.go; }
				if (n[0] == '/') return null;
				foreach (Object o in FindAll(typeof(GameObject), false)) { Transform t = ((GameObject)o).tr.Find(n); if (t != null && t.go.activeInHierarchy) return t.go; }
				return null;
			}
			GameObject found = null;
			foreach (GameObject r in roots.ToArray()) { if (found != null) break; Walk(r, false, g => { if (found == null && g.name == n) found = g; }); }
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string method)
		{
			if (e == null) { Debug.LogError("Coroutine continue failure"); return null; }
			if (mb == null || mb.go == null || !mb.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + (mb != null && mb.go != null ? mb.go.name : "") + "' is inactive!"); return null; }
			Coroutine c = new Coroutine { owner = mb, root = e, method = method };
			c.st.Push(e); routines.Add(c);
			Advance(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> p)
		{
			foreach (Coroutine c in routines) if (c.owner == (object)mb && !c.done && p(c)) c.done = true;
		}
		internal static void Advance(Coroutine c)
		{
			c.kind = -1;
			while (c.st.Count > 0 && !c.done)
			{
				IEnumerator e = c.st.Peek(); bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); c.done = true; break; }
				if (c.done) return;
				if (!more) { c.st.Pop(); continue; }
				object y = e.Current; c.frame = Time.frameCount;
				if (y == null) { c.kind = 0; return; }
				if (y is WaitForSeconds w) { c.kind = 1; c.until = Time.timeAsDouble + w.m_Seconds; return; }
				if (y is WaitForSecondsRealtime wr) { c.kind = 2; c.until = Time.unscaled + wr.waitTime; return; }
				if (y is WaitForEndOfFrame) { c.kind = 3; return; }
				if (y is WaitForFixedUpdate) { c.kind = 4; return; }
				if (y is Coroutine n) { if (n.done) continue; c.kind = 5; c.wait = n; return; }
				if (y is CustomYieldInstruction cy) { bool kw; try { kw = cy.keepWaiting; } catch (Exception ex) { Debug.LogException(ex); c.done = true; break; } if (!kw) continue; c.kind = 6; c.wait = cy; return; }
				if (y is AsyncOperation ao) { c.kind = 7; c.wait = ao; return; }
				if (y is IEnumerator ne) { c.st.Push(ne); continue; }
				c.kind = 0; return;
			}
			c.done = true;
		}
		static bool Ready(Coroutine c)
		{
			if (c.frame >= Time.frameCount) return false;
			switch (c.kind)
			{
				case 0: return true;
				case 1: return Time.timeAsDouble >= c.until;
				case 2: return Time.unscaled >= c.until;
				case 5: return ((Coroutine)c.wait).done;
				case 6: try { return !((CustomYieldInstruction)c.wait).keepWaiting; } catch (Exception e) { Debug.LogException(e); c.done = true; return false; }
				case 7: return ((AsyncOperation)c.wait).isDone;
			}
			return false;
		}
		static void RunRoutines(int phase)
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done) continue;
				if (c.owner == null || c.owner.go == null) { c.done = true; continue; }
				bool go = phase == 3 ? c.kind == 3 : phase == 4 ? c.kind == 4 : c.kind != 3 && c.kind != 4 && Ready(c);
				if (go) Advance(c);
			}
			routines.RemoveAll(c => c.done);
		}

		static bool Runs(MonoBehaviour mb) { return !mb.dead && mb.started && mb.enabled && mb.go != null && mb.go.activeInHierarchy; }
		static void CallAll(string m)
		{
			foreach (MonoBehaviour mb in live.ToArray()) if (Runs(mb) && Method(mb.GetType(), m, -1) != null) CallMsg(mb, m);
		}
		internal static void BroadcastAll(string m, params object[] args)
		{
			foreach (MonoBehaviour mb in live.ToArray()) if (!mb.dead && mb.go != null && mb.go.activeInHierarchy && Method(mb.GetType(), m, args.Length == 0 ? -1 : args.Length) != null) CallMsg(mb, m, args);
		}
		static void RunStarts()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in live.ToArray())
					if (!mb.dead && !mb.started && mb.enabled && mb.go != null && mb.go.activeInHierarchy) { mb.started = true; any = true; CallMsg(mb, "Start"); }
				if (!any) break;
			}
		}
		/// <summary>
		/// One call is one frame of fixed length taken from Time.frameStep. Unity's frames follow
		/// real elapsed time.
		/// </summary>
		internal static void Step()
		{
			inFrame = true;
			Time.Advance();
			SceneManager.ProcessPending();
			foreach (var kv in timedDoom.ToArray()) if (kv.Key <= Time.timeAsDouble) { timedDoom.Remove(kv); Destroy(kv.Value, 0); }
			RunStarts();
			while (Time.timeScale > 0 && Time.m_fixedTime + Time.fixedDeltaTime <= Time.timeAsDouble + 1e-9)
			{
				Time.m_fixedTime += Time.fixedDeltaTime; Time.inFixed = true;
				CallAll("FixedUpdate"); RunRoutines(4);
				Time.inFixed = false;
			}
			CallAll("Update");
			foreach (Inv i in invokes.ToArray())
			{
				if (i.at > Time.timeAsDouble || !invokes.Contains(i)) continue;
				if (i.mb == null || i.mb.dead) { invokes.Remove(i); continue; }
				if (i.rate > 0) i.at += Math.Max(i.rate, Time.deltaTime > 0 ? 0.0001 : i.rate); else invokes.Remove(i);
				MethodInfo mi = Method(i.mb.GetType(), i.m, -1);
				if (mi == null) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.m + " couldn't be called.");
				else Invoke(i.mb, mi, null);
			}
			RunRoutines(0);
			CallAll("LateUpdate");
			RunRoutines(3);
			Flush();
			live.RemoveAll(m => m.dead);
			Input.down.Clear();
			inFrame = false;
		}
		internal static void Flush()
		{
			for (int n = 0; n < 10 && doomed.Count > 0; n++) { Object[] d = doomed.ToArray(); doomed.Clear(); foreach (Object o in d) DestroyNow(o); }
		}
		internal static bool Idle(float horizon)
		{
			if (SceneManager.pending.Count > 0 || doomed.Count > 0) return false;
			foreach (Func<bool> w in waiting) { try { if (w()) return true; } catch (Exception) { } }
			foreach (MonoBehaviour mb in live) if (!mb.dead && !mb.started && mb.enabled && mb.go != null && mb.go.activeInHierarchy) return false;
			double now = Time.timeAsDouble;
			foreach (Coroutine c in routines)
			{
				if (c.done) continue;
				if (c.kind == 0 || c.kind == 3 || c.kind == 4 || c.kind == 7 || (c.kind == 5 && ((Coroutine)c.wait).done)) return false;
				if (c.kind == 6) { try { if (!((CustomYieldInstruction)c.wait).keepWaiting) return false; } catch (Exception) { } }
				if (c.kind == 1 && c.until - now <= horizon) return false;
				if (c.kind == 2 && c.until - Time.unscaled <= horizon) return false;
			}
			foreach (Inv i in invokes) if (i.rate <= 0 && i.at - now <= horizon) return false;
			foreach (Func<bool> b in busy) { try { if (b()) return false; } catch (Exception) { } }
			return true;
		}
	}
}
