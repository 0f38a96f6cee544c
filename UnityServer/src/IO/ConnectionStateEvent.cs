/*
 * Callback reporting a device's connection going from one state to another.
 */
namespace UnityServer.IO
{
	public delegate void ConnectionStateEvent(INetConnection connection, BMDevice device, ConnectionState fromState, ConnectionState toState);
}
