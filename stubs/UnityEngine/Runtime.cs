// Stand-in for the Unity engine (UnityEngine): time, application, input, logging, resources, bundles and
// the engine components the game touches. Rendering, audio and IMGUI are inert.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public const float step = 1f / 30f;
		public static float time { get; private set; }
		/// <summary>
		/// Always the fixed step, whatever timeScale holds. In Unity, deltaTime is scaled by
		/// timeScale and is 0 when timeScale is 0.
		/// </summary>
		public static float deltaTime { get { return step; } }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }
		internal static void Advance() { if (frameCount > 0) time += step; frameCount++; }
		internal static void Reset() { time = 0; frameCount = 0; timeScale = 1; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }
	public enum SystemLanguage { English, Russian, Unknown }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		static LogCallback legacyCallback;
		public static void RegisterLogCallback(LogCallback handler) { legacyCallback = handler; }
		internal static void Raise(string message, string stack, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(message, stack, type);
			if (legacyCallback != null) legacyCallback(message, stack, type);
		}
		/// <summary>
		/// Fixed at Android, unlike Unity, which reports the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		// The game's integrity check stays in force: the check is available and this build is not genuine.
		public static bool genuineCheckAvailable { get { return true; } }
		public static bool genuine { get { return false; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void Quit() { Engine.quitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void ExternalCall(string function, params object[] args) { }
		public static void ExternalEval(string script) { }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace); }
		static void Write(object message, LogType type, string stack = "")
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			if (!string.IsNullOrEmpty(stack) && Environment.GetEnvironmentVariable("GAME_TRACE") == "1") Console.WriteLine(stack);
			Application.Raise(text, stack ?? "", type);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed size, unlike Unity, which reports the current screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.GetEnvironmentVariable("GAME_DEVICE_ID") ?? "device-" + Environment.MachineName; } }
		public static string deviceModel { get { return "Headless host"; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public enum CursorLockMode { None, Locked, Confined }
	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public static class QualitySettings
	{
		static int level = 5;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	// Input: what the host's typed commands set ---------------------------------------------------------

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();

		/// <summary>Host input: a key goes down or up (seen by GetKeyDown/GetKeyUp for one frame).</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed) { if (held.Add(key)) down.Add(key); }
			else if (held.Remove(key)) up.Add(key);
		}
		/// <summary>Host input: a touch of one finger; Ended and Canceled touches last one frame.</summary>
		static float lastTapTime = -1;
		static Vector2 lastTapPosition;
		public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			int i = touches.FindIndex(t => t.fingerId == fingerId);
			// A second tap soon after the last one, near it, counts as a double tap.
			int taps = phase == TouchPhase.Began && Time.time - lastTapTime < 0.4f && (position - lastTapPosition).magnitude < 40 ? 2 : 1;
			if (phase == TouchPhase.Ended) { lastTapTime = Time.time; lastTapPosition = position; }
			Touch touch = new Touch { fingerId = fingerId, position = position, phase = phase, tapCount = i >= 0 ? touches[i].tapCount : taps };
			if (i >= 0) { touch.deltaPosition = position - touches[i].position; touches[i] = touch; } else touches.Add(touch);
		}
		internal static void EndFrame()
		{
			down.Clear(); up.Clear();
			touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches.Count; i++)
				if (touches[i].phase == TouchPhase.Began || touches[i].phase == TouchPhase.Moved) { Touch t = touches[i]; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; touches[i] = t; }
		}
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); touches.Clear(); }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	// Resources and bundles ---------------------------------------------------------------------------------

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	public static class Resources
	{
		/// <summary>The folder the text assets are read from (Resources/ beside the program).</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			foreach (string ext in new[] { "", ".txt", ".html", ".bytes" })
			{
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object)) return (T)Load(path);
			Object o;
			// Any type other than text gets a blank instance, cached per type and path, even where
			// no such asset exists. Unity returns null for a missing asset.
			if (!placeholders.TryGetValue(typeof(T).Name + ":" + path, out o))
			{
				o = (Object)Activator.CreateInstance(typeof(T), true);
				o.name = Path.GetFileName(path);
				placeholders[typeof(T).Name + ":" + path] = o;
			}
			return (T)o;
		}
	}

	public class AssetBundle : Object
	{
		static readonly Dictionary<string, AssetBundle> registry = new Dictionary<string, AssetBundle>();
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Host: registers the bundle a streaming-assets file name gives.</summary>
		public static AssetBundle Register(string fileName)
		{
			AssetBundle b = new AssetBundle { name = fileName };
			registry[fileName] = b;
			return b;
		}
		internal static AssetBundle Find(string fileName) { AssetBundle b; return registry.TryGetValue(fileName, out b) ? b : null; }
		public static void ClearRegistry() { registry.Clear(); }
		/// <summary>Host: adds an asset (a prefab made with Engine.MakeAsset) under its name.</summary>
		public void Add(string assetName, Object asset) { assets[assetName] = asset; }
		public Object LoadAsset(string assetName) { Object o; return assets.TryGetValue(assetName, out o) ? o : null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class WWW
	{
		readonly string address;
		readonly int readyFrame;
		public WWW(string url) { address = url; readyFrame = Time.frameCount + 1; }
		/// <summary>
		/// The version argument is ignored and every call makes a new request that finishes a frame
		/// later. Unity uses the version to decide whether the cached bundle can be used.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public bool isDone { get { return Time.frameCount >= readyFrame; } }
		public string error { get { return isDone && Bundle == null ? "Couldn't open " + address : null; } }
		AssetBundle Bundle { get { return AssetBundle.Find(Path.GetFileName(address)); } }
		public AssetBundle assetBundle { get { return isDone ? Bundle : null; } }
	}

	// Art and audio: blank placeholders ------------------------------------------------------------------

	public class Texture : Object { public virtual int width { get { return 1; } } public virtual int height { get { return 1; } } }
	public class Texture2D : Texture { public Texture2D() { } public Texture2D(int w, int h) { } }
	public class Sprite : Object { public Texture2D texture { get { return null; } } }
	public class Material : Object
	{
		public int renderQueue { get; set; }
		public void SetInt(string n, int v) { }
		public void SetFloat(string n, float v) { }
		public void SetColor(string n, Color c) { }
		public void EnableKeyword(string k) { }
		public void DisableKeyword(string k) { }
		public Color color { get; set; }
	}
	public class Font : Object { }
	public class AudioClip : Object { public float length { get { return 1; } } }
	public class AnimationClip : Object { }
	public class Avatar : Object { }
	public class LightProbes : Object { }

	public enum RenderingPath { UsePlayerSettings = -1, VertexLit, Forward, DeferredLighting, DeferredShading }
	public enum LightShadows { None, Hard, Soft }

	public class Camera : Behaviour
	{
		public RenderingPath renderingPath { get; set; }
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 dir = transform.rotation * new Vector3((p.x / Screen.width - 0.5f) * 1.6f, (p.y / Screen.height - 0.5f) * 0.9f, 1f);
			return new Ray(transform.position, dir);
		}
	}
	public class Light : Behaviour { public LightShadows shadows { get; set; } }
	public class AudioListener : Behaviour { public static float volume { get; set; } = 1; }
	public class Projector : Behaviour { }
	public class Skybox : Behaviour { }
	public class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1;
		public static void ForceUpdateCanvases() { }
	}
	public static class RectTransformUtility
	{
		/// <summary>Where a rect's pivot lies on the screen: the anchored positions of its rect chain added up.</summary>
		static Vector2 ScreenPivot(RectTransform rect)
		{
			Vector2 p = Vector2.zero;
			for (Transform t = rect; t != null; t = t.parent)
				if (t is RectTransform) p = p + ((RectTransform)t).anchoredPosition;
			return p;
		}
		/// <summary>
		/// Only anchored positions and sizes count, with no camera or canvas scale. Unity maps the
		/// rect's world corners to the screen.
		/// </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			if (rect == null || !rect.gameObject.activeInHierarchy) return false;
			Vector2 corner = ScreenPivot(rect) - new Vector2(rect.sizeDelta.x * rect.pivot.x, rect.sizeDelta.y * rect.pivot.y);
			return screenPoint.x >= corner.x && screenPoint.x <= corner.x + rect.sizeDelta.x && screenPoint.y >= corner.y && screenPoint.y <= corner.y + rect.sizeDelta.y;
		}
		/// <summary>The point relative to the rect's lower left corner.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector2 corner = ScreenPivot(rect) - new Vector2(rect.sizeDelta.x * rect.pivot.x, rect.sizeDelta.y * rect.pivot.y);
			localPoint = screenPoint - corner;
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume { get; set; } = 1;
		public bool playOnAwake { get; set; }
		public bool loop { get; set; }
		public float maxDistance { get; set; }
		public float spatialBlend { get; set; }
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void PlayOneShot(AudioClip c) { }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
		public Material[] materials { get; set; } = new Material[0];
		public bool receiveShadows { get; set; }
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
		public bool useLightProbes { get; set; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
		public float time { get; set; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
	}
	public class ParticleSystem : Component { public void Play() { } public void Stop() { } }
	public struct ParticleCollisionEvent
	{
		public Vector3 intersection { get; set; }
		public Vector3 normal { get; set; }
	}
	public static class ParticlePhysicsExtensions
	{
		public static int GetSafeCollisionEventSize(this ParticleSystem ps) { return 0; }
		public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, ParticleCollisionEvent[] events) { return 0; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public void AddForce(Vector3 f) { }
		public void AddTorque(Vector3 t) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>
		/// Always gives the type's default, where Unity reads the static field on the Java side.
		/// </summary>
		public T GetStatic<T>(string field) { return default(T); }
		public void CallStatic(string method, params object[] args) { }
		public void Call(string method, params object[] args) { }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) { } }

	/// <summary>Only named by an alias in User.cs.</summary>
	public static class Social { }
}

namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha }
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
	public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}
