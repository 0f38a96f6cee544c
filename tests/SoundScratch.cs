using System.Runtime.CompilerServices;
using UnityEngine;
public class SoundScratch {
	static string Root([CallerFilePath] string source = "") { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "001_part")); }
	[Fact]
	public void Explore() {
		Engine.Reset();
		Resources.root = Path.Combine(Root(), "Resources");
		WWW.webRoot = Path.Combine(Root(), "web");
		PlayerPrefs.FilePath = ExampleRun.NewPrefs();
		PlayerPrefs.SetInt("highestMissionLevelComplete", 6);
		var w = new StringWriter();
		var host = new Example.Host(w);
		string mission = Environment.GetEnvironmentVariable("SCRATCH_Y") ?? "274";
		foreach (string line in ("wait 2\nclick 400 40\nwait 1\nclick 127 175\nclick 271 " + mission + "\nclick 213 333\nmove 405 270\nwait 5").Split('\n')) host.Do(line);
		for (int i = 0; i < 30 * 150 && Application.loadedLevel == 3; i++) {
			if (XwingManager.getInstance() != null) { XwingManager.getInstance().shieldHits = 5; XwingManager.getInstance().debugMode = true; }
			Engine.Frame();
		}
		host.Do("sounds");
		File.WriteAllText("/tmp/sound-scratch/out.txt", w.ToString());
	}
}
