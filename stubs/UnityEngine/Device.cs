// Stand-in for the Unity 3.x player's devices: the typed device commands (Engine.Execute) and the `screen` command as the renderer.
//
// Commands, one a line (blank lines and lines starting with # are ignored; an unknown or malformed one prints an Error line):
//   wait S | mouse X Y | down | up | click | rclick | scroll D | key K[+K...] | type TEXT | screen
//
// `screen` output:
//   screen
//   <path> <x> <y> <text>                   one line per visible object
//   gui <Kind> "<text>" <x> <y> <w> <h>     one line per GUI control drawn in the last OnGUI pass, in drawing order
// <path> is the hierarchy path joined with '/'. <x> <y> are integer screen pixels (origin bottom left) from the
// highest-depth camera that sees the object: enabled camera on an active object, the object's layer in its cullingMask,
// the point in front of it (between near and far) and on screen. Visible objects are active scene objects with an enabled
// Renderer, or a TextMesh and no Renderer. <text> is the TextMesh text in double quotes (\" \\ \n escaped) if there is a
// TextMesh, else the shared material's name, else its main texture's name, else "-". Objects are sorted by that camera's
// depth, then by path (ordinal). GUI lines use GUI coordinates (origin top left, y down); Kind is Button, Label, Toggle,
// TextField, TextArea or SelectionGrid (one line per cell); text is the label or the field's value.
// An object whose renderer's material colour is fully transparent (alpha 0) is not visible.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
	public static partial class Engine {
		/// <summary>One device command.</summary>
		public static void Execute(string line) {
			string trimmed = line.Trim();
			if (trimmed.Length == 0 || trimmed.StartsWith("#")) return;
			string body = line.TrimStart();
			int space = body.IndexOf(' ');
			string command = space < 0 ? body.TrimEnd() : body.Substring(0, space);
			string rest = space < 0 ? "" : body.Substring(space + 1);
			string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			try {
				switch (command) {
					case "wait": Wait(Number(args[0])); break;
					case "mouse": Input.mousePosition = new Vector3(Number(args[0]), Number(args[1]), 0); break;
					case "down": Input.SetButton(0, true); Frame(); break;
					case "up": Input.SetButton(0, false); Frame(); break;
					case "click": Execute("down"); Execute("up"); break;
					case "rclick": Input.SetButton(1, true); Frame(); Input.SetButton(1, false); Frame(); break;
					case "scroll": Input.SetScroll(Number(args[0])); Frame(); break;
					case "key":
						KeyCode[] keys = rest.Trim().Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k.Trim(), true)).ToArray();
						Input.SetKeys(keys, true);
						Frame();
						Input.SetKeys(keys, false);
						Frame();
						break;
					case "type": GUI.Type(rest); Frame(); break;
					case "screen": PrintScreen(); break;
					default: Debug.LogError("unknown command: " + trimmed); break;
				}
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException) {
				Debug.LogError("bad command: " + trimmed);
			}
		}
		static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		static void PrintScreen() {
			output.WriteLine("screen");
			Camera[] cameras = Camera.Enabled().OrderByDescending(c => c.depth).ToArray();
			var seen = new System.Collections.Generic.List<(float depth, string path, string line)>();
			foreach (GameObject go in scene) {
				if (!go._active || go.destroyed) continue;
				Renderer r = go.GetComponent<Renderer>();
				TextMesh tm = go.GetComponent<TextMesh>();
				if (r is null ? tm is null : !r.enabled || r._material?.color.a <= 0) continue;
				foreach (Camera cam in cameras) {
					if ((cam.cullingMask & (1 << go.layer)) == 0) continue;
					Vector3 p = cam.WorldToScreenPoint(go.transform.position);
					if (!(p.z >= cam.nearClipPlane && p.z <= cam.farClipPlane && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)) continue;
					string text = !(tm is null) ? Quote(tm.text)
						: r._material is null ? "-"
						: !string.IsNullOrEmpty(r._material.name) ? r._material.name
						: r._material.mainTexture is null ? "-" : r._material.mainTexture.name;
					string path = go.Path;
					seen.Add((cam.depth, path, path + " " + (int)Math.Round(p.x) + " " + (int)Math.Round(p.y) + " " + text));
					break;
				}
			}
			foreach (var s in seen.OrderBy(s => s.depth).ThenBy(s => s.path, StringComparer.Ordinal)) output.WriteLine(s.line);
			foreach (GUI.Control c in GUI.drawn)
				output.WriteLine("gui " + c.kind + " " + Quote(c.text) + " " + (int)c.rect.x + " " + (int)c.rect.y + " " + (int)c.rect.width + " " + (int)c.rect.height);
		}
		static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
	}
}
