// The leaderboard (job 12): viewing (each tab, the best ten) and submitting (the name filter, the rank) against the
// stand-in server; a failed or empty answer leaves the next fetch free to go.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class BoardTests : InProcessTests {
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
		// eleven scores on the dog fight arcade board, of which the tab shows the best ten
		string dfa = string.Join(",", Enumerable.Range(2, 11).Select(n => "{\"Id\":" + n + ",\"Name\":\"Red " + n + "\",\"Score\":" + (5000 - 100 * n) + ",\"Level\":2}"));
		using var server = new Server("{\"1/0\":[{\"Id\":1,\"Name\":\"Luke\",\"Score\":52000,\"Level\":6}],\"1/6\":[" + dfa + "]}");
		// the menu's leaderboard button (top right), then the dog fight arcade and Han Solo arcade tabs
		string[] screens = Screens("wait 2\nclick 660 30\nwait 1\nscreen\nclick 515 130\nwait 1\nscreen\nclick 620 130\nwait 1\nscreen");
		Assert.Contains("label [180,194 159x20] \"52,000\"", screens[0]);
		Assert.Contains("label [385,194 159x20] \"Luke\"", screens[0]);
		Assert.Contains("<leaderboard-dfa-selected>", screens[1]);
		Assert.Contains("label [385,194 159x24] \"2\"", screens[1]); // level of rank 1
		Assert.Contains("label [515,194 159x24] \"Red 2\"", screens[1]);
		Assert.Contains("\"Red 11\"", screens[1]);
		Assert.DoesNotContain("\"Red 12\"", screens[1]);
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

	// ---- in this process: the server missing or answering oddly, then the stand-in started ----

	static void Do(Example.Host host, string commands) { foreach (string line in commands.Split('\n')) host.Do(line); }

	/// <summary>A server on the stand-in's port answering its first request with that text (none when null).</summary>
	static TcpListener Answer(string reply) {
		var page = new TcpListener(IPAddress.Loopback, 8091);
		if (reply == null) return page;
		page.Start();
		Task.Run(() => {
			using TcpClient client = page.AcceptTcpClient();
			using NetworkStream stream = client.GetStream();
			stream.Read(new byte[8192]);
			byte[] body = Encoding.UTF8.GetBytes(reply);
			stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
			stream.Write(body);
		});
		return page;
	}

	[Theory]
	[InlineData(null)] // no server: the fetch fails
	[InlineData("\r\n[]{}\r\n")] // a board with no entries, between the line breaks of its page
	public void AFailedOrEmptyFetchLeavesTheOtherTabsLoading(string reply) {
		Example.Host host = ExampleRun.InProcess();
		TcpListener page = Answer(reply);
		Do(host, "wait 2\nclick 660 30\nwait 1"); // the board opens on the mission tab
		page.Stop();
		using var server = new Server("{\"1/6\":[{\"Id\":1,\"Name\":\"Red Two\",\"Score\":4500,\"Level\":2}]}");
		Do(host, "click 515 130\nwait 1"); // the dog fight arcade tab
		Assert.Contains(ScreenRecord.Items, i => i.text == "Red Two");
	}

	[Fact]
	public void TheSampleDataScriptTakesAnEmptyList() {
		Example.Host host = ExampleRun.InProcess();
		TcpListener page = Answer("[]");
		Do(host, "wait 1\nadd JSonTest\nclick 50 15\nwait 1"); // its "get data" button
		page.Stop();
		Assert.DoesNotContain(Engine.errors, e => e.ToString().Contains("JSonTest"));
	}
}
