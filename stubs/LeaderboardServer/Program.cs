// Stand-in for the game's leaderboard server (leaderboard/addscore.jspx and leaderboard/json.jspx) and for the web
// folder the game's page was served from (any path .../web/FILE -> Game/web/FILE). HTTP on 127.0.0.1 only;
// boards are kept in memory and, when a file is given, saved to it as JSON.
// Usage: LeaderboardServer [port (8091)] [--file boards.json] [--salt SALT]... [--web DIR]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

class Entry
{
	public int Id { get; set; }
	public string Name { get; set; }
	public double Score { get; set; }
	public int Level { get; set; }
}

static class Program
{
	const string WebPath = "/web/";
	static Dictionary<string, List<Entry>> boards = new Dictionary<string, List<Entry>>();
	static List<string> salts = new List<string>();
	static string file, webRoot;

	static void Main(string[] args)
	{
		int port = 8091;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--file") file = args[++i];
			else if (args[i] == "--salt") salts.Add(args[++i]);
			else if (args[i] == "--web") webRoot = args[++i];
			else port = int.Parse(args[i], CultureInfo.InvariantCulture);
		}
		if (salts.Count == 0)
			salts.AddRange(new[] { "SCORE_SALT_PLACEHOLDER", "YOUR_SCORE_SALT" }); // the salts Leaderboard.addScore and LeaderboardTests hash with
		webRoot = webRoot ?? FindWeb(Directory.GetCurrentDirectory()) ?? FindWeb(AppContext.BaseDirectory);
		if (file != null && File.Exists(file))
			boards = JsonSerializer.Deserialize<Dictionary<string, List<Entry>>>(File.ReadAllText(file));

		// Kestrel, not HttpListener: a request through the WWW proxy setting carries an absolute URL
		// (the page's own host), which HttpListener refuses unless bound to every address.
		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
		builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
		builder.Logging.ClearProviders();
		WebApplication app = builder.Build();
		app.Run(Handle);
		app.Start();
		// printed once it listens: a test starting it waits for this line
		Console.WriteLine("Leaderboard stand-in on http://127.0.0.1:" + port + "/ web=" + webRoot + " file=" + file);
		app.WaitForShutdown();
	}

	static async Task Handle(HttpContext ctx)
	{
		HttpRequest req = ctx.Request;
		string path = req.Path.Value;
		Dictionary<string, string> p = req.Query.ToDictionary(q => q.Key, q => q.Value.ToString());
		if (req.HasFormContentType)
			foreach (var f in await req.ReadFormAsync())
				p[f.Key] = f.Value.ToString();
		string local = path.Contains(WebPath) && webRoot != null ? Path.Combine(webRoot, path.Substring(path.IndexOf(WebPath) + WebPath.Length)) : null;
		string body = null;
		try {
			lock (boards) {
				if (path == "/leaderboard/addscore.jspx")
					body = AddScore(p);
				else if (path == "/leaderboard/json.jspx")
					body = Board(Rows(p.GetValueOrDefault("gid"), p.GetValueOrDefault("lid")), null);
			}
		} catch (Exception e) {
			ctx.Response.StatusCode = 400;
			body = "Error report: " + e.Message;
		}
		if (body != null)
			await ctx.Response.WriteAsync(body);
		else if (local != null && File.Exists(local))
			await ctx.Response.SendFileAsync(local);
		else {
			ctx.Response.StatusCode = 404;
			await ctx.Response.WriteAsync("Error report: not found " + path);
		}
		Console.WriteLine(req.Method + " " + path + req.QueryString + " -> " + ctx.Response.StatusCode);
	}

	// x is the hex MD5 of salt + score, as the client sent the score
	static string AddScore(Dictionary<string, string> p)
	{
		string score = p.GetValueOrDefault("score");
		if (p.GetValueOrDefault("v") != "2")
			throw new Exception("v must be 2");
		if (!salts.Any(s => string.Equals(Md5(s + score), p.GetValueOrDefault("x"), StringComparison.OrdinalIgnoreCase)))
			throw new Exception("bad hash");
		string meta = p.GetValueOrDefault("meta") ?? "";
		int level = 0;
		if (meta.StartsWith("Level:"))
			int.TryParse(meta.Substring(6), NumberStyles.Integer, CultureInfo.InvariantCulture, out level);
		Entry e = new Entry { Name = p.GetValueOrDefault("name") ?? "", Score = double.Parse(score, CultureInfo.InvariantCulture), Level = level };
		e.Id = boards.Values.SelectMany(b => b).Select(b => b.Id).DefaultIfEmpty(0).Max() + 1;
		List<Entry> rows = Rows(p.GetValueOrDefault("gid"), p.GetValueOrDefault("lid"));
		int at = rows.FindIndex(r => r.Score < e.Score);
		rows.Insert(at < 0 ? rows.Count : at, e);
		if (file != null)
			File.WriteAllText(file, JsonSerializer.Serialize(boards));
		return Board(rows, e);
	}

	static List<Entry> Rows(string gid, string lid)
	{
		string key = gid + "/" + lid;
		if (!boards.ContainsKey(key))
			boards[key] = new List<Entry>();
		return boards[key];
	}

	// [{row},{row}]{"rank":level,...}{added row}: rows best first with their 1-based rank; then each rank's level
	static string Board(List<Entry> rows, Entry added)
	{
		StringBuilder sb = new StringBuilder("[");
		sb.Append(string.Join(",", rows.Select((r, i) => Row(r, i + 1))));
		sb.Append("]{");
		sb.Append(string.Join(",", rows.Select((r, i) => "\"" + (i + 1) + "\":" + r.Level)));
		sb.Append("}");
		if (added != null)
			sb.Append(Row(added, rows.IndexOf(added) + 1));
		return sb.ToString();
	}

	// the name goes out URL-escaped (the game unescapes it), so no separator of the form can appear in it
	static string Row(Entry r, int rank)
	{
		return "{\"score\":" + r.Score.ToString(CultureInfo.InvariantCulture) + ",\"rank\":" + rank + ",\"level\":" + r.Level
			+ ",\"name\":\"" + Uri.EscapeDataString(r.Name).Replace("~", "%7E") + "\",\"id\":" + r.Id + "}";
	}

	static string Md5(string s)
	{
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s)));
	}

	static string FindWeb(string dir)
	{
		for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent) {
			string web = Path.Combine(d.FullName, "Game", "web");
			if (Directory.Exists(web))
				return web;
		}
		return null;
	}
}
