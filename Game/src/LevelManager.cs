/*
 * Routes game-level progress between scenes and trench sections. A lazily created singleton maps
 * the stored game level to a loadable application level and advances the level when one is
 * completed. It also reacts to trench state changes by setting GameLevels.currentLevel, shields,
 * timer and laser mode. setInitialLevel must run with a trench level before the trench handlers,
 * because only that call fills the manager references they use.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LevelManager
{
    /// <summary>
    /// Created on the first getInstance call and held in a static field, since the class is not a
    /// MonoBehaviour attached to any scene object.
    /// </summary>
    private static LevelManager _instance;
	/// <summary>
	/// These seven references stay null until setInitialLevel runs with a trench level.
	/// handleTrenchSectionMove and handleCurrentTrenchSection use them without checks.
	/// </summary>
	private CannonsManager cm;
	private ObstaclesManager om;
	private DarthObstaclesManager dom;
	private ExhaustPortManager epm;
	private TrenchManager tm;
	private DarthVaderManager dvm;
	private HanSoloGameManager hgm;
    public LevelManager()
    {
		
	}
	
	public static LevelManager getInstance() {
		if(_instance == null)
            _instance = new LevelManager();
		return _instance;
	}
	
	/// <summary>
	/// Reads SettingsDelegate.gameLevel rather than a parameter, so callers must set that first.
	/// Every trench-based level, including both arcade trench levels, maps to TRENCH_RUN, and both
	/// dog fights map to DOG_FIGHT. A level matching no branch returns 0.
	/// </summary>
	public static int getApplicationLevelForGameLevel() {
		int level= SettingsDelegate.gameLevel;
		int applicationLevel = 0;
		if(level == GameLevels.ESCAPE) {
			applicationLevel = ApplicationLevels.ESCAPE;
		}
		else if(level == GameLevels.DOG_FIGHT) {
			applicationLevel = ApplicationLevels.DOG_FIGHT;
		}
		else if(level == GameLevels.CANNONS) {
			applicationLevel = ApplicationLevels.TRENCH_RUN;
		}
		else if(level == GameLevels.OBSTACLES) {
			applicationLevel = ApplicationLevels.TRENCH_RUN;
		}
		else if(level == GameLevels.HAN_SOLO) {
			applicationLevel = ApplicationLevels.TRENCH_RUN;
		}
		else if(level == GameLevels.DARTH_VADER_CHASE) {
			applicationLevel = ApplicationLevels.TRENCH_RUN;
		}
		else if(level == GameLevels.EXHAUST_PORT) {
			applicationLevel = ApplicationLevels.TRENCH_RUN;
		}
		else if(level == GameLevels.DOG_FIGHT_ARCADE) {
			applicationLevel = ApplicationLevels.DOG_FIGHT;
		}
		else if(level == GameLevels.TRENCH_RUN_ARCADE) {
			applicationLevel = ApplicationLevels.TRENCH_RUN;
		}
		else if(level == GameLevels.HAN_SOLO_ARCADE) {
			applicationLevel = ApplicationLevels.TRENCH_RUN;
		}
		return applicationLevel;
	}
	
	/// <summary>
	/// Sets the current level, then fetches the trench managers only for levels played in the
	/// trench. Escape and both dog-fight levels leave them unset.
	/// </summary>
	public void setInitialLevel(int level) {
		GameLevels.currentLevel = level;
		if(GameLevels.currentLevel == GameLevels.ESCAPE ||
			GameLevels.currentLevel == GameLevels.DOG_FIGHT
			|| GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE) {
			// do nothing
		}
		else {
			cm = CannonsManager.getInstance();
			om = ObstaclesManager.getInstance();
			dom = DarthObstaclesManager.getInstance();
			epm = ExhaustPortManager.getInstance();
			tm = TrenchManager.getInstance();
			dvm = DarthVaderManager.getInstance();
			hgm = HanSoloGameManager.getInstance();
		}
	}
	
	/// <summary>
	/// Acts only when the level's value is not greater than DOG_FIGHT, or when the trench shows the
	/// mission-complete section. Escape and dog fight advance SettingsDelegate.gameLevel and start
	/// a scene switch. For example, finishing DOG_FIGHT sets CANNONS, which the scene manager maps
	/// to TRENCH_RUN and loads after the fade. The four trench story levels submit level and score
	/// instead, and any other level does nothing.
	/// </summary>
	public void levelComplete(int level) {
		if(TrenchContainerSettings.currentSection != TrenchContainerSettings.SHOW_MISSION_LEVEL_COMPLETE
		   && level > GameLevels.DOG_FIGHT)
		{
			return;
		}
		Debug.Log("%%%%%%%%%%%%%%%%%%%%%%% LEVEL MANAGER.LEVEL COMPLETE: "+TrenchContainerSettings.currentSection+", level: "+level);
		if(level == GameLevels.ESCAPE) {
			SettingsDelegate.gameLevel = GameLevels.DOG_FIGHT;
			SceneManager.getInstance().switchScenes();
		}
		else if(level == GameLevels.DOG_FIGHT) {
			SettingsDelegate.gameLevel = GameLevels.CANNONS;
			SceneManager.getInstance().switchScenes();
		}
		else if(level == GameLevels.CANNONS) {
			Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^^ SHOULD UPDATE SCORE FOR CANNONS");
			SettingsService.getInstance().updateLevelAndScore(true, false);
		}
		else if(level == GameLevels.OBSTACLES) {
			Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^^ SHOULD UPDATE SCORE FOR OBSTACLES");
			SettingsService.getInstance().updateLevelAndScore(true, false);
		}
		else if(level == GameLevels.HAN_SOLO) {
			Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^^ SHOULD UPDATE SCORE FOR HAN SOLO");
			SettingsService.getInstance().updateLevelAndScore(true, false);
		}
		else if(level == GameLevels.DARTH_VADER_CHASE) {
			Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^^^ SHOULD UPDATE SCORE FOR DARTH");
			SettingsService.getInstance().updateLevelAndScore(true, false);
		}
	}
	
	/// <summary>
	/// Receives the trench section being entered; previous is not read. In story mode each listed
	/// section sets GameLevels.currentLevel to match it and resets shields, timer and laser mode.
	/// TRENCH_RUN_ARCADE and HAN_SOLO_ARCADE keep their level unchanged. The camera far plane is
	/// reset for every listed section in both modes.
	/// </summary>
	public void stateChange(int previous, int current) {
		if(current == TrenchContainerSettings.CANNON_SECTION) {
					// if we are going to a cannon section or an obstacle section
					// preload the shield textures.
					if(
						GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE &&
						GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE
					)
					{
						GameLevels.currentLevel = GameLevels.CANNONS;
						ShieldsDisplay.getInstance().loadImages(ShipModes.SHIP_XWING_FALCON);
						ScoreManager.getInstance().resetTimer();
						LaserManager.getInstance().updateLaserMode(LaserManager.MODE_XWING_LASERS);
					}
					GameEngine.getInstance().setCameraFarPlane();
		}
		else if(current == TrenchContainerSettings.OBSTACLE_SECTION) {
					if(
						GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE &&
						GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE
					)
					{
						GameLevels.currentLevel = GameLevels.OBSTACLES;
						ShieldsDisplay.getInstance().loadImages(ShipModes.SHIP_XWING_FALCON);
						ScoreManager.getInstance().resetTimer();
						LaserManager.getInstance().updateLaserMode(LaserManager.MODE_XWING_LASERS);
					}
					GameEngine.getInstance().setCameraFarPlane();
		}
		else if(current == TrenchContainerSettings.HAN_SOLO_ENTER_TURRET) {
					if(
						GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE &&
						GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE
					)
					{
						GameLevels.currentLevel = GameLevels.HAN_SOLO;
						// The Han Solo turret starts in cannons game mode and uses the Falcon
						// lasers rather than the X-Wing ones.
						HanSoloGameManager.gameMode = HanSoloGameManager.GAME_MODE_CANNONS;
						ShieldsDisplay.getInstance().loadImages(ShipModes.SHIP_XWING_FALCON);
						ScoreManager.getInstance().resetTimer();
						LaserManager.getInstance().updateLaserMode(LaserManager.MODE_FALCON_LASERS);
					}
					GameEngine.getInstance().setCameraFarPlane();
		}
		else if(current == TrenchContainerSettings.DARTH_VADER_CHASE_SECTION) {
					if(
						GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE &&
						GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE
					)
					{
						GameLevels.currentLevel = GameLevels.DARTH_VADER_CHASE;
						ShieldsDisplay.getInstance().loadImages(ShipModes.SHIP_XWING_FALCON);
						ScoreManager.getInstance().resetTimer();
						LaserManager.getInstance().updateLaserMode(LaserManager.MODE_XWING_LASERS);
					}
					GameEngine.getInstance().setCameraFarPlane();
		}
		else if(current == TrenchContainerSettings.START_EXHAUST_PORT) {
					if(
						GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE &&
						GameLevels.currentLevel != GameLevels.HAN_SOLO_ARCADE
					)
					{
						GameLevels.currentLevel = GameLevels.EXHAUST_PORT;
						ShieldsDisplay.getInstance().loadImages(ShipModes.SHIP_XWING_FALCON);
						ScoreManager.getInstance().resetTimer();
						// This is the only section that refreshes the shield display, switches to
						// torpedoes, swaps the crosshair and starts its own music.
						ShieldsDisplay.getInstance().updateDisplay();
						LaserManager.getInstance().updateLaserMode(LaserManager.MODE_TORPEDOES);
						CrosshairManager.getInstance().swapCrosshairs();
						
						SoundEngine.getInstance().playExhaustPortMusic();
					}
					GameEngine.getInstance().setCameraFarPlane();
		}
	}
	
	/// <summary>
	/// All four Han Solo container states start the same coroutine on the Han Solo manager, and any
	/// other state is ignored. hgm must already be set by setInitialLevel.
	/// </summary>
	public void handleCurrentTrenchSection(TrenchContainer tc) {
		Debug.Log("****************************  HANDLE CURRENT TRENCH SECTION: assignedState: "+tc.assignedState+", container: "+tc.gameObject.name);
		if(tc.assignedState == TrenchContainerSettings.HAN_SOLO_ENTER_TURRET) {
					hgm.StartCoroutine(hgm.handleTrenchSectionMove(tc));
		}
		else if(tc.assignedState == TrenchContainerSettings.HAN_SOLO_SECTION) {
					hgm.StartCoroutine(hgm.handleTrenchSectionMove(tc));
		}
		else if(tc.assignedState == TrenchContainerSettings.HAN_SOLO_TRANSITION_TIES) {
					hgm.StartCoroutine(hgm.handleTrenchSectionMove(tc));
		}
		else if(tc.assignedState == TrenchContainerSettings.HAN_SOLO_EXIT_TURRET) {
					hgm.StartCoroutine(hgm.handleTrenchSectionMove(tc));
		}
	}
	
	/// <summary>
	/// First passes the moved container to the manager of its section; for cannons, obstacles and
	/// the Darth chase, that manager is reset before the move. Then, unless the current container
	/// has the same state, the manager of the current container's section is reset too. Example: an
	/// obstacle container moves while the current one is a cannon section, so om resets and moves,
	/// then cm resets.
	/// </summary>
	public void handleTrenchSectionMove(TrenchSectionMoveEvent e) {
		Debug.Log("^^^^^^^^^^^^^^^^^^^^^^^^^ LevelManager.handleTrenchSectionMove: container: "+e.trenchContainer.gameObject.name+", assignedState "+e.trenchContainer.assignedState);
		int state = e.trenchContainer.assignedState;
		if(state == TrenchContainerSettings.CANNON_SECTION) {
				cm.resetForRollIn();
				cm.handleTrenchSectionMove(e);
		}
		else if(state == TrenchContainerSettings.OBSTACLE_SECTION) {
				om.resetForRollIn();
				om.handleTrenchSectionMove(e);
		}
		else if(state == TrenchContainerSettings.DARTH_VADER_CHASE_SECTION) {
				dom.resetForRollIn();
				dom.handleTrenchSectionMove(e);
				dvm.handleTrenchSectionMove(e);
		}
		else if(state == TrenchContainerSettings.EXHAUST_PORT_SECTION) {
				epm.handleTrenchSectionMove(e);
		}
		// Uses Unity object truthiness, so a missing or destroyed current container skips both
		// this check and the reset below.
		if(TrenchManager.getInstance().currentTrenchContainer 
		   && e.trenchContainer.assignedState == TrenchManager.getInstance().currentTrenchContainer.assignedState)
		{
			return;
		}
		if(TrenchManager.getInstance().currentTrenchContainer) {
			int currentState = TrenchManager.getInstance().currentTrenchContainer.assignedState;
			if(currentState == TrenchContainerSettings.CANNON_SECTION) {
					cm.resetForRollIn();
			}
			else if(currentState == TrenchContainerSettings.OBSTACLE_SECTION) {
					om.resetForRollIn();
			}
			else if(currentState == TrenchContainerSettings.DARTH_VADER_CHASE_SECTION) {
					dom.resetForRollIn();
			}
		}
	}
	
	public void Main () {}
}
