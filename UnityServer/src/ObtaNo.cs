using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityServer;
using UnityServer.Devices;
using UnityServer.IO;
using UnityServer.Util.Logging;

namespace UnityServer {
	public sealed class ObtaNo {
		public static string UID = "DEFAULT_APPLICATION";
		public static int ALIVE_TIMER_FREQ = 200;
		public static int MAX_ALIVE_TIMER = 4000;
		public static int MAX_KEEPALIVE_TIMER = 2000;
		public static int PING_TIMER_FREQ = 1000;
		public static int KEEP_ALIVE_TIMER_FREQ = 200;
		public static int READ_RECEIVE_QUEUE_RATE = 2;
		public static int READ_SEND_QUEUE_RATE = ObtaNo.READ_RECEIVE_QUEUE_RATE;
		/// <summary>
		/// Round-trip limit compared with Packet.RTT when checking for flooding.
		/// </summary>
		public static double MAX_RTT = 0.7;
		public static int FLOOD_TIMER_DURATION = 2000;
		/// <summary>
		/// Where the game's pings go (BMBroadcastSocket, UDPNetConnection); runs and tests set 127.0.0.1.
		/// </summary>
		public static System.Net.IPAddress BROADCAST_ADDRESS = System.Net.IPAddress.Broadcast;
		private static ILogger log = LoggerFactory.GetLogger("ObtaNo");
		private IDeviceStore deviceStore;
		public ArrayList listeners;
		private static ObtaNo instance;
		
		public ObtaNo (IDeviceStore deviceStore) {
			// The last ObtaNo built becomes Instance, replacing any earlier one.
			instance = this;
			this.deviceStore = deviceStore;
			listeners = new ArrayList();
		}

		/// <summary>
		/// Add listener for updates. Tick, Device Updates et cetera.
		/// </summary>
		/// <param name='listener'>
		/// Listener.
		/// </param>
		public void AddListener(Object listener) {
			lock(listeners.SyncRoot) {
				listeners.Add(listener);
			}
		}

		/// <summary>
		/// Remove listener from update list
		/// </summary>
		/// <param name='listener'>
		/// Listener.
		/// </param>
		public void RemoveListener(Object listener) {
			lock(listeners.SyncRoot) {
				if(listeners.Contains(listener)) {
					listeners.Remove(listener);
				}
			}
		}

		/// <summary>
		/// Map and invoke the specified method on the specified object
		/// </summary>
		/// <param name='method'>
		/// Method that will be reflectively invoked.
		/// </param>
		/// <param name='target'>
		/// Target object.
		/// </param>
		/// <param name='args'>
		/// Arguments for the method.  Needs to be Object[]
		/// </param>
		protected void UpdateListeners(Object target, string method, Object[] args) {
			try {
				// Listeners are untyped and called by method name; a listener without the method
				// only causes a logged error.
				target.GetType().InvokeMember(method, System.Reflection.BindingFlags.InvokeMethod, null, target, args);
			}
			catch (Exception e) {
				log.Error("Error Invoking method on Listener - {0}", e.Message);
			}
		}
		

		/// <summary>
		/// Listener that receives updates from the underlying network connection
		/// </summary>
		public void ConnectionChanged(UnityServer.IO.INetConnection connection, BMDevice device, ConnectionState fromState, ConnectionState toState) {
			log.Info("Device of type {0} has changed connection state from to {1} to {2}", device, fromState, toState);
			string methodName = "";
			
			// Moves to any other state, such as NOT_CONNECTED, leave methodName empty and notify
			// no one.
			switch (toState) {
				case UnityServer.IO.ConnectionState.CONNECTED:
					methodName = "OnDeviceConnected";
					break;
				case ConnectionState.DISCONNECTED:
					methodName = "OnDeviceDisconnected";
					break;
				case ConnectionState.AVAILABLE:
					methodName = "OnDeviceAvailable";
					break;	
			}
			
			if (methodName != "") {
				// Holding SyncRoot keeps AddListener and RemoveListener, which lock it too, from
				// changing the list during the loop.
				lock(listeners.SyncRoot) {
					foreach (Object cListener in listeners) {
						UpdateListeners(cListener, methodName, new object[] { device });
					}
				}
			}
		}

		public void ConnectDevice(BMDevice device) {
			log.Debug("Connecting device {0}", device.GetDeviceType());
		}
		
		public void Dispose() {
			if (deviceStore != null) {
				deviceStore.Clear();
			}
			// Clears Instance only while it is this one, not a newer ObtaNo that replaced it.
			if (instance == this) instance = null;
		}
		
		public IDeviceStore GetDeviceStore() {
			return deviceStore;
		}

		public static ObtaNo Instance {
			get {
				return instance;
			}
		}
	}
}
