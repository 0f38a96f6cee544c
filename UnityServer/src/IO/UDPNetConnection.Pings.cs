using UnityServer.Devices;

namespace UnityServer.IO {
	public partial class UDPNetConnection {

		/// <summary>
		/// Ping timer: announces each device in pingList (the game's own device) through the
		/// broadcast socket with the UID and the address devices should answer to.
		/// </summary>
		public void SendPings(object stateInfo) {
			lock(deviceLock) {
				// Dispose drops the list under this lock; a tick already under way then has nothing to do.
				if (pingList == null) return;
				foreach (BMDevice device in pingList) {
					Packet ping = new Packet();

					ping.PacketType = PacketType.PING;
					ping.DeviceType = device.GetDeviceType();
					ping.Channel = 0;
					ping.DeviceId = device.GetDeviceId();
					ping.DeviceName = device.GetDeviceName();
					ping.Message = new PingMessage(ObtaNo.UID, deviceAddress);
					broadcastSocket.Send(ping, broadcastAddress);
				}
			}
		}
	}
}
