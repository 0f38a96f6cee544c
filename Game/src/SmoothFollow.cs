/*
 * Camera-follow component that, after each frame's updates, eases its yaw and height toward the
 * target's and positions itself distance units behind the target, looking at it.
 */
using System;
using UnityEngine;

[Serializable]
public class SmoothFollow : MonoBehaviour
{
	public virtual void LateUpdate()
	{
		if (!this.target)
		{
			return;
		}
		var wantedRotationAngle = this.target.eulerAngles.y;
		var wantedHeight = this.target.position.y + this.height;
		var currentRotationAngle = this.transform.eulerAngles.y;
		var currentHeight = this.transform.position.y;
		var deltaTime = Time.deltaTime;
		// Damping times deltaTime is the fraction closed per frame; for example, a rotationDamping
		// of 3 at 0.02 s closes 6% of the remaining angle, and LerpAngle takes the short way
		// around 360 degrees.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, this.rotationDamping * deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, this.heightDamping * deltaTime);
		var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		// Only yaw and height are damped; x and z are recomputed each frame from the target's
		// current position.
		var newPosition = this.target.position - (currentRotation * Vector3.forward) * this.distance;
		newPosition.y = currentHeight;
		this.transform.position = newPosition;
		this.transform.LookAt(this.target);
	}

	public SmoothFollow()
	{
		this.distance = 10f;
		this.height = 5f;
		this.heightDamping = 2;
		this.rotationDamping = 3;
	}

	public virtual void Main() { }

	public Transform target;
	
	public float distance;
	
	public float height;
	
	public float heightDamping;
	
	public float rotationDamping;
}
