/*
 * Creates a BMDevice from a given name and id.
 */
using System;

namespace UnityServer.Devices
{
	public interface IDeviceFactory {
		BMDevice NewDevice(String name, String id);
	}
}
