// Stand-in for the engine's Screen: a size the host sets (default 810 x 540), full-screen and cursor flags.
namespace UnityEngine {
	public struct Resolution {
		public int width, height, refreshRate;
	}

	public static partial class Screen {
		public static int width = 810, height = 540;
		public static bool fullScreen, lockCursor, showCursor = true;
		/// <summary>The display's full-screen modes, smallest first; the host may set its own.</summary>
		public static Resolution[] resolutions = DefaultResolutions();
		static Resolution[] DefaultResolutions() {
			return new Resolution[] {
				new Resolution { width = 1024, height = 768, refreshRate = 60 },
				new Resolution { width = 1280, height = 800, refreshRate = 60 },
				new Resolution { width = 1920, height = 1080, refreshRate = 60 }
			};
		}
		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
		/// <summary>As in the engine, the new mode takes effect at the end of the frame (Engine.Frame).</summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) {
			pendingMode = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
			pendingFullScreen = fullscreen;
		}
		static Resolution? pendingMode;
		static bool pendingFullScreen;
		internal static void ApplyResolution() {
			if (pendingMode == null) return;
			width = pendingMode.Value.width;
			height = pendingMode.Value.height;
			fullScreen = pendingFullScreen;
			pendingMode = null;
		}
		internal static void Reset() {
			width = 810;
			height = 540;
			fullScreen = lockCursor = false;
			pendingMode = null;
			showCursor = true;
			resolutions = DefaultResolutions();
		}
	}
}
