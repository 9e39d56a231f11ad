// Stand-in for the Unity 3.x engine: Behaviour, MonoBehaviour, coroutines and the reflection dispatch of message methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Behaviour : Component {
		[SerializeField] internal bool _enabled = true;
		/// <summary>Gates Update/OnGUI; a change sends OnEnable/OnDisable when the object is active.</summary>
		public bool enabled {
			get => _enabled;
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (awoken && !destroyed && gameObject._active && gameObject.inScene) Messages.Send(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		/// <summary>Runs the first step at once.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
		/// <summary>Calls the parameterless method of that name (private and overridden ones too) and runs it as a coroutine tagged with the name.</summary>
		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = Messages.Find(GetType(), methodName).FirstOrDefault(h => h.parameter == null)?.method;
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try { routine = (IEnumerator)m.Invoke(this, null); }
			catch (TargetInvocationException e) { Engine.LogException(e.InnerException); return null; }
			return Coroutines.Start(this, routine, methodName);
		}
		/// <summary>Stops only the coroutines started by that name on this behaviour.</summary>
		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in Coroutines.all) if (c.owner == (object)this && c.name == methodName) c.done = true;
		}
		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	/// <summary>Game time, scaled by Time.timeScale.</summary>
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal long resumeFrame;
		internal double resumeTime;
		internal Coroutine waitingFor;
		internal List<Coroutine> waiters;
	}

	/// <summary>The scheduler: every running coroutine, resumed once a frame after Update.</summary>
	internal static class Coroutines {
		internal static readonly List<Coroutine> all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name) {
			var c = new Coroutine { owner = owner, routine = routine, name = name };
			if (routine == null) { c.done = true; return c; }
			if (!Alive(c)) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			all.Add(c);
			Step(c);
			return c;
		}

		/// <summary>Owner not destroyed, its object active and in the scene.</summary>
		static bool Alive(Coroutine c) => !c.owner.destroyed && c.owner.gameObject._active && c.owner.gameObject.inScene && !c.owner.gameObject.destroyed;

		static void Step(Coroutine c) {
			object current;
			try {
				if (!c.routine.MoveNext()) { Finish(c); return; }
				current = c.routine.Current;
			} catch (Exception e) {
				Engine.LogException(e);
				Finish(c);
				return;
			}
			c.resumeFrame = Engine.frame + 1;
			c.resumeTime = current is WaitForSeconds w ? Engine.time + w.seconds : 0;
			if (current is Coroutine nested && !nested.done) {
				c.waitingFor = nested;
				(nested.waiters ??= new List<Coroutine>()).Add(c);
			}
		}

		/// <summary>A finished coroutine resumes those that wait for it at once.</summary>
		static void Finish(Coroutine c) {
			c.done = true;
			if (c.waiters == null) return;
			foreach (Coroutine w in c.waiters)
				if (!w.done && Alive(w)) { w.waitingFor = null; Step(w); }
			c.waiters = null;
		}

		internal static void ResumeAll() {
			foreach (Coroutine c in all.ToArray()) {
				if (c.done || c.waitingFor != null) continue;
				if (!Alive(c)) { c.done = true; continue; }
				if (Engine.frame < c.resumeFrame || Engine.time + 1e-6 < c.resumeTime) continue;
				Step(c);
			}
			all.RemoveAll(c => c.done);
		}

		/// <summary>Ends the coroutines of a deactivated or destroyed object (or of one destroyed script).</summary>
		internal static void Kill(GameObject go, Component only = null) {
			foreach (Coroutine c in all)
				if (c.owner.gameObject == (object)go && (only is null || c.owner == (object)only)) c.done = true;
		}
	}

	/// <summary>Message methods found by name on the runtime type, public or not, the most derived declaration first.</summary>
	internal static class Messages {
		internal sealed class Handler { internal MethodInfo method; internal Type parameter; }
		static readonly Dictionary<(Type, string), Handler[]> cache = new Dictionary<(Type, string), Handler[]>();

		internal static Handler[] Find(Type type, string name) {
			if (cache.TryGetValue((type, name), out Handler[] found)) return found;
			found = Array.Empty<Handler>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && typeof(MonoBehaviour).IsAssignableFrom(t); t = t.BaseType) {
				Handler[] here = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					.Select(m => new Handler { method = m, parameter = m.GetParameters().FirstOrDefault()?.ParameterType }).ToArray();
				if (here.Length > 0) { found = here; break; }
			}
			return cache[(type, name)] = found;
		}

		/// <summary>Calls the message on one component; false when it has no method of that name.
		/// A 0-parameter method is called without the value; an IEnumerator result is started as a coroutine.
		/// Exceptions are logged, as Unity does.</summary>
		internal static bool Send(Component c, string name, object value) {
			if (!(c is MonoBehaviour b)) return false;
			Handler[] hs = Find(b.GetType(), name);
			if (hs.Length == 0) return false;
			Handler h = value != null ? hs.FirstOrDefault(x => x.parameter != null && x.parameter.IsInstanceOfType(value)) : null;
			h ??= hs.FirstOrDefault(x => x.parameter == null);
			if (h == null && value == null) h = hs.FirstOrDefault(x => !x.parameter.IsByRef);
			if (h == null) {
				Debug.LogError("Failed to call function " + name + " of class " + b.GetType().Name + ": the argument does not fit its parameter");
				return true;
			}
			object[] args = h.parameter == null ? null : new[] { value ?? (h.parameter.IsValueType ? Activator.CreateInstance(h.parameter) : null) };
			object result;
			try { result = h.method.Invoke(b, args); }
			catch (TargetInvocationException e) { Engine.LogException(e.InnerException); return true; }
			if (result is IEnumerator routine) b.StartCoroutine(routine);
			return true;
		}
	}
}
