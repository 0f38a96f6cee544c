/*
 * Serves as the base for socket-backed interfaces. It owns a socket and its local address, and it
 * passes received packets to the connection that owns it. SendTo runs the WriteHeader hook before
 * sending. Static counters hand out port numbers that all instances share.
 */
using System;

using UnityServer.Util.Logging;

using System.Net.Sockets;

namespace UnityServer.IO {
    public abstract class NetInterface : ISocketListener, IDisposable {
        protected BMSocket socket;
        protected BMAddress localAddress;
        private static ILogger log = LoggerFactory.GetLogger("BMNetInterface");
        
        /// <summary>
        /// These values are read directly by BroadcastNetConnection and are also advanced by the
        /// NextAvailable properties.
        /// </summary>
        public static int CURRENT_SEND_PORT    = 9051;
        public static int CURRENT_RECEIVE_PORT = 9050;

        /// <summary>
        /// Set through the write-only Connection property. While it is null, ProcessPacket drops
        /// packets.
        /// </summary>
        private INetConnection connection;
        
        public NetInterface() {
        }

        public NetInterface(BMAddress localAddress) {
            this.localAddress = localAddress;
        }
        
        public virtual void CreateSocket(BMAddress localAddress) {
        }
        
        public virtual void ProcessPacket(Packet packet) {
            if(connection != null) {
                connection.ProcessPacket(packet);
            }
        }

        public void SocketConnected(BMSocket socket, bool connected) {

        }
        
        public virtual void SendTo(Packet packet, BMAddress address) {
            WriteHeader(packet);
            socket.Send(packet, address);
        }

        /// <summary>
        /// Empty by default. Subclasses can override it to change the packet before the socket
        /// sends it.
        /// </summary>
        protected virtual void WriteHeader(Packet packet) {
        }
        
        public virtual void Dispose(){
            if(socket != null){
                socket.Dispose();
            }
        }

        public INetConnection Connection {
            set {
                connection = value;
            }
        }
        
        public virtual void SocketFailed(BMSocketException e)
        {
        }
        
        public BMAddress GetLocalAddress() {
            return localAddress;
        }

        public static int NextAvailableSendPort {
            get {
                // Post-increment returns the current value, then raises it. The first call gives
                // 9051 and the next gives 9052.
                return CURRENT_SEND_PORT++;
            }
        }
        public static int NextAvailableReceivePort {
            get {
                return CURRENT_RECEIVE_PORT++;
            }
        }
    }
}
