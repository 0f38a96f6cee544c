/*
 * Lazily created shared settings for the cannons level: obstacle and cannon counts, plus an
 * inherited camera far plane set to 500.
 */
using UnityEngine;

[System.Serializable]
public class CannonsLevelSettings : TrenchRunLevelSettings {

	private static CannonsLevelSettings _instance;
	
	public static CannonsLevelSettings getInstance() {
		
		if (_instance == null) _instance = new CannonsLevelSettings();
		return _instance;
	}
	
	public 	int obstacleCount=7;
	public  int cannonCount=3;
	
	public CannonsLevelSettings() {
		cameraFarPlane=500;
	}
	
}
