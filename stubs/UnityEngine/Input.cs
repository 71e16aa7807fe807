// Stand-in for the Unity engine's input: touches, mouse, keys and acceleration, all set by the host.
// A tap or a swipe is spread over frames as a device delivers it: press, one frame held, release.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		class FrameInput
		{
			public Touch? touch;
			public int mouse; // 1 down, 2 held, 3 up
			public List<EventType> guiEvents = new List<EventType>();
		}

		static readonly Queue<FrameInput> s_queue = new Queue<FrameInput>();
		static readonly HashSet<KeyCode> s_keysPending = new HashSet<KeyCode>();
		static string s_typedPending = "", s_typed = "";
		static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static FrameInput s_current = new FrameInput();

		public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);
		public static Touch[] touches => s_current.touch.HasValue ? new[] { s_current.touch.Value } : new Touch[0];
		public static int touchCount => s_current.touch.HasValue ? 1 : 0;
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButtonDown(int b) => b == 0 && s_current.mouse == 1;
		public static bool GetMouseButton(int b) => b == 0 && (s_current.mouse == 1 || s_current.mouse == 2);
		public static bool GetMouseButtonUp(int b) => b == 0 && s_current.mouse == 3;
		public static bool GetKeyDown(KeyCode k) => s_keysDown.Contains(k);

		/// <summary>True while taps or swipes wait for their frames.</summary>
		public static bool Busy => s_queue.Count > 0;

		/// <summary>A tap at a point of the screen in GUI pixels (origin top left).</summary>
		public static void Tap(float x, float y)
		{
			var screen = new Vector2(x, Screen.height - y);
			s_queue.Enqueue(Frame(screen, Vector2.zero, TouchPhase.Began, 1, EventType.MouseDown));
			s_queue.Enqueue(Frame(screen, Vector2.zero, TouchPhase.Stationary, 2, EventType.Repaint));
			s_queue.Enqueue(Frame(screen, Vector2.zero, TouchPhase.Ended, 3, EventType.MouseUp));
		}

		/// <summary>A swipe from the screen's centre by (dx, dy) screen pixels (y up), over three frames.</summary>
		public static void Swipe(float dx, float dy)
		{
			var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
			var d = new Vector2(dx, dy);
			s_queue.Enqueue(Frame(start, Vector2.zero, TouchPhase.Began, 1, EventType.Repaint));
			s_queue.Enqueue(Frame(start + d * 0.5f, d * 0.5f, TouchPhase.Moved, 2, EventType.Repaint));
			s_queue.Enqueue(Frame(start + d, d * 0.5f, TouchPhase.Moved, 2, EventType.Repaint));
			s_queue.Enqueue(Frame(start + d, Vector2.zero, TouchPhase.Ended, 3, EventType.Repaint));
		}

		public static void PressKey(KeyCode k) => s_keysPending.Add(k);

		/// <summary>Text typed on the keyboard, delivered to the GUI in the next frame.</summary>
		public static void Type(string text) => s_typedPending += text;

		static FrameInput Frame(Vector2 pos, Vector2 delta, TouchPhase phase, int mouse, EventType gui)
		{
			var f = new FrameInput { touch = new Touch { position = pos, deltaPosition = delta, phase = phase }, mouse = mouse };
			f.guiEvents.Add(gui);
			return f;
		}

		internal static void BeginFrame()
		{
			s_keysDown = new HashSet<KeyCode>(s_keysPending);
			s_keysPending.Clear();
			s_typed = s_typedPending;
			s_typedPending = "";
			s_current = s_queue.Count > 0 ? s_queue.Dequeue() : new FrameInput { guiEvents = { EventType.Repaint } };
			if (s_current.touch.HasValue) mousePosition = s_current.touch.Value.position;
		}

		internal static IEnumerable<Event> GuiEvents()
		{
			Vector2 gui = s_current.touch.HasValue ? new Vector2(s_current.touch.Value.position.x, Screen.height - s_current.touch.Value.position.y) : new Vector2(-1, -1);
			foreach (EventType t in s_current.guiEvents)
				yield return new Event { type = t, mousePosition = gui, m_held = s_current.mouse == 2 };
			foreach (char c in s_typed)
				yield return new Event { type = EventType.KeyDown, character = c };
		}

		/// <summary>A scene load outlasts a tap or a swipe: the rest of it ends during the load, unseen by the new scene.</summary>
		internal static void SceneLoaded() => s_queue.Clear();

		internal static void Reset()
		{
			s_queue.Clear(); s_keysPending.Clear(); s_keysDown.Clear();
			s_typedPending = s_typed = "";
			s_current = new FrameInput();
			acceleration = new Vector3(0, 0, -1);
		}
	}
}
