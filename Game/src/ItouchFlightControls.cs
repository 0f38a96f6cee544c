/*
 * Moves the object forward every physics step and keeps the main camera trailing behind and above
 * it. While exactly two touches are down, userInput sets the object's x and y from the touches'
 * midpoint and its roll from the line between them. Start caches the screen size, which userInput
 * needs to normalise touch positions, so Start must run before the first two-touch FixedUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class ItouchFlightControls : MonoBehaviour {
	public GameObject mainCamera;
	public GameObject starsPlane;
	
	/// <summary>
	/// Negative, so the camera's local Translate in FixedUpdate places it behind the object.
	/// </summary>
	public float cameraDistance = 0.9f*-1;
	public float cameraHeight = 0.2f;
	
	public float screenTouchWidth = 30;
	public float screenTouchHeight = 36;
	
	private float screenWidth;
	private float screenHeight;
	
	private float halfScreenX;
	private float halfScreenY;
	
	public void Start () {
		
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		
		halfScreenX = screenWidth*0.5f;
		halfScreenY = screenHeight*0.5f;

	}
	
	public void FixedUpdate () {

		// userInput halves its sums and reads indices 0 and 1, so it runs only with exactly two
		// touches.
		if (iPhoneInput.touches.Length==2) {
			userInput();	
		}
		
		transform.Translate(0,0,2);

		// The camera first snaps onto the object, then offsets along its own axes by cameraHeight
		// and cameraDistance.
		Vector3 cameraPosition = mainCamera.transform.position;
		cameraPosition.x = transform.position.x;
		cameraPosition.y = transform.position.y;
		cameraPosition.z = transform.position.z;
		mainCamera.transform.position = cameraPosition;
		
		mainCamera.transform.Translate(0, cameraHeight, cameraDistance);
	}
	
	public void userInput() {
		int touchCount = 0;
		List<float> touchXArray = new List<float>();
		List<float> touchYArray = new List<float>();
		
		double deltaX = 0.0;
		double deltaY = 0.0;
		
		foreach (iPhoneTouch touch in iPhoneInput.touches) {
			touchCount++;
			deltaX += touch.position.x;
			deltaY += touch.position.y;
			touchXArray.Add(touch.position.x);
			touchYArray.Add(touch.position.y);
		}
		
		// Halving the sums gives the midpoint of the two touches.
		deltaX = deltaX * 0.5f;
		deltaY = deltaY * 0.5f;
		
		// Reposition all corners to 0-1 range
		deltaX = deltaX / screenWidth;
		deltaY = deltaY / screenHeight;
		
		// Move PosX's center to 0
		deltaX = screenTouchWidth * deltaX - screenTouchWidth * 0.5f;
		deltaY = screenTouchHeight * deltaY - screenTouchHeight * 0.5f;
		
		// ANGLE
		float angle = getAngle2D(touchXArray[0], touchYArray[0], touchXArray[1], touchYArray[1]);
		
		Vector3 position = transform.position;
		position.x    = (float)deltaX;
		position.y    = (float)deltaY;
		transform.position = position;

		transform.rotation = Quaternion.Euler(0,0,angle);
	}
	
	public float getAngle2D(float pointAX, float pointAY, float pointBX, float pointBY) {
		float deltaY = pointAY-pointBY;
		float deltaX = pointAX-pointBX;
		
		float angle = Mathf.Atan2(deltaY, deltaX);
		float rAngle = angle*180/Mathf.PI;
		
		rAngle = convertDeg(rAngle);
	
		return rAngle;
	}
	
	public float convertDeg(float d) {
		
          // Shifts Atan2's -180..180 result into 0..360, for example -90 becomes 180+(180-90) =
          // 270.
          float valueInDeg = (d < 0) ? (180 + (180 - Mathf.Abs(d))) : d;
          
 
          return valueInDeg;
      }
	
	public void OnGUI_save() {
		
		Rect sideBorder =  new Rect (screenWidth-20, 10, 10,screenHeight-10);
		Rect bottomBorder =  new Rect (0, screenHeight-100, 100,100);
		
		GUI.Box (sideBorder, "< >");
		GUI.Box (bottomBorder, "< >");
	}
}
