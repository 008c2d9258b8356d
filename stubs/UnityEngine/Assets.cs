// Stand-in for Unity's assets and Resources: text assets read from src/Resources, ScriptableObjects from JSON there, prefabs made blank (their values from JSON there where it exists), art and audio as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Load resolves a path under the folder named by GAME_RESOURCES_DIR, or else under the first
	/// src/Resources found walking up from the working or base directory. It tries text extensions
	/// before .asset and caches one object per type and path. Make then builds a TextAsset of the
	/// file's bytes, a ScriptableObject filled from its JSON, a blank prefab whose component class
	/// is the longest class name starting the file name, or a bare instance of another type. Art
	/// and audio keep sizes and properties but hold no pixels or sound.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string root; static bool rootSought;
		static readonly string[] textExt = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };
		internal static string Root
		{
			get
			{
				if (rootSought) return root;
				rootSought = true;
				string e = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
				if (!string.IsNullOrEmpty(e) && Directory.Exists(e)) return root = Path.GetFullPath(e);
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					{
						string c = Path.Combine(d.FullName, "src", "Resources");
						if (Directory.Exists(c)) return root = c;
						if (d.Name == "src" && Directory.Exists(Path.Combine(d.FullName, "Resources"))) return root = Path.Combine(d.FullName, "Resources");
					}
				return null;
			}
		}
		internal static void Reset() { cache.Clear(); rootSought = false; root = null; }
		internal static string FindFile(string path)
		{
			if (Root == null || string.IsNullOrEmpty(path)) return null;
			string b = Path.Combine(Root, path.Replace('\\', '/'));
			foreach (string x in textExt) if (File.Exists(b + x)) return b + x;
			foreach (string x in new[] { ".asset" }) if (File.Exists(b + x)) return b + x;
			return null;
		}
		static string FileName(string path) { int i = path.LastIndexOf('/'); return i >= 0 ? path.Substring(i + 1) : path; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type t)
		{
			if (path == null) return null;
			if (Host.Loading != null) Host.Loading(path, t, FindFile(path));
			string key = t.FullName + "|" + path;
			Object o;
			if (cache.TryGetValue(key, out o) && o != null) return o;
			o = Make(path, t);
			if (o != null) { o.name = FileName(path); cache[key] = o; }
			return o;
		}
		static Object Make(string path, Type t)
		{
			string file = FindFile(path);
			// An untyped load from a folder with an "assetkind" file gives the engine type it names: "Type" for all, "Name Type" for one.
			if (t == typeof(Object) && file == null && Root != null)
			{
				string k = Path.Combine(Root, Path.GetDirectoryName(path) ?? "", "assetkind"), kind = null;
				if (File.Exists(k)) foreach (string l in File.ReadAllLines(k)) { string[] w = l.Split(' ', StringSplitOptions.RemoveEmptyEntries); if (w.Length == 1 && kind == null) kind = w[0]; else if (w.Length == 2 && w[0] == FileName(path)) { kind = w[1]; break; } }
				if (kind != null) t = typeof(Object).Assembly.GetType("UnityEngine." + kind) ?? t;
			}
			if (t == typeof(Object)) { Type so = ScriptType(file) ?? World.FindType(FileName(path)); if (so != null && typeof(ScriptableObject).IsAssignableFrom(so)) t = so; }
			// A prefab's values (JSON named after its component's class) stand for the prefab, which an untyped load gives.
			if (t == typeof(Object) && file != null && file.EndsWith(".json") && PrefabType(FileName(path)) != null)
				t = typeof(GameObject);
			if (t == typeof(TextAsset) || (t == typeof(Object) && file != null)) return file == null ? null : new TextAsset(File.ReadAllBytes(file));
			if (typeof(ScriptableObject).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				ScriptableObject so = ScriptableObject.CreateInstance(t);
				Filler.FillPlain(so, 0);
				if (file != null) try { JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so); } catch (Exception e) { Debug.LogError("Resources.Load " + path + ": " + e.Message); }
				return so;
			}
			if (t == typeof(GameObject) || t == typeof(Object) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject g = Prefab(path, typeof(Component).IsAssignableFrom(t) && !t.IsAbstract ? t : null);
				return typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : g;
			}
			if (t.IsAbstract) t = t == typeof(Texture) ? typeof(Texture2D) : null;
			if (t == null || t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			return (Object)Activator.CreateInstance(t, true);
		}
		static Type ScriptType(string file)
		{
			if (file == null || !file.EndsWith(".json")) return null;
			try { string n = (string)Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))["m_Script"]; Type t = n == null ? null : World.FindType(n); return t != null && typeof(ScriptableObject).IsAssignableFrom(t) ? t : null; }
			catch (Exception) { return null; }
		}
		static readonly Dictionary<string, Type> prefabTypes = new Dictionary<string, Type>();
		internal static Type PrefabType(string n)
		{
			Type best;
			if (prefabTypes.TryGetValue(n, out best)) return best;
			foreach (var a in World.GameFirst())
			{
				if (a.IsDynamic) continue;
				foreach (Type x in World.AllTypes(a))
					if (typeof(MonoBehaviour).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition && n.StartsWith(x.Name, StringComparison.Ordinal) && (n.Length == x.Name.Length || !char.IsLetter(n[x.Name.Length])) && (best == null || x.Name.Length > best.Name.Length)) best = x;
				if (best != null) break;
			}
			return prefabTypes[n] = best;
		}
		internal static GameObject Prefab(string path, Type t)
		{
			string n = FileName(path), file = FindFile(path);
			GameObject g = new GameObject(n, false); World.roots.Remove(g); g.asset = true; g.selfActive = true; g.blank = true;
			t = t ?? PrefabType(n);
			g.open = true;
			if (t == null && file != null && file.EndsWith(".json")) g.values = file;
			if (t != null) { Component c = World.AddComponent(g, t, false); if (c != null) Filler.Fill(c); if (c != null && file != null && file.EndsWith(".json")) Filler.Apply(c, Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file)), g); }
			return g;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type t)
		{
			List<Object> l = new List<Object>();
			if (Root == null) return l.ToArray();
			string dir = Path.Combine(Root, path ?? "");
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
				{
					string ext = Path.GetExtension(f); if (!textExt.Contains(ext) && ext != ".asset") continue;
					// An untyped LoadAll gives every file as a TextAsset, where Unity gives each
					// asset as its own type.
					Object o = Load((string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/") + Path.GetFileNameWithoutExtension(f), t == typeof(Object) ? typeof(TextAsset) : t);
					if (o != null && t.IsInstanceOfType(o)) l.Add(o);
				}
			else { Object o = Load(path, t); if (o != null) l.Add(o); }
			return l.ToArray();
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// Loads at once and returns an already finished request, where Unity loads in the
		/// background and completes on a later frame.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type t) { ResourceRequest r = new ResourceRequest(); r.m_asset = Load(path, t); r.Finish(); return r; }
		/// <summary>
		/// Does nothing, and the object stays in the cache, where Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object o) { }
		/// <summary>
		/// Unloads nothing, where Unity frees the assets no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation o = new AsyncOperation(); o.Finish(); return o; }
		public static T GetBuiltinResource<T>(string p) where T : Object { return Load<T>(p); }
		public static Object GetBuiltinResource(Type t, string p) { return Load(p, t); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return World.FindAll(typeof(T), true).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfTypeAll(Type t) { return World.FindAll(t, true).ToArray(); }
	}

	public class TextAsset : Object
	{
		byte[] data;
		public TextAsset() { data = new byte[0]; }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] b) { data = b; }
		public string text { get { int s = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(data, s, data.Length - s); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

	public class Texture : Object
	{
		internal int w = 2, h = 2;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public TextureWrapMode wrapMode { get; set; }
	}
	public class Texture2D : Texture
	{
		Color[] px;
		public Texture2D() : this(2, 2) { }
		public Texture2D(int w, int h) { this.w = w; this.h = h; }
		Color[] P { get { if (px == null || px.Length != w * h) px = new Color[Math.Max(0, w * h)]; return px; } }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) P[y * w + x] = c; }
		/// <summary>
		/// Apply does nothing, where Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool mip) { }
		public void Apply(bool mip, bool nolonger) { }
		public bool Resize(int nw, int nh) { w = nw; h = nh; px = null; return true; }
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		/// <summary>
		/// Only a PNG header's width and height are read, and no pixels are decoded; a JPEG gives
		/// true with the size unchanged. Unity decodes the image into the texture and resizes it to
		/// fit.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 0x50) { Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]); return true; }
			return data[0] == 0xFF && data[1] == 0xD8;
		}
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int w, int h, int d) { this.w = w; this.h = h; depth = d; }
		public int depth { get; set; }
		public bool useMipMap { get; set; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		public void DiscardContents() { }
	}
	public class Cubemap : Texture { }

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public Vector4 border { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		public Vector2[] uv { get { return new Vector2[0]; } }
		public Sprite() { texture = new Texture2D(2, 2); rect = new Rect(0, 0, 2, 2); }
		public static Sprite Create(Texture2D t, Rect r, Vector2 p) { return new Sprite { texture = t, rect = r, pivot = p }; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static readonly HashSet<string> keywords = new HashSet<string>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
		/// <summary>
		/// Any name gives a shader, made once and then reused, where Unity returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string n) { Shader s; if (!found.TryGetValue(n, out s)) { s = new Shader(); s.name = n; found[n] = s; } return s; }
		public static int globalMaximumLOD { get; set; } = 600;
		public static void EnableKeyword(string k) { keywords.Add(k); }
		public static void DisableKeyword(string k) { keywords.Remove(k); }
		public static void SetGlobalFloat(string n, float v) { globals[n] = v; }
		public static void SetGlobalFloat(int n, float v) { globals[n.ToString()] = v; }
		public static void SetGlobalMatrix(string n, Matrix4x4 v) { globals[n] = v; }
		public static void SetGlobalMatrix(int n, Matrix4x4 v) { globals[n.ToString()] = v; }
	}
	public sealed class ShaderVariantCollection : Object { public bool isWarmedUp { get { return true; } } public int shaderCount { get { return 0; } } public int variantCount { get { return 0; } } public void WarmUp() { } public void Clear() { } }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		readonly HashSet<string> kw = new HashSet<string>();
		public Material() { shader = Shader.Find("Standard"); }
		public Material(Shader s) { shader = s; }
		/// <summary>
		/// Copies the shader, the properties and the name but not the keywords, which Unity's copy
		/// also takes.
		/// </summary>
		public Material(Material m) { shader = m.shader; foreach (var kv in m.props) props[kv.Key] = kv.Value; name = m.name; }
		public Shader shader { get; set; }
		T Get<T>(string n, T d) { object v; return props.TryGetValue(n, out v) && v is T t ? t : d; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string n, Color c) { props[n] = c; }
		public void SetColor(int n, Color c) { props[n.ToString()] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public Color GetColor(int n) { return GetColor(n.ToString()); }
		public float GetFloat(string n) { return Get(n, 0f); }
		public float GetFloat(int n) { return GetFloat(n.ToString()); }
		public void SetInt(string n, int v) { props[n] = (float)v; }
		public void SetInt(int n, int v) { props[n.ToString()] = (float)v; }
		public int GetInt(string n) { return (int)GetFloat(n); }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public void SetVector(int n, Vector4 v) { props[n.ToString()] = v; }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
		public void SetMatrix(string n, Matrix4x4 v) { props[n] = v; }
		public void SetMatrix(int n, Matrix4x4 v) { props[n.ToString()] = v; }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public void SetTexture(int n, Texture t) { props[n.ToString()] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public Texture GetTexture(int n) { return GetTexture(n.ToString()); }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "_O"] = v; }
		public void SetTextureScale(string n, Vector2 v) { props[n + "_S"] = v; }
		public void EnableKeyword(string k) { kw.Add(k); }
		public void DisableKeyword(string k) { kw.Remove(k); }
		public void Lerp(Material a, Material b, float t) { }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public void Clear() { Clear(true); }
		public void Clear(bool keep) { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}


	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public static AudioClip Create(string n, int len, int ch, int freq, bool stream) { return new AudioClip { name = n, samples = len, channels = ch, frequency = freq, length = freq > 0 ? (float)len / freq : 0 }; }
	}

	public class Motion : Object { public bool isLooping { get { return false; } } }
	public sealed class AnimationClip : Motion
	{
		public float length { get; set; }
		public bool empty { get { return true; } }
	}
	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> over = new Dictionary<string, AnimationClip>();
		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController c) { runtimeAnimatorController = c; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimationClip this[string n] { get { AnimationClip c; over.TryGetValue(n, out c); return c; } set { over[n] = value; } }
		public AnimationClip this[AnimationClip c] { get { return c == null ? null : this[c.name]; } set { if (c != null) this[c.name] = value; } }
	}

	public static class Graphics
	{
		/// <summary>
		/// No Blit overload writes anything, where Unity draws the source into the target.
		/// </summary>
		public static void Blit(Texture s, RenderTexture d) { }
		public static void Blit(Texture s, RenderTexture d, Material m) { }
		public static void Blit(Texture s, RenderTexture d, Material m, int pass) { }
		public static void Blit(Texture s, Material m) { }
		public static void Blit(Texture s, Material m, int pass) { }
	}
	public static class GL { public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 p, bool rt) { return p; } }
	public static class RenderSettings
	{
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static UnityEngine.Rendering.AmbientMode ambientMode { get; set; }
		public static Cubemap customReflection { get; set; }
		public static int reflectionBounces { get; set; } = 1;
	}
}
