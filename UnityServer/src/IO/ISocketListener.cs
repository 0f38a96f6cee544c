/*
 * Receives packets, connect-state changes and failures from a BMSocket it is registered with.
 */
using UnityServer.IO;

namespace UnityServer.IO {
	public interface ISocketListener {
		
		void ProcessPacket(Packet packet);
		
		void SocketConnected(BMSocket socket, bool connected);
		
		void SocketFailed(BMSocketException e);
		
		
	}
	
	
}
