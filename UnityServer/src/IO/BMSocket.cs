/*
 * Socket contract: connect or bind to a BMAddress, send packets to an address, wait for data, and
 * keep registered ISocketListener objects.
 */
using UnityServer.IO;

namespace UnityServer.IO
{
	public interface BMSocket {
		
		void AddListener(ISocketListener listener);
		
		void RemoveListener(ISocketListener listener);
		
		void ConnectSocket(BMAddress address);
		
		void BindSocket(BMAddress address);

		void WaitForData();	
		
		void BeginWaitingForData();
		
		void Send(Packet packet, BMAddress address);
		
		void Dispose();
		
		bool GetConnected();
		
	}
}
