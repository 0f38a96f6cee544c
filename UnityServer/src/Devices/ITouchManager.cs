/*
 * Holds the current array of touch states and can reset them.
 */
using UnityServer.Devices;
using UnityServer.Util;

namespace UnityServer.Devices
{
	public interface ITouchManager
	{
		TouchState[] touches {get;set;}
		
		void reset ();
	}
}
