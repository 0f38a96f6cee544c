/*
 * Connection contract: connect or disconnect devices, process packets, send packets to an address,
 * and handle server error messages.
 */
using UnityServer.IO;

namespace UnityServer.IO
{
	public interface INetConnection {
		
		void ConnectDevice(BMDevice device);
		
		void DisconnectDevice(BMDevice device);
		
		void ProcessPacket(Packet packet);
		
		void SendPacket(Packet packet, BMAddress address);
		
		void HandleServerError(string msg);	
		
	}
}
