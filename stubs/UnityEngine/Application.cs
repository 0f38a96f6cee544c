// Stand-in for the engine's Application.
namespace UnityEngine {
	public static partial class Application {
		public static bool isPlaying = true;
	}
}
