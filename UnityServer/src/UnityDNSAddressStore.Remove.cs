using System.IO;
using System.Net;

namespace UnityServer {
	public partial class UnityDNSAddressStore
	{
		/// <summary>
		/// Entries are matched as text, as addAddress stores them; the stored list is rewritten
		/// when one goes.
		/// </summary>
		public void removeAddress(IPAddress address) {
			if (addresses.RemoveAll(t => t.Equals(address.ToString())) == 0) return;

			TextWriter writer = new StringWriter();
			xsl.Serialize(writer, addresses);
			UnityEngine.PlayerPrefs.SetString("DNSAddresses", writer.ToString());
		}
	}
}
