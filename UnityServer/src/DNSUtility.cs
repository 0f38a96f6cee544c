/*
 * Finds the local addresses a UDP socket can bind on NetInterface.CURRENT_RECEIVE_PORT and caches
 * them for the process. GetIPAddressList resolves the host name and passes each address to the
 * optional addressStore. AddressList builds the cache from that result on first read by
 * test-binding each candidate, and Address and GetSubDomainAddressList read the cache.
 * addressStore must be set before that first read to affect it, since the cache is not rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security;
using UnityServer.IO;
using UnityServer.Util.Logging;

namespace UnityServer {
	public class DNSUtility {
		private static ILogger log = LoggerFactory.GetLogger("DNSUtility");
		private static IPAddress[] addressList = null;
		public static IDNSAddressStore addressStore = null;
		
		public static IPAddress[] GetIPAddressList () {
			
			
	
	        IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
			IPAddress[] localaddrs = hostEntry.AddressList;
			log.Debug("Hostname: {0}", hostEntry.HostName);
			foreach(IPAddress addr in localaddrs)
	        { 
				log.Debug("Ipaddress: " + addr.ToString());
				if(addressStore != null) addressStore.addAddress(addr);
	        }
			// With a store, the store's whole list is returned, which can hold addresses that are
			// not among this host's current ones.
			return addressStore == null ? localaddrs : addressStore.getAddresses();
		}
		
		private static void CreateAddressList() {
			IPAddress[] localaddrs = GetIPAddressList();
			List<IPAddress> addresses = new List<IPAddress>();
			
			
			for (int i = 0; i < localaddrs.Length; i++) {
				EndPoint EP = new IPEndPoint(localaddrs[i], NetInterface.CURRENT_RECEIVE_PORT);
				log.Debug("Attempting bind to " + EP.ToString());
				try {
					// Disposed when this block is left, also when the bind fails.
					using Socket socks = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
					try {
						socks.Bind(EP);
					}
					catch (Exception e) when (!(e is SocketException)) {
						log.Debug ("bind failure: {0}", e.Message);
					}
					if (socks.IsBound) {
						addresses.Add(localaddrs[i]);
						log.Debug("Bound to " + EP.ToString());
						if (socks.Connected) {
							socks.Shutdown(SocketShutdown.Both);
						}
						socks.Close();
					} else {
						log.Debug("Bind failed");
					}
				}
				catch (SocketException e) {
					log.Debug ("Error binding to " + EP.ToString () + " " + e.ErrorCode + " - " + e.Message);
					// An address whose port is already in use is still kept, recognised by the
					// exception's message text.
					if (e.Message.Equals("Address already in use")) {
						log.Debug("Adding currently bound ip to list");
						addresses.Add (localaddrs[i]);
					}
				}
				catch (SecurityException e) {
					log.Warn("Bind to " + EP.ToString() + " is not allowed due to Security settings. " + e.Message);
				}
			}
			
			
			addressList = addresses.ToArray();
		}
		
		public static IPAddress[] GetSubDomainAddressList(string address) {
			List<IPAddress> subDomains = new List<IPAddress>();
			// can't have a address with one dot.
			string substring = address.Substring(0, address.LastIndexOf("."));
			
			log.Debug("SUBDOMAIN HAS BEEN FOUND!!! " + substring);
			
			foreach (IPAddress a in AddressList) {
				if (a.ToString().StartsWith(substring + ".")) {
					log.Debug("Adding this to the list: " + a.ToString());
					subDomains.Add (a);
				}
			}
			IPAddress[] temp = new IPAddress[subDomains.Count];
			subDomains.CopyTo(temp);
			return temp;
		}
		
		public static bool DeviceOnAvailableSubDomain(BMDevice device) {
			if (device.GetAddress() == null || device.GetAddress().address == null) {
				return false;
			}
			UnityEngine.Debug.Log ("Getting the address list: " + device.GetAddress().address);
			return GetSubDomainAddressList(device.GetAddress().address.ToString()).Length > 0;
		}
		
		public static IPAddress[] AddressList {
			get {
				if (addressList == null) {
					CreateAddressList();
				}
				return addressList;
			}
		}
		
		public static IPAddress Address {
			get {
				if (AddressList != null && AddressList.Length > 0) return AddressList[0];
				else return null;
			}
		}
	}
}
