// Stand-in for the Unity 3.x engine: Input (mouse, keys, buttons from Engine.buttons, scroll wheel), KeyCode, Touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>The keys the device can press (Unity's names and numbers).</summary>
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Equals = 61, LeftBracket = 91, RightBracket = 93,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadMinus = 269, KeypadPlus = 270,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>State set by the device commands before a frame; the down/up flags and the wheel last that one frame.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static float scroll;

		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];

		public static bool GetMouseButton(int button) => held[button];
		public static bool GetMouseButtonDown(int button) => down[button];
		public static bool GetMouseButtonUp(int button) => up[button];

		public static bool GetKey(KeyCode key) => key >= KeyCode.Mouse0 ? held[key - KeyCode.Mouse0] : keysHeld.Contains(key);
		public static bool GetKeyDown(KeyCode key) => key >= KeyCode.Mouse0 ? down[key - KeyCode.Mouse0] : keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => key >= KeyCode.Mouse0 ? up[key - KeyCode.Mouse0] : keysUp.Contains(key);
		/// <summary>Unity's key names: "a", "1", "f1", "escape", "return", "left ctrl", "left shift", "up", ...</summary>
		public static bool GetKey(string name) => GetKey(KeyByName(name));
		public static bool GetKeyDown(string name) => GetKeyDown(KeyByName(name));
		public static bool GetKeyUp(string name) => GetKeyUp(KeyByName(name));

		public static bool GetButton(string buttonName) => Keys(buttonName).Any(GetKey);
		public static bool GetButtonDown(string buttonName) => Keys(buttonName).Any(GetKeyDown);
		public static bool GetButtonUp(string buttonName) => Keys(buttonName).Any(GetKeyUp);
		static KeyCode[] Keys(string buttonName) =>
			Engine.buttons != null && Engine.buttons.TryGetValue(buttonName, out KeyCode[] keys) ? keys : throw new ArgumentException("Input Button " + buttonName + " is not setup.");

		/// <summary>Only "Mouse ScrollWheel": the wheel for the frame of a scroll command.</summary>
		public static float GetAxis(string axisName) =>
			axisName == "Mouse ScrollWheel" ? scroll : throw new ArgumentException("Input Axis " + axisName + " is not setup.");

		internal static string KeyName(KeyCode k) {
			if (k >= KeyCode.A && k <= KeyCode.Z) return k.ToString().ToLowerInvariant();
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((int)(k - KeyCode.Alpha0)).ToString();
			switch (k) {
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.PageUp: return "page up";
				case KeyCode.PageDown: return "page down";
				case KeyCode.KeypadPlus: return "[+]";
				case KeyCode.KeypadMinus: return "[-]";
				case KeyCode.Minus: return "-";
				case KeyCode.Equals: return "=";
				case KeyCode.Comma: return ",";
				case KeyCode.Period: return ".";
				case KeyCode.Slash: return "/";
				case KeyCode.LeftBracket: return "[";
				case KeyCode.RightBracket: return "]";
				case KeyCode.Mouse0: return "mouse 0";
				case KeyCode.Mouse1: return "mouse 1";
				case KeyCode.Mouse2: return "mouse 2";
				default: return k.ToString().ToLowerInvariant();
			}
		}
		static KeyCode KeyByName(string name) {
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (k != KeyCode.None && KeyName(k) == name) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		internal static void SetButton(int button, bool pressed) {
			if (held[button] == pressed) return;
			held[button] = pressed;
			(pressed ? down : up)[button] = true;
		}
		internal static void SetKeys(IEnumerable<KeyCode> keys, bool pressed) {
			foreach (KeyCode k in keys) {
				if (k >= KeyCode.Mouse0) { SetButton(k - KeyCode.Mouse0, pressed); continue; }
				if (pressed ? keysHeld.Add(k) : keysHeld.Remove(k)) (pressed ? keysDown : keysUp).Add(k);
			}
		}
		internal static void SetScroll(float value) => scroll = value;

		internal static void EndFrame() {
			Array.Clear(down, 0, 3);
			Array.Clear(up, 0, 3);
			keysDown.Clear();
			keysUp.Clear();
			scroll = 0;
		}
		internal static void Clear() {
			EndFrame();
			Array.Clear(held, 0, 3);
			keysHeld.Clear();
			mousePosition = Vector3.zero;
			MouseEvents.Clear();
		}
	}
}
