// Scene 0 (LoadingScene): the main menu. The menu script with its panels (play now, settings, instructions, credits,
// leaderboard, phone), the demo reel over the static background, the dark overlay behind open panels, the button bar
// as GUITextures where MainMenu.OnGUI tests the mouse, the screen info and dialog manager the page calls into, the
// IE8 alert prefab, and the phone controller's object.
using UnityEngine;

namespace Example {
	public static partial class Scenes {
		/// <summary>A GUITexture of the menu's 810x540 frame, centred on screen as the menu's GUI group is: r is in the
		/// frame's pixels, top-left origin; a higher z is drawn in front.</summary>
		static GUITexture MenuImage(string name, GameObject parent, Rect r, float z, bool enabled) {
			GameObject go = Obj(name, parent);
			go.transform.position = new Vector3(0.5f, 0.5f, z);
			go.transform.localScale = Vector3.zero;
			GUITexture t = Add<GUITexture>(go);
			t.texture = Tex(name);
			t.pixelInset = new Rect(r.x - 405, 270 - r.y - r.height, r.width, r.height);
			t.enabled = enabled;
			return t;
		}

		static partial void BuildMainMenu() {
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			Add<Camera>(cam);
			Add<AudioListener>(cam);

			GameObject root = Obj("MainMenu");
			MainMenu menu = Add<MainMenu>(root);
			menu.loadingTexture = Tex("loading");
			menu.uiClick = Add<AudioSource>(root);
			menu.uiClick.playOnAwake = false;
			menu.uiClick.clip = (AudioClip)Resources.Load("sfx/uiClick", typeof(AudioClip));

			// The static background (shown when the reel fails or is cancelled) and the overlay dimming it behind a panel.
			Rect full = new Rect(0, 0, 810, 540);
			GUITexture mainBG = MenuImage("mainBG", root, full, 0, false);
			GUITexture overlayImage = MenuImage("overlay", root, full, 1, true);
			overlayImage.color = new Color(0, 0, 0, 0.5f);

			// The button bar: instructions, play now and leaderboard along the top; phone and settings along the bottom.
			menu.logo = MenuImage("logo", root, new Rect(282, 445, 243, 95), 2, true);
			menu.instructionsUp = MenuImage("instructions-up", root, new Rect(0, 0, 282, 60), 2, true);
			menu.instructionsDown = MenuImage("instructions-down", root, new Rect(0, 0, 282, 60), 2, false);
			menu.playNowUp = MenuImage("play-now-up", root, new Rect(282, 0, 243, 94), 2, true);
			menu.playNowDown = MenuImage("play-now-down", root, new Rect(282, 0, 243, 94), 2, false);
			menu.leaderboardUp = MenuImage("leaderboard-up", root, new Rect(525, 0, 285, 60), 2, true);
			menu.leaderboardDown = MenuImage("leaderboard-down", root, new Rect(525, 0, 285, 60), 2, false);
			menu.iPhoneUp = MenuImage("iphone-up", root, new Rect(0, 480, 282, 60), 2, true);
			menu.iPhoneDown = MenuImage("iphone-down", root, new Rect(0, 480, 282, 60), 2, false);
			menu.settingsUp = MenuImage("settings-up", root, new Rect(525, 480, 285, 60), 2, true);
			menu.settingsDown = MenuImage("settings-down", root, new Rect(525, 480, 285, 60), 2, false);

			// GameDemoVideo adds its own GUITexture (inset centred on the object) and falls back to the Background on
			// its own object, so both are on one object of no scale.
			GameObject reel = Obj("GameDemoVideo", root);
			reel.transform.localScale = Vector3.zero;
			menu.gameDemoVideo = Add<GameDemoVideo>(reel);
			menu.gameDemoVideo.mainBG = mainBG;
			menu.background = Add<Background>(reel);
			menu.background.overlay = mainBG;

			menu.overlay = Add<Overlay>(Obj("Overlay", root));
			menu.overlay.overlay = overlayImage;

			// Play now: distinct rects where the script's defaults overlap, so that one of each can never be clicked
			// (escape on dog fight, Darth Vader on Han Solo, Han Solo arcade on trench arcade, the five ships on one spot):
			// the missions one a row, escape above dog fight and Darth Vader then the exhaust port below Han Solo; the
			// ships in a row under "pick your ship".
			PlayNow playNow = menu.playNowPanel = Add<PlayNow>(Obj("PlayNow", root));
			playNow.escapeRect = new Rect(208, 143, 127, 20);
			playNow.darthRect = new Rect(208, 264, 127, 20);
			playNow.exhaust_portRect = new Rect(208, 289, 127, 20);
			playNow.hsa_selectedRect = new Rect(566, 206, 90, 17);
			playNow.xwingShipRect = new Rect(440, 372, 68, 62);
			playNow.darthShipRect = new Rect(512, 372, 59, 62);
			playNow.ywingShipRect = new Rect(575, 372, 69, 62);
			playNow.tieShipRect = new Rect(648, 372, 58, 62);
			playNow.falconShipRect = new Rect(710, 372, 71, 62);

			// Settings: the full-screen toggle's defaults lie on the tips toggle (tips can never be clicked); each
			// toggle's on/off images are drawn in its own set rect over its on/off rects (all at 0,0 by default).
			Settings settings = menu.settingsPanel = Add<Settings>(Obj("Settings", root));
			settings.fullScreenOnRect = new Rect(220, 364, 61, 26);
			settings.fullScreenOffRect = new Rect(283, 364, 61, 26);
			settings.tips_btn_set_rect = new Rect(220, 201, 125, 29);
			settings.sound_btn_set_rect = new Rect(453, 201, 125, 29);
			settings.music_btn_set_rect = new Rect(452, 281, 125, 29);
			settings.invert_btn_set_rect = new Rect(219, 284, 125, 29);
			settings.fullScreen_btn_set_rect = new Rect(220, 364, 125, 29);

			Instructions instructions = menu.instructionsPanel = Add<Instructions>(Obj("Instructions", root));
			instructions.scoringImage = Tex("instructions-scoring");
			instructions.controlsImage = Tex("instructions-controls");
			instructions.scoringBtnSelected = Tex("scoring-btn-selected");
			instructions.scoringBtnNotSelected = Tex("scoring-btn-deselected");
			instructions.controlsBtnSelected = Tex("controls-btn-selected");
			instructions.controlsBtnNotSelected = Tex("controls-btn-deselected");

			menu.credits = Add<Credits>(Obj("Credits", root));
			menu.credits.overlay = Tex("credits");

			Leaderboard board = menu.leaderboardPanel = Add<Leaderboard>(Obj("Leaderboard", root));
			board.enterNameBG = Tex("leaderboard-enter-name");
			board.addMissionScoreBG = Tex("leaderboard-add-mission-score");
			board.addArcadeScoreBG = Tex("leaderboard-add-arcade-score");
			board.missionLeaderboardBG = Tex("leaderboard-mission");
			board.arcadeLeaderboardBG = Tex("leaderboard-arcade");
			board.mission_Selected = Tex("leaderboard-mission-selected");
			board.mission_NotSelected = Tex("leaderboard-mission-deselected");
			board.TRA_Selected = Tex("leaderboard-tra-selected");
			board.TRA_NotSelected = Tex("leaderboard-tra-deselected");
			board.DFA_Selected = Tex("leaderboard-dfa-selected");
			board.DFA_NotSelected = Tex("leaderboard-dfa-deselected");
			board.HSA_Selected = Tex("leaderboard-hsa-selected");
			board.HSA_NotSelected = Tex("leaderboard-hsa-deselected");
			board.loadingTexture = Tex("leaderboard-loading");
			board.fontRow = new GUISkin();
			board.fontM22 = new GUISkin();
			board.fontM24 = new GUISkin();
			board.fontAddedScore = new GUISkin();

			menu.iphonePanel = Add<Iphone>(Obj("Iphone", root));

			Add<ScreenInfo>(Obj("ScreenInfo"));
			Add<DialogManager>(Obj("DialogManager"));

			// The alert DialogManager instantiates from Resources "prefabs/alerts/IE8Alert".
			GameObject alert = Engine.MakePrefab(Obj("IE8Alert"));
			Add<IE8Alert>(alert);
			Resources.prefabs["prefabs/alerts/IE8Alert"] = alert;

			// The phone controller's object (ObtaNoDetection finds the device list, the flood warning and the touch
			// manager on its own object).
			BuildPhoneObject();
		}
	}
}
