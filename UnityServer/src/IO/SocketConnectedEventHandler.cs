/*
 * Callback that receives the BMSocket and whether it is now connected.
 */
namespace UnityServer.IO
{
	public delegate void SocketConnectedEventHandler (BMSocket socket, bool connected);
}
