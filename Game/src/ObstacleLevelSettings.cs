/*
 * Lazily created shared settings for the obstacle level, with an obstacle count of 7 and a camera
 * far plane of 500.
 */
using UnityEngine;

[System.Serializable]
public class ObstacleLevelSettings : TrenchRunLevelSettings {



	private static ObstacleLevelSettings _instance;
	
	public static ObstacleLevelSettings getInstance() {
		
		if (_instance == null) _instance = new ObstacleLevelSettings();
		return _instance;
	}
	
	public 	int obstacleCount=7;
	
	public ObstacleLevelSettings() {
		cameraFarPlane=500;
	}
	
}
