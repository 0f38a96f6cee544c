namespace UnityServer.IO
{
	/// <summary>
	/// Connection State enum for connection handling
	/// </summary>
	public enum ConnectionState
	{
		/// <summary>
		/// The default value is NOT_CONNECTED, which differs from DISCONNECTED at the end.
		/// </summary>
		NOT_CONNECTED, AVAILABLE, CONNECTING, CONNECTED, DISCONNECTING, DISCONNECTED	
	}
}
