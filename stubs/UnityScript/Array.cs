// Replaces UnityScript.Lang.Array, the UnityScript runtime's growable JavaScript-style array.
using System;
using System.Collections;

namespace UnityScript.Lang {
	public class Array : CollectionBase {
		public Array() { }
		public Array(int capacity) { InnerList.Capacity = capacity; }
		public Array(params object[] items) { InnerList.AddRange(items); }

		public static implicit operator Array(System.Array items) { Array a = new Array(); a.InnerList.AddRange(items); return a; }

		// Setting past the end grows the array with nulls.
		public object this[int index] {
			get { return InnerList[index]; }
			set { if (index >= InnerList.Count) length = index + 1; InnerList[index] = value; }
		}
		public int length {
			get { return InnerList.Count; }
			set {
				if (value < InnerList.Count) InnerList.RemoveRange(value, InnerList.Count - value);
				else while (InnerList.Count < value) InnerList.Add(null);
			}
		}
		public void Add(object value) { InnerList.Add(value); }
		public int Push(object value) { InnerList.Add(value); return InnerList.Count; }
		public int push(object value) { return Push(value); }
		// Removes and returns the first element; null when empty.
		public object Shift() {
			if (InnerList.Count == 0) return null;
			object first = InnerList[0];
			InnerList.RemoveAt(0);
			return first;
		}
		public object shift() { return Shift(); }
		// Removes howmany elements at index, inserts items there, returns the removed ones.
		public Array splice(int index, int howmany, params object[] items) {
			Array removed = new Array();
			removed.InnerList.AddRange(InnerList.GetRange(index, howmany));
			InnerList.RemoveRange(index, howmany);
			InnerList.InsertRange(index, items);
			return removed;
		}
		// The elements joined with commas.
		public override string ToString() { return string.Join(",", InnerList.ToArray()); }
	}
}
