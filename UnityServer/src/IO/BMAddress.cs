using System.Net;

namespace UnityServer.IO
{
	/// <summary>
	/// Where a device or the game listens: an IP address with an unreliable (UDP) and a reliable
	/// (TCP) port.
	/// </summary>
	public class BMAddress : BMExternalisable
	{
		public IPAddress address;
		public int unreliablePort;
		public int reliablePort;

		public BMAddress()
		{
		}

		public BMAddress(IPAddress address, int unreliablePort, int reliablePort)
		{
			this.address = address;
			this.unreliablePort = unreliablePort;
			this.reliablePort = reliablePort;
		}

		public IPEndPoint UnreliableEndPoint {
			get { return new IPEndPoint(address, unreliablePort); }
		}

		public IPEndPoint ReliableEndPoint {
			get { return new IPEndPoint(address, reliablePort); }
		}

		/// <summary>
		/// The address as text, then the unreliable and the reliable port.
		/// </summary>
		public void WriteExternal(BMStream output)
		{
			output.WriteUTF(address.ToString());
			output.WriteInt(unreliablePort);
			output.WriteInt(reliablePort);
		}

		public void ReadExternal(BMStream input)
		{
			address = IPAddress.Parse(input.ReadUTF());
			unreliablePort = input.ReadInt();
			reliablePort = input.ReadInt();
		}

		public override string ToString()
		{
			return address + ":" + unreliablePort + "/" + reliablePort;
		}
	}
}
