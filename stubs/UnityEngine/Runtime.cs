// Stand-in for the Boo and UnityScript runtimes that the decompiled scripts call: Boo.Lang.Hash, RuntimeServices, UnityRuntimeServices, UnityScript.Lang.Array.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Boo.Lang {
	public class Hash : Hashtable { }
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static string op_Addition(string lhs, string rhs) => lhs + rhs;
		public static string op_Addition(string lhs, object rhs) => lhs + rhs;

		/// <summary>Arithmetic on numbers with the usual promotion (int, long, float, double); otherwise the operand type's static operator.</summary>
		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs) {
			if (lhs is IConvertible && rhs is IConvertible && IsNumber(lhs) && IsNumber(rhs)) {
				if (lhs is double || rhs is double || lhs is float || rhs is float) {
					double r = Arith(operatorName, Convert.ToDouble(lhs), Convert.ToDouble(rhs));
					return lhs is double || rhs is double ? (object)r : (float)r;
				}
				long l = (long)Arith(operatorName, Convert.ToInt64(lhs), Convert.ToInt64(rhs));
				return lhs is long || rhs is long ? (object)l : (int)l;
			}
			MethodInfo op = lhs.GetType().GetMethod(operatorName, new[] { lhs.GetType(), rhs.GetType() })
				?? rhs.GetType().GetMethod(operatorName, new[] { lhs.GetType(), rhs.GetType() })
				?? throw new MissingMethodException(lhs.GetType().Name, operatorName);
			return op.Invoke(null, new[] { lhs, rhs });
		}
		static bool IsNumber(object o) => o is int || o is long || o is short || o is byte || o is float || o is double;
		static double Arith(string op, double a, double b) {
			switch (op) {
				case "op_Addition": return a + b;
				case "op_Subtraction": return a - b;
				case "op_Multiply": return a * b;
				case "op_Division": return a / b;
				default: throw new MissingMethodException("number", op);
			}
		}

		public static int UnboxInt32(object value) => value is int i ? i : ((IConvertible)value).ToInt32(null);

		/// <summary>null false; a bool its value; a type with an implicit bool operator (UnityEngine.Object) through it; other value types through Convert; any other reference true.</summary>
		public static bool ToBool(object value) {
			if (value == null) return false;
			if (value is bool b) return b;
			MethodInfo op = value.GetType().GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)
				.FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == typeof(bool) && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			if (op != null) return (bool)op.Invoke(null, new[] { value });
			return value.GetType().IsValueType ? Convert.ToBoolean(value) : true;
		}

		public static object Coerce(object value, Type toType) {
			if (value == null || toType.IsInstanceOfType(value)) return value;
			return Convert.ChangeType(value, toType);
		}

		/// <summary>Sets a property or field, public or not, the most derived one.</summary>
		public static object SetProperty(object target, string name, object value) {
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				PropertyInfo p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(target, Coerce(value, p.PropertyType)); return value; }
				FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, Coerce(value, f.FieldType)); return value; }
			}
			throw new MissingMemberException(target.GetType().Name, name);
		}

		internal static object GetProperty(object target, string name) {
			for (Type t = target.GetType(); t != null; t = t.BaseType) {
				PropertyInfo p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) return p.GetValue(target);
				FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (f != null) return f.GetValue(target);
			}
			throw new MissingMemberException(target.GetType().Name, name);
		}
	}
}

namespace UnityScript.Lang {
	public static class UnityRuntimeServices {
		/// <summary>An enumerator whose MoveNext is always false.</summary>
		public static IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

		/// <summary>A field or property of the runtime type, public or not.</summary>
		public static object GetProperty(object target, string name) => Boo.Lang.Runtime.RuntimeServices.GetProperty(target, name);

		/// <summary>null: empty; an IEnumerator as is; an IEnumerable: its enumerator.</summary>
		public static IEnumerator GetEnumerator(object obj) =>
			obj == null ? new object[0].GetEnumerator() : obj as IEnumerator ?? ((IEnumerable)obj).GetEnumerator();

		/// <summary>Writes back into UnityScript's updateable enumerators only; none are made here.</summary>
		public static void Update(IEnumerator e, object newValue) { }

		/// <summary>Calls the overload that fits the runtime argument types (most derived declaration first);
		/// an IEnumerator result on a MonoBehaviour is started as a coroutine on it.</summary>
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType) {
			args ??= new object[0];
			MethodInfo best = null;
			for (Type t = target.GetType(); t != null && best == null; t = t.BaseType) {
				int bestScore = int.MaxValue;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int score = m.Name == name ? Score(m.GetParameters(), args) : -1;
					if (score >= 0 && score < bestScore) { best = m; bestScore = score; }
				}
			}
			if (best == null) throw new MissingMethodException(target.GetType().Name, name);
			object result = best.Invoke(best.IsStatic ? null : target, BindingFlags.DoNotWrapExceptions, null, args, null);
			if (result is IEnumerator routine && target is UnityEngine.MonoBehaviour b) b.StartCoroutine(routine);
			return result;
		}
		/// <summary>-1 when the arguments do not fit; else the summed inheritance distance.</summary>
		static int Score(ParameterInfo[] ps, object[] args) {
			if (ps.Length != args.Length) return -1;
			int score = 0;
			for (int i = 0; i < ps.Length; i++) {
				Type p = ps[i].ParameterType;
				if (args[i] == null) { if (p.IsValueType) return -1; continue; }
				if (!p.IsInstanceOfType(args[i])) return -1;
				int d = 0;
				for (Type a = args[i].GetType(); a != null && a != p; a = a.BaseType) d++;
				score += d;
			}
			return score;
		}
	}

	/// <summary>UnityScript's dynamic array.</summary>
	public class Array : IEnumerable {
		readonly List<object> items = new List<object>();
		public Array() { }
		/// <summary>A single argument that is a collection (not a string) gives its items.</summary>
		public Array(params object[] items) {
			if (items.Length == 1 && items[0] is IEnumerable e && !(items[0] is string)) this.items.AddRange(e.Cast<object>());
			else this.items.AddRange(items);
		}
		public int length => items.Count;
		public object this[int index] { get => items[index]; set => items[index] = value; }
		public int Push(object value) { items.Add(value); return items.Count; }
		public int push(object value) => Push(value);
		/// <summary>A typed System.Array of the items.</summary>
		public System.Array ToBuiltin(Type type) {
			System.Array a = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
			return a;
		}
		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}
}
