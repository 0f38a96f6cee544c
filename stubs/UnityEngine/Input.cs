// Stand-in for the engine's Input: the host program sets the mouse, buttons, keys, axes and typed text between
// frames; Down/Up states and the typed text hold for the next frame only (Engine.Frame clears them at its end).
using System.Collections.Generic;

namespace UnityEngine {
	public static partial class Input {
		/// <summary>Mouse position in pixels, bottom-left origin (as the engine).</summary>
		public static Vector3 mousePosition;
		static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static string typed = "";

		/// <summary>Host: mouse position in pixels with a top-left origin.</summary>
		public static void SetMousePosition(float x, float yFromTop) {
			Vector3 to = new Vector3(x, Screen.height - yFromTop, 0f);
			// as in the engine, the axes "Mouse X" / "Mouse Y" are the mouse's movement this frame (input manager sensitivity 0.1)
			mouseDelta += (to - mousePosition) * 0.1f;
			mousePosition = to;
		}
		static Vector3 mouseDelta;
		public static void SetMouseButton(int button, bool down) {
			if (buttons[button] == down) return;
			buttons[button] = down;
			if (down) buttonsDown[button] = true; else buttonsUp[button] = true;
		}
		public static void SetKey(KeyCode key, bool down) {
			if (keys.Contains(key) == down) return;
			if (down) { keys.Add(key); keysDown.Add(key); } else { keys.Remove(key); keysUp.Add(key); }
			// as in the engine, pressing Return or Backspace also types "\n" or "\b" into inputString
			if (down && (key == KeyCode.Return || key == KeyCode.Backspace)) typed += key == KeyCode.Return ? "\n" : "\b";
		}
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void TypeText(string text) { typed += text; }

		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static float GetAxis(string axisName) {
			float v = axisName == "Mouse X" ? mouseDelta.x : axisName == "Mouse Y" ? mouseDelta.y : 0f;
			float set;
			return axes.TryGetValue(axisName, out set) ? v + set : v;
		}
		public static string inputString { get { return typed; } }

		/// <summary>End of a frame: Down/Up states and typed text are over.</summary>
		internal static void EndFrame() {
			for (int i = 0; i < 3; i++) buttonsDown[i] = buttonsUp[i] = false;
			mouseDelta = Vector3.zero;
			keysDown.Clear();
			keysUp.Clear();
			typed = "";
		}
		internal static void Reset() {
			EndFrame();
			for (int i = 0; i < 3; i++) buttons[i] = false;
			keys.Clear();
			axes.Clear();
			mousePosition = new Vector3(0f, 0f, 0f);
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		RightApple = 309, RightCommand = 309, LeftApple = 310, LeftCommand = 310, LeftWindows = 311, RightWindows = 312,
		AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
