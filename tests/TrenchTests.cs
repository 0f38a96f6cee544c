using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit.Abstractions;

public class TrenchTests {
	readonly ITestOutputHelper output;
	public TrenchTests(ITestOutputHelper output) { this.output = output; }
	static string Root([CallerFilePath] string source = "") { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "001_part")); }

	static Example.Host Fly(string mission, params (string key, int value)[] progress) {
		Engine.Reset();
		Resources.root = Path.Combine(Root(), "Resources");
		WWW.webRoot = Path.Combine(Root(), "web");
		PlayerPrefs.FilePath = ExampleRun.NewPrefs();
		PlayerPrefs.SetInt("highestMissionLevelComplete", 6);
		foreach (var p in progress) PlayerPrefs.SetInt(p.key, p.value);
		var host = new Example.Host(TextWriter.Null);
		int my = 199 + 25 * Array.IndexOf(new[] { "cannons", "obstacles", "han solo", "darth vader", "exhaust port" }, mission);
		foreach (string line in ("wait 2\nclick 400 40\nwait 1\nclick 127 175\nclick 271 " + my + "\nclick 213 333\n").Split('\n')) host.Do(line);
		return host;
	}

	void Log(string what) {
		var xfc = XWingFlightControls.getInstance();
		var xm = XwingManager.getInstance();
		output.WriteLine(what + " " + Time.time.ToString("0.0") + " " + GameEngine.GAME_STATE + " lvl " + GameLevels.currentLevel + " sec " + TrenchContainerSettings.currentSection + " ship " + (xfc ? xfc.transform.position.ToString() : "-") + " dist " + StateManager.courseListDistance + " score " + ScoreManager.currentScore + " shields " + (xm ? xm.shieldHits + "/" + xm.xwingLives : "") + " last " + (xm && xm.lastCollider ? xm.lastCollider.name : "-") + " scene " + Application.loadedLevel);
	}

	[Theory]
	[InlineData("cannons", "move 213 250")]
	[InlineData("obstacles", "move 213 250")]
	[InlineData("han solo", "down")]
	[InlineData("darth vader", "")]
	[InlineData("exhaust port", "down")]
	public void Scratch(string mission, string cmd) {
		var t0 = DateTime.Now;
		var host = Fly(mission);
		for (int i = 0; i < 30; i++) {
			Engine.Run(1);
			if (i == 4) host.Do(cmd);
			Log(mission);
		}
		output.WriteLine("real " + (DateTime.Now - t0));
		foreach (var e in Engine.errors.GroupBy(e => e.StackTrace.Split('\n')[0])) output.WriteLine("ERR " + e.Count() + " " + e.First().GetType().Name + " " + e.Key);
	}
}
