// The trench (job 7's trench missions, with 6, 9 and 10 as they play there): each mission started from the menu's
// Play Now in scene 3 as the start program builds it and flown with mouse and keys; then the rules they rest on
// (a downed cannon counted once and reused, a cannon firing back, a section move with no obstacle group free, a crash
// and the roll-in, the exhaust port missed, a finished course unlocking the next mission), and the cockpits a TIE
// fighter keeps. Runs are the start program's host in this process, so that the test can look at the game's objects;
// the missions are played on easy. The exhaust port's win is in ResultsTests.
using UnityEngine;
using static ExampleRun;

public class TrenchTests : InProcessTests {
	static readonly string[] Missions = { "cannons", "obstacles", "han solo", "darth vader", "exhaust port" };

	/// <summary>The clicks on the menu: Play Now, easy, the trench mission, Play.</summary>
	static string Menu(string mission) {
		return "wait 2\nclick 400 40\nwait 1\nclick 127 175\nclick 271 " + (199 + 25 * Array.IndexOf(Missions, mission)) + "\nclick 213 333\n";
	}

	/// <summary>The start program's host in this process, a fresh install whose progress unlocks the missions up to
	/// the one asked for (or as given); the menu's clicks made, then frames until the mission is being played (the
	/// controls tip gone).</summary>
	static Example.Host Fly(string mission, int highestComplete = 6) {
		Example.Host host = ExampleRun.Fly(Menu(mission), ("highestMissionLevelComplete", highestComplete));
		Assert.Equal(3, Application.loadedLevel);
		return host;
	}

	static Transform Ship() { return XWingFlightControls.getInstance().transform; }
	/// <summary>The trench HUD's line: score, distance left, lives.</summary>
	static string HudText() { return ScreenRecord.Items.Single(i => i.kind == "label" && i.rect.x == 574).text; }

	/// <summary>The nearest cannon standing in the trench at least that far ahead of the ship.</summary>
	static Cannon CannonAhead(float distance) {
		float z = Ship().position.z + distance;
		return UnityEngine.Object.FindObjectsOfType(typeof(Cannon)).Cast<Cannon>()
			.Where(c => !c.isHidden && c.transform.position.z > z).OrderBy(c => c.transform.position.z).First();
	}

	// ---- one test per mission ----

	[Fact]
	public void CannonsMissionFromPlayNowShootsDownACannon() {
		Example.Host host = Fly("cannons");
		Assert.Equal(GameLevels.CANNONS, GameLevels.currentLevel);
		Assert.Matches("^0 +\\d+m +3$", HudText());
		// The guns' line starts 1000 ahead of the ship: a cannon beyond that, moved across into the ship's line.
		Cannon cannon = CannonAhead(1100);
		Transform mount = cannon.transform.parent;
		mount.position = new Vector3(Ship().position.x, mount.position.y, mount.position.z);
		host.Do("down");
		Until(() => cannon.isHidden, 2);
		host.Do("up");
		Assert.Equal(4, cannon.hitCount);
		// 100 a cannon (the shots' particles may down another one on their way)
		float downed = ScoreManager.getInstance().cannonsShot;
		Assert.InRange(downed, 1, 3);
		Assert.Equal(100 * downed, ScoreManager.currentScore);
		Engine.Frame();
		Assert.StartsWith(ScoreManager.currentScore + " ", HudText());
	}

	[Fact]
	public void ObstaclesMissionScoresTheObstaclesFlownOverAndTakesTheKeys() {
		Example.Host host = Fly("obstacles");
		Assert.Equal(GameLevels.OBSTACLES, GameLevels.currentLevel);
		// Still in the roll-in: Space brakes (the force slows time), C switches to the cockpit and back.
		host.Do("keydown space");
		Engine.Run(1);
		Assert.Equal(0.7f, Time.timeScale, 3);
		host.Do("keyup space");
		Assert.Equal(1f, Time.timeScale);
		host.Do("key c");
		Assert.True(XWingFlightControls.getInstance().cockpitView);
		Assert.True(GameObject.Find("Cockpit_XWing").renderer.enabled);
		host.Do("key c");
		Assert.False(XWingFlightControls.getInstance().cockpitView);

		host.Do("move 213 321"); // the mouse a little up: the ship climbs to the top of the trench, above the bars
		Until(() => Ship().position.y > 15, 5);
		Until(() => ScoreManager.currentScore >= 500, 20);
		// Over a bar: in full (250) where under was the easy way, half (125) where under was the harder way.
		Assert.Equal(0, ScoreManager.currentScore % 125);
		Engine.Frame();
		Assert.StartsWith(ScoreManager.currentScore.ToString("n0") + " ", HudText());
		host.Do("key p"); // P pauses
		Assert.Equal(GameEngine.GAME_STATE_PAUSED, GameEngine.GAME_STATE);
		Assert.True(Shows("pauseScreen"));
	}

	[Fact]
	public void HanSoloTurretShootsASurfaceCannonWhileTheYWingsFlyEscort() {
		Example.Host host = Fly("han solo");
		Assert.True(XWingFlightControls.getInstance().turretMode); // the player is in the Falcon's turret
		Assert.Equal(LaserManager.MODE_FALCON_LASERS, LaserManager.MODE);
		Engine.Frame();
		Assert.True(Shows("ywingGreen")); // the escorts' panel, all three undamaged
		Assert.Equal(3, ScreenRecord.Items.Count(i => i.texture == "ywingGreen"));
		Until(() => GameObject.FindGameObjectsWithTag("SurfaceCannon").Length > 0, 20);
		GameObject cannon = GameObject.FindGameObjectsWithTag("SurfaceCannon")[0];
		Transform cam = Camera.main.transform;
		cannon.transform.position = cam.position + cam.forward * 300 - new Vector3(0, 7.5f, 0); // in the turret's aim
		host.Do("down");
		Until(() => !cannon, 2);
		host.Do("up");
		Assert.Single(GameObject.FindGameObjectsWithTag("SurfaceCannonDestroyed")); // its wreck
		Assert.Equal(100, ScoreManager.currentScore);
	}

	[Fact]
	public void DarthVaderChaseShowsTheTipThenHisLasersTakeShields() {
		Fly("darth vader"); // the control tips are on (a fresh install)
		XWingFlightControls xfc = XWingFlightControls.getInstance();
		XwingManager xm = XwingManager.getInstance();
		Until(() => xfc.darthVaderView, 20);
		Until(() => Shows("darthTip"), 5);
		DarthCockpit.getInstance().OnGUI();
		Assert.Equal(1f, GUI.color.a); // the tip drawn opaque
		Assert.True(GameObject.Find("Cockpit_Darth_Chase").renderer.enabled);
		Assert.Equal(5, xm.shieldHits);
		Until(() => !SettingsManager.getInstance().showDarthTip, 5); // gone after four seconds
		Engine.Frame();
		Assert.False(Shows("darthTip"));
		Until(() => xm.shieldHits < 5, 10); // the ship held in his sights
		Assert.True(Shows("xwing_shield_" + xm.shieldHits));
	}

	// ---- the rules ----

	[Fact]
	public void ADownedCannonCountsOnceAndStandsAgainWhenReused() {
		Fly("cannons");
		Cannon cannon = CannonAhead(300);
		ScoreManager sm = ScoreManager.getInstance();
		for (int i = 0; i < 4; i++) cannon.increaseHitCount();
		Assert.True(cannon.isHidden);
		Assert.Equal(cannon.originalX - 250, cannon.transform.localPosition.x);
		Assert.Equal(100, ScoreManager.currentScore);
		cannon.increaseHitCount(); // down already: nothing more
		Assert.Equal(100, ScoreManager.currentScore);
		Assert.Equal(1f, sm.cannonTotal);
		cannon.resetCannon(); // its container moved on down the trench
		Assert.False(cannon.isHidden);
		Assert.Equal(cannon.originalX, cannon.transform.localPosition.x);
		for (int i = 0; i < 4; i++) cannon.increaseHitCount();
		Assert.Equal(200, ScoreManager.currentScore);
		Assert.Equal(2f, sm.cannonTotal);
		Engine.Run(0.1f); // down long enough for its aiming to stop
		cannon.resetCannon();
		float yaw = cannon.topTransform.eulerAngles.y;
		cannon.transform.parent.position += new Vector3(30, 0, 0);
		Engine.Run(0.1f);
		Assert.NotEqual(yaw, cannon.topTransform.eulerAngles.y); // standing again, it aims at the ship again
	}

	[Fact]
	public void ASectionMoveWithNoObstacleGroupFreeBehindTheShipLeavesTheSectionAsItWas() {
		Fly("obstacles");
		TrenchManager tm = TrenchManager.getInstance();
		ObstacleContainer before = tm.currentTrenchContainer.currentObstacleContainer;
		TrenchSectionMoveEvent e = new TrenchSectionMoveEvent();
		e.trench = tm.currentTrenchContainer.gameObject;
		e.trenchContainer = tm.currentTrenchContainer;
		Ship().position = new Vector3(0, 0, -3000); // behind every group of obstacles, the parked ones too
		// Both managers of obstacle groups (the obstacles' and Darth Vader's) handle the move and come back.
		Task move = Task.Run(() => {
			ObstaclesManager.getInstance().handleTrenchSectionMove(e);
			DarthObstaclesManager.getInstance().handleTrenchSectionMove(e);
		});
		Assert.True(move.Wait(5000));
		Assert.Same(before, tm.currentTrenchContainer.currentObstacleContainer);
	}

	[Fact]
	public void TheShootableObstacleFallsToFourHits() {
		Example.Host host = Fly("obstacles");
		// The shootable kind (a block from the floor up) placed ahead, beyond where the guns' line starts.
		GameObject block = (GameObject)UnityEngine.Object.Instantiate(ObstaclesManager.getInstance().obs2, Ship().position + new Vector3(0, 0, 1200), Quaternion.identity);
		Obstacle obstacle = block.GetComponent<Obstacle>();
		Engine.Frame();
		host.Do("down");
		Until(() => block.transform.position.x == -50, 2);
		host.Do("up");
		Assert.False(obstacle.colliders.active);
		Assert.True(ScoreManager.getInstance().getShotsHit() >= 4);
		Assert.Equal(0, ScoreManager.currentScore); // it only clears the way: the score is for passing obstacles
	}

	[Fact]
	public void ACannonInReachFiresOnTheShip() {
		Fly("cannons");
		XwingManager xm = XwingManager.getInstance();
		Cannon cannon = CannonAhead(300);
		float total = ScoreManager.getInstance().cannonTotal;
		// Moved to stand 100 ahead of the ship, where the surface cannons' emitter reaches.
		cannon.transform.parent.position = new Vector3(0, -13, Ship().position.z + 110);
		Until(() => xm.shieldHits < 5, 1);
		Assert.Equal(4, xm.shieldHits);
		Assert.Equal(total + 1, ScoreManager.getInstance().cannonTotal);
		Assert.True(SurfaceCannonEmitterController.getInstance().emitter.particleCount > 0);
	}

	[Fact]
	public void CrashingIntoAnObstacleCostsALifeAndTheShipRollsInBehindTheSection() {
		Fly("obstacles");
		XwingManager xm = XwingManager.getInstance();
		Obstacle obstacle = UnityEngine.Object.FindObjectsOfType(typeof(Obstacle)).Cast<Obstacle>().First(o => o.name != "Obstacle_2(Clone)");
		Transform ship = Ship();
		obstacle.transform.position = ship.position + new Vector3(0, -obstacle.median, 5); // its bar across the ship's way
		obstacle.enableColliders();
		Until(() => xm.isDead, 1);
		Assert.Equal(2, xm.xwingLives);
		Assert.Equal("obstacle_colliders", xm.lastCollider.name);
		Until(() => !XWingFlightControls.getInstance().isDead, 3);
		TrenchManager tm = TrenchManager.getInstance();
		float rollIn = tm.trenchContainer_deathRollin.transform.position.z;
		Assert.Equal(tm.currentTrenchContainerTransform.position.z - tm.trenchContainerLength, rollIn);
		Assert.InRange(ship.position.z, rollIn, rollIn + 200);
		Assert.Equal(5, xm.shieldHits);
	}

	[Fact]
	public void MissingTheExhaustPortEndsTheMissionInFailure() {
		Fly("exhaust port");
		XwingManager xm = XwingManager.getInstance();
		Until(() => ExhaustPortManager.isPortInPlay, 20);
		// No torpedo: close to the port the game slows, the ship meets the back wall, and the mission ends lost.
		Until(() => Time.timeScale < 1, 30);
		Until(() => GameEngine.GAME_STATE == GameEngine.GAME_STATE_GAME_OVER, 10);
		Assert.False(GameEngine.didWin);
		Assert.Equal(2, xm.xwingLives);
		Until(() => Application.loadedLevel == 5, 5); // the failure video
		Assert.Equal(GameOverScreens.VIEW_FAILURE, GameOverScreens.currentView);
	}

	[Fact]
	public void ATieFightersCockpitLeavesNoFalconTurretCockpitInTheScene() {
		// Play Now's arcade dog fight with the TIE fighter: the cockpit keeps the TIE's dashboard alone.
		ExampleRun.Fly("wait 2\nclick 400 50\nwait 1\nclick 600 189\nclick 672 400\nclick 600 333");
		Assert.Equal(ShipModes.SHIP_TIE_FIGHTER, ShipModes.shipMode);
		Assert.True(GameObject.Find("Cockpit_Tie_Prefab"));
		Assert.False(GameObject.Find("Cockpit_FalconTurret_Prefab"));
	}

	[Fact]
	public void FinishingTheCannonsCourseUnlocksTheObstacles() {
		Fly("cannons", 1); // cannons reached, obstacles still locked
		XwingManager.getInstance().debugMode = true; // the game's own switch: no hits taken, the course flown to its end
		Until(() => DataManager.getHighestMissionlevelComplete() == 2, 60);
		Assert.Equal(GameLevels.OBSTACLES, PlayerPrefs.GetInt("startingLevel"));
		Assert.True(PlayerPrefs.HasKey("missionScore0"));
		Engine.Frame();
		Assert.True(Shows("missionLevelComplete"));
		string screen = ExampleRun.Run("wait 2\nclick 400 40\nwait 1\nscreen", PlayerPrefs.FilePath); // the next start
		Assert.Contains("texture [208,214 127x20] <obstacles-btn-deselected>", screen); // no longer locked
		Assert.Contains("<han-solo-btn-locked>", screen);
	}
}
