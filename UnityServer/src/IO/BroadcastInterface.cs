using System;
using System.Net.Sockets;

using UnityServer.Util.Logging;

namespace UnityServer.IO {
	/// <summary>
	/// Receives on the broadcast socket and passes only PING packets on to the connection.
	/// </summary>
	internal class BroadcastInterface : NetInterface {
        protected static ILogger logger = LoggerFactory.GetLogger("BroadcastInterface");

		public BroadcastInterface (BMAddress address) : base(address)
		{
            CreateSocket(address);
		}

        /// <summary>
        /// Bind and listen errors are logged rather than thrown, so the constructor still completes
        /// even if setup failed.
        /// </summary>
        public override void CreateSocket(BMAddress localAddress){
			socket = new BMBroadcastSocket();
            try {
                socket.BindSocket(localAddress);
                // The listener is added before waiting begins so the first packet received has a
                // handler.
                socket.AddListener(this);
                socket.BeginWaitingForData();
            } catch(SocketException e) {
                logger.Error("Problem Creating ObtaNo socket ({0}) - {1}", e.ErrorCode, e.Message);
            } catch(Exception e) {
                logger.Error("A Non-Socket Exception has occured while trying to create the socket \n{0}", e.Message);
            }
        }
        
        public override void ProcessPacket(Packet packet) {
            if(packet.PacketType == PacketType.PING) {
                base.ProcessPacket(packet);
            }
        }

	}       
}
