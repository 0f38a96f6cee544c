/*
 * Each physics step this copies the target's pose onto a helper object and offsets the helper
 * behind and above the target in the target's own frame. The camera is then eased toward that
 * point, with its sideways and vertical offsets damped; only the camera's position changes, never
 * its rotation.
 */
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class ChaseCamera : MonoBehaviour
{
	public GameObject xwing;
	public float chaseDistance;
	public float chaseHeight;
	public float lookEase;
	public float chaseEase;
	private Transform xwingTransform;
	private GameObject dummy;
	private Transform dummyTransform;

	public ChaseCamera()
	{
		this.chaseDistance = 350;
		this.chaseHeight = 1;
		this.lookEase = 10;
		this.chaseEase = 100;
	}

	public virtual void Start()
	{
		this.xwingTransform = this.xwing.transform;
		// The helper object is created here, so FixedUpdate depends on Start having run first.
		this.dummy = new GameObject();
		this.dummyTransform = this.dummy.transform;
	}

	public virtual void FixedUpdate()
	{
		this.dummyTransform.position = this.xwingTransform.position;
		this.dummyTransform.rotation = this.xwingTransform.rotation;
		// Translate works in local space here. With the target unrotated at the origin and default
		// values, the point is (0, 1, -350), and it swings round as the target turns.
		this.dummyTransform.Translate(0, this.chaseHeight, this.chaseDistance * -1);
		Vector3 targetPos;
		targetPos = this.dummyTransform.position;
		// The sideways and vertical offsets from the ship are divided by lookEase, so the camera
		// stays close behind the ship's line rather than swinging wide with its rotation.
		targetPos.x = this.xwingTransform.position.x + (targetPos.x - this.xwingTransform.position.x) / this.lookEase;
		targetPos.y = this.xwingTransform.position.y + (targetPos.y - this.xwingTransform.position.y) / this.lookEase;
		targetPos.z = this.dummyTransform.position.z;
		// The factor chaseEase * Time.deltaTime is clamped to 1 by Lerp, so with the defaults the
		// camera moves straight onto targetPos each step.
		this.transform.position = Vector3.Lerp(this.transform.position, targetPos, this.chaseEase * Time.deltaTime);
	}

	public virtual void Main()
	{
	}
}
