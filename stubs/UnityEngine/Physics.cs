// Stand-in for the Unity 3.x engine: Camera projection, colliders, raycasts, layers, and the OnMouse* events sent from the pointer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
		/// <summary>Default = 0; the game's user layers: Hud = 8, SpliceTarget = 9, DepthOfField = 10; -1 for other names.</summary>
		public static int NameToLayer(string layerName) {
			switch (layerName) {
				case "Default": return 0;
				case "Hud": return 8;
				case "SpliceTarget": return 9;
				case "DepthOfField": return 10;
				default: return -1;
			}
		}
	}

	/// <summary>Defaults: perspective, fieldOfView 60 (vertical), near 0.3, far 1000, orthographicSize 5, depth 0, cullingMask -1. Full screen.</summary>
	public class Camera : Behaviour {
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f, depth;
		public bool orthographic;
		public int cullingMask = -1;

		/// <summary>The first enabled camera tagged MainCamera on an active scene object.</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Engine.scene)
					if (go.tag == "MainCamera" && go._active && !go.destroyed)
						foreach (Component c in go.components) if (c is Camera cam && cam._enabled && !cam.destroyed) return cam;
				return null;
			}
		}
		/// <summary>Enabled cameras of active scene objects, in creation order.</summary>
		internal static IEnumerable<Camera> Enabled() =>
			Engine.scene.Where(g => g._active && !g.destroyed).SelectMany(g => g.components.OfType<Camera>()).Where(c => c._enabled && !c.destroyed).ToList();

		float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;
		static float Aspect => (float)Screen.width / Screen.height;

		/// <summary>Screen pixels (origin bottom left) and z = distance along the view axis.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(v.z);
			return new Vector3((v.x / (h * Aspect) * 0.5f + 0.5f) * Screen.width, (v.y / h * 0.5f + 0.5f) * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) =>
			ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		public Vector3 ViewportToWorldPoint(Vector3 position) {
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x * 2 - 1) * h * Aspect, (position.y * 2 - 1) * h, position.z);
			return transform.position + transform.rotation * local;
		}
		/// <summary>From the near plane through the pixel (z ignored).</summary>
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider?.transform;
	}

	public abstract class Collider : Component {
		public bool enabled = true;
		/// <summary>World-space axis-aligned box around the collider.</summary>
		public abstract Bounds bounds { get; }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = default;
			if (!enabled || destroyed || !Intersect(ray, 0f, out float t) || t > distance) return false;
			hitInfo = new RaycastHit { collider = this, point = ray.origin + ray.direction * t, distance = t };
			return true;
		}
		/// <summary>Distance along the ray to the surface grown by inflate; false when missed or when the ray starts inside.</summary>
		internal abstract bool Intersect(Ray ray, float inflate, out float t);
	}

	/// <summary>An oriented box: center and size in local space, scaled, rotated and placed by the transform.</summary>
	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds => WorldBox(transform, center, size);
		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size) {
			Vector3 half = Vector3.Scale(size, t.lossyScale) * 0.5f, e = Vector3.zero;
			Quaternion r = t.rotation;
			foreach (Vector3 axis in new[] { r * new Vector3(half.x, 0, 0), r * new Vector3(0, half.y, 0), r * new Vector3(0, 0, half.z) })
				e += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
			return new Bounds(t.TransformPoint(center), e * 2f);
		}
		internal override bool Intersect(Ray ray, float inflate, out float t) {
			t = 0;
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			Quaternion r = transform.rotation;
			Vector3[] axes = { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
			float[] half = { Math.Abs(size.x * s.x) / 2 + inflate, Math.Abs(size.y * s.y) / 2 + inflate, Math.Abs(size.z * s.z) / 2 + inflate };
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float e = Vector3.Dot(axes[i], c - ray.origin), f = Vector3.Dot(axes[i], ray.direction);
				if (Math.Abs(f) > 1e-9f) {
					float t1 = (e - half[i]) / f, t2 = (e + half[i]) / f;
					tmin = Math.Max(tmin, Math.Min(t1, t2));
					tmax = Math.Min(tmax, Math.Max(t1, t2));
					if (tmin > tmax) return false;
				} else if (Math.Abs(e) > half[i]) return false;
			}
			t = tmin;
			return tmin >= 0;
		}
	}

	/// <summary>A sphere: center in local space, radius scaled by the largest scale axis.</summary>
	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2 * WorldRadius));
		internal override bool Intersect(Ray ray, float inflate, out float t) {
			float r = WorldRadius + inflate;
			Vector3 m = ray.origin - transform.TransformPoint(center);
			float b = Vector3.Dot(m, ray.direction), c = Vector3.Dot(m, m) - r * r, disc = b * b - c;
			t = -b - (float)Math.Sqrt(Math.Max(disc, 0));
			return disc >= 0 && c > 0 && t >= 0;
		}
	}

	public static class Physics {
		/// <summary>Nearest hit among enabled colliders of active scene objects whose layer is in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) => Cast(ray, 0f, out hitInfo, distance, layerMask);
		/// <summary>A raycast against the colliders grown by the radius.</summary>
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask) => Cast(ray, radius, out hitInfo, distance, layerMask);

		static bool Cast(Ray ray, float inflate, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = default;
			float best = float.PositiveInfinity;
			foreach (GameObject go in Engine.scene) {
				if (!go._active || go.destroyed || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
					if (c is Collider col && col.enabled && !col.destroyed && col.Intersect(ray, inflate, out float t) && t <= distance && t < best) {
						best = t;
						hitInfo = new RaycastHit { collider = col, point = ray.origin + ray.direction * t, distance = t };
					}
			}
			return !(hitInfo.collider is null);
		}
	}

	/// <summary>Unity's SendMouseEvents: a raycast from the pointer for each camera in depth order (a later camera's hit wins,
	/// each camera using its cullingMask), then OnMouseDown/Up and OnMouseEnter/Over/Exit to the hit collider's object.</summary>
	internal static class MouseEvents {
		static GameObject over, pressed;
		internal static void Clear() { over = null; pressed = null; }

		internal static void Dispatch() {
			GameObject hit = null;
			foreach (Camera cam in Camera.Enabled().OrderBy(c => c.depth))
				if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit h, cam.farClipPlane, cam.cullingMask))
					hit = h.collider.gameObject;
			if (Input.GetMouseButtonDown(0) && hit) {
				pressed = hit;
				hit.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			} else if (Input.GetMouseButtonUp(0) && !(pressed is null)) {
				if (pressed) pressed.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				pressed = null;
			}
			if (hit && hit == over) hit.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
			else if (hit != over) {
				if (over) over.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
				over = hit;
				if (hit) {
					hit.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
					hit.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
