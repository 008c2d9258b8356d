// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour): a real hierarchy with the player loop's callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool dead;
		[NonSerialized] string m_name = "";
		[NonSerialized] int m_id = ++s_ids;
		static int s_ids;
		[NonSerialized] public HideFlags hideFlags;
		public virtual string name { get { return m_name; } set { m_name = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object x ? ReferenceEquals(this, x) : (o == null && dead); }
		public override int GetHashCode() { return m_id; }
		public static bool operator ==(Object a, Object b) { bool an = (object)a == null || a.dead, bn = (object)b == null || b.dead; if (an || bn) return an && bn; return ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		internal Object Shallow() { Object o = (Object)MemberwiseClone(); o.m_id = ++s_ids; o.dead = false; return o; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool worldStays) { return Cloner.Instantiate(original, parent, worldStays, null, null); }
		public static Object Instantiate(Object original, Vector3 pos, Quaternion rot) { return Cloner.Instantiate(original, null, false, pos, rot); }
		public static Object Instantiate(Object original, Vector3 pos, Quaternion rot, Transform parent) { return Cloner.Instantiate(original, parent, false, pos, rot); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldStays) where T : Object { return (T)Instantiate((Object)original, parent, worldStays); }
		public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot) where T : Object { return (T)Instantiate((Object)original, pos, rot); }
		public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot, Transform parent) where T : Object { return (T)Instantiate((Object)original, pos, rot, parent); }
		public static void Destroy(Object o) { World.Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { World.Destroy(o, t); }
		public static void DestroyImmediate(Object o) { World.DestroyNow(o); }
		/// <summary>
		/// allowAssets is ignored and the object goes straight to World.DestroyNow, while Unity
		/// refuses to destroy an asset unless allowAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object o, bool allowAssets) { World.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o) { World.KeepOnLoad(o); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T FindObjectOfType<T>(bool inactive) where T : Object { return (T)FindObjectOfType(typeof(T), inactive); }
		public static Object FindObjectOfType(Type t) { return FindObjectOfType(t, false); }
		public static Object FindObjectOfType(Type t, bool inactive) { foreach (Object o in World.FindAll(t, inactive)) return o; return null; }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
		public static T[] FindObjectsOfType<T>(bool inactive) where T : Object { List<T> l = new List<T>(); foreach (Object o in World.FindAll(typeof(T), inactive)) l.Add((T)o); return l.ToArray(); }
		public static Object[] FindObjectsOfType(Type t) { return World.FindAll(t, false).ToArray(); }
		public static Object[] FindObjectsOfType(Type t, bool inactive) { return World.FindAll(t, inactive).ToArray(); }
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> comps = new List<Component>();
		[NonSerialized] internal Transform tr;
		[NonSerialized] internal bool selfActive = true, asset, keep, blank, open;
		[NonSerialized] internal string values;
		[NonSerialized] internal Scene m_scene;
		public int layer;
		/// <summary>
		/// Any string is accepted as a tag, and CompareTag only compares strings, while Unity
		/// rejects a tag that is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public bool isStatic;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] types) : this(name, true) { foreach (Type t in types) AddComponent(t); }
		internal GameObject(string name, bool active)
		{
			this.name = name; selfActive = active; tr = new Transform(); tr.go = this; comps.Add(tr);
			m_scene = SceneManager.GetActiveScene(); World.roots.Add(this);
		}
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public Scene scene { get { return m_scene; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && !dead && (tr.p == null ? !asset : tr.p.go.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (selfActive == value || dead) return;
			bool was = activeInHierarchy; selfActive = value; bool now = activeInHierarchy;
			if (was != now) World.ActiveChanged(this, now);
		}
		public void SetActiveRecursively(bool v) { foreach (Transform t in tr.kids.ToArray()) t.go.SetActiveRecursively(v); SetActive(v); }
		public bool CompareTag(string t) { return tag == t; }
		public Component AddComponent(Type t) { return World.AddComponent(this, t, true); }
		public T AddComponent<T>() where T : Component { return (T)World.AddComponent(this, typeof(T), true); }
		/// <summary>
		/// Unity returns null for a missing component, but here a blank object may return a
		/// component that Placeholder makes, and GetComponentInChildren does the same when its
		/// search finds nothing.
		/// </summary>
		public Component GetComponent(Type t) { Component c = Own(t); return c != null || !blank ? c : Placeholder(t); }
		internal Component Own(Type t) { foreach (Component c in comps) if (!c.dead && t.IsInstanceOfType(c)) return c; return null; }
		// A blank object stands for an unwritten scene or prefab object: it carries the engine parts (collider, renderer, particles ...) and the UI kit's widget that its code asks for; a prefab (and a part made for a field), any component asked for.
		Component Placeholder(Type t)
		{
			if (t == typeof(Collider)) t = typeof(BoxCollider); else if (t == typeof(Renderer)) t = typeof(MeshRenderer);
			if (t.IsAbstract || !typeof(Component).IsAssignableFrom(t) || t == typeof(Component)) return null;
			bool kit = false;
			for (Type x = t; x != null && !kit; x = x.BaseType) kit = x.Name == "UIRect" || x.Name == "UIScrollView";
			if (!kit && !open && (t.Assembly != typeof(Object).Assembly || typeof(Behaviour).IsAssignableFrom(t))) return null;
			Component c = World.AddComponent(this, t, false);
			if (c != null && t.Assembly != typeof(Object).Assembly) Filler.Fill(c);
			// A prefab whose name only begins with its class name ("PanelPopupTeamInfoGame") gets its values when that class is asked for.
			if (c != null && values != null && name.StartsWith(t.Name, StringComparison.Ordinal)) Filler.Apply(c, Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(values)), this);
			if (c != null && activeInHierarchy) World.Awaken(c);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string t) { foreach (Component c in comps) if (!c.dead && c.GetType().Name == t) return c; return null; }
		public bool TryGetComponent<T>(out T c) { c = GetComponent<T>(); return c != null; }
		public Component[] GetComponents(Type t) { List<Component> l = new List<Component>(); foreach (Component c in comps) if (!c.dead && t.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); GetComponents(l); return l.ToArray(); }
		public void GetComponents<T>(List<T> res) { res.Clear(); foreach (Component c in comps) if (!c.dead && c is T x) res.Add(x); }
		public Component GetComponentInChildren(Type t) { return GetComponentInChildren(t, false); }
		public Component GetComponentInChildren(Type t, bool inactive) { Component c = InChildren(t, inactive); return c != null || !blank || !(inactive || activeInHierarchy) ? c : Placeholder(t); }
		Component InChildren(Type t, bool inactive)
		{
			if (!inactive && !activeInHierarchy) return null;
			Component c = Own(t); if (c != null) return c;
			foreach (Transform k in tr.kids) { c = k.go.InChildren(t, inactive); if (c != null) return c; }
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool inactive) { return (T)(object)GetComponentInChildren(typeof(T), inactive); }
		internal void Collect<T>(Type t, bool inactive, List<T> res)
		{
			if (!inactive && !activeInHierarchy) return;
			foreach (Component c in comps) if (!c.dead && t.IsInstanceOfType(c)) res.Add((T)(object)c);
			foreach (Transform k in tr.kids.ToArray()) k.go.Collect(t, inactive, res);
		}
		public Component[] GetComponentsInChildren(Type t) { return GetComponentsInChildren(t, false); }
		public Component[] GetComponentsInChildren(Type t, bool inactive) { List<Component> l = new List<Component>(); Collect(t, inactive, l); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool inactive) { List<T> l = new List<T>(); Collect(typeof(T), inactive, l); return l.ToArray(); }
		public void GetComponentsInChildren<T>(List<T> res) { res.Clear(); Collect(typeof(T), false, res); }
		public void GetComponentsInChildren<T>(bool inactive, List<T> res) { res.Clear(); Collect(typeof(T), inactive, res); }
		public Component GetComponentInParent(Type t) { return GetComponentInParent(t, false); }
		public Component GetComponentInParent(Type t, bool inactive) { for (Transform x = tr; x != null; x = x.p) { if (!inactive && !x.go.activeInHierarchy) continue; Component c = x.go.Own(t); if (c != null) return c; } return null; }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T), false); }
		public T GetComponentInParent<T>(bool inactive) { return (T)(object)GetComponentInParent(typeof(T), inactive); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool inactive) { List<T> l = new List<T>(); for (Transform x = tr; x != null; x = x.p) if (inactive || x.go.activeInHierarchy) foreach (Component c in x.go.comps) if (!c.dead && c is T y) l.Add(y); return l.ToArray(); }
		public Component[] GetComponentsInParent(Type t, bool inactive = false) { List<Component> l = new List<Component>(); for (Transform x = tr; x != null; x = x.p) if (inactive || x.go.activeInHierarchy) l.AddRange(x.go.GetComponents(t)); return l.ToArray(); }
		public void SendMessage(string m) { World.Send(this, m, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, object v) { World.Send(this, m, v, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, SendMessageOptions o) { World.Send(this, m, null, false, o); }
		public void SendMessage(string m, object v, SendMessageOptions o) { World.Send(this, m, v, true, o); }
		public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { bool any = false; for (Transform x = tr; x != null; x = x.p) any |= World.Send(x.go, m, v, v != null, SendMessageOptions.DontRequireReceiver); if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!"); }
		public void SendMessageUpwards(string m, SendMessageOptions o) { SendMessageUpwards(m, null, o); }
		public void BroadcastMessage(string m) { BroadcastMessage(m, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string m, object v) { BroadcastMessage(m, v, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string m, SendMessageOptions o) { BroadcastMessage(m, null, o); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o) { if (!World.Broadcast(this, m, v, v != null) && o == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + m + " has no receiver!"); }
		public static GameObject Find(string n) { return World.Find(n); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.tr; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string t) { return go.GetComponent(t); }
		public bool TryGetComponent<T>(out T c) { return go.TryGetComponent(out c); }
		public Component[] GetComponents(Type t) { return go.GetComponents(t); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public void GetComponents<T>(List<T> r) { go.GetComponents(r); }
		public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
		public Component GetComponentInChildren(Type t, bool i) { return go.GetComponentInChildren(t, i); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool i) { return go.GetComponentInChildren<T>(i); }
		public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool i) { return go.GetComponentsInChildren(t, i); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool i) { return go.GetComponentsInChildren<T>(i); }
		public void GetComponentsInChildren<T>(List<T> r) { go.GetComponentsInChildren(r); }
		public void GetComponentsInChildren<T>(bool i, List<T> r) { go.GetComponentsInChildren(i, r); }
		public Component GetComponentInParent(Type t) { return go.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T GetComponentInParent<T>(bool i) { return go.GetComponentInParent<T>(i); }
		public T[] GetComponentsInParent<T>() { return go.GetComponentsInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool i) { return go.GetComponentsInParent<T>(i); }
		public Component[] GetComponentsInParent(Type t, bool i = false) { return go.GetComponentsInParent(t, i); }
		public void SendMessage(string m) { go.SendMessage(m); }
		public void SendMessage(string m, object v) { go.SendMessage(m, v); }
		public void SendMessage(string m, SendMessageOptions o) { go.SendMessage(m, o); }
		public void SendMessage(string m, object v, SendMessageOptions o) { go.SendMessage(m, v, o); }
		public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(m, v, o); }
		public void BroadcastMessage(string m) { go.BroadcastMessage(m); }
		public void BroadcastMessage(string m, object v) { go.BroadcastMessage(m, v); }
		public void BroadcastMessage(string m, SendMessageOptions o) { go.BroadcastMessage(m, o); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o) { go.BroadcastMessage(m, v, o); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb && !dead && go != null && go.activeInHierarchy && mb.awoken) World.EnableChanged(mb, value); }
		}
		internal void SetEnabledSilently(bool v) { m_enabled = v; }
		public bool isActiveAndEnabled { get { return m_enabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, enabledSent;
		public bool useGUILayout = true;
		public bool runInEditMode;
		public static void print(object m) { Debug.Log(m); }
		public Coroutine StartCoroutine(IEnumerator e) { return World.StartCoroutine(this, e, null); }
		public Coroutine StartCoroutine(string m) { return StartCoroutine(m, null); }
		public Coroutine StartCoroutine(string m, object arg)
		{
			MethodInfo mi = World.Method(GetType(), m, arg != null ? 1 : -1);
			if (mi == null) { Debug.LogError("Coroutine '" + m + "' couldn't be started!"); return null; }
			object r = mi.GetParameters().Length == 1 ? World.Invoke(this, mi, new object[] { arg }) : World.Invoke(this, mi, null);
			return r is IEnumerator e ? World.StartCoroutine(this, e, m) : null;
		}
		public void StopCoroutine(IEnumerator e) { World.StopCoroutines(this, c => c.root == e); }
		public void StopCoroutine(Coroutine r) { if (r != null) World.StopCoroutines(this, c => c == r); }
		public void StopCoroutine(string m) { World.StopCoroutines(this, c => c.method == m); }
		public void StopAllCoroutines() { World.StopCoroutines(this, c => true); }
		public void Invoke(string m, float t) { World.invokes.Add(new World.Inv { mb = this, m = m, at = Time.timeAsDouble + t, rate = -1 }); }
		public void InvokeRepeating(string m, float t, float rate) { World.invokes.Add(new World.Inv { mb = this, m = m, at = Time.timeAsDouble + t, rate = rate }); }
		public void CancelInvoke() { World.invokes.RemoveAll(i => i.mb == (object)this); }
		public void CancelInvoke(string m) { World.invokes.RemoveAll(i => i.mb == (object)this && i.m == m); }
		public bool IsInvoking() { return World.invokes.Exists(i => i.mb == (object)this); }
		public bool IsInvoking(string m) { return World.invokes.Exists(i => i.mb == (object)this && i.m == m); }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform p;
		[NonSerialized] internal List<Transform> kids = new List<Transform>();
		[NonSerialized] internal Vector3 lp, ls = Vector3.one;
		[NonSerialized] internal Quaternion lr = Quaternion.identity;
		/// <summary>
		/// Only the localPosition, localRotation, localScale and position setters set this, so
		/// Translate, RotateAround and SetParent with worldStays set it too. The rotation and
		/// euler-angle setters, Rotate and SetLocalPositionAndRotation change the transform without
		/// setting it, while Unity sets hasChanged on any change.
		/// </summary>
		public bool hasChanged { get; set; }
		public Transform parent { get { return p; } set { SetParent(value, true); } }
		public void SetParent(Transform np) { SetParent(np, true); }
		public void SetParent(Transform np, bool worldStays)
		{
			if (np == p || go == null) return;
			for (Transform x = np; x != null; x = x.p) if (x == this) return;
			Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			if (p != null) p.kids.Remove(this); else World.roots.Remove(go);
			p = np;
			if (p != null) { p.kids.Add(this); go.m_scene = p.go.m_scene; } else if (!go.asset) World.roots.Add(go);
			if (worldStays) { position = wp; rotation = wr; Vector3 ps = p != null ? p.lossyScale : Vector3.one; ls = new Vector3(ps.x != 0 ? wsc.x / ps.x : wsc.x, ps.y != 0 ? wsc.y / ps.y : wsc.y, ps.z != 0 ? wsc.z / ps.z : wsc.z); }
			bool now = go.activeInHierarchy;
			if (was != now) World.ActiveChanged(go, now);
		}
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int i) { return kids[i]; }
		public Transform root { get { Transform t = this; while (t.p != null) t = t.p; return t; } }
		public bool IsChildOf(Transform t) { for (Transform x = this; x != null; x = x.p) if (x == t) return true; return false; }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/')) { if (part.Length == 0) continue; Transform f = null; foreach (Transform k in t.kids) if (k.go.name == part) { f = k; break; } if (f == null) return null; t = f; }
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
		public int GetSiblingIndex() { return p != null ? p.kids.IndexOf(this) : World.roots.IndexOf(go); }
		/// <summary>
		/// A root object keeps its place here, so SetAsFirstSibling and SetAsLastSibling do nothing
		/// on roots, while Unity reorders root objects within their scene.
		/// </summary>
		public void SetSiblingIndex(int i) { if (p == null) return; p.kids.Remove(this); p.kids.Insert(Mathf.Clamp(i, 0, p.kids.Count), this); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void DetachChildren() { foreach (Transform k in kids.ToArray()) k.SetParent(null); }
		public Vector3 localPosition { get { return lp; } set { lp = value; hasChanged = true; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; hasChanged = true; } }
		public Vector3 localScale { get { return ls; } set { ls = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 position { get { return p == null ? lp : p.TransformPoint(lp); } set { lp = p == null ? value : p.InverseTransformPoint(value); hasChanged = true; } }
		public Quaternion rotation { get { return p == null ? lr : p.rotation * lr; } set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Matrix4x4 localToWorldMatrix { get { Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls); return p == null ? m : p.localToWorldMatrix * m; } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 TransformPoint(Vector3 v) { Vector3 r = lp + lr * Vector3.Scale(ls, v); return p == null ? r : p.TransformPoint(r); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 v)
		{
			if (p != null) v = p.InverseTransformPoint(v);
			v = Quaternion.Inverse(lr) * (v - lp);
			return new Vector3(ls.x != 0 ? v.x / ls.x : 0, ls.y != 0 ? v.y / ls.y : 0, ls.z != 0 ? v.z / ls.z : 0);
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }
		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space s) { position += s == Space.Self ? TransformDirection(v) : v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(float x, float y, float z, Space s) { Translate(new Vector3(x, y, z), s); }
		public void Translate(Vector3 v, Transform rel) { position += rel != null ? rel.TransformDirection(v) : v; }
		public void Rotate(Vector3 e) { Rotate(e, Space.Self); }
		public void Rotate(Vector3 e, Space s) { Quaternion q = Quaternion.Euler(e); if (s == Space.Self) lr = lr * q; else rotation = q * rotation; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z, Space s) { Rotate(new Vector3(x, y, z), s); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space s) { Quaternion q = Quaternion.AngleAxis(angle, s == Space.Self ? TransformDirection(axis) : axis); rotation = q * rotation; }
		public void RotateAround(Vector3 pt, Vector3 axis, float angle) { Quaternion q = Quaternion.AngleAxis(angle, axis); position = pt + q * (position - pt); rotation = q * rotation; }
		public void LookAt(Transform t) { if (t != null) LookAt(t.position, Vector3.up); }
		public void LookAt(Transform t, Vector3 up) { if (t != null) LookAt(t.position, up); }
		public void LookAt(Vector3 w) { LookAt(w, Vector3.up); }
		public void LookAt(Vector3 w, Vector3 up) { Vector3 d = w - position; if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, up); }
		public void SetPositionAndRotation(Vector3 pos, Quaternion rot) { position = pos; rotation = rot; }
		public void SetLocalPositionAndRotation(Vector3 pos, Quaternion rot) { lp = pos; lr = rot; }
	}


	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(string t) { Type x = World.FindType(t); return x != null ? CreateInstance(x) : null; }
		public static ScriptableObject CreateInstance(Type t)
		{
			ScriptableObject s = (ScriptableObject)Activator.CreateInstance(t, true);
			s.name = ""; World.CallMsg(s, "Awake"); World.CallMsg(s, "OnEnable"); return s;
		}
		public void SetDirty() { }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator a, AnimatorStateInfo s, int l) { }
	}
}
