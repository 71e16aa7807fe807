using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine's part. It registers the scenes, loads the menu, and runs frames
/// at a fixed step while it reads one input command a line from standard input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string result = Host.Execute(line);
			if (result.Length > 0) Console.WriteLine(result);
		}
	}
}

public static class Host
{
	public const float FrameStep = 1f / 30f;

	/// <summary>A fresh engine with the game's scenes registered and the menu loaded.</summary>
	public static void Start()
	{
		PlayerLoop.Reset();
		Screen.width = 1136;
		Screen.height = 640;
		SceneManager.Register("MenuScene", MenuScene.Build);
		foreach (string world in WorldScene.Worlds)
		{
			string name = world;
			SceneManager.Register(name, () => WorldScene.Build(name));
		}
		// the Facebook SDK's example screen that the scripts hold (Pay), in a scene of its own
		SceneManager.Register("PayExample", () => new GameObject("Pay").AddComponent(Type.GetType("Facebook.Unity.Example.Pay, Game")));
		Prefabs.Register();
		SceneManager.LoadNow("MenuScene");
		Frames(2);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++) PlayerLoop.Frame(FrameStep);
	}

	/// <summary>Runs frames until the queued taps and swipes are delivered, and one more.</summary>
	public static void Settle()
	{
		while (Input.Busy) Frames(1);
		Frames(1);
	}

	public static void Wait(float seconds) => Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep)));

	public static string Execute(string line)
	{
		string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		switch (a[0].ToLowerInvariant())
		{
			case "tap":
				Input.Tap(Num(a[1]), Num(a[2]));
				Settle();
				return "";
			case "swipe":
				Vector2 d = a[1] == "left" ? new Vector2(-100, 0) : a[1] == "right" ? new Vector2(100, 0) : a[1] == "up" ? new Vector2(0, 100) : new Vector2(0, -100);
				Input.Swipe(d.x, d.y);
				Settle();
				return "";
			case "tilt":
				Input.acceleration = new Vector3(Num(a[1]), 0, -1);
				Frames(1);
				return "";
			case "key":
				Input.PressKey(a[1].ToLowerInvariant() == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
				Frames(2);
				return "";
			case "contact":
				GameObject first = Find(a[1]), other = Find(a[2]);
				if (first == null || other == null) return "no such object: " + (first == null ? a[1] : a[2]);
				UnityEngine.Physics.Contact(first, other, a.Length > 3 && a[3] == "exit");
				Frames(1);
				return "";
			case "native":
				GameObject target = GameObject.Find(a[1]);
				if (target == null) return "no such object: " + a[1];
				target.SendMessage(a[2], a.Length > 3 ? string.Join(" ", a, 3, a.Length - 3) : "", SendMessageOptions.DontRequireReceiver);
				Frames(1);
				return "";
			case "type":
				Input.Type(line.Trim().Substring(5));
				Frames(2);
				return "";
			case "scene":
				SceneManager.LoadScene(a[1]);
				Frames(1);
				return "";
			case "wait":
				Wait(Num(a[1]));
				return "";
			case "gui":
				return Screenshot();
			case "prefs":
				var sb = new System.Text.StringBuilder();
				foreach (var kv in PlayerPrefs.All()) sb.AppendLine($"{kv.Key} = {kv.Value}");
				return sb.ToString().TrimEnd();
			default:
				return "unknown command: " + a[0];
		}
	}

	static float Num(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

	/// <summary>Finds an object by name, or by path below a found one ("Island/Obstacles/Rock").</summary>
	public static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go != null) return go;
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			Transform t = ((Transform)o).Find(name);
			if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
		}
		return null;
	}

	/// <summary>What the screen shows: the scene, the GUI drawn in the last frame, the camera's image effects, and the GUI textures and texts.</summary>
	public static string Screenshot()
	{
		var sb = new System.Text.StringBuilder();
		sb.AppendLine($"scene {SceneManager.GetActiveScene().name}  time {Time.time:F2}  timeScale {Time.timeScale}");
		foreach (GuiRecord r in GUI.LastFrame) sb.AppendLine("  " + r);
		if (Camera.main != null)
			foreach (ImageEffectBase fx in Camera.main.GetComponents<ImageEffectBase>())
				if (fx.enabled) sb.AppendLine($"  effect   {fx.GetType().Name}");
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GUIElement)))
		{
			if (!(o is GUIElement e) || !e.enabled) continue;
			if (e is GUITexture t) sb.AppendLine($"  guitex   {e.name} tex={t.texture?.name} inset={t.pixelInset}");
			if (e is GUIText x && x.text.Length > 0) sb.AppendLine($"  guitext  {e.name} \"{x.text}\"");
		}
		return sb.ToString().TrimEnd();
	}
}
