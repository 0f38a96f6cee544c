/*
 * TCP variant of the queued socket. ConnectSocket connects synchronously, wraps the socket in a
 * NetworkStream and starts a background thread. That thread reads fixed 1024-byte blocks, parses
 * each into a Packet and feeds it to the shared receive queue. SendOnSocket writes each queued
 * packet's serialized buffer to the same stream. Dispose raises the closing flag, stops both
 * timers and clears the queues, shuts down and closes the socket, then waits for the read thread.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using UnityServer.Util.Logging;

namespace UnityServer.IO
{
    /// <summary>
    /// Implementation of the Socket class providing additional functionality
    /// supporting serializing objects to the network stream.
    /// </summary>
    public class ReliableSocket : AbstractSocket
    {        
        /// <summary>
        /// Null until a connect succeeds; both the read loop and SendOnSocket use it.
        /// </summary>
        protected NetworkStream stream;
        /// <summary>
        /// Holds the thread most recently started by BeginWaitingForData, which is the one Dispose
        /// waits for.
        /// </summary>
        private Thread thread;

        public ReliableSocket()
            : base(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
        {
            // Blocking mode makes stream reads wait for data, and the dedicated read thread
            // depends on that.
            this.Blocking = true;
        }

        /// <summary>
        /// Replaces the base setup: no Linger option is set here, only address reuse, the 5 ms send
        /// timeout and the queue timers.
        /// </summary>
        protected override void Init()
        {
            SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
            SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 5);
            StartQueueReaders();
        }

        public override void BindSocket(BMAddress address)
        {
            try
            {
                log.Debug("Binding Reliable Socket to {0}", address.ReliableEndPoint);
                // Binds to the reliable end point. A failure is only logged and is not reported to
                // listeners.
                Bind(address.ReliableEndPoint);
            }
            catch (SocketException e)
            {
                log.Error("Problem Binding Reliable Socket (" + e.ErrorCode + ") - " + e.Message);
            }
        }


        public override void ConnectSocket(BMAddress address)
        {
            try
            {
                log.Debug("Connection Reliable socket to {0}", address.ReliableEndPoint);
                // Connect blocks until the TCP handshake succeeds or fails. On failure, stream
                // stays null and no read thread starts.
                Connect(address.ReliableEndPoint);
                stream = new NetworkStream(this);
                SetConnected(true);
                foreach (ISocketListener listener in listeners)
                {
                    listener.SocketConnected(this, true);
                }
                // The read thread starts last, after the stream exists, so its first read has a
                // stream to use.
                BeginWaitingForData();
            }
            catch (SocketException e)
            {
                log.Error("Problem Connecting Reliable Socket (" + e.ErrorCode + ") - " + e.Message);
            }
        }

        public override void Dispose()
        {
            // Unlike the base Dispose, this does not clear the listeners, so a read loop that ends
            // during close can still report the disconnect through SetConnected.
            closing = true;
            if (receiveQueueReader != null)
            {
                receiveQueueReader.Dispose();
            }
            lock (receiveQueue)
            {
                receiveQueue.Clear();
            }

            if (sendQueueReader != null)
            {
                sendQueueReader.Dispose();
            }
            lock (sendQueue)
            {
                sendQueue.Clear();
            }

            if (Connected == true)
            {
                try
                {
                    Shutdown(System.Net.Sockets.SocketShutdown.Both);
                }
                catch (SocketException)
                {
                    System.Console.WriteLine("Exception shutting down socket: " + this);
                }
            }
            else
            {
                System.Console.WriteLine("Not calling Shutdown() - Socket was not connected");
            }
            // Closing the socket makes a read blocked in WaitForData throw, which ends the loop.
            // The join then waits up to 3000 ms for that thread.
            base.Close();
            if(thread != null) if(thread.IsAlive) thread.Join(3000);
            log.Debug("Thread WAS Terminated CLEANLY");
        }

        public override void BeginWaitingForData()
        {
            thread = new Thread(new ThreadStart(WaitForData));
            thread.IsBackground = true;
            thread.Name = "reliable";
            thread.Start();
        }

        /// <summary>
        /// Completes an asynchronous connect from the IAsyncResult passed in, then sets up a stream
        /// and a read thread. The thread is held only in a local variable, so Dispose does not join
        /// it.
        /// </summary>
        protected void AcceptConnection(IAsyncResult Asyn)
        {
            log.Debug("Trying to accept Connection");
            try
            {
                EndConnect(Asyn);
                stream = new NetworkStream(this, false);
                SetConnected(true);
                Thread thread = new Thread(new ThreadStart(WaitForData));
                thread.IsBackground = true;
                foreach (ISocketListener listener in listeners)
                {
                    listener.SocketConnected(this, true);
                }

                thread.Start();
            }
            catch (SocketException e)
            {
                log.Error("Problem accepting socket connection (" + e.ErrorCode + ") - " + e.Message);

            }
        }

        private static ILogger log = LoggerFactory.GetLogger("ReliableSocket");

        /// <summary>
        /// Every packet is one whole BMStream buffer (receiveBuffer's 1024 bytes), so each is read
        /// in full before it is parsed. A read error or the peer closing ends the loop and reports
        /// the socket disconnected.
        /// </summary>
        public override void WaitForData()
        {
            //Wait for data breaks on stream.Read(); 
            log.Warn("Reliable socket trying to Wait for data");
            try
            {
                try
                {
                    int iRx = 0;
                    try
                    {
                        // closing is checked before each read; a read that is already blocked ends
                        // only when it fails.
                        while (!closing)
                        {
                            try
                            {
                                // TCP keeps no message boundaries, so reads go on until the
                                // packet's whole buffer has arrived.
                                stream.ReadExactly(receiveBuffer, 0, receiveBuffer.Length);
                                // ReadExactly either fills the whole buffer or throws, so a
                                // successful pass always has the full length.
                                iRx = receiveBuffer.Length;
                            }
                            catch(Exception e)
                            {
                                // Any read failure is treated as a lost connection, including the
                                // peer closing before a block is complete, which throws
                                // EndOfStreamException.
                                iRx = 0;
                                log.Warn("Problem reading from NetworkStream ({0})", e.Message);
                            }

                            if (iRx > 0)
                            {
                                OnPacketReceived(GetPacketFromBuffer());
                            }
                            else
                            {
                                // Reports the disconnect to listeners and ends the thread.
                                SetConnected(false);
                                break;
                            }
                            // Pauses 1 ms between blocks.
                            Thread.Sleep(1);
                        }
                        log.Debug("Killing Reliable Read Thread");

                    }
                    catch (SocketException e)
                    {
                        log.Error("Problem reading from NetworkStream (" + e.ErrorCode + ") - " + e.Message);
                    }
                }
                catch (SocketException e)
                {
                    log.Error("Reliable Socket Receive error (" + e.ErrorCode + ") - " + e.Message);
                }
            }
            finally
            {
                log.Debug("Killing Reliable Read Thread");
            }
        }


        public override void SendOnSocket(Packet packet, BMAddress address)
        {
            // Sends stop once disposal begins. A socket that never connected (stream is null) or
            // whose connection dropped only logs the failure.
            if (!closing)
            {
                try
                {
                    byte[] temp = packet.ToStream().Buffer;
                    // The reader consumes 1024 bytes per packet, so the length of the buffer
                    // written here decides where the receiver splits packets.
                    stream.Write(temp, 0, temp.Length);
                }
                catch (SocketException e)
                {
                    log.Error("Problem Sending Data (" + e.ErrorCode + ") - " + e.Message);
                }
                catch (Exception e)
                {
                    log.Error("Problem Sending Data " + e.Message);
                }
            }
        }
    }
}
