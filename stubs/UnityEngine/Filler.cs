// Stand-in for Unity's scene and prefab deserialization: fills serialized fields as the loader leaves them, and Instantiate's copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class Filler
	{
		internal const int MaxDepth = 6;
		internal static List<GameObject> sceneRoots;
		static readonly HashSet<Type> chain = new HashSet<Type>();
		static int made;
		internal static void Fill(Component c) { made = 0; Fill(c, 0); }
		static void Fill(Component c, int depth)
		{
			Type t = c.GetType();
			bool added = chain.Add(t);
			try
			{
				foreach (FieldInfo f in Serial.Fields(t))
				{
					object v;
					try { v = f.GetValue(c); } catch (Exception) { continue; }
					if (v is Object o ? o != null : v != null) { if (Serial.IsPlainSerializable(f.FieldType)) FillPlain(v, depth + 1, c.go); continue; }
					object n = Make(f.FieldType, f.Name, c.go, depth, c);
					if (n != null) try { f.SetValue(c, n); } catch (Exception) { }
				}
			}
			finally { if (added) chain.Remove(t); }
		}
		internal static void FillPlain(object o, int depth, GameObject host = null)
		{
			if (o == null || depth > MaxDepth) return;
			foreach (FieldInfo f in Serial.Fields(o.GetType()))
			{
				if (f.FieldType.IsValueType) continue;
				object v = f.GetValue(o);
				if (v is Object uo ? uo != null : v != null) { if (Serial.IsPlainSerializable(f.FieldType)) FillPlain(v, depth + 1, host); continue; }
				if (host == null && (typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject))) continue;
				object n = Make(f.FieldType, f.Name, host, depth, null);
				if (n != null) f.SetValue(o, n);
			}
		}
		static readonly Dictionary<Type, bool> single = new Dictionary<Type, bool>();
		static readonly Dictionary<Type, string> sceneValues = new Dictionary<Type, string>();
		static bool Singleton(Type t)
		{
			bool r;
			if (single.TryGetValue(t, out r)) return r;
			const BindingFlags F = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			// The UI kit's "current" (the widget whose event runs) marks no singleton.
			foreach (FieldInfo f in t.GetFields(F)) if (f.FieldType == t && f.Name != "current") r = true;
			foreach (PropertyInfo p in t.GetProperties(F)) if (p.PropertyType == t && p.Name != "current") r = true;
			return single[t] = r;
		}
		static Component Within(GameObject g, Type t) { Component c = g.Own(t); if (c != null) return c; foreach (Transform k in g.tr.kids) { c = Within(k.go, t); if (c != null) return c; } return null; }
		static object Make(Type t, string field, GameObject host, int depth, Component self)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray)
			{
				// An array of the UI kit's widgets (a prefab's overlay sprites ...) holds one.
				Type e = t.GetElementType();
				bool kit = false;
				for (Type x = e; x != null && !kit && host != null; x = x.BaseType) kit = x.Name == "UIRect";
				// An array of the game's own widgets (a panel's stat boxes ...) holds four, named field_0 ...
				int n = kit ? 1 : host != null && typeof(MonoBehaviour).IsAssignableFrom(e) && e.Assembly != typeof(Object).Assembly ? 4 : 0;
				Array arr = Array.CreateInstance(e, n);
				for (int i = 0; i < n; i++) { Transform k = Child(host, kit ? field : field + "_" + i); Component c = World.AddComponent(k.go, e, false); if (c != null) { Fill(c, depth + 1); if (k.go.activeInHierarchy) World.Awaken(c); } arr.SetValue(c, i); }
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t == typeof(GameObject)) return Child(host, field).go;
			if (typeof(Component).IsAssignableFrom(t))
			{
				if (t == typeof(Transform)) return Child(host, field);
				// A field of the owner's own kind (a panel's sub-panel) is a part of it, never an ancestor.
				if (self == null || !t.IsInstanceOfType(self)) for (Transform x = host.tr; x != null; x = x.p) foreach (Component a in x.go.comps) if (a != self && !a.dead && t.IsInstanceOfType(a)) return a;
				if (Singleton(t)) { foreach (GameObject r in ((IEnumerable<GameObject>)sceneRoots ?? new GameObject[0]).Concat(World.roots).Append(host.tr.root.go)) { Component a = Within(r, t); if (a != null) return a; } }
				foreach (GameObject r in (IEnumerable<GameObject>)sceneRoots ?? new GameObject[0]) { Component a = r.Own(t); if (a != null) return a; }
				foreach (GameObject r in World.roots) if (r.keep || r.m_scene == SceneManagement.SceneManager.GetActiveScene()) { Component a = r.Own(t); if (a != null && !(a is Transform)) return a; }
				if (t.IsAbstract || t.IsGenericTypeDefinition || chain.Contains(t)) return null;
				// A game manager that a scene's root holds is never part of another object: a reference to another scene's object stays empty, as in the editor.
				if (t.Assembly != typeof(Component).Assembly && SceneManagement.SceneManager.IsSceneRoot(t)) return null;
				if (++made == 20000) Debug.LogWarning("Serialized-field filling of " + host.name + " stopped at 20000 objects");
				if (made >= 20000) return null;
				Transform k = Child(host, field);
				Component c = World.AddComponent(k.go, t, false);
				if (c == null) return null;
				if (depth < MaxDepth) Fill(c, depth + 1); else FillPlain(c, MaxDepth, null);
				SceneValues(c);
				if (k.go.activeInHierarchy) { World.Awaken(c); }
				return c;
			}
			if (Serial.IsPlainSerializable(t))
			{
				if (depth > MaxDepth) return null;
				object o;
				try { o = Activator.CreateInstance(t, true); } catch (Exception) { return null; }
				FillPlain(o, depth + 1, host);
				return o;
			}
			return null;
		}
		// A scene object's values (as its scene left them) from Resources/Scene/<class>.json, or its nearest base class's (short of the engine's), where it exists.
		internal static void SceneValues(Component c)
		{
			Type t = c.GetType();
			string sv;
			if (!sceneValues.TryGetValue(t, out sv)) { for (Type b = t; sv == null && b.Assembly != typeof(Component).Assembly; b = b.BaseType) sv = Resources.FindFile("Scene/" + b.Name); sceneValues[t] = sv; }
			if (sv != null && sv.EndsWith(".json")) Apply(c, JObject.Parse(System.IO.File.ReadAllText(sv)), c.go);
		}
		// A prefab's values from its JSON: a field's value as JsonUtility reads it; an object gives the values of the object (component, class) the field holds; a string under a component field names the prefab's component of that class.
		internal static void Apply(object o, JObject j, GameObject root)
		{
			foreach (JProperty p in j.Properties())
			{
				FieldInfo f = Serial.Fields(o.GetType()).FirstOrDefault(x => x.Name == p.Name);
				// A path ("objClassGrid/BRAWLER") names an object in the prefab's groups, with the components it carries
				// and their values.
				if (f == null && p.Name.Contains("/") && p.Value is JObject parts)
				{
					GameObject g = Place(root, p.Name, null).go;
					// It and its groups carry only what they are given: a search up from it (FindInParents) reaches the root.
					for (Transform x = g.tr; x != root.tr; x = x.p) x.go.open = false;
					Carry(g, parts, root);
				}
				else if (f == null) Debug.LogError("No field " + p.Name + " on " + o.GetType().Name);
				else f.SetValue(o, Value(f.FieldType, f.GetValue(o), p.Value, root));
			}
		}
		// An object's components, each by its class name with its values.
		static void Carry(GameObject g, JObject parts, GameObject root)
		{
			foreach (JProperty q in parts.Properties())
			{
				Component c = World.AddComponent(g, World.FindType(q.Name), false);
				Fill(c, 0);
				Apply(c, (JObject)q.Value, root);
			}
		}
		static object Value(Type t, object cur, JToken v, GameObject root)
		{
			if (v is JObject parts && cur is GameObject g) { Carry(g, parts, root); return g; }
			if (v is JObject o) { cur = cur ?? Activator.CreateInstance(t, true); Apply(cur, o, root); return cur; }
			if (v is JArray a && (t.IsArray || typeof(IList).IsAssignableFrom(t)))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList l = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
				foreach (JToken x in a) l.Add(Value(e, null, x, root));
				if (!t.IsArray) return l;
				Array r = Array.CreateInstance(e, l.Count); l.CopyTo(r, 0); return r;
			}
			// A list of values for a field that is no list gives them in turn (a path, then the object's values).
			if (v is JArray steps) { foreach (JToken x in steps) cur = Value(t, cur, x, root); return cur; }
			// A path ("statDefense/labelDefense") places the field's object in the prefab's groups under the root; in a
			// list, each path is one more object.
			bool part = cur == null && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t));
			if (v.Type == JTokenType.String && (cur is Component || cur is GameObject || part) && ((string)v).Contains("/"))
			{
				Transform x = Place(root, (string)v, part ? null : (cur as GameObject)?.tr ?? ((Component)cur).transform);
				return part ? Part(t, x) : cur;
			}
			if (v.Type == JTokenType.String && typeof(Component).IsAssignableFrom(t)) return Within(root, World.FindType((string)v));
			return v.ToObject(t, Newtonsoft.Json.JsonSerializer.Create(JsonUtility.Settings));
		}
		// The object at a path under the root: the given one moved there, else a new blank one; the groups on the way
		// are found or made.
		static Transform Place(GameObject root, string path, Transform m)
		{
			string[] p = path.Split('/');
			Transform x = root.tr;
			for (int i = 0; i < p.Length - 1; i++) x = x.kids.FirstOrDefault(k => k.go.name == p[i]) ?? Child(x.go, p[i]);
			if (m == null) return Child(x.go, p[p.Length - 1]);
			m.SetParent(x, false); m.go.name = p[p.Length - 1];
			return m;
		}
		// A list's part at its path: the object itself, or the component added to it, filled and awake.
		static object Part(Type t, Transform k)
		{
			if (t == typeof(GameObject)) return k.go;
			Component c = World.AddComponent(k.go, t, false);
			if (c != null) { Fill(c); if (k.go.activeInHierarchy) World.Awaken(c); }
			return c;
		}
		static Transform Child(GameObject host, string n)
		{
			GameObject g = new GameObject(n, true); g.blank = g.open = true;
			g.tr.SetParent(host.tr, false);
			return g.tr;
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (original == null) { Debug.LogError("The Object you want to instantiate is null."); throw new ArgumentException("The Object you want to instantiate is null."); }
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				Object o;
				if (original is ScriptableObject) { o = (Object)Activator.CreateInstance(original.GetType(), true); CopyFields(original, o, null, 0); World.CallMsg(o, "Awake"); World.CallMsg(o, "OnEnable"); }
				else o = original.Shallow();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject dst = Build(src, map);
			dst.name = src.name + "(Clone)";
			dst.selfActive = false;
			World.roots.Add(dst);
			foreach (var kv in new List<KeyValuePair<object, object>>(map)) if (kv.Key is Component a && !(a is Transform)) CopyFields(a, (Component)kv.Value, map, 0);
			if (parent != null) dst.tr.SetParent(parent, worldStays);
			else { dst.tr.lp = src.tr.position; dst.tr.lr = src.tr.rotation; dst.tr.ls = src.tr.lossyScale; }
			if (pos.HasValue) dst.tr.position = pos.Value;
			if (rot.HasValue) dst.tr.rotation = rot.Value;
			dst.m_scene = parent != null ? parent.go.m_scene : SceneManagement.SceneManager.GetActiveScene();
			if (parent == null) World.SetScene(dst, dst.m_scene);
			dst.SetActive(src.selfActive);
			return map[original] as Object;
		}
		static GameObject Build(GameObject src, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name, src.selfActive); World.roots.Remove(g);
			g.layer = src.layer; g.tag = src.tag; g.isStatic = src.isStatic; g.blank = src.blank; g.open = src.open; g.values = src.values;
			map[src] = g; map[src.tr] = g.tr;
			g.tr.lp = src.tr.lp; g.tr.lr = src.tr.lr; g.tr.ls = src.tr.ls;
			foreach (Component c in src.comps)
			{
				if (c is Transform || c.dead) continue;
				Component n;
				try { n = (Component)Activator.CreateInstance(c.GetType(), true); }
				catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); continue; }
				n.go = g; g.comps.Add(n); map[c] = n;
				if (c is Behaviour b) ((Behaviour)n).SetEnabledSilently(b.enabled);
			}
			foreach (Transform k in src.tr.kids)
			{
				GameObject kg = Build(k.go, map);
				kg.tr.p = g.tr; g.tr.kids.Add(kg.tr);
			}
			return g;
		}
		static IEnumerable<FieldInfo> CloneFields(Type t)
		{
			foreach (FieldInfo f in Serial.Fields(t)) yield return f;
			for (Type x = t; x != null && x != typeof(Object); x = x.BaseType)
				if (x.Assembly == typeof(Object).Assembly)
					foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) yield return f;
		}
		internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in CloneFields(from.GetType()))
			{
				try { f.SetValue(to, Copy(f.GetValue(from), map, depth)); } catch (Exception) { }
			}
		}
		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			object m;
			if (v is Object) return map != null && map.TryGetValue(v, out m) ? m : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string || depth > 10) return v;
			if (v is Array a && t.GetArrayRank() == 1)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) r.Add(Copy(x, map, depth + 1));
				return r;
			}
			if (Serial.IsPlainSerializable(t))
			{
				object r = Activator.CreateInstance(t, true);
				CopyFields(v, r, map, depth + 1);
				return r;
			}
			return v;
		}
	}
}
