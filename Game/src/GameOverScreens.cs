/*
 * Shows the end-of-game panel for arcade, mission success or mission failure, then sends the
 * player onward. Start launches checkLoad, which waits until the game-over level can be streamed.
 * StartGameOverScreen then picks a background from the static currentView and fades the panel in
 * through show. OnGUI draws the centred 810x540 panel, turns clicks into button actions and starts
 * hide. When the fade reaches zero, finalizeHide loads either a game level or the main menu,
 * depending on doReplay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameOverScreens : MonoBehaviour 
{
	public static string VIEW_ARCADE_SCORE = "viewArcadeScore";
	public static string VIEW_MISSION_SCORE = "viewMissionSuccessScore";
	public static string VIEW_FAILURE = "viewMissionFailure";
	/// <summary>
	/// Cached by getInstance; FindObjectOfType runs again only while this is empty or refers to a
	/// destroyed object.
	/// </summary>
	private	static GameOverScreens instance;
	
	public static string currentView;
	public static float score;
	public static int level;
	
	public Texture2D arcadeScoreBG;
	public Texture2D successBG;
	public Texture2D failureBG;
	public Texture2D loadingBG;
	private Texture2D currentBG;
	
	public bool showing = false;
	public GUISkin fontRow;
	/// <summary>
	/// Opacity of the whole panel. At 0 OnGUI draws nothing and ignores input, at 1 it is fully
	/// shown; show and hide step it by 0.05.
	/// </summary>
	private float alpha = 0;
	private int sw = 810;
	private int sh = 540;
	private UnityScript.Lang.Array rows = new UnityScript.Lang.Array();
	private bool isMouseDown = false;
	private float mx;
	private float my;
	/// <summary>
	/// Button hit areas in panel coordinates, with the origin at the panel's top-left corner,
	/// tested against mx and my.
	/// </summary>
	private Rect replayRect = new Rect(0, 485, 258, 54);
	private Rect mainMenuRect = new Rect(552, 485, 258, 54);
	private Rect submitArcadeRect = new Rect(342, 300, 204, 54);
	private Rect submitMissionRect = new Rect(336, 158, 123, 24);
	/// <summary>
	/// Set only by the arcade replay button, so finalizeHide reloads a game level instead of the
	/// main menu.
	/// </summary>
	private bool doReplay = false;
	
	public static GameOverScreens getInstance()
	{
		if (!instance)
		{
			instance = (GameOverScreens)FindObjectOfType(typeof(GameOverScreens));
			if (!instance) Debug.LogError ("There needs to be one active LeaderboardManager script on a GameObject in your scene.");
		}
		return instance;
	}
	
	public void Awake()
	{
	}
	
	public void Start()
	{
		StartCoroutine(checkLoad());
	}
	
	public IEnumerator checkLoad()	
	{
		// Polls once per frame until the game-over level's data can be loaded, and only then
		// starts the fade-in.
		while(!Application.CanStreamedLevelBeLoaded(ApplicationLevels.GAME_OVER)) 
		{
			yield return null;
		}
		Debug.Log("IS LEVEL LOADED: " + Application.GetStreamProgressForLevel(ApplicationLevels.GAME_OVER));
		this.StartGameOverScreen();
		yield break;
	}
	
	public void StartGameOverScreen()
	{
		// Any view other than the three known names, null included, falls back to the success
		// background.
		if (currentView == VIEW_ARCADE_SCORE)
			currentBG = arcadeScoreBG;
		else if (currentView == VIEW_MISSION_SCORE)
			currentBG = successBG;
		else if (currentView == VIEW_FAILURE)
			currentBG = failureBG;
		else
			currentBG = successBG;
			
		StartCoroutine(show());
	}
	
	public void OnGUI()
	{
		GUI.depth = 1;
		
		Color guiColor = GUI.color;
		guiColor.a = alpha;
		GUI.color = guiColor;
		GUI.skin = fontRow;
		
		if (alpha == 0) return;
		
		if (Input.GetMouseButtonDown(0))
			isMouseDown = true;
		else if (Input.GetMouseButtonUp(0))
			isMouseDown = false;
			
		// Converts the mouse to panel coordinates: x is offset by the panel's left edge, and y is
		// flipped because Input.mousePosition counts from the bottom. On a 1024x768 screen the
		// panel starts at 107,114, so a mouse at 107,654 maps to 0,0.
		mx = Input.mousePosition.x - (Screen.width * .5f - 405);
		my = sh - (Input.mousePosition.y - (Screen.height * .5f - 270));
			
		GUI.BeginGroup(new Rect(Screen.width * .5f - 405, Screen.height * .5f - 270, 810, 540));
		GUI.DrawTexture(new Rect(0,0,sw,sh),currentBG);
		
		
		// The doReplay guard stops the main menu button from starting another fade once a replay
		// is chosen. A press is used up at the end of this method, so holding the button does not
		// start a new hide coroutine every frame.
		if (isMouseDown && mainMenuRect.Contains(new Vector2(mx,my)) && !doReplay)
		{
			StartCoroutine(hide());
		}
		
		if (isMouseDown && replayRect.Contains(new Vector2(mx,my)) && !doReplay)
		{
			// After a mission, replay opens the main menu on its leaderboard panel. Only arcade
			// sets doReplay and reloads a level, using the difficulty and starting level stored in
			// PlayerPrefs.
			if (currentView == VIEW_FAILURE || currentView == VIEW_MISSION_SCORE)
			{
				MainMenu.PANEL_ON_START = MainMenu.PANEL_LEADERBOARD;
			}
			else
			{
				doReplay = true;
				SettingsDelegate.difficulty = PlayerPrefs.GetInt("difficulty");
				SettingsDelegate.gameLevel = PlayerPrefs.GetInt("startingLevel");
			}
			
			StartCoroutine(hide());
		}
		
		// The arcade view shows level and score, and its submit button opens the main menu's
		// leaderboard panel. Scores use n0 formatting, so 12345.6 shows as 12,346 under an English
		// culture.
		if (currentView == VIEW_ARCADE_SCORE)
		{
			//draw level
			GUI.Label(new Rect(405, 244, 60, 28), level.ToString());
			
			//draw score
			GUI.Label(new Rect(405, 214, 180, 28), score.ToString("n0"));
			
			if (isMouseDown && submitArcadeRect.Contains(new Vector2(mx,my)))
			{
				MainMenu.PANEL_ON_START = MainMenu.PANEL_LEADERBOARD;
				StartCoroutine(hide());
			}
		}
		else if (currentView == VIEW_MISSION_SCORE)
		{
			//draw score
			GUI.Label(new Rect(405, 118, 180, 28), score.ToString("n0"));
			
			// Mission submit also switches the leaderboard to its name-entry view before the
			// fade-out.
			if (isMouseDown && submitMissionRect.Contains(new Vector2(mx,my)))
			{
				Leaderboard.currentView = Leaderboard.VIEW_ENTER_NAME;
				MainMenu.PANEL_ON_START = MainMenu.PANEL_LEADERBOARD;
				StartCoroutine(hide());
			}
		}
		else if (currentView == VIEW_FAILURE)
		{
			
		}
		isMouseDown = false;
		
		GUI.EndGroup();
	}
	
	private void finalizeHide()
	{
		// Snaps alpha to exactly 0, since repeated 0.05 float steps may not land on 0 and OnGUI
		// tests for exactly 0.
		alpha = 0;
		
		if (doReplay)
		{
			Application.LoadLevel(LevelManager.getApplicationLevelForGameLevel());
			return;
		}	
		Application.LoadLevel(ApplicationLevels.MAIN_MENU);
	}
	
	private void finalizeShow()
	{
		alpha = 1;
	}
	
	/// <summary>
	/// Fades out in about 20 steps of 0.05, with at least 0.01 seconds between them. The step that
	/// reaches 0 calls finalizeHide, which loads the next level.
	/// </summary>
	public IEnumerator hide()
	{		
		while(alpha > 0) 
		{
			alpha-=0.05f;
			yield return new WaitForSeconds(0.01f);
			if (alpha <= 0)	finalizeHide();
		}
		
		showing = false;	
	}
	
	/// <summary>
	/// Mirror of hide: the step that reaches 1 calls finalizeShow, which snaps alpha to exactly 1.
	/// </summary>
	public IEnumerator show()
	{
		while(alpha < 1) 
		{
			alpha+=0.05f;
			yield return new WaitForSeconds(0.01f);
			if (alpha >= 1) finalizeShow();		
		}
		
		showing = true;	
	}
}
