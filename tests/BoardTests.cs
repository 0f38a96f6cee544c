// The leaderboard (job 12): viewing and submitting against the stand-in server, then the rules the views rest on
// (reading the server's answer, the name filter).
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

public class BoardTests : InProcessTests {
	const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

	/// <summary>Each test starts with this process as a new start of the program finds it.</summary>
	public BoardTests() { ExampleRun.Fresh(); }

	// ---- through the example, against the stand-in server ----

	/// <summary>The stand-in leaderboard server on 127.0.0.1:8091 with the given boards (its --file format); stopped on Dispose.</summary>
	sealed class Server : IDisposable {
		readonly Process process;
		readonly string file = Path.GetTempFileName();
		public Server(string boards = "{}") {
			File.WriteAllText(file, boards);
			var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
			foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "LeaderboardServer.dll"), "8091", "--file", file })
				psi.ArgumentList.Add(a);
			process = Process.Start(psi);
			Assert.NotNull(process.StandardOutput.ReadLine()); // printed once it listens (null: it ended, port 8091 taken)
		}
		public string Boards { get { return File.ReadAllText(file); } }
		public void Dispose() {
			process.Kill();
			process.WaitForExit();
			File.Delete(file);
		}
	}

	/// <summary>The example run reading the web folder of this tree (leaderboardURLs.xml), absolute URLs through the
	/// stand-in all the same (nothing leaves this machine); the screens it printed.</summary>
	static string[] Screens(string commands) {
		var env = new Dictionary<string, string> { ["WWW_PROXY"] = "http://127.0.0.1:8091" };
		return ExampleRun.Run(commands, null, env).Split("-- screen").Skip(1).ToArray();
	}

	[Fact]
	public void BoardShowsEachTabFromTheServer() {
		using var server = new Server("{\"1/0\":[{\"Id\":1,\"Name\":\"Luke\",\"Score\":52000,\"Level\":6}],"
			+ "\"1/6\":[{\"Id\":2,\"Name\":\"Red Two\",\"Score\":4500,\"Level\":2}]}");
		// the menu's leaderboard button (top right), then the dog fight arcade and Han Solo arcade tabs
		string[] screens = Screens("wait 2\nclick 660 30\nwait 1\nscreen\nclick 515 130\nwait 1\nscreen\nclick 620 130\nwait 1\nscreen");
		Assert.Contains("label [180,194 159x20] \"52,000\"", screens[0]);
		Assert.Contains("label [385,194 159x20] \"Luke\"", screens[0]);
		Assert.Contains("<leaderboard-dfa-selected>", screens[1]);
		Assert.Contains("label [385,194 159x24] \"2\"", screens[1]); // level of rank 1
		Assert.Contains("label [515,194 159x24] \"Red Two\"", screens[1]);
		Assert.Contains("<leaderboard-hsa-selected>", screens[2]);
		Assert.DoesNotContain("label [180,194", screens[2]); // no scores yet
	}

	[Fact]
	public void NameIsSubmittedAfterAnArcadeGameAndShownWithItsRank() {
		using var server = new Server("{\"1/6\":[{\"Id\":1,\"Name\":\"Red Two\",\"Score\":4500,\"Level\":2}]}");
		// dog fight arcade from Play Now, quit from the pause screen, Submit on the score view: the name panel
		string game = "wait 2\nclick 400 40\nwait 1\nclick 611 189\nwait 0.3\nclick 603 333\nwait 8\nkey p\nwait 0.5\nkey e\nwait 4.5\nclick 444 327\nwait 2\n";
		// a name of rejected characters only is refused; the alert goes on a click; then a name and Submit
		string[] screens = Screens(game + "click 500 235\ntype ! ?\nclick 560 280\nscreen\nclick 400 270\n"
			+ "click 500 235\ntype R2-D2 !\nclick 560 280\nwait 1\nscreen");
		Assert.Contains("\"Please enter a valid\nplayer name\"", screens[0]);
		Assert.Contains("<leaderboard-add-arcade-score>", screens[1]);
		Assert.Contains("label [520,215 159x24] \"R2D2\"", screens[1]);
		Assert.Contains("label [196,327 100x24] \"2\"", screens[1]); // its rank
		Assert.Contains("\"Name\":\"R2D2\",\"Score\":0", server.Boards);
	}

	// ---- the rules, on a Leaderboard panel alone in the engine, its server answers read from a file ----

	/// <summary>Runs body on a shown Leaderboard panel in a fresh engine whose relative URLs read from a temp folder
	/// holding answer.txt; the panel's base URLs point at that file.</summary>
	static void OnPanel(string answer, Action<Leaderboard> body) {
		string web = Directory.CreateTempSubdirectory("board-").FullName;
		File.WriteAllText(Path.Combine(web, "answer.txt"), answer);
		try {
			Engine.Reset();
			WWW.webRoot = web;
			Leaderboard.baseAddScoreURL = Leaderboard.baseGetScoreURL = "answer.txt";
			Leaderboard panel = new GameObject("Leaderboard").AddComponent<Leaderboard>();
			Engine.Frame();
			typeof(Leaderboard).GetField("alpha", Private).SetValue(panel, 1f); // what show() ends with
			body(panel);
		} finally {
			Directory.Delete(web, true);
		}
	}

	/// <summary>The labels drawn after the panel fetched its board (a tab: getScore) or added the score (addScore).</summary>
	static List<string> Labels(string answer, string view, string fetch, params object[] args) {
		List<string> labels = null;
		OnPanel(answer, panel => {
			panel.StartCoroutine((IEnumerator)typeof(Leaderboard).GetMethod(fetch, Private).Invoke(panel, args));
			if (view != null) Leaderboard.currentView = view;
			Engine.Run(0.2f);
			labels = ScreenRecord.Items.Where(i => i.kind == "label").Select(i => i.text).ToList();
		});
		return labels;
	}

	[Fact]
	public void ArcadeBoardShowsTenRowsWithTheLevelOfEachRank() {
		string rows = string.Join(",", Enumerable.Range(1, 11).Select(r => "{\"score\":" + (12000.7 - r) + ",\"rank\":" + r + ",\"level\":0,\"name\":\"Red%20" + r + "\",\"id\":" + r + "}"));
		string levels = string.Join(",", Enumerable.Range(1, 11).Select(r => "\"" + r + "\":" + (20 + r)));
		List<string> labels = Labels("[" + rows + "]{" + levels + "}", Leaderboard.VIEW_LEADERBOARD_TRA, "getScore", Leaderboard.MODE_TRA);
		Assert.Equal(30, labels.Count);
		Assert.Superset(new HashSet<string> { "11,999", "21", "Red 1", "11,990", "30", "Red 10" }, labels.ToHashSet());
		Assert.DoesNotContain("Red 11", labels);
	}

	[Fact]
	public void AddedScoreIsShownWithItsRank() {
		Leaderboard.score = 900;
		Leaderboard.modeID = Leaderboard.MODE_DFA;
		string answer = "[{\"score\":5000,\"rank\":1,\"level\":4,\"name\":\"Wedge\",\"id\":1},{\"score\":900,\"rank\":2,\"level\":2,\"name\":\"Biggs\",\"id\":2}]"
			+ "{\"1\":4,\"2\":2}{\"score\":900,\"rank\":2,\"level\":2,\"name\":\"Biggs\",\"id\":2}";
		List<string> labels = Labels(answer, null, "addScore");
		Assert.Equal(Leaderboard.VIEW_ADD_SCORE_ARCADE, Leaderboard.currentView);
		Assert.Equal(8, labels.Count);
		Assert.Superset(new HashSet<string> { "5,000", "4", "Wedge", "Biggs" }, labels.ToHashSet());
		Assert.Equal(new[] { "900", "2" }, labels.TakeLast(2)); // the score sent and its rank
	}

	[Fact]
	public void EmptyBoardDrawsNoRows() {
		Assert.Empty(Labels("[]{}", Leaderboard.VIEW_LEADERBOARD_MISSION, "getScore", Leaderboard.MODE_MISSION));
	}

	/// <summary>The name panel: a click in the field, the text typed, then Return (which sends it); the name as sent.</summary>
	static string EnterName(string typed) {
		string name = null;
		Leaderboard.currentView = Leaderboard.VIEW_ENTER_NAME;
		OnPanel("[]{}", panel => {
			Input.SetMousePosition(500, 235);
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Input.TypeText(typed);
			Engine.Frame();
			Input.SetKey(KeyCode.Return, true);
			Engine.Frame();
			name = ScreenRecord.Items.Single(i => i.kind == "textfield").text;
			Input.SetKey(KeyCode.Return, false);
			Engine.Frame();
		});
		return name;
	}

	[Fact]
	public void NameKeepsOnlyLettersDigitsAndUnderscore() {
		Leaderboard.modeID = Leaderboard.MODE_MISSION;
		Assert.Equal("A_z", EnterName("A@[\\]^_`{z"));
		Assert.Equal(Leaderboard.VIEW_ADD_SCORE_MISSION, Leaderboard.currentView); // sent
		Assert.Equal("09", EnterName("0 9-!~"));
	}
}
