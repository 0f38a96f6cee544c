/*
 * Accelerometer change callback, same signature as AccelerationReceivedEventHandler.
 */
namespace UnityServer.Devices
{
	public delegate void AccelerometerChangedEventHandler (object sender, AccelerationChangedEventArgs e);
}
