// Stand-in for the engine's Object: names, fake null after Destroy, deferred Destroy, Instantiate (copies a whole
// GameObject tree with its components and field values, references inside the tree remapped), Find of objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public class Object {
		static int nextId;
		int id = ++nextId;
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && !IsAlive(this); }
		public override int GetHashCode() { return id; }

		internal static bool IsAlive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool aa = IsAlive(a), ba = IsAlive(b);
			if (!aa || !ba) return aa == ba;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return IsAlive(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (IsAlive(obj)) Engine.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!go.active) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && IsAlive(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) {
			if (original is GameObject) return Copy((GameObject)original, null, null, null);
			if (original is Component) {
				var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				Copy(((Component)original).gameObject, null, null, map);
				return (Object)map[original];
			}
			Object copy = (Object)original.MemberwiseClone();
			copy.id = ++nextId;
			for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!(f.GetValue(copy) is Object)) f.SetValue(copy, Remap(f.GetValue(copy), null));
			copy.name = original.name + "(Clone)";
			return copy;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			if (original is GameObject) return Copy((GameObject)original, position, rotation, null);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Copy(((Component)original).gameObject, position, rotation, map);
			return (Object)map[original];
		}

		/// <summary>Copies the tree under root: GameObjects, transforms and components with their field values; a
		/// reference to a GameObject or component inside the tree points at its copy. Awake runs once all is copied.</summary>
		static GameObject Copy(GameObject root, Vector3? position, Quaternion? rotation, Dictionary<object, object> map) {
			if (map == null) map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(root, null, map, pairs);
			copy.name = root.name + "(Clone)";
			copy.transform.localPosition = position ?? root.transform.position;
			copy.transform.localRotation = rotation ?? root.transform.rotation;
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			foreach (var p in pairs) Engine.Added(p.Value);
			return copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			var go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeFlag = src.activeFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.parentTransform = parent;
			if (parent != null) parent.children.Add(go.transform);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform || !IsAlive(c)) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children.ToArray())
				CopyTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> copiedFields = new Dictionary<Type, List<FieldInfo>>();

		/// <summary>The fields Instantiate copies: public and [SerializeField] ones of the game's types; every field of the
		/// engine's own component types (those are what the inspector shows); never [NonSerialized] ones.</summary>
		static List<FieldInfo> CopiedFields(Type type) {
			List<FieldInfo> list;
			if (copiedFields.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType) {
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			}
			copiedFields[type] = list;
			return list;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map) {
			if (from is Behaviour) ((Behaviour)to).enabledFlag = ((Behaviour)from).enabledFlag;
			foreach (FieldInfo f in CopiedFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<object, object> map) {
			if (value == null) return null;
			object mapped;
			if (value is Object) return map != null && map.TryGetValue(value, out mapped) ? mapped : value;
			if (value is Array) {
				var a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			Type t = value.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var l = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value) l.Add(Remap(o, map));
				return l;
			}
			// This stub gives the clone a new shallow copy of each Dictionary and HashSet field,
			// unlike Unity, which does not serialize these types, so its clone keeps what the
			// constructor or field initialiser gives.
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
				return Activator.CreateInstance(t, value);
			// Any other reference is shared in this stub, so a field holding an instance of a
			// [Serializable] class points at the same object in original and clone, unlike Unity,
			// which gives the clone its own copy.
			return value;
		}
	}
}
