/*
 * Runs arcade sub-level progression for the trench-run and Han Solo modes. initializeSettings
 * caches the settings and score managers, resets the sub-level count and sets up the active mode.
 * The levelComplete coroutine advances to the next sub level, builds a summary message, pauses
 * play for five seconds and then resumes. Both paths call updateMultipliersInArcadeLevel, which
 * reloads currentSubLevel and scales X-wing speed, Darth lock settings, TIE difficulty, lives and
 * shields from it. initializeSettings must run first because the other methods read sm and
 * scoreManager.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TrenchRunArcadeGameManager : MonoBehaviour {
	
	/// <summary>
	/// Chooses the branch in updateMultipliersInArcadeLevel, so it must be set before that method
	/// is called.
	/// </summary>
	public bool isDarthVaderChasing = false;
	/// <summary>
	/// Reset at each Han Solo sub-level start and shown in the Han Solo completion summary.
	/// </summary>
	public int tiesDestroyed = 0;
	
	private SettingsManager    sm;    // will be garbage collected when level terminates
	private TieFlightManager   tfm;   // will be garbage collected when level terminates
	private ScoreManager       scoreManager; // will be garbage collected when level terminates
	
	private static TrenchRunArcadeGameManager _instance = null;
	
	private int currentSubLevel = 0;
	
	public static TrenchRunArcadeGameManager getInstance() {
		
		// Unity's bool conversion treats a destroyed object as null, so the scene search repeats
		// after a level unload; null is returned, with a warning, when no instance exists.
		if (!_instance) {
			_instance = FindObjectOfType(typeof(TrenchRunArcadeGameManager)) as TrenchRunArcadeGameManager;
			
			if (!_instance)
				Debug.LogWarning("There needs to be one active TrenchRunArcadeGameManager script on a GameObject in your scene.");
		} 
	
		return _instance;
	}
	
	public void initializeSettings() {
		
		sm = SettingsManager.getInstance();
		scoreManager = ScoreManager.getInstance();
		
		// The reset happens first so that currentSubLevel is read from the freshly reset counter.
		sm.trenchRunArcadeSettings.resetSubLevelCountToZero();
		
		currentSubLevel = sm.trenchRunArcadeSettings.getCurrentTrenchRunArcadeSubLevel();
		
		//=============
		// SETUP:  HAN SOLO ARCADE
		//=============
		if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) {
			
			isDarthVaderChasing = false;
			// Starts the dogfight sub-level track at the same point as the trench-run one, then
			// resets it.
			sm.dogFightArcadeSettings.startingDogFightArcadeSubLevel = sm.trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel;
			sm.dogFightArcadeSettings.resetSubLevelCountToZero();
			
			tfm = TieFlightManager.getInstance();
			YWingManager.getInstance().enableYWings();
			
			HanSoloGameManager.gameMode = HanSoloGameManager.GAME_MODE_CANNONS;
			
			TieFlightManager.getInstance().StartCoroutine(TieFlightManager.getInstance().startTrickleFactory());
			
			updateMultipliersInArcadeLevel();
			
			tiesDestroyed = 0;
			finalizeLeadDetection();
			
		//=============
		// SETUP:  TRENCH RUN ARCADE
		//=============
		} else if (SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE) {
		
			// Darth chases when the starting sub level is a multiple of darthFrequency, for
			// example frequency 3 and start 6. Speed and duration are set here because
			// updateMultipliersInArcadeLevel skips them while Darth chases.
			if (sm.trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel % sm.trenchRunArcadeSettings.darthFrequency == 0) {
				isDarthVaderChasing = true;
				
				updateXwingSpeed();
				sm.trenchRunArcadeSettings.setLevelDuration();
				
			} else {
				isDarthVaderChasing = false;
			}
		
			updateMultipliersInArcadeLevel();		
		}
		
		Debug.Log("CURRENT TR/HanSolo LEVEL: "+sm.trenchRunArcadeSettings.getCurrentTrenchRunArcadeSubLevel()+", "+
			sm.trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel);
		 
	}
	
	// Re-do the yWing targeting
	private void finalizeLeadDetection() {
		LeadDetection.instance.StartCoroutine(LeadDetection.instance.updateTieSpeed());
	}
	
	/// <summary>
	/// Waits two seconds before deleting every object TieFlightManager holds, giving the
	/// destroyAllRemainingTies call in levelComplete time first.
	/// </summary>
	private IEnumerator cleanupTFM() {
     	yield return new WaitForSeconds(2.0f);
     	TieFlightManager.getInstance().deleteAllObjects();
	}
	
	/**
	 * Loops to the next new level.
	 */
	 public IEnumerator levelComplete() {			
			
			XwingManager.getInstance().switchLevels();
	 	// nextLevel is taken before the score update and later decides whether Darth chases.
	 	int nextLevel = sm.trenchRunArcadeSettings.getNextLevel();
		string completionMessage = "";
		
		int cannonBonusPercentage = 0;
		
		// Pause the cannon game between sub levels.
		if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) { 
			HanSoloGameManager.gameMode = HanSoloGameManager.GAME_MODE_SUBLEVEL_PAUSE;
			sm.dogFightArcadeSettings.getNextLevel(); // set new dogfight settings for the score update
		}
		
		// update the level and score
		SettingsService.getInstance().updateLevelAndScore(true, false);
		
		// Prints the current sub-level count minus one as the completed level.
		completionMessage = completionMessage+"Level Complete:    "+(sm.trenchRunArcadeSettings.getCurrentTrenchRunArcadeSubLevel()-1)+"\n";
		if (SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE) {
				
			completionMessage = completionMessage+"\nCannons hit/total: "+
						scoreManager.cannonsShot+"/"+scoreManager.cannonTotal;
			// The bonus is the cannon hit percentage times 20, for example 75% gives 1500, which
			// "n0" formats with a group separator.
			cannonBonusPercentage = scoreManager.getCannonsPercentage()*20;
			completionMessage = completionMessage+"\nCannons bonus:     "+cannonBonusPercentage.ToString("n0");
					
			completionMessage = completionMessage+"\nShots hit/fired:   "+scoreManager.getShotsHit()+"/"+scoreManager.getShotsFired();
			completionMessage = completionMessage+"\nAccuracy:          "+scoreManager.getShotPercentage()+"%";
			completionMessage = completionMessage+"\nScore:             "+ScoreManager.currentScore.ToString("n0");
			
		} else if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) {
				completionMessage = completionMessage+"\nCannons hit/total: "+
							scoreManager.cannonsShot+"/"+scoreManager.cannonTotal;
				cannonBonusPercentage = scoreManager.getCannonsPercentage()*20;
				completionMessage = completionMessage+"\nCannons bonus:     "+cannonBonusPercentage.ToString("n0");
				
				if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) {
					completionMessage = completionMessage+"\nTie Fighters destroyed: "+tiesDestroyed;
				}
				completionMessage = completionMessage+"\nShots hit/fired:   "+scoreManager.getShotsHit()+"/"+scoreManager.getShotsFired();
				completionMessage = completionMessage+"\nAccuracy:          "+scoreManager.getShotPercentage()+"%";
				
				completionMessage = completionMessage+"\nScore:             "+ScoreManager.currentScore.ToString("n0");
				
			}
		
		UIManager.getInstance().arcadeSubLevelCompletionMessage = completionMessage;
		// Play stays paused through the five-second wait below and returns to playing at the end.
		GameEngine.GAME_STATE = GameEngine.GAME_STATE_SUB_LEVEL_PAUSE;
		// Remaining TIEs are destroyed now, and cleanupTFM deletes TieFlightManager's objects two
		// seconds later.
		if (GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) {
				TieFlightManager.getInstance().destroyAllRemainingTies();
				StartCoroutine(cleanupTFM());
		}
		
		if (SettingsDelegate.gameLevel == GameLevels.TRENCH_RUN_ARCADE) {
			// Decided from nextLevel before the multipliers update, which branches on this flag.
			if (nextLevel % sm.trenchRunArcadeSettings.darthFrequency == 0) {
				isDarthVaderChasing = true;
			} else {
				isDarthVaderChasing = false;
			}
		}
		
		// set xWing speed for collision testing purposes
		var myrb =  XWingFlightControls.getInstance().gameObject.GetComponent("Rigidbody") as Rigidbody;
		
		// The Rigidbody is kinematic only while the sub-level speed and settings are applied, then
		// physics resumes.
		myrb.isKinematic = true;
		updateMultipliersInArcadeLevel();
		myrb.isKinematic = false;
		
		SurfaceCannonEmitterController.getInstance().setFiringRange();
		
		
		
		Debug.Log("\t\t****  NEW TRENCH RUN / HAN SOLO SUB LEVEL: "+sm.trenchRunArcadeSettings.getCurrentTrenchRunArcadeSubLevel()+", DARTH MOD: "+(nextLevel % sm.trenchRunArcadeSettings.darthFrequency));
		
		// The sub-level pause lasts five seconds before the Han Solo restart and the return to
		// play.
		yield return new WaitForSeconds(5.0f);
		
		if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) {
			HanSoloGameManager.gameMode = HanSoloGameManager.GAME_MODE_CANNONS;	// set to cannons
			
			tiesDestroyed = 0;
			
			YWingManager.getInstance().enableYWings();
			TieFlightManager.getInstance().StartCoroutine(TieFlightManager.getInstance().startTrickleFactory());
		}
		
		// Shots and timer reset only after the pause, so the next sub level's accuracy starts from
		// zero.
		ScoreManager.getInstance().resetShots();
		ScoreManager.getInstance().resetTimer();
		
		GameEngine.GAME_STATE = GameEngine.GAME_STATE_IS_PLAYING;
	}
	
	private void updateXwingSpeed() {
		// Speed grows linearly: start 100, multiplier 5 and sub level 4 give 120. The stored
		// current speed is read back from xwingSettings.maxSpeed after setSpeed, not taken from
		// this value.
		float xWingSpeed = sm.trenchRunArcadeSettings.startingXwingSpeed+(currentSubLevel*sm.trenchRunArcadeSettings.xWingSpeedMultiplier);
		
		sm.xwingSettings.setSpeed(xWingSpeed);
		sm.trenchRunArcadeSettings.currentXwingSpeed = sm.xwingSettings.maxSpeed;
		
		Debug.Log ("-------------------=========== XWING SPEED: starting: "+sm.trenchRunArcadeSettings.startingXwingSpeed
				+", "+sm.trenchRunArcadeSettings.currentXwingSpeed
				+", "+sm.trenchRunArcadeSettings.getCurrentTrenchRunArcadeSubLevel()+", MULT: "+sm.trenchRunArcadeSettings.xWingSpeedMultiplier);
		
		XWingFlightControls.getInstance().forwardVelocity = sm.trenchRunArcadeSettings.currentXwingSpeed;
		XWingFlightControls.getInstance().brakeVelocity = sm.xwingSettings.minSpeed;
		
		// TIE fighters are given the same speed as the X-wing.
		sm.dogFightLevelSettings.tieFighterSpeed = sm.trenchRunArcadeSettings.currentXwingSpeed;
		
		// Chase settings are recomputed before their distances are copied to the flight controls.
		sm.xwingSettings.updateChaseCamSettings();
		
		XWingFlightControls.getInstance().cameraFollowDistance = sm.xwingSettings.cameraChaseDistance;
		XWingFlightControls.getInstance().cockpitChaseDistance = sm.xwingSettings.cockpitChaseDistance;
		XWingFlightControls.getInstance().darthVaderDistance = sm.xwingSettings.darthChaseDistance;
	}
	
	
	/**
	 * Updates the DogFight / HanSolo settings for tieFighters difficultly.
	 */
	private void updateTieFighterMultipliers() {
		// Linear in the sub level, then clamped to 0.1..0.4; base 0.2, multiplier 0.05 and sub
		// level 5 give 0.45, clamped to 0.4.
		sm.dogFightLevelSettings.tieFighterSensitivity = sm.dogFightArcadeSettings.tieFighterSensitivity+(currentSubLevel*sm.dogFightArcadeSettings.tieFighterSensitivityMultiplier);
		sm.dogFightLevelSettings.tieFighterSensitivity = Mathf.Clamp(sm.dogFightLevelSettings.tieFighterSensitivity, 0.1f, 0.4f);
		
		// deals with the target range for next spawned tie fighter
		float nextTieTargetX = (sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel()*sm.dogFightArcadeSettings.nextTieFighterTargetRangeMultiplier);
		nextTieTargetX = Mathf.Max((sm.dogFightArcadeSettings.nextTieFighterTargetRange.x - nextTieTargetX), sm.dogFightArcadeSettings.minNextTieFighterTargetRangeX);
				
		
		float nextTieTargetY = (sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel()*sm.dogFightArcadeSettings.nextTieFighterTargetRangeMultiplier);
		nextTieTargetY = Mathf.Max((sm.dogFightArcadeSettings.nextTieFighterTargetRange.y - nextTieTargetY), sm.dogFightArcadeSettings.minNextTieFighterTargetRangeY);
				
		
		sm.dogFightLevelSettings.nextTieFighterTargetRange = new Vector2(
				nextTieTargetX,
				nextTieTargetY );
		
		// tie fighter targeting  cone angle <= 45 >= 120
		sm.dogFightLevelSettings.tieFighterTargetingAngle = (int)Mathf.Clamp((currentSubLevel*sm.dogFightArcadeSettings.tieFighterTargetingAngleMultiplier),45.0f, 120.0f);
		
		
		// Twice the sub level, clamped to 5..50: sub level 1 gives 5, and sub level 30 gives 50.
		sm.dogFightLevelSettings.tieFiringAngle = currentSubLevel*2;
		sm.dogFightLevelSettings.tieFiringAngle = (int)Mathf.Clamp(sm.dogFightLevelSettings.tieFiringAngle, 5f, 50f);
		
		Debug.Log ("MULTIPLIERS: xwingSpeed: "+sm.dogFightArcadeSettings.currentXwingSpeed+
			", targetRange: "+sm.dogFightLevelSettings.nextTieFighterTargetRange+", TARGETING ANGLE: "+sm.dogFightLevelSettings.tieFighterTargetingAngle
			+", TIE FIRING ANGLE: "+sm.dogFightLevelSettings.tieFiringAngle);
	}
	
	public void updateMultipliersInArcadeLevel() {
		
		// Refreshed on every call so that each scale below uses the current sub level.
		currentSubLevel = sm.trenchRunArcadeSettings.getCurrentTrenchRunArcadeSubLevel();
		
		//--------------------
		// Deal with Darth stuff
		if (!isDarthVaderChasing) {
			Debug.Log("DARTH NOT CHASING");
			// Outside the Darth sequence, speed and level duration follow the sub level.
			updateXwingSpeed(); // speed isn't updated in darth sequence
			sm.trenchRunArcadeSettings.setLevelDuration();			
		} else {
			Debug.Log("DARTH IS CHASING");
			// Cumulative, since it subtracts from the stored value on each call: sub level 7 gives
			// 2*0.01*2.5 = 0.05 off, so 0.75 becomes 0.70, clamped to 0.3..0.75.
			sm.trenchRunArcadeSettings.darthTargetLockTime = sm.trenchRunArcadeSettings.darthTargetLockTime-(Mathf.Floor(currentSubLevel/3)*0.01f)*2.5f;			
			sm.trenchRunArcadeSettings.darthTargetLockTime = Mathf.Clamp(sm.trenchRunArcadeSettings.darthTargetLockTime, 0.3f, 0.75f);
			DarthVaderManager.getInstance().lockTime = sm.trenchRunArcadeSettings.darthTargetLockTime;
						
			// Grows by three times the sub level on each call, kept within 50..150.
			sm.trenchRunArcadeSettings.darthTargetLockArea = sm.trenchRunArcadeSettings.darthTargetLockArea+(currentSubLevel*3);
			sm.trenchRunArcadeSettings.darthTargetLockArea = Mathf.Clamp(sm.trenchRunArcadeSettings.darthTargetLockArea, 50.0f, 150.0f);
			
			DarthVaderManager.getInstance().targetArea = sm.trenchRunArcadeSettings.darthTargetLockArea;
			
			Debug.Log ("=================NEW DARTH SETTINGS: "+sm.trenchRunArcadeSettings.darthTargetLockTime+" | area: "+sm.trenchRunArcadeSettings.darthTargetLockArea);
		}
		
		if (SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) {
			updateTieFighterMultipliers();
		}
		
		// At the starting sub level, lives reset to the configured count; otherwise one is added
		// and kept within 1..5, so 3 becomes 4 and 5 stays 5.
		if (sm.trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel == sm.trenchRunArcadeSettings.getCurrentTrenchRunArcadeSubLevel()) {
			XwingManager.getInstance().xwingLives = sm.xwingSettings.livesCount;
		} else {
			XwingManager.getInstance().xwingLives = Mathf.Clamp(XwingManager.getInstance().xwingLives+1,1,5);
		}
		
		// Shields and the R2 flag reset every sub level, and the display is then redrawn.
		XwingManager.getInstance().shieldHits = sm.xwingSettings.shieldHitCount;
		XwingManager.getInstance().canR2Yeow = true;
		ShieldsDisplay.getInstance().updateDisplay();
		
	}
	
}
