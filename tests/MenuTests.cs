// The main menu (jobs 1 to 4): the start with the demo reel, the button bar and the music; Instructions and Credits;
// Settings kept across a restart, the IE8 alert; Play Now's missions, difficulty, arcade mode and ship and the scene
// each loads. Then the rules they rest on: a locked mission, the first-run settings.
using UnityEngine;

public class MenuTests {
	// The button bar (810x540 screen): Instructions, Play Now along the top, Credits and Settings along the bottom.
	// A panel fades in over about 0.7 s; another one open fades out first.
	const string Start = "wait 1\n", Instructions = "click 100 30\nwait 1.5\n", PlayNow = "click 400 50\nwait 1\n",
		Credits = "click 400 500\nwait 1.5\n", SettingsPanel = "click 600 510\nwait 1\n";

	static string Run(string commands, string prefs = null) { return ExampleRun.Run(commands, prefs); }

	static string[] Screens(string output) { return output.Split("-- screen").Skip(1).ToArray(); }

	/// <summary>A prefs file holding the given values, as an earlier game left them.</summary>
	static string Prefs(params (string key, object value)[] values) {
		string file = ExampleRun.NewPrefs();
		File.WriteAllLines(file, values.Select(v => v.key + "\t" + v.value));
		return file;
	}

	static Dictionary<string, string> Stored(string prefs) {
		return File.ReadAllLines(prefs).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]);
	}

	// ---- the jobs, through the start program ----

	[Fact]
	public void TheMenuOpensOnTheDemoReelUnderTheButtonBar() {
		string s = Screens(Run(Start + "screen"))[0];
		Assert.StartsWith(" (scene 0", s);
		Assert.Contains("guitexture [0,0 810x540] <DemoReel_web_0_NoAudio>", s);
		foreach (string button in new[] { "instructions-up", "play-now-up", "leaderboard-up", "iphone-up", "settings-up" })
			Assert.Contains("<" + button + ">", s);
	}

	[Fact]
	public void InstructionsTabsAndCreditsOpenAndClose() {
		string[] s = Screens(Run(Start + Instructions + "screen\nclick 460 130\nwait 0.5\nscreen\n"
			+ Credits + "screen\n" + Instructions + "screen"));
		Assert.Contains("<instructions-scoring>", s[0]);
		Assert.Contains("<scoring-btn-selected>", s[0]);
		Assert.Contains("<instructions-controls>", s[1]);
		Assert.Contains("<controls-btn-selected>", s[1]);
		// the reel gives way to the background once a panel opens
		Assert.Contains("<mainBG>", s[2]);
		Assert.Contains("<credits>", s[2]);
		Assert.DoesNotContain("texture [0,0 810x540] <instructions-", s[2]);
		// reopened on the tab last shown
		Assert.DoesNotContain("<credits>", s[3]);
		Assert.Contains("<instructions-controls>", s[3]);
	}

	[Fact]
	public void SettingsAreStoredAndShownAfterARestart() {
		string prefs = ExampleRun.NewPrefs();
		// tips off, sound effects off, music off, invert pitch on, sensitivity 30, full screen on
		Run(Start + SettingsPanel + "click 310 214\nclick 545 214\nclick 545 294\nclick 250 297\nclick 526 320\nclick 250 377\nwait 1", prefs);
		var stored = Stored(prefs);
		Assert.Equal(("0", "0", "0", "1", "1", "30"), (stored["controlTips"], stored["soundEffects"], stored["music"],
			stored["invert_pitch"], stored["fullScreen"], stored["sensitivityLevel"]));

		// The restart goes full screen (1280x800): the 810x540 menu is centred at 235,130.
		string s = Screens(Run(Start + "click 900 640\nwait 0.5\nscreen", prefs))[0];
		Assert.StartsWith(" (scene 0, 1280x800)", s);
		string Toggle(int x, int y, bool on) => "texture [" + (x + 235) + "," + (y + 130) + " 63x29] <on-btn-" + (on ? "selected>" : "deselected>");
		Assert.Contains(Toggle(220, 201, false), s); // tips
		Assert.Contains(Toggle(453, 201, false), s); // sound effects
		Assert.Contains(Toggle(452, 281, false), s); // music
		Assert.Contains(Toggle(219, 284, true), s);  // invert pitch
		Assert.Contains(Toggle(220, 364, true), s);  // full screen
		Assert.Contains("slider [690,438 237x26] \"30\"", s);
	}

	[Fact]
	public void OnIE8TheFullScreenToggleShowsTheAlertAndAClickClosesIt() {
		string prefs = ExampleRun.NewPrefs();
		// shown, then closed; shown again and clicked while it still fades in
		string[] s = Screens(Run(Start + "page ScreenInfo.setISIE8Win7 1\n" + SettingsPanel
			+ "click 250 377\nwait 0.5\nscreen\nclick 400 300\nwait 0.5\nscreen\nclick 250 377\nclick 400 300\nwait 1\nscreen", prefs));
		Assert.Contains("<IE8Alert>", s[0]);
		Assert.DoesNotContain("<IE8Alert>", s[1]);
		Assert.Contains("texture [220,364 63x29] <on-btn-deselected>", s[1]);
		Assert.DoesNotContain("<IE8Alert>", s[2]);
		Assert.Equal("0", Stored(prefs)["fullScreen"]);
	}

	[Fact]
	public void PlayNowStartsTheChosenMissionAtTheChosenDifficulty() {
		// darth vader unlocked (highest 4: the Han Solo mission done); easy, hard, then Darth Vader, then Play
		string prefs = Prefs(("highestMissionLevelComplete", 4));
		string[] s = Screens(Run(Start + PlayNow + "click 120 175\nscreen\nclick 120 221\nclick 270 274\nwait 0.2\nscreen\nclick 210 333\nwait 2\nscreen", prefs));
		Assert.Contains("texture [135,173 63x6] <small-line>", s[0]); // the underline under the chosen difficulty
		Assert.Contains("<hard-selected>", s[1]);
		Assert.Contains("texture [208,264 127x20] <darth-vader-btn-selected>", s[1]);
		Assert.Contains("texture [208,289 127x20] <exhaust-port-btn-locked>", s[1]);
		Assert.StartsWith(" (scene 3", s[2]);
		var stored = Stored(prefs);
		Assert.Equal(("2", "3"), (stored["difficulty"], stored["startingLevel"]));
	}

	[Fact]
	public void PlayNowStartsTheArcadeModeAtTheChosenSubLevelWithTheChosenShip() {
		// dog fight arcade, sub-level 3 of 5, the TIE fighter, Play
		string prefs = Prefs(("highestDogFightArcadeSubLevel", 5));
		string[] s = Screens(Run(Start + PlayNow + "click 600 189\nclick 607 265\nclick 677 400\nwait 0.2\nscreen\nclick 600 333\nwait 2\nscreen", prefs));
		Assert.Contains("<dog-fight-arcade-selected>", s[0]);
		Assert.Contains("label [722,248 20x24] \"5\"", s[0]);
		Assert.Contains("slider [517,253 180x24] \"3\"", s[0]);
		Assert.Contains("<ship-D-selected>", s[0]);
		Assert.StartsWith(" (scene 2", s[1]);
		var stored = Stored(prefs);
		Assert.Equal(("6", "3", "4"), (stored["startingLevel"], stored["startingDogFightArcadeSubLevel"], stored["shipIndex"]));
	}

	// ---- the rules ----

	[Fact]
	public void ALockedMissionCannotBePickedSoPlayStartsTheEscape() {
		string prefs = ExampleRun.NewPrefs();
		string s = Screens(Run(Start + PlayNow + "click 270 176\nclick 210 333\nwait 2\nscreen", prefs))[0];
		Assert.StartsWith(" (scene 1", s);
		Assert.Equal("-2", Stored(prefs)["startingLevel"]);
	}

	[Fact]
	public void TheFirstStartStoresTheDefaultSettings() {
		string prefs = ExampleRun.NewPrefs();
		Run(Start, prefs);
		var stored = Stored(prefs);
		Assert.Equal(("1", "0", "1", "1", "50", "40", "175"), (stored["controlTips"], stored["fullScreen"], stored["music"],
			stored["soundEffects"], stored["sensitivityLevel"], stored["trenchSensitivity"], stored["freeFlightSensitivity"]));
	}
}
