// Missions (jobs 6, 7, 9, 10): the escape and dog fight scenes started from the menu's Play Now and flown with mouse
// and keys, their HUD and pause screen, survival; then the rules they rest on (the shields' grace and recharge, a TIE
// worth half with force power, a TIE pilot's helmet, the dog fight's clock, pause). Runs are the start program: as a
// process, or its Host in this process where the test looks at the game's objects.
using System.Text.RegularExpressions;
using UnityEngine;
using static ExampleRun;

public class MissionTests : InProcessTests {
	/// <summary>The clicks on the menu: Play Now, a difficulty, a mission, Play.</summary>
	static string Menu(string difficulty, string mission) {
		int dy = Array.IndexOf(new[] { "easy", "medium", "hard", "jedi" }, difficulty) * 23 + 175;
		int my = mission == "escape" ? 153 : 176;
		return "wait 2\nclick 400 40\nwait 1\nclick 127 " + dy + "\nclick 271 " + my + "\nclick 213 333\n";
	}

	static string[] Screens(string output) { return output.Split("-- screen").Skip(1).ToArray(); }

	/// <summary>The HUD's line: score, lives, TIEs left, time.</summary>
	const string Hud = "label [523,8 288x35] ";

	// ---- in this process ----

	/// <summary>The start program's host in this process, a fresh install (plus the given progress); the menu's clicks
	/// made, then frames until the mission is being played (the controls tip gone). Returns the host.</summary>
	static Example.Host Fly(string difficulty, string mission, params (string key, int value)[] progress) {
		return ExampleRun.Fly(Menu(difficulty, mission), progress);
	}

	static string HudText() { return ScreenRecord.Items.Single(i => i.kind == "label" && i.rect.x == 523).text; }
	static List<TieFighter> Ties() { return TieFlightManager.getInstance().tieFighters.Cast<TieFighter>().ToList(); }

	/// <summary>The TIEs stop flying and firing (GameEngine's own switch), so that only what the test does counts.</summary>
	static void HoldTies() {
		GameEngine.canTiesFly = false;
		foreach (TieFighter t in Ties()) t.rigidbody.velocity = Vector3.zero;
	}

	// ---- one test per job ----

	[Fact]
	public void MouseAimsAndFiresSpaceBrakesCSwitchesViewPPauses() {
		Example.Host host = Fly("medium", "dog fight", ("highestMissionLevelComplete", 0));
		Assert.Equal(2, Application.loadedLevel);
		XWingFlightControls xfc = XWingFlightControls.getInstance();
		Vector3 before = xfc.transform.forward;
		host.Do("move 363 333"); // the mouse to the right (from the Play button): the ship turns right
		Engine.Run(1);
		Assert.True(Vector3.Angle(before, xfc.transform.forward) > 20);
		host.Do("move 213 333"); // back: it flies straight on
		Engine.Run(0.5f);
		Vector3 held = xfc.transform.forward;
		Engine.Run(0.5f);
		Assert.True(Vector3.Angle(held, xfc.transform.forward) < 2);
		host.Do("axis Mouse X 1"); // a held axis turns the aim as the mouse does
		Engine.Run(1);
		Assert.True(Vector3.Angle(held, xfc.transform.forward) > 20);
		host.Do("axis Mouse X 0");

		host.Do("down");
		Engine.Run(0.5f);
		host.Do("up");
		Assert.InRange(ScoreManager.getInstance().getShotsFired(), 3, 6);
		Assert.True(LaserManager.getInstance().xwing_0.particleCount > 0);

		host.Do("keydown space");
		Engine.Run(1);
		Assert.Equal(0.7f, Time.timeScale, 3);
		Assert.True(AnimatedForce.getInstance().isOn);
		host.Do("keyup space");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AnimatedForce.getInstance().isOn);

		host.Do("key c");
		Assert.True(xfc.cockpitView);
		Assert.True(GameObject.Find("Cockpit_XWing").renderer.enabled);
		host.Do("key c");
		Assert.False(xfc.cockpitView);
		Assert.False(GameObject.Find("Cockpit_XWing").renderer.enabled);

		host.Do("key p");
		Assert.Equal(GameEngine.GAME_STATE_PAUSED, GameEngine.GAME_STATE);
		Assert.True(Shows("pauseScreen"));
	}

	[Fact]
	public void HudShowsTheMissionAndThePauseScreenResumesSetsSensitivityGoesFullScreenAndExits() {
		string prefs = ExampleRun.NewPrefs();
		string[] screens = Screens(ExampleRun.Run(Menu("easy", "escape") + "wait 9\nscreen\nkey p\nwait 1\nscreen\ndown 330 320\nup 330 320\nscreen\n"
			+ "click 340 393\nwait 1\nscreen\nkey esc\nclick 250 214\nwait 1\nscreen\nclick 704 523\nwait 4\nscreen", prefs));
		Assert.StartsWith(" (scene 1,", screens[0]);
		Assert.Matches(new Regex(Regex.Escape(Hud) + "\"0 +3 +10 +4:5\\d\""), screens[0]); // score, lives, TIEs left, time
		Assert.Contains("<falcon_shield_5>", screens[0]);
		Assert.Contains("quad [615,7 145x34] \"ScoreDisplay\"", screens[0]);
		Assert.Contains("<radar_green>", screens[0]);
		Assert.Contains("<pauseScreen>", screens[1]); // P
		Assert.Contains("slider [290,308 237x26] \"17\"", screens[2]); // dragged to 17 of 1..100
		Assert.DoesNotContain("<pauseScreen>", screens[3]); // Resume
		Assert.Matches(Regex.Escape(Hud), screens[3]);
		Assert.StartsWith(" (scene 1, 1280x800)", screens[4]); // Escape paused it again, then full screen on
		Assert.Contains("<on-btn-selected>", screens[4]);
		Assert.StartsWith(" (scene 5,", screens[5]); // Exit: the mission ends, the failure video is asked for
		string saved = File.ReadAllText(prefs);
		Assert.Contains("sensitivityLevel\t17", saved);
		Assert.Contains("fullScreen\t1", saved);
	}

	[Fact]
	public void TieFireTakesShieldsThenLivesUntilTheGameEnds() {
		Fly("jedi", "dog fight", ("highestMissionLevelComplete", 0));
		XwingManager xm = XwingManager.getInstance();
		Until(() => xm.shieldHits < 5, 30);
		Assert.True(Shows("xwing_shield_" + xm.shieldHits));
		Until(() => xm.xwingLives == 2, 60);
		Until(() => !xm.isDead, 5); // back in the fight
		Assert.Matches("^0 +2 +26 ", HudText());
		Until(() => Application.loadedLevel == 5, 120); // the last life lost: game over, the failure video
		Assert.Equal(GameOverScreens.VIEW_FAILURE, GameOverScreens.currentView);
	}

	[Fact]
	public void FinishingTheEscapeUnlocksTheDogFight() {
		Example.Host host = Fly("easy", "escape");
		HoldTies();
		Camera cam = Camera.main;
		host.Do("down"); // firing, the mouse held where it is
		TieFlightManager tfm = TieFlightManager.getInstance();
		while (tfm.totalTiesDestroyed < 10) { // easy: ten to down
			TieFighter tie = Ties().First();
			tie.transform.position = cam.transform.position + cam.transform.forward * 400; // in the turret's aim
			Until(() => tie.isDead, 2);
			if (tfm.totalTiesDestroyed < 10) Assert.Equal(tfm.totalTiesDestroyed * 100, ScoreManager.currentScore);
		}
		Assert.Equal(0, DataManager.getHighestMissionlevelComplete());
		Assert.Equal(GameLevels.DOG_FIGHT, PlayerPrefs.GetInt("startingLevel"));
		Until(() => Application.loadedLevel == 2, 10); // on to the dog fight
		string prefs = PlayerPrefs.FilePath;
		string[] screens = Screens(ExampleRun.Run("wait 2\nclick 400 40\nwait 1\nscreen\nclick 271 176\nclick 213 333\nwait 9\nscreen", prefs));
		Assert.Contains("texture [208,166 127x20] <dog-fight-btn-deselected>", screens[0]); // no longer locked
		Assert.StartsWith(" (scene 2,", screens[1]);
	}

	// ---- the rules ----

	[Fact]
	public void AHitWithinHalfASecondOfTheLastDoesNoHarmAndShieldsComeBackEveryTenSeconds() {
		Fly("easy", "dog fight", ("highestMissionLevelComplete", 0));
		HoldTies();
		XwingManager xm = XwingManager.getInstance();
		xm.registerShieldHit();
		Assert.Equal(4, xm.shieldHits);
		xm.registerShieldHit();
		Assert.Equal(4, xm.shieldHits);
		Engine.Run(10.5f); // easy
		Assert.Equal(5, xm.shieldHits);
	}

	[Fact]
	public void WithForcePowerOnATieDownedIsWorthHalf() {
		Fly("hard", "escape");
		HoldTies();
		XwingManager.getInstance().switchBrakes(true);
		Ties()[0].updateHitCount(); // one turret hit downs a TIE in the escape
		Assert.Equal(50, ScoreManager.currentScore);
	}

	[Fact]
	public void DogFightLasersNeedTwoHitsAndTheClockEndsTheMission() {
		Fly("easy", "dog fight", ("highestMissionLevelComplete", 0));
		HoldTies();
		Transform ship = XWingFlightControls.getInstance().transform;
		TieFighter tie = Ties().First();
		tie.transform.position = ship.position + ship.forward * 700;
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Until(() => ScoreManager.getInstance().getShotsHit() == 1, 1);
		Assert.False(tie.isDead);
		Until(() => tie.isDead, 1);
		Input.SetMouseButton(0, false);
		Assert.Equal(100, ScoreManager.currentScore);

		DogFightGameManager dfgm = DogFightGameManager.getInstance();
		GameEngine.canTiesFly = true; // the clock runs while TIEs fly
		Engine.Frame();
		Assert.Matches("^4:5\\d$", dfgm.timeToShow);
		typeof(DogFightGameManager).GetField("targetTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.SetValue(dfgm, dfgm.dogFightTotalTime + 1); // the five minutes nearly gone
		Until(() => GameEngine.GAME_STATE == GameEngine.GAME_STATE_GAME_OVER, 2);
		Assert.True(dfgm.isTimeUp);
		Engine.Run(0.5f);
		Assert.True(Shows("outOfTime"));
		Until(() => Application.loadedLevel == 5, 4);
		Assert.Equal(GameOverScreens.VIEW_FAILURE, GameOverScreens.currentView);
	}

	[Fact]
	public void ADownedTieMayDropItsPilotsHelmetThatThumpsAndScores5000WhenFlownThrough() {
		Fly("easy", "dog fight", ("highestMissionLevelComplete", 0));
		HoldTies();
		var played = new List<string>();
		AudioSource.OnPlay += (source, clip) => played.Add(clip.name);
		GameObject helmet = null;
		for (int i = 0; i < 40 && (helmet = GameObject.Find("TiePilotHelmet(Clone)")) == null; i++) {
			TieFighter tie = Ties().First(t => !t.isDead);
			while (!tie.isDead) tie.updateHitCount();
			Engine.Frame();
		}
		Assert.NotNull(helmet);
		int score = ScoreManager.currentScore;
		Transform ship = XWingFlightControls.getInstance().transform;
		helmet.transform.position = ship.position + ship.forward * 30; // in the ship's path
		Until(() => ScoreManager.currentScore > score, 3);
		Assert.Equal(score + 5000, ScoreManager.currentScore);
		Assert.Contains("thump", played);
		Engine.Frame();
		Assert.StartsWith((score + 5000).ToString("#,0") + " ", HudText());
	}

	[Fact]
	public void ARadarMarkerPinsATieBehindTheCameraToTheScreenEdge() {
		Fly("easy", "dog fight", ("highestMissionLevelComplete", 0));
		Transform cam = Camera.main.transform;
		TieFighter tie = Ties().First();
		TieRadarObject marker = TieFlightManager.getInstance().ties.Cast<TieRadarObject>().Single(t => t.tieFighter == tie);
		tie.transform.position = cam.TransformPoint(new Vector3(20, 0, 400)); // ahead: in view
		Engine.Frame();
		Assert.True(tie.isInView);
		tie.transform.position = cam.TransformPoint(new Vector3(20, 0, -400)); // behind, where it projects inside the screen
		Engine.Frame();
		Assert.False(tie.isInView);
		Assert.True(marker.visible);
		Assert.True(marker.position.y < 1 || marker.position.y > ScreenInfo.height - 1 || marker.position.x < 1 || marker.position.x > ScreenInfo.width - 1);
	}

	[Fact]
	public void AHitsSmallExplosionPlaysItsTwentyFourTilesAcrossTheSheet() {
		Fly("easy", "dog fight", ("highestMissionLevelComplete", 0));
		HoldTies();
		Ties()[0].updateHitCount(); // the first of two hits: a small explosion
		BitmapExplosion_0 explosion = UnityEngine.Object.FindObjectsOfType(typeof(BitmapExplosion_0)).Cast<BitmapExplosion_0>().Single(e => !e.isPaused);
		Material sheet = explosion.renderer.material;
		float last = 0;
		while (!explosion.isPaused) {
			Engine.Frame();
			if (!explosion.isPaused) last = Uv(sheet, "offsets").x;
		}
		Assert.Equal(1f, last + Uv(sheet, "scales").x, 4); // the last tile ends at the sheet's right edge
	}

	/// <summary>The texture scale or offset that the game set on the material (the stand-in keeps them).</summary>
	static Vector2 Uv(Material m, string which) {
		return ((Dictionary<string, Vector2>)typeof(Material).GetField(which, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(m))["_MainTex"];
	}

	[Fact]
	public void PauseStopsTheClockAndEscapePausesOnlyInAWindow() {
		Example.Host host = Fly("easy", "escape");
		host.Do("key p");
		Assert.Equal(0f, Time.timeScale);
		string time = DogFightGameManager.getInstance().timeToShow;
		Engine.Run(3);
		Assert.Equal(time, DogFightGameManager.getInstance().timeToShow);
		host.Do("click 340 393"); // Resume
		Assert.Equal(GameEngine.GAME_STATE_IS_PLAYING, GameEngine.GAME_STATE);
		Assert.Equal(1f, Time.timeScale);
		Screen.fullScreen = true;
		host.Do("key esc");
		Assert.Equal(GameEngine.GAME_STATE_IS_PLAYING, GameEngine.GAME_STATE);
		Screen.fullScreen = false;
		host.Do("key esc");
		Assert.Equal(GameEngine.GAME_STATE_PAUSED, GameEngine.GAME_STATE);
	}
}
