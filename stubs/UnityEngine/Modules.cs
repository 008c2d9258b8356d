// Stand-in for Unity's smaller modules (Rendering, Audio mixer, UI, WWW and Networking, SocialPlatforms, Android bridge): plain types, no device, no network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Rendering
{
	public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
	public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> ps = new Dictionary<string, float>();
		/// <summary>
		/// No member here adds to ps, so this returns false and leaves v at 0 for every name, while
		/// Unity returns true with the value for an exposed parameter.
		/// </summary>
		public bool GetFloat(string n, out float v) { return ps.TryGetValue(n, out v); }
		/// <summary>
		/// Returns a new snapshot for any name, while Unity gives null for a name the mixer does
		/// not have.
		/// </summary>
		public AudioMixerSnapshot FindSnapshot(string n) { return new AudioMixerSnapshot { name = n, audioMixer = this }; }
	}
	public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; internal set; } }
	public class AudioMixerSnapshot : Object { public AudioMixer audioMixer { get; internal set; } public void TransitionTo(float t) { } }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { public Color color = Color.white; }
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public Sprite sprite; public float fillAmount = 1; }
	public class Button : MonoBehaviour { public bool interactable = true; }
}

namespace UnityEngine
{

	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url) { this.url = url; Debug.Log("WWW " + url + ": no network"); }
		public WWW(string url, byte[] post) : this(url) { }
		public WWW(string url, byte[] post, Dictionary<string, string> headers) : this(url) { }
		public string url { get; private set; }
		public override bool keepWaiting { get { return false; } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1; } }
		/// <summary>
		/// Always an error, even though isDone is true, while Unity's error is null after a
		/// successful download.
		/// </summary>
		public string error { get { return "Cannot connect to destination host"; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public AudioClip GetAudioClip() { return AudioClip.Create("", 0, 1, 44100, false); }
		public AudioClip GetAudioClip(bool t) { return GetAudioClip(); }
		public AudioClip GetAudioClip(bool t, bool s) { return GetAudioClip(); }
		public void Dispose() { }
	}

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


}

namespace UnityEngine.Networking
{
	public class DownloadHandler { public string text { get { return ""; } } public byte[] data { get { return new byte[0]; } } }
	public class UnityWebRequest : IDisposable
	{
		bool sent;
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public string url { get; set; }
		public string method { get; set; }
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
		public bool isDone { get { return sent; } }
		public string error { get { return sent ? "Cannot connect to destination host" : null; } }
		public long responseCode { get { return 0; } }
		public void SetRequestHeader(string n, string v) { }
		public AsyncOperation SendWebRequest() { sent = true; Debug.Log("UnityWebRequest " + method + " " + url + ": no network"); AsyncOperation o = new AsyncOperation(); o.Finish(); return o; }
		public AsyncOperation Send() { return SendWebRequest(); }
		public void Dispose() { }
		public static UnityWebRequest Get(string u) { return new UnityWebRequest(u, "GET"); }
		/// <summary>
		/// The body is ignored here, while Unity's Put uploads it.
		/// </summary>
		public static UnityWebRequest Put(string u, string body) { return new UnityWebRequest(u, "PUT"); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { void Authenticate(Action<bool> cb); bool authenticated { get; } }
	public interface ILeaderboard { string id { get; set; } }
	public interface ISocialPlatform { ILocalUser localUser { get; } void ShowAchievementsUI(); void ShowLeaderboardUI(); }
	class Offline : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> cb) { cb?.Invoke(false); }
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;
	public static class Social
	{
		static ISocialPlatform active;
		public static ISocialPlatform Active { get { return active ?? (active = new Offline()); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

