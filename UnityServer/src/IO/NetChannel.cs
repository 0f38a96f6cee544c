namespace UnityServer.IO
{
	/// <summary>
	/// One numbered stream of a device (acceleration, touches, messages). Packets sent on it are
	/// stamped with its number, its reliability and its device, and go out through that device;
	/// packets the device receives for its number are handed to ReadPacket.
	/// </summary>
	public abstract class NetChannel
	{
		private int channel;
		private BMDevice device;
		protected ConnectionReliability reliability = ConnectionReliability.UNRELIABLE;
		/// <summary>
		/// Follows the device: AbstractDevice.UpdateConnectionState sets it on every channel.
		/// </summary>
		public ConnectionState connectionState = ConnectionState.NOT_CONNECTED;

		public NetChannel(int channel)
		{
			this.channel = channel;
		}

		public abstract void ReadPacket(Packet packet);

		/// <summary>
		/// A channel rides on its device's datagrams and has no handshake of its own, so
		/// connecting just marks it connected.
		/// </summary>
		public void Connect()
		{
			connectionState = ConnectionState.CONNECTED;
		}

		public void SendPacket(Packet packet)
		{
			packet.Channel = channel;
			packet.Reliability = reliability;
			packet.DeviceType = device.GetDeviceType();
			packet.DeviceId = device.GetDeviceId();
			packet.DeviceName = device.GetDeviceName();
			device.Send(packet);
		}

		/// <summary>
		/// Called by the device with a packet for this channel's number.
		/// </summary>
		public void ReadRawPacket(Packet packet, BMDevice device)
		{
			ReadPacket(packet);
		}

		public void Dispose()
		{
			connectionState = ConnectionState.DISCONNECTED;
			device = null;
		}

		public int Channel {
			get { return channel; }
		}

		public BMDevice Device {
			get { return device; }
			set { device = value; }
		}

		public ConnectionState ConnectionState {
			get { return connectionState; }
		}
	}
}
