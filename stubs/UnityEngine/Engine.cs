// Stand-in for the Unity engine's services: Time, Screen, Application, PlayerPrefs, Resources,
// Debug, scenes, yield instructions and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; private set; }
		public static float unscaledTime => realtimeSinceStartup;
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad => time - s_levelLoadTime;
		static float s_levelLoadTime;

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}
		internal static void LevelLoaded() => s_levelLoadTime = time;
		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = s_levelLoadTime = 0;
			frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static float dpi => 160;
	}
	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		public static int targetFrameRate { get; set; } = 30;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath => Path.GetTempPath();
		public static string dataPath => AppContext.BaseDirectory;
		public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;
		public static string loadedLevelName => SceneManager.GetActiveScene().name;
		public static bool isLoadingLevel => SceneManager.m_pending != null;
		public static void LoadLevel(int index) => SceneManager.LoadScene(index);
		public static void LoadLevel(string name) => SceneManager.LoadScene(name);
		public static AsyncOperation LoadLevelAsync(string name) { SceneManager.LoadScene(name); return SceneManager.m_pendingOp; }
		public static AsyncOperation LoadLevelAsync(int index) { SceneManager.LoadScene(index); return SceneManager.m_pendingOp; }
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void Quit() => Debug.Log("Application.Quit");
	}

	public static class PlayerPrefs
	{
		internal static readonly SortedDictionary<string, object> s_values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int def) => s_values.TryGetValue(key, out object v) && v is int i ? i : def;
		public static float GetFloat(string key) => GetFloat(key, 0);
		public static float GetFloat(string key, float def) => s_values.TryGetValue(key, out object v) && v is float f ? f : def;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string def) => s_values.TryGetValue(key, out object v) && v is string s ? s : def;
		public static void SetInt(string key, int v) => s_values[key] = v;
		public static void SetFloat(string key, float v) => s_values[key] = v;
		public static void SetString(string key, string v) => s_values[key] = v;
		public static bool HasKey(string key) => s_values.ContainsKey(key);
		public static void DeleteKey(string key) => s_values.Remove(key);
		public static void DeleteAll() => s_values.Clear();
		public static void Save() { }
		/// <summary>Every key and value, for the host's "prefs" command.</summary>
		public static IEnumerable<KeyValuePair<string, object>> All() => s_values.ToList();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text ?? "");
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();

		/// <summary>The folder whose files Resources.Load reads as text assets.</summary>
		public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>The host registers prefabs (built while PlayerLoop.BuildingAssets) under their path.</summary>
		public static void Register(string path, Object asset) => s_registered[path] = asset;

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			if (s_registered.TryGetValue(path, out Object o)) return o;
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			return Placeholder.Make(type, path);
		}
		public static void UnloadUnusedAssets() { }
		internal static void Reset() => s_registered.Clear();
	}

	internal static class Placeholder
	{
		internal static Object Make(Type type, string path)
		{
			if (type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || type.IsAbstract) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = path;
			return o;
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress => isDone ? 1 : 0;
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	/// <summary>Web requests: the machine is offline, so a request ends at once with an error and no data.</summary>
	public class WWW : IDisposable
	{
		public WWW(string url) { this.url = url; Debug.Log("WWW " + url); }
		public string url { get; }
		public bool isDone => true;
		public string error => "offline";
		public string text => "";
		public byte[] bytes => Array.Empty<byte>();
		public Texture2D texture => new Texture2D(1, 1) { name = url };
		public void Dispose() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool IsValid() => name != null;
	}

	public static class SceneManager
	{
		static readonly List<string> s_buildOrder = new List<string>();
		static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		static Scene s_active;
		internal static string m_pending;
		internal static AsyncOperation m_pendingOp;

		/// <summary>The host registers a builder per scene; the order of registration is the build index.</summary>
		public static void Register(string name, Action builder)
		{
			if (!s_buildOrder.Contains(name)) s_buildOrder.Add(name);
			s_builders[name] = builder;
		}

		public static Scene GetActiveScene() => s_active;
		public static int sceneCountInBuildSettings => s_buildOrder.Count;
		public static void LoadScene(int index) => LoadScene(s_buildOrder[index]);
		public static void LoadScene(string name)
		{
			if (!s_builders.ContainsKey(name)) { Debug.LogError($"Scene '{name}' couldn't be loaded"); return; }
			m_pending = name;
			m_pendingOp = new AsyncOperation();
		}

		/// <summary>Loads a scene at once (the host's first scene, tests).</summary>
		public static void LoadNow(string name) { LoadScene(name); ProcessPendingLoad(); }

		internal static void ProcessPendingLoad()
		{
			if (m_pending == null) return;
			string name = m_pending;
			AsyncOperation op = m_pendingOp;
			m_pending = null;
			PlayerLoop.UnloadScene();
			Input.SceneLoaded();
			s_active = new Scene { name = name, buildIndex = s_buildOrder.IndexOf(name) };
			Time.LevelLoaded();
			PlayerLoop.BuildScene(s_builders[name]);
			op.isDone = true;
			Debug.Log("Loaded scene " + name);
		}

		internal static void Reset() { s_active = default; m_pending = null; }
	}
}

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
}
