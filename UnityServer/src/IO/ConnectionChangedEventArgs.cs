/*
 * Event data carrying one ConnectionState, set at construction and exposed read-only.
 */
using System;

namespace UnityServer.IO
{
	public class ConnectionChangedEventArgs : EventArgs
	{
	
		private ConnectionState connectionState;
		
		public ConnectionChangedEventArgs (ConnectionState connectionState)
		{
			this.connectionState = connectionState;
		}
		
		public ConnectionState ConnectionState {
			get { return connectionState; }
		}
	}
}
