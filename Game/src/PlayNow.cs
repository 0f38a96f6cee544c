/*
 * Runs a play-selection screen with two side-by-side panels drawn through Unity's immediate-mode
 * GUI. The mission panel picks a difficulty and a mission, with missions unlocked by the highest
 * mission completed. The arcade panel picks one of three arcade modes, a sub-level on a slider and
 * a ship. Start reads saved progress and difficulty, then loadImages fills every texture from
 * Resources and only afterwards lets OnGUI draw. On each GUI call, OnGUI turns the mouse into
 * panel coordinates and records at most one button release per frame in isMouseDown, which every
 * draw and hit-test method below reads. The Play buttons hand the choice to DataManager, start the
 * hide fade and tell MainMenu to start gameplay, while show and hide fade alpha and report to
 * MainMenu when done.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayNow : MonoBehaviour
{
	/// <summary>
	/// The texture fields are public, but loadImages assigns every one of them from Resources at
	/// startup, so any texture set in the Inspector is replaced. A path that matches no asset makes
	/// Resources.Load return null, and the field ends up null.
	/// </summary>
	public Texture2D transparency_img;
	public Texture2D mission_mode_img;
	public Texture2D arcade_mode_img;
	public Texture2D arcade_level_img;
	public Texture2D play_btn_img;
	public Texture2D divider_line_img;
	public Texture2D mission_desc_img;
	public Texture2D arcade_desc_img;
	public Texture2D pickShip_img;
	public Texture2D dfa_selected_img;
	public Texture2D dfa_not_selected_img;
	public Texture2D tfa_selected_img;
	public Texture2D tfa_not_selected_img;
	public Texture2D hsa_selected_img;
	public Texture2D hsa_not_selected_img;
	public Texture2D xwing_faded_img;
	public Texture2D xwing_selected_img;
	public Texture2D xwing_img;
	public Texture2D darth_faded_img;
	public Texture2D darthTie_selected_img;
	public Texture2D darth_img;
	public Texture2D ywing_faded_img;
	public Texture2D ywing_selected_img;
	public Texture2D ywing_img;
	public Texture2D tie_faded_img;
	public Texture2D tie_selected_img;
	public Texture2D tie_img;
	public Texture2D falcon_faded_img;
	public Texture2D falcon_selected_img;
	public Texture2D falcon_img;
	public Texture2D escape_selected_img;
	public Texture2D escape_not_selected_img;
	public Texture2D dog_fight_selected_img;
	public Texture2D dog_fight_not_selected_img;
	public Texture2D dog_fight_locked_img;
	public Texture2D cannons_selected_img;
	public Texture2D cannons_not_selected_img;
	public Texture2D cannons_locked_img;
	public Texture2D obstacles_selected_img;
	public Texture2D obstacles_not_selected_img;
	public Texture2D obstacles_locked_img;
	public Texture2D han_selected_img;
	public Texture2D han_not_selected_img;
	public Texture2D han_locked_img;
	public Texture2D darth_selected_img;
	public Texture2D darth_not_selected_img;
	public Texture2D darth_locked_img;
	public Texture2D exhaust_selected_img;
	public Texture2D exhaust_not_selected_img;
	public Texture2D exhaust_locked_img;
	public Texture2D small_box_img;
	public Texture2D small_line_img;
	public Texture2D easy_selected_img;
	public Texture2D easy_deselected_img;
	public Texture2D medium_selected_img;
	public Texture2D medium_deselected_img;
	public Texture2D hard_selected_img;
	public Texture2D hard_deselected_img;
	public Texture2D jedi_selected_img;
	public Texture2D jedi_deselected_img;
	
	/// <summary>
	/// Each *_path value below is appended to this prefix to form a Resources path with no file
	/// extension, for example "bitmaps/GUI/playNow/" + "play-btn".
	/// </summary>
	public string basePath = "bitmaps/GUI/playNow/";

	public string transparency_path = "transparency";
	public string arcade_mode_path = "arcade-mode";
	public string mission_mode_path = "mission-mode";
	public string arcade_level_path = "arcade-level";
	public string play_btn_path = "play-btn";
	public string divider_line_path = "divider-line";
	public string mission_desc_path = "mission-mode-description";
	public string arcade_desc_path = "arcade-mode-description";
	public string pickShip_path = "pick-your-ship";
	public string dfa_selected_path = "dog-fight-arcade-selected";
	public string dfa_not_selected_path = "dog-fight-arcade-deselected";
	public string tfa_selected_path = "trench-selected";
	public string tfa_not_selected_path = "trench-deselected";
	public string hsa_selected_path = "han-solo-arcade-btn-selected";
	public string hsa_not_selected_path = "han-solo-arcade-btn-deselected";
	public string xwing_faded_path = "ship-A-faded";
	public string xwing_selected_path = "ship-A-selected";
	public string xwing_path = "ship-A";
	public string darth_faded_path = "ship-B-faded";
	public string darthTie_selected_path = "ship-B-selected";
	public string darth_path = "ship-B";
	public string ywing_faded_path = "ship-C-faded";
	public string ywing_selected_path = "ship-C-selected";
	public string ywing_path = "ship-C";
	public string tie_faded_path = "ship-D-faded";
	public string tie_selected_path = "ship-D-selected";
	public string tie_path = "ship-D";
	public string falcon_faded_path = "ship-E-faded";
	public string falcon_selected_path = "ship-E-selected";
	public string falcon_path = "ship-E";
	public string escape_selected_path = "escape-btn-selected";
	public string escape_not_selected_path = "escape-btn-deselected";
	public string dog_fight_selected_path = "dog-fight-btn-selected";
	public string dog_fight_not_selected_path = "dog-fight-btn-deselected";
	public string dog_fight_locked_path = "dog-fight-btn-locked";
	public string cannons_selected_path = "cannons-btn-selected";
	public string cannons_not_selected_path = "cannons-btn-deselected";
	public string cannons_locked_path = "cannons-btn-locked";
	public string obstacles_selected_path = "obstacles-btn-selected";
	public string obstacles_not_selected_path = "obstacles-btn-deselected";
	public string obstacles_locked_path = "obstacles-btn-locked";
	public string han_selected_path = "han-solo-btn-selected";
	public string han_not_selected_path = "han-solo-btn-deselected";
	public string han_locked_path = "han-solo-btn-locked";
	public string darth_selected_path = "darth-vader-btn-selected";
	public string darth_not_selected_path = "darth-vader-btn-deselected";
	public string darth_locked_path = "darth-vader-btn-locked";
	public string exhaust_selected_path = "exhaust-port-btn-selected";
	public string exhaust_not_selected_path = "exhaust-port-btn-deselected";
	public string exhaust_locked_path = "exhaust-port-btn-locked";
	public string small_box_path = "small-box";
	public string small_line_path = "small-line";
	public string easy_selected_path = "easy-selected";
	public string easy_deselected_path = "easy-deselected";
	public string medium_selected_path = "medium-selected";
	public string medium_deselected_path = "medium-deselected";
	public string hard_selected_path = "hard-selected";
	public string hard_deselected_path = "hard-deselected";
	public string jedi_selected_path = "jedi-selected";
	public string jedi_deselected_path = "jedi-deselected";
	
	/// <summary>
	/// All rects are in panel coordinates: the origin is the top-left of the 810x540 group opened
	/// in OnGUI, and y grows downward. These two rects are both the panel backgrounds and the areas
	/// that are clicked to make a panel active.
	/// </summary>
	public Rect transparencyMissionRect = new Rect(36,95,364,352);
	public Rect transparencyArcadeRect = new Rect(421,95,364,352);
	
	public Rect MissionTitleRect = new Rect(158,112,116,21);
	public Rect ArcadeTitleRect = new Rect(545,112,116,21);
	public Rect ArcadeLevelRect = new Rect(558,227,95,10);
	public Rect missionPlayBtnRect = new Rect(186,322,54,23);
	public Rect arcadePlayBtnRect = new Rect(576,322,54,23);
	public Rect missionDividerLineRect = new Rect(46,362,342,9);
	public Rect pickYourShipRect = new Rect(500,362,101,8);
	public Rect arcadeDividerLineTopRect = new Rect(432,362,342,9);
	public Rect arcadeDividerLineMiddleRect = new Rect(432,362,342,9);
	public Rect arcadeDividerLineRect = new Rect(432,362,342,9);
	public Rect missionModeDescRect = new Rect(48,375,340,57);
	public Rect arcadeModeDescRect = new Rect(434,375,340,57);
	public Rect dfa_selectedRect = new Rect(566,181,90,17);
	public Rect tfa_selectedRect = new Rect(566,156,90,17);
	public Rect hsa_selectedRect = new Rect(566,156,90,17);
	public Rect xwingShipRect = new Rect(566,156,68,62);
	public Rect darthShipRect = new Rect(566,156,59,62);
	public Rect ywingShipRect = new Rect(566,156,69,62);
	public Rect tieShipRect = new Rect(566,156,58,62);
	public Rect falconShipRect = new Rect(566,156,71,62);
	public Rect escapeRect = new Rect(208,166,127,20);
	public Rect dog_fightRect = new Rect(208,166,127,20);
	public Rect cannonsRect = new Rect(208,189,127,20);
	public Rect obstaclesRect = new Rect(208,214,127,20);
	public Rect hanRect = new Rect(208,239,127,20);
	public Rect darthRect = new Rect(208,239,127,20);
	public Rect exhaust_portRect = new Rect(208,264,127,20);
	public Rect small_boxRect = new Rect(193,150,159,149);
	/// <summary>
	/// Marks the current difficulty row. Start sets it from the saved value, and
	/// checkDifficultyLevelSelection sets it again on every call. If the difficulty matches none of
	/// the four constants, it keeps its last value, and before any assignment that is a zero-size
	/// Rect.
	/// </summary>
	private Rect currentSmallLineRect;
	/// <summary>
	/// All four marker rects end at x 198, so the marker has a fixed right end and reaches a
	/// different distance to the left on each row. Each one sits at about the vertical middle of
	/// its button row, for example easy 173..179 against the easy button at 167..184.
	/// </summary>
	public Rect small_line_easyRect = new Rect(135,173,63,6);
	public Rect small_line_mediumRect = new Rect(150,196,48,6);
	public Rect small_line_hardRect = new Rect(135,220,63,6);
	public Rect small_line_jediRect = new Rect(129,243,69,6);
	public Rect easyRect = new Rect(82,167,90,17);
	public Rect mediumRect = new Rect(82,190,90,17);
	public Rect hardRect = new Rect(82,213,90,17);
	public Rect jediRect = new Rect(82,237,90,17);
	
	/// <summary>
	/// Stays false until loadImages has loaded every texture and waited one frame, so OnGUI never
	/// draws with unassigned textures.
	/// </summary>
	private bool canDrawGUI = false;
	
	/// <summary>
	/// Offsets added to the arcade slider and its three labels, so moving the whole group takes
	/// only these two values. For example, the slider x is 474 + 43 = 517 and its y is 283 - 30 =
	/// 253.
	/// </summary>
	public int leftSliderBuffer = 43;
	public int topSliderBuffer = -30;
	/// <summary>
	/// difficultySelection is what the player picked. currentDifficulty is the value from the
	/// previous GUI call, and a difference between them is what triggers saving the new difficulty.
	/// </summary>
	private int difficultySelection;
	private int currentDifficulty;
	private Rect lastRect;
	
	/// <summary>
	/// Set true at the end of show and false at the end of hide. It is not set while a fade is
	/// still running.
	/// </summary>
	public bool showing = false;
	/// <summary>
	/// Starts at 0, so the panel is neither drawn nor clickable until show raises it. OnGUI applies
	/// it to GUI.color, so it fades everything drawn here.
	/// </summary>
	private float alpha = 0;

	/// <summary>
	/// Panel width and height. The 405 and 270 offsets used in OnGUI are half of these values.
	/// </summary>
	private int sw = 810;
	private int sh = 540;

	/// <summary>
	/// level is the arcade slider's current sub-level. levelTR, levelDF and levelHS hold the
	/// highest sub-level reached in each arcade mode, and each one is the slider maximum for its
	/// mode.
	/// </summary>
	private int level = 1;
	private int levelTR = 1;
	private int levelDF = 1;
	private int levelHS = 1;
	
	/// <summary>
	/// 0, 1 and 2 select the trench, dog fight and Han Solo arcade modes, matching the starting
	/// levels set when arcade Play is pressed.
	/// </summary>
	private int selectedMode = 0;
	/// <summary>
	/// Saved to PlayerPrefs under "shipIndex" on every call of drawShipSelection.
	/// </summary>
	private int shipMode;
	
	private ArrayList btnText = new ArrayList();

	private int MISSION_MODE = 0;
	private int ARCADE_MODE = 1;
	/// <summary>
	/// Decides which panel is drawn at full brightness. The other panel is drawn at half
	/// brightness.
	/// </summary>
	private int currentGameMode;
	
	/// <summary>
	/// isMouseDown is true only for the GUI call that accepted a release. clickFrame holds the
	/// frame number of the last accepted release, and mx and my hold the mouse position in panel
	/// coordinates.
	/// </summary>
	private bool isMouseDown = false;
	private int clickFrame = -1;
	private float mx = 0;
	private float my = 0;
	
	public Texture2D redTarget = null;
	/// <summary>
	/// The whole panel in its own coordinates, 0,0 to 810,540. Releases outside it are ignored.
	/// </summary>
	private Rect screenRect;
	
	//images to show for missions
	private Texture2D escapeImage;
	private Texture2D dogFightImage;
	private Texture2D cannonsImage;
	private Texture2D obstaclesImage;
	private Texture2D hanImage;
	private Texture2D darthImage;
	private Texture2D exhaustImage;
	
	/// <summary>
	/// Exactly one of these flags is meant to be true. Each click clears all of them through
	/// resetSelectedMissions before setting one.
	/// </summary>
	private bool isEscapeSelected = true;
	private bool isDogFightSelected = false;
	private bool isCannonsSelected = false;
	private bool isObstaclesSelected = false;
	private bool isHanSelected = false;
	private bool isDarthSelected = false;
	private bool isExhaustSelected = false;
	/// <summary>
	/// ESCAPE is also what each difficulty change resets to, alongside isEscapeSelected.
	/// </summary>
	private int selectedMissionLevel = GameLevels.ESCAPE;
	/// <summary>
	/// Refreshed from DataManager on every drawMission call. -1 means nothing is unlocked, 0 means
	/// escape is complete, and each step above that unlocks one more mission.
	/// </summary>
	private int highest;
	
	//images to show for arcade
	private int currentMode = 0;
	/// <summary>
	/// The number shown at the right end of the slider. It is reset to the mode's highest sub-level
	/// whenever the mode changes.
	/// </summary>
	private int maxLevelToShow;
	
	/// <summary>
	/// Exactly one of these flags is meant to be true. resetSelectedShip clears all of them before
	/// one is set.
	/// </summary>
	private bool isXwingSelected = true;
	private bool isDarthTieSelected = false;
	private bool isYwingSelected = false;
	private bool isTieSelected = false;
	private bool isFalconSelected = false;
	
	/// <summary>
	/// Ship textures chosen on every drawShipSelection call from the mode and the selection flags.
	/// </summary>
	private Texture2D xwingToShow;
	private Texture2D darthToShow;
	private Texture2D ywingToShow;
	private Texture2D tieToShow;
	private Texture2D falconToShow;
	
	/// <summary>
	/// Field initializers run before this body, so sw and sh are already 810 and 540 when
	/// screenRect is built.
	/// </summary>
	public PlayNow()
	{
		currentGameMode = MISSION_MODE;//used as default gamemode for now
		screenRect = new Rect(0,0,sw,sh);
	}
	
	/// <summary>
	/// Reads saved progress and difficulty, sets the slider and ship defaults, and then starts
	/// texture loading. OnGUI draws nothing until that loading has finished.
	/// </summary>
	public void Start()
	{
		btnText.Add("Trench");
		btnText.Add("Dog Fight");
		
		

		// These values become the slider maxima for their modes. They are read once here, so
		// progress gained later is not picked up by this component.
		levelTR = DataManager.getHighestTrenchRunSubLevel();	
		levelDF =DataManager.getHighestDogFightSubLevel();
		levelHS = DataManager.getHighestHanSoloSubLevel();
		
		// PlayerPrefs.GetInt returns 0 when the key has never been saved.
		difficultySelection = PlayerPrefs.GetInt("difficulty");
		currentDifficulty = difficultySelection;
		
		if(difficultySelection == DifficultySettings.EASY)
			currentSmallLineRect = small_line_easyRect; 
		else if(difficultySelection == DifficultySettings.MEDIUM)
			currentSmallLineRect = small_line_mediumRect;
		else if(difficultySelection == DifficultySettings.HARD)
			currentSmallLineRect = small_line_hardRect;
		else if(difficultySelection == DifficultySettings.JEDI)
			currentSmallLineRect = small_line_jediRect;
		
		lastRect = currentSmallLineRect;

		// selectedMode starts at 0 (trench), so the slider also starts at the trench mode's
		// highest sub-level.
		level = levelTR;
		maxLevelToShow = level;
		
		// Matches isXwingSelected starting true, so the saved ship and the highlighted ship agree.
		shipMode = ShipModes.SHIP_XWING;

		StartCoroutine(loadImages());	
		Debug.Log("--------------- Playnow: "+levelTR+", "+levelDF);	
	}
	
	/// <summary>
	/// Every Resources.Load call runs synchronously before the first yield, so all textures are
	/// assigned before the coroutine pauses. Drawing is enabled one frame later.
	/// </summary>
	private IEnumerator loadImages()
	{
		transparency_img = (Texture2D)Resources.Load(basePath+transparency_path);
		mission_mode_img = (Texture2D)Resources.Load(basePath+mission_mode_path);
		arcade_mode_img = (Texture2D)Resources.Load(basePath+arcade_mode_path);
		arcade_level_img = (Texture2D)Resources.Load(basePath+arcade_level_path);
		play_btn_img = (Texture2D)Resources.Load(basePath+play_btn_path);
		divider_line_img = (Texture2D)Resources.Load(basePath+divider_line_path);
		mission_desc_img = (Texture2D)Resources.Load(basePath+mission_desc_path);
		arcade_desc_img = (Texture2D)Resources.Load(basePath+arcade_desc_path);
		pickShip_img = (Texture2D)Resources.Load(basePath+pickShip_path);
		dfa_selected_img = (Texture2D)Resources.Load(basePath+dfa_selected_path);
		dfa_not_selected_img = (Texture2D)Resources.Load(basePath+dfa_not_selected_path);
		tfa_selected_img = (Texture2D)Resources.Load(basePath+tfa_selected_path);
		tfa_not_selected_img = (Texture2D)Resources.Load(basePath+tfa_not_selected_path);
		hsa_selected_img = (Texture2D)Resources.Load(basePath+hsa_selected_path);
		hsa_not_selected_img = (Texture2D)Resources.Load(basePath+hsa_not_selected_path);
		xwing_faded_img = (Texture2D)Resources.Load(basePath+xwing_faded_path);
		xwing_selected_img = (Texture2D)Resources.Load(basePath+xwing_selected_path);
		xwing_img = (Texture2D)Resources.Load(basePath+xwing_path);
		darth_faded_img = (Texture2D)Resources.Load(basePath+darth_faded_path);
		darthTie_selected_img = (Texture2D)Resources.Load(basePath+darthTie_selected_path);
		darth_img = (Texture2D)Resources.Load(basePath+darth_path);
		ywing_faded_img = (Texture2D)Resources.Load(basePath+ywing_faded_path);
		ywing_selected_img = (Texture2D)Resources.Load(basePath+ywing_selected_path);
		ywing_img = (Texture2D)Resources.Load(basePath+ywing_path);
		tie_faded_img = (Texture2D)Resources.Load(basePath+tie_faded_path);
		tie_selected_img = (Texture2D)Resources.Load(basePath+tie_selected_path);
		tie_img = (Texture2D)Resources.Load(basePath+tie_path);
		falcon_faded_img = (Texture2D)Resources.Load(basePath+falcon_faded_path);
		falcon_selected_img = (Texture2D)Resources.Load(basePath+falcon_selected_path);
		falcon_img = (Texture2D)Resources.Load(basePath+falcon_path);
		escape_selected_img = (Texture2D)Resources.Load(basePath+escape_selected_path);
		escape_not_selected_img = (Texture2D)Resources.Load(basePath+escape_not_selected_path);
		dog_fight_selected_img = (Texture2D)Resources.Load(basePath+dog_fight_selected_path);
		dog_fight_not_selected_img = (Texture2D)Resources.Load(basePath+dog_fight_not_selected_path);
		dog_fight_locked_img = (Texture2D)Resources.Load(basePath+dog_fight_locked_path);
		cannons_selected_img = (Texture2D)Resources.Load(basePath+cannons_selected_path);
		cannons_not_selected_img = (Texture2D)Resources.Load(basePath+cannons_not_selected_path);
		cannons_locked_img = (Texture2D)Resources.Load(basePath+cannons_locked_path);
		obstacles_selected_img = (Texture2D)Resources.Load(basePath+obstacles_selected_path);
		obstacles_not_selected_img = (Texture2D)Resources.Load(basePath+obstacles_not_selected_path);
		obstacles_locked_img = (Texture2D)Resources.Load(basePath+obstacles_locked_path);
		han_selected_img = (Texture2D)Resources.Load(basePath+han_selected_path);
		han_not_selected_img = (Texture2D)Resources.Load(basePath+han_not_selected_path);
		han_locked_img = (Texture2D)Resources.Load(basePath+han_locked_path);
		darth_selected_img = (Texture2D)Resources.Load(basePath+darth_selected_path);
		darth_not_selected_img = (Texture2D)Resources.Load(basePath+darth_not_selected_path);
		darth_locked_img = (Texture2D)Resources.Load(basePath+darth_locked_path);
		exhaust_selected_img = (Texture2D)Resources.Load(basePath+exhaust_selected_path);
		exhaust_not_selected_img = (Texture2D)Resources.Load(basePath+exhaust_not_selected_path);
		exhaust_locked_img = (Texture2D)Resources.Load(basePath+exhaust_locked_path);
		
		small_box_img = (Texture2D)Resources.Load(basePath+small_box_path);
		small_line_img = (Texture2D)Resources.Load(basePath+small_line_path);
		easy_selected_img = (Texture2D)Resources.Load(basePath+easy_selected_path);
		easy_deselected_img = (Texture2D)Resources.Load(basePath+easy_deselected_path);
		medium_selected_img = (Texture2D)Resources.Load(basePath+medium_selected_path);
		medium_deselected_img = (Texture2D)Resources.Load(basePath+medium_deselected_path);
		hard_selected_img = (Texture2D)Resources.Load(basePath+hard_selected_path);
		hard_deselected_img = (Texture2D)Resources.Load(basePath+hard_deselected_path);
		jedi_selected_img = (Texture2D)Resources.Load(basePath+jedi_selected_path);
		jedi_deselected_img = (Texture2D)Resources.Load(basePath+jedi_deselected_path);
		
		// Waiting one frame means the first OnGUI call that draws comes after loading has already
		// finished.
		yield return null;
		canDrawGUI = true;
			
		yield return null;
	}
	
	/// <summary>
	/// Unity can call this several times per frame, once for each GUI event. The colour and alpha
	/// are set before the alpha check so that GUI.color always carries the current fade.
	/// </summary>
	public void OnGUI()
	{
		if(!canDrawGUI)return;

		// Among GUI scripts, a lower depth draws on top, so a value of 2 places this panel behind
		// scripts that use lower depths.
		GUI.depth = 2;
		Color color = GUI.color;
		color.r = 1;
		color.g = 1;
		color.b = 1;
		color.a = alpha;
		GUI.color = color;
		
		// Exact comparison works because the panel starts at 0 and finalizeHide sets alpha to
		// exactly 0. A hidden panel therefore takes no clicks.
		if(alpha == 0)return;

		// Converts screen coordinates (origin at bottom-left, y up) to coordinates in the centred
		// panel (origin at top-left, y down). On a 1024x768 screen, a mouse at 512,384 gives mx =
		// 512 - (512 - 405) = 405 and my = 540 - (384 - (384 - 270)) = 270, which is the panel
		// centre.
		mx = Input.mousePosition.x-((Screen.width*.5f)-405);
		my = sh-(Input.mousePosition.y-((Screen.height*.5f)-270));	
		
		isMouseDown = false;
		// A click counts only on the frame the left button is released, only inside the panel, and
		// only in the first OnGUI call of that frame (there is one call per GUI event). Every hit
		// test below reads isMouseDown, so one release produces at most one action.
		if(screenRect.Contains(new Vector2(mx,my)) && Input.GetMouseButtonUp(0) && clickFrame != Time.frameCount)
		{
			isMouseDown = true;				
			clickFrame = Time.frameCount;
		}
		
		// Both panels test clicks whichever one is active, so a click in the dimmed panel both
		// makes it active and acts on the control under the pointer in the same call.
		if(transparencyMissionRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			currentGameMode = MISSION_MODE;				
		}
		else if(transparencyArcadeRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			currentGameMode = ARCADE_MODE;				
		}
			
		// Greys the mission panel only. The RGB is set to 0.5 while the alpha from the fade is
		// kept.
		if(currentGameMode == ARCADE_MODE)
		{
			color = GUI.color;
			color.r = .5f;
			color.g = .5f;
			color.b = .5f;
			GUI.color = color;
		}
		
		// The group origin uses the same offsets as the mx and my conversion, so drawn rects and
		// hit tests line up.
		GUI.BeginGroup(new Rect(Screen.width*.5f-405,Screen.height*.5f-270,810,540));
		drawMission();
		
		// Sets the tint for the arcade panel, since the colour chosen above is still active after
		// drawMission.
		if(currentGameMode == MISSION_MODE)
		{
			color = GUI.color;
			color.r = .5f;
			color.g = .5f;
			color.b = .5f;
			GUI.color = color;
		}
		else
		{
			color = GUI.color;
			color.r = 1;
			color.g = 1;
			color.b = 1;
			GUI.color = color;
		}
		
		drawArcade();
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Called by drawMission on every GUI call. It handles a click on a difficulty row, draws the
	/// four rows with the selected one highlighted, saves the difficulty when it changed and draws
	/// the marker line. A click on the difficulty that is already selected still plays the sound
	/// and resets the mission choice, but nothing is saved.
	/// </summary>
	private void checkDifficultyLevelSelection()
	{
		// Any difficulty change puts the mission selection back to escape. The difficulty
		// branches also run only when isMouseDown is set for this frame.
		if(easyRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			Debug.Log("click easy");
			difficultySelection = DifficultySettings.EASY;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			resetSelectedMissions();
			selectedMissionLevel = GameLevels.ESCAPE;
			isEscapeSelected = true;
		}
		else if(mediumRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			Debug.Log("click medium");
			difficultySelection = DifficultySettings.MEDIUM;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			resetSelectedMissions();
			selectedMissionLevel = GameLevels.ESCAPE;
			isEscapeSelected = true;
		}
		else if(hardRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			Debug.Log("click hard");
			difficultySelection = DifficultySettings.HARD;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			resetSelectedMissions();
			selectedMissionLevel = GameLevels.ESCAPE;
			isEscapeSelected = true;
		}
		else if(jediRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			Debug.Log("click jedi");
			difficultySelection = DifficultySettings.JEDI;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			resetSelectedMissions();
			selectedMissionLevel = GameLevels.ESCAPE;
			isEscapeSelected = true;
		}
		
		// These branches also move the marker rect. If the value matches none of the four
		// constants, no difficulty button is drawn and the marker stays where it was.
		if(difficultySelection == DifficultySettings.EASY)
		{
			currentSmallLineRect = small_line_easyRect;
			GUI.DrawTexture(easyRect,easy_selected_img);
			GUI.DrawTexture(mediumRect,medium_deselected_img);
			GUI.DrawTexture(hardRect,hard_deselected_img);
			GUI.DrawTexture(jediRect,jedi_deselected_img);
		}
		else if(difficultySelection == DifficultySettings.MEDIUM)
		{
			currentSmallLineRect = small_line_mediumRect;
			GUI.DrawTexture(easyRect,easy_deselected_img);
			GUI.DrawTexture(mediumRect,medium_selected_img);
			GUI.DrawTexture(hardRect,hard_deselected_img);
			GUI.DrawTexture(jediRect,jedi_deselected_img);
		}
		else if(difficultySelection == DifficultySettings.HARD)
		{
			currentSmallLineRect = small_line_hardRect;
			GUI.DrawTexture(easyRect,easy_deselected_img);
			GUI.DrawTexture(mediumRect,medium_deselected_img);
			GUI.DrawTexture(hardRect,hard_selected_img);
			GUI.DrawTexture(jediRect,jedi_deselected_img);
		}
		else if(difficultySelection == DifficultySettings.JEDI)
		{
			currentSmallLineRect = small_line_jediRect;
			GUI.DrawTexture(easyRect,easy_deselected_img);
			GUI.DrawTexture(mediumRect,medium_deselected_img);
			GUI.DrawTexture(hardRect,hard_deselected_img);
			GUI.DrawTexture(jediRect,jedi_selected_img);
		}

		// The difficulty is written to SettingsDelegate and PlayerPrefs only on the call where it
		// changed. Updating currentDifficulty right afterwards stops it from being written again
		// on every later call.
		if(currentDifficulty != difficultySelection)
		{
			SettingsDelegate.difficulty = difficultySelection;
			PlayerPrefs.SetInt("difficulty",difficultySelection);
		}
		
		currentDifficulty = difficultySelection;
		
		drawSmallLine();
	}
	
	/// <summary>
	/// Uses the rect chosen by checkDifficultyLevelSelection, so it must run after that choice to
	/// mark the right row.
	/// </summary>
	private void drawSmallLine()
	{
		GUI.DrawTexture(currentSmallLineRect,small_line_img);
	}
	
	/// <summary>
	/// The parameter is the highest completed mission, not the arcade level field. Escape can
	/// always be clicked, and each later button needs one more step: dog fight needs at least 0 and
	/// exhaust port needs at least 5. With 2, for example, escape, dog fight, cannons and obstacles
	/// respond and han solo does not. The else-if chain gives an overlapping click to the earlier
	/// button.
	/// </summary>
	private void checkMissionClickLocations(int level)
	{
		if(escapeRect.Contains(new Vector2(mx,my)))
		{
			Debug.Log("click escape");	
				
			resetSelectedMissions();
			isEscapeSelected = true;
			selectedMissionLevel = GameLevels.ESCAPE;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
		}
		else if(dog_fightRect.Contains(new Vector2(mx,my)) && level>=0)
		{
			Debug.Log("click dogfight");
			
			resetSelectedMissions();
			isDogFightSelected = true;
			selectedMissionLevel = GameLevels.DOG_FIGHT;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
		}
		else if(cannonsRect.Contains(new Vector2(mx,my)) && level>=1)
		{
			Debug.Log("click cannons");
			
			resetSelectedMissions();
			isCannonsSelected = true;
			selectedMissionLevel = GameLevels.CANNONS;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
		}
		else if(obstaclesRect.Contains(new Vector2(mx,my)) && level>=2)
		{
			Debug.Log("click obstacles");	
			
			resetSelectedMissions();
			isObstaclesSelected = true;
			selectedMissionLevel = GameLevels.OBSTACLES;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
		}
		else if(hanRect.Contains(new Vector2(mx,my)) && level>=3)
		{
			Debug.Log("click han solo");	
				
			resetSelectedMissions();
			isHanSelected = true;
			selectedMissionLevel = GameLevels.HAN_SOLO;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
		}
		else if(darthRect.Contains(new Vector2(mx,my)) && level>=4)
		{
			Debug.Log("click darth");
			
			resetSelectedMissions();
			isDarthSelected = true;
			selectedMissionLevel = GameLevels.DARTH_VADER_CHASE;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
		}
		else if(exhaust_portRect.Contains(new Vector2(mx,my)) && level>=5)
		{
			Debug.Log("click exhaust");
			
			resetSelectedMissions();
			isExhaustSelected = true;
			selectedMissionLevel = GameLevels.EXHAUST_PORT;
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
		}
	}
	
	/// <summary>
	/// Clears every mission flag so that the caller can set exactly one.
	/// </summary>
	private void resetSelectedMissions()
	{
			isEscapeSelected = false;
			isDogFightSelected = false;
			isCannonsSelected = false;
			isObstaclesSelected = false;
			isHanSelected = false;
			isDarthSelected = false;
			isExhaustSelected = false;
	}
	
	/// <summary>
	/// Draws the mission panel in a fixed order: background pieces, then difficulty, then mission
	/// clicks, then button images, then Play. Clicks are handled before images are chosen so that a
	/// selection shows highlighted in the same GUI call.
	/// </summary>
	private void drawMission()
	{
		GUI.DrawTexture(transparencyMissionRect,transparency_img);
		GUI.DrawTexture(MissionTitleRect,mission_mode_img);
		GUI.DrawTexture(missionPlayBtnRect,play_btn_img);
		GUI.DrawTexture(missionDividerLineRect,divider_line_img);
		GUI.DrawTexture(missionModeDescRect,mission_desc_img);
		GUI.DrawTexture(small_boxRect,small_box_img);
		
		// The value comes from DataManager on every call, so the unlock state follows progress
		// made elsewhere without a restart.
		highest = DataManager.getHighestMissionlevelComplete();//-1 for not unlocked, 0 for escape unlocked etc...
			
		checkDifficultyLevelSelection();
		
		if(isMouseDown)
			checkMissionClickLocations(highest);
		
		//check levels
		if(highest == -1)
		{
			escapeImage = escape_selected_img;
			dogFightImage = dog_fight_locked_img;
			cannonsImage = cannons_locked_img;
			obstaclesImage = obstacles_locked_img;
			hanImage = han_locked_img;
			darthImage = darth_locked_img;
			exhaustImage = exhaust_locked_img;
		}
		else if(highest == 0)
		{
			escapeImage = (isEscapeSelected)?escape_selected_img:escape_not_selected_img;
			dogFightImage = (isDogFightSelected)?dog_fight_selected_img:dog_fight_not_selected_img;
			cannonsImage = cannons_locked_img;
			obstaclesImage = obstacles_locked_img;
			hanImage = han_locked_img;
			darthImage = darth_locked_img;
			exhaustImage = exhaust_locked_img;
		}
		else if(highest == 1)
		{
			escapeImage = (isEscapeSelected)?escape_selected_img:escape_not_selected_img;
			dogFightImage = (isDogFightSelected)?dog_fight_selected_img:dog_fight_not_selected_img;
			cannonsImage = (isCannonsSelected)?cannons_selected_img:cannons_not_selected_img;
			obstaclesImage = obstacles_locked_img;
			hanImage = han_locked_img;
			darthImage = darth_locked_img;
			exhaustImage = exhaust_locked_img;
		}
		else if(highest == 2)
		{
			escapeImage = (isEscapeSelected)?escape_selected_img:escape_not_selected_img;
			dogFightImage = (isDogFightSelected)?dog_fight_selected_img:dog_fight_not_selected_img;
			cannonsImage = (isCannonsSelected)?cannons_selected_img:cannons_not_selected_img;
			obstaclesImage = (isObstaclesSelected)?obstacles_selected_img:obstacles_not_selected_img;
			hanImage = han_locked_img;
			darthImage = darth_locked_img;
			exhaustImage = exhaust_locked_img;
		}
		else if(highest == 3)
		{
			escapeImage = (isEscapeSelected)?escape_selected_img:escape_not_selected_img;
			dogFightImage = (isDogFightSelected)?dog_fight_selected_img:dog_fight_not_selected_img;
			cannonsImage = (isCannonsSelected)?cannons_selected_img:cannons_not_selected_img;
			obstaclesImage = (isObstaclesSelected)?obstacles_selected_img:obstacles_not_selected_img;
			hanImage = (isHanSelected)?han_selected_img:han_not_selected_img;
			darthImage = darth_locked_img;
			exhaustImage = exhaust_locked_img;
		}
		else if(highest == 4)
		{
			escapeImage = (isEscapeSelected)?escape_selected_img:escape_not_selected_img;
			dogFightImage = (isDogFightSelected)?dog_fight_selected_img:dog_fight_not_selected_img;
			cannonsImage = (isCannonsSelected)?cannons_selected_img:cannons_not_selected_img;
			obstaclesImage = (isObstaclesSelected)?obstacles_selected_img:obstacles_not_selected_img;
			hanImage = (isHanSelected)?han_selected_img:han_not_selected_img;
			darthImage = (isDarthSelected)?darth_selected_img:darth_not_selected_img;
			exhaustImage = exhaust_locked_img;
		}
		else if(highest == 5)
		{
			escapeImage = (isEscapeSelected)?escape_selected_img:escape_not_selected_img;
			dogFightImage = (isDogFightSelected)?dog_fight_selected_img:dog_fight_not_selected_img;
			cannonsImage = (isCannonsSelected)?cannons_selected_img:cannons_not_selected_img;
			obstaclesImage = (isObstaclesSelected)?obstacles_selected_img:obstacles_not_selected_img;
			hanImage = (isHanSelected)?han_selected_img:han_not_selected_img;
			darthImage = (isDarthSelected)?darth_selected_img:darth_not_selected_img;
			exhaustImage = (isExhaustSelected)?exhaust_selected_img:exhaust_not_selected_img;
		}
		else if(highest == 6)
		{
			escapeImage = (isEscapeSelected)?escape_selected_img:escape_not_selected_img;
			dogFightImage = (isDogFightSelected)?dog_fight_selected_img:dog_fight_not_selected_img;
			cannonsImage = (isCannonsSelected)?cannons_selected_img:cannons_not_selected_img;
			obstaclesImage = (isObstaclesSelected)?obstacles_selected_img:obstacles_not_selected_img;
			hanImage = (isHanSelected)?han_selected_img:han_not_selected_img;
			darthImage = (isDarthSelected)?darth_selected_img:darth_not_selected_img;
			exhaustImage = (isExhaustSelected)?exhaust_selected_img:exhaust_not_selected_img;
		}
		
		GUI.DrawTexture(escapeRect,escapeImage);
		GUI.DrawTexture(dog_fightRect,dogFightImage);
		GUI.DrawTexture(cannonsRect,cannonsImage);
		GUI.DrawTexture(obstaclesRect,obstaclesImage);
		GUI.DrawTexture(hanRect,hanImage);
		GUI.DrawTexture(darthRect,darthImage);
		GUI.DrawTexture(exhaust_portRect,exhaustImage);
		
		// Saves the chosen mission as the starting level before gameplay starts. hide runs as a
		// coroutine, so the panel keeps drawing while it fades out.
		if(missionPlayBtnRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			DataManager.setStartingLevel(selectedMissionLevel);
			StartCoroutine(hide());						
			MainMenu.getInstance().startGamePlay();
		}
	}
	
	/// <summary>
	/// Draws the arcade panel. A mode button click sets the mode and its default ship, a mode
	/// change resets the slider, and then ship selection, the sub-level slider and Play are
	/// handled. Hit tests use else-if, so where the mode button rects overlap, the earlier test
	/// takes the click.
	/// </summary>
	private void drawArcade()
	{
		GUI.DrawTexture(transparencyArcadeRect,transparency_img);
		GUI.DrawTexture(ArcadeTitleRect,arcade_mode_img);
		GUI.DrawTexture(arcadePlayBtnRect,play_btn_img);
		GUI.DrawTexture(arcadeDividerLineTopRect,divider_line_img);
		GUI.DrawTexture(arcadeDividerLineMiddleRect,divider_line_img);
		GUI.DrawTexture(arcadeDividerLineRect,divider_line_img);
		GUI.DrawTexture(arcadeModeDescRect,arcade_desc_img);
		GUI.DrawTexture(ArcadeLevelRect,arcade_level_img);
		GUI.DrawTexture(pickYourShipRect,pickShip_img);
		
		// Choosing a mode also replaces the ship: trench and dog fight reset it to the X-wing, and
		// Han Solo resets it to the Falcon.
		if(tfa_selectedRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			resetSelectedShip();		
			shipMode = ShipModes.SHIP_XWING;
			isXwingSelected = true;
			selectedMode = 0;
		}
		else if(dfa_selectedRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			resetSelectedShip();
			shipMode = ShipModes.SHIP_XWING;
			isXwingSelected = true;
			selectedMode = 1;
		}
		else if(hsa_selectedRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			resetSelectedShip();
			shipMode = ShipModes.SHIP_FALCON;
			isFalconSelected = true;
			selectedMode = 2;
		}
		
		switch(selectedMode)
		{
			case 0:
				GUI.DrawTexture(tfa_selectedRect,tfa_selected_img);
				GUI.DrawTexture(dfa_selectedRect,dfa_not_selected_img);
				GUI.DrawTexture(hsa_selectedRect,hsa_not_selected_img);
				break;
			case 1:
				GUI.DrawTexture(tfa_selectedRect,tfa_not_selected_img);
				GUI.DrawTexture(dfa_selectedRect,dfa_selected_img);
				GUI.DrawTexture(hsa_selectedRect,hsa_not_selected_img);
				break;
			case 2:
				GUI.DrawTexture(tfa_selectedRect,tfa_not_selected_img);
				GUI.DrawTexture(dfa_selectedRect,dfa_not_selected_img);
				GUI.DrawTexture(hsa_selectedRect,hsa_selected_img);
				break;
		}
		
		// For example, with the trench slider at 2, switching to dog fight with levelDF = 3 sets
		// level and maxLevelToShow to 3. currentMode is updated only after the slider, so this
		// branch runs once for each switch.
		if(selectedMode != currentMode)
		{
			if(selectedMode == 0)
				level = levelTR;
			else if(selectedMode == 1)
				level = levelDF;
			else if(selectedMode == 2)
				level = levelHS;
				
			maxLevelToShow = level;
		}
		
		drawShipSelection();
		
		// With the default offsets, the minimum label 1 sits at x 478 and the maximum label at 470
		// + 184 + 25 + 43 = 722, both at y 248.
		GUI.Label(new Rect(435+leftSliderBuffer,278+topSliderBuffer,10,24),""+1);
		GUI.Label(new Rect(470+184+25+leftSliderBuffer,278+topSliderBuffer,20,24),""+maxLevelToShow);
		
		// HorizontalSlider returns a float between 1 and the mode's maximum, and FloorToInt rounds
		// it down to a whole sub-level. A drag to 2.7 gives 2, and the maximum is reached only at
		// the far right end.
		if(selectedMode == 0)			
			level = Mathf.FloorToInt(GUI.HorizontalSlider(new Rect(474+leftSliderBuffer,283+topSliderBuffer,180,24),level,1,levelTR));
		else if(selectedMode == 1)
			level = Mathf.FloorToInt(GUI.HorizontalSlider(new Rect(474+leftSliderBuffer,283+topSliderBuffer,180,24),level,1,levelDF));
		else if(selectedMode == 2)
			level = Mathf.FloorToInt(GUI.HorizontalSlider(new Rect(474+leftSliderBuffer,283+topSliderBuffer,180,24),level,1,levelHS));		

		currentMode = selectedMode;
		
		// Shows the sub-level that will be used, at x 446 + 113 + 43 = 602.
		GUI.Label(new Rect(446+113+leftSliderBuffer,295+topSliderBuffer,60,24),""+level);

		// Sets both the arcade level for the mode and its sub-level before gameplay starts. Each
		// mode has its own DataManager setter for the sub-level.
		if(arcadePlayBtnRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			
			switch(selectedMode)
			{
				case 0:
					DataManager.setStartingLevel(GameLevels.TRENCH_RUN_ARCADE);
					break;
				case 1:
					DataManager.setStartingLevel(GameLevels.DOG_FIGHT_ARCADE);
					break;
				case 2:
					DataManager.setStartingLevel(GameLevels.HAN_SOLO_ARCADE);
					break;
			}
			
			if(selectedMode == 0)
				DataManager.setStartingTrenchRunArcadeSubLevel(level);			
			else if(selectedMode == 1)
				DataManager.setstartingDogFightArcadeSubLevel(level);				
			else if(selectedMode == 2)
				DataManager.setStartingHanSoloArcadeSubLevel(level);		
			
			
			StartCoroutine(hide());						
			MainMenu.getInstance().startGamePlay();
		}
	}
	
	/// <summary>
	/// Which ships can be picked depends on the mode. In trench, the X-wing, Y-wing and Falcon
	/// respond. In dog fight, all five respond. The Falcon branch has no mode check, so it responds
	/// in every mode. The first matching rect in the else-if chain takes the click.
	/// </summary>
	private void drawShipSelection()
	{
		if(xwingShipRect.Contains(new Vector2(mx,my)) && isMouseDown && (selectedMode == 0 || selectedMode == 1))
		{
			resetSelectedShip();
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			shipMode = ShipModes.SHIP_XWING;
			isXwingSelected = true;
		}
		else if(darthShipRect.Contains(new Vector2(mx,my)) && isMouseDown && selectedMode == 1)
		{
			resetSelectedShip();
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			shipMode = ShipModes.SHIP_DARTH_TIE;
			isDarthTieSelected = true;
		}
		else if(ywingShipRect.Contains(new Vector2(mx,my)) && isMouseDown && (selectedMode == 0 || selectedMode == 1))
		{
			resetSelectedShip();
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			shipMode = ShipModes.SHIP_YWING;
			isYwingSelected = true;
		}
		else if(tieShipRect.Contains(new Vector2(mx,my)) && isMouseDown && selectedMode == 1)
		{
			resetSelectedShip();
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			shipMode = ShipModes.SHIP_TIE_FIGHTER;
			isTieSelected = true;
		}
		else if(falconShipRect.Contains(new Vector2(mx,my)) && isMouseDown)
		{
			resetSelectedShip();
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			shipMode = ShipModes.SHIP_FALCON;
			isFalconSelected = true;
		}
		
		// This write happens on every GUI call, not only when the ship changes.
		PlayerPrefs.SetInt("shipIndex",shipMode);
		
		// The images follow the same mode rules as the clicks. Ships that cannot be picked in
		// trench are drawn faded. In Han Solo mode every ship except the Falcon is faded and the
		// Falcon is drawn as selected whatever its flag says.
		switch(selectedMode)
		{
			case 0:
				xwingToShow = (isXwingSelected)?xwing_selected_img:xwing_img;
				darthToShow = darth_faded_img;
				ywingToShow = (isYwingSelected)?ywing_selected_img:ywing_img;
				tieToShow = tie_faded_img;
				falconToShow = (isFalconSelected)?falcon_selected_img:falcon_img;
				break;
			case 1:
				xwingToShow = (isXwingSelected)?xwing_selected_img:xwing_img;
				darthToShow = (isDarthTieSelected)?darthTie_selected_img:darth_img;
				ywingToShow = (isYwingSelected)?ywing_selected_img:ywing_img;
				tieToShow = (isTieSelected)?tie_selected_img:tie_img;
				falconToShow = (isFalconSelected)?falcon_selected_img:falcon_img;
				break;
			case 2:
				xwingToShow = xwing_faded_img;
				darthToShow = darth_faded_img;
				ywingToShow = ywing_faded_img;
				tieToShow = tie_faded_img;
				falconToShow = falcon_selected_img;
				break;
		}
		
		GUI.DrawTexture(xwingShipRect, xwingToShow);
		GUI.DrawTexture(darthShipRect, darthToShow);
		GUI.DrawTexture(ywingShipRect, ywingToShow);
		GUI.DrawTexture(tieShipRect, tieToShow);
		GUI.DrawTexture(falconShipRect, falconToShow);
	}
	
	/// <summary>
	/// Clears every ship flag so that the caller can set exactly one.
	/// </summary>
	private void resetSelectedShip()
	{
		isXwingSelected = false;
		isDarthTieSelected = false;
		isYwingSelected = false;
		isTieSelected = false;
		isFalconSelected = false;
	}
	
	/// <summary>
	/// Snaps alpha to exactly 0, which OnGUI relies on to stop drawing and taking clicks, and then
	/// tells MainMenu the hide has finished.
	/// </summary>
	private void finalizeHide()
	{
		alpha = 0;
		MainMenu.getInstance().handleHideComplete();		
	}
	
	/// <summary>
	/// Snaps alpha to exactly 1, since the fade steps can overshoot, and then tells MainMenu the
	/// show has finished.
	/// </summary>
	private void finalizeShow()
	{
		alpha = 1;
		MainMenu.getInstance().handleShowComplete();
	}
	
	/// <summary>
	/// Lowers alpha by 0.05 per step and waits 0.01 seconds between steps, which resumes no sooner
	/// than the next frame. From 1 this is about 20 steps; float rounding can leave a tiny
	/// remainder that adds one more step. The loop ends only once alpha is 0 or below, so
	/// finalizeHide then runs.
	/// </summary>
	public IEnumerator hide()
	{
		while(alpha > 0)
		{
			alpha -= .05f;
			yield return new WaitForSeconds(.01f);
		}
		
		if(alpha <= 0)finalizeHide();
		
		showing = false;
	}
	
	/// <summary>
	/// The reverse of hide: alpha rises by 0.05 per step until it reaches 1 or more, then
	/// finalizeShow clamps it to 1 and notifies MainMenu before showing is set.
	/// </summary>
	public IEnumerator show()
	{
		while(alpha < 1)
		{
			alpha += .05f;
			yield return new WaitForSeconds(.01f);
		}
		
		if(alpha >= 1)finalizeShow();
		
		showing = true;
	}
	
	public void Main(){}
}
