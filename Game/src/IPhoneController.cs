using UnityEngine;
using UnityServer.Devices;

/// <summary>
/// Steers with the connected phone: its latest accelerometer reading.
/// </summary>
[System.Serializable]
public class IPhoneController : IXWingController
{
	private iPhone device;
	
	public IPhoneController(iPhone device)
	{
		this.device = device;
	}
	
	public Vector3 GetAcceleration()
	{
		return device.acceleration;
	}
}
