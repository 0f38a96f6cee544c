using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>Runs the start program (example/) as a player would: typed commands on standard input, what it prints
/// on standard output. Each run has its own PlayerPrefs file, so a test starts from a fresh install unless it reuses one.</summary>
static class ExampleRun {
	public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt"); }

	/// <summary>001_part, found from this source file, so that a build outside the tree still reads its files.</summary>
	public static string GamePart([CallerFilePath] string source = "") { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "001_part")); }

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
}
