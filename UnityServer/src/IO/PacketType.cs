using System;

namespace UnityServer.IO
{
	/// <summary>
	/// Package Type for packets
	/// </summary>	
	public enum PacketType {
		/// <summary>
		/// DATA is the default value, being the first member.
		/// </summary>
		DATA, PING, ACK, ECHO, ANALYSIS, KEEP_ALIVE
	}

}
