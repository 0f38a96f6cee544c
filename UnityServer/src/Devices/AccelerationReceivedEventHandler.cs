/*
 * Callback signature for acceleration updates, with AccelerationChangedEventArgs.
 */
namespace UnityServer.Devices
{
	public delegate void AccelerationReceivedEventHandler (object sender, AccelerationChangedEventArgs e);
}
