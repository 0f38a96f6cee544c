using System;

namespace UnityServer.Util.Conversion
{
	// Enumeration indicating preferred endianness, for when it
	// needs to be specified (BitConverter has no option, hence
	// this class existing to some extent)
	public enum Endianness
	{
		/// <summary>
		/// LittleEndian is the default value, being the first member.
		/// </summary>
		LittleEndian,
		BigEndian
	}
}
