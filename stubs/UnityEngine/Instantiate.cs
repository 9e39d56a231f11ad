// Stand-in for the Unity 3.x engine: Object.Instantiate, a deep clone through Unity's serialization rules with reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	/// <summary>Clones a hierarchy: components made with their constructors, then the serialized fields copied
	/// (public non-[NonSerialized] ones and [SerializeField] ones of every class of the hierarchy). [Serializable]
	/// class values, arrays and List&lt;T&gt; are deep-copied; Object references into the clone are remapped, others kept.</summary>
	internal static class Cloner {
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is GameObject g ? g : (original as Component)?.gameObject;
			if (source is null) {
				Object copy = original.ShallowClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component from, Component to)>();
			GameObject root = CloneTree(source, null, map, pairs);
			foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);
			root.name = source.name + "(Clone)";
			root.transform.position = position;
			root.transform.rotation = rotation;
			foreach (GameObject clone in root.Subtree())
				foreach (Component c in clone.components.ToArray()) if (!(c is Transform)) Engine.Created(c);
			return original is Component oc ? (Object)map[oc] : root;
		}

		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			Transform t = go.transform, st = src.transform;
			t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
			if (!(parent is null)) { t._parent = parent.transform; parent.transform.children.Add(t); }
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Create(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in st.children)
				if (!child.destroyed) CloneTree(child.gameObject, go, map, pairs);
			return go;
		}

		static object Create(Type t) {
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth) {
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
			switch (v) {
				// A null field value is copied as null here. Unity's serializer instead writes an
				// empty string for a null string field and a new instance for a null
				// [Serializable] class field, so after Unity's Instantiate those fields are not
				// null.
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return v;
				case ValueType _: return v;
				case System.Array a: {
					System.Array copy = System.Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
					return copy;
				}
				case IList list: {
					var copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (object item in list) copy.Add(CopyValue(item, map, depth));
					return copy;
				}
				default: {
					if (depth >= 7) return null;
					object copy = Create(v.GetType());
					CopyFields(v, copy, map, depth + 1);
					return copy;
				}
			}
		}

		static FieldInfo[] Fields(Type type) {
			if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		/// <summary>Unity's serializable field types: primitives, enums, strings, engine structs, Object references,
		/// [Serializable] classes of the game, and one-dimensional arrays / List&lt;T&gt; of those.</summary>
		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Assembly == typeof(Object).Assembly;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}
	}
}
