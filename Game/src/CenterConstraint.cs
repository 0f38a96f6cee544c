/*
 * Eases this object toward linkedParent every frame: each enabled position axis moves a fixed
 * fraction of the remaining gap, and each enabled rotation axis copies the parent's Euler angle at
 * once. Start caches both transforms and the flight-controls instance, so linkedParent must be
 * assigned before Start runs. After constraining, the layer follows the cockpitView flag.
 */
using UnityEngine;

[System.Serializable]
public class CenterConstraint : MonoBehaviour{
	public GameObject linkedParent;
	public bool constrainXPosition;
	public bool constrainYPosition;
	public bool constrainZPosition;
	public bool constrainXRotation;
	public bool constrainYRotation;
	public bool constrainZRotation;
	/// <summary>
	/// Lerp factor applied per frame. At 0.35, a gap of 10 units shrinks to 6.5 after one frame and
	/// 4.225 after two, so the easing speed depends on frame rate.
	/// </summary>
	public float positionSensitivity = 0.35F;
	
	private Transform thisTransform;
	private Transform thatTransform;
	private XWingFlightControls xfc;
	
	public void Start(){
		xfc = XWingFlightControls.getInstance();
		
		thisTransform = transform;
		thatTransform = linkedParent.transform;
	}
	
	public void Update(){
		if(constrainXPosition == true) {
			float tempX = Mathf.Lerp(thisTransform.position.x, thatTransform.position.x, positionSensitivity);
			Vector3 tempVector = thisTransform.position;
			tempVector.x = tempX;
			thisTransform.position = tempVector;
		}
		
		if(constrainYPosition == true){
			float tempY = Mathf.Lerp(thisTransform.position.y, thatTransform.position.y, positionSensitivity);
			Vector3 tempVector = thisTransform.position;
			tempVector.y = tempY;
			thisTransform.position = tempVector;
		}
		
		if(constrainZPosition == true){
			float tempZ = Mathf.Lerp(thisTransform.position.z, thatTransform.position.z, positionSensitivity);
			Vector3 tempVector = thisTransform.position;
			tempVector.z = tempZ;
			thisTransform.position = tempVector;
		}
				
		// Rotation is copied outright with no easing, unlike position.
		if(constrainXRotation == true){
			float tempX = thatTransform.eulerAngles.x;
			Vector3 tempVector = thisTransform.eulerAngles;
			tempVector.x = tempX;
			thisTransform.eulerAngles = tempVector;
		}
		
		if(constrainYRotation == true){
			float tempY = thatTransform.eulerAngles.y;
			Vector3 tempVector = thisTransform.eulerAngles;
			tempVector.y = tempY;
			thisTransform.eulerAngles = tempVector;
		}
		
		if(constrainZRotation == true){
			float tempZ = thatTransform.eulerAngles.z;
			Vector3 tempVector = thisTransform.eulerAngles;
			tempVector.z = tempZ;
			thisTransform.eulerAngles = tempVector;
		}
		
		// The layer is rewritten every frame: 21 while cockpitView is true, otherwise 8.
		if (xfc.cockpitView){
			this.gameObject.layer = 21;
		} else {
			this.gameObject.layer = 8;
		}
	}
}
