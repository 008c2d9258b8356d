// Stand-in for Unity's built-in components (renderers, colliders, camera, light, animator, animation, particles, audio source, physics): state holders that draw and play nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		public Material material { get { if (mats.Length == 0) mats = new[] { new Material() }; return mats[0]; } set { if (mats.Length == 0) mats = new[] { value }; else mats[0] = value; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { material = value; } }
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return mats; } set { mats = value ?? new Material[0]; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public LightProbeUsage lightProbeUsage { get; set; }
		public ReflectionProbeUsage reflectionProbeUsage { get; set; }
	}
	public class MeshRenderer : Renderer { public Mesh additionalVertexStreams { get; set; } }
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } } }

	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		public Camera() { all.Add(this); }
		static IEnumerable<Camera> Live() { all.RemoveAll(c => c.dead); foreach (Camera c in all.ToArray()) if (c.go != null && !c.go.asset && c.isActiveAndEnabled) yield return c; }
		public static Camera main { get { Camera first = null; foreach (Camera c in Live()) { if (c.go.tag == "MainCamera") return c; if (first == null) first = c; } return first; } }
		public static Camera current { get; internal set; }
		public float fieldOfView { get; set; } = 60;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } set { } }
		public DepthTextureMode depthTextureMode { get; set; }
		public Matrix4x4 projectionMatrix { get { return orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); } set { } }
		public Matrix4x4 worldToCameraMatrix { get { Matrix4x4 m = Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; return m; } set { } }
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
		public void ResetProjectionMatrix() { } public void ResetWorldToCameraMatrix() { } public void ResetAspect() { }
		public void Render() { } public void RenderWithShader(Shader s, string t) { } public void SetReplacementShader(Shader s, string t) { } public void ResetReplacementShader() { }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			if (orthographic) { Vector3 l = transform.InverseTransformPoint(p); float h = orthographicSize; return new Vector3(l.x / (2 * h * aspect) + 0.5f, l.y / (2 * h) + 0.5f, l.z); }
			Vector4 c = projectionMatrix * (Vector4)worldToCameraMatrix.MultiplyPoint(p); c.w = c.w == 0 ? 1 : c.w; Vector3 lp = transform.InverseTransformPoint(p);
			return new Vector3(c.x / c.w * 0.5f + 0.5f, c.y / c.w * 0.5f + 0.5f, lp.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			if (orthographic) { float h = orthographicSize; return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z)); }
			float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z; return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2 * th * aspect, (v.y - 0.5f) * 2 * th, v.z));
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3(r.width > 0 ? (s.x - r.x) / r.width : 0, r.height > 0 ? (s.y - r.y) / r.height : 0, s.z); }
	}
	public enum LightShadows { None, Hard, Soft }
	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1;
		public float range { get; set; } = 10;
		public LightShadows shadows { get; set; }
		public int cullingMask { get; set; } = -1;
	}

	public struct AnimatorStateInfo
	{
		internal int m_name, m_tag; internal float m_time, m_len, m_speed; internal bool m_loop;
		public float length { get { return m_len; } }
		public float speed { get { return m_speed; } }
		public bool loop { get { return m_loop; } }
	}
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> ps = new Dictionary<int, object>();
		readonly Dictionary<int, int> states = new Dictionary<int, int>();
		public static int StringToHash(string n) { unchecked { int h = 17; foreach (char c in n ?? "") h = h * 31 + c; return h; } }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1;
		T Get<T>(int h) { object v; return ps.TryGetValue(h, out v) && v is T t ? t : default(T); }
		public void SetTrigger(string n) { ps[StringToHash(n)] = true; }
		public void SetTrigger(int h) { ps[h] = true; }
		public void SetBool(string n, bool v) { ps[StringToHash(n)] = v; }
		public void SetBool(int h, bool v) { ps[h] = v; }
		public float GetFloat(string n) { return Get<float>(StringToHash(n)); }
		public float GetFloat(int h) { return Get<float>(h); }
		public void Play(string s) { Play(StringToHash(s), 0, 0); }
		public void Play(string s, int l) { Play(StringToHash(s), l, 0); }
		public void Play(string s, int l, float t) { Play(StringToHash(s), l, t); }
		public void Play(int h) { Play(h, 0, 0); }
		public void Play(int h, int l) { Play(h, l, 0); }
		public void Play(int h, int l, float t) { states[Math.Max(l, 0)] = h; }
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
		public void Update(float dt) { }
		public void StartPlayback() { } public void StopPlayback() { } public void StartRecording(int f) { } public void StopRecording() { }
		public void SetLookAtPosition(Vector3 p) { } public void SetLookAtWeight(float w) { }
	}

	public class Animation : Behaviour
	{
		readonly System.Collections.Generic.Dictionary<string, AnimationClip> clips = new System.Collections.Generic.Dictionary<string, AnimationClip>();
		public AnimationClip clip { get; set; }
		public bool Play() { return true; }
		public bool Play(string n) { return true; }
		public AnimationClip GetClip(string n) { AnimationClip c; if (!clips.TryGetValue(n, out c)) clips[n] = c = new AnimationClip { name = n }; return c; }
	}

	public class ParticleSystem : Component
	{
		public class MainModule { public float duration { get; set; } = 5; public bool loop { get; set; } = true; }
		double t; bool playing;
		public MainModule main { get; } = new MainModule();
		public bool isPlaying { get { return playing && (main.loop || Time.timeAsDouble - t < main.duration); } }
		public void Play() { playing = true; t = Time.timeAsDouble; foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) { p.playing = true; p.t = t; } }
		public void Stop() { playing = false; foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
		public void Clear() { }
	}

	public class AudioSource : Behaviour
	{
		double started = -1, pausedAt = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public int priority { get; set; } = 128;
		public float spread { get; set; }
		public float maxDistance { get; set; } = 500;
		public bool isPlaying { get { return started >= 0 && pausedAt < 0 && (loop || clip == null || Time.unscaled - started < clip.length); } }
		public float time { get { return started < 0 ? 0 : (float)((pausedAt >= 0 ? pausedAt : Time.unscaled) - started); } set { started = Time.unscaled - value; } }
		public void Play() { started = Time.unscaled; pausedAt = -1; }
		public void Play(ulong d) { Play(); }
		public void Stop() { started = -1; pausedAt = -1; }
		public void Pause() { if (started >= 0) pausedAt = Time.unscaled; }
		public void UnPause() { if (pausedAt >= 0) { started += Time.unscaled - pausedAt; pausedAt = -1; } }
	}
}
