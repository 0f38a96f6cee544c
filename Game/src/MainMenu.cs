/*
 * Runs a fixed 810x540 menu drawn centred on the screen. It waits until the menu level has
 * streamed in, then either opens a requested start panel with menu music or starts the demo video.
 * Each OnGUI pass eases the group alpha, tracks mouse press and release, hit-tests five button
 * regions plus a credits area, swaps up/down textures, and calls loadNewPanel on release.
 * Switching panels takes two steps: the old panel is hidden and the new one is marked pending,
 * handleHideComplete shows it, and handleShowComplete clears isTransitioning; until then,
 * loadNewPanel ignores requests. startGamePlay fades the menu out, shows the loading texture, then
 * loads the chosen scene.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class MainMenu : MonoBehaviour {

	/// <summary>
	/// Cached on the first getInstance call.
	/// </summary>
	static MainMenu instance;
	public GUISkin instructionsSkin;
	public GUISkin iPhoneSkin;
	public GUISkin leaderboardSkin;
	public GUISkin playNowSkin;
	public GUISkin settingsSkin;
	public GUITexture logo;
	
	public Texture2D loadingTexture;
	
	/// <summary>
	/// Frame size used for the loading texture rect and the button hit regions; it matches the
	/// group that OnGUI centres with offsets of 405 and 270.
	/// </summary>
	int sw = 810;
	int sh = 540;
	
	public GUITexture instructionsUp;
	public GUITexture instructionsDown;
	
	public GUITexture playNowUp;
	public GUITexture playNowDown;
	
	public GUITexture leaderboardUp;
	public GUITexture leaderboardDown;
	
	public GUITexture iPhoneUp;
	public GUITexture iPhoneDown;
	
	public GUITexture settingsUp;
	public GUITexture settingsDown;
	
	/// <summary>
	/// isMouseDown is set on a focused press. isMouseReleased is a one-pass flag, set on release
	/// after a press and consumed by the button under the cursor.
	/// </summary>
	bool isMouseDown = false;
	bool isMouseReleased = false;
	
	public PlayNow playNowPanel;
	public Instructions instructionsPanel;
	public Settings settingsPanel;
	public Iphone iphonePanel;
	public Leaderboard leaderboardPanel;
	
	/// <summary>
	/// showPanel and hideCurrentPanel switch on these same literals, so changing a value means
	/// changing both switches.
	/// </summary>
	public static string PANEL_PLAY_NOW = "panelPlayNow";
	public static string PANEL_INSTRUCTIONS = "panelInstructions";
	public static string PANEL_SETTINGS = "panelSettings";
	public static string PANEL_IPHONE = "panelIphone";
	public static string PANEL_LEADERBOARD = "panelLeaderboard";
	public static string PANEL_CREDITS = "panelCredits";
	
	/// <summary>
	/// Empty means no panel is showing. PANEL_ON_START is static, so it outlives a level load; when
	/// set, the menu opens that panel directly and then clears it.
	/// </summary>
	public static string CURRENT_PANEL = string.Empty;
	public static string PANEL_ON_START = string.Empty;
	
	/// <summary>
	/// Set while the old panel hides, so handleHideComplete knows to show CURRENT_PANEL.
	/// </summary>
	bool doLoadNewPanel = false;
	
	/// <summary>
	/// True from loadNewPanel until handleShowComplete; it blocks further panel requests.
	/// </summary>
	bool isTransitioning = false;
	
	public Overlay overlay;
	public Background background;
	public GameDemoVideo gameDemoVideo;
	public Credits credits;
	
	GameObject currentPanelGameObject;
	/// <summary>
	/// GUI alpha for the whole group, starting at 0 so the menu fades in.
	/// </summary>
	float alpha;
	
	/// <summary>
	/// Exit sequence: doFadeOut, then showLoading once alpha reaches 0, then isLoadingLevel once
	/// the loading screen is opaque.
	/// </summary>
	bool doFadeOut = false;
	bool showLoading = false;
	bool isLoadingLevel = false;
	
	int scene;
	
	/// <summary>
	/// Finds the component with FindObjectOfType on first use. If none exists, it logs an error and
	/// returns null.
	/// </summary>
	public static MainMenu getInstance()
	{
		if (!instance)
		{
			
			instance = (MainMenu) FindObjectOfType(typeof(MainMenu));
			if (!instance) {
				Debug.LogError ("There needs to be one active MainMenu script on a GameObject in your scene.");
			}
		}
	
		return instance;
	}
	
		
	
	
	
	void Awake () {
	}
	
	/// <summary>
	/// Uses top-down GUI coordinates inside the frame, which is why OnGUI flips mY before testing
	/// it.
	/// </summary>
	Rect creditsRect = new Rect(234,445,335,95);
	
	void Start () {
		StartCoroutine(checkLoad());
	}
	
	/// <summary>
	/// Polls once per frame until the menu level is streamable, then starts the menu.
	/// </summary>
	public IEnumerator checkLoad()
	{
		while (!Application.CanStreamedLevelBeLoaded(ApplicationLevels.MAIN_MENU))
		{
			yield return null;
		}
		
		Debug.Log("IS LEVEL LOADED: "+Application.GetStreamProgressForLevel(ApplicationLevels.MAIN_MENU));
		StartMainMenu();
		
	}
	
	/// <summary>
	/// settingsPanel.init runs on both branches.
	/// </summary>
	public void StartMainMenu()
	{
		
		GameEngine.GAME_STATE = GameEngine.GAME_STATE_MAIN_MENU;
		
		DataManager.initialize();
		if (PANEL_ON_START.Length > 0)
		{
			loadNewPanel(PANEL_ON_START);
			PANEL_ON_START = string.Empty;
			// A missing "music" key reads as 0, so music plays only when the preference is
			// explicitly 1.
			if (PlayerPrefs.GetInt("music") == 1)
				StartCoroutine(playOneSong());
		}
		else
		{
			gameDemoVideo.StartCoroutine(gameDemoVideo.StartVideo());
		}
		
		settingsPanel.init();
	}
	
	string musicPath = "Music/";
	SourceAudio currentMusic;
	
	public float maxVolume = 0.5f;
	
	/// <summary>
	/// Does nothing if a track is already playing. rolloffFactor 0 keeps the distance from the
	/// listener from lowering the volume. It waits until the clip is ready, assigns it, and fades
	/// it in.
	/// </summary>
	public IEnumerator playOneSong()
	{
		if (currentMusic!=null && currentMusic.gameObject.audio.isPlaying)
			yield break;
		var file = "MenuMusic";
		currentMusic = new SourceAudio(file, false, true, true, true);
		
		currentMusic.gameObject.audio.loop = true;
		currentMusic.gameObject.audio.rolloffFactor = 0;
		currentMusic.gameObject.audio.volume = maxVolume;
		currentMusic.gameObject.audio.maxVolume = maxVolume;
		
		Debug.Log("=============== loading audio Resource: " + file);
		// In the editor the clip comes from a fixed remote base; in a build the empty prefix
		// leaves a relative path.
		var url = Application.isEditor ? "http://www.studio-host.example/iphone/games/TrenchRun/web/" : "";
		WWW currentLoading = new WWW(url + "audio/music/"+file+".ogg");
		while (!currentLoading.audioClip.isReadyToPlay) 
		{
			yield return null;
		}
		AudioClip track = currentLoading.audioClip; 
		Debug.Log ("=============== audio Resource null ? " + (track == null));
		currentMusic.gameObject.audio.clip = track;
		Debug.Log(" ============== Fade in music");
		StartCoroutine(fadeIn());		
	}
	
	
	
	/// <summary>
	/// Limits the click sound to once per 0.25 s; OnGUI also clears it on mouse release.
	/// </summary>
	bool isPlayingUIButton = false;
	
	/// <summary>
	/// Skipped while the clip is still playing, while throttled, without window focus, or when
	/// muted.
	/// </summary>
	public IEnumerator playUIButton()
	{
		Debug.Log("PLAY UI BUTTON SOUND CALLED");
		if (uiClick.isPlaying)
			yield break;
		if (isPlayingUIButton || !ScreenInfo.windowInFocus || SoundEngine.isMuted)
			yield break;
		uiClick.Play();
		isPlayingUIButton = true;	
		yield return new WaitForSeconds(0.25f);
		isPlayingUIButton = false;		
	}
	
	/// <summary>
	/// Ignores a request for the current panel, one made during a transition, or one made without
	/// focus. The iPhone key only calls the page's "loadLink" function and never becomes
	/// CURRENT_PANEL.
	/// </summary>
	private void loadNewPanel(string panel)
	{
		if (panel == CURRENT_PANEL || isTransitioning || !ScreenInfo.windowInFocus)
			return;
		
		
		if (panel == PANEL_IPHONE)
		{
			Application.ExternalCall("loadLink", "http://itunes.apple.com/us/app/star-wars-trench-run/id335685707?mt=8");
		}
		else
		{
		
			// The first real panel cancels the demo video and brings up the background.
			if (!gameDemoVideo.didCancel)
			{
				gameDemoVideo.didCancel=true;
				background.StartCoroutine(background.show());
			}
			
			
			if (!overlay.showing)
				overlay.StartCoroutine(overlay.show());
			
			// With a panel showing, the new key is only recorded; it is shown later by
			// handleHideComplete.
			if (CURRENT_PANEL.Length > 0)
			{
				hideCurrentPanel(CURRENT_PANEL);
				CURRENT_PANEL = panel;
				doLoadNewPanel = true;
			}
			else
			{
				CURRENT_PANEL = panel;
				showPanel(panel);
			}
			
			isTransitioning = true;
	
		}
		
	}
	
	
	/// <summary>
	/// Does nothing unless a swap is pending and CURRENT_PANEL is non-empty.
	/// </summary>
	public void handleHideComplete()
	{
		if (CURRENT_PANEL.Length>0)
		{
			if (doLoadNewPanel)
			{
				doLoadNewPanel = false;
				showPanel(CURRENT_PANEL);
			}
		}
	}
	
	/// <summary>
	/// Reopens loadNewPanel for the next request.
	/// </summary>
	public void handleShowComplete()
	{
		isTransitioning = false;
	}
	
	/// <summary>
	/// A key that matches no case shows nothing.
	/// </summary>
	private void showPanel(string panel)
	{
		switch(panel)
		{
			case "panelPlayNow" : 
				playNowPanel.StartCoroutine(playNowPanel.show());
				break;
				
			case "panelInstructions" : 
				instructionsPanel.StartCoroutine(instructionsPanel.show());
				break;
				
			case "panelSettings" : 
				settingsPanel.StartCoroutine(settingsPanel.show());
				break;
				
			case "panelIphone" : 
				iphonePanel.StartCoroutine(iphonePanel.show());
				break;
				
			case "panelLeaderboard" : 
				leaderboardPanel.StartCoroutine(leaderboardPanel.show());
				break;
									
			case "panelCredits" : 
				credits.StartCoroutine(credits.show());
				break;

			
			
		}
	}
	
	private void hideCurrentPanel(string panel)
	{
		switch(panel)
		{
			case "panelPlayNow" : 
				playNowPanel.StartCoroutine(playNowPanel.hide());
				break;
				
			case "panelInstructions" : 
				instructionsPanel.StartCoroutine(instructionsPanel.hide());
				break; 
				
			case "panelSettings" : 
				settingsPanel.StartCoroutine(settingsPanel.hide());
				break;	
				
			case "panelIphone" : 
				iphonePanel.StartCoroutine(iphonePanel.hide());
				break;
				
			case "panelLeaderboard" : 
				leaderboardPanel.StartCoroutine(leaderboardPanel.hide());
				break;	
				
			case "panelCredits" : 
				credits.StartCoroutine(credits.hide());
				break;	

			
		}
	}
	
	
	/// <summary>
	/// Ignored once a fade-out or loading is under way. It reads difficulty and startingLevel from
	/// PlayerPrefs, maps them to a scene index, and then lets OnGUI drive the fade and load.
	/// </summary>
	public void startGamePlay()
	{
		if (doFadeOut || showLoading)
			return;
			
		CURRENT_PANEL = string.Empty;
		
		SettingsDelegate.difficulty = PlayerPrefs.GetInt("difficulty");
		SettingsDelegate.gameLevel = PlayerPrefs.GetInt("startingLevel");
		scene = LevelManager.getApplicationLevelForGameLevel();
		Debug.Log("MAIN MENU: difficulty: "+SettingsDelegate.difficulty+", startingLevel: "+SettingsDelegate.gameLevel+", Scene to load: "+scene);
		
		doFadeOut = true;
		isLoadingLevel=false;
		background.StartCoroutine(background.hide());
		overlay.StartCoroutine(overlay.hide());
		
	}
	
	/// <summary>
	/// OnGUI calls this on every pass at full alpha; the flag ensures the load starts only once.
	/// </summary>
	private void loadNextScene()
	{
		if (isLoadingLevel)
			return;
		
		Debug.Log("**************** loadNextScene: "+isLoadingLevel);
		isLoadingLevel = true;
		StartCoroutine(preloadLevel(scene));
			
	}
	
	/// <summary>
	/// Only starts when the track is silent and no fade is running. It raises the volume 0.01 every
	/// 0.015 s, so a maxVolume of 0.5 takes about 51 steps (roughly 0.8 s plus frame delays). The
	/// last step overshoots, and the volume is then clamped.
	/// </summary>
	public IEnumerator fadeIn()
	{
		if (!currentMusic.gameObject.audio.isPlaying && !fadingMusic)
		{
			fadingMusic=true;
			currentMusic.gameObject.audio.volume = 0;
			currentMusic.gameObject.audio.Play();
			while (currentMusic.gameObject.audio.isPlaying && currentMusic.gameObject.audio.volume <= maxVolume) 
			{
				
				currentMusic.gameObject.audio.volume = currentMusic.gameObject.audio.volume + 0.01f;
				
				yield return new WaitForSeconds(0.015f);
			}
			currentMusic.gameObject.audio.volume = maxVolume;
			fadingMusic=false;
		}
	}
	
	/// <summary>
	/// currentMusic must already be set by playOneSong. It lowers the volume 0.01 every 0.025 s, so
	/// 0.5 takes about 49 steps (roughly 1.2 s), then stops the track and drops the clip.
	/// </summary>
	public IEnumerator fadeOut()
	{
		if (!fadingMusic)
		{
			Debug.Log("-------------FADE OUT");
			fadingMusic = true;
			while (currentMusic.gameObject.audio.isPlaying && currentMusic.gameObject.audio.volume > 0.01f) 
			{
				currentMusic.gameObject.audio.volume = currentMusic.gameObject.audio.volume - 0.01f;
				
				yield return new WaitForSeconds(0.025f);
			}
			currentMusic.gameObject.audio.volume = 0;
			currentMusic.gameObject.audio.Stop();
			currentMusic.gameObject.audio.clip = null;
			fadingMusic = false;
		}	
	
	}
	

	/// <summary>
	/// Loads at once if the level is streamed in; otherwise it polls every 0.015 s and then loads.
	/// </summary>
	public IEnumerator preloadLevel(int level)
	{
		
		Debug.Log("preloadLevel: "+level +", level: "+level+ ", can level be loaded: "+Application.CanStreamedLevelBeLoaded(level));
		if (Application.CanStreamedLevelBeLoaded(level))
		{
			Application.LoadLevel(level);
		}
		else
		{
			while (!Application.CanStreamedLevelBeLoaded(level))
			{
				yield return new WaitForSeconds(0.015f);
			}
			Application.LoadLevel(level);
		}
			
	}
	
	
	
	/// <summary>
	/// level must be a boxed int, or the casts throw.
	/// </summary>
	IEnumerator loadAsyncLevel(object level) 
	{ 
		
		string lvl = ApplicationLevels.getLevelName((int)level);
		
		Debug.Log("Load via async: "+lvl);
		AsyncOperation theAsync = Application.LoadLevelAsync(lvl); 
		yield return theAsync;
		
		Application.LoadLevel ((int)level); 
	} 
	
	/// <summary>
	/// Shared by fadeIn and fadeOut, so a fade requested while another runs is dropped.
	/// </summary>
	public bool fadingMusic;
	
	
	
	/// <summary>
	/// Unity calls this several times per frame (once per GUI event), and each call steps the Lerp.
	/// With factor deltaTime*8 at 60 fps (about 0.133 per call), alpha goes from 0 to 0.99 in about
	/// 33 calls.
	/// </summary>
	public void OnGUI () {
		if (Application.CanStreamedLevelBeLoaded(ApplicationLevels.MAIN_MENU))
		{	
			GUI.depth = 1;
			Color guiColor = GUI.color;
			guiColor.a = alpha;
			GUI.color = guiColor;
			GUI.BeginGroup (new Rect (Screen.width * 0.5f - 405, Screen.height * 0.5f - 270, 810, 540));
			
			
			// The loading screen fades up and, at 0.99, snaps to 1 and loads the scene; buttons
			// are not processed here.
			if (showLoading)
			{
	
				
				GUI.DrawTexture( new Rect(0,0,sw,sh), loadingTexture);	

				alpha = Mathf.Lerp(alpha,1,Time.deltaTime*8);

				if (alpha>=0.99f)
				{
					alpha=1;
					loadNextScene();
				}
			}
			else
			{
			
				if (doFadeOut)
				{
					//Start fade out
					alpha = Mathf.Lerp(alpha,0,Time.deltaTime*8);
					if (alpha <= 0.01f)
					{
						alpha=0;
						doFadeOut = false;
						showLoading=true;
					}
				}
				else if (alpha<1 && !doFadeOut)
				{
					alpha = Mathf.Lerp(alpha,1,Time.deltaTime*8);
					if (alpha>=0.99f)
						alpha=1;
				}
				
				if (Input.GetMouseButtonDown(0) && ScreenInfo.windowInFocus)
				{
					isMouseDown = true;
				}
				else if (Input.GetMouseButtonUp(0) || !ScreenInfo.windowInFocus)
				{
					// Losing focus clears the press without flagging a release, so a drag out of
					// the window fires nothing.
					if (ScreenInfo.windowInFocus && isMouseDown)
						isMouseReleased = true;
					
					isPlayingUIButton = false;
					isMouseDown = false;	
				}
				
				
				
				
				// Input.mousePosition counts y from the bottom, so large mY is near the top of the
				// frame. Instructions, Play Now and Leaderboard sit in the top strip; iPhone and
				// Settings sit in the bottom 60 px. On a 1024x768 screen, a mouse at (512,620)
				// gives mX 405 and mY 506, which lands on Play Now.
				float mX = Input.mousePosition.x - (Screen.width * 0.5f - 405);
				float mY = Input.mousePosition.y - (Screen.height * 0.5f - 270);
				
				//INSTRUCTIONS
				if (mX<282 && mX>0 && mY>sh-60 && mY<sh)
				{
					// Held shows the down texture, a release fires the action, and anything else
					// shows the up texture.
					if (isMouseDown)
					{
						instructionsDown.enabled=true;
						instructionsUp.enabled=false;
					}
					else if (isMouseReleased)
					{
						isMouseReleased=false;
						loadNewPanel(PANEL_INSTRUCTIONS);
						StartCoroutine(playUIButton());
						instructionsDown.enabled=false;
						instructionsUp.enabled=true;
					}
					else
					{
						instructionsDown.enabled=false;
						instructionsUp.enabled=true;
					}
				}
				else
				{
					instructionsDown.enabled=false;
					instructionsUp.enabled=true;
				}
				
				//LEADERBOARD
				if (mX>525 && mX<sw && mY > sh-60 && mY < sh)
				{
					if (isMouseDown)
					{
						leaderboardDown.enabled=true;
						leaderboardUp.enabled=false;
					}
					else if (isMouseReleased)
					{
						isMouseReleased=false;
						// Sets the view before loading, so the panel opens on the mission
						// leaderboard.
						Leaderboard.currentView=Leaderboard.VIEW_LEADERBOARD_MISSION;
						loadNewPanel(PANEL_LEADERBOARD);
						StartCoroutine(playUIButton());
						leaderboardDown.enabled=false;
						leaderboardUp.enabled=true;
					}
					else
					{
						leaderboardDown.enabled=false;
						leaderboardUp.enabled=true;
					}
				}
				else
				{
					leaderboardDown.enabled=false;
					leaderboardUp.enabled=true;
				}
				
				//PLAY NOW
				if (mX>282 && mX<282+243 && mY > sh-7-87 && mY < sh)
				{
					if (isMouseDown)
					{
						playNowDown.enabled=true;
						playNowUp.enabled=false;
					}
					else if (isMouseReleased)
					{
						isMouseReleased=false;
						loadNewPanel(PANEL_PLAY_NOW);
						StartCoroutine(playUIButton());
						playNowDown.enabled=false;
						playNowUp.enabled=true;
					}
					else
					{
						playNowDown.enabled=false;
						playNowUp.enabled=true;
					}
				}
				else
				{
					playNowDown.enabled=false;
					playNowUp.enabled=true;
				}
				
				//IPHONE
				if (mX<282 && mX>0 && mY<60 && mY>0)
				{
					if (isMouseDown)
					{
						iPhoneDown.enabled=true;
						iPhoneUp.enabled=false;
					}
					else if (isMouseReleased)
					{
						isMouseReleased=false;
						loadNewPanel(PANEL_IPHONE);
						StartCoroutine(playUIButton());
						// Also turns off the full-screen preference and updates the settings
						// selection to match.
						PlayerPrefs.SetInt("fullScreen", 0);
						Settings.getInstance().updateFullScreenSelection(0);
						iPhoneDown.enabled=false;
						iPhoneUp.enabled=true;
					}
					else
					{
						iPhoneDown.enabled=false;
						iPhoneUp.enabled=true;
					}
				}
				else
				{
					iPhoneDown.enabled=false;
					iPhoneUp.enabled=true;
				}
				
				//SETTINGS
				if (mX>525 && mX<sw && mY < 60 && mY>0)
				{
					if (isMouseDown)
					{
						settingsDown.enabled=true;
						settingsUp.enabled=false;
					}
					else if (isMouseReleased)
					{
						isMouseReleased=false;
						loadNewPanel(PANEL_SETTINGS);
						StartCoroutine(playUIButton());
						settingsDown.enabled=false;
						settingsUp.enabled=true;
					}
					else
					{
						settingsDown.enabled=false;
						settingsUp.enabled=true;
					}
				}
				else
				{
					settingsDown.enabled=false;
					settingsUp.enabled=true;
				}
				
				// Converts to top-down for creditsRect, which covers the bottom 95 px from x 234
				// to 569. Where it overlaps iPhone or Settings, that button consumes the release
				// first, so credits does not open.
				mY = sh-mY;
				
				if (creditsRect.Contains(new Vector2(mX,mY)) && isMouseReleased)
				{
					Debug.Log("CREDITS CLICKED");
					isMouseReleased=false;
					loadNewPanel(PANEL_CREDITS);
					StartCoroutine(playUIButton());
				}
				
				
				// Keeps a release from lasting beyond this pass, even when it happened outside
				// every button.
				isMouseReleased = false;
			}
			
			GUI.EndGroup();		
			GUI.depth = 0;
		}
		
		
	}
	
	public AudioSource uiClick;
	
}
