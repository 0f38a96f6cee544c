using UnityEngine;

/// <summary>
/// The source of steering that XWingFlightControls reads: a tilt as an acceleration in g.
/// </summary>
public interface IXWingController
{
	Vector3 GetAcceleration();
}
