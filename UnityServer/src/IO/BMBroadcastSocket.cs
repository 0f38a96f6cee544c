using System;
using System.Net;
using System.Net.Sockets;
using UnityServer.Util.Logging;

namespace UnityServer.IO
{
/// <summary>
	/// Implementation of the Socket class providing additional functionality
	///supporting serializing objects to the network stream.
	/// </summary>
	public class BMBroadcastSocket : UnreliableSocket
	{        
        public static ILogger log = LoggerFactory.GetLogger("BMBroadcastSocket");

        public BMBroadcastSocket() : base()
		{
            // The broadcast option has to be on before sending to IPAddress.Broadcast, or SendTo
            // fails.
            SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
		}

        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// The given address only supplies the port; the datagram goes to the broadcast address
        /// setting, ObtaNo.BROADCAST_ADDRESS. Errors are logged but, unlike the base class, not
        /// passed to listeners.
        /// </summary>
        public override void SendOnSocket(Packet packet, BMAddress address)
        {
            try
            {
                EndPoint remote = new IPEndPoint(ObtaNo.BROADCAST_ADDRESS, address.unreliablePort);
                SendTo(packet.ToStream().Buffer, remote);
            }
            catch (SocketException e)
            {
                log.Error("Problem Sending Data " + e.ErrorCode + " -- " + e.Message);
            }
            catch (Exception e)
            {
                log.Error("Problem Sending Data " + e.Message);
            }
        }
	}
}
