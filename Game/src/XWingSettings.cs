/*
 * Lazily created singleton holding player ship tuning. setSpeed derives maximum and minimum speed
 * from a base value, the current level and the physics step. updateChaseCamSettings derives camera
 * offsets from maxSpeed, so it should run after setSpeed.
 */
using UnityEngine;

[System.Serializable]
public class XWingSettings
{
	private static XWingSettings _instance;
	
	public float maxSpeed = 1500;
	public float minSpeed = 1100;
	public float cameraChaseDistance;
	public float cockpitChaseDistance;
	public float darthChaseDistance;//cockpit fix for darth
	public float trenchSensitivity;
	public float freeFlightSensitivity;
	public int livesCount = 3;
	public int shieldHitCount = 5;
		
	public static XWingSettings getInstance()
	{
		if(_instance == null) _instance = new XWingSettings();
		return _instance;
	}
	
	public float getFieldOfView (){
		// Returns 40 for dog-fight and escape levels and 55 for all others.
		if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE) return 40;
		else return 55;
	}
	
	public void  setSpeed (float speed){
		maxSpeed = speed;
		
		// Only a fixed step of exactly 0.04 cuts speed to 70%.
		if(Time.fixedDeltaTime == .04f) maxSpeed *= .7f;
		
		//make super slow for dog fight
		if(SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT||SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE||GameLevels.currentLevel == GameLevels.ESCAPE) maxSpeed *= .825f;
		
		// Example: setSpeed(1000) in a dog-fight level at a 0.04 step gives 1000*0.7*0.825 = 577.5
		// max and 288.75 min.
		minSpeed = maxSpeed*0.5f;
	}
	
	public void  updateChaseCamSettings (){
		// The chase camera offset is negative: maxSpeed 1500 gives -2.25, and the cockpit offset
		// 1.5.
		cameraChaseDistance = maxSpeed * 0.001f * -1 * 1.5f;
		cockpitChaseDistance = maxSpeed * 0.001f;
		darthChaseDistance = cameraChaseDistance;
		Debug.Log("================== update chase cam: "+cameraChaseDistance+", "+cockpitChaseDistance);
	}
}
