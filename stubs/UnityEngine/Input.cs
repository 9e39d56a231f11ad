// Stand-in for the Unity 3.x engine: Input (mouse, keys, buttons from Engine.buttons, scroll wheel), KeyCode, Touch.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>The keys the device can press (Unity's names and numbers).</summary>
	public enum KeyCode {
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Minus = 45,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Equals = 61,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		RightArrow = 275, LeftArrow, Home = 278, End, F1 = 282, LeftShift = 304, LeftControl = 306,
		Mouse0 = 323, Mouse1,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>State set by the device commands before a frame; the down/up flags and the wheel last that one frame.</summary>
	public static class Input {
		/// <summary>
		/// A plain public field that the device commands set, whereas Unity's Input.mousePosition
		/// is read-only and always reports the real pointer.
		/// </summary>
		public static Vector3 mousePosition;
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static float scroll;

		/// <summary>
		/// Always zero here, and touches below is always empty, unlike Unity, which reports the
		/// touches currently on the screen.
		/// </summary>
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];

		public static bool GetMouseButtonDown(int button) => down[button];
		public static bool GetMouseButtonUp(int button) => up[button];

		public static bool GetKey(KeyCode key) => key >= KeyCode.Mouse0 ? held[key - KeyCode.Mouse0] : keysHeld.Contains(key);
		public static bool GetKeyDown(KeyCode key) => key >= KeyCode.Mouse0 ? down[key - KeyCode.Mouse0] : keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => key >= KeyCode.Mouse0 ? up[key - KeyCode.Mouse0] : keysUp.Contains(key);
		/// <summary>Unity's key names of the letters the scripts read: "a" ... "z".</summary>
		public static bool GetKeyDown(string name) => GetKeyDown(KeyByName(name));

		public static bool GetButton(string buttonName) => Keys(buttonName).Any(GetKey);
		public static bool GetButtonDown(string buttonName) => Keys(buttonName).Any(GetKeyDown);
		public static bool GetButtonUp(string buttonName) => Keys(buttonName).Any(GetKeyUp);
		static KeyCode[] Keys(string buttonName) =>
			Engine.buttons != null && Engine.buttons.TryGetValue(buttonName, out KeyCode[] keys) ? keys : throw new ArgumentException("Input Button " + buttonName + " is not setup.");

		/// <summary>Only "Mouse ScrollWheel": the wheel for the frame of a scroll command.</summary>
		public static float GetAxis(string axisName) =>
			axisName == "Mouse ScrollWheel" ? scroll : throw new ArgumentException("Input Axis " + axisName + " is not setup.");

		static KeyCode KeyByName(string name) {
			// Only the single letters a to z are known here, so Unity key names such as "space" or
			// "return" throw ArgumentException, although Unity accepts them.
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (k >= KeyCode.A && k <= KeyCode.Z && k.ToString().ToLowerInvariant() == name) return k;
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
