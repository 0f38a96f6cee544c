using UnityServer.IO;

namespace UnityServer.Devices
{
	/// <summary>
	/// The touch channel: raises TouchReceived for each set of touches that arrives on it.
	/// </summary>
	public class TouchConnection : NetChannel {

		public event TouchReceivedEventHandler TouchReceived;

		public TouchConnection(int channel) : base(channel) {
			reliability = ConnectionReliability.UNRELIABLE;
			Connect();
		}

		public override void ReadPacket (Packet packet)
		{
			// Packets with any other message type are dropped, as on the acceleration channel.
			if (TouchReceived != null && packet.Message is TouchSet) {
				TouchReceived(this, new TouchChangedEventArgs((TouchSet)packet.Message));
			}
		}
	}
}
