// Stand-in for the engine's GameObject: name, tag, layer, active (the engine's 3.x rule: an object's activity is its
// own; SetActiveRecursively sets a whole tree), components found by type or type name, messages, Find by name or path.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4 }

	public partial class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		/// <summary>Set on the root of a prefab (Engine.MakePrefab): its tree is not part of the scene.</summary>
		internal bool isPrefab;
		Transform transformComponent;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			transformComponent = new Transform();
			Attach(transformComponent);
			Engine.gameObjects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return transformComponent; } }

		/// <summary>Whether this object is active (the engine's 3.x rule: the parent's state does not matter).</summary>
		public bool active {
			get { return activeFlag; }
			set {
				if (activeFlag == value) return;
				activeFlag = value;
				Engine.ActiveChanged(this);
			}
		}
		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		internal void Attach(Component c) {
			c.owner = this;
			components.Add(c);
		}

		public Component AddComponent(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType, true);
			// As the engine's serializer: an inspector field of a serializable class (e.g. a GUIStyle) is never null.
			foreach (System.Reflection.FieldInfo f in componentType.GetFields())
				if (!f.IsStatic && f.FieldType.IsClass && f.FieldType.IsSerializable && f.FieldType.Namespace == "UnityEngine"
					&& f.GetValue(c) == null && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			Attach(c);
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) {
			Type t = FindType(className);
			if (t == null) { Debug.LogError("AddComponent: no component type named " + className); return null; }
			return AddComponent(t);
		}

		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		/// <summary>A component type by name, searched in every loaded assembly (the game's own types included).</summary>
		internal static Type FindType(string name) {
			Type found;
			lock (typesByName) if (typesByName.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			if (found != null) lock (typesByName) typesByName[name] = found;
			return found;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c) && IsAlive(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(string type) {
			foreach (Component c in components)
				if (IsAlive(c) && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public Component[] GetComponents(Type type) {
			var list = new List<Component>();
			foreach (Component c in components) if (type.IsInstanceOfType(c) && IsAlive(c)) list.Add(c);
			return list.ToArray();
		}

		public Component GetComponentInChildren(Type type) {
			if (!activeFlag) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transform.children) {
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> list) {
			if (!activeFlag && !includeInactive) return;
			list.AddRange(GetComponents(type));
			foreach (Transform child in transform.children) child.gameObject.CollectInChildren(type, includeInactive, list);
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, true, options); }
		internal bool SendMessage(string methodName, object value, bool hasValue, SendMessageOptions options) {
			bool received = false;
			if (activeFlag && IsAlive(this))
				foreach (Component c in components.ToArray())
					if (IsAlive(c) && Engine.Call(c, methodName, value, hasValue)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
			return received;
		}

		/// <summary>The active object of that name; a name with '/' is a path of names down the hierarchy ('/' first: from a root).</summary>
		public static GameObject Find(string name) {
			string[] path = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!go.activeFlag || go.name != path[path.Length - 1]) continue;
				Transform t = go.transform;
				int i = path.Length - 2;
				for (; i >= (fromRoot ? 1 : 0); i--) {
					t = t.parent;
					if (t == null || t.gameObject.name != path[i]) break;
				}
				if (i >= (fromRoot ? 1 : 0)) continue;
				if (fromRoot && t.parent != null) continue;
				return go;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var list = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects()) if (go.activeFlag && go.tag == tag) list.Add(go);
			return list.ToArray();
		}

		/// <summary>A new object named after the primitive, with a MeshFilter, a MeshRenderer and a collider fitting the shape.</summary>
		public static GameObject CreatePrimitive(PrimitiveType type) {
			var go = new GameObject(type.ToString());
			go.AddComponent(typeof(MeshFilter));
			go.AddComponent(typeof(MeshRenderer));
			if (type == PrimitiveType.Sphere) go.AddComponent(typeof(SphereCollider));
			else if (type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder) go.AddComponent(typeof(CapsuleCollider));
			else if (type == PrimitiveType.Plane) go.AddComponent(typeof(MeshCollider));
			else go.AddComponent(typeof(BoxCollider));
			return go;
		}
	}
}
