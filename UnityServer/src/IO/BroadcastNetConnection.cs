/*
 * Finds and connects devices over broadcast and a shared reliable socket. A broadcast interface
 * passes incoming pings to PingReceived. That method registers unknown devices as AVAILABLE,
 * refreshes their alive time, and echoes the ping. ConnectDevice moves a NOT_CONNECTED device to
 * AVAILABLE and adds it to pingList, which a timer broadcasts pings for. It also starts a reliable
 * connect for an AVAILABLE device, and SocketConnected completes that connect. A second timer
 * sends acks for every pinged device to each device in ackList. DeviceStateChange reports each
 * transition, and the inherited alive check ends with KillDevice.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityServer.Devices;
using UnityServer.Util.Logging;
using System.Net;
using System.Net.Sockets;


namespace UnityServer.IO{

    /// <summary>
    /// Implements ISocketListener so that the reliable socket can report connect results back
    /// through SocketConnected.
    /// </summary>
    public class BroadcastNetConnection : AbstractNetConnection, ISocketListener {
        
        private static ILogger logger = LoggerFactory.GetLogger("BroadcastConnection");
        
        /// <summary>
        /// Raised with the connection, the device, the old state and the new state.
        /// </summary>
        public event DeviceConnectionStateEvent DeviceStateChange;
        private NetInterface broadcastInterface;
    
        /// <summary>
        /// All devices share this one reliable socket for connects, acks and SendPacket.
        /// </summary>
        private BMSocket deviceSocket;
        
        private BMAddress broadcastAddress;
        private BMAddress  deviceAddress;
        
        private Timer pingListTimer;  
        private Timer ackListTimer;
        
        /// <summary>
        /// Lists devices that receive acks every 500 ms. KillDevice and Dispose remove entries from
        /// it.
        /// </summary>
        private List<BMDevice> ackList;
        /// <summary>
        /// The device whose connect is under way on the shared reliable socket, which
        /// SocketConnected marks connected.
        /// </summary>
        private BMDevice connectingDevice;
        
        /// <summary>
        /// Counts constructions, and the count is logged, so extra instances beyond the GetInstance
        /// one show up in the log.
        /// </summary>
        private static int COUNT = 0;
        private static INetConnection instance;
        /// <summary>
        /// Creates the connection on first use and returns the same one afterwards. Dispose clears
        /// it, so the next call builds a new connection.
        /// </summary>
        public static INetConnection GetInstance(){
            INetConnection temp = (instance == null) ? new BroadcastNetConnection() : instance;
            instance = temp;
            return temp;
        }
        
        /// <summary>
        /// Lists devices that get a broadcast ping each PING_TIMER_FREQ. Its lock also guards
        /// SendAcks.
        /// </summary>
        private List<BMDevice> pingList      = new List<BMDevice>();
        
        private int localSequence = 0;
        
        public BroadcastNetConnection()
        {
            logger.Debug("COUNT: {0}", COUNT++);
            ackList = new List<BMDevice>();
            // Broadcast sends go to ports 9050 and 9051. The local broadcast interface is bound
            // with these two ports swapped.
            broadcastAddress = new BMAddress(IPAddress.Broadcast, 9050, 9051);

            // Reads the port counters directly instead of through NextAvailable*, so the counters
            // are not advanced here.
            deviceAddress = new BMAddress(DNSUtility.Address, NetInterface.CURRENT_SEND_PORT, NetInterface.CURRENT_RECEIVE_PORT);
            
            // The interface and socket are created before either timer starts, so the first ping
            // or ack tick finds them set.
            CreateInterface();
            
            StartPingTimer();
            
            StartAckTimer();
        }
        
        public void clearEvents(){
            // Removing the whole invocation list from itself gives null, which removes every
            // subscriber at once.
            DeviceStateChange = DeviceStateChange - DeviceStateChange;
        }
        
        protected override void CreateInterface ()
        {
            broadcastInterface = new BroadcastInterface(new BMAddress(IPAddress.Any, 9051, 9050));
			// Until this assignment, packets arriving on the interface are dropped because
			// NetInterface has no connection to pass them to.
			broadcastInterface.Connection = this;
			deviceSocket = new ReliableSocket();
            deviceSocket.BindSocket(deviceAddress);
        }
        
        public virtual void SocketFailed(BMSocketException e) {

        }
        
        private void StartPingTimer() {
            // Both the first delay and the period equal PING_TIMER_FREQ, so no ping goes out at
            // construction.
            pingListTimer = new Timer(new TimerCallback(SendPings), null, ObtaNo.PING_TIMER_FREQ, ObtaNo.PING_TIMER_FREQ);
        }

        /// <summary>
        /// Each ping carries the server UID and deviceAddress, which tell the device where this
        /// server's reliable socket listens. The lock keeps ConnectDevice from changing the list
        /// during the loop.
        /// </summary>
        public void SendPings(object stateinfo) {
            lock (pingList) {
                foreach(BMDevice device in pingList) {
                    var ping = new Packet();
                
                    ping.PacketType = PacketType.PING;
                    ping.DeviceType = device.GetDeviceType();
                    ping.Channel = 0;
                    ping.DeviceId = device.GetDeviceId();
                    ping.DeviceName = device.GetDeviceName();
                    ping.Message = new PingMessage(ObtaNo.UID, deviceAddress);
                    broadcastInterface.SendTo(ping, broadcastAddress);
                }
            }
        }
        
        private void StartAckTimer() {
            // Acks are first sent after 500 ms and then every 500 ms.
            ackListTimer = new Timer(new TimerCallback(SendAcks), null, 500, 500);
        }
        
        /// <summary>
        /// pingList is always locked before ackList. Any new code that takes both locks must use
        /// the same order, or it can deadlock against this timer.
        /// </summary>
        private void SendAcks(object stateInfo) {
            lock (pingList) {
                foreach(BMDevice device in pingList) {
                    lock (ackList) {
                        // The header names the pinged device, while each AckPacket names the acked
                        // device. With two pinged devices and three acked devices, each tick sends
                        // six acks.
                        var ack = new Packet();

                        ack.PacketType = PacketType.ACK;
                        ack.DeviceType = device.GetDeviceType();
                        ack.Channel = 0;
                        ack.DeviceId = device.GetDeviceId();
                        ack.DeviceName = device.GetDeviceName();
                    
                        foreach (BMDevice deviceAck in ackList){
                            ack.Message = new AckPacket(deviceAck, deviceAddress);
                            deviceSocket.Send(ack, deviceAck.GetAddress());
                        }

                    }

                }
            }
        }

        public override void SendPacket (Packet packet, BMAddress address)
        {
            // Sends go out through the reliable device socket, not the broadcast interface.
            deviceSocket.Send(packet, address);
        }
        
        public override void ProcessPacket (Packet packet)
        {
            // Only pings are acted on. DATA, ACK and other packet types reaching this connection
            // are dropped.
            switch(packet.PacketType) {
                case PacketType.DATA:
                    break;
                case PacketType.PING:
                    PingReceived(packet);
                    break;
                case PacketType.ACK:
                    break;
            }
        }

        private void DataReceived(Packet packet) {
            BMDevice device = deviceStore.GetDevice(packet.DeviceType, packet.DeviceId);
            if(device != null) {
                if(ackList.Contains(device)) {
                    logger.Debug("Receiving data from {0} - removing from ack list");
                    ackList.Remove(device);
                }
                
                device.ProcessPacket(packet);
            }else {
                logger.Error("There's no device for type:{0} id:{1}", packet.DeviceType, packet.DeviceId);
            }
        }
    
        /// <summary>
        /// A ping both registers new devices and serves as the keep-alive for known ones.
        /// </summary>
        public virtual void PingReceived(Packet packet) {
            string deviceId     = packet.DeviceId;
            DeviceType deviceType = packet.DeviceType;
            BMDevice device     = null;

            // Membership is checked by id alone, while the lookup below uses type and id. A known
            // id with a different type therefore ends in the warning and return.
            if(!deviceStore.ContainsDevice(deviceId)) {
                logger.Info("DEVICE NAME: {0}", packet);
                // A new device's ping must carry its BMAddress, because the channels are built
                // against that address.
                if(!(packet.Message is BMAddress)) {
                    logger.Warn("Ignoring ping without device address for id:{0}", deviceId);
                    return;
                }
                var factory = DeviceFactory.GetFactory(deviceType);
                if(factory == null) {
                    logger.Warn("Ignoring ping for unknown device type:{0} id:{1}", deviceType, deviceId);
                    return;
                }
                //new device
                device = factory.NewDevice(packet.DeviceName, deviceId);
                if(device == null) {
                    logger.Warn("Could not create device type:{0} id:{1}", deviceType, deviceId);
                    return;
                }

                device.SetConnection(this);
                device.CreateChannels((BMAddress)packet.Message);
                
                // The device is stored first and then marked AVAILABLE, and the event fires only
                // after both steps.
                deviceStore.AddDevice(device);
                device.UpdateConnectionState(ConnectionState.AVAILABLE);
                if(DeviceStateChange != null) {
                    DeviceStateChange(this, device, ConnectionState.NOT_CONNECTED, ConnectionState.AVAILABLE);
                }
            }else {
                device = deviceStore.GetDevice(deviceType, deviceId);
                if(device == null) {
                    logger.Warn("No device for type:{0} id:{1}", deviceType, deviceId);
                    return;
                }
            }
            // The receive time becomes the alive time that CheckAlive measures against. The first
            // ping counts as well.
            device.SetAlive(packet.Received);
            
            // The received packet is reused as the echo, so the caller's packet now has type ECHO.
            packet.PacketType = PacketType.ECHO;
            broadcastInterface.SendTo(packet, broadcastAddress);
        }
        
        /// <summary>
        /// The device must be in ackList and also in the store. A device already CONNECTED gets no
        /// new event.
        /// </summary>
        public void AckReceived(Packet packet) {
            bool doIKnowThisDevice = false;
            foreach (BMDevice deviceAck in ackList)
            {
                if (deviceAck.GetDeviceType() == packet.DeviceType && deviceAck.GetDeviceId() == packet.DeviceId)
                {
                    doIKnowThisDevice = true;
                }
            }
            BMDevice device = null;
            if (doIKnowThisDevice)
				{
	                device = deviceStore.GetDevice(packet.DeviceType, packet.DeviceId);
	                if(device != null && device.GetConnectionState() != ConnectionState.CONNECTED) {
	
	                    device.UpdateConnectionState(ConnectionState.CONNECTED);
	                    
	                    if(DeviceStateChange != null) {
	                        DeviceStateChange(this, device, ConnectionState.AVAILABLE, ConnectionState.CONNECTED);
	                    }
					}
	            }
        }

        public override void ConnectDevice(BMDevice device) {
            logger.Debug("Connecting device {0} {1}", device.GetDeviceId(), device.GetConnectionState() == ConnectionState.AVAILABLE);
            // Connecting takes two calls. The first call moves a NOT_CONNECTED device to AVAILABLE
            // and starts pinging it. A later call on the AVAILABLE device starts the reliable
            // connect. Devices in any other state are ignored.
            switch(device.GetConnectionState()) {
                case ConnectionState.NOT_CONNECTED:
                {
                    logger.Debug("NOT_CONNECTED");
                    device.UpdateConnectionState(ConnectionState.AVAILABLE);
                    lock (pingList) {
                        pingList.Add(device);
                    }
                    break;
                }
                case ConnectionState.AVAILABLE:
                {
                    logger.Debug("Attempting to connect to an available device {0}", device.GetAddress().ReliableEndPoint);
                    device.SetSocket(deviceSocket);
                    // Only one connect is tracked at a time. Starting a second connect before the
                    // first reports replaces it, so the first device is never marked connected.
                    connectingDevice = device;
                    deviceSocket.AddListener(this);
                    deviceSocket.ConnectSocket(device.GetAddress());
                    break;
                }
            }
        }
        
        /// <summary>
        /// A false result changes nothing, and the device stays AVAILABLE.
        /// </summary>
        public void SocketConnected(BMSocket socket, bool connected) {
            logger.Debug("Socket Connection: {0} == {1}", socket, connected);
            if(connected) {
                // Every device shares the socket, so it is the device being connected.
                BMDevice device = connectingDevice;
                logger.Debug("Device for socket {0}", device);
                if(device != null) {
   
                    device.UpdateConnectionState(ConnectionState.CONNECTED);
                    if(DeviceStateChange != null) {
	                    DeviceStateChange(this, device, ConnectionState.AVAILABLE, ConnectionState.CONNECTED);
	                }
                }
            }
        }

        public override void DisconnectDevice (BMDevice device)
        {
        }
        
        /// <summary>
        /// The device leaves ackList first, so it gets no more acks. The event then reports
        /// CONNECTED to DISCONNECTED whatever state the device was in. The base class then removes
        /// the device from the store and disposes it.
        /// </summary>
        public override void KillDevice(BMDevice device)
        {
        	if(ackList.Contains(device)) {
                ackList.Remove(device);
        	}
            
            if(DeviceStateChange != null) {
	            DeviceStateChange(this, device, ConnectionState.CONNECTED, ConnectionState.DISCONNECTED);
	        }
            base.KillDevice(device);
        }

        /// <summary>
        /// The base class runs first to stop the alive timer. The instance is then cleared so
        /// GetInstance builds a fresh connection, and the reliable socket releases its port.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            instance = null;

            if(broadcastInterface != null) {                
                broadcastInterface.Dispose();
            }

            if(pingListTimer != null){
                pingListTimer.Dispose();
            }
            if(ackListTimer != null){
                ackListTimer.Dispose();
            }
            if(deviceSocket != null){
                deviceSocket.Dispose();
            }

            // Emptied under their locks, not dropped, so a timer tick or ConnectDevice still
            // under way finds nothing to do.
            if(pingList != null){
                lock (pingList) {
                    pingList.Clear();
                }
            }
            if(ackList != null){
                lock (ackList) {
                    ackList.Clear();
                }
            }
        }
    }
}
