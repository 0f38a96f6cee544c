/*
 * Callback signature for touch changes, with TouchChangedEventArgs.
 */
namespace UnityServer.Devices
{
	public delegate void TouchChangedEventHandler (object sender, TouchChangedEventArgs e);
}
