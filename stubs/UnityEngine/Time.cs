// Stand-in for the engine's Time: advanced by Engine.Frame by a fixed step (Engine.frameStep) times timeScale, so
// runs are repeatable; realtimeSinceStartup is that simulated unscaled time.
namespace UnityEngine {
	public static class Time {
		internal static float frameDelta, scaledTime, unscaled, fixedClock;
		internal static int frames;
		/// <summary>True while FixedUpdate and the physics step run: deltaTime and time then answer the fixed clock.</summary>
		internal static bool inFixedStep;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float time { get { return inFixedStep ? fixedClock : scaledTime; } }
		public static float realtimeSinceStartup { get { return unscaled; } }
		public static int frameCount { get { return frames; } }

		internal static void Reset() {
			frameDelta = scaledTime = unscaled = fixedClock = 0f;
			frames = 0;
			inFixedStep = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
