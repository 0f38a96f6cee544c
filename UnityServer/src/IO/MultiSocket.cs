using System;
using System.Threading;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using UnityServer.Util.Logging;

namespace UnityServer.IO
{
    /// <summary>
    /// Implementation of the Socket class providing additional functionality
    /// supporting serializing objects to the network a stream.
	/// </summary>
	public class MultiSocket : BMSocket, ISocketListener
	{        
		private static ILogger log = LoggerFactory.GetLogger("MultiSocket");

		protected Thread thread;
		protected Dictionary<ConnectionReliability, BMSocket> sockets = new Dictionary<ConnectionReliability, BMSocket>();

		protected ArrayList listeners = new ArrayList();

		public static int mid=0;

		/// <summary>
		/// Generic constructor for building a BMSocket from the appropriate reliability.
		/// </summary>
		public MultiSocket(){
			CreateSockets();
		}

		/// <summary>
		/// Adds a listener who gets events about device notifications and connection changes.
		/// </summary>
		/// <param name="listener">the interested listener</param>
		public void AddListener(ISocketListener listener){
			lock (listeners.SyncRoot){
				listeners.Add(listener);
			}
		}

		/// <summary>
		/// Removes the specified listener.
		/// </summary>
		/// <param name="listener">the listener to remove.</param>
		public void RemoveListener(ISocketListener listener){
			lock (listeners.SyncRoot){
				listeners.Remove(listener);
			}
		}

		/// <summary>
		/// The parent delegate for a packet received on a subordinate socket.
		/// </summary>
		/// <param name="packet">the received packet</param>
		public void ProcessPacket(Packet packet)
		{
			lock (listeners.SyncRoot)
			{
				foreach (ISocketListener listener in listeners)
				{
					listener.ProcessPacket (packet);
				}
			}
		}

		/// <summary>
		/// Processes a failure in a subordinate socket.
		/// </summary>
		/// <param name="e">the error describing the failure</param>
		public virtual void SocketFailed(BMSocketException e){
				
		}

		protected void CreateSockets(){
			// always create the unreliable socket.
			sockets.Add(ConnectionReliability.UNRELIABLE, CreateUnreliableSocket());
		}

		protected BMSocket CreateUnreliableSocket(){
			return RegisterEventListeners (new UnreliableSocket());
		}

		protected BMSocket CreateReliableSocket(){
			return RegisterEventListeners (new ReliableSocket());
		}

		protected BMSocket RegisterEventListeners(BMSocket socket){
			// Registers this object as a listener so events from the inner sockets reach this
			// object's listeners.
			socket.AddListener(this);
			return socket;
		}

		public void ConnectSocket(BMAddress address)
		{
			foreach (BMSocket socket in sockets.Values)
			{
				socket.ConnectSocket(address);
			}
		}

		public void BindSocket(BMAddress address)
		{
			log.Debug("Binding Multisocket");
			foreach (BMSocket socket in sockets.Values){
				socket.BindSocket(address);
            }
        }

		public void WaitForData(){
        
		}

		public void BeginWaitingForData()
		{
			sockets [ConnectionReliability.UNRELIABLE].BeginWaitingForData ();
		}

		public void Send(Packet packet, BMAddress address)
		{
			BMSocket socket = null;
			// A packet whose reliability has no socket is dropped without any error.
			if (sockets.TryGetValue(packet.Reliability, out socket))
			{
				socket.Send (packet, address);
			}
		}

		public void Dispose()
		{
			try
			{
			}
			catch {
				// do nothing
			}
			foreach (BMSocket socket in sockets.Values)
			{
				socket.Dispose();
			}
		}

		public Boolean GetConnected(){
            // Connected only if every inner socket is connected.
            bool connected = true;
			foreach (BMSocket socket in sockets.Values){
                if (socket.GetConnected() == false)
                {
                    connected = false;
                    break;
                }
			}
			return connected;
		}

		public void SocketConnected(BMSocket socket, bool connected){
			lock (listeners.SyncRoot){
				foreach(ISocketListener listener in listeners){
					// Passes this object instead of the inner socket, so listeners see the
					// combined socket as the source.
					listener.SocketConnected(this, connected);
				}
			}
		}
	}
}
