/*
 * Turns packets on one numbered network channel into acceleration events. The constructor sets the
 * channel to unreliable delivery before connecting. Each incoming packet whose message is an
 * AccelerationState is passed to AccelerationReceived subscribers.
 */
using UnityServer.IO;
using UnityServer.Util.Logging;

namespace UnityServer.Devices
{
	public class AccelerationChannel : NetChannel {

        private static ILogger log = LoggerFactory.GetLogger("AccelerationChannel");

        public event AccelerationReceivedEventHandler AccelerationReceived;
		
		public AccelerationChannel(int channel) : base(channel) {
			// Reliability is assigned before Connect so that the connection is opened with this
			// setting.
			reliability = ConnectionReliability.UNRELIABLE;
			Connect();
		}
		
		public override void ReadPacket (Packet packet)
		{
            // Packets are dropped if no handler is subscribed or if the message is of another
            // type.
            if (AccelerationReceived != null && packet.Message is AccelerationState)	{
                AccelerationState accel = (AccelerationState)packet.Message;
                AccelerationReceived(this, new AccelerationChangedEventArgs(accel));
			}
		}
	}
}
