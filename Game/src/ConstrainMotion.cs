/*
 * On each physics step, cancels the rigidbody's velocity along every local axis whose flag is
 * false, leaving the axes flagged true free to move.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Physics/Constrain Motion")]
public class ConstrainMotion : MonoBehaviour
{
	public virtual void FixedUpdate()
	{
		var localVelocity = this.transform.InverseTransformDirection(this.rigidbody.velocity);
		if (this.xMotion)
		{
			localVelocity.x = 0;
		}
		if (this.yMotion)
		{
			localVelocity.y = 0;
		}
		if (this.zMotion)
		{
			localVelocity.z = 0;
		}
		// Only the unflagged components remain here, so a VelocityChange of their negative removes
		// exactly that velocity.
		this.rigidbody.AddRelativeForce(-(localVelocity), ForceMode.VelocityChange);
	}

	public ConstrainMotion()
	{
		this.xMotion = true;
		this.yMotion = true;
		this.zMotion = true;
	}

	public virtual void Main() { }

	public bool xMotion;
	
	public bool yMotion;
	
	public bool zMotion;
}
