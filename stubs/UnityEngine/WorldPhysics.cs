// Stand-in for the engine's physics: rigidbodies integrated each fixed step (forces, gravity, drag), colliders as
// world-space boxes, trigger and collision messages when those boxes begin to overlap, and ray/line casts against them.
// No collision response: bodies pass through each other; only the messages are sent.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct LayerMask {
		int mask;
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { LayerMask m; m.mask = i; return m; }
	}

	public static class Physics {
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		/// <summary>Collider pairs overlapping at the end of the last step (by instance ids).</summary>
		static HashSet<long> overlapping = new HashSet<long>();
		static readonly HashSet<long> ignored = new HashSet<long>();

		static long Key(Collider a, Collider b) {
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) {
			if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
		}

		/// <summary>Enabled colliders on active scene objects (one scaled to nothing on an axis has no shape, as in the engine).</summary>
		internal static List<Collider> ActiveColliders() {
			var list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) {
				Vector3 s = ((Collider)o).transform.lossyScale;
				if (((Collider)o).enabled && s.x != 0f && s.y != 0f && s.z != 0f) list.Add((Collider)o);
			}
			return list;
		}

		/// <summary>One fixed step (called by the player loop after FixedUpdate): moves the rigidbodies and particles, then
		/// sends OnTriggerEnter / OnCollisionEnter for the collider pairs whose boxes began to overlap.</summary>
		public static void Step(float dt) {
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) ((Rigidbody)o).Integrate(dt);

			List<Collider> cols = ActiveColliders();
			var boxes = new Bounds[cols.Count];
			var bodies = new Rigidbody[cols.Count];
			for (int i = 0; i < cols.Count; i++) { boxes[i] = cols[i].bounds; bodies[i] = cols[i].attachedRigidbody; }
			ParticleEmitter.StepAll(dt, cols, boxes);
			var now = new HashSet<long>();
			var entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < cols.Count; i++) {
				for (int j = i + 1; j < cols.Count; j++) {
					Rigidbody ra = bodies[i], rb = bodies[j];
					// Only pairs with a rigidbody meet (as in the engine); a body's own colliders never meet each other.
					if (ra == null && rb == null || ra != null && ReferenceEquals(ra, rb)) continue;
					if (!boxes[i].Intersects(boxes[j])) continue;
					long key = Key(cols[i], cols[j]);
					if (ignored.Contains(key)) continue;
					now.Add(key);
					if (!overlapping.Contains(key)) entered.Add(new KeyValuePair<Collider, Collider>(cols[i], cols[j]));
				}
			}
			overlapping = now;

			foreach (var pair in entered) {
				Collider a = pair.Key, b = pair.Value;
				if (!a || !b) continue;
				if (a.isTrigger || b.isTrigger) {
					Send(a, "OnTriggerEnter", b);
					Send(b, "OnTriggerEnter", a);
				} else {
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					// A collision needs a body that is not kinematic.
					if ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					Bounds ba = a.bounds, bb = b.bounds;
					var overlap = new Bounds();
					overlap.SetMinMax(Vector3.Max(ba.min, bb.min), Vector3.Min(ba.max, bb.max));
					Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
					Send(a, "OnCollisionEnter", new Collision(a, b, overlap.center, (ba.center - bb.center).normalized, vb - va));
					Send(b, "OnCollisionEnter", new Collision(b, a, overlap.center, (bb.center - ba.center).normalized, va - vb));
				}
			}
		}

		/// <summary>A physics message goes to the collider's object and, when the body sits higher up, to the body's object.</summary>
		internal static void Send(Collider c, string message, object arg) {
			GameObject go = c.gameObject;
			Rigidbody body = c.attachedRigidbody;
			if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The nearest collider box the ray enters within distance (a box the ray starts inside is not hit, as in the engine).</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool found = false;
			foreach (Collider c in ActiveColliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				Vector3 normal;
				if (!Slab(c.bounds, origin, dir, out t, out normal) || t > distance || found && t >= hitInfo.distance) continue;
				found = true;
				hitInfo = new RaycastHit { collider = c, distance = t, point = origin + dir * t, normal = normal };
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) {
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		/// <summary>Slab test: the distance at which the ray enters the box, and the face's normal; false when it misses
		/// or starts inside.</summary>
		internal static bool Slab(Bounds b, Vector3 origin, Vector3 dir, out float enter, out Vector3 normal) {
			enter = float.NegativeInfinity;
			normal = Vector3.zero;
			float exit = float.PositiveInfinity;
			Vector3 min = b.min, max = b.max;
			for (int axis = 0; axis < 3; axis++) {
				float o = origin[axis], d = dir[axis];
				if (Math.Abs(d) < 1e-8f) {
					if (o < min[axis] || o > max[axis]) return false;
					continue;
				}
				float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
				float sign = -1f;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; sign = 1f; }
				if (t1 > enter) {
					enter = t1;
					normal = Vector3.zero;
					normal[axis] = sign;
				}
				if (t2 < exit) exit = t2;
				if (enter > exit) return false;
			}
			return enter >= 0f && !float.IsInfinity(enter);
		}

		/// <summary>The box around a local box (center, size) under the transform's position, rotation and scale.</summary>
		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size) {
			Vector3 e = Vector3.Scale(size * 0.5f, t.lossyScale);
			Quaternion r = t.rotation;
			Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
			Vector3 ext = new Vector3(
				Math.Abs(ax.x * e.x) + Math.Abs(ay.x * e.y) + Math.Abs(az.x * e.z),
				Math.Abs(ax.y * e.x) + Math.Abs(ay.y * e.y) + Math.Abs(az.y * e.z),
				Math.Abs(ax.z * e.x) + Math.Abs(ay.z * e.y) + Math.Abs(az.z * e.z));
			return new Bounds(t.TransformPoint(center), ext * 2f);
		}

		internal static void Reset() {
			overlapping = new HashSet<long>();
			ignored.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}
	}

	/// <summary>The world part's static state, put back to its start for Engine.Reset.</summary>
	internal static class World {
		internal static void Reset() {
			Physics.Reset();
			AudioListener.volume = 1f;
			AudioSource.Reset();
		}
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public struct ContactPoint {
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	/// <summary>What OnCollisionEnter receives: the other collider, one contact at the middle of the overlap.</summary>
	public class Collision {
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		internal Collision(Collider self, Collider other, Vector3 point, Vector3 normal, Vector3 relativeVelocity) {
			collider = other;
			this.relativeVelocity = relativeVelocity;
			contacts = new ContactPoint[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } };
		}
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool useGravity = true, isKinematic, freezeRotation;
		[NonSerialized] Vector3 force, acceleration, impulse, velocityChange;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>Gathered and applied at the next physics step, as in the engine.</summary>
		public void AddForce(Vector3 force, ForceMode mode) {
			if (mode == ForceMode.Force) this.force += force;
			else if (mode == ForceMode.Acceleration) acceleration += force;
			else if (mode == ForceMode.Impulse) impulse += force;
			else velocityChange += force;
		}
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }

		internal void Integrate(float dt) {
			if (isKinematic) {
				force = acceleration = impulse = velocityChange = Vector3.zero;
				return;
			}
			float m = mass > 0f ? mass : 1f;
			Vector3 a = force / m + acceleration + (useGravity ? Physics.gravity : Vector3.zero);
			velocity += a * dt + impulse / m + velocityChange;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			if (!freezeRotation) {
				angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
				angularVelocity = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity);
			} else angularVelocity = Vector3.zero;
			force = acceleration = impulse = velocityChange = Vector3.zero;

			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
		}
	}

	/// <summary>The physical surface of a collider (its friction), kept as set.</summary>
	public class PhysicMaterial : Object {
		public float dynamicFriction = 0.6f, staticFriction = 0.6f;
		public PhysicMaterial() { name = "Default"; }
	}

	public class Collider : Component {
		bool enabledFlag = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;
		[NonSerialized] PhysicMaterial instanceMaterial;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		/// <summary>The body on this object or the nearest parent with one.</summary>
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
		/// <summary>This collider's own copy of its physic material (made on first use, as in the engine).</summary>
		public PhysicMaterial material {
			get {
				if (instanceMaterial == null) {
					instanceMaterial = sharedMaterial != null ? (PhysicMaterial)Instantiate(sharedMaterial) : new PhysicMaterial();
					instanceMaterial.name = (sharedMaterial != null ? sharedMaterial.name : "Default") + " (Instance)";
				}
				return instanceMaterial;
			}
			set { instanceMaterial = sharedMaterial = value; }
		}
		/// <summary>World-space box around the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);
		public override Bounds bounds { get { return Physics.WorldBox(transform, center, size); } }
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
			}
		}
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		/// <summary>The axis the capsule lies along: 0 x, 1 y, 2 z.</summary>
		public int direction = 1;
		public override Bounds bounds {
			get {
				Vector3 size = new Vector3(radius, radius, radius) * 2f;
				size[direction] = Math.Max(height, radius * 2f);
				return Physics.WorldBox(transform, center, size);
			}
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		/// <summary>The box around its mesh (or, without one, the mesh of the object's MeshFilter).</summary>
		public override Bounds bounds {
			get {
				Mesh m = sharedMesh;
				if (m == null) {
					MeshFilter f = GetComponent<MeshFilter>();
					if (f != null) m = f.sharedMesh;
				}
				if (m == null) return base.bounds;
				Bounds local = m.bounds;
				return Physics.WorldBox(transform, local.center, local.size);
			}
		}
	}

	public partial class Component {
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public partial class GameObject {
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}
}
