/*
 * Each LateUpdate, after the frame's Update movement, copies the target's world position onto this
 * object. Rotation is left untouched.
 */
using UnityEngine;

public class SkyboxFollow : MonoBehaviour {
	public GameObject skyBoxTarget;
	private Transform skbTransform;
	private Transform thisTransform;
	
	public void Start (){
		thisTransform = transform;
		skbTransform = skyBoxTarget.transform;
	}
	
	public void LateUpdate () {
		updateRotation();
	}
	
	public void updateRotation(){
		thisTransform.position = skbTransform.position;
	}
}
