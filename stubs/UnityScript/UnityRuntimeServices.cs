// Replaces UnityScript.Lang.UnityRuntimeServices: the helpers the UnityScript compiler emits for
// `for (x in collection)` (GetEnumerator) and for writing a changed loop value back (Update).
using System.Collections;

namespace UnityScript.Lang {
	public static class UnityRuntimeServices {
		static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();

		public static IEnumerator GetEnumerator(object obj) {
			if (obj == null) return EmptyEnumerator;
			IList list = obj as IList;
			if (list != null) return new ListUpdateableEnumerator(list);
			IEnumerator e = obj as IEnumerator;
			if (e != null) return e;
			return ((IEnumerable)obj).GetEnumerator();
		}

		// Writes newValue into the list slot the enumerator is at (a changed struct copy); other enumerators keep theirs.
		public static void Update(IEnumerator e, object newValue) {
			ListUpdateableEnumerator l = e as ListUpdateableEnumerator;
			if (l != null) l.Update(newValue);
		}

		// Walks the list by index, so writing a slot back does not invalidate it.
		class ListUpdateableEnumerator : IEnumerator {
			readonly IList list;
			int index = -1;
			public ListUpdateableEnumerator(IList list) { this.list = list; }
			public object Current { get { return list[index]; } }
			public bool MoveNext() { return ++index < list.Count; }
			public void Reset() { index = -1; }
			public void Update(object newValue) { if (!ReferenceEquals(list[index], newValue)) list[index] = newValue; }
		}
	}
}
