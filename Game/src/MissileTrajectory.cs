/*
 * Pushes the missile forward with a force of 200 on each physics step, and on its first collision
 * explodes, destroying itself and any object tagged enemy.
 */
using System;
using UnityEngine;

[Serializable]
public class MissileTrajectory : MonoBehaviour
{
	public virtual void FixedUpdate()
	{
		this.rigidbody.AddForce(this.transform.TransformDirection(Vector3.forward) * 200);
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		var contact = collision.contacts[0];
		// The explosion is placed 5 units out from the first contact point along its normal.
		UnityEngine.Object.Instantiate(this.explosion, contact.point + contact.normal * 5, Quaternion.identity);
		if (collision.gameObject.tag == "enemy")
		{
			UnityEngine.Object.Destroy(collision.gameObject);
		}
		UnityEngine.Object.Destroy(this.gameObject);
	}

	public MissileTrajectory() {}

	public virtual void Main() { }

	public GameObject explosion;
}
