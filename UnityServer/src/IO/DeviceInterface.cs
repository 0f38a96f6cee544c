/*
 * Wraps an unreliable socket for device traffic. It binds the socket to the given address,
 * registers itself as the listener and starts receiving. Every packet except pings is passed on to
 * the owning connection, which mirrors BroadcastInterface.
 */
using System;
using System.Net.Sockets;

using UnityServer.Util.Logging;

namespace UnityServer.IO {
	internal class DeviceInterface : NetInterface {
        /// <summary>
        /// Log lines from this class carry the category "BroadcastInterface".
        /// </summary>
        protected static ILogger logger = LoggerFactory.GetLogger("BroadcastInterface");

		public DeviceInterface (BMAddress address) : base(address)
		{
            CreateSocket(address);
		}

        /// <summary>
        /// Socket errors are logged and not thrown, so construction succeeds even if the socket
        /// failed to bind or start listening.
        /// </summary>
        public override void CreateSocket(BMAddress localAddress){
			socket = new UnreliableSocket();
            try {
                socket.BindSocket(localAddress);
                socket.AddListener(this);
                socket.BeginWaitingForData();
            } catch(SocketException e) {
                logger.Error("Problem Creating ObtaNo socket ({0}) - {1}", e.ErrorCode, e.Message);
            } catch(Exception e) {
                logger.Error("A Non-Socket Exception has occured while trying to create the socket \n{0}", e.Message);
            }
        }
        
        /// <summary>
        /// Pings are left for the broadcast side to handle.
        /// </summary>
        public override void ProcessPacket(Packet packet) {
            if(packet.PacketType != PacketType.PING) {
                base.ProcessPacket(packet);
            }
        }

	}   
}
