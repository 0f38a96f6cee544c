/*
 * Keeps a list of INetConnection objects without duplicates. Device connect and disconnect
 * requests go to each device's own connection rather than through that list. DeviceStateChange is
 * exposed as an event whose subscriptions are locked.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityServer.Devices;
using UnityServer.Util.Logging;


namespace UnityServer.IO
{
	public class NetConnectionManager : INetConnection
	{
		private List<INetConnection> connections = new List<INetConnection>();
		
		private static ILogger logger = LoggerFactory.GetLogger("ConnectionManager");

		public static bool disposing = false;
		private DeviceConnectionStateEvent deviceStateChangeHandler;
		
		public event DeviceConnectionStateEvent DeviceStateChange {
			// The synchronized accessors lock on the instance, so concurrent += and -= on the
			// delegate can't lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.deviceStateChangeHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.deviceStateChangeHandler -= value; }
		}
		
		private Timer checkAliveTimer;
		private IDeviceStore deviceStore;
		
		public NetConnectionManager ()
		{
		}
		
		public void ProcessPacket (Packet packet)
		{
			
		}
		
		public void SendPacket (Packet packet, BMAddress address)
		{
			
		}
		
		public void ConnectDevice(BMDevice device) {
			// The device's connection must already be set; if it is null, this throws
			// NullReferenceException.
			device.GetConnection().ConnectDevice(device);
		}
		
		public void DisconnectDevice(BMDevice device) {
			device.GetConnection().DisconnectDevice(device);
		}
		
		public void AddConnection(INetConnection connection) {
			// Adding a connection that is already listed does nothing.
			if(!connections.Contains(connection)) {
				connections.Add(connection);
			}
		}

		public void HandleServerError(String msg)
		{
				
		}

		
		
	}
}
