/*
 * Builds one randomly chosen trench panel for a side (0 bottom, 1 left, 2 right) from
 * TrenchManager_original's prefab arrays. It scales the panel for that side and parents it under
 * the GameObject each Panel creates for itself.
 */
using UnityEngine;
using UnityScript.Lang;

public class Panel {
	public Array panelList = new Array();
	public GameObject parent = new GameObject();
	public Array panelArray = new Array();
	public int panelSide = 0;
	public int lastR = 0;

	public Panel(int side){
		panelSide = side;
		switch(side) {
			case 0:
				panelArray = TrenchManager_original.getInstance().bottomAry;
				break;
			case 1:
				panelArray = TrenchManager_original.getInstance().leftAry;
				break;
			case 2:
				panelArray = TrenchManager_original.getInstance().rightAry;
				break;
		}
		createChildPanels();
	}
	
	public void createChildPanels(){
		// The int overload of Random.Range excludes its maximum, so r runs from 0 to length − 1.
		// The loop rejects a repeat of lastR.
		var r = Mathf.RoundToInt((Random.Range(0, panelArray.length)));
		while(r == lastR) r = Mathf.RoundToInt((Random.Range(0, panelArray.length)));
		lastR = r;
		var myPanel = Object.Instantiate(panelArray[r] as Object, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		panelList.push (myPanel);
		setScale(myPanel.transform);
		myPanel.transform.parent = parent.transform;
	}
	
	public Transform getTransform() {
		return parent.transform;
	}
	
	public void setScale ( Transform obj ) {
		var normalSize = 1;
		// Bottom panels end up scaled (2.3, 2.3, 2.4) and side panels (1.5, 1.5, 1).
		float myScale = (panelSide == 0 ? 2.3f : 1.5f);
		Vector3 scale = obj.localScale;
		scale.x = myScale;
		obj.localScale = scale;

		myScale = (panelSide == 0 ? 2.3f : 1.5f);
		scale = obj.localScale;
		scale.y = myScale;
		obj.localScale = scale;

		myScale = (panelSide == 0 ? 2.4f : normalSize);
		scale = obj.localScale;
		scale.z = myScale;
		obj.localScale = scale;
	}
}
