// Stand-in for the engine's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, GUISkin): nothing is rendered; every
// draw is put on the ScreenRecord with its rect in screen pixels (top-left origin), and Button, Toggle,
// HorizontalSlider, TextField and TextArea answer the host's mouse and typing through Input.
using System.Collections.Generic;

namespace UnityEngine {
	[System.Serializable]
	public class GUIStyleState {
		public Color textColor = new Color(1, 1, 1, 1);
		public Texture2D background;
	}

	[System.Serializable]
	public class GUIStyle {
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name; }
		/// <summary>A style named by string, as in GUI.Button(rect, tex, "label").</summary>
		public static implicit operator GUIStyle(string str) {
			return GUI.skin.FindStyle(str) ?? new GUIStyle(str);
		}
	}

	public class GUISkin : Object {
		public GUIStyle box = new GUIStyle("box");
		public GUIStyle label = new GUIStyle("label");
		public GUIStyle button = new GUIStyle("button");
		public GUIStyle toggle = new GUIStyle("toggle");
		public GUIStyle textField = new GUIStyle("textfield");
		public GUIStyle textArea = new GUIStyle("textarea");
		public GUIStyle horizontalSlider = new GUIStyle("horizontalslider");
		public GUIStyle FindStyle(string styleName) {
			// Only these seven styles are searched, unlike Unity, whose skin also holds more
			// built-in styles and its customStyles.
			foreach (GUIStyle s in new GUIStyle[] { box, label, button, toggle, textField, textArea, horizontalSlider })
				if (s != null && string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase))
					return s;
			return null;
		}
	}

	public class GUI {
		struct Clip { public Rect screen; public Vector2 origin; }

		static GUISkin defaultSkin;
		static GUISkin currentSkin;
		static readonly Stack<Clip> clips = new Stack<Clip>();
		static Rect keyboardFocus;
		static bool hasKeyboardFocus;
		static Rect sliderHeld;

		public static Color color = new Color(1, 1, 1, 1);
		public static int depth;
		public static GUISkin skin {
			get {
				if (currentSkin == null) {
					if (defaultSkin == null) defaultSkin = new GUISkin();
					currentSkin = defaultSkin;
				}
				return currentSkin;
			}
			set { currentSkin = value; }
		}

		/// <summary>Called by the player loop before the OnGUI pass: resets the GUI state, starts the screen
		/// record and puts on it every enabled GUITexture of an active object, back to front.</summary>
		public static void BeginFrame() {
			color = new Color(1, 1, 1, 1);
			depth = 0;
			currentSkin = null;
			clips.Clear();
			ScreenRecord.BeginFrame();
			List<GUIElement> elements = new List<GUIElement>();
			foreach (Object o in Object.FindObjectsOfType(typeof(GUIElement))) {
				GUIElement e = o as GUIElement;
				if (e != null && e.enabled && e.gameObject.active)
					elements.Add(e);
			}
			elements.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
			foreach (GUIElement e in elements)
				e.Record();
		}

		/// <summary>Called by the player loop after the OnGUI pass: the frame's record becomes ScreenRecord.Items.</summary>
		public static void EndFrame() {
			clips.Clear();
			ScreenRecord.EndFrame();
		}

		static Clip Top {
			get {
				if (clips.Count > 0) return clips.Peek();
				Clip c;
				c.screen = new Rect(0, 0, Screen.width, Screen.height);
				c.origin = new Vector2(0, 0);
				return c;
			}
		}

		static Rect ToScreen(Rect position) {
			Clip c = Top;
			return new Rect(position.x + c.origin.x, position.y + c.origin.y, position.width, position.height);
		}

		static Rect Intersect(Rect a, Rect b) {
			float x0 = Mathf.Max(a.x, b.x), y0 = Mathf.Max(a.y, b.y);
			float x1 = Mathf.Min(a.x + a.width, b.x + b.width), y1 = Mathf.Min(a.y + a.height, b.y + b.height);
			return new Rect(x0, y0, Mathf.Max(0, x1 - x0), Mathf.Max(0, y1 - y0));
		}

		/// <summary>The part of a screen rect not clipped away by the groups and the screen.</summary>
		static Rect Visible(Rect screenRect) { return Intersect(screenRect, Top.screen); }

		static Vector2 MouseGUI {
			get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); }
		}

		static bool MouseIn(Rect screenRect) {
			Rect v = Visible(screenRect);
			Vector2 m = MouseGUI;
			return v.width > 0 && v.height > 0 && m.x >= v.x && m.x < v.x + v.width && m.y >= v.y && m.y < v.y + v.height;
		}

		static void Record(string kind, Rect screenRect, string text, Texture texture, GUIStyle style) {
			Rect v = Visible(screenRect);
			if (v.width <= 0 || v.height <= 0 || color.a <= 0) return;
			if (texture == null && style != null && style.normal != null) texture = style.normal.background;
			ScreenRecord.Add(kind, screenRect, text, texture != null ? texture.name : null);
		}

		public static void BeginGroup(Rect position) {
			Rect s = ToScreen(position);
			Clip c;
			c.screen = Visible(s);
			c.origin = new Vector2(s.x, s.y);
			clips.Push(c);
		}

		public static void EndGroup() {
			if (clips.Count > 0) clips.Pop();
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			Rect s = ToScreen(position);
			Clip c;
			c.screen = Visible(s);
			c.origin = new Vector2(s.x - viewRect.x - scrollPosition.x, s.y - viewRect.y - scrollPosition.y);
			clips.Push(c);
			// The scroll position comes back unchanged: no scrollbar, wheel or drag moves it,
			// unlike Unity's BeginScrollView.
			return scrollPosition;
		}

		public static void EndScrollView() {
			if (clips.Count > 0) clips.Pop();
		}

		public static void DrawTexture(Rect position, Texture image) {
			if (image == null) return;
			Record("texture", ToScreen(position), null, image, null);
		}

		public static void Label(Rect position, string text) { Label(position, text, skin.label); }

		public static void Label(Rect position, string text, GUIStyle style) {
			Record("label", ToScreen(position), text, null, style);
		}

		public static void Box(Rect position, string text) {
			Record("box", ToScreen(position), text, null, skin.box);
		}

		public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }

		public static bool Button(Rect position, string text, GUIStyle style) {
			Rect s = ToScreen(position);
			Record("button", s, text, null, style);
			// True on any left-button release over the rect, wherever the press began; Unity's
			// Button also needs the press to have started on it.
			return Input.GetMouseButtonUp(0) && MouseIn(s);
		}

		public static bool Button(Rect position, Texture image, GUIStyle style) {
			Rect s = ToScreen(position);
			Record("button", s, null, image, style);
			return Input.GetMouseButtonUp(0) && MouseIn(s);
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) {
			Rect s = ToScreen(position);
			if (Input.GetMouseButtonUp(0) && MouseIn(s))
				value = !value;
			Record("toggle", s, (value ? "[x]" : "[ ]") + text, value && style != null && style.onNormal != null ? style.onNormal.background : null, style);
			return value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) {
			Rect s = ToScreen(position);
			// A press on the slider holds it (the engine's hot control): dragged past an end, it stays at that end.
			if (Input.GetMouseButtonDown(0) && MouseIn(s)) sliderHeld = s;
			else if (!Input.GetMouseButton(0)) sliderHeld = new Rect();
			if (Input.GetMouseButton(0) && (MouseIn(s) || sliderHeld.Equals(s)) && s.width > 0)
				value = leftValue + (rightValue - leftValue) * ((MouseGUI.x - s.x) / s.width);
			value = Mathf.Clamp(value, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
			Record("slider", s, value.ToString(), null, skin.horizontalSlider);
			return value;
		}

		public static string TextField(Rect position, string text, int maxLength) {
			return EditText("textfield", position, text, maxLength, false, skin.textField);
		}

		public static string TextArea(Rect position, string text) {
			return EditText("textarea", position, text, -1, true, skin.textArea);
		}

		/// <summary>A click in the field gives it the keyboard focus; the focused field takes the frame's
		/// typed text, '\b' removing the last character.</summary>
		static string EditText(string kind, Rect position, string text, int maxLength, bool multiline, GUIStyle style) {
			Rect s = ToScreen(position);
			if (Input.GetMouseButtonDown(0) && MouseIn(s)) {
				keyboardFocus = s;
				hasKeyboardFocus = true;
			}
			if (text == null) text = "";
			if (hasKeyboardFocus && keyboardFocus.x == s.x && keyboardFocus.y == s.y
				&& keyboardFocus.width == s.width && keyboardFocus.height == s.height) {
				foreach (char ch in Input.inputString) {
					if (ch == '\b') {
						if (text.Length > 0) text = text.Substring(0, text.Length - 1);
					} else if (ch == '\n' || ch == '\r') {
						if (multiline) text += "\n";
					} else {
						// Typed characters always go on the end of the text, unlike Unity's text
						// fields, which insert them at the caret.
						text += ch;
					}
				}
				if (maxLength >= 0 && text.Length > maxLength)
					text = text.Substring(0, maxLength);
			}
			Record(kind, s, text, null, style);
			return text;
		}
	}
}
