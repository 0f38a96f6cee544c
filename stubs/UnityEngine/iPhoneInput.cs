// Stand-in for the engine's phone-build touch input (iPhoneInput, iPhoneTouch, iPhoneTouchPhase) and the
// namespaces of its social-platform API. This host is a desktop: it has no touch screen, so there are no touches.
namespace UnityEngine {
	public enum iPhoneTouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct iPhoneTouch {
		public Vector2 position;
		public iPhoneTouchPhase phase;
	}

	public static class iPhoneInput {
		public static iPhoneTouch[] touches { get { return new iPhoneTouch[0]; } }
		public static int touchCount { get { return touches.Length; } }
	}
}

// Settings imports these namespaces and uses nothing from them; a namespace exists through a type in it.
namespace UnityEngine.SocialPlatforms { public interface ISocialPlatform { } }
namespace UnityEngine.SocialPlatforms.Impl { public class Local { } }
namespace UnityEngine.SocialPlatforms.GameCenter { public class GameCenterPlatform { } }
