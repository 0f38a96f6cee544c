using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using UnityServer.Util.Logging;
using UnityEngine;

namespace UnityServer.IO
{
    /// <summary>
    /// Implementation of the Socket class providing additional functionality
    /// supporting serializing objects to the network stream.
    /// </summary>
    public class UnreliableSocket : AbstractSocket
    {        
        /// <summary>
        /// UDP socket. Receiving only starts once BeginWaitingForData is called.
        /// </summary>
        public UnreliableSocket()
            : base(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
        {

        }

        private Thread thread;

        /// <summary>
        /// Waits up to one second for the receive thread to see the closing flag; the log lines
        /// below run whether or not it has stopped.
        /// </summary>
        public override void Dispose()
        {
            closing = true;
            if (thread != null)
                if(thread.IsAlive)
                    thread.Join(1000);
            log.Debug("Unreliable Thread WAS Terminated CLEANLY");
            Debug.Log("Thread terminated");
            base.Dispose();
        }

        public override void BeginWaitingForData()
        {
            base.BeginWaitingForData();
            thread = new Thread(new ThreadStart(WaitForData));
            thread.IsBackground = true;
            // The static counter gives each receive thread a distinct name.
            thread.Name = "unreliable" + UNRELIABLE_SOCKET_COUNT++;
            thread.Start();
        }

        /// <summary>
        /// Replaces the base Init, so UDP sockets get no send timeout or linger setting but still
        /// start the queue timers.
        /// </summary>
        protected override void Init()
        {
            SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

            StartQueueReaders();
        }

        /// <summary>
        /// Only the first UDPNetConnection listener is told, because of the return inside the loop;
        /// other listeners never get the failure.
        /// </summary>
        protected void ReportSocketError(string msg, SocketException se)
        {
            lock (listeners.SyncRoot)
            {
                // InformIf because the client does not connect via socketconnect to a UDP socket
                foreach (ISocketListener listener in listeners)
                {
                    if (listener is UDPNetConnection)
                    {
                        listener.SocketFailed(new BMSocketException(BMSocketException.SOCKET_FAILED, msg, se));
                        return;
                    }
                }
            }
        }

        private static ILogger log = LoggerFactory.GetLogger("UnreliableSocket");

        /// <summary>
        /// Binds the socket to a usable port on the local machine.
        /// </summary>
        public override void BindSocket(BMAddress address)
        {
            try
            {
                log.Info("Binding Unreliable Socket to " + address.UnreliableEndPoint);
                // Binds on all local interfaces and takes only the port from the address.
                Bind(new IPEndPoint(IPAddress.Any, address.UnreliableEndPoint.Port));
            }
            catch (SocketException e)
            {
                log.Error("Problem Binding Socket (" + e.ErrorCode + ") - " + e.Message);
                ReportSocketError("Problem Binding Socket", e);
            }
        }

        public override void SendOnSocket(Packet packet, BMAddress address)
        {
            try
            {
                SendTo(packet.ToStream().Buffer, address.UnreliableEndPoint);
            }
            catch (SocketException e)
            {
                log.Error("Problem Sending Data " + e.ErrorCode + " -- " + e.Message);
                ReportSocketError("Problem Sending Data", e);
            }
            catch (Exception e)
            {
                log.Error("Problem Sending Data " + e.Message);
            }
        }

        /// <summary>
        /// UDP has no handshake, so connecting just marks the socket connected and tells listeners.
        /// </summary>
        public override void ConnectSocket(BMAddress address)
        {
            SetConnected(true);
        }

        public override void WaitForData()
        {

            // The loop checks Available and sleeps 1 ms when it is zero instead of blocking in
            // Receive, so it can see the closing flag without waiting for traffic.
            while (!closing)
            {
                // only wait 1ms, better to work from cycles than arbitrary clocked times
                if (Available > 0)
                    //Watch out for deadlocks - but should not happen, because this is a UDP socket
                {
                    //Poll was not returning TRUE. in Unity3D, we are skipping the poll.Check Availibility is good enough, since we are not reconnecting after the socket has been closed.

                    try
                    {
                        Receive(receiveBuffer);
                    }
                    catch (SocketException x)
                    {
                        log.Error("Error receiving from Unreliable Socket ({0}) - {1}", x.ErrorCode, x.Message);
                        // Nothing new is in the buffer, so the previous datagram is not parsed
                        // again.
                        continue;
                    }

                    try
                    {
                        OnPacketReceived(GetPacketFromBuffer());
                    }
                    catch (Exception)
                    {
                        log.Error("FAILED TO GET PACKET FROM BUFFER");
                    }

                }
                else
                {
                    Thread.Sleep(1);
                }               

            }
        }
        static int UNRELIABLE_SOCKET_COUNT = 0;
    }
}
