namespace UnityServer.IO
{
	/// <summary>
	/// Reliability enum for sent packets
	/// </summary>	
	public enum ConnectionReliability {
		/// <summary>
		/// UNRELIABLE is the default value, being the first member.
		/// </summary>
		UNRELIABLE, RELIABLE_UNORDERED, RELIABLE_ORDERED
	};
}
