/*
 * Runs the timed dog-fight levels: the mission levels, the escape level and the arcade mode, where
 * sub-levels follow one another. initializeSettings must run first, because it caches the
 * settings, tie-flight and score singletons that later calls use, and it sets the level length.
 * startDogFightTimer records the start time, and a per-frame caller polls checkDogFightTimer until
 * time runs out and the game-over coroutine starts. levelComplete ends a mission, or in arcade
 * runs switchArcadeLevels, which shows a score summary, pauses five seconds, re-tunes difficulty
 * through updateMultipliersInArcadeLevel, resets the field and restarts the timer.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class DogFightGameManager : MonoBehaviour {
	public float dogFightTotalTime;
	public bool isTimeUp = false;
	public bool isDarthInScene = false;
	
	/// <summary>
	/// Time.time when the current level or sub-level timer started; elapsed time is measured from
	/// here.
	/// </summary>
	private float dogFightStartTime;
	private SettingsManager sm;
	private TieFlightManager tfm;
	private ScoreManager scoreManager;
	/// <summary>
	/// Level length in seconds, set from a duration in minutes times 60; it stays 0 if no dog-fight
	/// level matched during setup.
	/// </summary>
	private float targetTime;
	private GameOverDisplay gameOverDisplay;
	private static DogFightGameManager _instance = null;
	
	// timer stuff
	public float testTime;
	/// <summary>
	/// Countdown text such as "1:05", rebuilt by checkDogFightTimer from the parts below.
	/// </summary>
	public string timeToShow;
	public string seconds;
	public int secs;
	public string minutes;
	
	/// <summary>
	/// Lazily finds and caches the scene's manager; it logs a warning and returns null when none is
	/// active, and searches again on the next call.
	/// </summary>
	public static DogFightGameManager getInstance(){
		if(!_instance){
			_instance = FindObjectOfType(typeof (DogFightGameManager)) as DogFightGameManager;
			if (!_instance)
				Debug.LogWarning("There needs to be one active DogFightGameManager script on a GameObject in your scene.");
		}

		return _instance;
	}
	
	public void initializeSettings(){

		sm= SettingsManager.getInstance();
		tfm = TieFlightManager.getInstance();
		scoreManager = ScoreManager.getInstance();
		
		// Mission levels only need the level length and the tie manager started; other level
		// values leave targetTime and the managers untouched.
		if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.ESCAPE){
			targetTime = sm.dogFightLevelSettings.levelDuration*60;
			tfm.StartTieFlightManager();
			finalizeLeadDetection();
		}else if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE){
			targetTime = sm.dogFightArcadeSettings.getLevelDuration()*60;
			sm.dogFightArcadeSettings.resetSubLevelCountToZero();
			
			// Vader joins when the starting sub-level is a multiple of darthFrequency, e.g.
			// frequency 3 with sub-level 6 gives a remainder of 0.
			if(sm.dogFightArcadeSettings.startingDogFightArcadeSubLevel%sm.dogFightArcadeSettings.darthFrequency == 0){
				isDarthInScene = true;
			}else{
				isDarthInScene = false;
			}
		
			// Difficulty values and tie counts are applied before the tie manager starts, so it
			// spawns with the sub-level's settings.
			updateMultipliersInArcadeLevel();
			tfm.StartTieFlightManager();
			
			finalizeLeadDetection();

			Debug.Log("CURRENT DF LEVEL: "+sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel()+", "+sm.dogFightArcadeSettings.startingDogFightArcadeSubLevel);
		}
	}
	
	// start this last, it updates tiefighter speed based on xwing speed
	private void finalizeLeadDetection(){
		LeadDetection.instance.StartCoroutine(LeadDetection.instance.updateTieSpeed());
	}
	
	public void startDogFightTimer(){
		dogFightStartTime = Time.time;
		timeToShow = "0:00";
		isTimeUp = false;
	}
	
	/// <summary>
	/// Plays the "fighters headed your way" line one second in, except on the escape level; when
	/// Vader is present his line follows 11 seconds later, 12 seconds after start.
	/// </summary>
	public IEnumerator playStartingDogFightGameAudio(){
	
		yield return new WaitForSeconds(1);
			if(SettingsDelegate.gameLevel != GameLevels.ESCAPE)
		SoundEngine.getInstance().playEnemyFightersHeadedYourWay();
		
		if(isDarthInScene){
			yield return new WaitForSeconds(11);
			SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playImOnTheLeader());
		}
	}
	
	/// <summary>
	/// Percent of time remaining, floored. With a target of 120 s and 30 s elapsed, 30/120*100 =
	/// 25, so it returns 75; after time runs out it goes negative.
	/// </summary>
	public float getTimePercentage(){
		return 100-Mathf.Floor((Time.time - dogFightStartTime)/targetTime*100);
	}
	
	/// <summary>
	/// Mission levels save progress and mark the mission complete before starting the scene-exit
	/// coroutine; the arcade mode instead moves on to the next sub-level.
	/// </summary>
	public void levelComplete(int level){
		if(GameLevels.currentLevel == GameLevels.ESCAPE){
			Debug.Log("***************** ESCAPE LEVEL COMPLETE");
			SettingsService.getInstance().updateLevelAndScore(true,false);
			DataManager.updateMissionlevelComplete(GameLevels.ESCAPE);
			StartCoroutine(handleEscapeMissionComplete(level));
		}else if(GameLevels.currentLevel == GameLevels.DOG_FIGHT){
			SettingsService.getInstance().updateLevelAndScore(true,false);
			DataManager.updateMissionlevelComplete(GameLevels.DOG_FIGHT);
			StartCoroutine(handleDogFightMissionComplete(level));
		}
		
		if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE)
			StartCoroutine(switchArcadeLevels());
	}
	
	/// <summary>
	/// Plays the victory line, hides the UI and leaves a 4-second pause before the music fades and
	/// the level manager takes over; the dog-fight version waits 2 seconds and plays no line.
	/// </summary>
	private IEnumerator handleEscapeMissionComplete(int level){
			SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playWeDidIt());
			GameEngine.GAME_STATE = GameEngine.GAME_STATE_SWITCHING_SCENES;
			GameEngine.getInstance().showUIElements(false);
			XwingManager.getInstance().switchLevels();
			
			yield return new WaitForSeconds(4.0f);
			SoundEngine.getInstance().fadeMusicOut();
			LevelManager.getInstance().levelComplete(level);
		}
	
	private IEnumerator handleDogFightMissionComplete(int level){
		GameEngine.GAME_STATE = GameEngine.GAME_STATE_SWITCHING_SCENES;
		GameEngine.getInstance().showUIElements(false);
		XwingManager.getInstance().switchLevels();
			
		yield return new WaitForSeconds(2.0f);
		SoundEngine.getInstance().fadeMusicOut();
		LevelManager.getInstance().levelComplete(level);
	}
	
	
	/// <summary>
	/// Sub-level transition: builds the summary text, holds the sub-level pause state for 5
	/// seconds, then resets shots, field, lead detection and timer before play resumes.
	/// </summary>
	private IEnumerator switchArcadeLevels(){
		XwingManager.getInstance().switchLevels();
		// Vader's presence below is decided from this next sub-level number, not the one just
		// finished.
		int nextLevel = sm.dogFightArcadeSettings.getNextLevel();
		
		SettingsService.getInstance().updateLevelAndScore(true,false);
		
		string output = string.Empty;

		// show score data
		output += "Level Completed:   "+(sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel() -1 );
		output += "\n"+ "\nShots hit/fired:   "+scoreManager.getShotsHit() + "/" + scoreManager.getShotsFired();
		output += "\n"+ "\nAccuracy:          "+ scoreManager.getShotPercentage() + "%";

		// timer check			
		Debug.Log("TimeTotal: "+ (Time.time-dogFightStartTime) +", target: "+ targetTime);
		
		// Taken before startDogFightTimer resets the start time, so it reflects the sub-level just
		// completed.
		var timeLeftPercentage = getTimePercentage();
		output += "\n"+ "\nTime left:         "+timeLeftPercentage + "%";
		output += "\n"+ "\nScore:             "+ScoreManager.currentScore.ToString("n0");
		
		UIManager.getInstance().arcadeSubLevelCompletionMessage = output;
		// end score data	



		GameEngine.GAME_STATE = GameEngine.GAME_STATE_SUB_LEVEL_PAUSE;
		
		if(nextLevel%sm.dogFightArcadeSettings.darthFrequency == 0){
			isDarthInScene = true;
		}else{
			isDarthInScene = false;
		}
		
		updateMultipliersInArcadeLevel();
		
		// Kill count is cleared so the new sub-level's target of totalTiesToShoot is counted from
		// zero.
		tfm.totalTiesDestroyed = 0;
		
		Debug.Log("\t\t****  NEW DOG FIGHT SUB LEVEL: "+sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel() + ", " + targetTime + ", " + tfm.totalTiesToShoot);
		yield return new WaitForSeconds(5);
		ScoreManager.getInstance().resetShots();
		
		tfm.setFieldSizeAndTieStartDepth();
		tfm.resetField();
		finalizeLeadDetection();
		// Restarting the timer before the state returns to playing means checkDogFightTimer cannot
		// end the game on the old start time.
		startDogFightTimer();
				
		if(isDarthInScene){
			SoundEngine.getInstance().StartCoroutine(SoundEngine.getInstance().playImOnTheLeader());
		}
		
		GameEngine.GAME_STATE = GameEngine.GAME_STATE_IS_PLAYING;
	}
	
	/// <summary>
	/// X-wing speed grows linearly with the sub-level, e.g. a starting speed of 40 and multiplier 2
	/// give 40 + 3*2 = 46 at sub-level 3. Ties are given the same speed, and the chase cameras and
	/// lead detection are refreshed to match.
	/// </summary>
	public void updateXwingSpeed(){
		sm.xwingSettings.setSpeed(sm.dogFightArcadeSettings.startingXwingSpeed + sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel()*sm.dogFightArcadeSettings.tieFighterSpeedMultiplier);
		// The value is read back from maxSpeed, so what setSpeed stores is what the flight
		// controls and tie speed use.
		sm.dogFightArcadeSettings.currentXwingSpeed = sm.xwingSettings.maxSpeed;
		
		XWingFlightControls.getInstance().forwardVelocity = sm.dogFightArcadeSettings.currentXwingSpeed;
		XWingFlightControls.getInstance().brakeVelocity = sm.xwingSettings.minSpeed;
		
		sm.dogFightLevelSettings.tieFighterSpeed = sm.dogFightArcadeSettings.currentXwingSpeed;
		
		sm.xwingSettings.updateChaseCamSettings();
		
		XWingFlightControls.getInstance().cameraFollowDistance = sm.xwingSettings.cameraChaseDistance;
		XWingFlightControls.getInstance().cockpitChaseDistance = sm.xwingSettings.cockpitChaseDistance;
		XWingFlightControls.getInstance().darthVaderDistance = sm.xwingSettings.darthChaseDistance;
		
		LeadDetection.instance.StartCoroutine(LeadDetection.instance.updateTieSpeed());
	}
	
	
    public void updateMultipliersInArcadeLevel(){
    	
    	// Recomputes the level length unless the starting sub-level is 1 and the current sub-level
    	// is below it.
    	if(sm.dogFightArcadeSettings.startingDogFightArcadeSubLevel <= sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel() || sm.dogFightArcadeSettings.startingDogFightArcadeSubLevel > 1)
    		targetTime = sm.dogFightArcadeSettings.getLevelDuration()*60;
    		
		// Tie count is sub-level times the multiplier, capped at the maximum, e.g. 4*3 = 12 with a
		// maximum of 10 gives 10.
		sm.dogFightArcadeSettings.tieFighterCount = sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel()*sm.dogFightArcadeSettings.tieFighterCountMultiplier;
		sm.dogFightArcadeSettings.tieFighterCount = sm.dogFightArcadeSettings.tieFighterCount >= sm.dogFightArcadeSettings.maxTieFighterCount ? sm.dogFightArcadeSettings.maxTieFighterCount : sm.dogFightArcadeSettings.tieFighterCount;
		tfm.totalTiesToShoot = sm.dogFightArcadeSettings.tieFighterCount;
		
		// Once the duration has reached its minimum, each call raises the maximum by one and uses
		// it as the count, so the difficulty keeps rising.
		if(sm.dogFightArcadeSettings.getLevelDuration() == sm.dogFightArcadeSettings.minLevelDuration){
			sm.dogFightArcadeSettings.maxTieFighterCount += 1;
			sm.dogFightArcadeSettings.tieFighterCount = sm.dogFightArcadeSettings.maxTieFighterCount;
			tfm.totalTiesToShoot = sm.dogFightArcadeSettings.tieFighterCount;
		}
		
		// E.g. a base of 0.1 and multiplier 0.05 at sub-level 5 give 0.35, inside the 0.1–0.4
		// clamp.
		sm.dogFightLevelSettings.tieFighterSensitivity = sm.dogFightArcadeSettings.tieFighterSensitivity+(sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel()*sm.dogFightArcadeSettings.tieFighterSensitivityMultiplier);
		sm.dogFightLevelSettings.tieFighterSensitivity = Mathf.Clamp(sm.dogFightLevelSettings.tieFighterSensitivity, 0.1f, 0.4f);
		
		updateXwingSpeed();

        // The target range shrinks by sub-level times the multiplier on each axis, but never below
        // the configured minimums.
        var tieFighterTargetRangeDifference = sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel()*sm.dogFightArcadeSettings.nextTieFighterTargetRangeMultiplier;
        var newTargetRangeX = Mathf.Max(sm.dogFightArcadeSettings.nextTieFighterTargetRange.x - tieFighterTargetRangeDifference, sm.dogFightArcadeSettings.minNextTieFighterTargetRangeX);
        var newTargetRangeY = Mathf.Max(sm.dogFightArcadeSettings.nextTieFighterTargetRange.y - tieFighterTargetRangeDifference, sm.dogFightArcadeSettings.minNextTieFighterTargetRangeY);
        sm.dogFightLevelSettings.nextTieFighterTargetRange = new Vector2(newTargetRangeX, newTargetRangeY);
        
        if(isDarthInScene){
        	// Adds Vader to the settings count after totalTiesToShoot was already assigned, so the
        	// kill target leaves him out; the flags let the tie manager add him again.
        	sm.dogFightArcadeSettings.tieFighterCount ++;
        	tfm.hasAddedDarth = false;
        	tfm.darthStillAlive = false;
        }
        
        sm.dogFightLevelSettings.tieFighterTargetingAngle = (int)Mathf.Clamp(sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel()*sm.dogFightArcadeSettings.tieFighterTargetingAngleMultiplier, 45f, 120f);
        // E.g. sub-level 1 gives 2, which is clamped up to 5; the firing angle is capped at 50
        // from sub-level 25 on.
        sm.dogFightLevelSettings.tieFiringAngle = sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel()*2;
        sm.dogFightLevelSettings.tieFiringAngle = Mathf.Clamp(sm.dogFightLevelSettings.tieFiringAngle, 5, 50);
        
        Debug.Log("MULTIPLIERS: xwingSpeed: "+ sm.dogFightArcadeSettings.currentXwingSpeed + ", Ties to shoot: "+tfm.totalTiesToShoot + ", targetRange: "+ sm.dogFightLevelSettings.nextTieFighterTargetRange.ToString() + ", level Time: "+ targetTime+ ", TARGETING ANGLE: "+sm.dogFightLevelSettings.tieFighterTargetingAngle + ", TIE FIRING ANGLE: "+sm.dogFightLevelSettings.tieFiringAngle);
        
        // update and reset lives/shot settings
        if(sm.dogFightArcadeSettings.startingDogFightArcadeSubLevel == sm.dogFightArcadeSettings.getCurrentDogFightArcadeSubLevel())
			XwingManager.getInstance().xwingLives = sm.xwingSettings.livesCount;
		else
			XwingManager.getInstance().xwingLives = Mathf.Clamp(XwingManager.getInstance().xwingLives+1, 1, 5);
		XwingManager.getInstance().shieldHits = sm.xwingSettings.shieldHitCount;
		ShieldsDisplay.getInstance().updateDisplay();
	}	
	    	
	/// <summary>
	/// Builds the countdown, e.g. 75 s left gives "1:" + "15"; 65 s gives "1:05" because seconds
	/// under 10 get a leading zero.
	/// </summary>
	public void checkDogFightTimer(){
		dogFightTotalTime = Time.time-dogFightStartTime;
		testTime = Mathf.Floor(targetTime-dogFightTotalTime);
		minutes = Mathf.Floor(testTime/60)+":";
		secs = (int)(testTime%60);
		seconds = secs>=10 ?  secs+"" : "0"+secs;
		timeToShow = minutes+seconds;
		
		// The playing-state check makes the game over fire once: the branch switches the state
		// away from playing right away.
		if(dogFightTotalTime >= targetTime &&  GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING){
			if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.ESCAPE){
				GameEngine.GAME_STATE = GameEngine.GAME_STATE_SWITCHING_SCENES;
				isTimeUp = true;
				
				Debug.Log("GameOver for dog fight");
				GameEngine.getInstance().StartCoroutine(GameEngine.getInstance().handleMissionGameOver(false));
			}else if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE){
				// IF TIME RUNS OUT ON ARCADE LEVEL, IT'S GAMEOVER FOO!
				GameEngine.GAME_STATE = GameEngine.GAME_STATE_SWITCHING_SCENES;
				isTimeUp = true;
				
				Debug.Log("GameOver for dog fight arcade");
				GameEngine.getInstance().StartCoroutine(GameEngine.getInstance().handleMissionGameOver(false));
			}
		}
	}
}
