/*
 * Touch data callback, same signature as TouchChangedEventHandler.
 */
namespace UnityServer.Devices
{
	public delegate void TouchReceivedEventHandler (object sender, TouchChangedEventArgs e);
}
