// Arcade modes (job 8): trench run, dog fight and Han Solo arcade started from the menu's Play Now at the chosen
// sub-level with the chosen ship, played with the mouse through sub-levels with their summaries to game over and the
// arcade score; the highest sub-level offered next time. Then the sub-level rules: what rises with each sub-level, the
// trench course's sections, Darth Vader's levels. Runs are the start program's host in this process, so that the test
// can look at the game's objects.
using UnityEngine;
using static ExampleRun;

public class ArcadeTests : InProcessTests {
	// Play Now's arcade column: the modes, the slider dragged to its highest sub-level, the ships.
	const string Trench = "click 600 164\n", DogFight = "click 600 189\n", HanSolo = "click 600 214\n";
	const string HighestSubLevel = "down 690 265\nmove 720 265\nup 720 265\n", YWing = "click 600 400\n", Falcon = "click 745 400\n";

	/// <summary>A fresh install (plus the given progress), Play Now, the arcade clicks, Play; then frames until the
	/// mode is being played. Returns the host.</summary>
	static Example.Host Fly(string clicks, params (string key, int value)[] progress) {
		return ExampleRun.Fly("wait 2\nclick 400 50\nwait 1\n" + clicks + "click 600 333", progress);
	}

	/// <summary>The summary between sub-levels, once it shows.</summary>
	static string Summary() {
		Until(() => GameEngine.GAME_STATE == GameEngine.GAME_STATE_SUB_LEVEL_PAUSE, 120);
		Engine.Frame();
		return ScreenRecord.Items.Single(i => i.kind == "button" && i.rect.x == 280).text;
	}

	/// <summary>The game lost: the arcade score view of the game-over scene, on the mode's board.</summary>
	static void EndsOnTheArcadeScore(int board) {
		Until(() => Application.loadedLevel == 4, 300);
		Assert.Equal(GameOverScreens.VIEW_ARCADE_SCORE, GameOverScreens.currentView);
		Assert.Equal(board, Leaderboard.modeID);
	}

	static string HudText(float x) { return ScreenRecord.Items.Single(i => i.kind == "label" && i.rect.x == x).text; }

	// ---- one test per mode ----

	[Fact]
	public void DogFightArcadeFromTheChosenSubLevelAndShipBringsDarthVaderOnTheFifthWave() {
		Example.Host host = Fly(DogFight + HighestSubLevel + Falcon, ("highestDogFightArcadeSubLevel", 4));
		DogFightArcadeSettings dfa = DogFightArcadeSettings.getInstance();
		TieFlightManager tfm = TieFlightManager.getInstance();
		Assert.Equal((2, 4, ShipModes.SHIP_FALCON), (Application.loadedLevel, dfa.getCurrentDogFightArcadeSubLevel(), ShipModes.shipMode));
		Assert.Equal(LaserManager.MODE_FALCON_CARGO_LASERS, LaserManager.MODE);
		Engine.Run(1);
		Assert.Matches("^0 +3 +4 +2:[34]\\d$", HudText(523)); // score, lives, TIEs left, time (2.7 minutes at sub-level 4)

		// The TIEs held still, each put in the guns' line ahead and shot down with the mouse held.
		GameEngine.canTiesFly = false;
		host.Do("down");
		while (GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING) {
			TieFighter tie = tfm.tieFighters.Cast<TieFighter>().FirstOrDefault();
			if (tie == null) { Engine.Frame(); continue; }
			Transform ship = XWingFlightControls.getInstance().transform;
			tie.rigidbody.velocity = Vector3.zero;
			tie.transform.position = ship.position + ship.forward * 700;
			Until(() => tie.isDead, 3);
		}
		host.Do("up");
		Assert.StartsWith("Level Completed:   4", Summary());
		Until(() => GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING, 6);
		Assert.Equal(5, dfa.getCurrentDogFightArcadeSubLevel());
		Assert.True(DogFightGameManager.getInstance().isDarthInScene);
		Assert.NotNull(GameObject.Find("tieFighter_darth"));
		Assert.Equal((5, 4), (tfm.totalTiesToShoot, XwingManager.getInstance().xwingLives)); // a life more

		GameEngine.canTiesFly = true; // the wave fights back until the last life is gone
		EndsOnTheArcadeScore(Leaderboard.MODE_DFA);
		Assert.Equal(5, GameOverScreens.level);
		Assert.Equal(5, DataManager.getHighestDogFightSubLevel());
		string screen = ExampleRun.Run("wait 2\nclick 400 50\nwait 1\n" + DogFight + "screen", PlayerPrefs.FilePath);
		Assert.Contains("label [722,248 20x24] \"5\"", screen); // the slider now reaches sub-level 5
	}

	[Fact]
	public void TrenchRunArcadeRunsLongerAndFasterEachSubLevel() {
		Example.Host host = Fly(Trench + YWing);
		TrenchRunArcadeSettings tras = TrenchRunArcadeSettings.getInstance();
		Assert.Equal((3, 1, ShipModes.SHIP_YWING), (Application.loadedLevel, tras.getCurrentTrenchRunArcadeSubLevel(), ShipModes.shipMode));
		Assert.Equal(LaserManager.MODE_YWING_LASERS, LaserManager.MODE);
		Assert.Equal(3, tras.currentTrenchSectionCount);
		Assert.Matches("^0 +\\d+m +3$", HudText(574));
		float speed = XWingSettings.getInstance().maxSpeed;
		XwingManager.getInstance().debugMode = true; // the game's own switch: no hits taken
		host.Do("down"); // firing all the way
		string summary = Summary();
		Assert.StartsWith("Level Complete:    1", summary);
		Assert.Matches("Shots hit/fired: +\\d+/[1-9]", summary);
		Until(() => GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING, 6);
		Assert.Equal((2, 4, 4), (tras.getCurrentTrenchRunArcadeSubLevel(), tras.currentTrenchSectionCount, XwingManager.getInstance().xwingLives));
		Assert.Equal(speed, XWingSettings.getInstance().maxSpeed - 60);
		Assert.StartsWith("Level Complete:    2", Summary());
		host.Do("up");
		XwingManager.getInstance().debugMode = false;
		EndsOnTheArcadeScore(Leaderboard.MODE_TRA);
		Assert.Equal(3, DataManager.getHighestTrenchRunSubLevel());
	}

	[Fact]
	public void HanSoloArcadeDefendsTheYWingsSubLevelAfterSubLevel() {
		Example.Host host = Fly(HanSolo);
		XWingFlightControls xfc = XWingFlightControls.getInstance();
		Assert.Equal((3, GameLevels.HAN_SOLO_ARCADE, ShipModes.SHIP_XWING_FALCON), (Application.loadedLevel, GameLevels.currentLevel, ShipModes.shipMode));
		Assert.True(xfc.turretMode);
		XwingManager.getInstance().debugMode = true;
		host.Do("down");
		string summary = Summary();
		Assert.StartsWith("Level Complete:    1", summary);
		Assert.Contains("Tie Fighters destroyed: ", summary);
		Until(() => GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING, 6);
		Assert.Equal((2, 4), (TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel(), XwingManager.getInstance().xwingLives));
		Until(() => HanSoloGameManager.gameMode == HanSoloGameManager.GAME_MODE_TIES, 60); // the cannons, then the TIEs again
		host.Do("up");
		XwingManager.getInstance().debugMode = false;
		EndsOnTheArcadeScore(Leaderboard.MODE_HSA);
		Assert.True(DataManager.getHighestHanSoloSubLevel() >= 2);
	}

	// ---- the sub-level rules ----

	[Fact]
	public void DogFightArcadeWavesGrowFasterAndShorterUpToTheirLimits() {
		Fly(DogFight);
		DogFightArcadeSettings dfa = DogFightArcadeSettings.getInstance();
		DogFightGameManager dfgm = DogFightGameManager.getInstance();
		TieFlightManager tfm = TieFlightManager.getInstance();
		Assert.Equal(5, dfa.darthFrequency);
		for (int sub = 2; sub <= 12; sub++) {
			Assert.Equal(sub, dfa.getNextLevel());
			dfgm.updateMultipliersInArcadeLevel(); // as between two waves
			Assert.Equal(Math.Min(sub, 10), tfm.totalTiesToShoot); // one TIE more a wave, ten at most
			Assert.Equal((550 + 50 * sub) * 0.825f, XWingFlightControls.getInstance().forwardVelocity, 2);
			Assert.Equal(3 - 0.075f * sub, dfa.getLevelDuration(), 4); // minutes
			Assert.Equal(Math.Min(sub + 2, 5), XwingManager.getInstance().xwingLives); // a life more a wave, five at most
		}
		for (int i = 0; i < 30 && dfa.getNextLevel() < 27; i++) { }
		Assert.Equal(1f, dfa.getLevelDuration()); // the shortest wave: from now on the waves grow by one
		dfgm.updateMultipliersInArcadeLevel();
		dfgm.updateMultipliersInArcadeLevel();
		Assert.Equal(12, tfm.totalTiesToShoot);
	}

	[Fact]
	public void DarthRammedTakesOneLifeNotASecondAsTheShipComesBackBesideHim() {
		Fly(DogFight + HighestSubLevel, ("highestDogFightArcadeSubLevel", 5));
		GameEngine.canTiesFly = false;
		XwingManager xm = XwingManager.getInstance();
		XWingFlightControls xfc = XWingFlightControls.getInstance();
		TieFighter darth = GameObject.Find("tieFighter_darth").GetComponent<TieFighter>();
		darth.rigidbody.velocity = Vector3.zero;
		int lives = xm.xwingLives;
		darth.transform.position = xfc.transform.position;
		Until(() => xm.xwingLives == lives - 1, 1);
		Until(() => !xfc.isDead, 5); // back in the fight
		darth.transform.position = xfc.transform.position + Vector3.up * 500;
		Engine.Frame();
		darth.transform.position = xfc.transform.position; // touched again within the second after coming back
		Engine.Run(0.5f);
		Assert.Equal(lives - 1, xm.xwingLives);
	}

	[Theory]
	[InlineData("", 5000)] // the slider left at the highest sub-level reached (3): the game goes on from its score
	[InlineData("click 517 265\n", 0)] // sub-level 1: a new game
	public void ArcadeStartsFromTheLastScoreUnlessAtSubLevelOne(string slider, int score) {
		Fly(Trench + slider, ("highestTrenchRunArcadeSubLevel", 3), ("score", 5000));
		Assert.Equal(score == 0 ? 1 : 3, TrenchRunArcadeSettings.getInstance().getCurrentTrenchRunArcadeSubLevel());
		Assert.Equal(score, ScoreManager.currentScore);
	}

	[Fact]
	public void TrenchRunArcadeCourseGainsASectionEachSubLevelAndVaderComesEveryFifth() {
		Fly(Trench);
		TrenchRunArcadeSettings tras = TrenchRunArcadeSettings.getInstance();
		XwingManager.getInstance().debugMode = true;
		Assert.Equal(5, tras.darthFrequency);
		for (int sub = 2; sub <= 6; sub++) {
			float speed = XWingSettings.getInstance().maxSpeed;
			int sections = tras.currentTrenchSectionCount;
			// The sub-level's end comes up the trench; after the summary, the next one.
			StateManager.getInstance().stateChange(StateManager.getInstance().currentState, TrenchContainerSettings.TRENCH_ARCADE_SUBLEVEL_END);
			Until(() => GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING, 6);
			Assert.Equal(sub, tras.getCurrentTrenchRunArcadeSubLevel());
			bool vader = sub % 5 == 0;
			Assert.Equal(vader, TrenchRunArcadeGameManager.getInstance().isDarthVaderChasing);
			// With Vader the course's length and the speed stay as they were; otherwise one section more and 60 faster.
			Assert.Equal(vader ? sections : sub + 2, tras.currentTrenchSectionCount);
			Assert.Equal(vader ? speed : 550 + 60 * sub, XWingSettings.getInstance().maxSpeed);
			StateManager.getInstance().createCourse(); // the sub-level's course, whole
			List<int> course = StateManager.getInstance().getCourseList().Cast<int>().ToList();
			Assert.Equal(vader, course.Contains(TrenchContainerSettings.TRENCH_ARCADE_SUBLEVEL_START_WITH_VADER));
			int n = tras.currentTrenchSectionCount;
			Assert.Equal(n / 2, course.Count(s => s == TrenchContainerSettings.CANNON_SECTION));
			Assert.Equal(n - n / 2, course.Count(s => s == TrenchContainerSettings.OBSTACLE_SECTION));
		}
	}
}
