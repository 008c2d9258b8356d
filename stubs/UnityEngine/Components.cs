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
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material material { get { if (mats.Length == 0) mats = new[] { new Material() }; return mats[0]; } set { if (mats.Length == 0) mats = new[] { value }; else mats[0] = value; } }
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { material = value; } }
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return mats; } set { mats = value ?? new Material[0]; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public ShadowCastingMode shadowCastingMode { get; set; }
		public bool receiveShadows { get; set; }
		public LightProbeUsage lightProbeUsage { get; set; }
		public ReflectionProbeUsage reflectionProbeUsage { get; set; }
		public Transform probeAnchor { get; set; }
		public int lightmapIndex { get; set; } = -1;
		public bool allowOcclusionWhenDynamic { get; set; }
		public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
		public void GetPropertyBlock(MaterialPropertyBlock b) { }
		public void SetPropertyBlock(MaterialPropertyBlock b) { }
		public void GetSharedMaterials(List<Material> l) { l.Clear(); l.AddRange(mats); }
	}
	public enum MotionVectorGenerationMode { Camera, Object, ForceNoMotion }
	public sealed class MaterialPropertyBlock
	{
		public void SetFloat(string n, float v) { } public void SetFloat(int n, float v) { } public void SetColor(string n, Color c) { } public void SetColor(int n, Color c) { }
		public void SetTexture(string n, Texture t) { } public void SetVector(string n, Vector4 v) { } public void Clear() { } public bool isEmpty { get { return true; } }
	}
	public class MeshRenderer : Renderer { public Mesh additionalVertexStreams { get; set; } }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public SkinQuality quality { get; set; }
		public Bounds localBounds { get; set; }
		public bool skinnedMotionVectors { get; set; }
		public float GetBlendShapeWeight(int i) { return 0; }
		public void SetBlendShapeWeight(int i, float w) { }
		public void BakeMesh(Mesh m) { }
	}
	public enum SkinQuality { Auto, Bone1, Bone2, Bone4 = 4 }
	public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; public bool flipX { get; set; } public bool flipY { get; set; } public Vector2 size { get; set; } }
	public class LineRenderer : Renderer
	{
		Vector3[] pts = new Vector3[0];
		public int positionCount { get { return pts.Length; } set { Array.Resize(ref pts, value); } }
		public float startWidth { get; set; } public float endWidth { get; set; } public float widthMultiplier { get; set; } = 1;
		public Color startColor { get; set; } public Color endColor { get; set; } public bool useWorldSpace { get; set; } = true; public bool loop { get; set; }
		public void SetPosition(int i, Vector3 p) { if (i >= 0 && i < pts.Length) pts[i] = p; }
		public Vector3 GetPosition(int i) { return pts[i]; }
		public void SetPositions(Vector3[] p) { pts = (Vector3[])p.Clone(); }
		public void SetVertexCount(int c) { positionCount = c; }
		public void SetWidth(float a, float b) { startWidth = a; endWidth = b; }
		public void SetColors(Color a, Color b) { startColor = a; endColor = b; }
	}
	public class TrailRenderer : Renderer { public float time { get; set; } public float startWidth { get; set; } public float endWidth { get; set; } public bool emitting { get; set; } = true; public void Clear() { } }
	public class MeshFilter : Component { public Mesh mesh { get; set; } = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public PhysicMaterial material { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public float contactOffset { get; set; }
		public bool Raycast(Ray r, out RaycastHit h, float d) { h = new RaycastHit(); return false; }
		public Vector3 ClosestPoint(Vector3 p) { return p; }
		public Vector3 ClosestPointOnBounds(Vector3 p) { return p; }
	}
	public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } } }
	public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2; public int direction { get; set; } = 1; }
	public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }
	public class CharacterController : Collider { public float radius { get; set; } public float height { get; set; } public bool isGrounded { get { return true; } } public Vector3 velocity { get { return Vector3.zero; } } public CollisionFlags Move(Vector3 m) { transform.position += m; return CollisionFlags.None; } }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public class Collider2D : Behaviour { public bool isTrigger { get; set; } public Vector2 offset { get; set; } public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } } public bool OverlapPoint(Vector2 p) { return false; } }
	public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }
	public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; }
	public class Rigidbody2D : Component { public Vector2 velocity { get; set; } public bool isKinematic { get; set; } public float gravityScale { get; set; } = 1; }
	public class Collision { public GameObject gameObject { get; internal set; } public Collider collider { get; internal set; } public Transform transform { get { return gameObject?.transform; } } public Vector3 relativeVelocity { get; internal set; } public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0]; }
	public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float angularDrag { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 f) { } public void AddForce(Vector3 f, ForceMode m) { } public void AddTorque(Vector3 t) { } public void AddExplosionForce(float f, Vector3 p, float r) { }
		public void MovePosition(Vector3 p) { position = p; } public void MoveRotation(Quaternion q) { rotation = q; }
		public void Sleep() { } public void WakeUp() { } public bool IsSleeping() { return false; }
	}
	public struct RaycastHit { public Vector3 point, normal; public float distance; public Collider collider { get; set; } public Transform transform { get { return collider?.transform; } } public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } } public Vector2 textureCoord; }
	public struct RaycastHit2D { public Vector2 point, normal; public float distance; public Collider2D collider; public Transform transform { get { return collider?.transform; } } public static implicit operator bool(RaycastHit2D h) { return h.collider != null; } }
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public static bool queriesHitTriggers { get; set; } = true;
		public static bool autoSimulation { get; set; } = true;
		public static bool Raycast(Vector3 o, Vector3 d) { return false; }
		public static bool Raycast(Vector3 o, Vector3 d, float m) { return false; }
		public static bool Raycast(Vector3 o, Vector3 d, float m, int l) { return false; }
		public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit h) { h = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit h, float m) { h = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit h, float m, int l) { h = new RaycastHit(); return false; }
		public static bool Raycast(Ray r) { return false; }
		public static bool Raycast(Ray r, float m) { return false; }
		public static bool Raycast(Ray r, out RaycastHit h) { h = new RaycastHit(); return false; }
		public static bool Raycast(Ray r, out RaycastHit h, float m) { h = new RaycastHit(); return false; }
		public static bool Raycast(Ray r, out RaycastHit h, float m, int l) { h = new RaycastHit(); return false; }
		public static bool Raycast(Ray r, out RaycastHit h, float m, int l, QueryTriggerInteraction q) { h = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray r) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray r, float m) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray r, float m, int l) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 o, Vector3 d, float m, int l) { return new RaycastHit[0]; }
		public static int RaycastNonAlloc(Ray r, RaycastHit[] res, float m, int l) { return 0; }
		public static Collider[] OverlapSphere(Vector3 p, float r) { return new Collider[0]; }
		public static Collider[] OverlapSphere(Vector3 p, float r, int l) { return new Collider[0]; }
		public static Collider[] OverlapBox(Vector3 c, Vector3 h) { return new Collider[0]; }
		public static bool Linecast(Vector3 a, Vector3 b) { return false; }
		public static bool Linecast(Vector3 a, Vector3 b, out RaycastHit h) { h = new RaycastHit(); return false; }
		public static bool SphereCast(Ray r, float rad, out RaycastHit h, float m) { h = new RaycastHit(); return false; }
		public static bool CheckSphere(Vector3 p, float r) { return false; }
		public static void IgnoreCollision(Collider a, Collider b, bool i = true) { }
		public static void IgnoreLayerCollision(int a, int b, bool i = true) { }
		public static void Simulate(float s) { }
	}
	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 o, Vector2 d) { return new RaycastHit2D(); }
		public static RaycastHit2D Raycast(Vector2 o, Vector2 d, float m) { return new RaycastHit2D(); }
		public static RaycastHit2D Raycast(Vector2 o, Vector2 d, float m, int l) { return new RaycastHit2D(); }
		public static RaycastHit2D[] RaycastAll(Vector2 o, Vector2 d, float m, int l) { return new RaycastHit2D[0]; }
		public static Collider2D OverlapPoint(Vector2 p) { return null; }
		public static Collider2D OverlapPoint(Vector2 p, int l) { return null; }
		public static Collider2D[] OverlapPointAll(Vector2 p) { return new Collider2D[0]; }
		public static Collider2D[] OverlapPointAll(Vector2 p, int l) { return new Collider2D[0]; }
		public static RaycastHit2D GetRayIntersection(Ray r, float d = float.PositiveInfinity, int l = -5) { return new RaycastHit2D(); }
		public static RaycastHit2D[] GetRayIntersectionAll(Ray r, float d = float.PositiveInfinity, int l = -5) { return new RaycastHit2D[0]; }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
	public enum OpaqueSortMode { Default, FrontToBack, NoDistanceSort }
	public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
	public class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		public Camera() { all.Add(this); }
		static IEnumerable<Camera> Live() { all.RemoveAll(c => c.dead); foreach (Camera c in all.ToArray()) if (c.go != null && !c.go.asset && c.isActiveAndEnabled) yield return c; }
		public static Camera main { get { Camera first = null; foreach (Camera c in Live()) { if (c.go.tag == "MainCamera") return c; if (first == null) first = c; } return first; } }
		public static Camera current { get; internal set; }
		public static Camera[] allCameras { get { return new List<Camera>(Live()).ToArray(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }
		public static int GetAllCameras(Camera[] a) { Camera[] l = allCameras; int n = Math.Min(a.Length, l.Length); Array.Copy(l, a, n); return n; }
		public float fieldOfView { get; set; } = 60;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } set { } }
		public DepthTextureMode depthTextureMode { get; set; }
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; }
		public bool useOcclusionCulling { get; set; }
		public bool hdr { get; set; }
		public OpaqueSortMode opaqueSortMode { get; set; }
		public TransparencySortMode transparencySortMode { get; set; }
		public RenderingPath renderingPath { get; set; }
		public float[] layerCullDistances { get; set; } = new float[32];
		public bool layerCullSpherical { get; set; }
		public Matrix4x4 projectionMatrix { get { return orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); } set { } }
		public Matrix4x4 worldToCameraMatrix { get { Matrix4x4 m = Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; return m; } set { } }
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
		public Vector3 velocity { get { return Vector3.zero; } }
		public void ResetProjectionMatrix() { } public void ResetWorldToCameraMatrix() { } public void ResetAspect() { }
		public void Render() { } public void RenderWithShader(Shader s, string t) { } public void SetReplacementShader(Shader s, string t) { } public void ResetReplacementShader() { }
		public void AddCommandBuffer(CameraEvent e, CommandBuffer b) { } public void RemoveCommandBuffer(CameraEvent e, CommandBuffer b) { } public void RemoveAllCommandBuffers() { }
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
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3(r.width > 0 ? (s.x - r.x) / r.width : 0, r.height > 0 ? (s.y - r.y) / r.height : 0, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Ray ScreenPointToRay(Vector3 s) { Vector3 a = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)); return new Ray(a, orthographic ? transform.forward : a - transform.position); }
		public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(ViewportToScreenPoint(v)); }
	}
	public enum LightType { Spot, Directional, Point, Area }
	public enum LightShadows { None, Hard, Soft }
	public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1;
		public float range { get; set; } = 10;
		public float spotAngle { get; set; } = 30;
		public LightShadows shadows { get; set; }
		public float shadowStrength { get; set; } = 1;
		public float shadowBias { get; set; }
		public LightRenderMode renderMode { get; set; }
		public int cullingMask { get; set; } = -1;
		public float bounceIntensity { get; set; } = 1;
	}
	public class Skybox : Behaviour { public Material material { get; set; } }
	public class LODGroup : Component { public void ForceLOD(int i) { } public int lodCount { get { return 0; } } public bool enabled { get; set; } = true; }
	public class Projector : Behaviour { public Material material { get; set; } }
	public class Canvas : Behaviour { public int sortingOrder { get; set; } public RenderMode renderMode { get; set; } public Camera worldCamera { get; set; } public float scaleFactor { get; set; } = 1; public static void ForceUpdateCanvases() { } }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class CanvasGroup : Behaviour { public float alpha { get; set; } = 1; public bool interactable { get; set; } = true; public bool blocksRaycasts { get; set; } = true; }
	public class CanvasRenderer : Component { public void SetColor(Color c) { } public void SetAlpha(float a) { } public float GetAlpha() { return 1; } }

	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
	public struct AnimatorStateInfo
	{
		internal int m_name, m_tag; internal float m_time, m_len, m_speed; internal bool m_loop;
		public bool IsName(string n) { return Animator.StringToHash(n) == m_name || (m_name != 0 && n.EndsWith(".") == false && Animator.StringToHash(n.Substring(n.LastIndexOf('.') + 1)) == m_name); }
		public bool IsTag(string t) { return Animator.StringToHash(t) == m_tag; }
		public int shortNameHash { get { return m_name; } }
		public int fullPathHash { get { return m_name; } }
		public int nameHash { get { return m_name; } }
		public int tagHash { get { return m_tag; } }
		public float normalizedTime { get { return m_time; } }
		public float length { get { return m_len; } }
		public float speed { get { return m_speed; } }
		public float speedMultiplier { get { return 1; } }
		public bool loop { get { return m_loop; } }
	}
	public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } public float weight { get; internal set; } }
	public struct AnimatorTransitionInfo { public bool IsName(string n) { return false; } public float normalizedTime { get { return 0; } } }
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public class AnimatorControllerParameter { public string name = ""; public AnimatorControllerParameterType type; public int nameHash { get { return Animator.StringToHash(name); } } public float defaultFloat; public int defaultInt; public bool defaultBool; }
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> ps = new Dictionary<int, object>();
		readonly Dictionary<int, int> states = new Dictionary<int, int>();
		public static int StringToHash(string n) { unchecked { int h = 17; foreach (char c in n ?? "") h = h * 31 + c; return h; } }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public Avatar avatar { get; set; }
		public float speed { get; set; } = 1;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool keepAnimatorControllerStateOnDisable { get; set; }
		public bool logWarnings { get; set; }
		public bool fireEvents { get; set; } = true;
		public bool isInitialized { get { return true; } }
		public bool hasBoundPlayables { get { return false; } }
		public int layerCount { get { return 1; } }
		public int parameterCount { get { return ps.Count; } }
		public AnimatorControllerParameter[] parameters { get { return new AnimatorControllerParameter[0]; } }
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }
		public Vector3 rootPosition { get; set; }
		public Quaternion rootRotation { get; set; }
		public bool isHuman { get { return false; } }
		public float playbackTime { get; set; }
		T Get<T>(int h) { object v; return ps.TryGetValue(h, out v) && v is T t ? t : default(T); }
		public void SetTrigger(string n) { ps[StringToHash(n)] = true; }
		public void SetTrigger(int h) { ps[h] = true; }
		public void ResetTrigger(string n) { ps[StringToHash(n)] = false; }
		public void ResetTrigger(int h) { ps[h] = false; }
		public void SetBool(string n, bool v) { ps[StringToHash(n)] = v; }
		public void SetBool(int h, bool v) { ps[h] = v; }
		public bool GetBool(string n) { return Get<bool>(StringToHash(n)); }
		public bool GetBool(int h) { return Get<bool>(h); }
		public void SetInteger(string n, int v) { ps[StringToHash(n)] = v; }
		public void SetInteger(int h, int v) { ps[h] = v; }
		public int GetInteger(string n) { return Get<int>(StringToHash(n)); }
		public int GetInteger(int h) { return Get<int>(h); }
		public void SetFloat(string n, float v) { ps[StringToHash(n)] = v; }
		public void SetFloat(int h, float v) { ps[h] = v; }
		public void SetFloat(string n, float v, float d, float dt) { ps[StringToHash(n)] = v; }
		public float GetFloat(string n) { return Get<float>(StringToHash(n)); }
		public float GetFloat(int h) { return Get<float>(h); }
		public bool IsParameterControlledByCurve(string n) { return false; }
		public void Play(string s) { Play(StringToHash(s), 0, 0); }
		public void Play(string s, int l) { Play(StringToHash(s), l, 0); }
		public void Play(string s, int l, float t) { Play(StringToHash(s), l, t); }
		public void Play(int h) { Play(h, 0, 0); }
		public void Play(int h, int l) { Play(h, l, 0); }
		public void Play(int h, int l, float t) { states[Math.Max(l, 0)] = h; }
		public void PlayInFixedTime(string s, int l = -1, float t = 0) { Play(s, l, t); }
		public void CrossFade(string s, float d) { Play(s); }
		public void CrossFade(string s, float d, int l) { Play(s, l); }
		public void CrossFade(string s, float d, int l, float t) { Play(s, l, t); }
		public void CrossFade(int h, float d, int l = -1, float t = 0) { Play(h, l, t); }
		public void CrossFadeInFixedTime(string s, float d, int l = -1, float t = 0) { Play(s, l, t); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int l) { int h; states.TryGetValue(l, out h); return new AnimatorStateInfo { m_name = h, m_time = 1f, m_len = 0f, m_speed = speed }; }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int l) { return new AnimatorStateInfo(); }
		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int l) { return new AnimatorTransitionInfo(); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int l) { return new AnimatorClipInfo[0]; }
		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int l) { return new AnimatorClipInfo[0]; }
		public int GetCurrentAnimatorClipInfoCount(int l) { return 0; }
		public bool IsInTransition(int l) { return false; }
		public bool HasState(int l, int h) { return true; }
		public float GetLayerWeight(int l) { return 1; }
		public void SetLayerWeight(int l, float w) { }
		public string GetLayerName(int l) { return "Base Layer"; }
		public int GetLayerIndex(string n) { return 0; }
		public Transform GetBoneTransform(HumanBodyBones b) { return null; }
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
		public void Update(float dt) { }
		public void Rebind() { }
		public void StartPlayback() { } public void StopPlayback() { } public void StartRecording(int f) { } public void StopRecording() { }
		public void SetLookAtPosition(Vector3 p) { } public void SetLookAtWeight(float w) { }
		public void SetIKPosition(AvatarIKGoal g, Vector3 p) { } public void SetIKPositionWeight(AvatarIKGoal g, float w) { } public void SetIKRotation(AvatarIKGoal g, Quaternion q) { } public void SetIKRotationWeight(AvatarIKGoal g, float w) { }
		public void MatchTarget(Vector3 p, Quaternion r, AvatarTarget t, MatchTargetWeightMask m, float s, float e = 1) { }
	}
	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
	public enum AvatarTarget { Root, Body, LeftFoot, RightFoot, LeftHand, RightHand }
	public struct MatchTargetWeightMask { public MatchTargetWeightMask(Vector3 p, float r) { } }
	public enum HumanBodyBones { Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }
	public sealed class AnimationState : TrackedReference
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1;
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; } = 1;
		public float normalizedSpeed { get; set; } = 1;
		public float length { get { return clip != null ? clip.length : 0; } }
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public void AddMixingTransform(Transform t) { } public void AddMixingTransform(Transform t, bool r) { } public void RemoveMixingTransform(Transform t) { }
	}
	public class TrackedReference { }
	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> st = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public Bounds localBounds { get; set; }
		public bool isPlaying { get { return false; } }
		public int GetClipCount() { return st.Count; }
		AnimationState State(string n) { AnimationState s = st.Find(x => x.name == n); if (s == null) { s = new AnimationState { name = n, clip = new AnimationClip { name = n } }; st.Add(s); } return s; }
		public AnimationState this[string n] { get { return State(n); } }
		public bool Play() { return true; }
		public bool Play(string n) { State(n); return true; }
		public bool Play(PlayMode m) { return true; }
		public bool Play(string n, PlayMode m) { State(n); return true; }
		public void CrossFade(string n) { State(n); } public void CrossFade(string n, float f) { State(n); } public void CrossFade(string n, float f, PlayMode m) { State(n); }
		public AnimationState CrossFadeQueued(string n) { return State(n); } public AnimationState CrossFadeQueued(string n, float f, QueueMode q = QueueMode.CompleteOthers, PlayMode m = PlayMode.StopSameLayer) { return State(n); }
		public AnimationState PlayQueued(string n) { return State(n); } public AnimationState PlayQueued(string n, QueueMode q, PlayMode m = PlayMode.StopSameLayer) { return State(n); }
		public void Blend(string n, float w = 1, float f = 0.3f) { State(n); }
		public bool IsPlaying(string n) { return false; }
		public void Stop() { } public void Stop(string n) { } public void Rewind() { } public void Rewind(string n) { } public void Sample() { }
		public void AddClip(AnimationClip c, string n) { State(n).clip = c; } public void AddClip(AnimationClip c, string n, int a, int b, bool l = false) { AddClip(c, n); }
		public void RemoveClip(string n) { st.RemoveAll(s => s.name == n); } public void RemoveClip(AnimationClip c) { st.RemoveAll(s => s.clip == c); }
		public AnimationClip GetClip(string n) { AnimationState s = st.Find(x => x.name == n); return s?.clip; }
		public IEnumerator GetEnumerator() { return st.ToArray().GetEnumerator(); }
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
	public enum ParticleSystemSimulationSpace { Local, World, Custom }
	public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }
	public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
	public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
	public struct ParticleSystemRenderer_ { }
	public class ParticleSystemRenderer : Renderer { public Mesh mesh { get; set; } public float maxParticleSize { get; set; } }
	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode; public float constant, constantMin, constantMax, curveMultiplier; public AnimationCurve curve, curveMin, curveMax;
			public MinMaxCurve(float c) : this() { constant = constantMin = constantMax = c; }
			public MinMaxCurve(float a, float b) : this() { constantMin = a; constantMax = b; constant = b; mode = ParticleSystemCurveMode.TwoConstants; }
			public float Evaluate(float t) { return constant; }
			public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); }
		}
		public struct MinMaxGradient
		{
			public ParticleSystemGradientMode mode; public Color color, colorMin, colorMax; public Gradient gradient, gradientMin, gradientMax;
			public MinMaxGradient(Color c) : this() { color = colorMin = colorMax = c; }
			public MinMaxGradient(Color a, Color b) : this() { colorMin = a; colorMax = b; color = b; }
			public MinMaxGradient(Gradient g) : this() { gradient = g; color = Color.white; }
			public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
			public static implicit operator MinMaxGradient(Gradient g) { return new MinMaxGradient(g); }
		}
		public class MainModule
		{
			public float duration { get; set; } = 5; public bool loop { get; set; } = true; public bool prewarm { get; set; } public MinMaxCurve startDelay { get; set; }
			public MinMaxCurve startLifetime { get; set; } = 5; public MinMaxCurve startSpeed { get; set; } = 5; public MinMaxCurve startSize { get; set; } = 1; public MinMaxCurve startRotation { get; set; }
			public float startDelayMultiplier { get; set; } public float startLifetimeMultiplier { get; set; } = 1; public float startSpeedMultiplier { get; set; } = 1; public float startSizeMultiplier { get; set; } = 1;
			public MinMaxGradient startColor { get; set; } = Color.white; public float simulationSpeed { get; set; } = 1; public bool playOnAwake { get; set; } = true; public int maxParticles { get; set; } = 1000;
			public ParticleSystemSimulationSpace simulationSpace { get; set; } public ParticleSystemScalingMode scalingMode { get; set; } public MinMaxCurve gravityModifier { get; set; } public bool useUnscaledTime { get; set; }
			public ParticleSystemStopAction stopAction { get; set; }
		}
		public class EmissionModule { public bool enabled { get; set; } = true; public MinMaxCurve rateOverTime { get; set; } = 10; public float rateOverTimeMultiplier { get; set; } = 10; public MinMaxCurve rateOverDistance { get; set; } public int burstCount { get; set; } public void SetBursts(Burst[] b) { } public void SetBurst(int i, Burst b) { } public Burst GetBurst(int i) { return new Burst(); } }
		public struct Burst { public float time; public MinMaxCurve count; public int cycleCount; public float repeatInterval; public Burst(float t, short c) { time = t; count = c; cycleCount = 1; repeatInterval = 0; } public Burst(float t, float c) { time = t; count = c; cycleCount = 1; repeatInterval = 0; } }
		public class ShapeModule { public bool enabled { get; set; } = true; public float radius { get; set; } = 1; public float angle { get; set; } = 25; public Vector3 scale { get; set; } = Vector3.one; public Vector3 position { get; set; } public Vector3 rotation { get; set; } }
		public class ModuleBase { public bool enabled { get; set; } }
		public class ColorOverLifetimeModule : ModuleBase { public MinMaxGradient color { get; set; } = Color.white; }
		public class SizeOverLifetimeModule : ModuleBase { public MinMaxCurve size { get; set; } = 1; public float sizeMultiplier { get; set; } = 1; }
		public class VelocityOverLifetimeModule : ModuleBase { public MinMaxCurve x { get; set; } public MinMaxCurve y { get; set; } public MinMaxCurve z { get; set; } }
		public class TextureSheetAnimationModule : ModuleBase { public int numTilesX { get; set; } = 1; public int numTilesY { get; set; } = 1; }
		public class RotationOverLifetimeModule : ModuleBase { public MinMaxCurve z { get; set; } }
		public class NoiseModule : ModuleBase { public MinMaxCurve strength { get; set; } }
		public class TrailModule : ModuleBase { }
		public class CollisionModule : ModuleBase { }
		public class SubEmittersModule : ModuleBase { }
		public struct Particle { public Vector3 position, velocity; public float remainingLifetime, startLifetime, startSize, rotation; public Color32 startColor; }
		float t; bool playing;
		public MainModule main { get; } = new MainModule();
		public EmissionModule emission { get; } = new EmissionModule();
		public ShapeModule shape { get; } = new ShapeModule();
		public ColorOverLifetimeModule colorOverLifetime { get; } = new ColorOverLifetimeModule();
		public SizeOverLifetimeModule sizeOverLifetime { get; } = new SizeOverLifetimeModule();
		public VelocityOverLifetimeModule velocityOverLifetime { get; } = new VelocityOverLifetimeModule();
		public TextureSheetAnimationModule textureSheetAnimation { get; } = new TextureSheetAnimationModule();
		public RotationOverLifetimeModule rotationOverLifetime { get; } = new RotationOverLifetimeModule();
		public NoiseModule noise { get; } = new NoiseModule();
		public TrailModule trails { get; } = new TrailModule();
		public CollisionModule collision { get; } = new CollisionModule();
		public SubEmittersModule subEmitters { get; } = new SubEmittersModule();
		public bool isPlaying { get { return playing && (main.loop || Time.timeAsDouble - t < main.duration); } }
		public bool isStopped { get { return !isPlaying; } }
		public bool isPaused { get { return false; } }
		public bool isEmitting { get { return isPlaying; } }
		public int particleCount { get { return 0; } }
		public float time { get; set; }
		public uint randomSeed { get; set; }
		public bool useAutoRandomSeed { get; set; } = true;
		public float duration { get { return main.duration; } }
		public bool loop { get { return main.loop; } set { main.loop = value; } }
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5;
		public float startSpeed { get; set; } = 5;
		public float startSize { get; set; } = 1;
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1;
		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { playing = true; t = Time.time; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.Play(false); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.Stop(false); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior b) { Stop(withChildren); }
		public void Pause() { } public void Pause(bool c) { }
		public void Clear() { } public void Clear(bool c) { }
		public void Simulate(float t) { } public void Simulate(float t, bool c) { } public void Simulate(float t, bool c, bool r) { } public void Simulate(float t, bool c, bool r, bool f) { }
		public void Emit(int n) { } public void Emit(EmitParams p, int n) { }
		public bool IsAlive() { return isPlaying; } public bool IsAlive(bool c) { return isPlaying; }
		public int GetParticles(Particle[] p) { return 0; } public void SetParticles(Particle[] p, int n) { }
		public struct EmitParams { public Vector3 position, velocity; public float startSize, startLifetime; public Color32 startColor; }
	}
	public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }
	public class AudioSource : Behaviour
	{
		double started = -1, pausedAt = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public bool bypassReverbZones { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public int priority { get; set; } = 128;
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public float reverbZoneMix { get; set; } = 1;
		public float dopplerLevel { get; set; } = 1;
		public float spread { get; set; }
		public float minDistance { get; set; } = 1;
		public float maxDistance { get; set; } = 500;
		public AudioRolloffMode rolloffMode { get; set; }
		public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		public bool isPlaying { get { return started >= 0 && pausedAt < 0 && (loop || clip == null || Time.unscaled - started < clip.length); } }
		public float time { get { return started < 0 ? 0 : (float)((pausedAt >= 0 ? pausedAt : Time.unscaled) - started); } set { started = Time.unscaled - value; } }
		public int timeSamples { get; set; }
		public void Play() { started = Time.unscaled; pausedAt = -1; }
		public void Play(ulong d) { Play(); }
		public void PlayDelayed(float d) { started = Time.unscaled + d; pausedAt = -1; }
		public void PlayScheduled(double t) { Play(); }
		public void SetScheduledEndTime(double t) { }
		public void Stop() { started = -1; pausedAt = -1; }
		public void Pause() { if (started >= 0) pausedAt = Time.unscaled; }
		public void UnPause() { if (pausedAt >= 0) { started += Time.unscaled - pausedAt; pausedAt = -1; } }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float v) { }
		public void GetSpectrumData(float[] s, int ch, FFTWindow w) { }
		public void GetOutputData(float[] s, int ch) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p, float v) { }
	}
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
		public static void GetOutputData(float[] s, int ch) { }
		public static void GetSpectrumData(float[] s, int ch, FFTWindow w) { }
	}
	public class AudioReverbZone : Behaviour { }
	public class AudioLowPassFilter : Behaviour { public float cutoffFrequency { get; set; } = 5000; }
	public class AudioHighPassFilter : Behaviour { public float cutoffFrequency { get; set; } = 5000; }
	public enum AudioSpeakerMode { Mono = 1, Stereo = 2 }
	public struct AudioConfiguration { public AudioSpeakerMode speakerMode; public int dspBufferSize, sampleRate, numRealVoices, numVirtualVoices; }
	public static class AudioSettings
	{
		public static double dspTime { get { return Time.unscaled; } }
		public static int outputSampleRate { get { return 44100; } }
		public static AudioSpeakerMode speakerMode { get; set; } = AudioSpeakerMode.Stereo;
		public static AudioConfiguration GetConfiguration() { return new AudioConfiguration { speakerMode = speakerMode, sampleRate = 44100, dspBufferSize = 1024 }; }
		public static bool Reset(AudioConfiguration c) { return true; }
		public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;
		public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);
	}
}
