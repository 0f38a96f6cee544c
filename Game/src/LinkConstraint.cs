/*
 * Keeps this object at the offset from linkedParent that it had when Start ran, rewriting each
 * enabled position axis every frame with no easing. When maintainLayers is true, the layer then
 * follows cockpitView: 21 in cockpit view and 8 otherwise.
 */
using UnityEngine;

[System.Serializable]
public class LinkConstraint : MonoBehaviour{
	public GameObject linkedParent;
	public bool constrainXPosition;
	public bool constrainYPosition;
	public bool constrainZPosition;
	public bool maintainLayers = true;
	
	private Vector3 tmpPosition;
	private Vector3 startingOffset;
	private XWingFlightControls xfc;
	
	public void Start(){
		xfc = XWingFlightControls.getInstance();
		
		// The offset is captured once, in world space. Any later move of this object along a
		// constrained axis is undone at the next Update.
		startingOffset.x = this.transform.position.x - linkedParent.transform.position.x;
		startingOffset.y = this.transform.position.y - linkedParent.transform.position.y;
		startingOffset.z = this.transform.position.z - linkedParent.transform.position.z;
	}
	
	public void Update(){
		if(constrainXPosition == true) {
			float tempX = linkedParent.transform.position.x + startingOffset.x;
			Vector3 tempVector = transform.position;
			tempVector.x = tempX;
			transform.position = tempVector;
		}
		
		if(constrainYPosition == true){
			float tempY =linkedParent.transform.position.y + startingOffset.y;
			Vector3 tempVector = transform.position;
			tempVector.y = tempY;
			transform.position = tempVector;
		}
		
		if(constrainZPosition == true){
			float tempZ=linkedParent.transform.position.z + startingOffset.z;
			Vector3 tempVector = transform.position;
			tempVector.z = tempZ;
			transform.position = tempVector;
		}
		
		// With maintainLayers false, the layer is left as it is.
		if (!maintainLayers) {
			return;
		}
		
		if (xfc.cockpitView){
			this.gameObject.layer = 21;
		} else {
			this.gameObject.layer = 8;
		}
	}
}
