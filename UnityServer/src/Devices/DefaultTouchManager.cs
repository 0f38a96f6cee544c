/*
 * Holds the latest array of touch states and logs each touch's position, phase and id at Debug
 * level whenever a new array is assigned.
 */
using UnityServer.Util;
using UnityServer.Util.Logging;

namespace UnityServer.Devices
{
	public class DefaultTouchManager : ITouchManager
	{
		private static ILogger log = LoggerFactory.GetLogger ("TouchManager");
		protected TouchState[] m_touches;

		public TouchState[] touches {
			get { return m_touches;}
			set {
				m_touches = value;
				// A null assignment is stored first, then throws here when iterated.
				foreach (TouchState touch in m_touches)
					log.Debug ("Touch: " + touch.position.x + ", " + touch.position.y + " " + touch.phase +
							" " + touch.touchID);
			}
		}
		
		public void reset ()
		{
		}
	}
}
