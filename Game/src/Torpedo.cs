/*
 * After fireLaser, moves forward rate units per physics step and destroys itself once more than
 * range world-z units ahead of the ship.
 */
using System;

[System.Serializable]
public class Torpedo : UnityEngine.MonoBehaviour
{
	public float rate = 200;
	public float range = 1000;
	public bool shouldFly = false;
	public UnityEngine.GameObject xwing;

	private UnityEngine.Transform xwingTransform;
	
	public void fireLaser()
	{
		xwingTransform = xwing.transform;
		shouldFly = true;
	}

	public void FixedUpdate()
	{
		if (shouldFly)
		{
			transform.Translate(0, 0, rate);
			if (transform.position.z - xwingTransform.position.z > range)
				UnityEngine.Object.Destroy(gameObject);
		}
	}

	public void Main()
	{	
	}
}
