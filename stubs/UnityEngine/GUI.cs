// Stand-in for the Unity 3.x engine: IMGUI (GUI and GUILayout) with clicks, focus, typing and Backspace from the device, and the record of what was drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>One OnGUI call a frame. A mouse press this frame inside a control (GUI coordinates: origin top left,
	/// y down) presses a button, flips a toggle, picks a grid cell or focuses a text field; typed text goes into the
	/// focused field, whose last character Backspace deletes. A press is taken by the first enabled control that contains it.</summary>
	public static class GUI {
		public static bool enabled = true;
		public static Color color = Color.white;

		internal struct Control { internal string kind, text; internal Rect rect; }
		/// <summary>The controls drawn in the last OnGUI pass, for the screen command.</summary>
		internal static List<Control> drawn = new List<Control>();
		static bool pressPending;
		static Vector2 pressAt;
		static int focus = -1, nextId;
		static string typed = "";

		internal static void Clear() {
			drawn = new List<Control>();
			focus = -1;
			typed = "";
			enabled = true;
			color = Color.white;
		}
		internal static void Type(string text) => typed += text;
		internal static void BeginFrame() {
			drawn = new List<Control>();
			nextId = 0;
			pressPending = Input.GetMouseButtonDown(0);
			pressAt = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (pressPending) focus = -1;
		}
		/// <summary>Before each script's OnGUI: GUI state and the layout start afresh.</summary>
		internal static void BeginCall() {
			enabled = true;
			color = Color.white;
			GUILayout.Restart();
		}
		/// <summary>Records the control; true when this frame's press falls inside it (and is taken).</summary>
		internal static bool Draw(string kind, string text, Rect rect) {
			drawn.Add(new Control { kind = kind, text = text, rect = rect });
			if (!pressPending || !enabled || !rect.Contains(pressAt)) return false;
			pressPending = false;
			return true;
		}

		public static bool Button(Rect position, string text) => Draw("Button", text, position);
		public static bool Toggle(Rect position, bool value, string text) => Draw("Toggle", text, position) ? !value : value;
		public static string TextField(Rect position, string text) => Field("TextField", position, text, int.MaxValue);
		public static string TextArea(Rect position, string text, int maxLength) => Field("TextArea", position, text, maxLength);
		static string Field(string kind, Rect position, string text, int maxLength) {
			int id = nextId++;
			if (id == focus && typed.Length > 0 && enabled) { text = (text ?? "") + typed; typed = ""; }
			if (id == focus && enabled && Input.GetKeyDown(KeyCode.Backspace) && text?.Length > 0) text = text.Remove(text.Length - 1);
			if (text != null && text.Length > maxLength) text = text.Substring(0, maxLength);
			if (Draw(kind, text, position)) focus = id;
			return text;
		}
	}

	/// <summary>Simple automatic layout: controls 20 px high, 10 px a character + 20 wide (at least 40); a horizontal
	/// group places them left to right, a vertical group top to bottom, each script's OnGUI starting at 0,0.</summary>
	public static class GUILayout {
		sealed class Group { internal bool horizontal; internal float x, y, w, h; }
		static readonly Stack<Group> groups = new Stack<Group>();

		internal static void Restart() {
			groups.Clear();
			groups.Push(new Group());
		}
		static Rect Place(float w, float h) {
			Group g = groups.Peek();
			Rect r = g.horizontal ? new Rect(g.x + g.w, g.y, w, h) : new Rect(g.x, g.y + g.h, w, h);
			if (g.horizontal) { g.w += w; g.h = Math.Max(g.h, h); } else { g.h += h; g.w = Math.Max(g.w, w); }
			return r;
		}
		static Rect Next(string text) => Place(Math.Max(40, 10 * (text ?? "").Length + 20), 20);

		static void Begin(bool horizontal) {
			Group parent = groups.Peek();
			groups.Push(new Group {
				horizontal = horizontal,
				x = parent.horizontal ? parent.x + parent.w : parent.x,
				y = parent.horizontal ? parent.y : parent.y + parent.h,
			});
		}
		static void End() {
			if (groups.Count < 2) return;
			Group g = groups.Pop();
			Place(g.w, g.h);
		}
		public static void BeginHorizontal() => Begin(true);
		public static void EndHorizontal() => End();
		public static void BeginVertical() => Begin(false);
		public static void EndVertical() => End();
		public static void Space(float pixels) {
			Group g = groups.Peek();
			if (g.horizontal) g.w += pixels; else g.h += pixels;
		}

		public static void Label(string text) => GUI.Draw("Label", text, Next(text));
		public static bool Button(string text) => GUI.Draw("Button", text, Next(text));
		public static bool Toggle(bool value, string text) => GUI.Draw("Toggle", text, Next(text)) ? !value : value;
		public static string TextField(string text) => GUI.TextField(Next(text), text);
		/// <summary>Cells as wide as the longest text, xCount to a row; a press on a cell returns its index.</summary>
		public static int SelectionGrid(int selected, string[] texts, int xCount) {
			float w = texts.Length == 0 ? 40 : texts.Max(t => Math.Max(40, 10 * (t ?? "").Length + 20));
			int columns = Math.Max(1, xCount), rows = (texts.Length + columns - 1) / columns;
			Rect area = Place(w * Math.Min(columns, Math.Max(1, texts.Length)), 20 * rows);
			for (int i = 0; i < texts.Length; i++)
				if (GUI.Draw("SelectionGrid", texts[i], new Rect(area.x + w * (i % columns), area.y + 20 * (i / columns), w, 20))) selected = i;
			return selected;
		}
	}
}
