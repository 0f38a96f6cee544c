/*
 * Tracks the screen size and a virtual cursor position for the flight controls, and switches
 * between an 810x540 window and full screen. Start registers the instance and, through checkLoad,
 * waits until the current game level can be loaded; then init locks the cursor outside the main
 * menu and game over scenes. Each frame, Update refreshes the size, adds mouse deltas to the
 * static screenPosX and screenPosY, and clamps them to xMax and yMax, which updateScreenMax scales
 * up in full screen. toggleFullScreen and setWindowBlur store the choice in PlayerPrefs and run
 * setFullScreen, which polls until the mode changes and then recomputes the limits and the radar
 * rectangle.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScreenInfo : MonoBehaviour {

    /// <summary>
    /// Set in Start; until then getInstance searches the scene and, if nothing is found, logs an
    /// error and returns null.
    /// </summary>
    private static ScreenInfo instance;
    public static float width;
    public static float height;
    /// <summary>
    /// Half of width and height, refreshed together with them in updateScreenInfo.
    /// </summary>
    public static float swHalf;
    public static float shHalf;
    public bool fullscreen=false;
    public GUICameras guiCamera;

    public float tempMaxX=50.0f;
    public float tempMaxY=25.0f;
	
	 private XWingFlightControls xfc;
	
	public bool wasLocked=false;
		
	private bool isMouseDown=false;
	
	/// <summary>
	/// Virtual cursor offset built from mouse deltas in Update, kept within plus or minus xMax and
	/// yMax, and reset to zero when the cursor becomes locked.
	/// </summary>
	public static float screenPosX=0;
	public static float screenPosY=0; 
	public static float xMax = 20;
	public static float yMax = 20;
	
	/// <summary>
	/// Base limits for free flight and trench flight; in full screen updateScreenMax scales them up
	/// but never below these values.
	/// </summary>
	private static float freeFlightXMax = 20; 
	private static float freeFlightYMax = 20; 
	private static float trenchFlightXMax = 18;
	private static float trenchFlightYMax = 30;
	
	private float mouseX;
	private float mouseY;
	
	public float backToZeroSensitivity=0.0075f;
	public float topBottomRange=0.9f;
	public float lastY=0;

    /// <summary>
    /// Starts at the windowed width of 810, so a first update at any other width counts as a size
    /// change.
    /// </summary>
    public float lastWidth = 810;

    /// <summary>
    /// Cleared for two seconds by monitorScreenCheck after a size change, so further changes in
    /// that window neither save the preference again nor pause the game.
    /// </summary>
    private bool canCheckScreen=true;
	
	public static bool canLockMouse = false;
    public static bool windowInFocus=true;
	public static bool isIE8Win7=false;
	
	/// <summary>
	/// True from a full screen request until one second after the switch completes; setWindowBlur
	/// ignores calls while it is set.
	/// </summary>
	public static bool isWaitingAfterFullScreenSet=false;
	
	public void Start(){
		
		instance=this;
		xfc=XWingFlightControls.getInstance();
		
		StartCoroutine(checkLoad());
	}

    public static ScreenInfo getInstance()
    {
        if (!instance)
        {
            // Search for existing instance.
            instance = (ScreenInfo)FindObjectOfType(typeof(ScreenInfo));

            // Create new instance if one doesn't already exist.
            if (!instance)
                Debug.LogError("There needs to be one active ScreenInfo script on a GameObject in your scene.");
        }

        return instance;
    }
	
	public static void updateScreenMax(){
	    // Dog fight, arcade and escape use the free-flight limits; every other level uses the
	    // trench limits. Screen.width/810 is integer division, so the scale is a whole number:
	    // 1920 wide gives 2 and xMax 40, while 1280 wide gives 1 and xMax stays 20.
	    if(GameLevels.currentLevel==GameLevels.DOG_FIGHT || 
			GameLevels.currentLevel==GameLevels.DOG_FIGHT_ARCADE  || 
			GameLevels.currentLevel==GameLevels.ESCAPE){
	        if(!Screen.fullScreen){
	            xMax=freeFlightXMax;
	        }else{
	            xMax=(Screen.width/810)*freeFlightXMax;
	            xMax=Mathf.Max(xMax,freeFlightXMax);
	        }
	        if(!Screen.fullScreen){
	            yMax=freeFlightYMax;
	        }else{
	            yMax=(Screen.height/540)*freeFlightYMax;
	            yMax=Mathf.Max(yMax,freeFlightYMax);
	        }
	    }else{
	        if(!Screen.fullScreen){
	            xMax=trenchFlightXMax;
	        }else{
	            xMax=(Screen.width/810)*trenchFlightXMax;
	            xMax=Mathf.Max(xMax,trenchFlightXMax);
	        }
	        if(!Screen.fullScreen){
	            yMax=trenchFlightYMax;
	        }else{
	            yMax=(Screen.height/540)*trenchFlightYMax;
	            yMax=Mathf.Max(yMax,trenchFlightYMax);
	        }
	    }
	}
	
	public IEnumerator setFullScreen(bool value){
	    // Does nothing while the isIE8Win7 flag is set, the same check toggleFullScreen makes.
	    if(isIE8Win7) yield break;
	    if(value){
	        if(Screen.fullScreen) yield break;
	        Resolution[] res = Screen.resolutions;
	        Resolution newResolution=getNextHighestResolution();
	        Screen.SetResolution(newResolution.width,newResolution.height,true,0);
	        isWaitingAfterFullScreenSet=true;
        	Debug.Log("********************* SELECTED RESOLUTION: "+newResolution.width + "x" + newResolution.height + ", screen.width: " + Screen.width + ", isFullScreen: " + Screen.fullScreen);
	        
	        // Polls every 25 ms until the mode reports full screen, so the limits and screen info
	        // are computed from the new size.
	        while(!Screen.fullScreen){
			    yield return new WaitForSeconds(0.025f);
	        }
	        
	        ScreenInfo.updateScreenMax();
			updateScreenInfo();
			
			if(Radar.getInstance())	Radar.getInstance().updateScreenRect();
			// Keeps the waiting flag set for one more second, so focus changes during the switch
			// are ignored.
			yield return new WaitForSeconds(1);
    		isWaitingAfterFullScreenSet=false;
	    }else{
	        // Leaving full screen always returns to the fixed 810x540 window, the width that
	        // updateScreenInfo treats as windowed.
	        Screen.SetResolution(810,540,false);
	        
	        while(Screen.fullScreen){
	            yield return new WaitForSeconds(0.025f);
	            
	            
	        }
	        
	        ScreenInfo.updateScreenMax();
	        
	        updateScreenInfo();
	        if(Radar.getInstance())	Radar.getInstance().updateScreenRect();
	    }
	}
	
	

	public void toggleFullScreen(){
	    
	    if(isIE8Win7) return;
		if(Screen.fullScreen){
		    // The preference and the SettingsManager flag change at once, while the actual switch
		    // completes over later frames in setFullScreen.
		    PlayerPrefs.SetInt("fullScreen",0);
			if(SettingsManager.getInstance() != null) SettingsManager.getInstance().goFullScreen = false;
			StartCoroutine(setFullScreen(false));
		}else{
		    PlayerPrefs.SetInt("fullScreen",1);
			if(SettingsManager.getInstance() != null) SettingsManager.getInstance().goFullScreen = true;
			StartCoroutine(setFullScreen(true));
		}
		
	}
	
	private Resolution getNextHighestResolution(){
        
        Resolution[] res = Screen.resolutions;
        
        Resolution res2=new Resolution();
        

        
        // Returns the first listed resolution of at least 1024x768 with an exact 1.6 ratio, such
        // as 1280x800 or 1920x1200; if none matches, it returns the last entry of
        // Screen.resolutions.
        foreach (Resolution r in res){
            float w=r.width;
            float h=r.height;
            float ratio=w/h;
            
            if(r.width>=1024 && r.height>=768 && ratio==1.6f){
                return r;
            }
            
        }
        
        return res[res.Length-1];
	    
	}
	
	/// <summary>
	/// A value of 0 means focus was lost: the full screen preference is cleared, both settings
	/// screens are set to windowed, and full screen is left. Any other value only marks the window
	/// as focused.
	/// </summary>
	public void setWindowBlur(int value){
	    if(isWaitingAfterFullScreenSet) return;
		windowInFocus=(value==0)?false:true;
		
		print("SET WINDOW BLUR: "+value + ", fullscreen? " + Screen.fullScreen);
		
		if(value==0){
		    
		        print("Should shut down fullscreen and set it to zero");
		        PlayerPrefs.SetInt("fullScreen",0);

				if(Settings.getInstance() != null) Settings.getInstance().updateFullScreenSelection(0);
				if(UIManager.getInstance() != null) UIManager.getInstance().updateFullScreenSelection(0);
				
		        StartCoroutine(setFullScreen(false));
		    

		}
	}
	
	public void setISIE8Win7(int value){
	    print("SET IS IE8 WIN 7 CALLED: " + value);
		// 1 sets the flag; any other value clears it.
		isIE8Win7=(value==1)?true:false;
		
	}
	
	/// <summary>
	/// Waits one frame, then checks once per frame until the scene for the current game level can
	/// be loaded, and only then runs init.
	/// </summary>
	public IEnumerator checkLoad () {
	    yield return null;
		while(!Application.CanStreamedLevelBeLoaded(LevelManager.getApplicationLevelForGameLevel())){
			yield return null;
		}
		print("IS LEVEL LOADED: "+ Application.GetStreamProgressForLevel(LevelManager.getApplicationLevelForGameLevel()));

		init();
		
	}

 	public void init() {
 	    
 		if(Application.loadedLevel!=ApplicationLevels.MAIN_MENU && Application.loadedLevel!=ApplicationLevels.GAME_OVER){
			Screen.lockCursor = true;	
 			updateScreenInfo();
 		}
 		
	}
	
	public void DidLockCursor(){
	}
	/// <summary>
	/// Reached from Update when the cursor lock is lost during play, so losing the lock also leaves
	/// full screen.
	/// </summary>
	public void DidUnlockCursor(){
		Screen.fullScreen=false;
	}
	
	public void OnMouseDown() {
		if(GameEngine.GAME_STATE==GameEngine.GAME_STATE_IS_PLAYING) Screen.lockCursor = true;
	}
	
	
	public void Update () {
		// Tracks whether the left button is held; while it is held, the window counts as focused
		// and, during play, the cursor is relocked below.
		if(Input.GetMouseButtonDown(0)) isMouseDown=true;
		else if(Input.GetMouseButtonUp(0)) isMouseDown=false;
		if(isMouseDown) windowInFocus=true;
		
		if(Application.loadedLevel==ApplicationLevels.MAIN_MENU || 
		   Application.loadedLevel==ApplicationLevels.GAME_OVER){
		    Screen.showCursor=true;
		}else{
		    updateScreenInfo();
    		mouseX= Input.GetAxis("Mouse X");
    		mouseY= Input.GetAxis("Mouse Y");
    		screenPosX+= mouseX;
    		screenPosX=Mathf.Clamp(screenPosX,xMax*-1,xMax);
    		if (xfc){
    		
    			// In trench flight (neither free flight nor turret mode), when the target is near
    			// the top or bottom of its range and the mouse keeps pushing outward, screenPosY
    			// eases toward zero before the new delta is added. Example: with maxXAxis 10 and a
    			// range of 0.9, the top edge is 9 and the bottom edge is -9.5*0.9 = -8.55.
    			if (!xfc.freeFlight && !xfc.turretMode){
    				if((xfc.targetTransform.position.y >= (xfc.maxXAxis*topBottomRange) && mouseY >= 0 && lastY >= 0) || 
    				   (xfc.targetTransform.position.y <= (-9.5f*topBottomRange) && mouseY <= 0 && lastY <= 0)){
    					// The Lerp factor is Time.time times backToZeroSensitivity, so it grows
    					// with play time: 0.15 after 20 s, and from about 133 s on it reaches 1
    					// and snaps straight to zero.
    					screenPosY = Mathf.Lerp(screenPosY,0,Time.time * backToZeroSensitivity);
    				}
    			}
    		}
    
    		screenPosY+= mouseY;
    		screenPosY=Mathf.Clamp(screenPosY,yMax*-1,yMax);
    		// Kept so the ease-back needs the same vertical direction on two frames in a row.
    		lastY=mouseY;
    		
    		// Lock tracking below runs only while playing; the position update above runs in any
    		// state outside the menu scenes.
    		if(GameEngine.GAME_STATE!=GameEngine.GAME_STATE_IS_PLAYING) return;
    		
    		// Edge detection on the cursor lock: losing it leaves full screen, and gaining it
    		// recentres the virtual cursor.
    		if(!Screen.lockCursor && wasLocked){
    			wasLocked=false;
    			DidUnlockCursor();
    		}else if(Screen.lockCursor && !wasLocked){
    			wasLocked=true;
    			screenPosX=0;
    			screenPosY=0;
    			DidLockCursor();
    		}
    		
    		if(isMouseDown){
				Screen.lockCursor = true;
				DidLockCursor();
			}
		}
	}
	
	
	private IEnumerator monitorScreenCheck () {
		canCheckScreen=false;
		yield return new WaitForSeconds(2);
		canCheckScreen=true;
	}
	
	public void updateScreenInfo () {
		width = Screen.width;
		height = Screen.height;
		// A width change outside the cooldown counts as a mode change: width 810 means windowed,
		// so the preference is cleared and a game in play is paused; any other width stores full
		// screen.
		if (lastWidth != width && canCheckScreen) {
		    if(width==810) {
		        PlayerPrefs.SetInt("fullScreen",0);
				if(SettingsManager.getInstance() != null) SettingsManager.getInstance().goFullScreen = false;
				if(GameEngine.GAME_STATE==GameEngine.GAME_STATE_IS_PLAYING) UIManager.getInstance().StartCoroutine(UIManager.getInstance().pauseGame());
		    }else{
		        PlayerPrefs.SetInt("fullScreen",1);
		    }
		    StartCoroutine (monitorScreenCheck()) ;
		}
		// Updated on every call, so a change that happens during the cooldown is not detected
		// afterwards.
		lastWidth = Screen.width;
		swHalf=width*0.5f;
		shHalf=height*0.5f;
		
		if(guiCamera != null) guiCamera.setOrtoSize(160);
	}
	
}
