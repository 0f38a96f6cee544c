// Stand-in for the engine's player loop: scene loading through the host's sceneBuilder, the frame (Start, FixedUpdate
// with the physics step, Update, coroutines, Invoke, LateUpdate, the GUI pass, end-of-frame coroutines, Destroy,
// LoadLevel, Input reset) and the messages sent by name to components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		/// <summary>Unscaled seconds per frame.</summary>
		public static float frameStep = 1f / 30f;
		/// <summary>The host builds scene n with new GameObjects and AddComponent. Awake and OnEnable of what it adds run
		/// once it returns, so the fields it sets count as inspector values.</summary>
		public static Action<int> sceneBuilder;
		/// <summary>Scene names by index, for Application.LoadLevel(string).</summary>
		public static string[] levelNames = new string[0];
		/// <summary>Exceptions thrown by scripts during messages, coroutines and Invoke (logged, and the loop goes on, as in the engine).</summary>
		public static readonly List<Exception> errors = new List<Exception>();

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		/// <summary>Components with Awake done, in the order they were added: the per-frame messages go to these.</summary>
		internal static readonly List<Component> live = new List<Component>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<AsyncOperation> loadOperations = new List<AsyncOperation>();
		internal static int pendingLevel = -1;
		static List<Component> awaitingAwake;
		// Keyed by reference: Object's equality treats every destroyed object as null.
		static readonly HashSet<Component> started = new HashSet<Component>(ReferenceEqualityComparer.Instance),
			awoken = new HashSet<Component>(ReferenceEqualityComparer.Instance), onEnableSent = new HashSet<Component>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<Component, int> guiDepths = new Dictionary<Component, int>(ReferenceEqualityComparer.Instance);
		static int fixedSteps;
		static bool inEndOfFrame;

		internal class Invocation {
			public MonoBehaviour target;
			public string method;
			public float time;
			public Invocation(MonoBehaviour target, string method, float time) { this.target = target; this.method = method; this.time = time; }
		}

		/// <summary>Destroys every scene object, sets Application.loadedLevel = n, calls sceneBuilder(n),
		/// then Awake/OnEnable for what it built, then OnLevelWasLoaded(n) to every script.</summary>
		public static void LoadScene(int n) {
			foreach (GameObject go in SceneObjects())
				if (go.transform.parentTransform == null) DestroyNow(go);
			Application.loadedLevel = n;
			awaitingAwake = new List<Component>();
			try {
				if (sceneBuilder != null) sceneBuilder(n);
			} finally {
				List<Component> added = awaitingAwake;
				awaitingAwake = null;
				foreach (Component c in added) Wake(c);
			}
			foreach (AsyncOperation op in loadOperations) op.isDone = true;
			loadOperations.Clear();
			SendToAll("OnLevelWasLoaded", n);
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame() {
			Time.frames++;
			Time.unscaled += frameStep;
			Time.frameDelta = frameStep * Time.timeScale;
			Time.scaledTime += Time.frameDelta;

			foreach (Component c in live.ToArray())
				if (Running(c) && !started.Contains(c)) { started.Add(c); Call(c, "Start", null, false); }

			while (Time.fixedClock + Time.fixedDeltaTime <= Time.scaledTime + 1e-5f) {
				Time.fixedClock += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try {
					SendToRunning("FixedUpdate");
					Physics.Step(Time.fixedDeltaTime);
					fixedSteps++;
					ResumeCoroutines();
				} finally { Time.inFixedStep = false; }
			}

			SendToRunning("Update");
			ResumeCoroutines();
			RunInvokes();
			SendToRunning("LateUpdate");

			GUI.BeginFrame();
			var gui = new List<Component>();
			foreach (Component c in live.ToArray()) if (Running(c) && started.Contains(c) && Method(c.GetType(), "OnGUI") != null) gui.Add(c);
			var order = new Dictionary<Component, int>(ReferenceEqualityComparer.Instance);
			for (int i = 0; i < gui.Count; i++) order[gui[i]] = i;
			gui.Sort((a, b) => GuiDepth(b) != GuiDepth(a) ? GuiDepth(b).CompareTo(GuiDepth(a)) : order[a].CompareTo(order[b]));
			foreach (Component c in gui) {
				if (!Running(c)) continue;
				GUI.depth = GuiDepth(c);
				Call(c, "OnGUI", null, false);
				guiDepths[c] = GUI.depth;
			}
			GUI.EndFrame();

			inEndOfFrame = true;
			try { ResumeCoroutines(); } finally { inEndOfFrame = false; }

			while (pendingDestroy.Exists(d => d.Value <= Time.scaledTime + 1e-5f)) {
				var due = pendingDestroy.FindAll(d => d.Value <= Time.scaledTime + 1e-5f);
				pendingDestroy.RemoveAll(d => d.Value <= Time.scaledTime + 1e-5f);
				foreach (var d in due) DestroyNow(d.Key);
			}
			coroutines.RemoveAll(co => co.done);

			if (pendingLevel >= 0) {
				int n = pendingLevel;
				pendingLevel = -1;
				LoadScene(n);
			}
			Screen.ApplyResolution();
			Input.EndFrame();
		}

		/// <summary>Frame() until that much unscaled time has passed.</summary>
		public static void Run(float seconds) {
			float end = Time.unscaled + seconds - frameStep * 0.001f;
			while (Time.unscaled < end) Frame();
		}

		/// <summary>Makes root and its tree a prefab: not part of the scene (no messages, not found), kept across loads,
		/// only there to be copied by Instantiate. Build it inside sceneBuilder, or before adding its components.</summary>
		public static GameObject MakePrefab(GameObject root) {
			root.isPrefab = true;
			return root;
		}

		/// <summary>Ends the player that ran (OnApplicationQuit, as when it quits), then forgets every object and all static
		/// engine state (tests).</summary>
		public static void Reset() {
			if (Application.isPlaying && live.Count > 0) Application.Quit();
			foreach (GameObject go in gameObjects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			gameObjects.Clear();
			live.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			invokes.Clear();
			loadOperations.Clear();
			started.Clear();
			awoken.Clear();
			onEnableSent.Clear();
			guiDepths.Clear();
			errors.Clear();
			awaitingAwake = null;
			pendingLevel = -1;
			fixedSteps = 0;
			frameStep = 1f / 30f;
			sceneBuilder = null;
			levelNames = new string[0];
			Application.loadedLevel = 0;
			Application.isPlaying = true;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			World.Reset();
		}

		internal static int LevelIndex(string name) { return Array.IndexOf(levelNames, name); }

		/// <summary>Scene objects: every GameObject not destroyed and not in a prefab tree.</summary>
		internal static List<GameObject> SceneObjects() {
			var list = new List<GameObject>();
			foreach (GameObject go in gameObjects) if (!go.destroyed && !go.transform.root.gameObject.isPrefab) list.Add(go);
			return list;
		}
		static bool InScene(GameObject go) { return !go.destroyed && !go.transform.root.gameObject.isPrefab; }

		/// <summary>Awake done, enabled, on an active object in the scene: the per-frame messages reach it.</summary>
		static bool Running(Component c) { return !c.destroyed && c.IsEnabled && c.owner.activeFlag && awoken.Contains(c) && InScene(c.owner); }

		static int GuiDepth(Component c) { int d; return guiDepths.TryGetValue(c, out d) ? d : 0; }

		/// <summary>A component was added (AddComponent, Instantiate): Awake and OnEnable now, or once the scene builder
		/// returns, or once its object turns active.</summary>
		internal static void Added(Component c) {
			foreach (RequireComponent r in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && c.owner.GetComponent(t) == null) c.owner.AddComponent(t);
			if (awaitingAwake != null) awaitingAwake.Add(c);
			else Wake(c);
		}

		static void Wake(Component c) {
			if (c.destroyed || !c.owner.activeFlag || !InScene(c.owner) || awoken.Contains(c)) return;
			awoken.Add(c);
			live.Add(c);
			Call(c, "Awake", null, false);
			if (c.IsEnabled && !c.destroyed && c.owner.activeFlag) { onEnableSent.Add(c); Call(c, "OnEnable", null, false); }
		}

		internal static void ActiveChanged(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (go.activeFlag) {
					if (!awoken.Contains(c)) Wake(c);
					else if (c.IsEnabled && onEnableSent.Add(c)) Call(c, "OnEnable", null, false);
				} else {
					foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, c)) co.done = true;
					if (onEnableSent.Remove(c)) Call(c, "OnDisable", null, false);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b) {
			if (!awoken.Contains(b) || !b.owner.activeFlag) return;
			if (b.enabledFlag) { if (onEnableSent.Add(b)) Call(b, "OnEnable", null, false); }
			else if (onEnableSent.Remove(b)) Call(b, "OnDisable", null, false);
		}

		/// <summary>Destroys now: a GameObject with its children and components, a component, or another object.</summary>
		internal static void DestroyNow(Object obj) {
			if (!Object.IsAlive(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.RemoveAll(t => ReferenceEquals(t, go.transform));
				gameObjects.RemoveAll(g => ReferenceEquals(g, go));
				go.destroyed = true;
				go.transform.destroyed = true;
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
			if (comp != null) {
				if (onEnableSent.Remove(comp)) Call(comp, "OnDisable", null, false);
				if (awoken.Contains(comp)) Call(comp, "OnDestroy", null, false);
				comp.owner.components.RemoveAll(c => ReferenceEquals(c, comp));
				live.RemoveAll(c => ReferenceEquals(c, comp));
				comp.destroyed = true;
				awoken.Remove(comp);
				started.Remove(comp);
				guiDepths.Remove(comp);
				foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, comp)) co.done = true;
				invokes.RemoveAll(i => ReferenceEquals(i.target, comp));
				return;
			}
			obj.destroyed = true;
		}

		static void SendToRunning(string message) {
			foreach (Component c in live.ToArray())
				if (Running(c) && started.Contains(c) && Method(c.GetType(), message) != null) Call(c, message, null, false);
		}

		/// <summary>A message to every component with Awake done in the scene (OnApplicationQuit, OnLevelWasLoaded).</summary>
		internal static void SendToAll(string message) { SendToAll(message, null, false); }
		internal static void SendToAll(string message, object arg) { SendToAll(message, arg, true); }
		static void SendToAll(string message, object arg, bool hasArg) {
			foreach (Component c in live.ToArray()) if (!c.destroyed) Call(c, message, arg, hasArg);
		}

		static void RunInvokes() {
			foreach (Invocation i in invokes.ToArray()) {
				if (i.time > Time.scaledTime + 1e-5f || !invokes.Contains(i)) continue;
				invokes.Remove(i);
				if (!i.target.destroyed) Call(i.target, i.method, null, false);
			}
		}

		// ---- messages by name ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		/// <summary>The methods of that name with no or one parameter, on the type or its bases (any access).</summary>
		static MethodInfo[] Methods(Type type, string name) {
			Dictionary<string, MethodInfo[]> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return byName[name] = list.ToArray();
		}
		static MethodInfo Method(Type type, string name) { MethodInfo[] m = Methods(type, name); return m.Length > 0 ? m[0] : null; }

		/// <summary>Calls the method of that name on c (with the argument when it takes one); an IEnumerator result is
		/// started as a coroutine. False when c has no such method.</summary>
		internal static bool Call(Component c, string name, object arg, bool hasArg) {
			MethodInfo[] found = Methods(c.GetType(), name);
			if (found.Length == 0) return false;
			MethodInfo m = found[0];
			foreach (MethodInfo o in found) if ((o.GetParameters().Length == 1) == hasArg) { m = o; break; }
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1) {
				Type pt = ps[0].ParameterType;
				object a = arg;
				if (a == null) a = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (!pt.IsInstanceOfType(a) && a is IConvertible && typeof(IConvertible).IsAssignableFrom(pt)) a = Convert.ChangeType(a, pt);
				args = new object[] { a };
			}
			object result;
			try {
				result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Fail(e);
				return true;
			}
			if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			return true;
		}

		static void Fail(Exception e) {
			errors.Add(e);
			Debug.LogError(e);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		/// <summary>Runs the coroutine to its next yield (a yielded IEnumerator runs nested, as with StartCoroutine).</summary>
		static void Step(Coroutine co) {
			while (!co.done) {
				if (co.stack.Count == 0) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception e) { Fail(e); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waitingFor = y;
				co.yieldFrame = Time.frames;
				co.yieldFixedStep = fixedSteps;
				co.yieldedAtEndOfFrame = inEndOfFrame;
				if (y is WaitForSeconds) co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		/// <summary>Resumes the coroutines whose wait is over at this point of the frame (fixed step, after Update, end of frame).</summary>
		static void ResumeCoroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed) { co.done = true; continue; }
				if (Ready(co)) Step(co);
			}
		}

		static bool Ready(Coroutine co) {
			object w = co.waitingFor;
			if (w is WaitForFixedUpdate) return Time.inFixedStep && fixedSteps > co.yieldFixedStep;
			if (w is WaitForEndOfFrame) return inEndOfFrame && (Time.frames > co.yieldFrame || !co.yieldedAtEndOfFrame);
			if (Time.inFixedStep || inEndOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (Time.frames <= co.yieldFrame) return false;
			if (w is WaitForSeconds) return Time.scaledTime + 1e-5f >= co.resumeTime;
			if (w != null) {
				PropertyInfo isDone = w.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
				if (isDone != null && isDone.PropertyType == typeof(bool)) return (bool)isDone.GetValue(w);
			}
			return true;
		}
	}
}
