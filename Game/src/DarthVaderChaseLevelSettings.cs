/*
 * Lazily created shared settings for the Darth Vader chase level, adding position sensitivity and
 * target-lock time and area to the inherited values, with the camera far plane set to 500.
 */
using UnityEngine;

[System.Serializable]
public class DarthVaderChaseLevelSettings : TrenchRunLevelSettings {

	private static DarthVaderChaseLevelSettings _instance;
	
	public static DarthVaderChaseLevelSettings getInstance() {
		
		if (_instance == null) _instance = new DarthVaderChaseLevelSettings();
		return _instance;
	}
	public Vector3 darthPositionSensitivity=Vector3.zero; 
	public float darthTargetLockTime=0.5f;
	public float darthTargetLockArea=100; 
	
	public DarthVaderChaseLevelSettings() {
		cameraFarPlane=500;
	}
	
}
