// Stand-in for the UnityScript runtime's UnityScript.Lang.Array, which CreditRoll uses.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityScript.Lang {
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
		public object this[int index] => items[index];
		public int Push(object value) { items.Add(value); return items.Count; }
		public int push(object value) => Push(value);
		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}
}
