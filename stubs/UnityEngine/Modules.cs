// Stand-in for Unity's smaller modules (Rendering, Audio mixer, Events, EventSystems, UI, Networking/WWW, SocialPlatforms, GUI, Gizmos, Android bridge, UnityEditor): plain types, no device, no network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
	public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
	public enum DefaultReflectionMode { Skybox, Custom }
	public enum CameraEvent { BeforeDepthTexture, AfterDepthTexture, BeforeDepthNormalsTexture, AfterDepthNormalsTexture, BeforeGBuffer, AfterGBuffer, BeforeLighting, AfterLighting, BeforeFinalPass, AfterFinalPass, BeforeForwardOpaque, AfterForwardOpaque, BeforeImageEffectsOpaque, AfterImageEffectsOpaque, BeforeSkybox, AfterSkybox, BeforeForwardAlpha, AfterForwardAlpha, BeforeImageEffects, AfterImageEffects, AfterEverything }
	public enum BuiltinRenderTextureType { CameraTarget = 2, CurrentActive = 1 }
	public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
	public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
	public enum CullMode { Off, Front, Back }
	public struct RenderTargetIdentifier { public RenderTargetIdentifier(int id) { } public static implicit operator RenderTargetIdentifier(RenderTexture t) { return new RenderTargetIdentifier(); } public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType t) { return new RenderTargetIdentifier(); } }
	public class CommandBuffer : IDisposable
	{
		public string name { get; set; } = "";
		public void Clear() { } public void Release() { } public void Dispose() { }
		public void Blit(RenderTargetIdentifier s, RenderTargetIdentifier d) { } public void Blit(RenderTargetIdentifier s, RenderTargetIdentifier d, Material m) { } public void Blit(RenderTargetIdentifier s, RenderTargetIdentifier d, Material m, int p) { }
		public void SetRenderTarget(RenderTargetIdentifier t) { } public void ClearRenderTarget(bool d, bool c, Color bg) { }
		public void GetTemporaryRT(int id, int w, int h, int d = 0, FilterMode f = FilterMode.Point) { } public void ReleaseTemporaryRT(int id) { }
		public void DrawRenderer(Renderer r, Material m) { } public void DrawRenderer(Renderer r, Material m, int s) { } public void DrawRenderer(Renderer r, Material m, int s, int p) { }
		public void SetGlobalTexture(string n, RenderTargetIdentifier t) { } public void SetGlobalFloat(string n, float v) { }
	}
	public static class GraphicsSettings { public static ScriptableRenderPipelineAsset renderPipelineAsset { get; set; } }
	public class ScriptableRenderPipelineAsset : ScriptableObject { }
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> ps = new Dictionary<string, float>();
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public AudioMixerUpdateMode updateMode { get; set; }
		public bool SetFloat(string n, float v) { ps[n] = v; return true; }
		public bool GetFloat(string n, out float v) { return ps.TryGetValue(n, out v); }
		public bool ClearFloat(string n) { return ps.Remove(n); }
		public AudioMixerSnapshot FindSnapshot(string n) { return new AudioMixerSnapshot { name = n, audioMixer = this }; }
		public AudioMixerGroup[] FindMatchingGroups(string p) { return new[] { new AudioMixerGroup { name = p ?? "Master", audioMixer = this } }; }
		public void TransitionToSnapshots(AudioMixerSnapshot[] s, float[] w, float t) { }
	}
	public enum AudioMixerUpdateMode { Normal, UnscaledTime }
	public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; internal set; } }
	public class AudioMixerSnapshot : Object { public AudioMixer audioMixer { get; internal set; } public void TransitionTo(float t) { } }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 a);
	public delegate void UnityAction<T0, T1>(T0 a, T1 b);
	public delegate void UnityAction<T0, T1, T2>(T0 a, T1 b, T2 c);
	[Serializable] public abstract class UnityEventBase { public void RemoveAllListeners() { Clear(); } internal abstract void Clear(); public int GetPersistentEventCount() { return 0; } public string GetPersistentMethodName(int i) { return ""; } }
	[Serializable] public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> l = new List<UnityAction>();
		List<UnityAction> L { get { return l ?? (l = new List<UnityAction>()); } }
		public void AddListener(UnityAction a) { L.Add(a); }
		public void RemoveListener(UnityAction a) { L.Remove(a); }
		internal override void Clear() { L.Clear(); }
		public void Invoke() { foreach (UnityAction a in L.ToArray()) a(); }
	}
	[Serializable] public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> l = new List<UnityAction<T0>>();
		List<UnityAction<T0>> L { get { return l ?? (l = new List<UnityAction<T0>>()); } }
		public void AddListener(UnityAction<T0> a) { L.Add(a); }
		public void RemoveListener(UnityAction<T0> a) { L.Remove(a); }
		internal override void Clear() { L.Clear(); }
		public void Invoke(T0 x) { foreach (UnityAction<T0> a in L.ToArray()) a(x); }
	}
	[Serializable] public class UnityEvent<T0, T1> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0, T1>> l = new List<UnityAction<T0, T1>>();
		List<UnityAction<T0, T1>> L { get { return l ?? (l = new List<UnityAction<T0, T1>>()); } }
		public void AddListener(UnityAction<T0, T1> a) { L.Add(a); }
		public void RemoveListener(UnityAction<T0, T1> a) { L.Remove(a); }
		internal override void Clear() { L.Clear(); }
		public void Invoke(T0 x, T1 y) { foreach (UnityAction<T0, T1> a in L.ToArray()) a(x, y); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { public virtual bool IsActive() { return isActiveAndEnabled; } }
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }
		public bool sendNavigationEvents { get; set; } = true;
		public int pixelDragThreshold { get; set; } = 10;
		public void SetSelectedGameObject(GameObject g) { currentSelectedGameObject = g; }
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int id) { return false; }
		public void RaycastAll(PointerEventData d, List<RaycastResult> r) { r.Clear(); }
	}
	public struct RaycastResult { public GameObject gameObject; public float distance; }
	public class BaseEventData { public BaseEventData(EventSystem e) { } public GameObject selectedObject { get; set; } public void Use() { } }
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem e) : base(e) { }
		public Vector2 position, delta, pressPosition; public int pointerId, clickCount; public float clickTime;
		public GameObject pointerPress, pointerEnter, pointerDrag, rawPointerPress; public InputButton button; public bool dragging;
		public enum InputButton { Left, Right, Middle }
	}
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material { get; set; }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public virtual void SetAllDirty() { } public virtual void SetVerticesDirty() { } public virtual void SetMaterialDirty() { } public virtual void SetLayoutDirty() { }
		public void CrossFadeAlpha(float a, float d, bool i) { color.a = a; }
		public void CrossFadeColor(Color c, float d, bool i, bool a) { color = c; }
	}
	public class MaskableGraphic : Graphic { public bool maskable = true; }
	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font; public int fontSize = 14; public FontStyle fontStyle; public TextAnchor alignment; public bool supportRichText = true, resizeTextForBestFit; public float lineSpacing = 1;
		public HorizontalWrapMode horizontalOverflow; public VerticalWrapMode verticalOverflow;
		public float preferredWidth { get { return (text ?? "").Length * fontSize * 0.5f; } }
		public float preferredHeight { get { return fontSize; } }
	}
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }
	public class Image : MaskableGraphic
	{
		public Sprite sprite, overrideSprite; public Type type; public bool preserveAspect, fillCenter = true, fillClockwise = true; public float fillAmount = 1; public FillMethod fillMethod; public int fillOrigin;
		public void SetNativeSize() { }
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	}
	public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }
	public class Selectable : UIBehaviour { public bool interactable = true; public Graphic targetGraphic; public void Select() { } }
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public void OnPointerClick(PointerEventData e) { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}
	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent(); public ToggleGroup group; public Graphic graphic;
		[SerializeField] bool m_IsOn;
		public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
	}
	public class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }
	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent(); public float minValue, maxValue = 1; public bool wholeNumbers;
		[SerializeField] float m_Value;
		public float value { get { return m_Value; } set { float v = Mathf.Clamp(value, minValue, maxValue); if (wholeNumbers) v = Mathf.Round(v); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
		public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, value); } set { this.value = Mathf.Lerp(minValue, maxValue, value); } }
	}
	public class Scrollbar : Selectable { public float value, size; }
	public class ScrollRect : UIBehaviour { public RectTransform content, viewport; public bool horizontal = true, vertical = true; public Vector2 normalizedPosition; public float horizontalNormalizedPosition, verticalNormalizedPosition; public void StopMovement() { } }
	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent(); public OnChangeEvent onValueChanged = new OnChangeEvent(); public int characterLimit; public Text textComponent; public Graphic placeholder;
		[SerializeField] string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; onValueChanged.Invoke(m_Text); } }
		public bool isFocused { get { return false; } }
		public void ActivateInputField() { } public void DeactivateInputField() { }
	}
	public class Dropdown : Selectable
	{
		[Serializable] public class OptionData { public string text = ""; public Sprite image; public OptionData() { } public OptionData(string t) { text = t; } }
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		public List<OptionData> options = new List<OptionData>(); public DropdownEvent onValueChanged = new DropdownEvent(); public int value;
		public void AddOptions(List<string> o) { foreach (string s in o) options.Add(new OptionData(s)); } public void ClearOptions() { options.Clear(); } public void RefreshShownValue() { }
	}
	public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	public class RectMask2D : UIBehaviour { }
	public class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); public TextAnchor childAlignment; }
	public class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing; public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth, childControlHeight; }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize = new Vector2(100, 100), spacing; public int constraintCount; }
	public class ContentSizeFitter : UIBehaviour { }
	public class LayoutElement : UIBehaviour { public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1; public bool ignoreLayout; }
	public class CanvasScaler : UIBehaviour { public Vector2 referenceResolution = new Vector2(800, 600); public float matchWidthOrHeight; }
	public class GraphicRaycaster : UIBehaviour { }
	public class Outline : UIBehaviour { public Color effectColor = Color.black; public Vector2 effectDistance = new Vector2(1, -1); }
	public class Shadow : UIBehaviour { public Color effectColor = Color.black; public Vector2 effectDistance = new Vector2(1, -1); }
	public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform r) { } public static void MarkLayoutForRebuild(RectTransform r) { } }
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url) { this.url = url; Debug.Log("WWW " + url + ": no network"); }
		public WWW(string url, byte[] post) : this(url) { }
		public WWW(string url, WWWForm form) : this(url) { }
		public WWW(string url, byte[] post, Dictionary<string, string> headers) : this(url) { }
		public string url { get; private set; }
		public override bool keepWaiting { get { return false; } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1; } }
		public float uploadProgress { get { return 1; } }
		public string error { get { return "Cannot connect to destination host"; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public int bytesDownloaded { get { return 0; } }
		public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public Texture2D textureNonReadable { get { return texture; } }
		public AudioClip GetAudioClip() { return AudioClip.Create("", 0, 1, 44100, false); }
		public AudioClip GetAudioClip(bool t) { return GetAudioClip(); }
		public AudioClip GetAudioClip(bool t, bool s) { return GetAudioClip(); }
		public AssetBundle assetBundle { get { return null; } }
		public void LoadImageIntoTexture(Texture2D t) { }
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
		public static WWW LoadFromCacheOrDownload(string url, int v) { return new WWW(url); }
	}
	public class WWWForm
	{
		readonly StringBuilder sb = new StringBuilder();
		public Dictionary<string, string> headers { get; } = new Dictionary<string, string>();
		public byte[] data { get { return Encoding.UTF8.GetBytes(sb.ToString()); } }
		public void AddField(string n, string v) { if (sb.Length > 0) sb.Append('&'); sb.Append(Uri.EscapeDataString(n)).Append('=').Append(Uri.EscapeDataString(v ?? "")); }
		public void AddField(string n, int v) { AddField(n, v.ToString()); }
		public void AddBinaryData(string n, byte[] d) { } public void AddBinaryData(string n, byte[] d, string f) { } public void AddBinaryData(string n, byte[] d, string f, string m) { }
	}
	public class AssetBundle : Object
	{
		public Object LoadAsset(string n) { return null; } public T LoadAsset<T>(string n) where T : Object { return null; } public Object LoadAsset(string n, Type t) { return null; }
		public Object[] LoadAllAssets() { return new Object[0]; } public string[] GetAllAssetNames() { return new string[0]; } public bool Contains(string n) { return false; }
		public void Unload(bool all) { } public static void UnloadAllAssetBundles(bool all) { }
		public static AssetBundle LoadFromFile(string p) { return null; } public static AssetBundle LoadFromMemory(byte[] b) { return null; }
	}
	public class Ping { public Ping(string a) { ip = a; } public string ip { get; } public bool isDone { get { return true; } } public int time { get { return -1; } } public void DestroyPing() { } }

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string cls, params object[] args) { } internal AndroidJavaObject() { }
		public void Call(string m, params object[] a) { } public T Call<T>(string m, params object[] a) { return default(T); }
		public void CallStatic(string m, params object[] a) { } public T CallStatic<T>(string m, params object[] a) { return default(T); }
		public T Get<T>(string f) { return default(T); } public void Set<T>(string f, T v) { } public T GetStatic<T>(string f) { return default(T); } public void SetStatic<T>(string f, T v) { }
		public IntPtr GetRawObject() { return IntPtr.Zero; } public IntPtr GetRawClass() { return IntPtr.Zero; }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string cls) { } }
	public class AndroidJavaProxy { public readonly AndroidJavaClass javaInterface; public AndroidJavaProxy(string i) { } public virtual AndroidJavaObject Invoke(string m, object[] a) { return null; } }
	public class AndroidJavaRunnable { }
	public static class AndroidJNI { public static int AttachCurrentThread() { return 0; } public static int DetachCurrentThread() { return 0; } }

	public static class Cursor { public static bool visible { get; set; } public static CursorLockMode lockState { get; set; } public static void SetCursor(Texture2D t, Vector2 h, CursorMode m) { } }
	public enum CursorLockMode { None, Locked, Confined }
	public enum CursorMode { Auto, ForceSoftware }

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; }
		public static void DrawLine(Vector3 a, Vector3 b) { } public static void DrawWireCube(Vector3 c, Vector3 s) { } public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawWireSphere(Vector3 c, float r) { } public static void DrawSphere(Vector3 c, float r) { } public static void DrawRay(Vector3 f, Vector3 d) { } public static void DrawIcon(Vector3 c, string n) { }
	}
	public class GUIContent { public string text = "", tooltip = ""; public Texture image; public GUIContent() { } public GUIContent(string t) { text = t; } public GUIContent(string t, string tip) { text = t; tooltip = tip; } public static GUIContent none { get { return new GUIContent(); } } }
	public class GUIStyleState { public Color textColor; public Texture2D background; }
	public class GUIStyle
	{
		public GUIStyle() { } public GUIStyle(GUIStyle o) { }
		public int fontSize; public FontStyle fontStyle; public TextAnchor alignment; public bool wordWrap, richText; public Font font;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset();
		public float fixedWidth, fixedHeight; public bool stretchWidth, stretchHeight;
		public Vector2 CalcSize(GUIContent c) { return new Vector2((c?.text ?? "").Length * 8, 16); }
		public float CalcHeight(GUIContent c, float w) { return 16; }
		public static GUIStyle none { get { return new GUIStyle(); } }
	}
	public class GUISkin : ScriptableObject { public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), textField = new GUIStyle(), textArea = new GUIStyle(), window = new GUIStyle(), toggle = new GUIStyle(); public Font font; }
	public class GUILayoutOption { }
	public static class GUI
	{
		public static GUISkin skin { get; set; } = ScriptableObject.CreateInstance<GUISkin>();
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void Label(Rect r, string t) { } public static void Label(Rect r, string t, GUIStyle s) { } public static void Label(Rect r, GUIContent c) { } public static void Label(Rect r, GUIContent c, GUIStyle s) { }
		public static bool Button(Rect r, string t) { return false; } public static bool Button(Rect r, string t, GUIStyle s) { return false; } public static bool Button(Rect r, GUIContent c) { return false; } public static bool Button(Rect r, GUIContent c, GUIStyle s) { return false; }
		public static void Box(Rect r, string t) { } public static void Box(Rect r, string t, GUIStyle s) { } public static void Box(Rect r, GUIContent c) { }
		public static void DrawTexture(Rect r, Texture t) { } public static void DrawTexture(Rect r, Texture t, ScaleMode m) { } public static void DrawTexture(Rect r, Texture t, ScaleMode m, bool a) { }
		public static string TextField(Rect r, string t) { return t; } public static string TextField(Rect r, string t, int max) { return t; } public static string TextArea(Rect r, string t) { return t; }
		public static bool Toggle(Rect r, bool v, string t) { return v; }
		public static float HorizontalSlider(Rect r, float v, float a, float b) { return v; } public static float VerticalSlider(Rect r, float v, float a, float b) { return v; }
		public static Vector2 BeginScrollView(Rect p, Vector2 s, Rect v) { return s; } public static void EndScrollView() { }
		public static void BeginGroup(Rect r) { } public static void EndGroup() { }
		public static Rect Window(int id, Rect r, WindowFunction f, string t) { return r; }
		public delegate void WindowFunction(int id);
		public static void DragWindow() { } public static void FocusControl(string n) { } public static void SetNextControlName(string n) { } public static string GetNameOfFocusedControl() { return ""; }
	}
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public static class GUILayout
	{
		public static void Label(string t, params GUILayoutOption[] o) { } public static void Label(string t, GUIStyle s, params GUILayoutOption[] o) { } public static void Label(Texture t, params GUILayoutOption[] o) { }
		public static bool Button(string t, params GUILayoutOption[] o) { return false; } public static bool Button(string t, GUIStyle s, params GUILayoutOption[] o) { return false; }
		public static void Box(string t, params GUILayoutOption[] o) { }
		public static string TextField(string t, params GUILayoutOption[] o) { return t; } public static string TextArea(string t, params GUILayoutOption[] o) { return t; }
		public static bool Toggle(bool v, string t, params GUILayoutOption[] o) { return v; }
		public static float HorizontalSlider(float v, float a, float b, params GUILayoutOption[] o) { return v; }
		public static void BeginHorizontal(params GUILayoutOption[] o) { } public static void BeginHorizontal(GUIStyle s, params GUILayoutOption[] o) { } public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { } public static void BeginVertical(GUIStyle s, params GUILayoutOption[] o) { } public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 p, params GUILayoutOption[] o) { return p; } public static void EndScrollView() { }
		public static void BeginArea(Rect r) { } public static void BeginArea(Rect r, GUIStyle s) { } public static void EndArea() { }
		public static void Space(float p) { } public static void FlexibleSpace() { }
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); } public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); } public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); } public static GUILayoutOption MaxHeight(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool e) { return new GUILayoutOption(); } public static GUILayoutOption ExpandHeight(bool e) { return new GUILayoutOption(); }
	}
	public sealed class Event { public static Event current { get; } = new Event(); public EventType type { get; set; } public KeyCode keyCode { get; set; } public Vector2 mousePosition { get; set; } public char character { get; set; } public void Use() { } }
	public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, DragUpdated, DragPerform, Ignore = 11, Used = 12 }
	public static class ScreenCapture { public static void CaptureScreenshot(string f) { } public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); } }
}

namespace UnityEngine.Networking
{
	public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
	public class DownloadHandler : IDisposable
	{
		public virtual string text { get { return ""; } }
		public virtual byte[] data { get { return new byte[0]; } }
		public bool isDone { get { return true; } }
		public void Dispose() { }
	}
	public class DownloadHandlerBuffer : DownloadHandler { }
	public class DownloadHandlerTexture : DownloadHandler { public DownloadHandlerTexture() { } public DownloadHandlerTexture(bool r) { } public Texture2D texture { get { return new Texture2D(2, 2); } } public static Texture2D GetContent(UnityWebRequest r) { return new Texture2D(2, 2); } }
	public class DownloadHandlerFile : DownloadHandler { public DownloadHandlerFile(string p) { } public bool removeFileOnAbort { get; set; } }
	public class DownloadHandlerAudioClip : DownloadHandler { public DownloadHandlerAudioClip(string u, AudioType t) { } public AudioClip audioClip { get { return AudioClip.Create("", 0, 1, 44100, false); } } public static AudioClip GetContent(UnityWebRequest r) { return AudioClip.Create("", 0, 1, 44100, false); } }
	public class DownloadHandlerAssetBundle : DownloadHandler { public DownloadHandlerAssetBundle(string u, uint c) { } public AssetBundle assetBundle { get { return null; } } public static AssetBundle GetContent(UnityWebRequest r) { return null; } }
	public class UploadHandler : IDisposable { public string contentType { get; set; } public byte[] data { get; protected set; } public void Dispose() { } }
	public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] d) { data = d; } }
	public class CertificateHandler : IDisposable { protected virtual bool ValidateCertificate(byte[] c) { return false; } public void Dispose() { } }
	public class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }
	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE", kHttpVerbHEAD = "HEAD";
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		bool sent;
		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler d, UploadHandler u) { this.url = url; this.method = method; downloadHandler = d; uploadHandler = u; }
		public string url { get; set; }
		public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
		public string method { get; set; } = "GET";
		public int timeout { get; set; }
		public bool chunkedTransfer { get; set; }
		public bool useHttpContinue { get; set; }
		public int redirectLimit { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public CertificateHandler certificateHandler { get; set; }
		public bool isDone { get { return sent; } }
		public bool isNetworkError { get { return sent; } }
		public bool isHttpError { get { return false; } }
		public Result result { get { return sent ? Result.ConnectionError : Result.InProgress; } }
		public string error { get { return sent ? "Cannot connect to destination host" : null; } }
		public long responseCode { get { return 0; } }
		public float downloadProgress { get { return sent ? 1 : 0; } }
		public float uploadProgress { get { return sent ? 1 : 0; } }
		public ulong downloadedBytes { get { return 0; } }
		public ulong uploadedBytes { get { return 0; } }
		public void SetRequestHeader(string n, string v) { headers[n] = v; }
		public string GetRequestHeader(string n) { string v; return headers.TryGetValue(n, out v) ? v : null; }
		public string GetResponseHeader(string n) { return null; }
		public Dictionary<string, string> GetResponseHeaders() { return new Dictionary<string, string>(); }
		public UnityWebRequestAsyncOperation SendWebRequest() { sent = true; Debug.Log("UnityWebRequest " + method + " " + url + ": no network"); UnityWebRequestAsyncOperation o = new UnityWebRequestAsyncOperation { webRequest = this }; o.Finish(); return o; }
		public AsyncOperation Send() { return SendWebRequest(); }
		public void Abort() { }
		public void Dispose() { }
		public static UnityWebRequest Get(string u) { return new UnityWebRequest(u, "GET", new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Delete(string u) { return new UnityWebRequest(u, "DELETE"); }
		public static UnityWebRequest Head(string u) { return new UnityWebRequest(u, "HEAD"); }
		public static UnityWebRequest Post(string u, string d) { return new UnityWebRequest(u, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(d ?? ""))); }
		public static UnityWebRequest Post(string u, WWWForm f) { return new UnityWebRequest(u, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(f.data)); }
		public static UnityWebRequest Post(string u, Dictionary<string, string> f) { return new UnityWebRequest(u, "POST", new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Put(string u, string d) { return new UnityWebRequest(u, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(d ?? ""))); }
		public static UnityWebRequest Put(string u, byte[] d) { return new UnityWebRequest(u, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(d)); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
	}
	public static class UnityWebRequestTexture { public static UnityWebRequest GetTexture(string u) { return new UnityWebRequest(u, "GET", new DownloadHandlerTexture(), null); } public static UnityWebRequest GetTexture(string u, bool r) { return GetTexture(u); } }
	public static class UnityWebRequestMultimedia { public static UnityWebRequest GetAudioClip(string u, AudioType t) { return new UnityWebRequest(u, "GET", new DownloadHandlerAudioClip(u, t), null); } }
	public static class UnityWebRequestAssetBundle { public static UnityWebRequest GetAssetBundle(string u) { return new UnityWebRequest(u, "GET", new DownloadHandlerAssetBundle(u, 0), null); } public static UnityWebRequest GetAssetBundle(string u, uint v, uint c) { return GetAssetBundle(u); } }
}

namespace UnityEngine.SocialPlatforms
{
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
	public enum UserScope { Global, FriendsOnly }
	public enum TimeScope { Today, Week, AllTime }
	public struct Range { public int from, count; public Range(int f, int c) { from = f; count = c; } }
	public interface IUserProfile { string userName { get; } string id { get; } bool isFriend { get; } UserState state { get; } Texture2D image { get; } }
	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> cb); void Authenticate(Action<bool, string> cb); void LoadFriends(Action<bool> cb);
		IUserProfile[] friends { get; } bool authenticated { get; } bool underage { get; }
	}
	public interface IScore { void ReportScore(Action<bool> cb); string leaderboardID { get; set; } long value { get; set; } DateTime date { get; } string formattedValue { get; } string userID { get; } int rank { get; } }
	public interface IAchievement { void ReportProgress(Action<bool> cb); string id { get; set; } double percentCompleted { get; set; } bool completed { get; } bool hidden { get; } DateTime lastReportedDate { get; } }
	public interface IAchievementDescription { string id { get; set; } string title { get; } Texture2D image { get; } string achievedDescription { get; } string unachievedDescription { get; } bool hidden { get; } int points { get; } }
	public interface ILeaderboard
	{
		void SetUserFilter(string[] ids); void LoadScores(Action<bool> cb);
		bool loading { get; } string id { get; set; } UserScope userScope { get; set; } Range range { get; set; } TimeScope timeScope { get; set; }
		IScore localUserScore { get; } uint maxRange { get; } IScore[] scores { get; } string title { get; }
	}
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] ids, Action<IUserProfile[]> cb); void ReportProgress(string id, double p, Action<bool> cb); void LoadAchievementDescriptions(Action<IAchievementDescription[]> cb);
		void LoadAchievements(Action<IAchievement[]> cb); IAchievement CreateAchievement(); void ReportScore(long s, string board, Action<bool> cb); void LoadScores(string board, Action<IScore[]> cb);
		ILeaderboard CreateLeaderboard(); void ShowAchievementsUI(); void ShowLeaderboardUI(); void Authenticate(ILocalUser u, Action<bool> cb); void Authenticate(ILocalUser u, Action<bool, string> cb);
		void LoadFriends(ILocalUser u, Action<bool> cb); void LoadScores(ILeaderboard b, Action<bool> cb); bool GetLoading(ILeaderboard b);
	}
	class OfflineUser : ILocalUser
	{
		public void Authenticate(Action<bool> cb) { cb?.Invoke(false); } public void Authenticate(Action<bool, string> cb) { cb?.Invoke(false, "signed out"); } public void LoadFriends(Action<bool> cb) { cb?.Invoke(false); }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } } public bool authenticated { get { return false; } } public bool underage { get { return false; } }
		public string userName { get { return ""; } } public string id { get { return ""; } } public bool isFriend { get { return false; } } public UserState state { get { return UserState.Offline; } } public Texture2D image { get { return null; } }
	}
	class OfflinePlatform : ISocialPlatform
	{
		public ILocalUser localUser { get; } = new OfflineUser();
		public void LoadUsers(string[] ids, Action<IUserProfile[]> cb) { cb?.Invoke(new IUserProfile[0]); } public void ReportProgress(string id, double p, Action<bool> cb) { cb?.Invoke(false); }
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> cb) { cb?.Invoke(new IAchievementDescription[0]); } public void LoadAchievements(Action<IAchievement[]> cb) { cb?.Invoke(new IAchievement[0]); }
		public IAchievement CreateAchievement() { return null; } public void ReportScore(long s, string b, Action<bool> cb) { cb?.Invoke(false); } public void LoadScores(string b, Action<IScore[]> cb) { cb?.Invoke(new IScore[0]); }
		public ILeaderboard CreateLeaderboard() { return null; } public void ShowAchievementsUI() { } public void ShowLeaderboardUI() { }
		public void Authenticate(ILocalUser u, Action<bool> cb) { cb?.Invoke(false); } public void Authenticate(ILocalUser u, Action<bool, string> cb) { cb?.Invoke(false, "signed out"); }
		public void LoadFriends(ILocalUser u, Action<bool> cb) { cb?.Invoke(false); } public void LoadScores(ILeaderboard b, Action<bool> cb) { cb?.Invoke(false); } public bool GetLoading(ILeaderboard b) { return false; }
	}
	public static class SocialDefaults { internal static ISocialPlatform offline = new OfflinePlatform(); }
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;
	public static class Social
	{
		static ISocialPlatform active;
		public static ISocialPlatform Active { get { return active ?? SocialDefaults.offline; } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void LoadUsers(string[] ids, Action<IUserProfile[]> cb) { Active.LoadUsers(ids, cb); }
		public static void ReportProgress(string id, double p, Action<bool> cb) { Active.ReportProgress(id, p, cb); }
		public static void LoadAchievements(Action<IAchievement[]> cb) { Active.LoadAchievements(cb); }
		public static void ReportScore(long s, string b, Action<bool> cb) { Active.ReportScore(s, b, cb); }
		public static void LoadScores(string b, Action<IScore[]> cb) { Active.LoadScores(b, cb); }
		public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
		public static IAchievement CreateAchievement() { return Active.CreateAchievement(); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEditor
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class MenuItem : Attribute { public MenuItem(string p) { } public MenuItem(string p, bool v) { } public MenuItem(string p, bool v, int prio) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CustomEditor : Attribute { public CustomEditor(Type t) { } public CustomEditor(Type t, bool c) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class InitializeOnLoadAttribute : Attribute { }
	public static class AssetDatabase
	{
		public static void CreateAsset(UnityEngine.Object o, string p) { } public static void SaveAssets() { } public static void Refresh() { }
		public static T LoadAssetAtPath<T>(string p) where T : UnityEngine.Object { return null; } public static UnityEngine.Object LoadAssetAtPath(string p, Type t) { return null; }
		public static string GetAssetPath(UnityEngine.Object o) { return ""; } public static string[] FindAssets(string f) { return new string[0]; } public static string[] FindAssets(string f, string[] d) { return new string[0]; }
		public static string GUIDToAssetPath(string g) { return ""; } public static string AssetPathToGUID(string p) { return ""; } public static bool DeleteAsset(string p) { return false; }
		public static string GenerateUniqueAssetPath(string p) { return p; } public static void ImportAsset(string p) { }
	}
	public static class EditorUtility
	{
		public static void SetDirty(UnityEngine.Object o) { } public static bool DisplayDialog(string t, string m, string ok) { return false; } public static bool DisplayDialog(string t, string m, string ok, string c) { return false; }
		public static void DisplayProgressBar(string t, string i, float p) { } public static void ClearProgressBar() { }
		public static string SaveFilePanel(string t, string d, string n, string e) { return ""; } public static string OpenFilePanel(string t, string d, string e) { return ""; } public static string SaveFilePanelInProject(string t, string n, string e, string m) { return ""; }
	}
	public static class Selection { public static UnityEngine.Object activeObject { get; set; } public static UnityEngine.GameObject activeGameObject { get; set; } public static UnityEngine.Object[] objects { get; set; } = new UnityEngine.Object[0]; }
	public static class EditorApplication { public static bool isPlaying { get; set; } public static bool isPaused { get; set; } public static Action update; }
	public static class PlayerSettings { public static string bundleVersion { get; set; } = "1.0.0"; public static string applicationIdentifier { get; set; } = ""; }
	public class Editor : UnityEngine.ScriptableObject { public UnityEngine.Object target; public virtual void OnInspectorGUI() { } public void DrawDefaultInspector() { } }
	public class EditorWindow : UnityEngine.ScriptableObject { public static T GetWindow<T>() where T : EditorWindow { return null; } public void Show() { } public void Close() { } public void Repaint() { } }
}
