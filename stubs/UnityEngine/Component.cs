// Stand-in for the engine's Component and Behaviour: the parts attached to a GameObject; their calls forward to it.
using System;

namespace UnityEngine {
	public partial class Component : Object {
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }
		public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner == null) base.name = value; else owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		/// <summary>Whether the engine's per-frame messages reach this component (Behaviour: its enabled flag).</summary>
		internal virtual bool IsEnabled { get { return true; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public Component[] GetComponentsInChildren(Type type) { return owner.GetComponentsInChildren(type); }
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;
		internal override bool IsEnabled { get { return enabledFlag; } }
		/// <summary>Turning it off or on sends OnDisable / OnEnable (once it has had Awake on an active object).</summary>
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				Engine.EnabledChanged(this);
			}
		}
	}
}
