// Stand-in for the Unity 3.x player: the host API (Engine), scene registry, lifecycle messages, frame loop, deferred destroy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	/// <summary>What the start program (Player/) and the tests drive. Device commands: see Device.cs.</summary>
	public static partial class Engine {
		/// <summary>Where Debug.Log, print, screen and OpenURL lines go.</summary>
		public static TextWriter output = Console.Out;
		public static bool isEditor;
		public static string dataPath;
		/// <summary>Set by Application.Quit(): the host stops reading commands.</summary>
		public static bool quit;
		/// <summary>Input settings: button name -> keys, for Input.GetButton*.</summary>
		public static Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>();

		internal const float FrameTime = 1f / 30f, FixedTime = 0.02f;
		/// <summary>Scene objects in creation order; prefab objects apart.</summary>
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<GameObject> prefabs = new List<GameObject>();
		internal static long frame;
		internal static double time, fixedTime;
		static bool loading;
		static readonly List<Component> loaded = new List<Component>();
		static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();

		/// <summary>A fresh world: every object destroyed without messages, clock, input, GUI, Random and PlayerPrefs reset.</summary>
		public static void Reset() {
			foreach (GameObject go in scene.Concat(prefabs)) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			scene.Clear();
			prefabs.Clear();
			Coroutines.all.Clear();
			doomed.Clear();
			loaded.Clear();
			loading = false;
			frame = 0;
			time = fixedTime = 0;
			Time.timeScale = 1f;
			Input.Clear();
			GUI.Clear();
			Random.seed = 0;
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			quit = false;
			Screen.width = 1280;
			Screen.height = 720;
			PlayerPrefs.Load();
		}

		/// <summary>Scene load: components added from now until EndLoad get no Awake/OnEnable yet.</summary>
		public static void BeginLoad() => loading = true;

		/// <summary>Awake, then OnEnable, for the components added since BeginLoad on active scene objects, in creation order.</summary>
		public static void EndLoad() {
			loading = false;
			Component[] list = loaded.ToArray();
			loaded.Clear();
			foreach (Component c in list)
				if (Live(c) && !c.awoken) { c.awoken = true; Messages.Send(c, "Awake", null); }
			foreach (Component c in list)
				if (Live(c) && c.awoken && c is Behaviour b && b._enabled) Messages.Send(c, "OnEnable", null);
		}
		static bool Live(Component c) => !c.destroyed && c.gameObject.inScene && c.gameObject._active;

		/// <summary>A GameObject outside the scene: never updated, not found, no messages. Objects parented under it become prefab objects.</summary>
		public static GameObject NewPrefab(string name) => new GameObject(name, false);

		public static void Wait(float seconds) {
			for (int i = (int)Math.Round(seconds * 30f); i > 0; i--) Frame();
		}

		/// <summary>One frame of 1/30 s: mouse events, Start, FixedUpdate once per 0.02 s step of game time that fits by the frame's end,
		/// Update, coroutines, animations, OnGUI, destroys; then the clock advances and the input down/up flags are cleared.</summary>
		public static void Frame() {
			frame++;
			MouseEvents.Dispatch();
			foreach (MonoBehaviour b in Running())
				if (!b.started && Runs(b)) { b.started = true; Messages.Send(b, "Start", null); }
			for (; fixedTime + FixedTime <= time + Time.deltaTime + 1e-6; fixedTime += FixedTime) Call("FixedUpdate");
			Call("Update");
			Coroutines.ResumeAll();
			foreach (Animation a in scene.SelectMany(g => g.components.OfType<Animation>()).ToArray())
				if (a._enabled && a.gameObject._active && !a.destroyed) a.Advance(Time.deltaTime);
			GUI.BeginFrame();
			foreach (MonoBehaviour b in Running())
				if (b.started && Runs(b) && Messages.Find(b.GetType(), "OnGUI").Length > 0) { GUI.BeginCall(); Messages.Send(b, "OnGUI", null); }
			DestroyDue();
			time += Time.deltaTime;
			Input.EndFrame();
		}
		static void Call(string message) {
			foreach (MonoBehaviour b in Running()) if (b.started && Runs(b)) Messages.Send(b, message, null);
		}
		static List<MonoBehaviour> Running() {
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in scene) if (go._active) foreach (Component c in go.components) if (c is MonoBehaviour b) list.Add(b);
			return list;
		}
		static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b._enabled && b.gameObject._active && b.gameObject.inScene;

		internal static void Created(Component c) {
			if (!c.gameObject.inScene) return;
			if (loading) { loaded.Add(c); return; }
			if (!c.gameObject._active) return;
			c.awoken = true;
			Messages.Send(c, "Awake", null);
			if (c is Behaviour b && b._enabled && Live(c)) Messages.Send(c, "OnEnable", null);
		}
		internal static void Activated(GameObject go) {
			if (loading) return;
			foreach (Component c in go.components.ToArray()) {
				if (!go._active) return;
				if (c.destroyed) continue;
				if (!c.awoken) { c.awoken = true; Messages.Send(c, "Awake", null); }
				if (c is Behaviour b && b._enabled && Live(c)) Messages.Send(c, "OnEnable", null);
			}
		}
		internal static void Deactivated(GameObject go) {
			foreach (Component c in go.components.ToArray())
				if (c.awoken && c is Behaviour b && b._enabled && !c.destroyed) Messages.Send(c, "OnDisable", null);
			Coroutines.Kill(go);
		}
		internal static void MakePrefab(GameObject root) {
			foreach (GameObject g in root.Subtree()) {
				g.inScene = false;
				scene.Remove(g);
				prefabs.Add(g);
				Coroutines.Kill(g);
			}
		}

		internal static void Destroy(Object obj, float t) {
			if (!obj) return;
			doomed.Add((obj, time + t));
		}
		static void DestroyDue() {
			for (int i = 0; i < doomed.Count; i++) {
				if (time + 1e-6 < doomed[i].due) continue;
				Object o = doomed[i].obj;
				doomed.RemoveAt(i--);
				DestroyNow(o);
			}
			scene.RemoveAll(g => g.destroyed);
			prefabs.RemoveAll(g => g.destroyed);
		}
		/// <summary>The subtree (or one component): OnDisable and OnDestroy, then it is Unity-null and out of its parent.</summary>
		static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject go) {
				GameObject[] all = go.Subtree().ToArray();
				foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) Farewell(c);
				foreach (GameObject g in all) {
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
					Coroutines.Kill(g);
				}
				go.transform._parent?.children.Remove(go.transform);
			} else if (o is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			} else if (o is Component comp) {
				Farewell(comp);
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				Coroutines.Kill(comp.gameObject, comp);
			} else o.destroyed = true;
		}
		static void Farewell(Component c) {
			if (!c.awoken || c.destroyed || !c.gameObject.inScene) return;
			if (c is Behaviour b && b._enabled && c.gameObject._active) Messages.Send(c, "OnDisable", null);
			Messages.Send(c, "OnDestroy", null);
		}

		/// <summary>One error line: type, message and the first method outside the engine that the exception passed.</summary>
		internal static void LogException(Exception e) {
			var frames = new System.Diagnostics.StackTrace(e).GetFrames().Select(f => f.GetMethod()).Where(m => m != null).ToArray();
			var at = frames.FirstOrDefault(m => m.DeclaringType?.Assembly != typeof(Engine).Assembly) ?? frames.FirstOrDefault();
			Debug.LogError(e.GetType().Name + ": " + e.Message + (at == null ? "" : " (at " + at.DeclaringType?.Name + "." + at.Name + ")"));
		}
	}
}
