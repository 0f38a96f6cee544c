/*
 * Lazily created singleton that tracks arcade trench-run progress. A sub-level counter goes up by
 * one on each getNextLevel call, and setLevelDuration derives a section count from it that splits
 * into cannon and obstacle distances. To restart, call resetSubLevelCountToZero, which also runs
 * once on creation; then advance and call setLevelDuration before reading the distances.
 */
using UnityEngine;

[System.Serializable]
public class TrenchRunArcadeSettings
{
	private static TrenchRunArcadeSettings _instance = null;
	public int startingTrenchRunArcadeSubLevel = 0;
	private int currentTrenchRunArcadeSubLevel = 0;
	public int score = 0;
	public XWingSettings xWingSettings;
	
	public float startingXwingSpeed;
	public float currentXwingSpeed;
	public int xWingSpeedMultiplier = 50;
	public int minXWingSpeedMultiplier = 5;
	
	public int startingTrenchSectionCount = 4;
	public int currentTrenchSectionCount = 4;
	public int trenchSectionMultiplier = 1;
	
	public int levelTransitionDistance;
	public int rollInDistance;
	public int cannonCount;
	public int cannonObstacleCount;
	public int obstacleCount;
	
	public int darthFrequency = 3;
	public float darthTargetLockTime = 0.5f;
	public float darthTargetLockArea = 100;
	
	public float cameraFarPlane = 500;
	
	public static TrenchRunArcadeSettings getInstance()
	{
		
		if(_instance == null)
		{
			_instance = new TrenchRunArcadeSettings();
			// Links the shared XWingSettings instance and sets the counter to its starting value.
			_instance.initializeSettings();
		}
		return _instance;
	}
	
	//init settings here
	public void  initializeSettings (){
		xWingSettings = XWingSettings.getInstance();
		resetSubLevelCountToZero();
	}
	
	public void  resetSubLevelCountToZero (){
		// Resets to startingTrenchRunArcadeSubLevel, which is 0 by default but may be set higher.
		currentTrenchRunArcadeSubLevel = startingTrenchRunArcadeSubLevel;
	}
	
	public int  getCurrentTrenchRunArcadeSubLevel (){
		return currentTrenchRunArcadeSubLevel;
	}
	
	//restart by calling resetSubLevelCountToZero
	public int  getNextLevel (){
		currentTrenchRunArcadeSubLevel++;
		Debug.Log("GET NEXT SUB LEVEL: "+currentTrenchRunArcadeSubLevel);
		return currentTrenchRunArcadeSubLevel;
	}
	
	public void  setLevelDuration (){
		// With the defaults 4 and 1, sub-level 1 gives 4 sections and sub-level 3 gives 6;
		// sub-level 0 gives 3.
		currentTrenchSectionCount =	startingTrenchSectionCount + (trenchSectionMultiplier * (currentTrenchRunArcadeSubLevel-1));
	}
	
	public float  getCannonDistance (){
		// Floor here and Ceil below split the count so the two parts add up to it: 5 sections give
		// 2 cannon and 3 obstacle.
		return Mathf.Floor(currentTrenchSectionCount*0.5f);
	}
	
	public float  getObstacleDistance (){
		return Mathf.Ceil(currentTrenchSectionCount*0.5f);
	}
}
