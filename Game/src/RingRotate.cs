/*
 * Spins the object about its local z axis at rotateSpeed degrees per second, which defaults to 5.
 */
using System;
using UnityEngine;

[Serializable]
public class RingRotate : MonoBehaviour
{
	public virtual void Update()
	{
		this.transform.Rotate(0, 0, this.rotateSpeed * Time.deltaTime);
	}

	public RingRotate()
	{
		this.rotateSpeed = 5f;
	}

	public virtual void Main() { }

	public float rotateSpeed;
}
