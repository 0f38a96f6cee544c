/*
 * Runs the UDP side of device discovery and connection: a broadcast socket and a device socket
 * report to this listener, ProcessPacket routes each packet by type, and two timers drive outgoing
 * pings and acks. A device becomes AVAILABLE when its first ping arrives or when ConnectDevice
 * enlists it for pinging. ConnectDevice on an AVAILABLE device puts it on ackList; its first
 * matching ACK makes it CONNECTED, and a later ACK, data, KillDevice or ReleasePendingConnections
 * takes it off. The static deviceLock guards both lists and the swapping of deviceSocket across
 * timer and receive callbacks. EstablishConnection must run before the timers and sends can use
 * deviceSocket.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Threading;
using UnityServer.Devices;

namespace UnityServer.IO {
	public partial class UDPNetConnection:AbstractNetConnection,ISocketListener {
		
		private static Util.Logging.ILogger logger = Util.Logging.LoggerFactory.GetLogger("UDPNetConnection");
		private static int COUNT = 0;
		/// <summary>
		/// DEVICE, CONNECTED, NOT_CONNECTED
		/// </summary>
		public event DeviceConnectionStateEvent DeviceStateChange;
		public event FloodWarningEvent FloodWarning;
		public event ServerErrorEvent ServerError;
		private Timer floodTimer = null;
		/// <summary>
		/// Tracks which side of ObtaNo.MAX_RTT the last keep-alive fell on; hasFlooded records that
		/// a true warning went out, so a false one only follows it.
		/// </summary>
		private bool flooding = false;
		private bool hasFlooded = false;
		private NetInterface broadcastInterface;
		BMSocket broadcastSocket;
		BMSocket deviceSocket;
		BMAddress broadcastAddress;
		BMAddress deviceAddress;

		/// <summary>
		/// Devices enlisted by ConnectDevice from NOT_CONNECTED; the acks and echoes sent from here
		/// carry their identities, and each socket switch rebinds them.
		/// </summary>
		private List<BMDevice> pingList = new List<BMDevice>();
		private Timer pingListTimer;

		private static object deviceLock = new object();
		
		private int localSequence = 0;
		private int socketTests = 0;
		private Timer ackListTimer;
		private List<BMDevice> ackList;
		/// <summary>
		/// Consecutive 500 ms ack ticks that found ackList non-empty.
		/// </summary>
		private int ACKCOUNT = 0;
		// Constructor and initializer
		public UDPNetConnection() {
			logger.Debug("COUNT: {0}", COUNT++);
			ackList = new List<BMDevice>();
			
			// The broadcast target uses 9050 as unreliable and 9051 as reliable port;
			// CreateInterface binds the listening side on all interfaces with the two swapped.
			broadcastAddress = new BMAddress(ObtaNo.BROADCAST_ADDRESS, 9050, 9051);

			// With no bindable address the error is reported but construction goes on, and
			// DNSUtility.Address then gives null for deviceAddress.
			if (DNSUtility.AddressList.Length == 0) {
				HandleServerError("Unable to Establish a Connection.  Please restart your browser.");
			}
			
			// create a new address selecting the first address in the list
			// for the device socket
			deviceAddress = new BMAddress(DNSUtility.Address, 9054, 9055);

		}
		
		public bool EstablishConnection() {
			// A second call after success does nothing, since only CreateInterface sets
			// broadcastSocket.
			if (broadcastSocket != null) return true;
			if (DNSUtility.AddressList.Length == 0) {
				HandleServerError("Unable to Establish a Connection.  Please restart your browser.");
				return false;
			}
			
			
			// Sockets come first because both timers send on deviceSocket.
			CreateInterface();
			StartPingTimer();
			StartAckTimer();
			
			return true;
		}
		
		/// <summary>
		/// Runs the base handler, then raises ServerError as FATAL_ERROR; HandleServerMessage
		/// raises STATUS and the int overload raises the given code, and neither calls the base.
		/// </summary>
		public override void HandleServerError(string msg) {
			logger.Debug("GOT A SERVER ERROR");
			base.HandleServerError(msg);
			if (ServerError != null) {
				ServerError(new ObtaNoException(ObtaNoException.FATAL_ERROR, msg));	
			}
		}
		
		public void HandleServerMessage(string msg) {
			if (ServerError != null) {
				ServerError(new ObtaNoException(ObtaNoException.STATUS, msg));	
			}
		}
		
		public void HandleServerError(int exceptionCode, string msg) {
			if (ServerError != null) {
				ServerError(new ObtaNoException(exceptionCode, msg));	
			}
		}
		
		/// <summary>
		/// RESET ALL PENDING CONNECTIONS
		/// </summary>
		public void ReleasePendingConnections() {
			// Devices mid-handshake fall back to AVAILABLE, and a fresh list replaces the old one,
			// so ConnectDevice can enlist them again later.
			lock(deviceLock) {
				foreach (BMDevice device in ackList) {
					device.UpdateConnectionState(ConnectionState.AVAILABLE);
				}
				ackList = new List<BMDevice>();
			}
		}
		
		public void clearEvents() {
			// Removing a delegate from itself removes every invocation and leaves null, which
			// drops all subscribers.
			DeviceStateChange = (DeviceConnectionStateEvent)Delegate.RemoveAll(DeviceStateChange, DeviceStateChange);
			FloodWarning = (FloodWarningEvent)Delegate.RemoveAll(FloodWarning, FloodWarning);
			ServerError = (ServerErrorEvent)Delegate.RemoveAll(ServerError, ServerError);
		}
		
		// Initialize the selected network interface
		protected override void CreateInterface() {
			
			broadcastSocket = new BMBroadcastSocket();
			broadcastSocket.AddListener(this);
			broadcastSocket.BindSocket(new BMAddress(IPAddress.Any, 9051, 9050));
			broadcastSocket.BeginWaitingForData();
			
			// Built under deviceLock because SendAcks, SendPacket and SelectNextSocket use
			// deviceSocket under the same lock.
			lock(deviceLock) {
				deviceSocket = new UnreliableSocket();
				deviceSocket.BindSocket(deviceAddress);
				deviceSocket.AddListener(this);
				deviceSocket.ConnectSocket(null);
				deviceSocket.BeginWaitingForData();
			}
		}
		

		public virtual void SocketFailed(BMSocketException e) {
			logger.Debug("SOCKET FAILED " + e.type);
			// Both failure kinds become SOCKET_ERROR carrying the inner SocketException, general
			// errors take the fatal path, parse errors keep PARSE_ERROR, and any other type is
			// only logged.
			if (e.type == BMSocketException.SOCKET_FAILED || e.type == BMSocketException.SOCKET_FAILED_SAFE) {
				if (ServerError != null) {
					ServerError(new ObtaNoSocketException(ObtaNoException.SOCKET_ERROR, e.Message, e.exception));
				}
			}
			else if (e.type == BMSocketException.SOCKET_GENERAL_ERROR) {
				HandleServerError(e.Message);
			}
			else if(e.type == BMSocketException.SOCKET_PARSE_ERROR) {
				HandleServerError(ObtaNoException.PARSE_ERROR, e.Message);
			}
		}
		
		/// <summary>
		/// Selects the next socket.
		/// </summary>
		public void SelectNextSocket(BMDevice deviceToConnect) {
			
			// Without a device every bindable address is a candidate; with one, only local
			// addresses on its subnet as judged by GetSubDomainAddressList.
			IPAddress[] addressList = deviceToConnect == null? DNSUtility.AddressList : DNSUtility.GetSubDomainAddressList(deviceToConnect.GetAddress ().address.ToString());
			// No local address on the device's subnet: the current socket stays, as when switching fails.
			if (addressList.Length == 0) {
				HandleServerError("Unable to process");
				return;
			}
			string currentAddress = deviceAddress.address.ToString();
			// count ends at the current address's index plus one. With [A, B, C] and current B it
			// is 2, so C is chosen; with current C it reaches 3, exceeds 2 and wraps to A; an
			// address not in the list gives Length + 1 and also wraps to 0.
			int count = 0;
			foreach (IPAddress t in addressList) {
				if (t.ToString() == currentAddress) {
					break;
				}
				count++;
			}
			count++;
			
			if (count > addressList.Length - 1)  count = 0;
			// The total shown is the full AddressList length, even when the candidates were
			// narrowed to a subnet.
			HandleServerMessage("Establishing Connection on Channel " + (count + 1) + " of " + DNSUtility.AddressList.Length);
			
			
			lock(deviceLock) {
				// handle the device socket
				deviceAddress = new BMAddress(addressList[count], deviceAddress.unreliablePort, deviceAddress.reliablePort);
				deviceSocket.Dispose();
				try {
					deviceSocket = new UnreliableSocket();
					deviceSocket.BindSocket(deviceAddress);
					deviceSocket.AddListener(this);
					

					// Every stored device and every pinged device moves to the new socket, but
					// only ping-list devices are connected on it.
					foreach (BMDevice device in deviceStore.ToList()) {
						logger.Debug("SETTING THE SOCKETS UP FOR BD: {0}", device.GetDeviceName());
						device.SetSocket(deviceSocket);
					}
					foreach (BMDevice device in pingList) {
						device.SetSocket(deviceSocket);
						deviceSocket.ConnectSocket(device.GetAddress());
					}
					deviceSocket.BeginWaitingForData();
				}
				catch (Exception e) {
					Console.WriteLine("caught an exception on the new device: {0}, {1}", e.Message, e.StackTrace);
					HandleServerError("Unable to process");
				}
			}
		}

		public void StopPingTimer() {
			if (pingListTimer != null) pingListTimer.Dispose();
		}

		public void StartPingTimer() {
			// Pings start one period after creation and repeat every ObtaNo.PING_TIMER_FREQ
			// milliseconds through SendPings.
			pingListTimer	= new Timer(new TimerCallback(SendPings), null, ObtaNo.PING_TIMER_FREQ,
								ObtaNo.PING_TIMER_FREQ);
		}

		private void StartAckTimer() {
			ackListTimer = new Timer(new TimerCallback(SendAcks), null, 500, 500);
		}
		
		private void SendAcks(object stateInfo) {
			lock(deviceLock) {
				// Dispose drops the lists under this lock; a tick already under way then has nothing to do.
				if (ackList == null) return;
				if (ackList.Count > 0) ACKCOUNT++;
				else ACKCOUNT = 0;
				
				// Nine straight ticks with anything pending, about 4.5 seconds, raise ACK_TIMEOUT
				// and restart the count; the count is for the list as a whole, not per device.
				if (ACKCOUNT > 8) {
					ACKCOUNT = 0;
					HandleServerError(ObtaNoException.ACK_TIMEOUT, "Acks have timed out");
				}
				// Each tick sends one ACK per pair of pinged and pending device, so 2 pinged and 3
				// pending give 6 sends. Each carries the pinged device's identity and an AckPacket
				// built from the pending device and deviceAddress.
				foreach (BMDevice device in pingList) {
					Packet ack = new Packet();

					ack.PacketType=PacketType.ACK;
					ack.DeviceType = device.GetDeviceType();
					ack.Channel = 0;
					ack.DeviceId = device.GetDeviceId();
					ack.DeviceName = device.GetDeviceName();
					
					foreach (BMDevice deviceAck in ackList) {
						ack.Message = new AckPacket(deviceAck, deviceAddress);
						logger.Debug("Sending Ack to {0}:{1} from {2}:{3}", 
						             deviceAck.GetAddress().address,
						             deviceAck.GetAddress().unreliablePort,
						             deviceAddress.address,
						             deviceAddress.unreliablePort
						             );
						deviceSocket.Send(ack, deviceAck.GetAddress());
					 }
				
				}
			}
			
		}
		
		public override void SendPacket(Packet packet, BMAddress address) {
			lock(deviceLock) {
				// Locked so a send never sees deviceSocket while SelectNextSocket is replacing it.
				deviceSocket.Send(packet, address);
			}
		}
		
		public override void ProcessPacket(Packet packet) {
			BMDevice device = deviceStore.GetDevice(packet.DeviceType, packet.DeviceId);
			// Packets from disconnected devices are dropped; packets from unknown devices still go
			// through, so a first ping can create the device. Types without a case are ignored.
			if (device != null && device.GetConnectionState() == ConnectionState.DISCONNECTED) return;
			
			switch (packet.PacketType) {
				case PacketType.DATA:
					DataReceived(packet);
					break;
				case PacketType.KEEP_ALIVE:
					PingReceived(packet);
					CheckFlooding(packet);
					break;
				case PacketType.PING:
					PingReceived(packet);
					break;
				case PacketType.ACK:
					AckReceived(packet);
					break;
			}
		}

		// Handle incoming UDP packets
		private void DataReceived(Packet packet) {
			BMDevice device = deviceStore.GetDevice(packet.DeviceType, packet.DeviceId);
			lock(deviceLock) {
				if (device != null) {
					
					// Data from a device waiting on the handshake counts as completing it, so it
					// leaves ackList.
					if (ackList.Contains(device)) {
						logger.Debug("Receiving data from {0} {1} - removing from ack list", device.GetDeviceName(), device.GetDeviceId());
						ackList.Remove(device);
					}
					device.ProcessPacket(packet);
					device.SetAlive(DateTime.Now);
				}
				else {
					logger.Error("There's no device for type:{0} id:{1}", packet.DeviceType, packet.DeviceId);
				}
			}
		}
		
		public virtual void PingReceived(Packet packet) {
			string deviceId = packet.DeviceId;
			DeviceType deviceType = packet.DeviceType;

			BMDevice device = null;
			lock(deviceLock) {
				
				if (packet.PacketType == PacketType.PING) {
					// Pings with another application's UID are ignored; keep-alives skip this
					// check.
					if (((PingMessage)packet.Message).UID != ObtaNo.UID) {
						return;
					}
				}
				
				if (!deviceStore.ContainsDevice(deviceId)) {
					logger.Debug("Building Device: {0} {1} {2}", deviceType, deviceAddress.unreliablePort, deviceAddress.reliablePort);
					device = DeviceFactory.GetFactory(deviceType).NewDevice(packet.DeviceName, deviceId);
					device.SetConnection(this);
					
					// A ping carries the device's address inside its PingMessage, while a
					// keep-alive's message is the address itself.
					device.CreateChannels(packet.PacketType == PacketType.PING? ((PingMessage)packet.Message).deviceAddress : (BMAddress)packet.Message);
					
					deviceStore.AddDevice(device);
					device.UpdateConnectionState(ConnectionState.AVAILABLE);
					
					if (DeviceStateChange != null) {
						DeviceStateChange(this, device, ConnectionState.NOT_CONNECTED, ConnectionState.AVAILABLE);
					}
				}
				else {
					device = deviceStore.GetDevice(deviceType, deviceId);
		        }
			}
			// Keep-alives refresh only connected devices and pings only devices not yet connected,
			// using the packet's receive time; other cases leave the alive time alone.
			if (packet.PacketType == PacketType.KEEP_ALIVE && device.GetConnectionState() == ConnectionState.CONNECTED) 
				device.SetAlive(packet.Received);
			
			else if (device.GetConnectionState() != ConnectionState.CONNECTED && packet.PacketType == PacketType.PING)
				device.SetAlive(packet.Received);
		}
		
		
		/// <summary>
		/// Checks if the client is flooded with traffic
		/// </summary>
		private void CheckFlooding(Packet packet) {
			
			// Rising above MAX_RTT (0.7 by default) arms a timer that raises the warning after
			// FLOOD_TIMER_DURATION; dropping back below before then swaps in a timer that clears
			// it. An RTT exactly equal to MAX_RTT changes nothing, and repeat readings on the same
			// side don't restart the timer.
			if (packet.RTT > ObtaNo.MAX_RTT) {
				if (!flooding) {
					flooding = true;
					if (floodTimer != null) {
						StopFloodTimer();
					}
					logger.Debug("Starting the flood timer - will fire flooding == true when expires");
					StartFloodTimer(new TimerCallback(SetFloodingTrue));
				}
			}
			if (packet.RTT < ObtaNo.MAX_RTT) {
				if (flooding) {
					flooding = false;
					if (floodTimer != null) {
						StopFloodTimer();
					}
					logger.Debug("Starting the flood timer - will fire flooding == false when expires");
					StartFloodTimer(new TimerCallback(SetFloodingFalse));
				}
			}
			
			// The keep-alive is reused as the echo, so the return address must be read before
			// Message is overwritten with the first pinged device; with pingList empty no echo
			// goes out.
			packet.PacketType = PacketType.ECHO;
			BMAddress returnAddress = (BMAddress)packet.Message;
			lock(deviceLock) {
				if (pingList.Count > 0) {
					packet.Message = pingList[0];
					deviceSocket.Send(packet, returnAddress);
				}
			}
		}
		
		private void StartFloodTimer(TimerCallback callback) {
			// Due time and period match, but each callback stops the timer on its first tick, so
			// it fires once.
			floodTimer = new Timer(callback, null, ObtaNo.FLOOD_TIMER_DURATION, ObtaNo.FLOOD_TIMER_DURATION);
		}
		
		private void StopFloodTimer() {
			floodTimer.Dispose();
			floodTimer = null;
		}
		
		private void SetFloodingTrue(object stateinfo) {
			logger.Debug("Flooding = TRUE");
			hasFlooded = true;
			StopFloodTimer();
			if (FloodWarning != null) {
				FloodWarning(true);
			}
		}
		
		private void SetFloodingFalse(object stateinfo) {
			StopFloodTimer();
			// A false warning follows only a true one, so a spike that ended before the timer
			// fired stays silent.
			if (hasFlooded) {
				logger.Debug("Flooding = FALSE");
				hasFlooded = false;
				if (FloodWarning != null) {
					FloodWarning(false);
				}
			}
		}

		public void AckReceived(Packet packet) {
			logger.Debug("ACK WAS RECEIVED");
			BMDevice device = null;
			lock(deviceLock) {
				// If several pending devices match this type and id, the last one wins.
				foreach (BMDevice d in ackList) {
					if (d.GetDeviceType() == packet.DeviceType && d.GetDeviceId() == packet.DeviceId) {
						device = d;
					}
				}
				
				if (device != null) {
					// packet should be an updated AckPacket
					AckPacket ackMessage = (AckPacket)packet.Message;
					BMDevice proxyDevice = ackMessage.device;

					foreach (BMDevice d in pingList) {
						if (d.GetDeviceId() == proxyDevice.GetDeviceId()) {

							// A DATA reply goes out only when the pending device is already
							// CONNECTED, which is on its second ACK; the first ACK only changes
							// its state below.
							if (device.GetConnectionState() == ConnectionState.CONNECTED) {	
								Packet dataResponse = new Packet();
								dataResponse.PacketType=PacketType.DATA;
								dataResponse.DeviceId = d.GetDeviceId();
								dataResponse.DeviceName = d.GetDeviceName();
								dataResponse.Channel = 0;
								logger.Debug("SENDING RESPONSE TO ACK: " + device.GetAddress());
								dataResponse.DeviceType=d.GetDeviceType();
								deviceSocket.Send(dataResponse,device.GetAddress ());
							}
							break;
						}
						else 
							logger.Debug("Device not found: {0}", proxyDevice.GetDeviceId());
					}
				}
				
				// switch the state to CONNECTED
				if (device != null) {
					// Trace: the first ACK moves the device from AVAILABLE to CONNECTED and keeps
					// it on ackList; the next finds it CONNECTED, gets the DATA reply above and is
					// removed.
					if (device.GetConnectionState() != ConnectionState.CONNECTED) {
						device.UpdateConnectionState(ConnectionState.CONNECTED);
						
						if (DeviceStateChange != null) {
							DeviceStateChange(this, device, ConnectionState.AVAILABLE, ConnectionState.CONNECTED);
						}
					}
					// it's connected remove it from the ackList
					else if (device.GetConnectionState() == ConnectionState.CONNECTED) {
						ackList.Remove(device);
					}
					device.SetAlive(DateTime.Now);
				}
				else {
					// An ACK from a connected device that isn't pending puts it back on ackList,
					// restarting the exchange.
					device = deviceStore.GetDevice(packet.DeviceType, packet.DeviceId);
					if (device != null) {
						if (device.GetConnectionState() == ConnectionState.CONNECTED) {
							ackList.Add(device);							
						}
					}
				}
			}
		}

		public override void ConnectDevice(BMDevice device) {
			logger.Debug("Connecting device {0} {1}", device.GetDeviceId(), device.GetConnectionState() == ConnectionState.AVAILABLE);
			lock(deviceLock) {
				// NOT_CONNECTED devices join pingList as AVAILABLE; AVAILABLE devices get the
				// device socket and join ackList once. Other states are left alone.
				switch (device.GetConnectionState()) {
				// If device is not connected, move it to available and send present
				case ConnectionState.NOT_CONNECTED:
					logger.Debug("NOT_CONNECTED");
					device.UpdateConnectionState(ConnectionState.AVAILABLE);
					pingList.Add(device);
					break;
				// If connecting an available device, add it to the ACK list to begin handshake
				case ConnectionState.AVAILABLE:
					logger.Debug("Attempting to connect to an available device {0} {1}", device.GetDeviceType(), device.GetDeviceId());
					device.SetSocket(deviceSocket);
					if(ackList.Contains(device))
					{
						return;
					}
					ackList.Add(device);
					logger.Debug("Adding device to the ack list {0}", ackList.Count);
					break;
				}
			}
		}
		
		public void SocketConnected(BMSocket socket, bool connected) {
			logger.Debug("Socket Connection: {0} == {1}", socket, connected);
			socketTests = 0;
		}
		
		public override void DisconnectDevice(BMDevice device) {
		}

		public override void KillDevice(BMDevice device) {
			logger.Debug ("Killing Device");
			lock(deviceLock) {
				if (ackList.Contains(device)) {
					ackList.Remove(device);
				}
				// The state becomes DISCONNECTED only when DeviceStateChange has subscribers;
				// without them the device keeps its state when base.KillDevice runs.
				if (DeviceStateChange != null) {
					device.UpdateConnectionState(ConnectionState.DISCONNECTED);
					DeviceStateChange(this, device, ConnectionState.CONNECTED, ConnectionState.DISCONNECTED);
				}
				base.KillDevice(device);
			}
		}
		
		public override void Dispose() {
			base.Dispose();
			lock(deviceLock) {
				// Clearing instance makes the next GetInstance build a new connection.
				instance = null;
				UnityEngine.Debug.Log("disposing plt");
				if (pingListTimer != null) {
					pingListTimer.Dispose();
				}
				UnityEngine.Debug.Log("disposingalt");
				if (ackListTimer != null) {
					ackListTimer.Dispose();
				}
				UnityEngine.Debug.Log("disposing bc");
				if (broadcastInterface != null) {
					broadcastInterface.Dispose();
				}
				UnityEngine.Debug.Log("disposing ds");
				if (deviceSocket != null) {
					deviceSocket.Dispose();
				}
				if (deviceStore != null) {
					deviceStore.Dispose();
				}
				if (broadcastSocket != null) {
					broadcastSocket.Dispose();
				}
				
				if (pingList != null) {
					pingList.Clear ();
					pingList = null;
				}
				if (ackList != null) {
					ackList.Clear();
					ackList = null;
				}
				
			}
		}
		
		private static UDPNetConnection instance = null;
		public static UDPNetConnection GetInstance() {
			
			// Creates the shared connection on first call and returns the same one until Dispose
			// clears it.
			UDPNetConnection temp = instance == null ? (instance = new UDPNetConnection()) : instance;
			instance = temp;
			return temp;
			
		}
	}
}
