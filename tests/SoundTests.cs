// Sound (job 13): the menu's and the mission's music, Darth Vader's voice line and the ship's engines as the start
// program prints them (`sounds`: what started sounding, then what plays now), pausing silencing them; then the same
// mission with sound effects and music turned off in Settings, where nothing sounds. The mission is the Darth Vader
// chase on easy, unlocked by the progress the prefs file starts with.
public class SoundTests {
	/// <summary>From a fresh install whose progress unlocks every mission: Play Now, easy, the Darth Vader chase, Play,
	/// then 18 s of flight (his line comes once his tip has been shown).</summary>
	const string DarthVaderChase = "click 400 50\nwait 1\nclick 120 175\nclick 270 274\nclick 210 333\nwait 18\nsounds\n";

	/// <summary>What each `sounds` printed (the screen, printed at the end, follows the last).</summary>
	static string[] Sounds(string commands) {
		string prefs = ExampleRun.NewPrefs();
		File.WriteAllText(prefs, "highestMissionLevelComplete\t6\n");
		return ExampleRun.Run(commands + "\nscreen", prefs).Split("-- sounds").Skip(1).ToArray();
	}

	[Fact]
	public void MenuAndMissionMusicVaderAndTheEnginesSoundAndPauseSilencesThem() {
		string[] sounds = Sounds("wait 2\nsounds\n" + DarthVaderChase + "key p\nwait 1\nsounds\nclick 340 393\nsounds");
		Assert.Contains("s MenuMusic (volume", sounds[0]);
		Assert.Contains("playing MenuMusic", sounds[0]);
		Assert.Contains("s DarthVader_master_stereo (volume", sounds[1]);
		Assert.Contains("s Vader_ImOnTheLeader (volume 1.25)", sounds[1]);
		Assert.Contains("playing DarthVader_master_stereo", sounds[1]);
		Assert.Contains("playing xwing_engines_loop_0", sounds[1]);
		Assert.DoesNotContain("MenuMusic", sounds[1]); // left with the menu
		Assert.DoesNotContain("playing DarthVader_master_stereo", sounds[2]); // paused
		Assert.DoesNotContain("playing xwing_engines_loop_0", sounds[2]);
		Assert.Contains("playing DarthVader_master_stereo", sounds[3]); // resumed
		Assert.Contains("playing xwing_engines_loop_0", sounds[3]);
	}

	[Fact]
	public void SoundEffectsAndMusicOffInSettingsSilenceTheMenuAndTheMission() {
		string[] sounds = Sounds("wait 2\nclick 600 510\nwait 1\nclick 545 214\nclick 545 294\nwait 2\nsounds\n" + DarthVaderChase
			+ "key p\nwait 1\nclick 340 393\nwait 1\nsounds");
		Assert.DoesNotContain("playing", sounds[0]); // the menu's music faded out
		Assert.Equal("", sounds[1].Trim()); // nothing started in the mission, nothing plays
		string[] last = sounds[2].Split("-- screen");
		Assert.Equal("", last[0].Trim()); // nor after a pause
		Assert.StartsWith(" (scene 3,", last[1]); // flying in the trench all along
	}
}
