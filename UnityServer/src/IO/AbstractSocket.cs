/*
 * Base for sockets that move Packets through two queues drained by timers. Callers enqueue
 * outgoing packets with Send, and a timer thread hands each one to the subclass's SendOnSocket.
 * Subclass receive loops fill receiveBuffer; GetPacketFromBuffer parses it, OnPacketReceived
 * queues the result, and a second timer delivers it to each registered listener's ProcessPacket.
 * Connection changes reach listeners through SetConnected, and stream parse failures reach them
 * through SocketFailed.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Collections;
using UnityServer.Util.Logging;
using System.Collections.Generic;

namespace UnityServer.IO
{
    /// <summary>
    /// Pairs an outgoing packet with its destination so the send queue can hold both until the
    /// timer sends them.
    /// </summary>
    public class AddressedPacket
    {
        public Packet Packet;
        public BMAddress Address;
        public AddressedPacket(Packet packet, BMAddress address)
        {
            Packet = packet;
            Address = address;
        }
    }

    public abstract class AbstractSocket : System.Net.Sockets.Socket, BMSocket
    {
        public abstract void WaitForData();
        public abstract void BindSocket(BMAddress address);

        public abstract void ConnectSocket(BMAddress address);

        public abstract void SendOnSocket(Packet packet, BMAddress address);

        protected ArrayList listeners = new ArrayList();
        /// <summary>
        /// Each receive fills this buffer and GetPacketFromBuffer parses all 1024 bytes of it, so a
        /// serialized packet must fit within this size.
        /// </summary>
        protected byte[] receiveBuffer = new byte[1024];

        // connection status flags
        protected bool connected = false;
        /// <summary>
        /// Volatile so that receive loops on their own threads see Dispose's write without taking a
        /// lock.
        /// </summary>
        protected volatile bool closing = false;

        public AbstractSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
			: base(addressFamily, socketType, protocolType)
        {
			// Init is virtual and runs here, before any subclass constructor body, so an override
			// must not depend on state that a subclass constructor sets.
			SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            Init();
        }

        /// <summary>
        /// Producers and the timer callbacks that drain these queues all lock on the queue object
        /// itself.
        /// </summary>
        protected Queue<Packet> receiveQueue = new Queue<Packet>();
        protected Queue<AddressedPacket> sendQueue = new Queue<AddressedPacket>();
        protected Timer receiveQueueReader;
        protected Timer sendQueueReader;
        public const int readTimeout = 10000;

        public virtual void BeginWaitingForData()
        {
        }

        /// <summary>
        /// Adds a listener who gets events about device notifications and connection changes.
        /// </summary>
        /// <param name="listener">the interested listener</param>
        public void AddListener(ISocketListener listener)
        {
            lock (listeners.SyncRoot)
            {
                listeners.Add(listener);
            }
        }

        /// <summary>
        /// Removes the specified listener.
        /// </summary>
        /// <param name="listener">the listener to remove.</param>
        public void RemoveListener(ISocketListener listener)
        {
            if (listeners != null)
            {
                lock (listeners.SyncRoot)
                {
                    if (listeners.Contains(listener))
                    {
                        listeners.Remove(listener);
                    }
                }
            }
        }

        protected virtual void Init()
        {
            // SendTimeout is in milliseconds, so a blocking send waits at most 5 ms. Turning
            // Linger off lets Close return without waiting for unsent data.
            SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 5);

            // do not linger connections
            SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, new LingerOption(false, 0));

            // The timers start inside the constructor chain, so queue draining begins before the
            // socket is bound or connected.
            StartQueueReaders();
        }

        protected virtual void StartQueueReaders()
        {
            // Each timer fires first after one period and then once every period, on thread-pool
            // threads; the periods come from ObtaNo.
            receiveQueueReader = new Timer(new TimerCallback(ReadReceiveQueue), null, ObtaNo.READ_RECEIVE_QUEUE_RATE, ObtaNo.READ_RECEIVE_QUEUE_RATE);
            sendQueueReader = new Timer(new TimerCallback(ReadSendQueue), null, ObtaNo.READ_SEND_QUEUE_RATE, ObtaNo.READ_SEND_QUEUE_RATE);
        }

        protected virtual void OnDataSent(IAsyncResult Asyn)
        {

        }

        public void Send(Packet packet, BMAddress address)
        {
            // Only queues the packet. Nothing is written until the send timer next fires, so a
            // packet sent just before Dispose may be cleared without being sent.
            lock (sendQueue)
            {
                if (sendQueue != null)
                {
                    sendQueue.Enqueue(new AddressedPacket(packet, address));
                }
            }
        }

        protected virtual void ReadSendQueue(object data)
        {
            AddressedPacket packet;

            // The lock is held for the whole drain, so callers of Send wait while SendOnSocket
            // runs. Packets queued from another thread during a drain wait for the next tick.
            lock (sendQueue)
            {
                if (sendQueue.Count > 0)
                {
                    packet = null;

                    while (sendQueue.Count > 0)
                    {
                        packet = sendQueue.Dequeue();

                        if (packet != null)
                        {
                            SendOnSocket(packet.Packet, packet.Address);
                        }
                    }
                }
            }
        }

        public static ILogger log = LoggerFactory.GetLogger("AbstractSocket");

        protected virtual void PacketReceived(Packet packet)
        {
            // Distribute the packet to all that want it
            lock (listeners.SyncRoot)
            {
                // Listeners are called in registration order while the list is locked, so a slow
                // ProcessPacket delays the listeners after it and blocks AddListener or
                // RemoveListener on other threads.
                foreach (ISocketListener listener in listeners)
                {
                    listener.ProcessPacket(packet);
                }
            }
        }

        /// <summary>
        /// The closing flag is set first so receive loops stop before the timers and queues go
        /// away. The listener list and the queues are emptied under their locks, so a timer
        /// callback still running delivers to no one.
        /// </summary>
        public virtual void Dispose()
        {
            closing = true;

            if (listeners != null)
            {
                lock (listeners.SyncRoot)
                {
                    listeners.Clear();
                }
            }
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



            // Shutdown is attempted only on a connected socket; a failure is printed and Close
            // still runs.
            if (Connected == true)
            {
                try
                {
                    Shutdown(System.Net.Sockets.SocketShutdown.Both);
                }
                catch (SocketException e)
                {
                    System.Console.WriteLine("Exception shutting down socket: " + this
                        + " " + e.Message);
                }
            }
            else
            {
                System.Console.WriteLine("Not calling Shutdown() - Socket was not connected");
            }
            base.Close();
        }

        protected virtual Packet GetPacketFromBuffer()
        {
            DateTime timeRec = DateTime.Now;

            byte[] tempDat = new byte[1024];
            // The copy keeps this parse independent of the next receive, which overwrites
            // receiveBuffer.
            Array.Copy(receiveBuffer, tempDat, receiveBuffer.Length);

            // now create a packet
            try
            {
                BMStream fs = new BMStream(tempDat);
                // ReadObject must yield a Packet. Any other type fails the cast and falls to the
                // general catch, which logs and returns null.
                Packet packet = (Packet)fs.ReadObject();

                packet.Received = timeRec;

                return packet;
            }
            catch (BMStreamException e)
            {
                log.Error("Failed stream");
                // Only stream-format errors reach listeners, as SOCKET_PARSE_ERROR with no
                // SocketException attached.
                lock (listeners.SyncRoot)
                {
                    foreach (ISocketListener listener in listeners)
                    {
                        listener.SocketFailed(new BMSocketException(BMSocketException.SOCKET_PARSE_ERROR, e.Message, null));
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                log.Error("Problem reading packet from stream \n{0}", e.Message);
                return null;
            }
        }

        protected virtual void OnPacketReceived(Packet packet)
        {
            lock (receiveQueue)
            {
                // A null packet from a failed parse is dropped here, so the receive timer never
                // sees it.
                if (receiveQueue != null && packet != null)
                {
                    receiveQueue.Enqueue(packet);
                }
            }
        }

        protected virtual void ReadReceiveQueue(object data)
        {
            Packet packet;

            // Delivery happens under the queue lock, so a receive loop's OnPacketReceived waits
            // while the listeners process the batch.
            lock (receiveQueue)
            {
                if (receiveQueue.Count > 0)
                {
                    packet = null;

                    while (receiveQueue.Count > 0)
                    {
                        packet = receiveQueue.Dequeue();

                        if (packet != null)
                        {
                            PacketReceived(packet);
                        }
                    }
                }
            }
        }


        public bool GetConnected()
        {
            return connected;
        }

        protected void SetConnected(bool connected)
        {
            // The flag is stored before notification, so a listener that calls GetConnected sees
            // the new value.
            this.connected = connected;
            SocketConnected(this.connected);
        }


        protected virtual void SocketConnected(bool connected)
        {
            lock (listeners.SyncRoot)
            {
                foreach (ISocketListener listener in listeners)
                {
                    listener.SocketConnected(this, connected);
                }
            }
        }
    }
}
