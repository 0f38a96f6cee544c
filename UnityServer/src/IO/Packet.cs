using System;

namespace UnityServer.IO
{
	/// <summary>
	/// One datagram of the protocol: the packet type, the device it concerns, its channel and the
	/// round-trip time the sender measured, then the message it carries (any registered
	/// BMExternalisable, or none). Received is stamped by the socket on arrival and Reliability by
	/// the channel that sends it; neither goes on the wire.
	/// </summary>
	public class Packet : BMExternalisable
	{
		public PacketType PacketType { get; set; }
		public DeviceType DeviceType { get; set; }
		public string DeviceId { get; set; }
		public string DeviceName { get; set; }
		public int Channel { get; set; }
		public object Message { get; set; }
		public DateTime Received { get; set; }
		/// <summary>
		/// Seconds, compared with ObtaNo.MAX_RTT.
		/// </summary>
		public double RTT { get; set; }
		public ConnectionReliability Reliability { get; set; }

		public Packet()
		{
			DeviceId = "";
			DeviceName = "";
		}

		public static Packet CreatePacket(PacketType packetType, object message)
		{
			Packet packet = new Packet();
			packet.PacketType = packetType;
			packet.Message = message;
			return packet;
		}

		/// <summary>
		/// The packet written as an object, so BMStream.ReadObject gives it back.
		/// </summary>
		public BMStream ToStream()
		{
			BMStream stream = new BMStream();
			stream.WriteObject(this);
			return stream;
		}

		public void WriteExternal(BMStream output)
		{
			output.WriteInt((int)PacketType);
			output.WriteInt((int)DeviceType);
			output.WriteUTF(DeviceId);
			output.WriteUTF(DeviceName);
			output.WriteInt(Channel);
			output.WriteDouble(RTT);
			// A flag first, because a packet may carry no message (the reply to an ACK).
			output.WriteBoolean(Message != null);
			if (Message != null) {
				output.WriteObject(Message);
			}
		}

		public void ReadExternal(BMStream input)
		{
			PacketType = (PacketType)input.ReadInt();
			DeviceType = (DeviceType)input.ReadInt();
			DeviceId = input.ReadUTF();
			DeviceName = input.ReadUTF();
			Channel = input.ReadInt();
			RTT = input.ReadDouble();
			Message = input.ReadBoolean() ? input.ReadObject() : null;
		}
	}
}
