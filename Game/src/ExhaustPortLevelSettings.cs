/*
 * Lazily created shared settings for the exhaust port level. They add a distance multiplier and a
 * box collider size and position, both zero by default, and set the camera far plane to 1000.
 */
using UnityEngine;

[System.Serializable]
public class ExhaustPortLevelSettings : TrenchRunLevelSettings {

	private static ExhaustPortLevelSettings _instance;
	
	public static ExhaustPortLevelSettings getInstance() {
		
		if (_instance == null) _instance = new ExhaustPortLevelSettings();
		return _instance;
	}
	
	public float exhaustPortDistanceMultiplier;
	
	public Vector3 exhaustPortBoxColliderSize=Vector3.zero; 
	public Vector3 exhaustPortBoxColliderPosition=Vector3.zero; 
	
	public ExhaustPortLevelSettings() {
		cameraFarPlane=1000;
	}
	
}
