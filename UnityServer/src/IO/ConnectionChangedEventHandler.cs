/*
 * Callback signature taking a sender and ConnectionChangedEventArgs.
 */
namespace UnityServer.IO
{
	public delegate void ConnectionChangedEventHandler (object sender, ConnectionChangedEventArgs e);
}
