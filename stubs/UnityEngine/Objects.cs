// Stand-in for the Unity 3.x engine: Object (with Unity's null), GameObject, Component, Transform hierarchy, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	/// <summary>Ignored: there is no editor.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	public class Object {
		/// <summary>Set when a destroy has been carried out: from then on the object is Unity-null.</summary>
		internal bool destroyed;
		string _name = "";
		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => _name;
		internal virtual void SetName(string value) => _name = value;

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) {
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation);
		/// <summary>Deferred to the end of the frame.</summary>
		public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		/// <summary>
		/// The empty body does nothing here. In Unity, the object is kept alive when a new scene is
		/// loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		/// <summary>The first component of that type on an active scene object, in creation order.</summary>
		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in Engine.scene)
				if (go._active && !go.destroyed)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		/// <summary>Shallow copy of an asset (Material, TextAsset, ...), for Instantiate of a non-GameObject.</summary>
		internal Object ShallowClone() => (Object)MemberwiseClone();
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool _active = true;
		/// <summary>False for prefab objects (Engine.NewPrefab and everything under them).</summary>
		internal bool inScene;
		/// <summary>
		/// A plain field that takes any string. Unity reports an error for a tag that is not
		/// defined in its tag manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene) {
			this.name = name;
			this.inScene = inScene;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			(inScene ? Engine.scene : Engine.prefabs).Add(this);
		}

		public GameObject gameObject => this;
		/// <summary>Unity 3.x: per object; children keep their own flag.</summary>
		public bool active {
			get => _active;
			set {
				if (_active == value) return;
				_active = value;
				if (inScene && !destroyed) { if (value) Engine.Activated(this); else Engine.Deactivated(this); }
			}
		}
		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public Component AddComponent(Type componentType) {
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.type != null && GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Created(c);
			return c;
		}
		/// <summary>By class name (Type.Name) in any loaded assembly; null when unknown.</summary>
		public Component AddComponent(string className) {
			Type t = FindType(className);
			return t == null ? null : AddComponent(t);
		}
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		internal static Type FindType(string className) {
			if (typesByName.TryGetValue(className, out Type found)) return found;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				found = types.FirstOrDefault(x => x.Name == className && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
				if (found != null) break;
			}
			if (found != null) typesByName[className] = found;
			return found;
		}

		/// <summary>An active scene object by name, or by a '/' path whose first part names any scene object; creation order.</summary>
		public static GameObject Find(string name) {
			string[] parts = name.Split(new[] { '/' }, 2);
			foreach (GameObject go in Engine.scene) {
				if (go.destroyed || go.name != parts[0]) continue;
				GameObject found = parts.Length == 1 ? go : go.transform.Find(parts[1])?.gameObject;
				if (!(found is null) && found._active) return found;
			}
			return null;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
		public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		public Component GetComponent(string type) {
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type && !c.destroyed) return c;
			return null;
		}
		/// <summary>Active objects only (3.x), this object first, depth first.</summary>
		public Component[] GetComponentsInChildren(Type type) {
			var found = new List<Component>();
			Collect(type, found);
			return found.ToArray();
		}
		void Collect(Type type, List<Component> found) {
			if (_active) foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			foreach (Transform child in transform.children) child.gameObject.Collect(type, found);
		}
		public T[] GetComponentsInChildren<T>() where T : class => GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() where T : class => GetComponentsInChildren(typeof(T)).FirstOrDefault() as T;

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();

		/// <summary>Calls the method on every script of this object (disabled ones too); nothing when the object is inactive.</summary>
		internal bool Receive(string methodName, object value) {
			if (!_active || destroyed) return false;
			bool any = false;
			foreach (Component c in components.ToArray()) if (!c.destroyed) any |= Messages.Send(c, methodName, value);
			return any;
		}
		static void Check(bool received, string methodName, SendMessageOptions options) {
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			Check(Receive(methodName, value), methodName, options);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool any = false;
			for (Transform t = transform; !(t is null); t = t._parent) any |= t.gameObject.Receive(methodName, value);
			Check(any, methodName, options);
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			Check(Broadcast(methodName, value), methodName, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		bool Broadcast(string methodName, object value) {
			bool any = Receive(methodName, value);
			foreach (Transform child in transform.children.ToArray()) any |= child.gameObject.Broadcast(methodName, value);
			return any;
		}

		/// <summary>This object and its descendants, parents first.</summary>
		internal IEnumerable<GameObject> Subtree() {
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Subtree()) yield return g;
		}
		internal string Path => transform._parent is null ? name : transform._parent.gameObject.Path + "/" + name;
	}

	public class Component : Object {
		/// <summary>Awake has been called (or is not due: the object is a prefab or was never active).</summary>
		internal bool awoken;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		internal override string GetName() => gameObject.name;
		internal override void SetName(string value) => gameObject.name = value;
		public string tag => gameObject.tag;
		public bool active => gameObject.active;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public Component[] GetComponentsInChildren(Type type) => gameObject.GetComponentsInChildren(type);

		public Renderer renderer => gameObject.renderer;
		public Collider collider => gameObject.collider;
		public Camera camera => gameObject.camera;
		public AudioSource audio => gameObject.audio;
		public Animation animation => gameObject.animation;
		public ParticleEmitter particleEmitter => gameObject.particleEmitter;

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessageUpwards(methodName, value, options);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => gameObject.SendMessageUpwards(methodName, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, options);
	}

	/// <summary>Local pose and hierarchy; world values are computed through the parents on each access.</summary>
	public sealed class Transform : Component, IEnumerable {
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position {
			get => _parent is null ? lp : _parent.TransformPoint(lp);
			set => lp = _parent is null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => _parent is null ? lr : _parent.rotation * lr;
			set => lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		/// <summary>Product of the local scales (rotation skew ignored).</summary>
		public Vector3 lossyScale => _parent is null ? ls : Vector3.Scale(_parent.lossyScale, ls);
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

		/// <summary>Keeps the world pose. Parenting under a prefab object makes the subtree a prefab too.</summary>
		public Transform parent {
			get => _parent;
			set {
				Transform p = value is null || value.destroyed ? null : value;
				if (ReferenceEquals(p, _parent)) return;
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				_parent?.children.Remove(this);
				_parent = p;
				p?.children.Add(this);
				position = wp;
				rotation = wr;
				if (!(p is null)) {
					Vector3 s = p.lossyScale;
					ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
					if (!p.gameObject.inScene && gameObject.inScene) Engine.MakePrefab(gameObject);
				} else ls = ws;
			}
		}
		static float Div(float a, float b) => b == 0f ? 0f : a / b;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>A child by name, or a descendant by a '/' path; inactive objects too.</summary>
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t is null) return null;
			}
			return t;
		}
		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = lp + lr * Vector3.Scale(ls, p);
			return _parent is null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(lr) * ((_parent is null ? p : _parent.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) => lr = Norm(lr * Quaternion.Euler(xAngle, yAngle, zAngle));
		public void Rotate(Vector3 axis, float angle) => lr = Norm(lr * Quaternion.AngleAxis(angle, axis));
		static Quaternion Norm(Quaternion q) {
			float m = (float)Math.Sqrt(Quaternion.Dot(q, q));
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		public void Translate(float x, float y, float z) => position += TransformDirection(new Vector3(x, y, z));
		/// <summary>Over the direct children as they were when the loop started (destroy is deferred anyway).</summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
