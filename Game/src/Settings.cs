/*
 * Draws a fading settings panel with immediate-mode GUI for full screen, control tips, sound
 * effects, music, pitch inversion and a sensitivity slider, and saves each choice to PlayerPrefs.
 * init must run first: on a first run it writes defaults, then loads the saved values, applies
 * them to SoundEngine, SettingsDelegate and ScreenInfo, and starts the texture loading that OnGUI
 * waits for. On each OnGUI pass the mouse is mapped into panel coordinates and a completed click
 * is detected. Each draw method then updates its selection, draws the on/off pair and acts only
 * when the selection differs from the value it last applied. show and hide fade alpha and report
 * completion to MainMenu.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms.GameCenter;

[Serializable]
public class Settings : MonoBehaviour{
	
	/// <summary>
	/// Cached by getInstance; stays null until a Settings component is found in the scene.
	/// </summary>
	private static Settings instance;
	private Texture2D bg = null;
	private Texture2D on_selected_img;
	private Texture2D on_deselected_img;
	private Texture2D off_selected_img;
	private Texture2D off_deselected_img;
	
	/// <summary>
	/// Resource paths for the four on/off button textures, loaded in loadImages.
	/// </summary>
	private string on_selected_path = "bitmaps/GUI/settings_v2/on-btn-selected";
	private string on_deselected_path = "bitmaps/GUI/settings_v2/on-btn-deselected";
	private string off_selected_path = "bitmaps/GUI/settings_v2/off-btn-selected";
	private string off_deselected_path = "bitmaps/GUI/settings_v2/off-btn-deselected";
	
	
	public Rect tips_btn_set_rect = new Rect(0,0,125,29);
	public Rect invert_btn_set_rect =  new Rect(0,0,125,29);
    public Rect music_btn_set_rect =  new Rect(0,0,125,29);
    public Rect sound_btn_set_rect =  new Rect(0,0,125,29);
    public Rect fullScreen_btn_set_rect =  new Rect(0,0,125,29);
	
	/// <summary>
	/// The on half covers x 0 to 63 and the off half covers x 63 to 125 of each 125x29 button
	/// group.
	/// </summary>
	private Rect on_btn_rect = new Rect(0, 0, 63, 29);
    private Rect off_btn_rect = new Rect(63, 0, 62, 29);

    public bool showing = false;
    public int leftBuffer = 0;
    public int topBuffer = 0;
    
    /// <summary>
    /// Panel opacity, from 0 (hidden, not drawn) to 1 (fully shown), changed by show and hide.
    /// </summary>
    private float alpha = 0;
    private int sw = 810;
    private int sh = 540;
    /// <summary>
    /// isMouseDown records a press made while the window had focus; isMouseReleased is true only
    /// for the OnGUI pass in which that press ends.
    /// </summary>
    private bool isMouseDown = false;
    private float mx;
    private float my;
    
    private Texture2D rectTest;
    
    /// <summary>
    /// Each setting keeps a Selection (what the panel shows) and a Current value (what was last
    /// applied); when they differ, the draw method saves and applies the Selection.
    /// </summary>
    private int fullScreenSelection = 0;
    private int currentFullScreen = 0;
    public Rect fullScreenOnRect = new Rect(220, 201, 61, 26);
    public Rect fullScreenOffRect = new Rect(283, 201, 61, 26);
    
    private int tipsSelection = 0;
    private int currentTips = 0;
    public Rect tipsOnRect = new Rect(220, 201, 61, 26);
	
    public Rect tipsOffRect = new Rect(283, 201, 61, 26);
    private int sfxSelection = 0;
    private int currentSfx = 0;
    public Rect sfxOnRect = new Rect(453, 201, 61, 26);
    public Rect sfxOffRect = new Rect(516, 201, 61, 26);
	
    private int musicSelection = 0;
    private int currentMusic = 0;
    public Rect musicOnRect = new Rect(452, 281, 61, 26);
	
    public Rect musicOffRect = new Rect(515, 281, 61, 26);
    private int invertSelection = 0;
    private int currentInvert = 0;
    public Rect invertOnRect = new Rect(219, 284, 61, 26);
	
    public Rect invertOffRect = new Rect(282, 284, 61, 26);
	
	/// <summary>
	/// Slider level 1 to 100 is mapped linearly onto these ranges: trench 10 to 70 and dog fight 50
	/// to 300.
	/// </summary>
	public static float MIN_TRENCH_SENSITIVITY = 10;
	
	public static float MAX_TRENCH_SENSITIVITY = 70;
	
	public static float MIN_DOG_FIGHT_SENSITIVITY = 50;
	
	public static float MAX_DOG_FIGHT_SENSITIVITY = 300;
	private float level = 50;
	
	private int ffSensitivity = 0;
	
	private int tfSensitivity = 0;
    private bool canDrawGUI = false;
	
	private bool isMouseReleased = false;
    /// <summary>
    /// Last applied slider level; drawSlider compares against it so PlayerPrefs is written only
    /// when the level changes.
    /// </summary>
    public static float currentLevelValue = 0;
	/// <summary>
	/// Returns null and logs a warning when no active Settings exists, so callers get null rather
	/// than an exception here.
	/// </summary>
	public static Settings getInstance(){
		if(!instance) {
			instance = (Settings) FindObjectOfType(typeof(Settings));
			if (!instance) 
				Debug.LogWarning("There needs to be one active Settings script on a GameObject in your scene.");
		}
		
		return instance;
	}
	
	/// <summary>
	/// Sets both values, so drawFullScreen sees no difference and neither writes the preference nor
	/// calls setFullScreen.
	/// </summary>
	public void updateFullScreenSelection(int value){
		fullScreenSelection = value;
		currentFullScreen = fullScreenSelection;

	}
	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so a first run enters this block and stores
	/// defaults. invert_pitch is not seeded and reads back as 0 (off).
	/// </summary>
	public void init(){
		///////////// Setup defaults //////////////
		if(PlayerPrefs.GetInt("playedPreviously") == 0)
		{
			PlayerPrefs.SetInt("controlTips", 1);
			PlayerPrefs.SetInt("fullScreen", 0);
			PlayerPrefs.SetInt("music", 1);
			PlayerPrefs.SetInt("soundEffects", 1);
			PlayerPrefs.SetFloat("sensitivityLevel", 50);
			PlayerPrefs.SetInt("playedPreviously", 1);
			
			// At level 50, percent is 0.5: trench is 10 + 60 * 0.5 = 40 and dog fight is 50 + 250
			// * 0.5 = 175.
			float percent = level/100;
			float trange = 0;

			trange = MAX_TRENCH_SENSITIVITY - MIN_TRENCH_SENSITIVITY;
			
			tfSensitivity = ((int)(MIN_TRENCH_SENSITIVITY + (trange * percent)));
			
			
			float drange = 0;

			drange = MAX_DOG_FIGHT_SENSITIVITY - MIN_DOG_FIGHT_SENSITIVITY;
			
			ffSensitivity = ((int)(MIN_DOG_FIGHT_SENSITIVITY + (drange * percent)));
			
			PlayerPrefs.SetFloat("trenchSensitivity", tfSensitivity);
			
			PlayerPrefs.SetFloat("freeFlightSensitivity", ffSensitivity);
		}
		
		tipsSelection = PlayerPrefs.GetInt("controlTips");
		currentTips = tipsSelection;
		
		sfxSelection = PlayerPrefs.GetInt("soundEffects");
		currentSfx = sfxSelection;
		// A stored 0 means muted; the same 0 = off, 1 = on convention holds for every toggle.
		SoundEngine.setMute((sfxSelection == 0));
		
		musicSelection = PlayerPrefs.GetInt("music");
		currentMusic = musicSelection;
		SoundEngine.setMusicMute((musicSelection == 0));	
		
		invertSelection = PlayerPrefs.GetInt("invert_pitch");
		currentInvert = invertSelection;
		SettingsDelegate.invert_pitch = (PlayerPrefs.GetInt("invert_pitch") == 0) ? false : true;
		
		fullScreenSelection = PlayerPrefs.GetInt("fullScreen");
		currentFullScreen = fullScreenSelection;
		// Only an on value is applied here; off leaves the current screen mode as it is.
		if (fullScreenSelection == 1)
			ScreenInfo.getInstance().StartCoroutine(ScreenInfo.getInstance().setFullScreen(true));

		
		
		level = PlayerPrefs.GetFloat("sensitivityLevel");
		
		// A missing or non-positive level falls back to 50, and both sensitivities are recomputed
		// and saved as on first run.
		if(level <= 0){
			level = 50;
			
			float percent = level/100;
			float trange = 0;
			
			trange = MAX_TRENCH_SENSITIVITY - MIN_TRENCH_SENSITIVITY;
			
			tfSensitivity = ((int)(MIN_TRENCH_SENSITIVITY + (trange * percent)));
			
			
			float drange = 0;
			
			drange = MAX_DOG_FIGHT_SENSITIVITY - MIN_DOG_FIGHT_SENSITIVITY;
			
			ffSensitivity = ((int)(MIN_DOG_FIGHT_SENSITIVITY + (drange * percent)));
			
			PlayerPrefs.SetFloat("trenchSensitivity", tfSensitivity);
			
			PlayerPrefs.SetFloat("freeFlightSensitivity", ffSensitivity);
		}
		
		
		
		currentLevelValue = level;
		
		Debug.Log("================ SENSITIVITY: "+level);
		
		// Sensitivities are reread from PlayerPrefs, so saved values take precedence over the ones
		// just computed.
		tfSensitivity = ((int)PlayerPrefs.GetFloat("trenchSensitivity"));
		ffSensitivity = ((int)PlayerPrefs.GetFloat("freeFlightSensitivity"));

        // Loading settings images
        StartCoroutine(loadImages());
	}

    /// <summary>
    /// Resources.Load returns at once. canDrawGUI turns true only after one yielded frame, and
    /// OnGUI draws nothing before then.
    /// </summary>
    IEnumerator loadImages()
    {
        canDrawGUI = false;

        bg = (Texture2D)Resources.Load("bitmaps/GUI/settings_v2/bg_titles");

        // settings buttons images
        on_selected_img = Resources.Load(on_selected_path) as Texture2D;
        on_deselected_img = Resources.Load(on_deselected_path) as Texture2D;
        off_selected_img = Resources.Load(off_selected_path) as Texture2D;
        off_deselected_img = Resources.Load(off_deselected_path) as Texture2D;

        yield return null;

        canDrawGUI = true;
    }

	public void OnGUI(){
        if (!canDrawGUI)
            return;

		// GUI.color's alpha applies to everything drawn after it in this pass, which is how the
		// panel fades.
		GUI.depth = 2;

		Color theColor = GUI.color;
		
		theColor.a = alpha;
		GUI.color = theColor;
		
		// The exact compare works because finalizeHide sets alpha to exactly 0 once the fade
		// passes zero.
		if(alpha == 0) return;//dont even draw if alpha is 0
		
		// The 810x540 panel is centred; all rects and mouse coordinates below are relative to its
		// top-left corner.
		GUI.BeginGroup(new Rect(Screen.width * 0.5f - 405, Screen.height * 0.5f - 270, 810, 540));

		GUI.DrawTexture(new Rect(0, 0, sw, sh), bg);
		
		// Losing focus cancels a pending press, so a click is counted only if both press and
		// release happen while the window is focused.
		if(Input.GetMouseButtonDown(0) && ScreenInfo.windowInFocus){
			isMouseDown = true;
		}else if(Input.GetMouseButtonUp(0) || !ScreenInfo.windowInFocus){
			if(ScreenInfo.windowInFocus && isMouseDown)
				isMouseReleased = true;
			isMouseDown = false;
		}
		
		if (!DialogManager.isShowingModalAlert) {
		
			// Input.mousePosition starts bottom-left while GUI starts top-left, so y is flipped.
			// With a 1010x740 screen and the mouse at (305, 370): mx = 305 - 100 = 205 and my =
			// 540 - (370 - 100) = 270.
			mx = Input.mousePosition.x - ((Screen.width*0.5f) - (405));
			my = (sh) - (Input.mousePosition.y - (Screen.height*0.5f - sh/2));
		}
		else {
			// Moves the point far outside every hit rect, so no button reacts while a modal alert
			// is showing.
			mx = -10000;
			my = -10000;
		}
		
		drawFullScreen();
		drawTips();
		drawSFX();
		drawMusic();
		
		drawInvert();
		drawSlider();
		
		GUI.EndGroup();
		
		// Cleared at the end of every pass, so a release is handled in one OnGUI pass at most.
		isMouseReleased = false;
    }
	
	private void drawSlider(){
		
	    GUI.Label(new Rect(440+leftBuffer, 303+topBuffer, 10, 26), "1");
		GUI.Label(new Rect(455+247+leftBuffer, 303+topBuffer, 40, 26), "100");
		
		// Floor keeps the level a whole number from 1 to 100.
		level = Mathf.Floor(GUI.HorizontalSlider(new Rect(455+leftBuffer, 308+topBuffer, 237, 26), level, 1, 100));
		
		GUI.Label(new Rect(455 + (455*0.5f - 237*0.5f) + leftBuffer, 328+topBuffer, 40, 26), "" + level);
		
		float percent = level/100;
		float trange = 0;
		
		trange = MAX_TRENCH_SENSITIVITY - MIN_TRENCH_SENSITIVITY;
		
		// At level 1: trench is (int)(10 + 0.6) = 10 and dog fight is (int)(50 + 2.5) = 52. At
		// level 100 they are 70 and 300.
		tfSensitivity = ((int)(MIN_TRENCH_SENSITIVITY + (trange * percent)));
		
		
		float drange = 0;
		
		drange = MAX_DOG_FIGHT_SENSITIVITY - MIN_DOG_FIGHT_SENSITIVITY;
		
		ffSensitivity = ((int)(MIN_DOG_FIGHT_SENSITIVITY + (drange * percent)));
		
		if(currentLevelValue != level){
			PlayerPrefs.SetFloat("trenchSensitivity", tfSensitivity);
			PlayerPrefs.SetFloat("freeFlightSensitivity", ffSensitivity);
			
			Debug.Log("Setting Level: "+level+", percent: "+percent);
			
			PlayerPrefs.SetFloat("sensitivityLevel", level);
			
		}
		currentLevelValue = level;
		
	}
	
	private void drawInvert(){
		// Clearing isMouseReleased after a hit stops later draw methods in this pass from reacting
		// to the same click.
		if (invertOnRect.Contains(new Vector2(mx, my)) && isMouseReleased){
			invertSelection = 1;
            MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			isMouseReleased = false;
		}else if(invertOffRect.Contains(new Vector2(mx, my)) && isMouseReleased){
			invertSelection = 0;
            MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			isMouseReleased = false;
		}
		GUI.BeginGroup(invert_btn_set_rect);
		// Only 0 and 1 draw textures; any other stored value leaves the pair blank.
		switch(invertSelection){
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
		
		// Saves and applies only on a change, so redrawing every frame does not rewrite
		// PlayerPrefs.
		if(currentInvert != invertSelection){
			PlayerPrefs.SetInt("invert_pitch", invertSelection);
			SettingsDelegate.invert_pitch = (invertSelection == 0) ? false : true;
		}
		currentInvert = invertSelection;
	}
	
	private void drawMusic(){
		if(musicOnRect.Contains(new Vector2(mx, my)) && isMouseReleased){
			
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			musicSelection = 1;
			isMouseReleased = false;
		}else if(musicOffRect.Contains(new Vector2(mx, my)) && isMouseReleased){
			
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			musicSelection = 0;
			isMouseReleased = false;
		}
		GUI.BeginGroup(music_btn_set_rect);
		switch(musicSelection){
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
		
		if(currentMusic != musicSelection){
			PlayerPrefs.SetInt("music", musicSelection);
			SoundEngine.setMusicMute((musicSelection == 0));
			
			// Turning music off fades out the menu music, and turning it on starts a song, as well
			// as setting the mute flag.
			if(musicSelection == 0)
				MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().fadeOut());
			else if(musicSelection == 1)
				MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playOneSong());
		}
		currentMusic = musicSelection;
	}
	
	private void drawSFX(){
		if(sfxOnRect.Contains(new Vector2(mx, my)) && isMouseReleased){
			
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			sfxSelection = 1;
			isMouseReleased = false;
		}else if(sfxOffRect.Contains(new Vector2(mx, my)) && isMouseReleased){
			
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			sfxSelection = 0;
			isMouseReleased = false;
		}
		GUI.BeginGroup(sound_btn_set_rect);
		switch(sfxSelection){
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
		
		if(currentSfx != sfxSelection){
			PlayerPrefs.SetInt("soundEffects", sfxSelection);
			// Muting follows the same 0 = off rule as in init.
			SoundEngine.setMute((sfxSelection == 0));
		}
		currentSfx = sfxSelection;
	}
	
	private void drawTips(){
		if(tipsOnRect.Contains(new Vector2(mx, my)) && isMouseReleased){
			
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			tipsSelection = 1;
			isMouseReleased = false;
		}else if(tipsOffRect.Contains(new Vector2(mx, my)) && isMouseReleased){
			
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			tipsSelection = 0;
			isMouseReleased = false;
		}
		GUI.BeginGroup(tips_btn_set_rect);
		switch(tipsSelection){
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
		
		if(currentTips != tipsSelection){
			PlayerPrefs.SetInt("controlTips", tipsSelection);
		}
		currentTips = tipsSelection;
	}
    
    private void drawFullScreen(){
    	// If the screen has left full screen while the panel still shows on, and no full-screen
    	// request is pending, the selection switches to off. The change check below then saves 0
    	// and requests windowed mode.
    	if(!Screen.fullScreen && fullScreenSelection == 1 && !ScreenInfo.isWaitingAfterFullScreenSet)
			fullScreenSelection = 0;
		
		if(fullScreenOnRect.Contains(new Vector2(mx, my)) && isMouseReleased){
            // In this case a dialog is shown and the selection stays unchanged.
            if (ScreenInfo.isIE8Win7) {
                DialogManager.getInstance().StartCoroutine(DialogManager.getInstance().showDialog(DialogManager.ALERT_IE8, true));
            }
            else {

    			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
    			fullScreenSelection = 1;
    			isMouseReleased = false;
			}
		}else if(fullScreenOffRect.Contains(new Vector2(mx, my)) && isMouseReleased){
            if (ScreenInfo.isIE8Win7) {
                DialogManager.getInstance().StartCoroutine(DialogManager.getInstance().showDialog(DialogManager.ALERT_IE8, true));
            }
            else {
    			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
    			fullScreenSelection = 0;
    			isMouseReleased = false;
			}
		}
		GUI.BeginGroup(fullScreen_btn_set_rect);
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
		
		if(currentFullScreen != fullScreenSelection){
			PlayerPrefs.SetInt("fullScreen", fullScreenSelection);
			
			// setFullScreen runs as a coroutine on the ScreenInfo instance and gets true for any
			// non-zero selection.
			ScreenInfo.getInstance().StartCoroutine(ScreenInfo.getInstance().setFullScreen((fullScreenSelection != 0)));
		}
		currentFullScreen = fullScreenSelection;
	}
	
	private void finalizeHide(){
		// Sets the exact end value, so float steps that overshoot do not leave alpha slightly off
		// 0.
		alpha = 0;
		MainMenu.getInstance().handleHideComplete();
	}
	
	private void finalizeShow(){
		alpha = 1;
		MainMenu.getInstance().handleShowComplete();
	}
	
	/// <summary>
	/// Each step lowers alpha by 0.05 and waits 0.01 s, about 20 steps. The finish callback fires
	/// in the step that reaches 0 or below.
	/// </summary>
	public IEnumerator hide(){
		while(alpha > 0){
			alpha-= 0.05f;
			yield return new WaitForSeconds(0.01f);
			
			if(alpha <= 0)
				finalizeHide();
		}
		
		showing = false;
	}
	
	public IEnumerator show(){
		// Reloads the full-screen choice before fading in, so the panel opens showing the stored
		// value.
		fullScreenSelection = PlayerPrefs.GetInt("fullScreen");
		currentFullScreen = fullScreenSelection;
		
		while(alpha < 1){
			alpha+= 0.05f;
			yield return new WaitForSeconds(0.01f);
			
			// finalizeShow clamps alpha to exactly 1 and tells MainMenu that the show has
			// finished.
			if(alpha >= 1)
				finalizeShow();
		}
		
		showing = true;
	}
	
	private float percent = 0;
	private float trange = 0;
	private float drange = 0;

	public void Main(){}
}
