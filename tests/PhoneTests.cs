// The phone controller (job 5), run from the start on this machine: the start program (example/) and the phone
// stand-in (stubs/Phone), each a process of its own, talking over loopback on the game's fixed ports. The phone's
// traffic runs in real time, so the game is played in step with the clock while it waits for what it should show.
using System.Diagnostics;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>A program of the test output folder, run with lines on its standard input; what it prints is kept.</summary>
sealed class RunningProgram : IDisposable {
	readonly Process process;
	readonly List<string> lines = new List<string>();

	public RunningProgram(string dll, string args, string prefsFile = null) {
		var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + args) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		if (prefsFile != null) psi.Environment["PLAYERPREFS_FILE"] = prefsFile;
		process = Process.Start(psi);
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
		process.ErrorDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
	}

	public void Say(string line) {
		if (!process.HasExited) process.StandardInput.WriteLine(line);
	}

	public string[] Lines { get { lock (lines) return lines.ToArray(); } }

	/// <summary>Waits until a line printed holds text, or fails showing what was printed.</summary>
	public void Prints(string text, int ms = 8000) {
		var clock = Stopwatch.StartNew();
		while (!Lines.Any(l => l.Contains(text)))
			if (clock.ElapsedMilliseconds > ms) throw new Xunit.Sdk.XunitException("timed out waiting for \"" + text + "\"; printed:\n" + string.Join("\n", Lines));
			else Thread.Sleep(50);
	}

	public void Dispose() {
		Say("quit");
		if (!process.WaitForExit(10000)) process.Kill(true);
		process.Dispose();
	}
}

/// <summary>The start program, played in step with the clock.</summary>
sealed class PhoneGame : IDisposable {
	public readonly RunningProgram Program = new RunningProgram("Example.dll", "", ExampleRun.NewPrefs());
	List<string> last = new List<string>();

	/// <summary>Plays in 0.1 s steps of real time, printing the screen after each, until a screen matches; that
	/// screen, or a failure naming what was awaited and showing the last screen.</summary>
	public List<string> Until(Func<List<string>, bool> shows, string what, int ms = 10000) {
		var clock = Stopwatch.StartNew();
		while (clock.ElapsedMilliseconds < ms) {
			Program.Say("wait 0.1");
			Thread.Sleep(100);
			Program.Say("screen");
			// A screen is whole once the next one has begun.
			List<List<string>> screens = Screens(Program.Lines);
			if (screens.Count < 2) continue;
			last = screens[screens.Count - 2];
			if (shows(last)) return last;
		}
		throw new Xunit.Sdk.XunitException("timed out waiting for " + what + "; the screen showed:\n" + string.Join("\n", last));
	}

	static List<List<string>> Screens(string[] lines) {
		var screens = new List<List<string>>();
		foreach (string line in lines) {
			if (line.StartsWith("-- screen")) screens.Add(new List<string>());
			if (screens.Count > 0) screens[screens.Count - 1].Add(line);
		}
		return screens;
	}

	public static bool Has(List<string> screen, string text) { return screen.Any(l => l.Contains(text)); }

	/// <summary>Clicks the middle of the first item of the screen holding text.</summary>
	public void Click(List<string> screen, string text) {
		Match m = Regex.Match(screen.First(l => l.Contains(text)), @"\[(-?\d+),(-?\d+) (\d+)x(\d+)\]");
		int x = int.Parse(m.Groups[1].Value) + int.Parse(m.Groups[3].Value) / 2, y = int.Parse(m.Groups[2].Value) + int.Parse(m.Groups[4].Value) / 2;
		Program.Say("click " + x + " " + y);
	}

	public void Dispose() { Program.Dispose(); }
}

[Collection("PhoneConnection")]
public class PhoneTests : InProcessTests {
	// The logo button ObtaNoDetection draws on the menu and the pause screen; its texture tells the phone's state.
	const string Listed = "<bmLogoWithDevice>", Connected = "<bmLogoWithConnection>";
	const string PhoneRow = "  Phone\"", UseDevice = "<useDeviceButton>", PlayWithMouse = "<playWithMouseButton>";
	const string Paused = "<pauseScreen>", Flood = "\"Flood Warning!\"", Lost = "\"CONNECTION TO DEVICE LOST\"";

	static bool Has(List<string> screen, string text) { return PhoneGame.Has(screen, text); }

	/// <summary>On the menu: the logo opens the device list, the phone is chosen and Use Device connects it.</summary>
	static List<string> Connect(PhoneGame game, RunningProgram phone) {
		game.Click(game.Until(s => Has(s, Listed), "the phone found"), Listed);
		List<string> list = game.Until(s => Has(s, PhoneRow), "the phone in the device list");
		game.Click(list, PhoneRow);
		game.Click(list, UseDevice);
		List<string> screen = game.Until(s => Has(s, Connected) && !Has(s, UseDevice), "the phone connected");
		phone.Prints("connected, streaming");
		return screen;
	}

	/// <summary>Play Now, dog fight arcade (PlayNow's dfa_selectedRect), Play (arcadePlayBtnRect); returns once
	/// its HUD (score, lives, TIEs, time) shows play has begun.</summary>
	static void PlayDogFight(PhoneGame game) {
		game.Program.Say("click 400 40");
		game.Program.Say("click 600 189");
		game.Program.Say("click 600 333");
		game.Until(s => Has(s, "scene 2") && s.Any(l => Regex.IsMatch(l, @"^label .*\d:\d\d""$")), "the dog fight", 20000);
	}

	[Fact]
	public void PhoneIsListedChosenAndUsedThenPlayWithMouseLetsItGo() {
		using var phone = new RunningProgram("Phone.dll", "");
		using var game = new PhoneGame();
		List<string> menu = Connect(game, phone);

		game.Click(menu, Connected);
		List<string> list = game.Until(s => Has(s, PlayWithMouse), "the device list");
		game.Click(list, PlayWithMouse);
		game.Until(s => Has(s, Listed) && !Has(s, PlayWithMouse), "the phone released, still listed");
		phone.Prints("game stopped answering");
		game.Program.Say("wait 1"); // the game takes the phone back a second after letting it go
		Connect(game, phone); // chosen again while it still runs, it connects again
	}

	/// <summary>The start program in this process, so that the ship, its guns, brakes and view can be read; it is
	/// played in step with the clock. The phone stand-in runs beside it.</summary>
	[Fact]
	public void TiltSteersAndTouchesFireBrakeSwitchViewAndPause() {
		using var phone = new RunningProgram("Phone.dll", "");
		Example.Host host = ExampleRun.InProcess();
		void Play(Func<bool> until, string what, int ms = 10000) {
			var clock = Stopwatch.StartNew();
			for (; !until(); Thread.Sleep(100)) {
				if (clock.ElapsedMilliseconds > ms) throw new Xunit.Sdk.XunitException("timed out waiting for " + what);
				host.Do("wait 0.1");
			}
		}
		void Touch(int id, string phase, int x, int y) { phone.Say("touch " + id + " " + phase + " " + x + " " + y); }

		// The logo, the phone's row, Use Device; then Play Now, dog fight arcade, Play.
		Play(() => UnityServer.Devices.DeviceStore.GetInstance().Size() > 0, "the phone found");
		foreach (string click in new[] { "click 40 470", "click 350 225", "click 300 368" }) host.Do(click);
		Play(() => ObtaNoDetection.iphone != null, "the phone connected");
		foreach (string click in new[] { "click 400 40", "click 600 189", "click 600 333" }) host.Do(click);
		Play(() => GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING && GameEngine.canTiesFly, "the dog fight", 20000);

		// Held at the angle the calibration takes for rest, the phone keeps the ship on its heading; tilted, it turns it.
		Transform ship = XWingFlightControls.getInstance().transform;
		phone.Say("tilt 0.698 0.018 -0.716");
		var second = Stopwatch.StartNew();
		Play(() => second.ElapsedMilliseconds > 1000, "a second");
		Vector3 heading = ship.forward;
		second.Restart();
		Play(() => second.ElapsedMilliseconds > 1000, "a second");
		Assert.InRange(Vector3.Angle(heading, ship.forward), 0, 5);
		phone.Say("tilt 0.698 0.5 -0.716");
		Play(() => Vector3.Angle(heading, ship.forward) > 30, "the ship turned");

		// The right of the upper screen fires, its left brakes; a tap at the lower left switches the view, at the
		// lower right it pauses.
		LaserManager guns = LaserManager.getInstance();
		Touch(1, "began", 400, 200);
		Play(() => guns.canFire, "firing");
		Touch(1, "ended", 400, 200);
		Play(() => !guns.canFire, "firing stopped");
		XwingManager xm = XwingManager.getInstance();
		Touch(2, "began", 100, 200);
		Play(() => xm.applyForcePower, "braking");
		Touch(2, "ended", 100, 200);
		Play(() => !xm.applyForcePower, "braking stopped");
		Touch(3, "began", 100, 50);
		Touch(3, "ended", 100, 50);
		Play(() => XWingFlightControls.getInstance().cockpitView, "the cockpit view");
		Touch(4, "began", 400, 50);
		Touch(4, "ended", 400, 50);
		Play(() => GameEngine.GAME_STATE == GameEngine.GAME_STATE_PAUSED, "the pause");

		// What the game sends the phone reaches it.
		ObtaNoDetection.iphone.Vibrate();
		phone.Prints("message: vibrate()");
	}

	/// <summary>In the exhaust port mission a touch outside the fire zone neither brakes nor stops the touches after it.</summary>
	[Fact]
	public void InTheExhaustPortATouchAtTheLeftLeavesTheFireTouchFiring() {
		using var phone = new RunningProgram("Phone.dll", "");
		Example.Host host = ExampleRun.InProcess(("highestMissionLevelComplete", 5));
		void Play(Func<bool> until, string what) {
			var clock = Stopwatch.StartNew();
			for (; !until(); Thread.Sleep(100)) {
				if (clock.ElapsedMilliseconds > 20000) throw new Xunit.Sdk.XunitException("timed out waiting for " + what);
				host.Do("wait 0.1");
			}
		}
		// The logo, the phone's row, Use Device; then Play Now, easy, the exhaust port, Play.
		Play(() => UnityServer.Devices.DeviceStore.GetInstance().Size() > 0, "the phone found");
		foreach (string click in new[] { "click 40 470", "click 350 225", "click 300 368" }) host.Do(click);
		Play(() => ObtaNoDetection.iphone != null, "the phone connected");
		foreach (string click in new[] { "click 400 40", "wait 1", "click 127 175", "click 271 299", "click 213 333" }) host.Do(click);
		Play(() => Application.loadedLevel == 3 && GameEngine.GAME_STATE == GameEngine.GAME_STATE_IS_PLAYING && GameEngine.canTiesFly, "the exhaust port");

		phone.Say("touch 1 began 100 200");
		phone.Say("touch 2 began 400 200");
		Play(() => LaserManager.getInstance().canFire, "firing");
		Assert.False(XwingManager.getInstance().applyForcePower);
	}

	[Fact]
	public void EndingThePhonePausesTheGameAndSaysSo() {
		using var phone = new RunningProgram("Phone.dll", "");
		using var game = new PhoneGame();
		Connect(game, phone);
		PlayDogFight(game);

		phone.Say("quit");
		List<string> screen = game.Until(s => Has(s, Lost), "the loss told");
		Assert.True(Has(screen, Paused));
	}

	[Fact]
	public void SlowTrafficWarnsAndPausesUntilItClearsAndPlayOnlineReturnsToTheMouse() {
		using var phone = new RunningProgram("Phone.dll", "");
		using var game = new PhoneGame();
		Connect(game, phone);
		PlayDogFight(game);

		phone.Say("rtt 800");
		Assert.True(Has(game.Until(s => Has(s, Flood), "the flood warning"), Paused));
		phone.Say("rtt 0");
		game.Until(s => !Has(s, Flood) && !Has(s, Paused), "the warning gone, play going on");

		phone.Say("rtt 800");
		game.Click(game.Until(s => Has(s, Flood), "the flood warning again"), "\"Play Online\"");
		game.Until(s => !Has(s, Flood) && Has(s, Listed), "the warning gone, the phone let go");
		phone.Prints("game stopped answering");
	}

	[Fact]
	public void AfterAFatalErrorReconnectSetsTheConnectionUpAgain() {
		using var game = new PhoneGame();
		List<string> list;
		// A phone giving an address on another network is refused: the list turns to its fatal error.
		using (var away = new RunningProgram("Phone.dll", "--address 127.0.1.5")) {
			game.Click(game.Until(s => Has(s, Listed), "the phone found"), Listed);
			list = game.Until(s => Has(s, PhoneRow), "the phone in the device list");
			game.Click(list, PhoneRow);
			game.Click(list, UseDevice);
			list = game.Until(s => Has(s, "\"FATAL ERROR\""), "the fatal error");
			Assert.True(Has(list, "<bmLogoError>"));
		}

		game.Click(list, "<reconnectButton>");
		game.Until(s => Has(s, "\"Establishing Connection\""), "the connection being set up");
		game.Until(s => !Has(s, "\"Establishing Connection\"") && !Has(s, "<bmLogoError>"), "the connection set up");
		using var phone = new RunningProgram("Phone.dll", "");
		Connect(game, phone);
	}
}
