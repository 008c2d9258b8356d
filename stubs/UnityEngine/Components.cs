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
		/// <summary>
		/// Reading material returns the stored entry itself. Unity hands each renderer its own
		/// copy, but here changes show through sharedMaterial too.
		/// </summary>
		public Material material { get { if (mats.Length == 0) mats = new[] { new Material() }; return mats[0]; } set { if (mats.Length == 0) mats = new[] { value }; else mats[0] = value; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { material = value; } }
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return mats; } set { mats = value ?? new Material[0]; } }
		/// <summary>
		/// The bounds are always a zero-size box at the transform's position, not the mesh extent
		/// that Unity reports.
		/// </summary>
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
	public struct RaycastHit { public Vector3 point, normal; public float distance; public Collider collider { get; set; } public Transform transform { get { return collider?.transform; } } }
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		public Camera() { all.Add(this); }
		public static Camera main { get { Camera first = null; all.RemoveAll(c => c.dead); foreach (Camera c in all.ToArray()) if (c.go != null && !c.go.asset && c.isActiveAndEnabled) { if (c.go.tag == "MainCamera") return c; if (first == null) first = c; } return first; } }
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float farClipPlane { get; set; } = 1000;
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		/// <summary>
		/// The setter here ignores the value, while Unity sets a custom projection. The
		/// worldToCameraMatrix setter below also ignores its value.
		/// </summary>
		public Matrix4x4 projectionMatrix { get { return Matrix4x4.Perspective(fieldOfView, (float)Screen.width / Screen.height, nearClipPlane, farClipPlane); } set { } }
		public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } set { } }
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z, x = (p.x / Screen.width - 0.5f) * 2f, y = (p.y / Screen.height - 0.5f) * 2f;
			return transform.TransformPoint(new Vector3(x * h * aspect, y * h, p.z));
		}
		/// <summary>
		/// Nothing is rendered, unlike Unity, which renders the camera's view.
		/// </summary>
		public void Render() { }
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
		/// <summary>
		/// Play only records the state hash for the layer. No clip time, blending or state info
		/// advances, and Update below does nothing.
		/// </summary>
		public void Play(int h, int l, float t) { states[Math.Max(l, 0)] = h; }
		/// <summary>
		/// This always gives null and an empty array, where Unity returns the matching behaviours
		/// on the controller.
		/// </summary>
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
		public void Update(float dt) { }
	}

	public class Animation : Behaviour
	{
		readonly System.Collections.Generic.Dictionary<string, AnimationClip> clips = new System.Collections.Generic.Dictionary<string, AnimationClip>();
		public AnimationClip clip { get; set; }
		/// <summary>
		/// Both Play overloads return true without starting anything, and Sample is empty.
		/// </summary>
		public bool Play() { return true; }
		public bool Play(string n) { return true; }
		public AnimationClip GetClip(string n) { AnimationClip c; if (!clips.TryGetValue(n, out c)) clips[n] = c = new AnimationClip { name = n }; return c; }
		readonly System.Collections.Generic.Dictionary<string, AnimationState> states = new System.Collections.Generic.Dictionary<string, AnimationState>();
		public AnimationState this[string n] { get { AnimationState a; if (!states.TryGetValue(n, out a)) states[n] = a = new AnimationState { name = n }; return a; } }
		public void Stop() { foreach (AnimationState a in states.Values) { a.enabled = false; a.time = 0; } }
		public void Sample() { }
	}

	public class AnimationState
	{
		public string name { get; set; }
		public float time { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
	}

	public class ParticleSystem : Component
	{
		public class MainModule { public float duration { get; set; } = 5; public bool loop { get; set; } = true; }
		double t; bool playing;
		public MainModule main { get; } = new MainModule();
		public class ShapeModule { public float radius { get; set; } = 1; }
		public ShapeModule shape { get; } = new ShapeModule();
		public bool isPlaying { get { return playing && (main.loop || Time.timeAsDouble - t < main.duration); } }
		public void Play() { playing = true; t = Time.timeAsDouble; foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) { p.playing = true; p.t = t; } }
		public void Stop() { playing = false; foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
		/// <summary>
		/// Clear does nothing here, while Unity removes the live particles.
		/// </summary>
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
		/// <summary>
		/// The delay argument is ignored and playback starts at once, unlike Unity, which waits
		/// that many samples.
		/// </summary>
		public void Play(ulong d) { Play(); }
		public void Stop() { started = -1; pausedAt = -1; }
		public void Pause() { if (started >= 0) pausedAt = Time.unscaled; }
		public void UnPause() { if (pausedAt >= 0) { started += Time.unscaled - pausedAt; pausedAt = -1; } }
	}
}
