/*
 * Lazily created shared dog-fight level settings: TIE fighter count, duration, TIE fighter
 * behaviour values and a camera far plane of 8500, with xWingSettings taken from the shared
 * XWingSettings instance when the object is constructed.
 */
using UnityEngine;
[System.Serializable]
public class DogFightLevelSettings {

	private static DogFightLevelSettings _instance;
	
	public static DogFightLevelSettings getInstance() {
	
		if (_instance == null) _instance = new DogFightLevelSettings();
		return _instance;
	}
	
	public	int tieFighterCount;	
	public	float levelDuration;
	
	//X-WING SETTINGS
	public 	XWingSettings xWingSettings = XWingSettings.getInstance();
				
	
	//TIE FIGHTER SETTINGS
	public float tieFighterSpeed;
	public	Vector2 nextTieFighterTargetRange;
	public	float tieFighterSensitivity;
	public	int tieFighterNumberOfHitsToKill;
	public	int tieFighterTargetingAngle;
	public	float tieFiringAngle;
	public	float tieFighterAggressiveness;
	
	public	float cameraFarPlane=8500;
	
}
