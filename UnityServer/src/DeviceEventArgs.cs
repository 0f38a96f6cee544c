using System;

namespace UnityServer {
	/// <summary>
	/// Base event args that allow the device to be passed with an event
	/// </summary>
	public class DeviceEventArgs : EventArgs {
		
		/// <summary>
		/// Read-only after construction; it is exposed through Device.
		/// </summary>
		private BMDevice device;
		
		public DeviceEventArgs(BMDevice device) {
			this.device = device;
		}
		
		public BMDevice Device {
			get { return device; }
		}
	}
}
