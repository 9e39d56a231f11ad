// Stand-in for the Unity 3.x engine: Application, Debug, Time, Screen and PlayerPrefs (kept in a file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
	public static class Application {
		public static bool isEditor => Engine.isEditor;
		public static string dataPath => Engine.dataPath;
		public static bool isPlaying => true;
		public static int targetFrameRate = -1;
		/// <summary>Ends the run: the host stops reading commands.</summary>
		public static void Quit() => Engine.quit = true;
		/// <summary>No browser: prints "OpenURL &lt;url&gt;".</summary>
		public static void OpenURL(string url) => Engine.output.WriteLine("OpenURL " + url);
	}

	/// <summary>One line each to Engine.output; warnings start "Warning: ", errors "Error: ".</summary>
	public static class Debug {
		public static void Log(object message) => Engine.output.WriteLine(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Engine.output.WriteLine("Warning: " + (message?.ToString() ?? "Null"));
		public static void LogError(object message) => Engine.output.WriteLine("Error: " + (message?.ToString() ?? "Null"));
	}

	/// <summary>A fixed 30 frames a second of game time.</summary>
	public static class Time {
		public static float timeScale = 1f;
		public static float time => (float)Engine.time;
		public static float deltaTime => Engine.FrameTime * timeScale;
	}

	/// <summary>The screen in pixels (default 1280x720, set by the host).</summary>
	public static class Screen {
		public static int width = 1280, height = 720;
		public static bool showCursor = true;
	}

	/// <summary>Kept in the file at PlayerPrefs.path (null: in memory only), rewritten on every change. One entry a line:
	/// key TAB i|s TAB value, with backslash, tab and newline escaped as \\, \t, \n.</summary>
	public static class PlayerPrefs {
		public static string path;
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
		public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
		public static void Save() {
			if (path == null) return;
			File.WriteAllLines(path, values.Select(kv => Escape(kv.Key) + "\t" + (kv.Value is int ? "i" : "s") + "\t" + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		/// <summary>Engine.Reset: the values of the file (none when there is no file).</summary>
		internal static void Load() {
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				if (f[1] == "i" && int.TryParse(f[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[Unescape(f[0])] = i;
				else if (f[1] == "s") values[Unescape(f[0])] = Unescape(f[2]);
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) {
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
	}
}
