/*
 * Lazily created shared settings for the Han Solo level, adding only a camera far plane of 500.
 */
using UnityEngine;
[System.Serializable]
public class HanSoloLevelSettings : TrenchRunLevelSettings {
	
	private static HanSoloLevelSettings _instance;
	
	public static HanSoloLevelSettings getInstance() {
		
		if (_instance == null) _instance = new HanSoloLevelSettings();
		return _instance;
	}
	
	public HanSoloLevelSettings() {
		cameraFarPlane=500;
	}
	
	
	
}
