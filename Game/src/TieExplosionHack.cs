/*
 * Destroys every Collider on this object and its children 0.2 seconds after Start.
 */
using UnityEngine;

public class TieExplosionHack : MonoBehaviour {

	public void Start() {
		Invoke("RemoveChildColliders", 0.2f);
	}
	
	public void RemoveChildColliders() {
		foreach(Collider c in GetComponentsInChildren(typeof(Collider))) {
			Destroy(c);
		}
	}
}
