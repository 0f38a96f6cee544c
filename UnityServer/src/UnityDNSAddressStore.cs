/*
 * Keeps every IP address it is given as text in PlayerPrefs under DNSAddresses, XML-serialized as
 * a List<string>, so the list outlives the session. addAddress ignores duplicates and rewrites the
 * whole list for each new entry; getAddresses parses the strings back.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace UnityServer {
	public partial class UnityDNSAddressStore : IDNSAddressStore
    {
	    public List<string> addresses;
		XmlSerializer xsl = new XmlSerializer(typeof(List<string>));
        public UnityDNSAddressStore()
        {
			if (UnityEngine.PlayerPrefs.HasKey("DNSAddresses")) {
				// Read the string
	            TextReader tr = new StringReader(UnityEngine.PlayerPrefs.GetString("DNSAddresses"));
	            // Read the XML
				addresses = (List<String>)xsl.Deserialize(tr);
			}
			else {
				addresses = new List<String>();
			}
			
        }
	
		public void addAddress(IPAddress address) {
			
			foreach (string t in addresses) {
				if (t.Equals (address.ToString ())) return;
			}
			
			addresses.Add (address.ToString ());
			
			TextWriter writer = new StringWriter();

            xsl.Serialize (writer, addresses);
			UnityEngine.PlayerPrefs.SetString("DNSAddresses", writer.ToString());
		}

		/// <summary>
		/// A stored string that isn't a valid address makes IPAddress.Parse throw.
		/// </summary>
		public IPAddress[] getAddresses() {
			IPAddress[] temp = new IPAddress[addresses.Count];
			for (int i = 0; i < addresses.Count; i++) {
				temp[i] = IPAddress.Parse(addresses[i]);
			}
			return temp;
		}
	}
}
