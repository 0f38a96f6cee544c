using UnityEngine;

namespace UnityServer.Devices
{
	/// <summary>
	/// Public static fields rather than const, so any code can change these values at runtime.
	/// </summary>
	public static class AndroidConstants {
	    /// <summary>
	    /// The width of the Android screen
	    /// </summary>
	    public static float SCREEN_WIDTH = 320;
	
	    /// <summary>
	    /// The height of the Android screen.
	    /// </summary>
	    public static float SCREEN_HEIGHT = 480;
	}
	

		
}
