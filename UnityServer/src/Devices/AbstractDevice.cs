/*
 * Represents one remote device as a set of numbered channels that share one connection and one
 * address, and tracks the device's connection state, liveness time and visibility. Packets that
 * arrive from a socket enter through ProcessPacket and go to the channel whose number they carry.
 * Outgoing packets go through Send to the connection at the stored address. Each connection-state
 * change is copied into every registered channel, and Dispose marks the device disconnected before
 * it disposes the channels. ReadExternal and WriteExternal carry the type, id and name in the same
 * order.
 */
using System;
using System.Collections.Generic;

using System.Net.Sockets;

using UnityServer.IO;
using UnityServer.Util.Logging;
using UnityEngine;

namespace UnityServer.Devices
{
    public class AbstractDevice : BMDevice, IDisposable, BMExternalisable, ISocketListener
    {
        protected DeviceType deviceType;
        protected String deviceName;
        protected String deviceId;
        protected INetConnection connection;
        protected BMAddress address;
        protected BMSocket socket;

        protected ILogger logger = LoggerFactory.GetLogger("AbstractDevice");

        protected ConnectionState connectionState = ConnectionState.NOT_CONNECTED;
        /// <summary>
        /// Starts at construction time and changes only through SetAlive.
        /// </summary>
        protected DateTime alive = DateTime.Now;

        /// <summary>
        /// Chooses the branch in OnSocketConnected: while this is false, any socket event is
        /// reported as CONNECTING.
        /// </summary>
        protected bool channelsCreated = false;

        protected bool active = true;
        //Is an offline parent that has not been rendered
        protected Boolean isVisible = true;

        protected DateTime connectionTime = DateTime.Now;

        /// <summary>
        /// Channels keyed by their Channel number. AddChannel replaces an existing entry with the
        /// same number, and GetChannel returns null for a number that has no entry.
        /// </summary>
        private Dictionary<int, NetChannel> netChannels = new Dictionary<int, NetChannel>();


        public AbstractDevice()
        {
            isVisible = true;
        }

        public AbstractDevice(string deviceName, string deviceId)
        {
            this.deviceName = deviceName;
            this.deviceId = deviceId;
        }

        /// <summary>
        /// The base version only stores the address that Send uses, so a Send before this call
        /// passes a null address.
        /// </summary>
        public virtual void CreateChannels(BMAddress address)
        {
            this.address = address;
        }

        public NetChannel GetChannel(int id)
        {
            NetChannel channel;
            if (netChannels.TryGetValue (id, out channel))
            {
                return channel;
            } 
            return null;
				
        }

        public void AddChannel(NetChannel channel)
        {
            // The back-reference is set before the channel is stored, so the channel knows its
            // device by the time it can receive packets.
            channel.Device = this;
            logger.Debug("adding channel: {0}", channel.Channel);
            netChannels[channel.Channel] = channel;
        }


        public void Send(Packet packet)
        {
            // SetConnection must have supplied the connection first; the packet goes to the
            // address stored by CreateChannels.
            connection.SendPacket (packet, address);
        }

		public void ProcessPacket(Packet packet){
			// ACK packets stop here and reach no channel. Other packets are dropped when their
			// channel number has no entry.
			if (packet.PacketType == PacketType.ACK) {
			
			}else{
				NetChannel channel = null;
				if(netChannels.TryGetValue(packet.Channel, out channel)){
					channel.ReadRawPacket (packet, this);
				}
			}
		}
        
        public void SocketConnected(BMSocket socket, bool connected)
        {
        }

        public DateTime GetConnectionTime()
        {
            return connectionTime;
        }

        public void SetConnectionTime(DateTime conTime)
        {
            connectionTime = conTime;
        }

        public INetConnection GetConnection()
        {
            return connection;
        }

        public void SetConnection(INetConnection connection)
        {
            this.connection = connection;
        }

        public virtual void OnSocketConnected(BMSocket socket, Boolean connected)
        {
            ConnectionState newCon;

            // Before the channels exist, the socket's own flag is not consulted. After that, a
            // connected socket gives CONNECTED and an unconnected one gives CONNECTING, so a
            // dropped socket is never reported as DISCONNECTED here.
            if (!channelsCreated)
            {
                //We onyl get the socket called before the channels are created.
                newCon = ConnectionState.CONNECTING;
                UpdateConnectionState(newCon);
            }
            else
            {
                if (socket.GetConnected())
                {
                    newCon = ConnectionState.CONNECTED;
                }
                else
                {
                    newCon = ConnectionState.CONNECTING;
                }

                UpdateConnectionState(newCon);
            }
        }

        public String ConnectionStatus()
        {
            // For a device named cam in state CONNECTED with one channel, the result is "cam
            // CONNECTED", then one line with that channel's state and type name, then a dashed
            // line.
            String s = deviceName + " " + GetConnectionState() + "\n";
            foreach (NetChannel channel in netChannels.Values)
            {
                s += channel.ConnectionState + " " + channel.GetType() + "\n";
            }
            s += "--------------------";
            return s;
        }

        public void Dispose()
        {
            Debug.Log("Disposing the device " + ToString());
            logger.Debug("!!!!!!!!!!!DISPOSING OF A DEVICE!!!!!!!!!!!!! " + this);

            // Setting DISCONNECTED first also writes that state into every channel before each
            // channel is disposed.
            UpdateConnectionState(ConnectionState.DISCONNECTED);

            foreach (NetChannel channel in netChannels.Values)
                channel.Dispose();

            Debug.Log("Disposed the device channels " + ToString());

            socket = null;
            Debug.Log("Device Disposed");
        }

        public void UpdateConnectionState(ConnectionState state)
        {
            // Repeating the current state does nothing, so the channels are not rewritten and
            // connectionTime is not reset. Only a change into CONNECTED stamps a new connection
            // time.
            if (state != connectionState)
            {
                this.connectionState = state;
                foreach (NetChannel channel in netChannels.Values)
                {
                    channel.connectionState = state;
                }
                if (state == ConnectionState.CONNECTED)
                    SetConnectionTime(DateTime.Now);
            }
        }

        public ConnectionState GetConnectionState()
        {
            return connectionState;
        }

        public void SetAlive(DateTime alive)
        {
            this.alive = alive;
        }

        public DateTime GetAlive()
        {
            return alive;
        }

        public DeviceType GetDeviceType()
        {
            return deviceType;
        }

        public String GetDeviceId()
        {
            return deviceId;
        }

        public String GetDeviceName()
        {
            return deviceName;
        }

        public bool GetActive()
        {
            return active;
        }

        public void SetActive(bool active)
        {
            this.active = active;
        }

        public BMAddress GetAddress()
        {
            return address;
        }

        public BMSocket GetSocket()
        {
            return socket;
        }

        public void SetSocket(BMSocket socket)
        {
            this.socket = socket;
        }

        public void ReadExternal(BMStream stream)
        {
            // Fields are read in the order WriteExternal writes them: the type as an int, then the
            // id, then the name. Changing one side without the other misreads the stream.
            deviceType = (DeviceType)stream.ReadInt();
            deviceId = stream.ReadUTF();
            deviceName = stream.ReadUTF();
        }

        public void WriteExternal(BMStream stream)
        {
            stream.WriteInt((int)deviceType);
            stream.WriteUTF(deviceId);
            stream.WriteUTF(deviceName);
        }

        /// <summary>
        /// Processes a failure in a subordinate socket.
        /// </summary>
        /// <param name="e">the error describing the failure</param>
        public virtual void SocketFailed(BMSocketException e){
				
        }

        public void SetVisible(bool visible)
        {
            isVisible = visible;
        }

        public bool GetVisible()
        {
            return isVisible;
        }
    }
}
