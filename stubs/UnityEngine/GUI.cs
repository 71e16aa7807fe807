// Stand-in for the Unity engine's immediate-mode GUI. Nothing is rendered: each Repaint pass records
// what was drawn (rects in screen pixels, textures, labels) so the host can print the screen.
// A tap is delivered as MouseDown, one Repaint while held, and MouseUp: RepeatButton answers true in
// each of them for the button that was pressed, with the press marked Used, so a screen that checks
// Used, Repaint or MouseUp runs the button's action once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, Repaint = 7, Used = 12 }

	public class Event
	{
		public static Event current { get; internal set; } = new Event { type = EventType.Repaint };
		public EventType type { get; set; }
		public Vector2 mousePosition { get; set; }
		public char character { get; set; }
		internal bool m_held;
		public void Use() => type = EventType.Used;
	}

	public enum ScaleMode { ScaleAndCrop }

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
	}

	public class RectOffset
	{
		public int left, top;
		public RectOffset() { }
		public RectOffset(int l, int r, int t, int b) { left = l; top = t; }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name; fontSize = other.fontSize;
			normal = new GUIStyleState { background = other.normal.background };
		}
		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();

		/// <summary>Text size at a plain metric: 0.6 of the font size a character, one line high.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 13;
			string[] lines = (content?.text ?? "").Split('\n');
			return new Vector2(lines.Max(l => l.Length) * size * 0.6f, lines.Length * size * 1.2f);
		}
	}

	public class GUIContent
	{
		public string text { get; set; }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUISkin : Object
	{
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();
	}

	/// <summary>One thing the GUI drew in the last Repaint pass, in screen pixels.</summary>
	public class GuiRecord
	{
		public string kind, text, texture;
		public Rect rect;
		public override string ToString() =>
			$"{kind,-8} x={rect.x:F0} y={rect.y:F0} w={rect.width:F0} h={rect.height:F0}" +
			(texture != null ? $" tex={texture}" : "") + (text != null ? $" \"{text}\"" : "");
	}

	public static class GUI
	{
		static List<GuiRecord> s_drawing = new List<GuiRecord>();
		static readonly HashSet<(int, Rect)> s_pressed = new HashSet<(int, Rect)>();
		static (int, Rect)? s_focus; // the text field that a tap gave the keyboard
		static readonly Stack<Vector2> s_scroll = new Stack<Vector2>();
		static readonly Stack<Rect> s_clip = new Stack<Rect>(); // the visible screen rect of each open scroll view or group
		static MonoBehaviour s_owner;
		static bool s_pressFound;
		static EventType s_passType;

		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get; set; } = new GUISkin();

		/// <summary>What the last Repaint pass drew, in order.</summary>
		public static IReadOnlyList<GuiRecord> LastFrame { get; private set; } = new List<GuiRecord>();

		internal static void Reset()
		{
			s_drawing = new List<GuiRecord>(); LastFrame = new List<GuiRecord>(); s_pressed.Clear(); s_focus = null;
			matrix = Matrix4x4.identity; color = Color.white; skin = new GUISkin();
		}

		internal static void BeginPass(Event e)
		{
			Event.current = e;
			s_drawing = new List<GuiRecord>();
			s_pressFound = false;
			s_passType = e.type;
			if (e.type == EventType.MouseDown) s_pressed.Clear();
		}
		internal static void BeginBehaviour(MonoBehaviour mb)
		{
			s_owner = mb;
			matrix = Matrix4x4.identity; color = Color.white; enabled = true;
			s_scroll.Clear(); s_clip.Clear();
		}
		internal static void EndPass()
		{
			if (s_passType == EventType.Repaint) LastFrame = s_drawing;
			if (s_passType == EventType.MouseUp) s_pressed.Clear();
		}

		static Vector2 ScrollOffset => s_scroll.Count > 0 ? s_scroll.Peek() : Vector2.zero;

		static Rect ToScreen(Rect r)
		{
			Vector2 o = ScrollOffset;
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x - o.x, r.y - o.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax - o.x, r.yMax - o.y, 0));
			return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}

		static void Record(string kind, Rect r, string text, Texture tex)
		{
			if (Event.current.type != EventType.Repaint) return;
			Rect s = ToScreen(r);
			if (s_clip.Count > 0 && !Overlap(s, s_clip.Peek())) return;
			s_drawing.Add(new GuiRecord { kind = kind, rect = s, text = text, texture = tex?.name });
		}

		static bool Overlap(Rect a, Rect b) => a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;

		static bool Hit(Rect r)
		{
			Vector2 p = Event.current.mousePosition;
			return ToScreen(r).Contains(p) && (s_clip.Count == 0 || s_clip.Peek().Contains(p));
		}

		public static void DrawTexture(Rect r, Texture image) => Record("texture", r, null, image);
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) => Record("texture", r, null, image);
		public static void Label(Rect r, string text) => Record("label", r, text, null);
		public static void Label(Rect r, string text, GUIStyle style) => Record("label", r, text, null);

		/// <summary>True on the press (marked Used), on the repaint while held and on the release, for the pressed button.</summary>
		public static bool RepeatButton(Rect r, string text, GUIStyle style) => DoRepeatButton(r, text, null);

		static bool DoRepeatButton(Rect r, string text, Texture image)
		{
			Record("button", r, string.IsNullOrEmpty(text) ? null : text, image);
			if (!enabled) return false;
			Event e = Event.current;
			var key = (s_owner?.GetInstanceID() ?? 0, ToScreen(r));
			switch (e.type)
			{
				case EventType.MouseDown:
					if (!Hit(r) || s_pressFound) return false;
					s_pressFound = true;
					s_pressed.Add(key);
					e.Use();
					return true;
				case EventType.Repaint:
					return e.m_held && s_pressed.Contains(key) && Hit(r);
				case EventType.MouseUp:
					if (!s_pressed.Contains(key)) return false;
					s_pressed.Remove(key);
					return Hit(r);
				default:
					return false;
			}
		}

		/// <summary>True once, on the release over the pressed button.</summary>
		public static bool Button(Rect r, string text) => DoButton(r, text, null);
		static bool DoButton(Rect r, string text, Texture image)
		{
			Event e = Event.current;
			EventType before = e.type;
			bool down = DoRepeatButton(r, text, image);
			if (before == EventType.MouseUp && down) { e.Use(); return true; }
			return false;
		}

		public static float HorizontalSlider(Rect r, float value, float min, float max, GUIStyle slider, GUIStyle thumb) => Slider(r, value, min, max);
		static float Slider(Rect r, float value, float min, float max)
		{
			Record("slider", r, value.ToString("0.##"), null);
			Event e = Event.current;
			// it follows only a press that began on it, and that press's release
			var key = (s_owner?.GetInstanceID() ?? 0, ToScreen(r));
			bool down = e.type == EventType.MouseDown && Hit(r) && !s_pressFound;
			if (down) { s_pressFound = true; s_pressed.Add(key); }
			if (down || (e.type == EventType.MouseUp && s_pressed.Remove(key)))
			{
				Rect s = ToScreen(r);
				float t = (e.mousePosition.x - s.x) / Math.Max(1, s.width);
				return min + Mathf.Clamp01(t) * (max - min);
			}
			return value;
		}

		/// <summary>A tap gives the field the keyboard; typed characters then add to its text.</summary>
		public static string TextField(Rect r, string text)
		{
			Record("field", r, text, null);
			Event e = Event.current;
			var key = (s_owner?.GetInstanceID() ?? 0, ToScreen(r));
			if (e.type == EventType.MouseDown && Hit(r) && !s_pressFound) { s_pressFound = true; s_focus = key; e.Use(); }
			else if (e.type == EventType.KeyDown && e.character != '\0' && s_focus == key) { text += e.character; e.Use(); }
			return text;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view) => BeginScrollView(position, scroll, view, false, false);
		/// <summary>Clips to position and keeps the scroll within the view, as Unity does.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, bool alwaysH, bool alwaysV)
		{
			scroll = new Vector2(Mathf.Clamp(scroll.x, 0, Math.Max(0, view.width - position.width)), Mathf.Clamp(scroll.y, 0, Math.Max(0, view.height - position.height)));
			BeginGroup(position);
			s_scroll.Push(s_scroll.Pop() + scroll);
			return scroll;
		}
		public static void EndScrollView() { if (s_scroll.Count > 0) { s_scroll.Pop(); s_clip.Pop(); } }
		public static void BeginGroup(Rect r)
		{
			s_clip.Push(ToScreen(r));
			s_scroll.Push(ScrollOffset - r.position);
		}
	}

	public static class GUILayout
	{
		public static void Space(float pixels) { }
	}
}
