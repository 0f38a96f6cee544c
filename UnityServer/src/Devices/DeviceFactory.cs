using System;

namespace UnityServer.Devices
{
	/// <summary>
	/// Makes the device object for the device type a packet names.
	/// </summary>
	public class DeviceFactory : IDeviceFactory
	{
		private DeviceType deviceType;

		private DeviceFactory(DeviceType deviceType)
		{
			this.deviceType = deviceType;
		}

		/// <summary>
		/// The factory for iPhone, Android or Unity devices; null for any other type.
		/// </summary>
		public static IDeviceFactory GetFactory(DeviceType deviceType)
		{
			switch (deviceType) {
				case DeviceType.iPhone:
				case DeviceType.Android:
				case DeviceType.Unity:
					return new DeviceFactory(deviceType);
			}
			return null;
		}

		public BMDevice NewDevice(String name, String id)
		{
			switch (deviceType) {
				case DeviceType.iPhone:
					return new iPhone(name, id);
				case DeviceType.Android:
					return new Android(name, id);
				default:
					return new UnityDevice(name, id);
			}
		}
	}
}
