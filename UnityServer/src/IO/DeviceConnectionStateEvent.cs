/*
 * Same shape as ConnectionStateEvent; NetConnectionManager's DeviceStateChange event uses this
 * type.
 */
namespace UnityServer.IO
{
	public delegate void DeviceConnectionStateEvent(INetConnection connection, BMDevice device, ConnectionState fromState, ConnectionState toState);
}
