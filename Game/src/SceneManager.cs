/*
 * Shows a full-screen loading overlay and drives scene changes through it. switchScenes or show
 * fades the overlay in from transparent. Once it is opaque, doTransition marks the game as
 * switching scenes and loads the application level derived from SettingsDelegate.gameLevel. While
 * the overlay is visible, OnGUI polls streaming progress and draws a bar whose pixel width is the
 * static preloaded value.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SceneManager : MonoBehaviour
{
    private static SceneManager instance;
	// loading
	public static int preloaded = 18;
	public static int preloaderTotalLength = 142;
	public static int FIRST_CHUNK = 75;
	public static int SECOND_CHUNK = 80;
	public static int THIRD_CHUNK = 95;
	public static int FOURTH_CHUNK = 110;
	public static int FIFTH_CHUNK = 130;
	/// <summary>
	/// Static initializers run in order, so this takes 142, and later changes to
	/// preloaderTotalLength do not reach it.
	/// </summary>
	public static int FINAL_CHUNK = SceneManager.preloaderTotalLength;
	public static void updateWithChunk(int amt) {
		SceneManager.preloaded = amt;
	}
	public Texture2D trenchRunTexture;
	public Texture2D dogFightTexture;
	public Texture2D preloaderTexture;
	public Texture2D preloaderBarTexture;
	public Texture2D blackBG;
	public Texture2D currentLoadingScreen;
	// Transitioning
	private bool doShowLoader = false;
	private float alpha = 1;
	private bool doFadeIn = false;
	private bool doFadeOut = false;
	private bool isLevelLoaded = true;
	/// <summary>
	/// Set only in init; the streaming check in OnGUI reads this value.
	/// </summary>
	private int levelToLoad;
	
	private float pLoaded;
	
	public static SceneManager getInstance() {
        if (!instance) {
            instance = FindObjectOfType(typeof(SceneManager)) as SceneManager;
            if (!instance)
                Debug.LogError("There needs to be one active SceneManager script on a GameObject in your scene.");
        }
        return instance;
    }
	
	public void init() {
		blackBG = Resources.Load("bitmaps/GUI/blackBG") as Texture2D;
		alpha = 1;
		currentLoadingScreen = preloaderTexture;
		levelToLoad = LevelManager.getApplicationLevelForGameLevel();
		checkLoad();
		doShowLoader = true;
	}
	
	private void checkLoad() {
		isLevelLoaded = Application.CanStreamedLevelBeLoaded(levelToLoad);
	}
	
	public void switchScenes() {
		XwingCockpit.getInstance().showCockpit(false);
		currentLoadingScreen = preloaderTexture;
		this.show();
	}
	
	private void doTransition() {
		GameEngine.GAME_STATE = GameEngine.GAME_STATE_SWITCHING_SCENES;
		GameLevels.currentLevel = SettingsDelegate.gameLevel;
		Application.LoadLevel(LevelManager.getApplicationLevelForGameLevel());
	}
	
	public void show() {
		doFadeIn = true;
		doFadeOut = false;
		alpha = 0;
		doShowLoader = true;
	}
	
	public void hide() {
		doFadeIn = false;
		doFadeOut = true;
	}
	
	public void updateAlpha() {
	}
	
	public void OnGUI() {
		if(doShowLoader) {
		  Color color = GUI.color;
		  color.a = alpha;
		  GUI.color = color;  
		  
		  checkLoad();
		  
		  if(!isLevelLoaded) {
		  	// Progress from 0 to 1 becomes at most 50 pixels. For example, 0.6 floors to 60, which
		  	// is halved to a 30-pixel bar.
		  	pLoaded = Mathf.FloorToInt(Application.GetStreamProgressForLevel (ApplicationLevels.getLevelName(levelToLoad)) * 100);
		    pLoaded *= 0.5f;
		    preloaded = (int)pLoaded;
		  }
		  
		  GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), blackBG);
		  
		  GUI.BeginGroup(new Rect(Screen.width * 0.5f - 405,Screen.height * 0.5f - 270,810,540));
		  
		  GUI.DrawTexture(new Rect(0,0,810,540),currentLoadingScreen);
		  GUI.DrawTexture(new Rect(334,380,preloaded,4),preloaderBarTexture);
		  
		  GUI.EndGroup();
		  
		  if(doFadeOut) {
			  // Each OnGUI call moves alpha by 0.025, so a full fade in either direction takes 40
			  // calls. Fading out also returns the bar to its starting width of 18.
			  alpha -= 0.025f;
			  if(alpha <= 0.02f) {
			  	alpha = 0;
				color = GUI.color;
				color.a = alpha;
				GUI.color = color;
				doShowLoader = false;
				preloaded = 18;
			  }
		  }
		  else if(doFadeIn) {
		  	alpha += 0.025f;
		  	if(alpha >= 0.99f) {
				alpha = 1;
				color = GUI.color;
				color.a = alpha;
				GUI.color = color;
				doShowLoader = false;
				
				doTransition();
		  	}
		  }
		}
	}
	
	public void Main () {}
}
