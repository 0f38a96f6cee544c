/*
 * Keeps arcade dog-fight settings on one shared instance, together with a sub-level counter that
 * sets each level's duration. getInstance builds the instance once and runs initializeSettings,
 * which links the shared XWingSettings, sets the camera far plane to 5000 and resets the counter.
 * getNextLevel advances the counter before returning it, and getLevelDuration shortens the
 * duration as the counter grows, within the min and max bounds.
 */
using UnityEngine;

[System.Serializable]
public class DogFightArcadeSettings {

	private static DogFightArcadeSettings _instance=null;
	
	public static DogFightArcadeSettings getInstance() {
	
		if(_instance==null){
			_instance=new DogFightArcadeSettings();
			_instance.initializeSettings();
		}
		return _instance;
	}
	
	public int startingDogFightArcadeSubLevel=0;
	
	/// <summary>
	/// Changed only by resetSubLevelCountToZero and getNextLevel; other code reads it through
	/// getCurrentDogFightArcadeSubLevel.
	/// </summary>
	private int currentDogFightArcadeSubLevel;
	public int score;
	public int tieFighterCount;	
	public float maxLevelDuration=5;
	public float minLevelDuration=4;
	public int maxTieFighterCount=24;
	public int minTieFighterCount=1; 
	public float minNextTieFighterTargetRangeX=0.1f; 
	public float minNextTieFighterTargetRangeY=1.5f; 
	
	public float maxTieFighterTargetingAngle=130; 
	public float minTieFighterTargetingAngle=30;
	public float currentTieFighterTargetingAngle;
	
	//X-WING SETTINGS
	public 	XWingSettings xWingSettings;
	public	float startingXwingSpeed;
	public	float currentXwingSpeed;
				
	
	//TIE FIGHTER SETTINGS
	public float tieFighterSpeed;
	public Vector2 nextTieFighterTargetRange;
	public float tieFighterSensitivity;
	public int tieFighterNumberOfHitsToKill;
	public int tieFighterTargetingAngle;
	public int tieFighterAggressiveness;
	
	//MULTIPLIERS

	public int tieFighterCountMultiplier;
	public float tieFighterSpeedMultiplier;
	public float nextTieFighterTargetRangeMultiplier;
	public float tieFighterSensitivityMultiplier;
	public float tieFighterTargetingAngleMultiplier;
	
	
	
	public	float cameraFarPlane;
	public	float dogFightTimeMultiplier;
	
	public int darthFrequency=3;
	
	private void initializeSettings(){
		xWingSettings=XWingSettings.getInstance();
		cameraFarPlane=5000;
		resetSubLevelCountToZero();
	}
	
	/// <summary>
	/// Despite the name, this resets to startingDogFightArcadeSubLevel, which is 0 only by default.
	/// </summary>
	public void resetSubLevelCountToZero () {
		currentDogFightArcadeSubLevel=startingDogFightArcadeSubLevel;
	}
	
	public int getCurrentDogFightArcadeSubLevel () {
		return currentDogFightArcadeSubLevel;
	}
	
	/// <summary>
	/// Increments before returning, so with a starting sub-level of 0 the first call after a reset
	/// returns 1.
	/// </summary>
	public int getNextLevel () {
		currentDogFightArcadeSubLevel++;
		Debug.Log("GET NEXT SUB LEVEL: "+ currentDogFightArcadeSubLevel);
		return currentDogFightArcadeSubLevel;
	}
	
	public float getLevelDuration () {
	
		// Example: max 5, multiplier 0.5 and sub-level 3 give 5 - 1.5 = 3.5, which the clamp
		// raises to the minimum of 4. dogFightTimeMultiplier has no default, so when left at 0 the
		// duration stays at maxLevelDuration.
		float current= maxLevelDuration-currentDogFightArcadeSubLevel*dogFightTimeMultiplier;
		current=Mathf.Clamp(current,minLevelDuration,maxLevelDuration);
		return current;
	}
	
}
