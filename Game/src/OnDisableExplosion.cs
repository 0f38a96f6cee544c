/*
 * Spawns the explosion prefab at this object's position and rotation whenever the component is
 * disabled, including on destroy.
 */
using System;
using UnityEngine;

[Serializable]
public class OnDisableExplosion : MonoBehaviour
{
	public virtual void OnDisable()
	{
		UnityEngine.Object.Instantiate(this.explosion, transform.position, transform.rotation);
	}

	public OnDisableExplosion() {}

	public virtual void Main() { }

	public GameObject explosion;
}
