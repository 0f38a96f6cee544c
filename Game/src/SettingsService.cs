/*
 * Moves game settings between Unity PlayerPrefs and the game's shared settings objects, and
 * records score and level progress when a level ends. A load call marks prefs as pending, then
 * either starts loading the scene mapped to the current game level and returns true, or applies at
 * once and returns false. applyPlayerPrefs does the work once per pending load: it uses fixed demo
 * tables in the editor or in demo mode, and the stored PlayerPrefs values otherwise. At a level's
 * end, setValues calls updateLevelAndScore, which fills scoreToSend and levelToSend. setValues
 * then hands these to the game over and leaderboard screens and loads the next scene.
 */
using UnityEngine;


/// <summary>
/// Holds the pending-apply flag, the demo level chosen by setupDemo, and the score and level worked
/// out by updateLevelAndScore for setValues to pass on. Every other value is written straight into
/// other settings singletons and static fields.
/// </summary>
[System.Serializable]
public class SettingsService{
	
	/// <summary>
	/// Created on the first getInstance call and reused after that. The constructor is public, so
	/// other instances can still be made, and each one has its own flag and fields.
	/// </summary>
	private static SettingsService _instance;
	/// <summary>
	/// Set true by loadPlayerPrefs and loadDemoPlayerPrefs, and cleared by applyPlayerPrefs before
	/// it applies. Each load call therefore leads to at most one apply, and a call with no load
	/// pending does nothing.
	/// </summary>
	private bool isAwaitingPrefs = false;

	private int demoDifficulty;
	/// <summary>
	/// Level passed to setupDemo; applyDemoPlayerPrefs hands it to LevelManager as the initial
	/// level. It stays 0 if setupDemo was never called.
	/// </summary>
	private int demoGameLevel;
	
	/// <summary>
	/// Filled by updateLevelAndScore and read by setValues. Mathf.FloorToInt and (int) casts turn
	/// it into an int wherever the leaderboard, PlayerPrefs or DataManager take one.
	/// </summary>
	private float scoreToSend;
	/// <summary>
	/// Holds a mission level number or an arcade sub-level, depending on GameLevels.currentLevel
	/// when updateLevelAndScore ran.
	/// </summary>
	private int levelToSend;
	
	public SettingsService() {
		isAwaitingPrefs = false;
	}
	
	/// <summary>
	/// Creates the shared instance on the first call; every later call returns that same object.
	/// </summary>
	public static SettingsService getInstance() {
		
		if(_instance == null)
			_instance = new SettingsService();
		
		return _instance;
	}
	
	/// <summary>
	/// Second half of a load. It runs only while a load is pending and clears the flag before
	/// applying, so two calls after one load apply once.
	/// </summary>
	public void applyPlayerPrefs() {
		
		Debug.Log ("Applying player prefs: " +isAwaitingPrefs);
		
		if(isAwaitingPrefs == false)
			return;
		
		isAwaitingPrefs = false;
		
		// Editor runs and demo mode take the hard-coded demo tables. Only a build outside demo
		// mode reads the values stored in PlayerPrefs.
		if(Application.isEditor || SettingsDelegate.demoMode == true) 
			applyDemoPlayerPrefs();
		else 
			applyDistPlayerPrefs();
		
	}
	
	/// <summary>
	/// Sets the level chosen by setupDemo as the initial level before setDemoValues fills the
	/// settings. setupDemo must have run earlier, or level 0 is used.
	/// </summary>
	private void applyDemoPlayerPrefs() {
		Debug.Log ("setting demo player prefs");
		LevelManager.getInstance().setInitialLevel(demoGameLevel);
		setDemoValues();
	}
	
	/// <summary>
	/// Copies stored values key by key into each settings singleton. PlayerPrefs returns 0 for a
	/// missing key, so on a fresh install the distances, counts and speeds read here are 0, except
	/// where this method later assigns fixed values.
	/// </summary>
	private void applyDistPlayerPrefs() {
		Debug.Log ("Settings Delegate: Apply");
		
		// GENERAL PREFS
		bool sound_effects_mute = (PlayerPrefs.GetInt("soundEffects") == 1) ? false : true;
		// A stored 1 means on, so mute is true for any other value, including the 0 from a missing
		// key. The sound effects line above works the same way.
		bool music_mute = (PlayerPrefs.GetInt("music") == 1) ? false : true;
		// lite_version and invert_pitch are on only when stored as exactly 1.
		SettingsDelegate.lite_version = (PlayerPrefs.GetInt ("lite_version") == 1);
		
		SettingsDelegate.invert_pitch = (PlayerPrefs.GetInt("invert_pitch") == 1);
		SoundEngine.setMute(sound_effects_mute);
		SoundEngine.setMusicMute(music_mute);
		
		
		// Each getInstance result is kept in a local. Every write below goes to these shared
		// objects, so the values stay in place for whatever reads them later.
		CannonsLevelSettings cannonLevelSettings = CannonsLevelSettings.getInstance();
		ObstacleLevelSettings obstacleLevelSettings = ObstacleLevelSettings.getInstance();
		DarthVaderChaseLevelSettings darthVaderChaseLevelSettings = DarthVaderChaseLevelSettings.getInstance();
		ExhaustPortLevelSettings exhaustPortLevelSettings = ExhaustPortLevelSettings.getInstance();
		
		DogFightLevelSettings dogFightLevelSettings = DogFightLevelSettings.getInstance();
		DogFightArcadeSettings dogFightArcadeSettings = DogFightArcadeSettings.getInstance();
		TrenchRunArcadeSettings trenchRunArcadeSettings = TrenchRunArcadeSettings.getInstance();

		XWingSettings xWingSettings = XWingSettings.getInstance();
		
		// The starting level comes from SettingsDelegate.gameLevel, not from a stored pref.
		LevelManager.getInstance().setInitialLevel(SettingsDelegate.gameLevel);
		
		// CONTROL TIPS
		SettingsManager.getInstance().controlTips = (PlayerPrefs.GetInt("controlTips") == 0) ? false : true;
		// Control tips are on for any stored value other than 0, so a missing key turns both the
		// tips and the Darth tip off.
		SettingsManager.getInstance().showDarthTip = SettingsManager.getInstance().controlTips;
		
		
		// TRENCH CONTAINER SETTINGS
		TrenchContainerSettings.zScale = PlayerPrefs.GetFloat ("trenchContainerScaleZ");
		TrenchContainerSettings.trenchContainerLength = PlayerPrefs.GetFloat ("trenchContainerLength");
		Debug.Log ("TRENCH CONTAINER SETTINGS: " +TrenchContainerSettings.zScale +", " + TrenchContainerSettings.trenchContainerLength);
		
		// SCORE START
		ScoreManager.getInstance().setStartingScore(PlayerPrefs.GetInt ("prevScore"));
		
		// XWING SETTINGS 
		xWingSettings.cameraChaseDistance = PlayerPrefs.GetFloat ("cameraChaseDistance");
		xWingSettings.setSpeed (PlayerPrefs.GetFloat ("maxSpeed")); 
		xWingSettings.minSpeed = PlayerPrefs.GetFloat ("minSpeed");
		// Trench and free-flight sensitivities are stored separately, and the flight controls
		// below copy each one.
		xWingSettings.trenchSensitivity = PlayerPrefs.GetFloat ("trenchSensitivity");
		xWingSettings.freeFlightSensitivity = PlayerPrefs.GetFloat ("freeFlightSensitivity");

		// The flight controls get their sensitivities only after the settings object has been
		// filled, so the two hold equal values when this method ends.
		XWingFlightControls comp = XWingFlightControls.getInstance();
		comp.sensitivity = xWingSettings.trenchSensitivity;
		comp.freeFlight_sensitivity =	xWingSettings.freeFlightSensitivity;
		
		// Any level past EXHAUST_PORT replaces the stored max speed with 750. This must stay ahead
		// of the dog fight block, which copies maxSpeed into tieFighterSpeed.
		if(GameLevels.currentLevel > GameLevels.EXHAUST_PORT)
			xWingSettings.setSpeed (750);
		
		Debug.Log ("\t\tINCOMING XWING SETTINGS: " +xWingSettings.maxSpeed +", " + xWingSettings.minSpeed +", "+ xWingSettings.trenchSensitivity +", "+ xWingSettings.freeFlightSensitivity);
		
		
		
		// CANNONS LEVEL SETTINGS 
		cannonLevelSettings.rollInDistance = PlayerPrefs.GetInt ("cannonsRollInDistance");
		// Distances and counts are read with GetInt, so they are whole numbers, and each is 0 when
		// its key is missing.
		cannonLevelSettings.levelDistance = PlayerPrefs.GetInt ("cannonsLevelDistance");
		cannonLevelSettings.cannonCount = PlayerPrefs.GetInt ("cannonsCannonCount");
		cannonLevelSettings.obstacleCount = PlayerPrefs.GetInt ("cannonsObstacleCount");
		Debug.Log ("\t\tINCOMING CANNON SETTINGS: " +cannonLevelSettings.levelDistance+", "
			+cannonLevelSettings.cannonCount+", " +cannonLevelSettings.obstacleCount);
				
		
		// OBSTACLE LEVEL SETTINGS 
		obstacleLevelSettings.obstacleCount = PlayerPrefs.GetInt ("obstaclesObstacleCount");
		obstacleLevelSettings.levelDistance = PlayerPrefs.GetInt ("obstaclesLevelDistance");
		Debug.Log ("\t\tINCOMING OBSTACLE SETTINGS: " +obstacleLevelSettings.obstacleCount +", "+obstacleLevelSettings.levelDistance);
		
		// TIE CHASE LEVEL SETTINGS 
		float darthPosX = PlayerPrefs.GetFloat("darthPositionSensitivityX");
		float darthPosY = PlayerPrefs.GetFloat("darthPositionSensitivityY");
		float darthPosZ = PlayerPrefs.GetFloat("darthPositionSensitivityZ");
		// The three stored floats become the Darth position sensitivity vector, in x, y, z order.
		darthVaderChaseLevelSettings.darthPositionSensitivity = new Vector3(darthPosX, darthPosY, darthPosZ);
		darthVaderChaseLevelSettings.levelDistance = PlayerPrefs.GetInt ("darthVaderChaseLevelDistance");
		// Lock time and lock area come from keys specific to this level. The trench run arcade
		// reads its own pair further down.
		darthVaderChaseLevelSettings.darthTargetLockTime = PlayerPrefs.GetFloat ("darthTargetLockTime");
		darthVaderChaseLevelSettings.darthTargetLockArea = PlayerPrefs.GetFloat ("darthTargetLockArea");
		Debug.Log ("\t\tINCOMING DARTH SETTINGS: " +darthVaderChaseLevelSettings.darthPositionSensitivity.ToString () +", "+darthVaderChaseLevelSettings.levelDistance);
		
		
		// EXHAUST PORT
		exhaustPortLevelSettings.levelDistance = PlayerPrefs.GetInt ("exhaustPortLevelDistance");
		// The distance multiplier is read as an int, so it is a whole number.
		exhaustPortLevelSettings.exhaustPortDistanceMultiplier = PlayerPrefs.GetInt ("exhaustPortDistanceMultiplier");
		float exPortColSizeX = PlayerPrefs.GetFloat ("exhaustPortBoxColliderSizeX");
		float exPortColSizeY = PlayerPrefs.GetFloat ("exhaustPortBoxColliderSizeY");
		float exPortColSizeZ = PlayerPrefs.GetFloat ("exhaustPortBoxColliderSizeZ");
		float exPortColPosZ = PlayerPrefs.GetFloat ("exhaustPortBoxColliderPositionZ");

		exhaustPortLevelSettings.exhaustPortBoxColliderSize = new Vector3(exPortColSizeX, exPortColSizeY, exPortColSizeZ);
		// Only the collider's z position is stored; x and y are fixed at 0 and 0.5.
		exhaustPortLevelSettings.exhaustPortBoxColliderPosition = new Vector3 (0.0f, 0.5f, exPortColPosZ);
		Debug.Log ("\t\tINCOMING EXHAUSTPORT SETTINGS: " + exhaustPortLevelSettings.exhaustPortBoxColliderSize.ToString() + ", " + exhaustPortLevelSettings.exhaustPortBoxColliderPosition.ToString());
		
		// DOG FIGHT LEVEL SETTINGS 
		dogFightLevelSettings.levelDuration = PlayerPrefs.GetFloat ("dogFightLevelDuration");
		// The TIE speed equals maxSpeed as it stands after setSpeed and the possible 750 override
		// above.
		dogFightLevelSettings.tieFighterSpeed = xWingSettings.maxSpeed;
		dogFightLevelSettings.cameraFarPlane = PlayerPrefs.GetInt ("dogFightCameraFarPlane");
		
		dogFightLevelSettings.tieFighterCount = PlayerPrefs.GetInt ("tieFighterCount");
		float nextTieFighterTargetRangeX = PlayerPrefs.GetFloat ("nextTieFighterTargetRangeX");
		float nextTieFighterTargetRangeY = PlayerPrefs.GetFloat ("nextTieFighterTargetRangeY");
		dogFightLevelSettings.nextTieFighterTargetRange = new Vector2(nextTieFighterTargetRangeX, nextTieFighterTargetRangeY);
		dogFightLevelSettings.tieFighterSensitivity = PlayerPrefs.GetFloat ("tieFighterSensitivity");
		dogFightLevelSettings.tieFighterNumberOfHitsToKill = PlayerPrefs.GetInt ("tieFighterNumberOfHitsToKill");
		// The dog fight arcade block further down assigns this field again from
		// minTieFighterTargetingAngle, so that later value is the one left when the method ends.
		dogFightLevelSettings.tieFighterTargetingAngle = PlayerPrefs.GetInt ("tieFighterTargetingAngle");
		dogFightLevelSettings.tieFighterAggressiveness = PlayerPrefs.GetFloat ("tieFighterAggressiveness");
		dogFightLevelSettings.tieFiringAngle = PlayerPrefs.GetFloat ("tieFiringAngle");
		
		Debug.Log ("\t\tINCOMING DOGFIGHTING: " +dogFightLevelSettings.levelDuration +", "+ dogFightLevelSettings.cameraFarPlane +", "+ dogFightLevelSettings.tieFighterCount +", "+dogFightLevelSettings.tieFighterSensitivity);
		
		
		// DOG FIGHT ARCADE LEVEL SETTINGS 
		dogFightArcadeSettings.startingDogFightArcadeSubLevel = PlayerPrefs.GetInt ("startingDogFightArcadeSubLevel");
		// The dog fight arcade and trench run arcade settings both read the same "score" key.
		dogFightArcadeSettings.score = PlayerPrefs.GetInt ("score");
		dogFightArcadeSettings.darthFrequency = PlayerPrefs.GetInt ("dogFightArcadeDarthFrequency");
		
		dogFightArcadeSettings.maxTieFighterCount = PlayerPrefs.GetInt ("maxTieFighterCount");
		dogFightArcadeSettings.minTieFighterCount = PlayerPrefs.GetInt ("minTieFighterCount");
		dogFightArcadeSettings.maxLevelDuration = PlayerPrefs.GetFloat ("maxLevelDuration");
		dogFightArcadeSettings.minLevelDuration = PlayerPrefs.GetFloat ("minLevelDuration");
		dogFightArcadeSettings.maxTieFighterTargetingAngle = PlayerPrefs.GetFloat("maxTieFighterTargetAngle");
		dogFightArcadeSettings.minTieFighterTargetingAngle = PlayerPrefs.GetFloat("minTieFighterTargetAngle");
		dogFightArcadeSettings.dogFightTimeMultiplier = PlayerPrefs.GetFloat ("dogFightTimeMultiplier");
		dogFightArcadeSettings.tieFighterCountMultiplier = PlayerPrefs.GetInt ("tieFighterCountMultiplier");
		dogFightArcadeSettings.tieFighterSpeedMultiplier = (float) PlayerPrefs.GetInt ("xWingSpeedMultiplier");
		dogFightArcadeSettings.nextTieFighterTargetRangeMultiplier = PlayerPrefs.GetFloat ("nextTieFighterTargetRangeMultiplier");
		dogFightArcadeSettings.tieFighterTargetingAngleMultiplier = PlayerPrefs.GetFloat ("tieFighterTargetingAngleMultiplier");
		
		dogFightArcadeSettings.minNextTieFighterTargetRangeX = PlayerPrefs.GetFloat ("minNextTieFighterTargetRangeX");
		dogFightArcadeSettings.minNextTieFighterTargetRangeY = PlayerPrefs.GetFloat ("minNextTieFighterTargetRangeY");
		dogFightArcadeSettings.tieFighterSensitivityMultiplier = PlayerPrefs.GetFloat ("tieFighterSensitivityMultiplier");
		
		dogFightArcadeSettings.tieFighterSensitivity = PlayerPrefs.GetFloat ("tieFighterArcadeSensitivity");
		
		
		// Fixed starting state for the arcade: target range 8 to 9.4, targeting angle and TIE
		// count at their stored minimums, and X-wing start speed 550. The (int) cast truncates, so
		// a minimum angle of 90.7 gives 90 in the level settings.
		dogFightArcadeSettings.nextTieFighterTargetRange = new Vector2 (8.0f, 9.4f);
		dogFightArcadeSettings.currentTieFighterTargetingAngle = dogFightArcadeSettings.minTieFighterTargetingAngle;
		dogFightLevelSettings.tieFighterTargetingAngle = (int)dogFightArcadeSettings.minTieFighterTargetingAngle;
		dogFightArcadeSettings.tieFighterCount = dogFightArcadeSettings.minTieFighterCount;
		dogFightArcadeSettings.startingXwingSpeed = 550;
		
		// CLASSIC DOG FIGHT
		if (GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE)
		{
			// A stored arcade sensitivity of 0 or below, including the 0 from a missing key, falls
			// back to 0.25. The firing angle is fixed at 5 only in this mode.
			dogFightLevelSettings.tieFighterSensitivity = (dogFightArcadeSettings.tieFighterSensitivity > 0) ? dogFightArcadeSettings.tieFighterSensitivity : 0.25f;
			dogFightLevelSettings.tieFiringAngle = 5;
		}
		
		// Starting dog fight arcade at sub-level 1 resets the score to 0. Any other start resumes
		// the stored score. The trench run arcade block below decides it for every other level.
		if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE && dogFightArcadeSettings.startingDogFightArcadeSubLevel == 1)		
			ScoreManager.currentScore = 0;
		else
			ScoreManager.currentScore = dogFightArcadeSettings.score;
		
		// TRENCH RUN ARCADE LEVEL SETTINGS 
		trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel = PlayerPrefs.GetInt ("startingTrenchRunArcadeSubLevel");
		trenchRunArcadeSettings.score = PlayerPrefs.GetInt ("score");
		
		// The current section count is set from this starting count further down.
		trenchRunArcadeSettings.startingTrenchSectionCount = PlayerPrefs.GetInt ("startingTrenchSectionCount");
		trenchRunArcadeSettings.trenchSectionMultiplier = PlayerPrefs.GetInt ("trenchSectionMultiplier");
		trenchRunArcadeSettings.xWingSpeedMultiplier = PlayerPrefs.GetInt ("xWingSpeedMultiplier");
		trenchRunArcadeSettings.minXWingSpeedMultiplier = PlayerPrefs.GetInt ("minXWingSpeedMultiplier");
		trenchRunArcadeSettings.rollInDistance = PlayerPrefs.GetInt ("rollInDistance");
		trenchRunArcadeSettings.levelTransitionDistance = PlayerPrefs.GetInt ("levelTransitionDistance");
				
		// Trench run arcade always plays at HARD difficulty, whatever was set before.
		if(GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE)
			DifficultySettings.difficulty = DifficultySettings.HARD;
		
		// Fixed trench size on this path: scale 2 and length 240. These come after the stored
		// values were read and logged, so they are the ones in effect.
		TrenchContainerSettings.zScale = 2;
		TrenchContainerSettings.trenchContainerLength = 240;
		
		// The trench run arcade uses its own Darth frequency, lock time and lock area keys,
		// separate from the Darth chase level's keys.
		trenchRunArcadeSettings.darthFrequency = PlayerPrefs.GetInt ("darthFrequency");
		trenchRunArcadeSettings.darthTargetLockTime = PlayerPrefs.GetFloat ("trenchRunArcadeDarthTargetLockTime");
		trenchRunArcadeSettings.darthTargetLockArea = PlayerPrefs.GetFloat ("trenchRunArcadeDarthTargetLockArea");
		
		trenchRunArcadeSettings.cameraFarPlane = 500;
		trenchRunArcadeSettings.startingXwingSpeed = 550;
		
		// The section count restarts at the starting count on every apply.
		trenchRunArcadeSettings.currentTrenchSectionCount = trenchRunArcadeSettings.startingTrenchSectionCount;
		
		// Runs after the dog fight arcade score assignment and leaves it for dog fight arcade.
		// When the level is neither arcade, currentScore ends up as the stored "score".
		if(GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE && trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel == 1)		
			ScoreManager.currentScore = 0;
		else if(GameLevels.currentLevel != GameLevels.DOG_FIGHT_ARCADE)
			ScoreManager.currentScore = trenchRunArcadeSettings.score;

		// Called once every X-wing value above is in place, including the 750 override.
		xWingSettings.updateChaseCamSettings ();
		
	}
	
	/// <summary>
	/// Stores the demo level for the next applyDemoPlayerPrefs and sets the global difficulty at
	/// once. Call it before loadDemoPlayerPrefs so the difficulty tables in setDemoValues see that
	/// value.
	/// </summary>
	public void setupDemo(int difficulty, int gameLevel)
	{
		demoDifficulty = difficulty;
		DifficultySettings.difficulty = difficulty;
		demoGameLevel = gameLevel;
	}
	
	/// <summary>
	/// Marks prefs as pending, then compares the loaded scene with the one LevelManager maps the
	/// current game level to. Returns true when it started a scene load, leaving the flag set for a
	/// later applyPlayerPrefs. Returns false when the scene already matches and prefs were applied
	/// here. Whether demo or stored values are used is still decided inside applyPlayerPrefs.
	/// </summary>
	public bool loadDemoPlayerPrefs() {
		
		isAwaitingPrefs = true;
		
		// The scene index comes from LevelManager's mapping of the current game level.
		int applicationLevel = LevelManager.getApplicationLevelForGameLevel();
		if(Application.loadedLevel != applicationLevel) {
			Application.LoadLevel(applicationLevel);
			return true;
		}
		else {
			applyPlayerPrefs();
			return false;
		}
	}
	
	/// <summary>
	/// Same flow as loadDemoPlayerPrefs. For example, if loadedLevel is 2 and the mapped scene is
	/// 5, LoadLevel is started and true comes back with no prefs applied yet.
	/// </summary>
	public bool loadPlayerPrefs() {
		
		Debug.Log ("Settings Service: Loading Player Prefs");
		
		isAwaitingPrefs = true;
		
		int applicationLevel = LevelManager.getApplicationLevelForGameLevel();
		if(Application.loadedLevel != applicationLevel) {
			
			Debug.Log ("Loading the scene");
			
			Application.LoadLevel(applicationLevel);
			return true;
		}
		else {
			applyPlayerPrefs();
			return false;
		}
	}
	
	
	/// <summary>
	/// Ends a level. updateLevelAndScore(false, didQuit) must run first because it fills
	/// scoreToSend and levelToSend, which both screen setups below read. didWin is then stored as 1
	/// or 0, spawned objects are cleared, and one of two paths loads the next scene.
	/// </summary>
	public void setValues(bool didQuit) {
		
		updateLevelAndScore(false, didQuit);
		
		// Store in PlayerPrefs
		int didWin = (GameEngine.didWin) ? 1 : 0;
		PlayerPrefs.SetInt ("didWin", didWin);
		
		doCleanup();

		Debug.Log ("SET VALUES AND QUIT: didQuit: " +didQuit +", did win? " +GameEngine.didWin +", SCORE: " +ScoreManager.currentScore.ToString("n0"));
		// Arcade levels past EXHAUST_PORT and every quit take this path. Quitting a mission gives
		// VIEW_FAILURE, the VIEW_LEADERBOARD_MISSION view and the PLAY_VIDEO scene. Any arcade
		// level, quit or not, gives VIEW_ARCADE_SCORE, VIEW_ENTER_NAME and the GAME_OVER scene.
		if(GameLevels.currentLevel > GameLevels.EXHAUST_PORT || didQuit) {
			
			// go to game over screen 
			GameOverScreens.score = scoreToSend;
			GameOverScreens.level = levelToSend;
			GameOverScreens.currentView = (GameLevels.currentLevel <= GameLevels.EXHAUST_PORT) 
				? GameOverScreens.VIEW_FAILURE
									: GameOverScreens.VIEW_ARCADE_SCORE;

			Debug.Log ("::::::::::::::: Settings Service. Go to GameOverScreens:  score: " +scoreToSend +", set: " +GameOverScreens.score);
			
			// The leaderboard takes the score floored to an int, so 1234.9 becomes 1234.
			Leaderboard.score = Mathf.FloorToInt(scoreToSend);
			Leaderboard.level = levelToSend;
			Leaderboard.currentView = ((GameLevels.currentLevel > GameLevels.EXHAUST_PORT) || !didQuit) 
										? Leaderboard.VIEW_ENTER_NAME 
									: Leaderboard.VIEW_LEADERBOARD_MISSION;
				
				// The mode is chosen from SettingsDelegate.gameLevel, not from
				// GameLevels.currentLevel. When the level matches none of the three arcade levels,
				// modeID keeps the value it had before.
				int gameLevel = SettingsDelegate.gameLevel;
				if(gameLevel == GameLevels.DOG_FIGHT_ARCADE)
					Leaderboard.modeID = Leaderboard.MODE_DFA;
				else if(gameLevel == GameLevels.TRENCH_RUN_ARCADE)
					Leaderboard.modeID = Leaderboard.MODE_TRA;
				else if(gameLevel == GameLevels.HAN_SOLO_ARCADE)
					Leaderboard.modeID = Leaderboard.MODE_HSA;
					
				if(GameLevels.currentLevel <= GameLevels.EXHAUST_PORT) 
					Application.LoadLevel(ApplicationLevels.PLAY_VIDEO);
				else
					Application.LoadLevel(ApplicationLevels.GAME_OVER);
		} else {
			// go to results screen
			
			GameOverScreens.score = scoreToSend;
			GameOverScreens.level = levelToSend;
			// Only a mission that ended without a quit reaches here. A win shows the mission score
			// view, a loss shows the failure view, and both use the mission leaderboard before the
			// video scene.
			GameOverScreens.currentView = (GameEngine.didWin) 
									? GameOverScreens.VIEW_MISSION_SCORE
									: GameOverScreens.VIEW_FAILURE;
			
			// modeID is set to MODE_MISSION on this path.
			Leaderboard.score = Mathf.FloorToInt(scoreToSend);
			Leaderboard.level = levelToSend;
			Leaderboard.modeID = Leaderboard.MODE_MISSION;
			Leaderboard.currentView = Leaderboard.VIEW_LEADERBOARD_MISSION;
			
			Application.LoadLevel(ApplicationLevels.PLAY_VIDEO);
		}
	}
	
	/// <summary>
	/// Clears spawned objects when leaving a level. Dog fight levels use the TIE flight manager
	/// when its getInstance result tests true. Otherwise they use the cannon, obstacle and Darth
	/// obstacle managers, each only when its own result tests true. The explosion manager is
	/// checked and cleared on every level.
	/// </summary>
	private void doCleanup() {
		if(SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT || SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE) {
			
			if(TieFlightManager.getInstance())
				TieFlightManager.getInstance().deleteAllObjects();
			else {
				if( CannonsManager.getInstance() ) 
					CannonsManager.getInstance().deleteAllObjects();
			
				if( ObstaclesManager.getInstance() ) 
					ObstaclesManager.getInstance().deleteAllObjects();
			
				if( DarthObstaclesManager.getInstance() ) 
					DarthObstaclesManager.getInstance().deleteAllObjects();
			}
		}
		
		if(ExplosionManager.getInstance()) 
			ExplosionManager.getInstance().deleteAllObjects();
	}
	
	/// <summary>
	/// Works in two steps: first the score and retry state, then the per-mode level records. The
	/// else branch of the first step runs whenever the if does not, because its condition being
	/// false means either isSubLevelUpdate is true or the player won without quitting. The second
	/// step sets levelToSend again from the same sources, and it records scores and progress only
	/// on a sub-level update that is not a quit.
	/// </summary>
	public void updateLevelAndScore(bool isSubLevelUpdate, bool didQuit) {
		
		Debug.Log ("********************* UPDATE SCORE: " +isSubLevelUpdate +", " +SettingsDelegate.gameLevel +", " +GameLevels.currentLevel);
		// Quit or lost at the end of a level. The raw current score is saved and sent, and
		// DataManager's starting level or sub-level is set to the one just played.
		if((didQuit || !GameEngine.didWin) && !isSubLevelUpdate) {
			// not a sub level update, failed level, one scoreUpdate 
			PlayerPrefs.SetInt ("score", ScoreManager.currentScore);
			scoreToSend = ScoreManager.currentScore;
			Debug.Log ("-------------------SCORE GIVEN: " +ScoreManager.currentScore);
			// Each arcade mode reads its sub-level from its own settings and writes its own
			// starting key. Missions use the plain current level.
			if(GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE) {
				levelToSend = TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel();
				DataManager.setStartingTrenchRunArcadeSubLevel(levelToSend);
			}
			else if (GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) {
				// Han Solo arcade reads its sub-level from the trench run arcade settings but
				// stores it under its own starting key.
				levelToSend = TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel();
				DataManager.setStartingHanSoloArcadeSubLevel(levelToSend);
			}
			else if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE) {
				levelToSend = DogFightArcadeSettings.getInstance().getCurrentDogFightArcadeSubLevel();
				DataManager.setstartingDogFightArcadeSubLevel(levelToSend);
			}
			else {
				levelToSend = GameLevels.currentLevel;
				DataManager.setStartingLevel(levelToSend);	
			}
		}else if(isSubLevelUpdate || GameEngine.didWin) {
			Debug.Log ("********** UPDATE LEVEL AND SCORE: GameLevels.currentLevel: " +GameLevels.currentLevel +", SettingsDelegate.gameLevel: " +SettingsDelegate.gameLevel);
			
			// Picks the level to tally. Arcade game levels use SettingsDelegate.gameLevel, a
			// mission sub-level update uses the current level, and a mission won at its end uses
			// EXHAUST_PORT. For example, a win with isSubLevelUpdate false tallies EXHAUST_PORT
			// whatever the current level is.
			if(SettingsDelegate.gameLevel > GameLevels.EXHAUST_PORT)
				scoreToSend = ScoreManager.getInstance().tallyScore(SettingsDelegate.gameLevel);
			else if(isSubLevelUpdate)
				scoreToSend = ScoreManager.getInstance().tallyScore(GameLevels.currentLevel);	
			else 
				scoreToSend = ScoreManager.getInstance().tallyScore(GameLevels.EXHAUST_PORT);	
			
			// The cast drops any fraction, so 1234.9 is stored as 1234.
			PlayerPrefs.SetInt ("score", (int) scoreToSend);
			Debug.Log ("-------------------SCORE GIVEN: " +scoreToSend);
		}
		
		
		// Stores the current sub-level and the one before it; for sub-level 1, the last value
		// stored is 0.
		if(GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE) {

			levelToSend = TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel();

			PlayerPrefs.SetInt ("currentTrenchArcadeLevel", levelToSend);
			PlayerPrefs.SetInt ("lastTrenchArcadeLevel", levelToSend -1);
			// Only a finished sub-level that is not a quit records its score, raises the highest
			// sub-level reached and sets where the next run starts.
			if(isSubLevelUpdate && !didQuit) {
				DataManager.setTRAScore(levelToSend, (int) scoreToSend);
				DataManager.updateHighestTrenchRunSubLevel(levelToSend);
				DataManager.setStartingTrenchRunArcadeSubLevel(levelToSend);
			}
			
		} else if(GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE) {

			levelToSend = TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel();
			
			// Han Solo arcade writes its own current and last keys with the same minus-one rule.
			PlayerPrefs.SetInt ("currentHanSoloArcadeLevel", levelToSend);
			PlayerPrefs.SetInt ("lastHanSoloLevel", levelToSend -1);
			if(isSubLevelUpdate && !didQuit) {
				DataManager.setHSAScore(levelToSend, (int) scoreToSend);
				DataManager.updateHighestHanSoloSubLevel(levelToSend);
				DataManager.setStartingHanSoloArcadeSubLevel(levelToSend);
			}
			
		}else if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE) {
			levelToSend = DogFightArcadeSettings.getInstance().getCurrentDogFightArcadeSubLevel();

			// Dog fight arcade follows the same pattern under its own keys, with its sub-level
			// taken from DogFightArcadeSettings.
			PlayerPrefs.SetInt ("currentDogFightArcadeLevel", levelToSend);
			PlayerPrefs.SetInt ("lastDogFightArcadeLevel", levelToSend -1);
			if(isSubLevelUpdate && !didQuit) {
				DataManager.setDFAScore(levelToSend, (int) scoreToSend);
				DataManager.updateHighestDogFightSubLevel(levelToSend);
				DataManager.setstartingDogFightArcadeSubLevel(levelToSend);
			}
		} else {
			// MISSION
			levelToSend = GameLevels.currentLevel;

			// For mission level 3, this stores lastLevelCompleted 2 and currentLevel 3. A
			// sub-level update that is not a quit then marks level 3 complete, stores its score
			// and sets the starting level to 4.
			PlayerPrefs.SetInt ("lastLevelCompleted", levelToSend -1);
			PlayerPrefs.SetInt ("currentLevel", levelToSend);
			if(isSubLevelUpdate && !didQuit) {
				Debug.Log ("++++++++++++++++++++ SETTING SCORES FOR MISSION: LEVEL: " +levelToSend +", score: " +scoreToSend);
				DataManager.updateMissionlevelComplete(levelToSend);
				DataManager.setMissionScore(levelToSend, (int) scoreToSend);
				DataManager.setStartingLevel(levelToSend+1);
			}
		}
		
		Debug.Log ("\t\t\t\t\t>>>  ^^^  UPDATE LEVELS WITH: lastLevel:"+ (levelToSend -1)+", currentLevel" +levelToSend+", Score: " +ScoreManager.currentScore.ToString("n0"));
	}
	
	/// <summary>
	/// Fills the settings singletons from fixed tables instead of stored values. It keeps only the
	/// sensitivities, starting score and control tips from PlayerPrefs, plus the ship and the
	/// arcade starting sub-level for arcade levels. Mission levels pick a table by
	/// DifficultySettings.difficulty. Dog fight arcade, trench run arcade and Han Solo arcade get
	/// their own fixed sets. Any other level, or a difficulty matching none of the four tables,
	/// gets only the common part.
	/// </summary>
	private void setDemoValues() {
		CannonsLevelSettings cannonLevelSettings = CannonsLevelSettings.getInstance();
		ObstacleLevelSettings obstacleLevelSettings = ObstacleLevelSettings.getInstance();
		DarthVaderChaseLevelSettings darthVaderChaseLevelSettings = DarthVaderChaseLevelSettings.getInstance();
		ExhaustPortLevelSettings exhaustPortLevelSettings = ExhaustPortLevelSettings.getInstance();
		
		DogFightLevelSettings dogFightLevelSettings = DogFightLevelSettings.getInstance();
		DogFightArcadeSettings dogFightArcadeSettings = DogFightArcadeSettings.getInstance();
		HanSoloLevelSettings hanSoloLevelSettings = HanSoloLevelSettings.getInstance();
		TrenchRunArcadeSettings trenchRunArcadeSettings = TrenchRunArcadeSettings.getInstance();
		
		XWingSettings xWingSettings = XWingSettings.getInstance();
		
		xWingSettings.trenchSensitivity = PlayerPrefs.GetFloat ("trenchSensitivity");
		xWingSettings.freeFlightSensitivity = PlayerPrefs.GetFloat ("freeFlightSensitivity");
		
		// Here the starting score comes from the "score" key, while the stored-values path uses
		// "prevScore".
		ScoreManager.getInstance().setStartingScore(PlayerPrefs.GetInt ("score"));
			
			// CONTROL TIPS
		SettingsManager.getInstance().controlTips = (PlayerPrefs.GetInt("controlTips") == 0) ? false : true;
		SettingsManager.getInstance().showDarthTip = SettingsManager.getInstance().controlTips;
			
		XWingFlightControls comp = XWingFlightControls.getInstance();
		comp.sensitivity = xWingSettings.trenchSensitivity;
		comp.freeFlight_sensitivity =	xWingSettings.freeFlightSensitivity;
	
		// The ship choice applies only to levels past EXHAUST_PORT, checked on
		// SettingsDelegate.gameLevel. Han Solo arcade always flies SHIP_XWING_FALCON, which fires
		// X-wing lasers.
		if(SettingsDelegate.gameLevel > GameLevels.EXHAUST_PORT) {
			if(SettingsDelegate.gameLevel == GameLevels.HAN_SOLO_ARCADE) 
				ShipModes.shipMode = ShipModes.SHIP_XWING_FALCON;
			else 
				ShipModes.shipMode = PlayerPrefs.GetInt ("shipIndex");
			
			int shipIndex = ShipModes.shipMode;
			
			// Both TIE ship modes share the TIE laser mode. A shipIndex matching none of the six
			// modes leaves the laser mode unchanged.
			if(shipIndex == ShipModes.SHIP_XWING) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_XWING_LASERS);
			} else if(shipIndex == ShipModes.SHIP_FALCON) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_FALCON_CARGO_LASERS);
			} else if(shipIndex == ShipModes.SHIP_DARTH_TIE) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_TIE_LASERS);
			} else if(shipIndex == ShipModes.SHIP_TIE_FIGHTER) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_TIE_LASERS);
			} else if(shipIndex == ShipModes.SHIP_YWING) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_YWING_LASERS);
			} else if(shipIndex == ShipModes.SHIP_XWING_FALCON) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_XWING_LASERS);
			}
		}
		
		// One value shared by every branch below. Vector3 is a struct, so each assignment stores
		// its own copy.
		Vector3 darthPositionSensitivity = new Vector3 (0.01f, 0.025f, 0f);
		
		// Branches on GameLevels.currentLevel, while the ship choice above uses
		// SettingsDelegate.gameLevel.
		if(GameLevels.currentLevel <= GameLevels.EXHAUST_PORT) {
				// Each difficulty sets the max speed, then sets minSpeed to half of maxSpeed as
				// read after setSpeed (650 would give 325). The chase camera settings are updated
				// only after both.
				if(DifficultySettings.difficulty == DifficultySettings.EASY)
				{
					TrenchContainerSettings.zScale = 1.75f;
					TrenchContainerSettings.trenchContainerLength = 209;
					
					xWingSettings.setSpeed (650);
					xWingSettings.minSpeed = xWingSettings.maxSpeed * 0.50f;
					
					xWingSettings.updateChaseCamSettings();
					
					cannonLevelSettings.rollInDistance = 1;
					cannonLevelSettings.levelDistance = 16;
					cannonLevelSettings.cannonCount = 2;
					cannonLevelSettings.obstacleCount = 1;
					
					obstacleLevelSettings.obstacleCount = 2;
					obstacleLevelSettings.levelDistance = 16;
					hanSoloLevelSettings.levelDistance = 40;
					
					darthVaderChaseLevelSettings.darthPositionSensitivity = darthPositionSensitivity;
					darthVaderChaseLevelSettings.levelDistance = 16;
					darthVaderChaseLevelSettings.darthTargetLockTime = 0.75f;
					darthVaderChaseLevelSettings.darthTargetLockArea = 100;
					
					exhaustPortLevelSettings.levelDistance = 3;
					exhaustPortLevelSettings.exhaustPortDistanceMultiplier = 5;
					exhaustPortLevelSettings.exhaustPortBoxColliderSize = new Vector3(1.5f, 2f, 2f);
					exhaustPortLevelSettings.exhaustPortBoxColliderPosition = new Vector3 (0.0f, 0.5f, -1.0f);
					
					// DOG FIGHT LEVEL SETTINGS 
					dogFightLevelSettings.levelDuration = 5;
					dogFightLevelSettings.tieFighterCount = 10;
					// tieFighterSpeed copies maxSpeed, so it must stay after setSpeed.
					dogFightLevelSettings.tieFighterSpeed = xWingSettings.maxSpeed;
					dogFightLevelSettings.nextTieFighterTargetRange = new Vector2(3, 7);
					dogFightLevelSettings.tieFighterSensitivity = 0.25f;
					dogFightLevelSettings.tieFighterNumberOfHitsToKill = 2;
					dogFightLevelSettings.tieFighterTargetingAngle = 45;
					dogFightLevelSettings.tieFiringAngle = 5;
					dogFightLevelSettings.tieFighterAggressiveness = 0.35f;
					dogFightLevelSettings.cameraFarPlane = 8500;
					
					// DOG FIGHT ARCADE LEVEL SETTINGS 
					dogFightArcadeSettings.startingDogFightArcadeSubLevel = 0;
					dogFightArcadeSettings.score = 0;
					dogFightArcadeSettings.maxTieFighterCount = 24;
					dogFightArcadeSettings.minTieFighterCount = 2;
					dogFightArcadeSettings.tieFighterCount = dogFightArcadeSettings.minTieFighterCount;
					dogFightArcadeSettings.maxLevelDuration = 5;
					dogFightArcadeSettings.minLevelDuration = 4;
					
					// TRENCH RUN ARCADE LEVEL SETTINGS 
					trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel = 0;
					trenchRunArcadeSettings.score = 0;
				}
				else if(DifficultySettings.difficulty == DifficultySettings.MEDIUM)
				{
					// MEDIUM keeps the EASY trench size but raises speed to 750, lengthens the
					// level distances, adds TIEs, widens the TIE angles and halves the exhaust
					// port collider depth.
					TrenchContainerSettings.zScale = 1.75f;
					TrenchContainerSettings.trenchContainerLength = 209;
					
					xWingSettings.setSpeed (750);
					xWingSettings.minSpeed = xWingSettings.maxSpeed * 0.50f;
					
					xWingSettings.updateChaseCamSettings();
					
					cannonLevelSettings.rollInDistance = 1;
					cannonLevelSettings.levelDistance = 24;
					cannonLevelSettings.cannonCount = 2;
					cannonLevelSettings.obstacleCount = 1;
					
					obstacleLevelSettings.obstacleCount = 2;
					obstacleLevelSettings.levelDistance = 24;
					hanSoloLevelSettings.levelDistance = 45;
					
					darthVaderChaseLevelSettings.darthPositionSensitivity = darthPositionSensitivity;
					darthVaderChaseLevelSettings.levelDistance = 30;
					darthVaderChaseLevelSettings.darthTargetLockTime = 0.75f;
					darthVaderChaseLevelSettings.darthTargetLockArea = 100;
					
					exhaustPortLevelSettings.levelDistance = 4;
					exhaustPortLevelSettings.exhaustPortDistanceMultiplier = 5;
					exhaustPortLevelSettings.exhaustPortBoxColliderSize = new Vector3(1.5f, 2f, 1.0f);
					exhaustPortLevelSettings.exhaustPortBoxColliderPosition = new Vector3 (0.0f, 0.5f, -1.0f);
					
					// DOG FIGHT LEVEL SETTINGS 
					dogFightLevelSettings.levelDuration = 5;
					dogFightLevelSettings.tieFighterCount = 16;
					dogFightLevelSettings.tieFighterSpeed = xWingSettings.maxSpeed;
					dogFightLevelSettings.nextTieFighterTargetRange = new Vector2(1, 7);
					dogFightLevelSettings.tieFighterSensitivity = 0.3f;
					dogFightLevelSettings.tieFighterNumberOfHitsToKill = 2;
					dogFightLevelSettings.tieFighterTargetingAngle = 90;
					dogFightLevelSettings.tieFiringAngle = 15;
					dogFightLevelSettings.tieFighterAggressiveness = 0.35f;
					dogFightLevelSettings.cameraFarPlane = 8500;
					
					// DOG FIGHT ARCADE LEVEL SETTINGS 
					dogFightArcadeSettings.startingDogFightArcadeSubLevel = 0;
					dogFightArcadeSettings.score = 0;
					dogFightArcadeSettings.maxTieFighterCount = 24;
					dogFightArcadeSettings.minTieFighterCount = 2;
					dogFightArcadeSettings.tieFighterCount = dogFightArcadeSettings.minTieFighterCount;
					dogFightArcadeSettings.maxLevelDuration = 5;
					dogFightArcadeSettings.minLevelDuration = 4;
					
					// TRENCH RUN ARCADE LEVEL SETTINGS 
					trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel = 0;
					trenchRunArcadeSettings.score = 0;
				}
				else if(DifficultySettings.difficulty == DifficultySettings.HARD)
				{
					// HARD keeps the same trench size, with speed 1350, roll-in distance 3, a
					// Darth lock time of 0.5 and 24 TIEs.
					TrenchContainerSettings.zScale = 1.75f;
					TrenchContainerSettings.trenchContainerLength = 209;
					
					xWingSettings.setSpeed (1350);
					
					xWingSettings.minSpeed = xWingSettings.maxSpeed * 0.50f;
					
					xWingSettings.updateChaseCamSettings();
					
					cannonLevelSettings.rollInDistance = 3;
					cannonLevelSettings.levelDistance = 30;
					cannonLevelSettings.cannonCount = 2;
					cannonLevelSettings.obstacleCount = 1;
					
					obstacleLevelSettings.obstacleCount = 2;
					obstacleLevelSettings.levelDistance = 40;
					hanSoloLevelSettings.levelDistance = 70;
					
					darthVaderChaseLevelSettings.darthPositionSensitivity = darthPositionSensitivity;
					darthVaderChaseLevelSettings.levelDistance = 30;
					darthVaderChaseLevelSettings.darthTargetLockTime = 0.5f;
					darthVaderChaseLevelSettings.darthTargetLockArea = 110;
					
					exhaustPortLevelSettings.levelDistance = 6;
					exhaustPortLevelSettings.exhaustPortDistanceMultiplier = 5;
					exhaustPortLevelSettings.exhaustPortBoxColliderSize = new Vector3(1.0f, 2.0f, 0.85f);
					exhaustPortLevelSettings.exhaustPortBoxColliderPosition = new Vector3 (0.0f, 0.5f, -1.35f);
					
					// DOG FIGHT LEVEL SETTINGS 
					dogFightLevelSettings.levelDuration = 5;
					dogFightLevelSettings.tieFighterCount = 24;
					dogFightLevelSettings.tieFighterSpeed = xWingSettings.maxSpeed;
					dogFightLevelSettings.nextTieFighterTargetRange = new Vector2(0.25f, 2);
					dogFightLevelSettings.tieFighterSensitivity = 0.3f;
					dogFightLevelSettings.tieFighterNumberOfHitsToKill = 2;
					dogFightLevelSettings.tieFighterTargetingAngle = 110;
					dogFightLevelSettings.tieFiringAngle = 30;
					dogFightLevelSettings.tieFighterAggressiveness = 0.40f;
					dogFightLevelSettings.cameraFarPlane = 8500;
				}
				else if(DifficultySettings.difficulty == DifficultySettings.JEDI)
				{
					// JEDI is the only table here with trench scale 2, length 240 and a single
					// cannon. Its exhaust port collider depth is 0.05, against 2 on EASY.
					TrenchContainerSettings.zScale = 2;
					TrenchContainerSettings.trenchContainerLength = 240;
					xWingSettings.setSpeed (1625);
					xWingSettings.minSpeed = xWingSettings.maxSpeed * 0.50f;
					xWingSettings.updateChaseCamSettings();
					
					cannonLevelSettings.rollInDistance = 4;
					cannonLevelSettings.levelDistance = 30;
					cannonLevelSettings.cannonCount = 1;
					cannonLevelSettings.obstacleCount = 1;
					
					obstacleLevelSettings.obstacleCount = 2;
					obstacleLevelSettings.levelDistance = 40;
					hanSoloLevelSettings.levelDistance = 80;
					
					darthVaderChaseLevelSettings.darthPositionSensitivity = darthPositionSensitivity;
					darthVaderChaseLevelSettings.levelDistance = 30;
					darthVaderChaseLevelSettings.darthTargetLockTime = 0.5f;
					darthVaderChaseLevelSettings.darthTargetLockArea = 115;
					exhaustPortLevelSettings.levelDistance = 8;
					exhaustPortLevelSettings.exhaustPortDistanceMultiplier = 5;
					exhaustPortLevelSettings.exhaustPortBoxColliderSize = new Vector3(1.0f, 2.0f, 0.05f);
					exhaustPortLevelSettings.exhaustPortBoxColliderPosition = new Vector3 (0.0f, 0.5f, -1.25f);
					
					// DOG FIGHT LEVEL SETTINGS 
					dogFightLevelSettings.levelDuration = 5;
					dogFightLevelSettings.tieFighterCount = 26;
					dogFightLevelSettings.tieFighterSpeed = xWingSettings.maxSpeed;
					dogFightLevelSettings.nextTieFighterTargetRange = new Vector2(0.1f, 1.5f);
					dogFightLevelSettings.tieFighterSensitivity = 0.40f;
					dogFightLevelSettings.tieFighterNumberOfHitsToKill = 2;
					dogFightLevelSettings.tieFighterTargetingAngle = 115;
					dogFightLevelSettings.tieFiringAngle = 40;
					dogFightLevelSettings.tieFighterAggressiveness = 0.45f;
					dogFightLevelSettings.cameraFarPlane = 8500;
				}
		}
		else if(GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE)
		{
			// The arcade start sub-level and score come from PlayerPrefs even in demo mode;
			// everything else in this block is fixed.
			dogFightArcadeSettings.startingDogFightArcadeSubLevel = PlayerPrefs.GetInt ("startingDogFightArcadeSubLevel");
			dogFightArcadeSettings.score = PlayerPrefs.GetInt ("score");
			// Starting at sub-level 1 is a new game: no score carried over (as applyDistPlayerPrefs).
			if(dogFightArcadeSettings.startingDogFightArcadeSubLevel == 1) ScoreManager.getInstance().setStartingScore(0);
			
			// Speed 550 matches startingXwingSpeed below, and minSpeed is half of it.
			xWingSettings.setSpeed (550);
			xWingSettings.minSpeed = xWingSettings.maxSpeed * 0.50f;
			xWingSettings.updateChaseCamSettings();
			
			// DOG FIGHT LEVEL SETTINGS 
			dogFightLevelSettings.tieFighterSpeed = xWingSettings.maxSpeed;
			dogFightLevelSettings.nextTieFighterTargetRange = new Vector2(8, 9.4f);
			dogFightLevelSettings.tieFighterSensitivity = 0.25f;
			dogFightLevelSettings.tieFighterNumberOfHitsToKill = 2;
			dogFightLevelSettings.tieFighterAggressiveness = 0.55f;
			dogFightLevelSettings.cameraFarPlane = 8500;
			
			// DOG FIGHT ARCADE LEVEL SETTINGS 
			dogFightArcadeSettings.darthFrequency = 5;
			dogFightArcadeSettings.maxTieFighterCount = 10;
			dogFightArcadeSettings.minTieFighterCount = 1;
			dogFightArcadeSettings.maxLevelDuration = 3;
			dogFightArcadeSettings.minLevelDuration = 1;
			dogFightArcadeSettings.maxTieFighterTargetingAngle = 120;
			dogFightArcadeSettings.minTieFighterTargetingAngle = 90;
			dogFightArcadeSettings.dogFightTimeMultiplier = 0.075f;
			dogFightArcadeSettings.tieFighterCountMultiplier = 1;
			dogFightArcadeSettings.tieFighterSpeedMultiplier = 50;
			dogFightArcadeSettings.tieFighterSensitivityMultiplier = 0.015f;
			
			dogFightArcadeSettings.tieFighterTargetingAngleMultiplier = 6;
			dogFightArcadeSettings.nextTieFighterTargetRangeMultiplier = 0.395f;
			dogFightArcadeSettings.minNextTieFighterTargetRangeX = 0.1f;
			dogFightArcadeSettings.minNextTieFighterTargetRangeY = 1.5f;
			
			// Copies the (8, 9.4) range just set on the level settings. Vector2 is a struct, so
			// later changes to one do not reach the other.
			dogFightArcadeSettings.nextTieFighterTargetRange = dogFightLevelSettings.nextTieFighterTargetRange;
			dogFightArcadeSettings.currentTieFighterTargetingAngle = dogFightArcadeSettings.minTieFighterTargetingAngle;
			
			// The (int) cast of the minimum angle 90 gives 90, and the arcade current angle starts
			// at the same minimum.
			dogFightLevelSettings.tieFighterTargetingAngle = (int)dogFightArcadeSettings.minTieFighterTargetingAngle;
			dogFightLevelSettings.tieFiringAngle = 5;
			
			dogFightArcadeSettings.tieFighterCount = dogFightArcadeSettings.minTieFighterCount;
			dogFightArcadeSettings.startingXwingSpeed = 550;
			// Set last, so it takes the 0.25 assigned to the level settings above.
			dogFightArcadeSettings.tieFighterSensitivity = dogFightLevelSettings.tieFighterSensitivity;
		}
		else if(GameLevels.currentLevel == GameLevels.TRENCH_RUN_ARCADE || GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)
		{
			// Han Solo arcade shares TrenchRunArcadeSettings with the trench run arcade but reads
			// its own starting sub-level key.
			if(GameLevels.currentLevel == GameLevels.HAN_SOLO_ARCADE)
				trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel = PlayerPrefs.GetInt ("startingHanSoloArcadeSubLevel");
			else 
				trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel = PlayerPrefs.GetInt ("startingTrenchRunArcadeSubLevel");
			
			trenchRunArcadeSettings.score = PlayerPrefs.GetInt ("score");
			// Sub-level 1 sets the starting score to 0. Any other sub-level keeps the starting
			// score already set from "score" at the top of this method.
			if(trenchRunArcadeSettings.startingTrenchRunArcadeSubLevel == 1) ScoreManager.getInstance().setStartingScore(0);
			
			// Both trench-style arcades run at HARD difficulty.
			DifficultySettings.difficulty = DifficultySettings.HARD;

			xWingSettings.setSpeed (550);
			xWingSettings.minSpeed = xWingSettings.maxSpeed * 0.50f;
			xWingSettings.updateChaseCamSettings();
			
			trenchRunArcadeSettings.startingTrenchSectionCount = 3;
			trenchRunArcadeSettings.trenchSectionMultiplier = 1;
			trenchRunArcadeSettings.xWingSpeedMultiplier = 60;
			trenchRunArcadeSettings.minXWingSpeedMultiplier = 5;
			trenchRunArcadeSettings.rollInDistance = 1;
			trenchRunArcadeSettings.levelTransitionDistance = 1;
			
			trenchRunArcadeSettings.cannonCount = 2;
			trenchRunArcadeSettings.obstacleCount = 2;
			
			trenchRunArcadeSettings.cannonObstacleCount = 2;
			
			trenchRunArcadeSettings.darthFrequency = 5; 
			trenchRunArcadeSettings.darthTargetLockTime = 0.75f;
			trenchRunArcadeSettings.darthTargetLockArea = 50;
			
			TrenchContainerSettings.zScale = 1.75f;
			TrenchContainerSettings.trenchContainerLength = 209;
			
			trenchRunArcadeSettings.cameraFarPlane = 500;
			trenchRunArcadeSettings.startingXwingSpeed = 550;

			
			// The current section count starts at the starting count, 3.
			trenchRunArcadeSettings.currentTrenchSectionCount = trenchRunArcadeSettings.startingTrenchSectionCount;
			
			// The arcade values are pushed into the shared cannon, obstacle and Darth settings: 2
			// cannons, 2 cannon obstacles, 2 obstacles, lock area 50 and lock time 0.75.
			cannonLevelSettings.cannonCount = trenchRunArcadeSettings.cannonCount;
			cannonLevelSettings.obstacleCount = trenchRunArcadeSettings.cannonObstacleCount;
			obstacleLevelSettings.obstacleCount = trenchRunArcadeSettings.obstacleCount;
			
			darthVaderChaseLevelSettings.darthPositionSensitivity = darthPositionSensitivity;
			darthVaderChaseLevelSettings.darthTargetLockArea = trenchRunArcadeSettings.darthTargetLockArea;
			darthVaderChaseLevelSettings.darthTargetLockTime = trenchRunArcadeSettings.darthTargetLockTime;
			
		}
	}
	
	public void Main ()
    {

    }
	
}
