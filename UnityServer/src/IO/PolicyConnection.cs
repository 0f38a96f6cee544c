/*
 * Declares an empty class whose only member is a no-argument constructor.
 */
using System.Net.Sockets;

namespace UnityServer.IO {
	public class PolicyConnection {
		public PolicyConnection () {
			
		}
		
		
		
	}
}
