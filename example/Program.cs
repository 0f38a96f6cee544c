// The start of the game on the engine stand-in. The engine is the host of the scripts: this program does the host's
// part and no more. It builds each scene (Scenes.cs), runs the frame loop, reads typed commands from standard input,
// one a line, and prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Example {
	public class Host {
		readonly TextWriter output;
		/// <summary>What started sounding since the last `sounds` command, with when.</summary>
		readonly System.Collections.Generic.List<string> sounds = new System.Collections.Generic.List<string>();

		public Host(TextWriter output) {
			this.output = output;
			AudioSource.OnPlay += (source, clip) => sounds.Add(string.Format(CultureInfo.InvariantCulture, "{0:F2}s {1} (volume {2:F2})",
				Time.realtimeSinceStartup, clip.name, source.volume));
			Engine.sceneBuilder = Scenes.Build;
			Engine.levelNames = Scenes.Names;
			UnityServer.ObtaNo.BROADCAST_ADDRESS = System.Net.IPAddress.Loopback;
			Engine.LoadScene(0);
			Engine.Frame();
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static KeyCode Key(string name) {
			switch (name.ToLowerInvariant()) {
				case "esc": return KeyCode.Escape;
				case "enter": return KeyCode.Return;
				default: return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
			}
		}

		/// <summary>Carries out one command; false for quit.</summary>
		public bool Do(string line) {
			string[] w = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) return true;
			switch (w[0]) {
				case "quit":
					return false;
				case "move":
					Input.SetMousePosition(F(w[1]), F(w[2]));
					Engine.Frame();
					break;
				case "click":
					Input.SetMousePosition(F(w[1]), F(w[2]));
					Input.SetMouseButton(0, true);
					Engine.Frame();
					Input.SetMouseButton(0, false);
					Engine.Frame();
					break;
				case "down":
				case "up":
					if (w.Length > 2) Input.SetMousePosition(F(w[1]), F(w[2]));
					Input.SetMouseButton(0, w[0] == "down");
					Engine.Frame();
					break;
				case "key":
					Input.SetKey(Key(w[1]), true);
					Engine.Frame();
					Input.SetKey(Key(w[1]), false);
					Engine.Frame();
					break;
				case "keydown":
				case "keyup":
					Input.SetKey(Key(w[1]), w[0] == "keydown");
					Engine.Frame();
					break;
				case "axis":
					// The axis names hold spaces (Mouse X): the name is every word up to the value, the last one.
					Input.SetAxis(string.Join(" ", w, 1, w.Length - 2), F(w[w.Length - 1]));
					break;
				case "type":
					Input.TypeText(line.Trim().Substring(4).TrimStart());
					Engine.Frame();
					break;
				case "wait":
					Engine.Run(F(w[1]));
					break;
				case "screen":
					output.WriteLine("-- screen (scene " + Application.loadedLevel + ", " + Screen.width + "x" + Screen.height + ")");
					foreach (ScreenRecord.Item item in ScreenRecord.Items) output.WriteLine(item);
					break;
				case "sounds":
					output.WriteLine("-- sounds");
					foreach (string s in sounds) output.WriteLine(s);
					sounds.Clear();
					foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
						if (a.isPlaying && a.clip != null) output.WriteLine("playing " + a.clip.name);
					break;
				case "add":
					// Places one of the project's scripts in the current scene, as the editor would: a new object holding it.
					new GameObject(w[1]).AddComponent(w[1]);
					Engine.Frame();
					break;
				case "page":
					// The hosting page's call into the player: OBJECT.METHOD ARG, OBJECT a GameObject's or a script's name.
					string target = w[1].Substring(0, w[1].LastIndexOf('.')), method = w[1].Substring(w[1].LastIndexOf('.') + 1);
					GameObject go = GameObject.Find(target);
					if (go == null) {
						Component c = (Component)UnityEngine.Object.FindObjectOfType(Scenes.ScriptType(target));
						if (c != null) go = c.gameObject;
					}
					object arg = w.Length < 3 ? null : (object)(int.TryParse(w[2], out int n) ? n : (object)w[2]);
					if (go != null) go.SendMessage(method, arg); else output.WriteLine("no object " + target);
					Engine.Frame();
					break;
				default:
					output.WriteLine("unknown command: " + w[0]);
					break;
			}
			return true;
		}
	}

	static class Program {
		static void Main(string[] args) {
			Host host = new Host(Console.Out);
			string line;
			while ((line = Console.ReadLine()) != null && host.Do(line)) { }
			Application.Quit();
		}
	}
}
