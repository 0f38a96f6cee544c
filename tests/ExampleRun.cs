using System.Diagnostics;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>Runs the start program (example/) as a player would: typed commands on standard input, what it prints
/// on standard output. Each run has its own PlayerPrefs file, so a test starts from a fresh install unless it reuses one.</summary>
static class ExampleRun {
	public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt"); }

	/// <summary>Game, found from this source file, so that a build outside the tree still reads its files.</summary>
	public static string GamePart([CallerFilePath] string source = "") { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "Game")); }

	public static string Run(string commands, string prefsFile = null, Dictionary<string, string> env = null) {
		var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		psi.Environment["PLAYERPREFS_FILE"] = prefsFile ?? NewPrefs();
		psi.Environment["RESOURCES_ROOT"] = Path.Combine(GamePart(), "Resources");
		psi.Environment["WEB_ROOT"] = Path.Combine(GamePart(), "web");
		if (env != null) foreach (var kv in env) psi.Environment[kv.Key] = kv.Value;
		using Process p = Process.Start(psi);
		Task<string> err = p.StandardError.ReadToEndAsync();
		Task<string> output = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
		p.StandardInput.Close();
		if (!p.WaitForExit(120000)) { p.Kill(true); throw new TimeoutException("example did not end"); }
		return output.Result;
	}

	// ---- the start program in this process, where a test can look at the game's objects ----

	/// <summary>The player that ran in this process ends as with the end of its process: OnApplicationQuit (Engine.Reset),
	/// which closes the phone connection; and the connection closed all the same where no ObtaNoDetection holds it (the
	/// game-over and video scenes have none), as the process's end would close its sockets.</summary>
	public static void End() {
		Engine.Reset();
		var open = (UnityServer.IO.UDPNetConnection)typeof(UnityServer.IO.UDPNetConnection)
			.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		open?.Dispose();
	}

	/// <summary>This process as a new start of the program finds it: the player that ran ended (End), every static
	/// field of the game's scripts and of the phone library at its first value, the engine's random numbers from a fixed
	/// seed, the tree's folders, a new prefs file.</summary>
	public static void Fresh() {
		End();
		foreach (Type type in typeof(MainMenu).Assembly.GetTypes().Concat(typeof(UnityServer.ObtaNo).Assembly.GetTypes())) {
			if (type.ContainsGenericParameters || type.IsDefined(typeof(CompilerGeneratedAttribute))) continue;
			FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToArray();
			if (fields.Length == 0) continue;
			foreach (FieldInfo f in fields) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (type.TypeInitializer == null) continue;
			// The static initializer run again (reflection's own Invoke does not run one that has run already).
			var again = new DynamicMethod("again", null, Type.EmptyTypes, type.Module, true);
			ILGenerator il = again.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			again.Invoke(null, null);
		}
		// The engine's random numbers drawn from one seed at every start, so that a run here repeats itself exactly.
		typeof(UnityEngine.Random).GetField("rng", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new System.Random(1));
		Resources.root = Path.Combine(GamePart(), "Resources");
		WWW.webRoot = Path.Combine(GamePart(), "web");
		PlayerPrefs.FilePath = NewPrefs();
	}

	/// <summary>The start program's host in this process, started as a new process would be, on a fresh install
	/// holding the given progress.</summary>
	public static Example.Host InProcess(params (string key, int value)[] progress) {
		Fresh();
		// The phone library reads and sends its packets on pool timers every 2 ms; the test runner holds pool threads
		// that the program's own process leaves free, and on a machine of few cores that starved them for a second.
		ThreadPool.SetMinThreads(16, 16);
		foreach (var p in progress) PlayerPrefs.SetInt(p.key, p.value);
		return new Example.Host(TextWriter.Null);
	}

	/// <summary>InProcess, then the commands (the menu's clicks), then frames until a game scene is being played
	/// (the controls tip gone).</summary>
	public static Example.Host Fly(string commands, params (string key, int value)[] progress) {
		Example.Host host = InProcess(progress);
		foreach (string line in commands.Split('\n')) host.Do(line);
		Until(() => Application.loadedLevel != 0 && GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING && GameEngine.canDoUIUpdate
			&& !ControlsDisplay.doShowControls, 20);
		return host;
	}

	/// <summary>Frames until the condition holds (fails after that many simulated seconds).</summary>
	public static void Until(Func<bool> condition, float seconds) {
		float end = Time.realtimeSinceStartup + seconds;
		while (!condition()) {
			Assert.True(Time.realtimeSinceStartup < end, "timed out in scene " + Application.loadedLevel);
			Engine.Frame();
		}
	}

	/// <summary>The last frame drew that texture.</summary>
	public static bool Shows(string texture) { return ScreenRecord.Items.Any(i => i.texture == texture); }
}

/// <summary>Tests that start the program in this process: after each one the player ends, as at the end of a process,
/// so that its phone connection lets the game's ports go for what runs next.</summary>
public abstract class InProcessTests : IDisposable {
	public void Dispose() { ExampleRun.End(); }
}
