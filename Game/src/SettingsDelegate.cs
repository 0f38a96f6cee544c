/*
 * Static defaults for level, difficulty and modes, plus calls that pass the loading and saving of
 * preferences to SettingsService.
 */
using UnityEngine;

[System.Serializable]
public class SettingsDelegate {
	
	public static int gameLevel=GameLevels.EXHAUST_PORT;
	public static int difficulty=DifficultySettings.HARD;
	public static bool demoMode=true;//Shows demo settings.
	public static bool lite_version=false;//If true it is the lite version of the game
	public static bool invert_pitch=false;
	
	public static float screenWidth=810;
	public static float screenHeight=540;
	
	public bool getPrefs(){
	    // In the lite version, the cannons level replaces the gameLevel default before prefs load.
	    if(lite_version) gameLevel=GameLevels.CANNONS;
		Debug.Log("Settings Delegate: Getting Prefs: " + gameLevel);
		// In the editor or in demo mode, demo settings are built from the static difficulty and
		// level before demo prefs load; otherwise stored player prefs load.
		if(Application.isEditor || demoMode){
			SettingsService.getInstance().setupDemo(difficulty,gameLevel);
			
			return SettingsService.getInstance().loadDemoPlayerPrefs();
			}else return SettingsService.getInstance().loadPlayerPrefs();
	}
	public void setGameOver (bool didQuit){
		SettingsService.getInstance().setValues(didQuit);
	}
	
	
}
