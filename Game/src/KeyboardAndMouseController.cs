using UnityEngine;

/// <summary>
/// Steers with the mouse: the aim offset ScreenInfo adds up from mouse movement, as a fraction of
/// its limits, so it reads like a tilt between -1 and 1. As in XWingFlightControls' mouse path,
/// the vertical offset goes in x (pitch) and the horizontal offset in y (yaw).
/// </summary>
[System.Serializable]
public class KeyboardAndMouseController : IXWingController
{
	public Vector3 GetAcceleration()
	{
		return new Vector3(ScreenInfo.screenPosY / ScreenInfo.yMax, ScreenInfo.screenPosX / ScreenInfo.xMax, 0);
	}
}
