/*
 * On each left mouse click, spawns the missile prefab 10 units ahead of and 2 units below the
 * launcher, with its rotation, and disables collisions between the two.
 */
using System;
using UnityEngine;

[Serializable]
public class MissileLauncher : MonoBehaviour
{
	public virtual void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			var spawnPosition = new Vector3(0, -0.2f, 1) * 10;
			spawnPosition = this.transform.TransformPoint(spawnPosition);
			var launched = UnityEngine.Object.Instantiate(this.missile, spawnPosition, this.transform.rotation) as GameObject;
			Physics.IgnoreCollision(launched.collider, this.collider);
		}
	}

	public MissileLauncher() {}

	public virtual void Main() { }

	public GameObject missile;
}
