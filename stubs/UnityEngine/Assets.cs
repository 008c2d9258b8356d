// Stand-in for Unity's assets and Resources: text assets read from src/Resources, ScriptableObjects from JSON there, prefabs made blank, art and audio as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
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
				GameObject g = Prefab(FileName(path), typeof(Component).IsAssignableFrom(t) && !t.IsAbstract ? t : null);
				return typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : g;
			}
			if (t.IsAbstract) t = t == typeof(Texture) ? typeof(Texture2D) : null;
			if (t == null || t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			return (Object)Activator.CreateInstance(t, true);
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
					if (typeof(MonoBehaviour).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition && n.StartsWith(x.Name, StringComparison.Ordinal) && (best == null || x.Name.Length > best.Name.Length)) best = x;
				if (best != null) break;
			}
			return prefabTypes[n] = best;
		}
		internal static GameObject Prefab(string n, Type t)
		{
			GameObject g = new GameObject(n, false); World.roots.Remove(g); g.asset = true; g.selfActive = true;
			t = t ?? PrefabType(n);
			if (t != null) { Component c = World.AddComponent(g, t, false); if (c != null) Filler.Fill(c); }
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
					Object o = Load((string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/") + Path.GetFileNameWithoutExtension(f), t == typeof(Object) ? typeof(TextAsset) : t);
					if (o != null && t.IsInstanceOfType(o)) l.Add(o);
				}
			else { Object o = Load(path, t); if (o != null) l.Add(o); }
			return l.ToArray();
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type t) { ResourceRequest r = new ResourceRequest(); r.m_asset = Load(path, t); r.Finish(); return r; }
		public static void UnloadAsset(Object o) { }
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

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RGBAHalf = 17, RGBAFloat = 20, PVRTC_RGB2 = 30, PVRTC_RGBA2, PVRTC_RGB4, PVRTC_RGBA4, ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_4x4 = 48 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, DefaultHDR = 9 }
	public enum RenderTextureReadWrite { Default, Linear, sRGB }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public class Texture : Object
	{
		internal int w = 2, h = 2;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public TextureWrapMode wrapModeU { get; set; }
		public TextureWrapMode wrapModeV { get; set; }
		public int anisoLevel { get; set; }
		public float mipMapBias { get; set; }
		public int mipmapCount { get { return 1; } }
		public Vector2 texelSize { get { return new Vector2(1f / w, 1f / h); } }
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
		public static int masterTextureLimit { get; set; }
	}
	public class Texture2D : Texture
	{
		Color[] px;
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public Texture2D() : this(2, 2) { }
		public Texture2D(int w, int h) { this.w = w; this.h = h; }
		public Texture2D(int w, int h, TextureFormat f, bool mip) : this(w, h) { format = f; }
		public Texture2D(int w, int h, TextureFormat f, bool mip, bool linear) : this(w, h) { format = f; }
		public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
		public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
		public bool isReadable { get { return true; } }
		Color[] P { get { if (px == null || px.Length != w * h) px = new Color[Math.Max(0, w * h)]; return px; } }
		public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < w && y < h ? P[y * w + x] : Color.clear; }
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * w), (int)(v * h)); }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) P[y * w + x] = c; }
		public Color[] GetPixels() { return (Color[])P.Clone(); }
		public Color[] GetPixels(int x, int y, int bw, int bh) { Color[] r = new Color[bw * bh]; for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) r[j * bw + i] = GetPixel(x + i, y + j); return r; }
		public void SetPixels(Color[] c) { if (c != null) Array.Copy(c, P, Math.Min(c.Length, P.Length)); }
		public void SetPixels(int x, int y, int bw, int bh, Color[] c) { for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) SetPixel(x + i, y + j, c[j * bw + i]); }
		public Color32[] GetPixels32() { return P.Select(c => (Color32)c).ToArray(); }
		public void SetPixels32(Color32[] c) { SetPixels(c.Select(x => (Color)x).ToArray()); }
		public void Apply() { }
		public void Apply(bool mip) { }
		public void Apply(bool mip, bool nolonger) { }
		public bool Resize(int nw, int nh) { w = nw; h = nh; px = null; return true; }
		public bool Resize(int nw, int nh, TextureFormat f, bool m) { format = f; return Resize(nw, nh); }
		public void ReadPixels(Rect r, int x, int y) { }
		public void ReadPixels(Rect r, int x, int y, bool m) { }
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 0x50) { Resize(data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19], data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]); return true; }
			return data[0] == 0xFF && data[1] == 0xD8;
		}
		public bool LoadRawTextureData(byte[] d) { return true; }
		public byte[] GetRawTextureData() { return new byte[w * h * 4]; }
		public byte[] EncodeToPNG() { return new byte[0]; }
		public byte[] EncodeToJPG() { return new byte[0]; }
		public byte[] EncodeToJPG(int q) { return new byte[0]; }
		public void Compress(bool hq) { }
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int w, int h, int d) { this.w = w; this.h = h; depth = d; }
		public RenderTexture(int w, int h, int d, RenderTextureFormat f) : this(w, h, d) { format = f; }
		public RenderTexture(int w, int h, int d, RenderTextureFormat f, RenderTextureReadWrite rw) : this(w, h, d) { format = f; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool useMipMap { get; set; }
		public bool autoGenerateMips { get; set; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
		public void DiscardContents() { }
		public void MarkRestoreExpected() { }
		public static RenderTexture GetTemporary(int w, int h, int d = 0, RenderTextureFormat f = RenderTextureFormat.Default, RenderTextureReadWrite rw = RenderTextureReadWrite.Default, int aa = 1) { return new RenderTexture(w, h, d, f); }
		public static void ReleaseTemporary(RenderTexture t) { }
	}
	public class Cubemap : Texture { public Cubemap() { } public Cubemap(int s, TextureFormat f, bool m) { w = h = s; } }

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public Vector4 border { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		public Vector2[] uv { get { return new Vector2[0]; } }
		public Sprite() { texture = new Texture2D(2, 2); rect = new Rect(0, 0, 2, 2); }
		public static Sprite Create(Texture2D t, Rect r, Vector2 p) { return Create(t, r, p, 100f); }
		public static Sprite Create(Texture2D t, Rect r, Vector2 p, float ppu, uint ex = 0, SpriteMeshType m = SpriteMeshType.Tight, Vector4 b = default(Vector4)) { return new Sprite { texture = t, rect = r, pivot = p, pixelsPerUnit = ppu, border = b }; }
	}
	public enum SpriteMeshType { FullRect, Tight }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static readonly HashSet<string> keywords = new HashSet<string>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
		public static Shader Find(string n) { Shader s; if (!found.TryGetValue(n, out s)) { s = new Shader(); s.name = n; found[n] = s; } return s; }
		public static int PropertyToID(string n) { return n.GetHashCode(); }
		public bool isSupported { get { return true; } }
		public int maximumLOD { get; set; } = 600;
		public int renderQueue { get { return 2000; } }
		public static int globalMaximumLOD { get; set; } = 600;
		public static float globalRenderPipeline;
		public static void EnableKeyword(string k) { keywords.Add(k); }
		public static void DisableKeyword(string k) { keywords.Remove(k); }
		public static bool IsKeywordEnabled(string k) { return keywords.Contains(k); }
		public static void SetGlobalFloat(string n, float v) { globals[n] = v; }
		public static void SetGlobalFloat(int n, float v) { globals[n.ToString()] = v; }
		public static void SetGlobalInt(string n, int v) { globals[n] = v; }
		public static void SetGlobalColor(string n, Color v) { globals[n] = v; }
		public static void SetGlobalColor(int n, Color v) { globals[n.ToString()] = v; }
		public static void SetGlobalVector(string n, Vector4 v) { globals[n] = v; }
		public static void SetGlobalVector(int n, Vector4 v) { globals[n.ToString()] = v; }
		public static void SetGlobalMatrix(string n, Matrix4x4 v) { globals[n] = v; }
		public static void SetGlobalMatrix(int n, Matrix4x4 v) { globals[n.ToString()] = v; }
		public static void SetGlobalTexture(string n, Texture v) { globals[n] = v; }
		public static void SetGlobalTexture(int n, Texture v) { globals[n.ToString()] = v; }
		public static float GetGlobalFloat(string n) { object v; return globals.TryGetValue(n, out v) && v is float f ? f : 0f; }
		public static void WarmupAllShaders() { }
	}
	public sealed class ShaderVariantCollection : Object { public bool isWarmedUp { get { return true; } } public int shaderCount { get { return 0; } } public int variantCount { get { return 0; } } public void WarmUp() { } public void Clear() { } }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		readonly HashSet<string> kw = new HashSet<string>();
		public Material() { shader = Shader.Find("Standard"); }
		public Material(Shader s) { shader = s; }
		public Material(Material m) { shader = m.shader; foreach (var kv in m.props) props[kv.Key] = kv.Value; name = m.name; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public string[] shaderKeywords { get { return kw.ToArray(); } set { kw.Clear(); foreach (string k in value) kw.Add(k); } }
		public int passCount { get { return 1; } }
		public bool enableInstancing { get; set; }
		public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }
		T Get<T>(string n, T d) { object v; return props.TryGetValue(n, out v) && v is T t ? t : d; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_O", Vector2.zero); } set { props["_MainTex_ST_O"] = value; } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST_S", Vector2.one); } set { props["_MainTex_ST_S"] = value; } }
		public bool HasProperty(string n) { return true; }
		public bool HasProperty(int n) { return true; }
		public void SetColor(string n, Color c) { props[n] = c; }
		public void SetColor(int n, Color c) { props[n.ToString()] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public Color GetColor(int n) { return GetColor(n.ToString()); }
		public void SetFloat(string n, float v) { props[n] = v; }
		public void SetFloat(int n, float v) { props[n.ToString()] = v; }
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
		public Vector2 GetTextureOffset(string n) { return Get(n + "_O", Vector2.zero); }
		public Vector2 GetTextureScale(string n) { return Get(n + "_S", Vector2.one); }
		public void SetFloatArray(string n, float[] v) { props[n] = v; }
		public void SetVectorArray(string n, Vector4[] v) { props[n] = v; }
		public void SetColorArray(string n, Color[] v) { props[n] = v; }
		public void SetOverrideTag(string t, string v) { }
		public string GetTag(string t, bool s, string d = "") { return d; }
		public void SetPass(int p) { }
		public void EnableKeyword(string k) { kw.Add(k); }
		public void DisableKeyword(string k) { kw.Remove(k); }
		public bool IsKeywordEnabled(string k) { return kw.Contains(k); }
		public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.props) props[kv.Key] = kv.Value; }
		public void Lerp(Material a, Material b, float t) { }
	}
	public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4 }
	public class PhysicMaterial : Object { public float bounciness, dynamicFriction, staticFriction; }

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public Bounds bounds;
		public int subMeshCount = 1;
		public int vertexCount { get { return vertices.Length; } }
		public bool isReadable { get { return true; } }
		public void Clear() { Clear(true); }
		public void Clear(bool keep) { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void RecalculateBounds() { Bounds b = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero); foreach (Vector3 v in vertices) b.Encapsulate(v); bounds = b; }
		public void RecalculateNormals() { }
		public void RecalculateTangents() { }
		public void MarkDynamic() { }
		public void UploadMeshData(bool nolonger) { }
		public void Optimize() { }
		public void SetVertices(List<Vector3> v) { vertices = v.ToArray(); }
		public void SetNormals(List<Vector3> v) { normals = v.ToArray(); }
		public void SetUVs(int ch, List<Vector2> v) { if (ch == 0) uv = v.ToArray(); else uv2 = v.ToArray(); }
		public void SetColors(List<Color> c) { colors = c.ToArray(); }
		public void SetColors(List<Color32> c) { colors32 = c.ToArray(); }
		public void SetTriangles(int[] t, int sub) { triangles = t; }
		public void SetTriangles(List<int> t, int sub) { triangles = t.ToArray(); }
		public int[] GetTriangles(int sub) { return triangles; }
		public int[] GetIndices(int sub) { return triangles; }
		public void SetIndices(int[] i, MeshTopology t, int sub) { triangles = i; }
	}
	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
	public struct BoneWeight { public float weight0, weight1, weight2, weight3; public int boneIndex0, boneIndex1, boneIndex2, boneIndex3; }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public struct CharacterInfo { public int index, advance, glyphWidth, glyphHeight, bearing, minY, maxY, minX, maxX, size; public FontStyle style; public Rect uv, vert; public float width; public bool flipped; }
	public sealed class Font : Object
	{
		public Font() { }
		public Font(string n) { name = n; }
		public Material material { get; set; } = new Material();
		public bool dynamic { get { return true; } }
		public int fontSize { get { return 16; } }
		public int ascent { get { return 12; } }
		public int lineHeight { get { return 16; } }
		public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
		public string[] fontNames { get; set; } = new string[0];
		public static event Action<Font> textureRebuilt;
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string s) { }
		public void RequestCharactersInTexture(string s, int size) { }
		public void RequestCharactersInTexture(string s, int size, FontStyle st) { }
		public bool GetCharacterInfo(char c, out CharacterInfo ci) { return GetCharacterInfo(c, out ci, 16, FontStyle.Normal); }
		public bool GetCharacterInfo(char c, out CharacterInfo ci, int size) { return GetCharacterInfo(c, out ci, size, FontStyle.Normal); }
		public bool GetCharacterInfo(char c, out CharacterInfo ci, int size, FontStyle st) { if (size <= 0) size = 16; ci = new CharacterInfo { index = c, advance = size / 2, glyphWidth = size / 2, glyphHeight = size, minX = 0, maxX = size / 2, minY = 0, maxY = size, size = size, style = st, width = size / 2 }; return true; }
		public static Font CreateDynamicFontFromOSFont(string n, int size) { return new Font(n); }
		public static string[] GetOSInstalledFontNames() { return new string[0]; }
	}

	public enum AudioClipLoadType { DecompressOnLoad, CompressedInMemory, Streaming }
	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, MPEG = 13, OGGVORBIS = 14, WAV = 20 }
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public AudioClipLoadType loadType { get { return AudioClipLoadType.DecompressOnLoad; } }
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public bool preloadAudioData { get { return true; } }
		public bool loadInBackground { get { return false; } }
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
		public bool GetData(float[] d, int o) { return true; }
		public bool SetData(float[] d, int o) { return true; }
		public static AudioClip Create(string n, int len, int ch, int freq, bool stream) { return new AudioClip { name = n, samples = len, channels = ch, frequency = freq, length = freq > 0 ? (float)len / freq : 0 }; }
	}

	public class Motion : Object { public bool isLooping { get { return false; } } }
	public sealed class AnimationClip : Motion
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 30;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
		public bool empty { get { return true; } }
		public Bounds localBounds { get; set; }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
		public void AddEvent(AnimationEvent e) { List<AnimationEvent> l = new List<AnimationEvent>(events) { e }; events = l.ToArray(); }
		public void SampleAnimation(GameObject g, float t) { }
		public void SetCurve(string p, Type t, string prop, AnimationCurve c) { }
		public void ClearCurves() { }
	}
	public sealed class AnimationEvent { public string functionName = "", stringParameter = ""; public float time, floatParameter; public int intParameter; public Object objectReferenceParameter; public AnimationState animationState { get { return null; } } }
	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> over = new Dictionary<string, AnimationClip>();
		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController c) { runtimeAnimatorController = c; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public int overridesCount { get { return over.Count; } }
		public AnimationClip this[string n] { get { AnimationClip c; over.TryGetValue(n, out c); return c; } set { over[n] = value; } }
		public AnimationClip this[AnimationClip c] { get { return c == null ? null : this[c.name]; } set { if (c != null) this[c.name] = value; } }
		public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> l) { l.Clear(); }
		public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> l) { foreach (var kv in l) this[kv.Key] = kv.Value; }
	}
	public class Avatar : Object { public bool isValid { get { return true; } } public bool isHuman { get { return false; } } }

	public static class Graphics
	{
		public static void Blit(Texture s, RenderTexture d) { }
		public static void Blit(Texture s, RenderTexture d, Material m) { }
		public static void Blit(Texture s, RenderTexture d, Material m, int pass) { }
		public static void Blit(Texture s, Material m) { }
		public static void Blit(Texture s, Material m, int pass) { }
		public static void DrawMesh(Mesh m, Matrix4x4 x, Material mat, int layer) { }
		public static void DrawTexture(Rect r, Texture t) { }
		public static void SetRenderTarget(RenderTexture t) { RenderTexture.active = t; }
	}
	public static class GL
	{
		public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1, LINE_STRIP = 2;
		public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 p, bool rt) { return p; }
		public static void PushMatrix() { } public static void PopMatrix() { } public static void LoadOrtho() { } public static void LoadIdentity() { }
		public static void Begin(int mode) { } public static void End() { } public static void Vertex3(float x, float y, float z) { } public static void Vertex(Vector3 v) { } public static void TexCoord2(float x, float y) { } public static void Color(Color c) { }
		public static void Clear(bool d, bool c, Color bg) { } public static void Clear(bool d, bool c, Color bg, float depth) { }
		public static void Flush() { } public static void IssuePluginEvent(IntPtr f, int e) { }
		public static bool sRGBWrite { get; set; }
		public static bool invertCulling { get; set; }
		public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;
	}
	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static float ambientIntensity { get; set; } = 1;
		public static UnityEngine.Rendering.AmbientMode ambientMode { get; set; }
		public static UnityEngine.Rendering.DefaultReflectionMode defaultReflectionMode { get; set; }
		public static Cubemap customReflection { get; set; }
		public static int reflectionBounces { get; set; } = 1;
		public static float reflectionIntensity { get; set; } = 1;
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static FogMode fogMode { get; set; }
		public static Material skybox { get; set; }
		public static Light sun { get; set; }
	}
	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
}
