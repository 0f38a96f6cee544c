/*
 * Disposable device collection with lookups by id, by type and id, or by socket, plus membership
 * tests, clearing, counting and listing.
 */
using System;
using System.Collections.Generic;
using UnityServer.IO;

namespace UnityServer.Devices
{
	public interface IDeviceStore : IDisposable {
		void AddDevice(BMDevice device);
		void RemoveDevice(BMDevice device);
		BMDevice GetDevice(String id);
		BMDevice GetDevice(DeviceType type, String id);
		BMDevice[] GetDevicesOfType(DeviceType type);
		BMDevice GetDeviceBySocket(BMSocket socket);
		bool ContainsDevice(BMDevice device);
		bool ContainsDevice(string id);
		void Clear();
		int Size();
		List<BMDevice> ToList();
	}
}
