/*
 * Shows an 810x540 leaderboard panel centred on screen, where a player enters a name to submit a
 * score or browses the mission table and three arcade tables from a remote score service. Start
 * resolves the two service URLs from an XML file; addScore and getScore then send requests, empty
 * rows and rankings, and hand the reply to parseLeaderboardData, which fills rows, rankings and
 * addedRank for the draw methods. OnGUI turns raw mouse state into one click per release, switches
 * currentView from the tab buttons and draws whichever view currentView names. show and hide fade
 * alpha in steps, and OnGUI does nothing while alpha is 0. score, level and modeID are never
 * assigned in this class; addScore reads them as they stand.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Xml;

public class Leaderboard : MonoBehaviour
{
	// Display Constants
	public static string VIEW_ENTER_NAME 	          = "viewEnterName";       	// Used to initially display when user first gets a high score  
	public static string VIEW_ADD_SCORE_MISSION       = "viewAddScoreMission";  // Used to add score and display leaderboard
	public static string VIEW_ADD_SCORE_ARCADE	      = "viewAddScoreArcade";   // Used to add score and display leaderboard
	public static string VIEW_LEADERBOARD_MISSION     = "viewLeaderboardMission"; // View Leaderboard for Mission
	public static string VIEW_LEADERBOARD_TRA  	      = "viewLeaderboardTRA";  // View leaderboard for TRA
	public static string VIEW_LEADERBOARD_DFA  	      = "viewLeaderboardDFA";  // View leaderboard for DFA
	public static string VIEW_LEADERBOARD_HSA  	      = "viewLeaderboardHSA";  // View leaderboard for HSA
	/// <summary>
	/// Compared by string value in OnGUI; a value matching no VIEW_ constant draws only the loading
	/// overlay, if any. The tab buttons, addScore and finalizeShow change it.
	/// </summary>
	public static string currentView;
						
	/// <summary>
	/// score and level go into the addScore URL; score is also drawn as the player's added score,
	/// formatted n0 so 1234.6 shows as 1,235 in an English culture.
	/// </summary>
	public static float score;
	public static int level;
	
	/// <summary>
	/// These values are sent as lid; addScore treats modeID equal to MODE_MISSION as mission and
	/// every other value as arcade.
	/// </summary>
	public static int MODE_MISSION                    = 0;
	public static int MODE_TRA                        = 5;
	public static int MODE_DFA                        = 6;
	public static int MODE_HSA                        = 7;
	public static int modeID;
	
	/// <summary>
	/// Set only after a show or hide fade loop ends.
	/// </summary>
	public bool showing = false;
	public Texture2D enterNameBG;
	public Texture2D addMissionScoreBG;
	public Texture2D addArcadeScoreBG;
	public Texture2D missionLeaderboardBG;
	public Texture2D arcadeLeaderboardBG;
	
	public Texture2D mission_Selected;
	public Texture2D mission_NotSelected;
	public Texture2D TRA_Selected;
	public Texture2D TRA_NotSelected;
	public Texture2D DFA_Selected;
	public Texture2D DFA_NotSelected;
	public Texture2D HSA_Selected;
	public Texture2D HSA_NotSelected;
	
	public Texture2D loadingTexture;
	
	/// <summary>
	/// Fade level from 0 to 1 applied through GUI.color; at exactly 0 OnGUI returns before any
	/// input handling or drawing.
	/// </summary>
	float alpha = 0;
	
	public GUISkin fontRow;
	public GUISkin fontM22;
	public GUISkin fontM24;
	public GUISkin fontAddedScore;
	
	public GUIStyle scoreStyle;
	public GUIStyle levelStyle;
	public GUIStyle playerStyle;
	public GUIStyle playerMissionStyle;
	
	public GUIStyle addScoreStyle;
	public GUIStyle addLevelStyle;
	public GUIStyle addPlayerStyle;
	public GUIStyle rankStyle;

	/// <summary>
	/// Panel size; the 405 and 270 in OnGUI are half of these, which centres the panel on screen.
	/// </summary>
	int sw = 810;
	int sh = 540;
	
	/// <summary>
	/// isMouseDown tracks a press made while the window has focus; isMouseReleased is true for at
	/// most one OnGUI pass after that press ends.
	/// </summary>
	bool isMouseDown = false;
	bool isMouseReleased = false;
	float mx;
	float my;
	/// <summary>
	/// All rects are in panel coordinates with the origin at the panel's top-left corner, because
	/// drawing happens inside GUI.BeginGroup and mx, my are converted to that space.
	/// </summary>
	Rect fullRect               = new Rect(0, 0, 			810, 		540);
	Rect missionButtonRect		= new Rect(267, 117, 		85, 		26);
	Rect TRAButtonRect			= new Rect(372, 117, 		85, 		26);
	Rect DFAButtonRect			= new Rect(475, 117, 		85, 		26);
	Rect HSAButtonRect			= new Rect(579, 117, 		85, 		26);
	/// <summary>
	/// Entry for the score just submitted, taken from the trailing object of an add reply; the add
	/// views read its rank key.
	/// </summary>
	Boo.Lang.Hash addedRank;
	Boo.Lang.Hash playerScore;
	Rect startingRow_viewScores	= new Rect(150, 196, 		159,  		20);
	/// <summary>
	/// Row n of a table is drawn at top viewNormalTop + n*rowSpacer, so the tenth row (n = 9) sits
	/// at 194 + 189 = 383.
	/// </summary>
	int viewNormalLeft			= 180;
	int viewNormalTop			= 194;
	int rowSpacer 				= 21;
	
	Rect addedScoreRect			= new Rect(157, 246, 		119, 		24);
	/// <summary>
	/// The submitted score's rank is drawn here, below addedScoreRect.
	/// </summary>
	public Rect addedRankRect	= new Rect(196, 327, 		100, 		24);
	
	Rect submitNameRect			= new Rect(521, 269, 		77, 		23);
	Rect txtNameRect			= new Rect(322, 217, 		381, 		36);
	
	/// <summary>
	/// Placeholder text; drawEnterName clears it when the field is pressed while it still reads
	/// exactly this.
	/// </summary>
	string userNameEntered		= "Enter Name";
	bool showNameAlert			= false;
	/// <summary>
	/// Each guards its coroutine against a second request while one is pending: scoreSubmitted for
	/// addScore, requestedScore for getScore.
	/// </summary>
	bool scoreSubmitted			= false;
	bool requestedScore			= false;
	/// <summary>
	/// Index into userNameEntered kept by Update while it removes characters in place.
	/// </summary>
	int charCounter				= 0;
	
	/// <summary>
	/// rows holds one hash per leaderboard entry and rankings one single-pair hash per
	/// rank-to-level mapping; both are replaced by new empty arrays before each request and on
	/// hide.
	/// </summary>
	UnityScript.Lang.Array rows      = new UnityScript.Lang.Array();
	UnityScript.Lang.Array rankings;
	/// <summary>
	/// Pieces of the last reply after splitting at the }{ boundary; used only inside
	/// parseLeaderboardData.
	/// </summary>
	UnityScript.Lang.Array addRankAry = new UnityScript.Lang.Array();
	
	/// <summary>
	/// True while a request is in flight; OnGUI then overlays loadingTexture on the whole panel.
	/// </summary>
	bool isLoading = false;
	
	// NEW STATIC SERVER URLs
	public static string baseAddScoreURL      = "http://203.0.113.10:8080/leaderboard/addscore.jspx"; 
	/// <summary>
	/// Defaults used by requests made before resolveBaseURL completes or when it fails; on success
	/// it overwrites both.
	/// </summary>
	public static string baseGetScoreURL      = "http://203.0.113.10:8080/leaderboard/json.jspx";

/****
 * BEGIN NEW LOGIC
 */
	public IEnumerator resolveBaseURL(){
		// In the editor the XML file name is appended to a fixed remote base; elsewhere the bare
		// file name is requested as given.
		string xmlURL = "leaderboardURLs.xml";
		string iosURL = (Application.isEditor) ? "http://www.games.example/iphone/games/TrenchRun/web/" : "";
		Debug.Log("resolveBaseURL called: "+iosURL+xmlURL);
		WWW www = new WWW(iosURL+xmlURL);
		yield return www;
		// On error both base URLs keep their current values.
		if (www.error != null) {  
			Debug.Log("Error in getting data: "+www.error);			 
		} else  {
			Debug.Log("WHat'd I get back?"+www.data);
			XmlDocument xmlDoc = parseXML(www.data);
			
			// Takes the url attribute of the first addScore and first getScore element; a missing
			// element or attribute throws here and ends the coroutine.
			baseAddScoreURL 	= xmlDoc.GetElementsByTagName("addScore").Item(0).Attributes["url"].Value;
			baseGetScoreURL 	= xmlDoc.GetElementsByTagName("getScore").Item(0).Attributes["url"].Value;
			
			Debug.Log("URL's: "+baseAddScoreURL+", "+baseGetScoreURL);
			
		}
	}
	private XmlDocument parseXML(string data){
		XmlDocument xmlDoc = new XmlDocument();
		// With a null XmlResolver, external resources such as referenced DTDs are not fetched
		// while loading.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(data);
		xmlDoc.PreserveWhitespace = true;
		return xmlDoc;
	}
/****
 * END NEW LOGIC
 */



	// Use this for initialization
	public void Start () {
		Debug.Log("Leaderboard.Start()");
		// Runs as a coroutine, so startup does not wait for the URL file.
		StartCoroutine(resolveBaseURL());
	}
	
	/// <summary>
	/// Filters the typed name down to ASCII letters, digits and underscore: codes 48–57 and 65–122
	/// pass, except 91–94 and 96. It runs only on frames where a key was typed, and drawEnterName
	/// calls it again after the text field has taken input.
	/// </summary>
	public void Update() {
		// Copy/paste from: http://unity3d.com/support/documentation/ScriptReference/Input.inputString.html
		
		if(Input.inputString.Length < 1)
			return;
		int ascii;
		// Starts at -1 so the first increment gives index 0. foreach walks the string as it was
		// when the loop began while removals act on userNameEntered, and the decrement keeps the
		// index aligned: for "ab-c", '-' at index 2 is removed, the counter drops to 1, and 'c' is
		// then found at index 2 of "abc".
		charCounter = -1;
		foreach (char c in userNameEntered) {
			ascii = System.Convert.ToInt32(c);
			
			charCounter++;
			Debug.Log("ascii Code? "+c+", "+ascii);
	    	// backspace
	    	if (c == '\b' || c == '\n' || ascii == 10)
	        	continue;
	        // Test 0-9, A-Z, a-z
	        else {
	        	if( ((ascii >= 65 && ascii <= 122) || (ascii >= 48 && ascii <= 57))
	        		&& !(ascii == 91 || ascii == 93 || ascii == 92 || ascii == 94 || ascii == 96 || ascii == 32)
	        		)
	        		continue;
	        	if(userNameEntered.Length > 0) {
					userNameEntered = userNameEntered.Substring(0, charCounter) + userNameEntered.Substring(charCounter+1);
					charCounter--;
				}
	        }
	    }
	}
	
	public void OnGUI() {
		// Drawn beneath OnGUI scripts with a lower GUI.depth. The faded alpha is set on GUI.color
		// before the early return so every draw below uses it.
		GUI.depth = 2;
		Color col = GUI.color;
		col.a = alpha;
		GUI.color = col;
		if(alpha == 0)
			return;
			
		// BEGIN - this is special for the website where Unity continues to eat my input
		if(Input.GetMouseButtonDown(0) && ScreenInfo.windowInFocus)
			isMouseDown = true;
		else if(Input.GetMouseButtonUp(0) || !ScreenInfo.windowInFocus) {
			// OnGUI runs several times per frame while GetMouseButtonUp stays true for that frame;
			// requiring isMouseDown, which is cleared right after, makes one release set
			// isMouseReleased once.
			if(ScreenInfo.windowInFocus && isMouseDown)
				isMouseReleased = true;
			isMouseDown = false;
		}
		// Converts the mouse to panel space: x is shifted by the panel's left edge, and y, which
		// Input measures from the bottom, is shifted by the bottom edge and flipped. On a 1024x768
		// screen, mouse (400, 524) gives mx = 400 - 107 = 293 and my = 540 - (524 - 114) = 130,
		// inside missionButtonRect.
		mx = Input.mousePosition.x - (Screen.width*0.5f - (405));
		my = sh - (Input.mousePosition.y - (Screen.height*0.5f - (270)) );
		// Each tab sets currentView, starts a fetch for its mode and starts MainMenu's
		// playUIButton coroutine; if a fetch is already pending getScore returns at once, while
		// currentView still changes.
		if(missionButtonRect.Contains(new Vector2(mx, my)) && isMouseReleased) {
			currentView = VIEW_LEADERBOARD_MISSION;
			this.StartCoroutine(getScore(MODE_MISSION));
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			isMouseReleased = true;
		}
		if(TRAButtonRect.Contains(new Vector2(mx, my)) && isMouseReleased) {
			currentView = VIEW_LEADERBOARD_TRA;
			this.StartCoroutine(getScore(MODE_TRA));
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			isMouseReleased = true;
		}
		if(DFAButtonRect.Contains(new Vector2(mx, my)) && isMouseReleased) {
			currentView = VIEW_LEADERBOARD_DFA;
			this.StartCoroutine(getScore(MODE_DFA));
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			isMouseReleased = true;
		}
		if(HSAButtonRect.Contains(new Vector2(mx, my)) && isMouseReleased) {
			currentView = VIEW_LEADERBOARD_HSA;
			this.StartCoroutine(getScore(MODE_HSA));
			MainMenu.getInstance().StartCoroutine(MainMenu.getInstance().playUIButton());
			isMouseReleased = true;
		}
		// Consumes the release so it can trigger a tab only in this pass.
		isMouseReleased = false;
		// END - this is special for the website where Unity continues to eat my input
		
		GUI.BeginGroup(new Rect(Screen.width*0.5f - 405,Screen.height*0.5f - 270,810,540));
		if(currentView == VIEW_ENTER_NAME) {
			drawEnterName();
		} else if(currentView == VIEW_ADD_SCORE_MISSION) {
			// In the add views every tab uses its NotSelected image; in the browse views only the
			// tab matching currentView uses its Selected image.
			GUI.DrawTexture(fullRect, mission_NotSelected);
			GUI.DrawTexture(fullRect, TRA_NotSelected);
			GUI.DrawTexture(fullRect, DFA_NotSelected);
			GUI.DrawTexture(fullRect, HSA_NotSelected);
			
			drawLeaderboardAddMission();
			// Rows are drawn only once a reply has been parsed; until then rows is empty.
			if(rows.length > 0)
				drawMissionAddRows();
		} else if(currentView == VIEW_ADD_SCORE_ARCADE) {
			GUI.DrawTexture(fullRect, mission_NotSelected);
			GUI.DrawTexture(fullRect, TRA_NotSelected);
			GUI.DrawTexture(fullRect, DFA_NotSelected);
			GUI.DrawTexture(fullRect, HSA_NotSelected);
			
			drawLeaderboardAddArcade();
			if(rows.length > 0)
				drawArcadeAddRows();
		} else if(currentView == VIEW_LEADERBOARD_MISSION) {
			GUI.DrawTexture(fullRect, mission_Selected);
			GUI.DrawTexture(fullRect, TRA_NotSelected);
			GUI.DrawTexture(fullRect, DFA_NotSelected);
			GUI.DrawTexture(fullRect, HSA_NotSelected);
			
			drawLeaderboardMission();
			if(rows.length > 0)
				drawMissionRows();
		} else if(currentView == VIEW_LEADERBOARD_DFA) {
		    GUI.DrawTexture(fullRect, mission_NotSelected);
			GUI.DrawTexture(fullRect, TRA_NotSelected);
			GUI.DrawTexture(fullRect, DFA_Selected);
			GUI.DrawTexture(fullRect, HSA_NotSelected);
			
			drawLeaderboardArcade();
			if(rows.length > 0)
				drawArcadeRows(); 
		} else if(currentView == VIEW_LEADERBOARD_TRA) {
		    GUI.DrawTexture(fullRect, mission_NotSelected);
			GUI.DrawTexture(fullRect, TRA_Selected);
			GUI.DrawTexture(fullRect, DFA_NotSelected);
			GUI.DrawTexture(fullRect, HSA_NotSelected);
			
			drawLeaderboardArcade();
			if(rows.length > 0)
				drawArcadeRows(); 
		} else if(currentView == VIEW_LEADERBOARD_HSA) {
		    GUI.DrawTexture(fullRect, mission_NotSelected);
			GUI.DrawTexture(fullRect, TRA_NotSelected);
			GUI.DrawTexture(fullRect, DFA_NotSelected);
			GUI.DrawTexture(fullRect, HSA_Selected);
			
			drawLeaderboardArcade();
			if(rows.length > 0)
				drawArcadeRows(); 
		}
		// Drawn last so it covers the view while isLoading is set.
		if(isLoading)
			GUI.DrawTexture(new Rect(0, 0, sw, sh), loadingTexture);
		GUI.EndGroup();
		
		
	}
	
	/// <summary>
	/// Draws up to ten entries in rows order with score and name columns; every key of a row hash
	/// is checked, so keys other than score and name are ignored.
	/// </summary>
	private void drawMissionRows() {
		GUI.skin = fontRow;
		int counter = 0;
		foreach(Boo.Lang.Hash row in rows) {
			foreach(object key in row.Keys) {
				if("score".Equals(key)){
					// The score goes through float and is floored before n0 formatting, so 77777
					// shows as 77,777 in an English culture; names are URL-decoded for display.
					string scoreStr = (Mathf.FloorToInt(System.Convert.ToSingle(row[key]))).ToString("n0");
					GUI.Label(new Rect(viewNormalLeft,viewNormalTop+counter*rowSpacer,159,20), scoreStr, scoreStyle);			
				} else if("name".Equals(key)) {
					string nameStr = row[key].ToString();										
					GUI.Label(new Rect(viewNormalLeft+205,viewNormalTop+counter*rowSpacer,159,20), WWW.UnEscapeURL(nameStr), playerMissionStyle);			
				}
			}
			counter++;
			if(counter == 10)
				break;
		}		
	}
	
	/// <summary>
	/// Same as drawMissionRows in the add layout, followed by the player's own score and the rank
	/// from addedRank, which must already hold a rank key from an add reply.
	/// </summary>
	private void drawMissionAddRows() {
		GUI.skin = fontRow;
		int counter = 0;
		foreach(Boo.Lang.Hash row in rows) {
			foreach(object key in row.Keys) {
				if("score".Equals(key)){
					string scoreStr = (Mathf.FloorToInt(System.Convert.ToSingle(row[key]))).ToString("n0");
					GUI.Label(new Rect(viewNormalLeft+225,viewNormalTop+counter*rowSpacer,159,24), scoreStr, addScoreStyle);			
				} else if("name".Equals(key)) {
					string nameStr = row[key].ToString();										
					GUI.Label(new Rect(viewNormalLeft+300,viewNormalTop+counter*rowSpacer,159,24), WWW.UnEscapeURL(nameStr), addPlayerStyle);			
				}
			}
			counter++;
			if(counter == 10) {
				break;
			}
		}
		int rank = Mathf.FloorToInt(System.Convert.ToSingle(addedRank["rank"]));
		GUI.skin = fontAddedScore;
		GUI.Label(addedScoreRect, Leaderboard.score.ToString("n0"));
		GUI.Label(addedRankRect, rank.ToString("n0"), rankStyle);
	}
	
	/// <summary>
	/// Arcade tables show score, a level looked up from the entry's rank, and name; the row's own
	/// level key is not drawn.
	/// </summary>
	private void drawArcadeRows() {
		GUI.skin = fontRow;
		int counter = 0;
		foreach(Boo.Lang.Hash row in rows) {
			foreach(object key in row.Keys) {
				if("score".Equals(key)){
					string scoreStr = (Mathf.FloorToInt(System.Convert.ToSingle(row[key]))).ToString("n0");
					GUI.Label(new Rect(viewNormalLeft,viewNormalTop+counter*rowSpacer,159,24), scoreStr, scoreStyle);			
				} else if("rank".Equals(key)) {
					// The rank value must convert to int; parseValue yields an int for
					// whole-number text.
					int rankVal = System.Convert.ToInt32(row[key]);
					int levelValue = getLevelFromRank(rankVal);
					GUI.Label(new Rect(viewNormalLeft+205,viewNormalTop+counter*rowSpacer,159,24), levelValue.ToString(), levelStyle);			
				} else if("name".Equals(key)) {
					string nameStr = row[key].ToString();										
					GUI.Label(new Rect(viewNormalLeft+335,viewNormalTop+counter*rowSpacer,159,24), WWW.UnEscapeURL(nameStr), playerStyle);			
				}
			}
			counter++;
			if(counter == 10)
				break;
		}		
	}
	
	private void drawArcadeAddRows() {
		GUI.skin = fontRow;
		int counter = 0;
		foreach(Boo.Lang.Hash row in rows) {
			foreach(object key in row.Keys) {
				if("score".Equals(key)){
					string scoreStr = (Mathf.FloorToInt(System.Convert.ToSingle(row[key]))).ToString("n0");
					GUI.Label(new Rect(viewNormalLeft+225,viewNormalTop+counter*rowSpacer,159,24), scoreStr, addScoreStyle);			
				} else if("rank".Equals(key)) {
					int rankVal = System.Convert.ToInt32(row[key]);
					int levelValue = getLevelFromRank(rankVal);
					GUI.Label(new Rect(viewNormalLeft+300,viewNormalTop+counter*rowSpacer,159,24), levelValue.ToString(), addLevelStyle);			
				} else if("name".Equals(key)) {
					string nameStr = row[key].ToString();										
					GUI.Label(new Rect(viewNormalLeft+340,viewNormalTop+counter*rowSpacer,159,24), WWW.UnEscapeURL(nameStr), addPlayerStyle);				
				}
			}
			counter++;
			if(counter == 10) {
				break;
			}
		}
		int rank = Mathf.FloorToInt(System.Convert.ToSingle(addedRank["rank"]));
		GUI.skin = fontAddedScore;
		GUI.Label(addedScoreRect, Leaderboard.score.ToString("n0"));
		GUI.Label(addedRankRect, rank.ToString("n0"), rankStyle);
	}
	
	/// <summary>
	/// Finds the single-pair hash in rankings whose key is the rank's decimal text and returns its
	/// value as an int. Keys match only exactly: with mappings 15:11 and 25:12, rank 15 gives 11,
	/// while rank 20 finds none and gives 0, as does an empty rankings list.
	/// </summary>
	private int getLevelFromRank(int rankValue) {
		int levelValue = 0;
		foreach(Boo.Lang.Hash rankObj in rankings) {
			foreach(object key in rankObj.Keys) {
				if(rankValue.ToString().Equals(key)) {
					levelValue = int.Parse(rankObj[key].ToString());
					return levelValue;
				}
			}
		}
		return levelValue;
	}
	
	private void drawLeaderboardAddMission() {
		GUI.DrawTexture(fullRect, addMissionScoreBG);
	}
	
	private void drawLeaderboardAddArcade() {
		GUI.DrawTexture(fullRect, addArcadeScoreBG);
	}
	
	private void drawLeaderboardMission() {
		GUI.DrawTexture(fullRect, missionLeaderboardBG);
	}
	
	private void drawLeaderboardArcade() {
		GUI.DrawTexture(fullRect, arcadeLeaderboardBG);
	}

	private void drawEnterName() {
		GUI.DrawTexture(new Rect(0, 0, sw, sh), enterNameBG);
		GUI.skin = fontM24;
		// Limits the field to 10 characters.
		userNameEntered = GUI.TextField(txtNameRect, userNameEntered, 10);
		Update(); // filters what the field just took in (Update ran before it), so the Submit button sends no rejected character
		// Uses the press, not the release, so the placeholder vanishes as soon as the field is
		// pressed.
		if(txtNameRect.Contains(new Vector2(mx, my)) && isMouseDown && userNameEntered == "Enter Name")
			userNameEntered = string.Empty;
			
		// True on every OnGUI pass while the mouse is held over Submit, or in the frame Return is
		// released, so addScore relies on scoreSubmitted to send one request; an empty name shows
		// the alert instead.
		if (submitNameRect.Contains(new Vector2(mx, my)) && isMouseDown  || Input.GetKeyUp(KeyCode.Return)) {
			if(userNameEntered.Length < 1)
				showNameAlert = true;
			else
				this.StartCoroutine(addScore());
		}
		if (!showNameAlert)
			return;
		
		GUI.skin = fontM22;
		// The alert is a 300x200 button centred on the panel; clicking it dismisses the alert.
		if (GUI.Button(new Rect(sw*0.5f - 150, sh*0.5f - 100, 300, 200), "Please enter a valid\nplayer name"))
			showNameAlert = false;
	}
	
	/// <summary>
	/// Submits the entered name and score, switches to the add view for modeID and parses the reply
	/// into rows, rankings and addedRank.
	/// </summary>
	IEnumerator addScore() {
		if(scoreSubmitted) // try to avoid multiple requests
			yield break;
		// Stays true after a successful submission; it is cleared when the reply is seven
		// characters or fewer, or when show completes on the enter-name view.
		scoreSubmitted = true;
		rows = new UnityScript.Lang.Array();
		rankings = new UnityScript.Lang.Array();
		currentView = (Leaderboard.modeID == Leaderboard.MODE_MISSION) ? Leaderboard.VIEW_ADD_SCORE_MISSION : Leaderboard.VIEW_ADD_SCORE_ARCADE;
		
		// This changes every time depending on where we are in the game
		string hash = MD5.Md5Sum("SCORE_SALT_PLACEHOLDER"+Leaderboard.score);
		Debug.Log("HASH: "+hash);
		
		// THE URL's:
		/** You only really need to include the following params for success:
		 * 	?v=2&gid=1&lid=0&name=<playerName>&score=7777&x=<hashed value>
		 *  Each param is for the following:
		 * 		v 		= Version of SDK (must be 2)
		 * 		gid		= Game ID (join this between different apps/various levels 0 (mission mode) 5 (TRA) 6 (DFA) 7 (HSA)
		 * 	    lid		= Leaderboard (matches the modeID)
		 * 		name	= Player's Name
		 * 		score	= Score (the actual score)
		 * 		x		= An md5Sum of whatever you want...but you have to hash it the same way when using it again
		 * 		meta	= use this for parsing data from the leaderboard such as level ratings
		**/ 		
		string url = baseAddScoreURL+"?v=2&gid=1&lid="+modeID+"&name="+WWW.EscapeURL(userNameEntered)+"&score="+score+"&x="+hash+"&meta=Level:"+level;
		Debug.Log("URL: "+url);
		
		// x is the hash of the fixed prefix joined to score's default string form, the same text
		// that fills the score parameter; the name is URL-escaped and level goes into meta.
		WWW www = new WWW(url);
		isLoading = true;
		yield return www;
		isLoading = false;
		// A reply containing Error report counts as a failure even without a transport error;
		// scoreSubmitted then stays true.
		if (www.error != null || www.data.IndexOf("Error report") > -1) {  
			Debug.Log("Error in getting data: "+www.error);			 
		} else  {
			Debug.Log("DATA RETURNED: "+www.data);
			
			// Replies of seven characters or fewer are treated as empty and allow another submit.
			if(www.data.Length > 7)
				parseAddLeaderboardData(www.data);
			else
				scoreSubmitted = false;
		}
	}
	
	/****
 * BEGIN NEW LOGIC
 */
	IEnumerator getScore(int modeToGet) {
		// Fetches one table by lid; requestedScore is cleared on error, when the reply lacks the
		// }] that ends the entry array, or at the end of parsing.
		if(requestedScore) // try to avoid multiple requests
			yield break;
		requestedScore = true;
		rows = new UnityScript.Lang.Array();
		rankings = new UnityScript.Lang.Array();
		// gid is 1 for every table; only lid varies.
		string url = baseGetScoreURL+"?gid=1&lid="+modeToGet;
		Debug.Log("URL: "+url);
		
		isLoading = true;
		WWW www = new WWW(url);
		yield return www;
		isLoading = false;
		if (www.error != null) {  
			Debug.Log("Error in getting data: "+www.error);			 
			requestedScore = false;
		} else  {
			Debug.Log("DATA RETURNED: "+www.data);
			if(www.data.IndexOf("}]") > -1)
				parseLeaderboardData(www.data);
			else
				requestedScore = false;
		}
	}
	
	private void parseAddLeaderboardData(string data) {
		parseLeaderboardData(data);
	}
	
	/// <summary>
	/// Expects an entry array, a rankings object, then optionally the submitted entry, e.g.
	/// [{score:7,rank:2,name:a},{score:5,rank:3,name:b}]{2:1,3:1}{rank:2,score:7}; values must not
	/// contain the separator tokens split on below.
	/// </summary>
	private void parseLeaderboardData(string data) {
		// This is a hack to deal with the server not fully encoding the array properly...so parsing closer to the way PHP did
		data = data.Replace("}{", "}${");
		// Marking each }{ boundary with $ and splitting there separates the trailing submitted
		// entry; exactly two pieces means one was present, otherwise addedRank keeps its previous
		// value.
		addRankAry = new UnityScript.Lang.Array(data.Split('$'));
		if(addRankAry.length == 2) {
			addedRank = parseHash(addRankAry[1].ToString());
			data = addRankAry[0].ToString();
		}
		// After dropping [ characters, the substring skips the first { and stops before the first
		// }], leaving score:7,rank:2,name:a},{score:5,rank:3,name:b for the split on },{.
		string tempStr = data.Replace("[", string.Empty);
		
		tempStr = tempStr.Substring(1, tempStr.IndexOf("}]")-1);
		Debug.Log("WITHOUT BRACKETS: "+tempStr);
		tempStr = tempStr.Replace("},{", "~");
		string[] ary = tempStr.Split('~');
		// Looks like [{score:77777,rank:78,level:11,name:player%20007,id:30}]
		// Let's create an array of hashtables
		int i;
		Boo.Lang.Hash row;
		for(i=0; i<ary.Length; i++) {
			Debug.Log("Array: "+ary[i]);
			// Braces are restored around each piece so parseHash receives a whole object.
			row = parseHash("{"+ary[i]+"}");
			rows.Push(row);
			foreach(object key in row.Keys) {
				Debug.Log("key:"+key+", value: "+row[key]);
			}
		}
		// The rankings object starts just after ]{; turning commas into };{ and splitting on ;
		// gives {2:1} and {3:1}, one single-pair hash per mapping for getLevelFromRank.
		int index = data.IndexOf("]{");
		tempStr = data.Substring(index+1);
		
		tempStr = tempStr.Replace(",", "};{");
		ary = tempStr.Split(';');
		Debug.Log("RANK AFTER ADD: "+tempStr);
		for(i=0; i<ary.Length; i++){
			Debug.Log("\t\trank: "+ary[i]);
			Boo.Lang.Hash rank = parseHash(ary[i]);
			rankings.Push(rank);
		}
		// Clears the getScore guard on both the fetch path and the add path.
		requestedScore = false;
	}
	
	// Reads a flat {key:value,...} object into a hashtable
	private Boo.Lang.Hash parseHash(string text) {
		// Strips outer whitespace and braces, splits on commas and each pair at its first colon;
		// pieces with no colon are skipped and a repeated key keeps its last value. Keys are
		// always strings, so a numeric key like 15 is stored as "15".
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		string body = text.Trim().TrimStart('{').TrimEnd('}');
		foreach(string pair in body.Split(',')) {
			int colon = pair.IndexOf(':');
			if(colon < 0)
				continue;
			hash[unquote(pair.Substring(0, colon))] = parseValue(pair.Substring(colon+1));
		}
		return hash;
	}
	
	/// <summary>
	/// Quoted text stays a string; otherwise whole numbers become int, other numbers double, and
	/// anything else the trimmed text: 78 gives int 78, 1.5 gives double 1.5, player%20007 stays a
	/// string. Invariant culture keeps the decimal point independent of the device locale.
	/// </summary>
	private object parseValue(string text) {
		string value = text.Trim();
		if(value.Length > 0 && (value[0] == '"' || value[0] == '\''))
			return unquote(value);
		int intValue;
		if(int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
			return intValue;
		double doubleValue;
		if(double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
			return doubleValue;
		return value;
	}
	
	private string unquote(string text) {
		// Trims whitespace, then any leading and trailing quote characters of either kind.
		return text.Trim().Trim('"', '\'');
	}
/****
 * END NEW LOGIC
 */
	
	

	
/***
 * FLASH columns to Unity Rows
	name
	score
	rank
	level
	country_name
	id
	
	date_played

	points  -- not-named score
 * 
 * 
 * {expected Format
	 * leaderboard 	= 0	
	 * location 	= 
	 * entries 	= [
	 * 				{id:0,name:player 007,score:7777,rank:0,level:11},
	 * 				{id:10,name:mother007,score:77777,rank:1,level:15},
	 * 				{id:30,name:endor,score:777779,rank:2,level:25}
	 * 			]
	 * 
	 * addedRank 	= {id:30,name:endor,score:777779,rank:2,level:25}
	 * 
	 * nowDate		= Fri Jan 6 09:31:58 2012
	 * error 		= 0
	 * 
	 * rankings		= [
	 * 				{0:1}, {1:1}, {2:2}, {3:3}, {4:4}, {5:5}, {6:6}, {7:7}, {8:8}, {9:9}, {10:10},
	 * 				{15:11}, {25:12}, {35:13}, {45:14}, {55:20}, {65:15}, {75:16}, {85:18}, {95:19}, {110:21}, 
	 * 				{125:23}, {145:25}, {175:26}, {200:29}, {245:30}, {300:31}, {350:32}, {400:33}, {475:34}, 
	 * 				{600:36}, {650:38}, {750:39}, {950:40}, {1000:41}, {1050:43}, {1100:45}, {1350:46}, {1650:48}, {1950:52}
	 * 	 		]
	 * debug=false}
	*/

	private void finalizeHide() {
		// Setting alpha to exactly 0 makes OnGUI skip all work, and the emptied rows and rankings
		// keep the next show from drawing old entries.
		alpha = 0;
		MainMenu.getInstance().handleHideComplete();
		rows = new UnityScript.Lang.Array();
		rankings = new UnityScript.Lang.Array();
	}
	/// <summary>
	/// Reopening on the enter-name view allows a new submission; reopening on the mission table
	/// fetches it again.
	/// </summary>
	private void finalizeShow() {
		alpha = 1;
		MainMenu.getInstance().handleShowComplete();
		
		if(currentView == VIEW_ENTER_NAME)
			scoreSubmitted = false;
		else if(currentView == VIEW_LEADERBOARD_MISSION)
			this.StartCoroutine(getScore(MODE_MISSION));
	}
	
	/// <summary>
	/// Lowers alpha by 0.05 roughly every 0.01 seconds, about twenty steps for a full fade, and
	/// calls finalizeHide on the step that reaches 0; if alpha is already 0 the loop is skipped and
	/// only showing changes.
	/// </summary>
	public IEnumerator hide() {
		while(alpha>0){
			alpha -= 0.05f;
			yield return new WaitForSeconds(0.01f);
			if(alpha <= 0)
				finalizeHide();
		}
		showing = false;
	}
	
	/// <summary>
	/// Raises alpha the same way and calls finalizeShow on the step that reaches 1; if alpha is
	/// already 1 or more, finalizeShow does not run.
	/// </summary>
	public IEnumerator show() {
		while(alpha<1){
			alpha += 0.05f;
			yield return new WaitForSeconds(0.01f);
			if(alpha >= 1)
				finalizeShow();
		}
		showing = true;
	}
}
