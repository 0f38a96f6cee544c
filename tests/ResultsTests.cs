// Results (job 11): after a game the video scene plays the success or failure video, then the game-over scene shows
// its view with the score and level; its buttons lead to the main menu, the leaderboard, the name entry or the game.
using UnityEngine;
using static ExampleRun;

public class ResultsTests : InProcessTests {
	// Main menu: Play Now on the button bar, then in its panel the mission Play (escape is picked), the dog fight
	// arcade tab and the arcade Play. In a game: P pauses, E on the pause screen quits.
	const string PlayNow = "wait 2\nclick 400 40\nwait 1\n";
	const string QuitFromPause = "wait 8\nkey p\nwait 0.5\nkey e\n";
	// The game-over view's buttons (hit rects on its 810x540 art); on the mission views the left one is Leaderboard.
	const string Replay = "click 130 510\n", MainMenuButton = "click 680 510\n", SubmitMission = "click 397 170\n";

	/// <summary>The screens the start program printed, each from its scene line on.</summary>
	static string[] Screens(string commands) {
		return ExampleRun.Run(commands).Split("-- screen").Skip(1).ToArray();
	}

	[Fact]
	public void QuitMissionShowsFailureVideoThenFailureViewWhoseLeaderboardButtonOpensTheMissionBoard() {
		// the window loses focus once the mission is over: the results come all the same
		string[] s = Screens(PlayNow + "click 213 333\n" + QuitFromPause + "page ScreenInfo.setWindowBlur 0\n"
			+ "wait 3.5\nscreen\nwait 3\nscreen\n" + Replay + "wait 2\nscreen");
		Assert.StartsWith(" (scene 5", s[0]);
		Assert.Contains("<failure_withSound>", s[0]);
		Assert.StartsWith(" (scene 4", s[1]);
		Assert.Contains("texture [0,0 810x540] <gameOver_missionFailure>", s[1]);
		Assert.DoesNotContain("label", s[1]);
		Assert.StartsWith(" (scene 0", s[2]);
		Assert.Contains("<leaderboard-mission-selected>", s[2]);
	}

	[Fact]
	public void EndedArcadeGameShowsScoreAndSubLevelAndReplaysThenLeadsToTheMenu() {
		string arcade = PlayNow + "click 611 189\nwait 0.3\nclick 603 333\n";
		string[] s = Screens(arcade + QuitFromPause + "wait 4.5\nscreen\n" + Replay + "wait 2\nscreen\n"
			+ QuitFromPause + "wait 4.5\n" + MainMenuButton + "wait 3\nscreen");
		// no video after an arcade game
		Assert.StartsWith(" (scene 4", s[0]);
		Assert.Contains("<gameOver_arcadeScore>", s[0]);
		Assert.Contains("label [405,214 180x28] \"0\"", s[0]);
		Assert.Contains("label [405,244 60x28] \"1\"", s[0]);
		Assert.StartsWith(" (scene 2", s[1]);
		Assert.StartsWith(" (scene 0", s[2]);
		Assert.Contains("<play-now-up>", s[2]);
		Assert.DoesNotContain("texture [0,0 810x540] <leaderboard", s[2]);
	}

	[Fact]
	public void WonMissionShowsSuccessVideoThenScoreWhoseSubmitOpensTheNameEntry() {
		// The start program in this process, for a player who has reached the exhaust port (easy): torpedoes fired
		// with the port dead ahead, then the ship pulls up out of the trench.
		Example.Host host = InProcess(("highestMissionLevelComplete", 5));
		foreach (string line in (PlayNow + "click 127 175\nclick 271 299\nclick 213 333").Split('\n')) host.Do(line);
		Until(() => Application.loadedLevel == 3 && LaserManager.MODE == LaserManager.MODE_TORPEDOES && ExhaustPortManager.isPortInPlay, 40);
		host.Do("down");
		Until(() => ExhaustPort.didHitExhaustPort, 2);
		host.Do("up");
		host.Do("move 213 300");
		Until(() => Application.loadedLevel == 5, 15);
		host.Do("wait 0.5");
		Assert.True(Shows("SuccessVideo_withSound"));
		Until(() => Application.loadedLevel == 4, 3);
		host.Do("wait 1");
		Assert.True(Shows("gameOver_missionSuccess"));
		Assert.True(GameOverScreens.score > 0);
		Assert.Contains(ScreenRecord.Items, i => i.kind == "label" && i.rect.y == 118 && i.text == GameOverScreens.score.ToString("n0"));
		foreach (string line in (SubmitMission + "wait 2").Split('\n')) host.Do(line);
		Assert.Equal(0, Application.loadedLevel);
		Assert.True(Shows("leaderboard-enter-name"));
	}
}
