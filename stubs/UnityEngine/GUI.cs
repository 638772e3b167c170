// Stand-in for Unity's immediate-mode GUI (OnGUI): GUI, GUILayout, GUIStyle, GUISkin. Nothing is
// drawn: each call of a frame's OnGUI is recorded (textures by name, texts, rects) for the Player's
// `screen`. Controls follow the mouse in GUI coordinates (origin top left, y down): a button is
// true in the frame in which the mouse button goes up inside it, and that release is then used up;
// sliders and scrollbars follow a press that starts inside them and its drag.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState ();
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public GUIStyle () { }
		public GUIStyle (GUIStyle other)
		{
			normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
			alignment = other.alignment;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle button { get; set; } = new GUIStyle { alignment = TextAnchor.MiddleCenter };
		public GUIStyle label { get; set; } = new GUIStyle ();
		public GUIStyle textField { get; set; } = new GUIStyle ();
	}

	public sealed class GUILayoutOption
	{
		internal string kind;
		internal float value;
	}

	public static class GUI
	{
		static List<string> drawing = new List<string> ();
		static List<string> last = new List<string> ();
		static bool releaseUsed;
		static string dragging;
		static GUISkin defaultSkin, current;
		internal static Vector2 offset;

		/// <summary>Set when a control changed its value in this frame's OnGUI.</summary>
		public static bool changed { get; set; }
		public static GUISkin skin {
			get {
				if (defaultSkin == null) defaultSkin = new GUISkin { name = "GameSkin" };
				return current ?? defaultSkin;
			}
			set { current = value; }
		}

		internal static void BeginFrame ()
		{
			drawing = new List<string> ();
			releaseUsed = false;
			changed = false;
			current = null;
			offset = Vector2.zero;
			GUILayout.Reset ();
		}

		internal static void EndFrame ()
		{
			last = drawing;
			if (!Input.GetMouseButton (0)) dragging = null;
		}

		/// <summary>What the last frame's OnGUI calls drew, one line a call (the Player's `screen`).</summary>
		public static string LastFrameDrawing ()
		{
			return last.Count == 0 ? "(nothing drawn)" : string.Join ("\n", last);
		}

		internal static void Record (string what) { drawing.Add (what); }

		internal static string Show (Rect r)
		{
			return string.Format (CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#}, {3:0.#})", r.x + offset.x, r.y + offset.y, r.width, r.height);
		}

		static string Name (Texture t) { return t == null ? "(none)" : t.name == "" ? "(unnamed " + t.width + "x" + t.height + ")" : t.name; }
		static string Quote (string s) { return "\"" + (s ?? "").Replace ("\n", "\\n") + "\""; }

		/// <summary>The mouse in GUI coordinates (origin top left, y down) of the current group.</summary>
		static Vector2 Mouse ()
		{
			return new Vector2 (Input.mousePosition.x - offset.x, Screen.height - Input.mousePosition.y - offset.y);
		}

		static bool Released (Rect r)
		{
			if (releaseUsed || !Input.GetMouseButtonUp (0) || !r.Contains (Mouse ())) return false;
			releaseUsed = true;
			return true;
		}

		public static void DrawTexture (Rect position, Texture image) { Record ("texture " + Name (image) + " " + Show (position)); }

		public static bool Button (Rect position, string text, GUIStyle style)
		{
			Record ("button " + Quote (text) + " " + Show (position));
			return Released (position);
		}

		public static bool Button (Rect position, Texture image, GUIStyle style)
		{
			Record ("button " + Name (image) + " " + Show (position));
			return Released (position);
		}

		public static void Label (Rect position, string text, GUIStyle style) { Record ("label " + Quote (text) + " " + Show (position)); }

		/// <summary>Shows the text; typing into it is not simulated, so it comes back as it went in.</summary>
		public static string TextField (Rect position, string text) { return TextField (position, text, skin.textField); }
		public static string TextField (Rect position, string text, GUIStyle style)
		{
			Record ("textfield " + Quote (text) + " " + Show (position));
			return text;
		}

		/// <summary>A press inside the slider, and its drag until release, set the value from the mouse's x.</summary>
		public static float HorizontalSlider (Rect position, float value, float leftValue, float rightValue)
		{
			float v = value;
			if (Follows ("hslider", position)) {
				float t = Mathf.Clamp01 ((Mouse ().x - position.x) / position.width);
				v = leftValue + (rightValue - leftValue) * t;
			}
			return Set ("hslider", position, value, v);
		}

		/// <summary>A press inside the scrollbar, and its drag until release, set the value from the mouse's y (the thumb's top).</summary>
		public static float VerticalScrollbar (Rect position, float value, float size, float topValue, float bottomValue)
		{
			float v = value;
			if (Follows ("vscrollbar", position)) {
				float t = Mathf.Clamp01 ((Mouse ().y - position.y) / position.height);
				v = topValue + (bottomValue - topValue) * t;
				float lo = Mathf.Min (topValue, bottomValue), hi = Mathf.Max (topValue, bottomValue) - size;
				v = Mathf.Clamp (v, lo, Mathf.Max (lo, hi));
			}
			return Set ("vscrollbar", position, value, v);
		}

		static string Key (string kind, Rect r) { return kind + Show (r); }

		/// <summary>True while the control follows the mouse: pressed inside it this frame, or dragging since.</summary>
		static bool Follows (string kind, Rect r)
		{
			string key = Key (kind, r);
			if (Input.GetMouseButtonDown (0) && dragging == null && r.Contains (Mouse ())) dragging = key;
			return dragging == key && (Input.GetMouseButton (0) || Input.GetMouseButtonUp (0));
		}

		static float Set (string kind, Rect r, float old, float v)
		{
			Record (kind + " " + v.ToString ("0.###", CultureInfo.InvariantCulture) + " " + Show (r));
			if (v != old) changed = true;
			return v;
		}
	}

	public static class GUILayout
	{
		static Stack<Vector2> areas = new Stack<Vector2> ();

		public static GUILayoutOption Width (float width) { return new GUILayoutOption { kind = "width", value = width }; }
		public static GUILayoutOption Height (float height) { return new GUILayoutOption { kind = "height", value = height }; }

		public static void BeginArea (Rect screenRect)
		{
			GUI.Record ("area " + GUI.Show (screenRect));
			areas.Push (GUI.offset);
			GUI.offset = GUI.offset + new Vector2 (screenRect.x, screenRect.y);
		}

		public static void EndArea () { if (areas.Count > 0) GUI.offset = areas.Pop (); }

		internal static void Reset () { areas.Clear (); }

		/// <summary>Records the view and its scroll position; the position comes back as it went in (the scripts move it themselves).</summary>
		public static Vector2 BeginScrollView (Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			string size = string.Join (" ", options.Select (o => o.kind + " " + o.value.ToString ("0.#", CultureInfo.InvariantCulture)));
			GUI.Record ("scrollview at " + scrollPosition.x.ToString ("0.#", CultureInfo.InvariantCulture) + "," + scrollPosition.y.ToString ("0.#", CultureInfo.InvariantCulture) + (size == "" ? "" : " " + size));
			return scrollPosition;
		}

		public static void EndScrollView () { }

		public static void Label (string text, GUIStyle style) { GUI.Record ("label " + "\"" + (text ?? "").Replace ("\n", "\\n") + "\""); }
	}
}
