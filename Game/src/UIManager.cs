/*
 * Runs the in-game overlay and input handling for a flight game. OnGUI draws a set of screens: the
 * pause menu (resume and exit hit areas, full-screen toggle, sensitivity slider), the sub-level
 * completion message, a score strip, and a fading level-complete image. doUpdate reads touches
 * from a connected iPhone device when there is one, and mouse and keyboard otherwise. It turns
 * them into laser firing, braking, cockpit or turret toggles and pause requests. Pause state lives
 * in GameEngine.GAME_STATE. pauseGame loads the menu textures and restores saved settings, and
 * unPauseGame drops them, so the menu drawing relies on pauseGame having run. Settings persist
 * through PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityServer.Devices;

[Serializable]
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Cached singleton, filled lazily by getInstance.
    /// </summary>
    private static UIManager instance;
    
    public GUISkin pauseButtonSkin;
    public GUISkin resumeButtonSkin;
    public GUISkin exitButtonSkin;
    public GUISkin infoSkin;
    public GUISkin scoreSkin;
    public GUISkin dfTimeSkin;
    public GUISkin dfScoreSkin;
    public GUISkin trScoreSkin;

    public Texture2D pauseTexture;

    /// <summary>
    /// Positions are in the centred 810x540 group's coordinates. resumeRect and exitRect serve only
    /// as hit areas tested against mx/my.
    /// </summary>
    public Rect pauseRect = new Rect(0, 0, 354, 315);
    public Rect resumeRect = new Rect(0, 0, 111, 26);
    public Rect exitRect = new Rect(0, 0, 111, 26);
    
    /// <summary>
    /// Group holding the two full-screen halves: on covers x 0 to 62 and off covers 63 to 124,
    /// filling the 125-wide group.
    /// </summary>
    public Rect fullScreen_btn_set_rect = new Rect(0, 0, 125, 29);
   	private Rect on_btn_rect 		= new Rect(0, 0, 63, 29);
   	private Rect off_btn_rect 		= new Rect(63, 0, 62, 29);
   	private Texture2D on_selected_img;
   	private Texture2D on_deselected_img;
   	private Texture2D off_selected_img;
   	private Texture2D off_deselected_img;

   	/// <summary>
   	/// Resource paths loaded by pauseGame and released by unPauseGame.
   	/// </summary>
   	private string on_selected_path 		= "bitmaps/GUI/settings_v2/on-btn-selected";
   	private string on_deselected_path		= "bitmaps/GUI/settings_v2/on-btn-deselected";
   	private string off_selected_path		= "bitmaps/GUI/settings_v2/off-btn-selected";
   	private string off_deselected_path		= "bitmaps/GUI/settings_v2/off-btn-deselected";
   	
   	public Texture2D missionLevelCompleteTexture;
   	public Texture2D exhaustPortLevelCompleteTexture;
   	
   	private Texture2D background;
   	public Rect sensitivityTitleRect = new Rect(0,0,125,10);
   	
   	public GUIQuadMgr gqm;
   	
   	public bool canToggleCockpit=true;

	public string arcadeSubLevelCompletionMessage = "Level Complete";
	
	private int pbtnWidth = 78;
	private int pbtnHeight = 28;

	/// <summary>
	/// Size of the centred sub-level message button: with the centre at (405, 270) it sits at x
	/// 280, y 195.
	/// </summary>
	private int dgInfoWidth = 250;
	private int dgInfoHeight = 150;

	private float percent;

	private float trange;
	private float drange;
	
	/// <summary>
	/// Whole-number sensitivity level from 1 to 100. Start restores it from PlayerPrefs, defaulting
	/// to 50.
	/// </summary>
	private float sliderLevel;
	
	private int ffSensitivity;
	private int tfSensitivity;
	
	private XWingFlightControls xfc;
	private XwingManager xm;

	private SoundEngine sfx;

	private LaserManager laserMgr;
	
	private GameEngine gameEngine;
    private DogFightGameManager dfgm;
    private TieFlightManager tfm;
    private Radar radar;
	
	
    /// <summary>
    /// Vertical and horizontal offsets applied to the slider's labels and bar.
    /// </summary>
    public int topBuffer = 0;
	private int leftBuffer = 165;

	private Texture2D sliderBGGray;

	/// <summary>
	/// 0 means windowed and 1 means full screen. drawFullScreen saves and applies the setting only
	/// when these two differ.
	/// </summary>
	private int currentFullScreen = 0;
	private int fullScreenSelection = 0;
	/// <summary>
	/// Hit areas in the 810x540 group space, compared against mx/my.
	/// </summary>
	public Rect fullScreenOnRect = new Rect(220,201,61,26);
	public Rect fullScreenOffRect = new Rect(283,201,61,26);
	
	
	private Texture2D rectTest;
	
	
	/// <summary>
	/// Keys accepted by showCockpit and hideCockpit. Any other string does nothing.
	/// </summary>
	public static string COCKPIT_XWING = "cockpitXwing";
	public static string COCKPIT_DARTH = "cockpitDarth";
	private bool isShowingMissionLevelComplete = false;
	
	private Texture2D levelTextureToShow;
	
	
	/// <summary>
	/// Alpha of the level-complete image. It is set to 1 when shown and fades towards 0.
	/// </summary>
	private float mlca = 0;
	/// <summary>
	/// Real time, which is unaffected by Time.timeScale.
	/// </summary>
	private float startTime;
	
	/// <summary>
	/// Scratch values for building the score strip, reset at the start of each HUD pass.
	/// </summary>
	private string displayStr;
	private int strLen;
	private int i = 0;

	
	/// <summary>
	/// Mouse position in the centred group's space, with y counted downwards from the group's top.
	/// </summary>
	private float mx;
	private float my;
	
	/// <summary>
	/// A press sets isMouseDown; a focused release then sets isMouseReleased, which acts as a
	/// one-shot click for the menu hit tests.
	/// </summary>
	private bool isMouseDown = false;
	private bool isMouseReleased = false;
	
	private bool canFireLasers = true;
	
	private bool canPauseGame = true;
	
	private iPhoneTouch evt;
	
	private float xpos;
	private float ypos;
	
	private int phase;
	
	private bool applyBrakes = false;

	
	/// <summary>
	/// The first call, or a call after the cached object is destroyed, searches the scene with
	/// FindObjectOfType. If none is found it logs an error and returns null.
	/// </summary>
	public static UIManager getInstance()
	{
		if (!instance)
		{
			instance = (UIManager) FindObjectOfType(typeof(UIManager));
			if (!instance)
				Debug.LogError("There needs to be one active UIManager script on a GameObject in your scene.");
		}
		
		return instance;
	}
	
	/// <summary>
	/// Returns the current screen width and height.
	/// </summary>
	public static Vector2 getScreenSize()
	{
		if(Application.isEditor)
			return new Vector2(Screen.width, Screen.height);
		else
			return new Vector2(Screen.width, Screen.height);
	}
	
	/// <summary>
	/// Set once a click or touch has turned firing on, so that a later touch in the same frame does
	/// not switch it back off.
	/// </summary>
	private bool hasSetLaserFire = false;

    public UnityServer.Devices.iPhone iPhoneInput;
    
    /// <summary>
    /// Remembers whether the previous updateTouches call had a device, so that firing is switched
    /// off once when the device disappears.
    /// </summary>
    private bool hadPhone = false;
    
    
	public void Start(){
		// The first iPhone device found is taken as input. doUpdate below replaces this with
		// ObtaNoDetection.iphone.
		if(DeviceStore.GetInstance().GetDevicesOfType(UnityServer.DeviceType.iPhone).Length > 0)
			iPhoneInput = (UnityServer.Devices.iPhone) DeviceStore.GetInstance().GetDevicesOfType(UnityServer.DeviceType.iPhone)[0];

		xfc = XWingFlightControls.getInstance();
		xm = XwingManager.getInstance();
		
		sfx = SoundEngine.getInstance();
		
		laserMgr = LaserManager.getInstance();
		
		gameEngine = GameEngine.getInstance();
		
		
		// The tie and dog-fight managers are fetched only on these levels. Otherwise tfm and dfgm
		// stay null and the HUD leaves their columns out.
		if(SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT || SettingsDelegate.gameLevel == GameLevels.DOG_FIGHT_ARCADE || SettingsDelegate.gameLevel == GameLevels.ESCAPE){
			tfm = TieFlightManager.getInstance();
			dfgm = DogFightGameManager.getInstance();
			radar = Radar.getInstance();
		}
			
		
		if(PlayerPrefs.HasKey("sensitivityLevel"))
			sliderLevel = PlayerPrefs.GetFloat("sensitivityLevel");
		else
			sliderLevel = 50;
			
		
		// Radar is taken on any level where one exists, because OnGUI draws it through this field.
		if(Radar.getInstance())
			radar = Radar.getInstance();
			
		
		doUpdate();
		
		
	}
	
	/// <summary>
	/// The Darth cockpit hides a visible X-wing cockpit first, so that only one is shown.
	/// </summary>
	public void showCockpit(string cockpit){
		if(cockpit == COCKPIT_XWING){
			XwingCockpit.getInstance().showCockpit(true);
		}
		else if(cockpit == COCKPIT_DARTH){
			if(XwingCockpit.getInstance().doShowCockpit)
				XwingCockpit.getInstance().showCockpit(false);
			
			DarthCockpit.getInstance().showCockpit(true);
		}
	}
	
	public void hideCockpit(string cockpit){
		if(cockpit == COCKPIT_XWING){
			XwingCockpit.getInstance().showCockpit(false);
		}
		else if(cockpit == COCKPIT_DARTH){
			DarthCockpit.getInstance().showCockpit(false);
		}
	}
	
	/// <summary>
	/// Creates a child of gqm on layer 16 carrying a GUIQuadObjDynamic that points back at gqm. gqm
	/// must be assigned before this is called.
	/// </summary>
	public GUIQuadObjDynamic addGUIObject(){
		GameObject go = new GameObject();
		
		go.transform.parent = gqm.transform;
		
		go.layer = 16;
		
		go.name = "GUIQuadObj";
		
		GUIQuadObjDynamic gobj = (GUIQuadObjDynamic)go.AddComponent("GUIQuadObjDynamic");
		
		gobj.pGUIQuadMgr = gqm;
		
		return gobj;
	}

	/// <summary>
	/// didQuit is set before unpausing, so updateTouches stops treating touches as gameplay.
	/// GameEngine then runs the game-over sequence with false.
	/// </summary>
	public void handleQuit(){
		Debug.Log("::::::::::::::: DID QUIT GAME");
		
		GameEngine.didQuit = true;
		
		unPauseGame();
		
		GameEngine.getInstance().StartCoroutine(GameEngine.getInstance().handleMissionGameOver(false));
	}


	/// <summary>
	/// Maps the 1 to 100 level linearly onto each sensitivity range. For example, with a minimum of
	/// 10 and a maximum of 30, level 50 gives percent 0.5 and 10 + 20 × 0.5 = 20.
	/// </summary>
	private void drawSlider(){
	
		GUI.skin = infoSkin;
		
		GUI.DrawTexture(new Rect(0, 0, 810, 540), sliderBGGray);//main bg behind text

		GUI.Label(    new Rect(440-leftBuffer,303+ topBuffer,10,26), "1");
		GUI.Label(    new Rect(455+237+10-leftBuffer,303+ topBuffer,40,26), "100");

		// Floor keeps the level whole, so a change is detected only on whole steps.
		sliderLevel = Mathf.Floor(GUI.HorizontalSlider(new Rect(455 - leftBuffer, 308+ topBuffer, 237, 26), sliderLevel, 1, 100));
		// The value label's x works out to 455 + 227.5 − 118.5 − 165 = 399.
		GUI.Label(    new Rect(455 + (455*.5f) - (237*.5f) -leftBuffer, 328 + topBuffer, 40, 26), sliderLevel.ToString());
		
		percent = sliderLevel/100;
		
		trange = Settings.MAX_TRENCH_SENSITIVITY-Settings.MIN_TRENCH_SENSITIVITY;
		tfSensitivity = Mathf.FloorToInt(Settings.MIN_TRENCH_SENSITIVITY + (trange*percent));
		
		drange = Settings.MAX_DOG_FIGHT_SENSITIVITY-Settings.MIN_DOG_FIGHT_SENSITIVITY;
		ffSensitivity = Mathf.FloorToInt(Settings.MIN_DOG_FIGHT_SENSITIVITY + (drange*percent));
		
		
		// Values are written only when the level differs from the one recorded last pass, so
		// PlayerPrefs is not rewritten on every OnGUI call.
		if(Settings.currentLevelValue != sliderLevel){
			
			XWingSettings.getInstance().freeFlightSensitivity = ffSensitivity;
			XWingSettings.getInstance().trenchSensitivity = tfSensitivity;
			
			xfc.sensitivity = tfSensitivity;
			xfc.freeFlight_sensitivity = ffSensitivity;
			
			PlayerPrefs.SetFloat("trenchSensitivity",tfSensitivity);
			PlayerPrefs.SetFloat("freeFlightSensitivity",ffSensitivity);
			
			Debug.Log("Setting Level: " + sliderLevel +  ", ffSensitivity: " + ffSensitivity + ", drange: " + drange + ", percent: " +  percent);
			
			PlayerPrefs.SetFloat("sensitivityLevel",sliderLevel);
			
		}
		
		// pauseGame seeds sliderLevel from this value, so reopening the menu causes no write.
		Settings.currentLevelValue = sliderLevel;


	}
	
	/// <summary>
	/// Setting both fields means drawFullScreen sees no change, so it neither saves nor switches
	/// for this value.
	/// </summary>
	public void updateFullScreenSelection(int value){
		fullScreenSelection = value;
		currentFullScreen = fullScreenSelection;
		
		if(SettingsManager.getInstance() != null)
			SettingsManager.getInstance().goFullScreen = (fullScreenSelection != 0);
	}
	
	/// <summary>
	/// A click on either half selects 1 or 0, except when ScreenInfo.isIE8Win7, where an alert
	/// dialog is shown instead. Clearing isMouseReleased consumes the click.
	/// </summary>
	private void drawFullScreen(){
		
		if(fullScreenOnRect.Contains(new Vector2(mx, my))){//Screen on
			if(isMouseReleased){
				if(ScreenInfo.isIE8Win7){
					DialogManager.getInstance().StartCoroutine(DialogManager.getInstance().showDialog(DialogManager.ALERT_IE8, true));
				}
				else{
					fullScreenSelection = 1;
					isMouseReleased = false;
				}
			}
		}
		else if(fullScreenOffRect.Contains(new Vector2(mx, my))){
			if(isMouseReleased){
				if(ScreenInfo.isIE8Win7){
					DialogManager.getInstance().StartCoroutine(DialogManager.getInstance().showDialog(DialogManager.ALERT_IE8, true));
				}
				else{
					fullScreenSelection = 0;
					isMouseReleased = false;
				}
			}
		}
		
		GUI.BeginGroup(fullScreen_btn_set_rect);
		
		// Draws the selected graphic for the chosen half. A value other than 0 or 1 draws neither
		// half.
		switch(fullScreenSelection){
			case 0:
				GUI.DrawTexture(on_btn_rect, on_deselected_img);
				GUI.DrawTexture(off_btn_rect, off_selected_img);
				break;
			case 1:
				GUI.DrawTexture(on_btn_rect, on_selected_img);
				GUI.DrawTexture(off_btn_rect, off_deselected_img);
				break;
		}
		
		GUI.EndGroup();
		
		// On a change the choice is always saved, but the screen switch is requested only when a
		// SettingsManager exists.
		if(currentFullScreen != fullScreenSelection){
			PlayerPrefs.SetInt("fullScreen", fullScreenSelection);

			if(SettingsManager.getInstance() != null)
				ScreenInfo.getInstance().StartCoroutine(ScreenInfo.getInstance().setFullScreen(fullScreenSelection != 0));	
		}
			
		
		currentFullScreen = fullScreenSelection;
		
	}
	
	
	public void handleLevelChange(int previousLevel){
		
		// Only the SHOW_MISSION_LEVEL_COMPLETE section starts the level-complete image; the alpha
		// is 1 and the timer starts now.
		if(TrenchContainerSettings.currentSection == TrenchContainerSettings.SHOW_MISSION_LEVEL_COMPLETE){
			levelTextureToShow = missionLevelCompleteTexture;
			isShowingMissionLevelComplete = true;
			mlca = 1;
			startTime = Time.realtimeSinceStartup;
		}

	}
	
	/// <summary>
	/// Waits half a second of scaled game time, then shows the exhaust-port image the same way
	/// handleLevelChange does.
	/// </summary>
	public IEnumerator showExhaustPortTip(){
		
		yield return new WaitForSeconds(.5f);
		
		levelTextureToShow = exhaustPortLevelCompleteTexture;
		isShowingMissionLevelComplete = true;
		mlca = 1;
		startTime = Time.realtimeSinceStartup;
	}
	
	private void showMissionLevelComplete(){
		
		// The image stays fully opaque for the first real second. After that the alpha drops by
		// 0.01 per call, so it takes about 98 calls to go from 1 to 0.02, where the image is
		// hidden and reset.
		if(Time.realtimeSinceStartup - startTime > 1){
			
			mlca -= .01f;
			
			if(mlca <= 0.02f){
				isShowingMissionLevelComplete = false;
				mlca = 0;
			}
		}
		
		
		// A missing texture logs a warning on every call, but the fade still runs to the end.
		if(!levelTextureToShow){
			Debug.LogWarning("UIManager tried to show a level completion sign, but the texture was not set: " + GameLevels.currentLevel);
		}
		else{
			Color c = GUI.color;
			c.a = mlca;
			
			GUI.color = c;
			// Centres an 810x540 group. On a 1024x768 screen its origin is at (107, 114).
			GUI.BeginGroup(new Rect((Screen.width*.5f) -(810*.5f), (Screen.height*.5f) -(540*.5f) - 0, 810, 540));
			
				GUI.DrawTexture(new Rect(0, 0, 810, 540), levelTextureToShow);
			
			GUI.EndGroup();
		}
	}
	
	
	
	
	public void OnGUI(){		
		
		
		GUI.skin = infoSkin;
		
	
		if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_PAUSED){
			
			GUI.DrawTexture(new Rect(0, 0, ScreenInfo.width, ScreenInfo.height), background);	
			
			GUI.BeginGroup(new Rect((Screen.width*.5f) -(810*.5f), (Screen.height*.5f) -(540*.5f) - 0, 810, 540));
				
			// A press counts only while the window has focus. A release or loss of focus ends it,
			// but only a focused release produces a click, so switching away does not click.
			if(Input.GetMouseButtonDown(0) && ScreenInfo.windowInFocus){
				isMouseDown = true;
			}
			else if(Input.GetMouseButtonUp(0) || ScreenInfo.windowInFocus == false){
				

				if(ScreenInfo.windowInFocus && isMouseDown)
					isMouseReleased = true;

				isMouseDown = false;
			}
			
			// During a modal alert the mouse is moved far off, so no menu area can be hit.
			if(!DialogManager.isShowingModalAlert){
				// Input.mousePosition starts at the bottom-left. For example, on a 1024x768 screen
				// a mouse at (300, 500) gives mx = 300 − 107 = 193 and my = 540 − (500 − 114) =
				// 154.
				mx = Input.mousePosition.x - ((Screen.width*.5f) -(810*.5f));
				my = 540 - (Input.mousePosition.y - ((Screen.height*.5f) -(540*.5f)));	
			}
			else{
				mx = -10000;
				my = -10000;
			}

						
			
			GUI.DrawTexture(pauseRect, pauseTexture);	
			
	
			// Resume is tested first. Exit also answers to the E or X key released anywhere.
			if(resumeRect.Contains(new Vector2(mx, my))){
				if(isMouseReleased){
					unPauseGame();
					isMouseReleased = false;
				}
			}
			else if(exitRect.Contains(new Vector2(mx, my)) || Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.X)){
				if(isMouseReleased || Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.X)){
					if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_GAME_OVER)//In case defeat screen has shown, don't let pause overlay quit the game
						return;
					 
					handleQuit();
					isMouseReleased = false;
				}
			}
			
			
			drawFullScreen();
			
			drawSlider();
			
			GUI.EndGroup();
			
			
			// Clears any click that no area used, so it cannot carry over to the next frame.
			isMouseReleased = false;

		}

		if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_SUB_LEVEL_PAUSE){
			
			GUI.skin = scoreSkin;
			GUI.BeginGroup(new Rect((Screen.width*.5f) -(810*.5f), (Screen.height*.5f) -(540*.5f) - 0, 810, 540));
			
			// Shows the completion message as a centred button; clicking it does nothing.
			if(GUI.Button(new Rect(405 - dgInfoWidth*.5f, 270 - dgInfoHeight*.5f, dgInfoWidth, dgInfoHeight), arcadeSubLevelCompletionMessage))
			{
	
			}
			GUI.EndGroup();
		}
		
		
		// The HUD shows while playing and while either kind of pause is up.
		if((GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING || GameEngine.GAME_STATE == GameEngine.GAME_STATE_SUB_LEVEL_PAUSE || GameEngine.GAME_STATE == GameEngine.GAME_STATE_PAUSED)){

			displayStr = string.Empty;
			strLen = 0;
			i = 0;
			
			
			if(GameLevels.currentLevel != GameLevels.TRENCH_RUN_ARCADE && radar)
				radar.doOnGUI();
			
			
			// An 810-wide group anchored to the screen's right edge.
			GUI.BeginGroup(new Rect(Screen.width-810, 0, 810, 540));
		
			// Columns are made by padding with spaces up to fixed positions. Score "1,250" gets 7
			// spaces, so lives "3" sits at index 12. A one-digit tie count gets 18 − 13 + 1 = 6
			// spaces, and the time then follows 5 more. Negative padding adds nothing.
			if(GameLevels.currentLevel == GameLevels.DOG_FIGHT || GameLevels.currentLevel == GameLevels.DOG_FIGHT_ARCADE || GameLevels.currentLevel == GameLevels.ESCAPE){
				
				displayStr = ScoreManager.currentScore.ToString("n0");
				
				// With no lives left the lives column is left out, and later columns pad from the
				// shorter string.
				if(xm != null && xm.xwingLives != 0){
					strLen = 12 - displayStr.Length;
					i = 0;
					for(;i<strLen;i++)
						displayStr += " ";
										
					displayStr += xm.xwingLives;
				}
				
				
				if(tfm != null){
					strLen = 18 - displayStr.Length + ((tfm.getTieCount().ToString().Length == 2) ? 0 : 1);

					
					i = 0;
					for(;i<strLen;i++)
						displayStr += " ";
					
					displayStr += tfm.getTieCount();
				}
				
				if(dfgm != null){
					strLen = 25 - displayStr.Length;
					i = 0;
					for(;i<strLen;i++)
						displayStr += " ";
					
					displayStr += dfgm.timeToShow;
				}
				
				GUI.skin = dfScoreSkin;
				GUI.Label(    new Rect(811-288, 8, 288, 35), displayStr);
			}
			else{
				displayStr = ScoreManager.currentScore.ToString("n0");
				// Distance is shown as a whole number, its absolute value times 100 with an "m"
				// suffix.
				int dPos = Mathf.Abs(StateManager.courseListDistance*100);
				
				// Trench layout: distance starts at column 13 and lives at column 20.
				strLen = 13 - displayStr.Length;
				i = 0;
				for(;i<strLen;i++)
					displayStr += " ";
				
				displayStr += dPos + "m";
				
				if(xm != null && xm.xwingLives != 0){
					strLen = 20 - displayStr.Length;
					i = 0;
					for(;i<strLen;i++)
						displayStr += " ";
					
					displayStr += xm.xwingLives;
				}
				
				
				GUI.skin = trScoreSkin;
				GUI.Label(    new Rect(811-237, 8, 237, 35), displayStr);
			}
			
			
			GUI.EndGroup();
			
			

			// The fade advances only while playing, so a pause freezes it.
			if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING && isShowingMissionLevelComplete)
				showMissionLevelComplete();
			
			
		}
	}
		
	public void fireTemporaryLasers(){
		LaserManager.getInstance().fireNextCannon();
	}
	
	
	
	/// <summary>
	/// iPhoneInput is reassigned from ObtaNoDetection.iphone on every call. Touches are used when
	/// it is set, and mouse and keyboard otherwise. Both paths end in checkKeyboardControls.
	/// </summary>
	public void doUpdate(){
		iPhoneInput = ObtaNoDetection.iphone;
		
		if(iPhoneInput != null)
		  updateTouches();
		else
		  checkFiring();
	
	
	}
	
	private void checkFiring(){
		if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING){
			// Either mouse button starts firing unless the ship is dead or in transition.
			// Releasing either button stops it.
			if((Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) && !xm.isDead && !xfc.inTransition){
				laserMgr.setCanFire(true);

				hasSetLaserFire = true;
			}else if(Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)){
				laserMgr.setCanFire(false);

				hasSetLaserFire = false;
			}
		
			// Space holds the brakes, except on the exhaust-port level.
			if(!xm.isDead && !xfc.inTransition && GameLevels.currentLevel != GameLevels.EXHAUST_PORT){
				if(Input.GetKeyDown(KeyCode.Space)){
					applyBrakes = true;
					xm.switchBrakes(true);
				}
				else if(Input.GetKeyUp(KeyCode.Space)){
					applyBrakes = false;
					xm.switchBrakes(false);
				}
			}
		}
		
		checkKeyboardControls();
	}
	
	private void checkKeyboardControls(){
        
        // Keys are ignored while the controls display is showing.
        if (ControlsDisplay.doShowControls)
            return;
    
		// In the Falcon's turret mode C does nothing. On the escape level it flips the turret
		// between 0 and 1. Elsewhere it toggles the cockpit view.
		if(Input.GetKeyUp(KeyCode.C) && canToggleCockpit && !xfc.inTransition && xfc.canFireWeapons && !xfc.isDead){
			if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING || GameEngine.GAME_STATE == GameEngine.GAME_STATE_SUB_LEVEL_PAUSE){
				
				if(ShipModes.shipMode == ShipModes.SHIP_XWING_FALCON && xfc.turretMode){
				}
				else if(GameLevels.currentLevel == GameLevels.ESCAPE){
				
						Debug.Log("TURRET CLICKED");
					xfc.lastCannon = (xfc.lastCannon == 0) ? 1 : 0;
					xfc.StartCoroutine(xfc.setCurrentTurret(xfc.lastCannon));
				}else{
					xfc.setCockPitView(!XWingFlightControls.getInstance().cockpitView);
				}
			}
		}
        
        // && binds tighter than ||, so P pauses in any screen mode but Escape pauses only when not
        // in full screen.
        if (Input.GetKeyUp(KeyCode.P) || Input.GetKeyUp(KeyCode.Escape) && !Screen.fullScreen)
        {
            // Pausing is refused during sub-level pause, scene switches, trench loading, an
            // existing pause, or game over.
            if (GameEngine.GAME_STATE != GameEngine.GAME_STATE_SUB_LEVEL_PAUSE && GameEngine.GAME_STATE != GameEngine.GAME_STATE_SWITCHING_SCENES && GameEngine.GAME_STATE != GameEngine.GAME_STATE_LOADING_TRENCH && GameEngine.GAME_STATE != GameEngine.GAME_STATE_PAUSED && GameEngine.GAME_STATE != GameEngine.GAME_STATE_GAME_OVER)
				StartCoroutine(pauseGame());
        }
	}

	/// <summary>
	/// Drops the menu texture references; pauseGame loads them again next time. It then tells the
	/// engine to resume.
	/// </summary>
	public void unPauseGame(){
		background = null;
		
		sliderBGGray = null;
		
		on_selected_img = null;
		on_deselected_img = null;
		off_selected_img = null;
		off_deselected_img = null;
		
		canPauseGame = false;
		
		gameEngine.setPause(false);
	
	}
	
	/// <summary>
	/// Everything before the yield runs synchronously when started with StartCoroutine. The engine
	/// is paused first, then textures and saved settings are loaded.
	/// </summary>
	public IEnumerator pauseGame(){
		
		gameEngine.setPause(true);
		canPauseGame = false;
		
		
		background = Resources.Load("bitmaps/Buttons/background") as Texture2D;
		sliderBGGray = Resources.Load("bitmaps/Buttons/sliderBGGray") as Texture2D;
		
		
		on_selected_img 		= Resources.Load(on_selected_path) 			as Texture2D;
		on_deselected_img 		= Resources.Load(on_deselected_path) 		as Texture2D;
		off_selected_img 		= Resources.Load(off_selected_path) 		as Texture2D;
		off_deselected_img 		= Resources.Load(off_deselected_path) 		as Texture2D;
		
		rectTest = Resources.Load("bitmaps/GUI/rectTest") as Texture2D;
        
		// GetInt returns 0 for a missing key, so full screen defaults to off.
		fullScreenSelection = PlayerPrefs.GetInt("fullScreen");
		currentFullScreen = fullScreenSelection;
		
		
		Debug.Log("PAUSE GAME: " + Settings.currentLevelValue);
		
		sliderLevel = Settings.currentLevelValue;


		yield return null;
		
	}
	
	public void updateTouches(){
		if(!GameEngine.didQuit){//this is effectively "if playing the game"
			

			// Rear view is reset on every call.
			XWingFlightControls.rearView = false;

			
			if(iPhoneInput != null){
	
				// With no touches, firing stops and the brake flag is cleared before the keyboard
				// is checked.
				if(iPhoneInput.touchCount == 0){
					laserMgr.setCanFire(false);
					applyBrakes = false;
					
					checkKeyboardControls();
					return;
				}
	
				// Reset each frame, so only touches in this frame decide whether firing stays on.
				hasSetLaserFire = false;
				
				string evt_txt = "TOUCHES: ";
				for (int evtcnt=0;evtcnt<iPhoneInput.touches.Length;evtcnt++) {
					TouchState touchEvt = iPhoneInput.touches[evtcnt];
					
					evt_txt+=touchEvt.touchID+" "+touchEvt.phase+" "; }
				
				evt_txt += Time.time;
				
				foreach(TouchState touch in iPhoneInput.touches){
					xpos 	= touch.position.x;
					// ypos = 320 − touch y. Menu is xpos > 240 with ypos > 225. The cockpit toggle
					// is xpos ≤ 200 with ypos > 225. Fire is xpos ≥ 300 with ypos < 225. Brakes
					// are xpos < 180 with ypos < 225.
					ypos 	= ( 320 - touch.position.y );
					phase 	= (int)touch.phase;
					
					// Pause and resume act on the touch ending, so they fire once on release rather
					// than every frame the finger is down.
					if(xpos > 240 && ypos > 225 && phase == (int)TouchPhase.Ended){//Menu button
	
						if(GameEngine.GAME_STATE != GameEngine.GAME_STATE_SUB_LEVEL_PAUSE && GameEngine.GAME_STATE != GameEngine.GAME_STATE_SWITCHING_SCENES && GameEngine.GAME_STATE != GameEngine.GAME_STATE_LOADING_TRENCH && GameEngine.GAME_STATE != GameEngine.GAME_STATE_PAUSED && GameEngine.GAME_STATE != GameEngine.GAME_STATE_GAME_OVER) {
							Debug.Log("Pausing game because of a touch");
							
							StartCoroutine(pauseGame());
						}
						else 
							if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_PAUSED) {
								unPauseGame();
								Debug.Log("setting canpausegame true");
							}
					}
					
					
					
					
					
					if((GameEngine.GAME_STATE == GameEngine.GAME_STATE_SUB_LEVEL_PAUSE || GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING)){
						if(canToggleCockpit && !xfc.inTransition && xfc.canFireWeapons && !xfc.isDead && canToggleCockpit && xpos <= 200 && ypos > 225 && phase == (int)TouchPhase.Ended){
							if(ShipModes.shipMode == ShipModes.SHIP_XWING_FALCON && xfc.turretMode){
							}
							else if(GameLevels.currentLevel == GameLevels.ESCAPE){
				
								Debug.Log("TURRET CLICKED");
								xfc.lastCannon = (xfc.lastCannon == 0) ? 1 : 0;
								xfc.StartCoroutine(xfc.setCurrentTurret(xfc.lastCannon));
		
							}else{
								xfc.setCockPitView(!XWingFlightControls.getInstance().cockpitView);
							}
							// A touch used for the cockpit toggle is not also used for firing or
							// braking.
							continue;
						}
					}
					
					
					// Firing and brake touches apply only while playing and while
					// GameEngine.canTiesFly is set.
					if(GameEngine.GAME_STATE == GameEngine.GAME_STATE_PAUSED || GameEngine.GAME_STATE != GameEngine.GAME_STATE_IS_PLAYING || !GameEngine.canTiesFly) continue;
	
					
					
					
					if(xpos >=300 && ypos < 225){
						if(phase != (int)TouchPhase.Ended && !xm.isDead){
							laserMgr.setCanFire(true);
							
							hasSetLaserFire = true;
						}
						else if(phase == (int)TouchPhase.Ended || phase == (int)TouchPhase.Moved || xfc.inTransition){
							laserMgr.setCanFire(false);
						}
					}
					else{
						// A touch outside the fire zone stops firing, unless an earlier touch this
						// frame started it.
						if(xpos < 300 || ypos > 225){
							if(!hasSetLaserFire){
								laserMgr.setCanFire(false);
							}
						}
						
						if(GameLevels.currentLevel == GameLevels.EXHAUST_PORT)
							continue;
						
						if(xpos < 180 && ypos < 225){
							if(phase != (int)TouchPhase.Ended && !xm.isDead){
								xm.switchBrakes(true);
								applyBrakes = true;
							}
							else if(phase == (int)TouchPhase.Ended){
								applyBrakes = false;
								xm.switchBrakes(false);
							}
						}
					}
				}
				// Marks that a device was present, so its later loss stops firing once.
				hadPhone = true;
			}else{
				if(hadPhone)
					laserMgr.setCanFire(false);//Make sure laser is not stuck on when user unplugs iPhone
				
				hadPhone = false;
			}
		}

		checkKeyboardControls();
  }
  
	public void OnDeviceConnected(object device)
  {
    // doUpdate overwrites this on its next call.
    iPhoneInput = device as UnityServer.Devices.iPhone;
  }
  
  public void OnDeviceDisconnected(object device)
  {
    iPhoneInput = null;
  }	
}
