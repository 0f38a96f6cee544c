/*
 * Collection of IP addresses that can be added, removed and listed.
 */
using System.Net;

namespace UnityServer {
	public interface IDNSAddressStore {
		
		void addAddress(IPAddress address);
		
		void removeAddress(IPAddress address);
		
		IPAddress[] getAddresses();
		
	}
}
