// Stand-in for the engine's Application.
namespace UnityEngine {
	public static partial class Application {
		public static bool isPlaying = true;
		public static bool isEditor { get { return false; } }
		public static int loadedLevel;

		/// <summary>Loads the level at the end of the frame (Engine.LoadScene asks the host to build it).</summary>
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
		public static void LoadLevel(string name) {
			int index = Engine.LevelIndex(name);
			if (index < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else LoadLevel(index);
		}
		public static AsyncOperation LoadLevelAsync(string name) {
			var op = new AsyncOperation();
			Engine.loadOperations.Add(op);
			LoadLevel(name);
			return op;
		}
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }
		public static float GetStreamProgressForLevel(int levelIndex) { return 1f; }
		public static float GetStreamProgressForLevel(string levelName) { return 1f; }

		/// <summary>A call into the web page holding the player: logged.</summary>
		public static void ExternalCall(string functionName, params object[] args) {
			Debug.Log("ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
		}
		/// <summary>Sends OnApplicationQuit to every script, then isPlaying turns false.</summary>
		public static void Quit() {
			Engine.SendToAll("OnApplicationQuit");
			isPlaying = false;
		}
	}
}
