/*
 * Device whose type is set to Unity by Init, after the AbstractDevice base constructor has run.
 */
using System;
using UnityServer.IO;
using UnityServer.Util.Logging;

namespace UnityServer.Devices
{
	public class UnityDevice : AbstractDevice
	{
		public UnityDevice ()
			: base ("defUnityD", "id0")
		{
			Init ();
		}
		
		public UnityDevice (String deviceName, String deviceId)
			: base (deviceName, deviceId)
		{
			Init ();
		}
		
		
		
		/// <summary>
		/// Virtual and called from both constructors, so a subclass can override it.
		/// </summary>
		protected virtual void Init ()
		{
			deviceType = DeviceType.Unity;
		}

	}
}
