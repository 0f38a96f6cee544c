/*
 * Callback that receives a single Packet.
 */
namespace UnityServer.IO
{
	public delegate void PacketReceivedEventHandler(Packet packet);
}
