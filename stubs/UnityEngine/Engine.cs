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
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad => time - s_levelLoadTime;
		static float s_levelLoadTime;

		internal static void Advance(float dt)
		{
			// realtimeSinceStartup follows the steps the host passes in, not the wall clock as in
			// Unity.
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}
		internal static void LevelLoaded() => s_levelLoadTime = time;
		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = s_levelLoadTime = 0;
			frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here, unlike Unity, where Screen.width and height are read-only.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public enum ThreadPriority { High }

	public static class Application
	{
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;
		public static string loadedLevelName => SceneManager.GetActiveScene().name;
		public static void LoadLevel(string name) => SceneManager.LoadScene(name);
		/// <summary>
		/// Only logs; no browser opens.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory and are lost when the process ends, unlike Unity, which saves
		/// them to disk.
		/// </summary>
		internal static readonly SortedDictionary<string, object> s_values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int def) => s_values.TryGetValue(key, out object v) && v is int i ? i : def;
		public static float GetFloat(string key, float def) => s_values.TryGetValue(key, out object v) && v is float f ? f : def;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string def) => s_values.TryGetValue(key, out object v) && v is string s ? s : def;
		public static void SetInt(string key, int v) => s_values[key] = v;
		public static void SetFloat(string key, float v) => s_values[key] = v;
		public static void SetString(string key, string v) => s_values[key] = v;
		public static void DeleteKey(string key) => s_values.Remove(key);
		public static void DeleteAll() => s_values.Clear();
		/// <summary>Every key and value, for the host's "prefs" command.</summary>
		public static IEnumerable<KeyValuePair<string, object>> All() => s_values.ToList();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();

		/// <summary>The folder whose files Resources.Load reads as text assets.</summary>
		public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>The host registers prefabs (built while PlayerLoop.BuildingAssets) under their path.</summary>
		public static void Register(string path, Object asset) => s_registered[path] = asset;

		/// <summary>
		/// Never returns null, whereas Unity returns null for a path with no asset.
		/// </summary>
		public static Object Load(string path)
		{
			if (s_registered.TryGetValue(path, out Object o)) return o;
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			// other art is a blank placeholder named after its path
			return path.Contains("/Materials/") ? new Material(Shader.Find("Diffuse")) { name = path } : new Texture2D(64, 64) { name = path };
		}
		internal static void Reset() => s_registered.Clear();
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction { }

	/// <summary>Web requests: the machine is offline, so a request ends at once with an error and no data.</summary>
	public class WWW : IDisposable
	{
		public WWW(string url) { this.url = url; Debug.Log("WWW " + url); }
		public string url { get; }
		/// <summary>
		/// Done at once, and texture gives a new blank 1×1 texture on every read instead of
		/// downloaded content.
		/// </summary>
		public bool isDone => true;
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
	}

	public static class SceneManager
	{
		static readonly List<string> s_buildOrder = new List<string>();
		static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		static Scene s_active;
		internal static string m_pending;

		/// <summary>The host registers a builder per scene; the order of registration is the build index.</summary>
		public static void Register(string name, Action builder)
		{
			if (!s_buildOrder.Contains(name)) s_buildOrder.Add(name);
			s_builders[name] = builder;
		}

		public static Scene GetActiveScene() => s_active;
		public static void LoadScene(string name)
		{
			if (!s_builders.ContainsKey(name)) { Debug.LogError($"Scene '{name}' couldn't be loaded"); return; }
			m_pending = name;
		}

		/// <summary>Loads a scene at once (the host's first scene, tests).</summary>
		public static void LoadNow(string name) { LoadScene(name); ProcessPendingLoad(); }

		internal static void ProcessPendingLoad()
		{
			if (m_pending == null) return;
			string name = m_pending;
			m_pending = null;
			PlayerLoop.UnloadScene();
			Input.SceneLoaded();
			s_active = new Scene { name = name, buildIndex = s_buildOrder.IndexOf(name) };
			Time.LevelLoaded();
			PlayerLoop.BuildScene(s_builders[name]);
			Debug.Log("Loaded scene " + name);
		}

		internal static void Reset() { s_active = default; m_pending = null; }
	}
}

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// The type argument is ignored, so no component is added, unlike Unity, which adds the
	/// required component.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
}
