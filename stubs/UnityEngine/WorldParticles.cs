// Stand-in for the engine's legacy particles: emitters whose particles live, move and age each fixed step, a world
// particle collider that makes them hit collider boxes (OnParticleCollision to both sides; the particle ends there,
// it does not bounce), the renderer (its material kept, nothing drawn) and the animator's autodestruct.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Particle {
		public Vector3 position, velocity;
		public float energy, startEnergy, size;
		public Color color;
	}

	public class ParticleEmitter : Component {
		bool enabledFlag = true;
		public bool emit = true, useWorldSpace = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		readonly List<Particle> live = new List<Particle>();
		[NonSerialized] float emitDebt;
		[NonSerialized] bool hadParticles;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		public int particleCount { get { return live.Count; } }

		/// <summary>Emits particles at the emitter with its velocities, energies and sizes.</summary>
		public void Emit(int count) {
			for (int i = 0; i < count; i++) {
				Vector3 v = worldVelocity + transform.TransformDirection(localVelocity)
					+ new Vector3(Random.Range(-rndVelocity.x, rndVelocity.x), Random.Range(-rndVelocity.y, rndVelocity.y), Random.Range(-rndVelocity.z, rndVelocity.z));
				Emit(transform.position, v, Random.Range(minSize, maxSize), Random.Range(minEnergy, maxEnergy), Color.white);
			}
		}
		/// <summary>Emits one particle at a world position with a world velocity.</summary>
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) {
			if (!useWorldSpace) {
				Quaternion inv = Quaternion.Inverse(transform.rotation);
				pos = inv * (pos - transform.position);
				velocity = inv * velocity;
			}
			live.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color });
			hadParticles = true;
		}

		Vector3 ToWorld(Vector3 p) { return useWorldSpace ? p : transform.position + transform.rotation * p; }

		/// <summary>One step for every enabled emitter on an active object, against the colliders' boxes of this step.</summary>
		internal static void StepAll(float dt, List<Collider> colliders, Bounds[] boxes) {
			foreach (Object o in FindObjectsOfType(typeof(ParticleEmitter))) {
				ParticleEmitter e = (ParticleEmitter)o;
				if (e.enabled) e.Step(dt, colliders, boxes);
			}
		}

		void Step(float dt, List<Collider> colliders, Bounds[] boxes) {
			if (emit) {
				emitDebt += Random.Range(minEmission, maxEmission) * dt;
				int n = (int)emitDebt;
				emitDebt -= n;
				Emit(n);
			}
			WorldParticleCollider hits = GetComponent<WorldParticleCollider>();
			var hitObjects = new List<Collider>();
			for (int i = live.Count - 1; i >= 0; i--) {
				Particle p = live[i];
				p.energy -= dt;
				if (p.energy <= 0f) { live.RemoveAt(i); continue; }
				Vector3 from = ToWorld(p.position);
				p.position += p.velocity * dt;
				if (hits != null) {
					Vector3 to = ToWorld(p.position), d = to - from;
					float length = d.magnitude, nearest = float.PositiveInfinity;
					Collider hit = null;
					for (int c = 0; length > 0f && c < colliders.Count; c++) {
						float t;
						Vector3 normal;
						if ((hits.collidesWith & (1 << colliders[c].gameObject.layer)) == 0) continue;
						if (Physics.Slab(boxes[c], from, d / length, out t, out normal) && t <= length && t < nearest) { nearest = t; hit = colliders[c]; }
					}
					if (hit != null) {
						live.RemoveAt(i);
						if (hits.sendCollisionMessage) hitObjects.Add(hit);
						continue;
					}
				}
				live[i] = p;
			}
			foreach (Collider c in hitObjects) {
				if (!c || !this) continue;
				Physics.Send(c, "OnParticleCollision", gameObject);
				gameObject.SendMessage("OnParticleCollision", c.gameObject, SendMessageOptions.DontRequireReceiver);
			}
			ParticleAnimator animator = GetComponent<ParticleAnimator>();
			if (animator != null && animator.autodestruct && hadParticles && live.Count == 0) Destroy(gameObject);
		}
	}

	/// <summary>Makes its object's particles hit colliders on the collidesWith layers.</summary>
	public class WorldParticleCollider : Component {
		public LayerMask collidesWith = -1;
		public bool sendCollisionMessage;
	}

	public class ParticleRenderer : Renderer { }

	public class ParticleAnimator : Component {
		/// <summary>Destroys the object once it has had particles and they are all gone.</summary>
		public bool autodestruct;
	}
}
