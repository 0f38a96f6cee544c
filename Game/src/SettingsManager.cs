/*
 * Lazily creates one shared settings object that gathers references to each level's settings
 * singleton, the ship settings and the flight controls, and holds player options such as control
 * tips, fullscreen and dogfight recline. getInstance runs startSettingsManager on the new object
 * before returning it, so those references and the delegate exist for any caller.
 * initializeSettings copies level and difficulty into the game statics, picks ship and laser modes
 * by level, loads prefs through the delegate and notifies GameEngine. setGameOver forwards to the
 * same delegate.
 */
using UnityEngine;

[System.Serializable]
public class SettingsManager {

	private static SettingsManager _instance=null;
	
	public static SettingsManager getInstance() {
	
		if(_instance==null){
			// The field is assigned before startSettingsManager runs, so a call back into
			// getInstance from one of those singletons returns this same, partly filled object
			// instead of building another.
			_instance=new SettingsManager();
			_instance.startSettingsManager();
		}
		return _instance;
	}
	
	public TrenchRunLevelSettings trenchRunLevelSettings;
	public ObstacleLevelSettings obstacleLevelSettings;
	public HanSoloLevelSettings hanSoloLevelSettings;
	public CannonsLevelSettings cannonsLevelSettings;
	public DarthVaderChaseLevelSettings darthVaderChaseLevelSettings;
	public ExhaustPortLevelSettings exhaustPortLevelSettings;
	public DogFightLevelSettings dogFightLevelSettings;
	public DogFightArcadeSettings dogFightArcadeSettings;
	public TrenchRunArcadeSettings trenchRunArcadeSettings;
	
	public XWingSettings xwingSettings;
	public XWingFlightControls xfc;
	
	public bool controlTips=true;
	/// <summary>
	/// ScreenInfo keeps this in step with the fullScreen pref when toggling or detecting a width
	/// change; nothing in this class reads it.
	/// </summary>
	public bool goFullScreen=false;

	public 	bool showDarthTip=false;
    //dogfight recline
    public float reclineAngle=0.55f;
    public bool playInverted=false;
    public float maxReclineAngle=0.75f; 
    public float minReclineAngle=0.25f;
    
    /// <summary>
    /// Restores the 0.55 default from the field initializer; playInverted and the 0.25 to 0.75
    /// bounds are left unchanged.
    /// </summary>
    public void setRecline() {
    reclineAngle=0.55f;
    }
	
	private SettingsDelegate settingsDelegate;
	
	/// <summary>
	/// Fills the fields from each settings singleton. It must finish before initializeSettings,
	/// which uses settingsDelegate.
	/// </summary>
	public void startSettingsManager(){
		trenchRunLevelSettings=TrenchRunLevelSettings.getInstance();
		obstacleLevelSettings=ObstacleLevelSettings.getInstance();
		hanSoloLevelSettings=HanSoloLevelSettings.getInstance();
		cannonsLevelSettings=CannonsLevelSettings.getInstance();
		darthVaderChaseLevelSettings=DarthVaderChaseLevelSettings.getInstance();
		exhaustPortLevelSettings=ExhaustPortLevelSettings.getInstance();
		dogFightLevelSettings=DogFightLevelSettings.getInstance();
		dogFightArcadeSettings=DogFightArcadeSettings.getInstance();
		trenchRunArcadeSettings=TrenchRunArcadeSettings.getInstance();
		xwingSettings=XWingSettings.getInstance();
		xfc=XWingFlightControls.getInstance();
		settingsDelegate=new SettingsDelegate();
	}
	
	/// <summary>
	/// Sets the level and difficulty from SettingsDelegate, then the ship and laser modes, then
	/// loads prefs. It reports completion to GameEngine and returns the result of loading prefs.
	/// </summary>
	public bool initializeSettings(){
		// Both values come from SettingsDelegate statics; only the prefs load below needs the
		// delegate instance.
		GameLevels.currentLevel=SettingsDelegate.gameLevel;
		DifficultySettings.difficulty=SettingsDelegate.difficulty;
		
		//#########################################################################################################################
		//#########################################################################################################################
		//                                            SETUP XWING/FALCON 
		//#########################################################################################################################
		//#########################################################################################################################
		
		if(SettingsDelegate.gameLevel==GameLevels.ESCAPE){
			ShipModes.shipMode=ShipModes.SHIP_FALCON;
			LaserManager.getInstance().updateLaserMode(LaserManager.MODE_FALCON_LASERS);
		}else if(SettingsDelegate.gameLevel==GameLevels.DOG_FIGHT){
			ShipModes.shipMode=ShipModes.SHIP_XWING;
			LaserManager.getInstance().updateLaserMode(LaserManager.MODE_XWING_LASERS);
		}else if(SettingsDelegate.gameLevel>GameLevels.DOG_FIGHT && SettingsDelegate.gameLevel<=GameLevels.EXHAUST_PORT){
		    Debug.Log("Should set to XWING_FALCON");
			ShipModes.shipMode=ShipModes.SHIP_XWING_FALCON;
			LaserManager.getInstance().updateLaserMode(LaserManager.MODE_XWING_LASERS);
		}
		else if(SettingsDelegate.gameLevel>GameLevels.EXHAUST_PORT && Application.isEditor){ // is dev mode
			if(SettingsDelegate.gameLevel==GameLevels.HAN_SOLO_ARCADE) ShipModes.shipMode=ShipModes.SHIP_XWING_FALCON;
			else ShipModes.shipMode=ShipModes.SHIP_YWING;
			// shipMode was just set to one of two values, so only the last two branches can run:
			// HAN_SOLO_ARCADE gives X-wing lasers, any other later level Y-wing lasers.
			int shipMode = ShipModes.shipMode;
			if (shipMode == ShipModes.SHIP_XWING) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_XWING_LASERS);
			} else if (shipMode == ShipModes.SHIP_FALCON) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_FALCON_CARGO_LASERS);
			} else if (shipMode == ShipModes.SHIP_DARTH_TIE) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_TIE_LASERS);
			} else if (shipMode == ShipModes.SHIP_TIE_FIGHTER) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_TIE_LASERS);
			} else if (shipMode == ShipModes.SHIP_YWING) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_YWING_LASERS);
			} else if (shipMode == ShipModes.SHIP_XWING_FALCON) {
				LaserManager.getInstance().updateLaserMode(LaserManager.MODE_XWING_LASERS);
			}

		}
		Debug.Log("SETTINGS MANAGER ShipMode: "+ ShipModes.shipMode + ", LaserManager.mode: " + LaserManager.MODE);
		
		// Prefs load after the ship mode is set, and before GameEngine is told setup is complete.
		bool isLoadingScene=settingsDelegate.getPrefs();
		// Runs whatever getPrefs returned; the caller receives that value only after GameEngine
		// has handled completion.
		GameEngine.getInstance().handleSettingsIntializeComplete();
		return isLoadingScene;
	}
	/// <summary>
	/// Passes didQuit straight to the delegate created in startSettingsManager.
	/// </summary>
	public void setGameOver (bool didQuit){
		settingsDelegate.setGameOver(didQuit);
	}
	
	
}
