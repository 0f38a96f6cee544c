/*
 * Keeps every connected device in a two-level table: the outer Hashtable maps a DeviceType to an
 * inner Hashtable, which maps a device id to its BMDevice. Each public operation locks the outer
 * table's SyncRoot, so the check-then-insert in AddDevice and the scans across both levels run as
 * one step against other callers. GetInstance hands out one shared store, and Clear disposes the
 * devices and drops that shared reference. Lookups by device use its type bucket directly, while
 * lookups by id or socket walk every bucket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityServer.IO;
using UnityServer.Util.Logging;

namespace UnityServer.Devices
{
    public class DeviceStore : IDeviceStore, IDisposable
    {
        /// <summary>
        /// Outer table keyed by DeviceType. Each value is a synchronized Hashtable of id to
        /// BMDevice, created by the first AddDevice for that type.
        /// </summary>
        protected Hashtable devices = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Shared store returned by GetInstance. It is built on the first call and set back to null
        /// by Clear.
        /// </summary>
        private static IDeviceStore instance;

		private static ILogger log = LoggerFactory.GetLogger("DeviceStore");
		
        public static IDeviceStore GetInstance()
        {
            // Reuses the remembered instance when one is set, otherwise creates one and stores it.
            // Repeated calls therefore return the same object until Clear resets it.
            IDeviceStore store = (instance == null) ? new DeviceStore() : instance;
            instance = store;
            return store;
        }

        /// <summary>
        /// This method will call <seealso cref="BMDevice.Dispose()"/> on each
        /// device connected to the UnityServer then clear the DeviceStore.
        /// </summary>
        public void Dispose()
        {
            IDictionaryEnumerator typeIt;
            // The Synchronized wrapper does not cover enumeration, so the whole walk holds
            // SyncRoot. The wrapper's own calls take the same monitor, which is reentrant.
            lock (devices.SyncRoot)
            {
                typeIt = devices.GetEnumerator();
                UnityEngine.Debug.Log("got an typeenum: " + typeIt);
                while (typeIt.MoveNext())
                {
                    Hashtable map = (Hashtable) typeIt.Value;
                    UnityEngine.Debug.Log("got a device:" + map);
                    IDictionaryEnumerator deviceIt = map.GetEnumerator();
                    UnityEngine.Debug.Log("got an devieenum:" + deviceIt);
                    while (deviceIt.MoveNext())
                    {
                        BMDevice device = (BMDevice)deviceIt.Value;
                        // Null entries are skipped. Every other device is disposed before its
                        // bucket is emptied.
                        if (device != null) device.Dispose();
                    }
                    map.Clear();
                }

                // Once every bucket is emptied, the type keys are removed too, leaving the table
                // empty but still in place.
                devices.Clear();
            }
        }

        public void AddDevice(BMDevice device)
        {
            // The id is the key inside the type bucket, and Hashtable keys cannot be null, so a
            // device without an id is refused here.
            if (device.GetDeviceId() == null)
            {
                throw new Exception("Trying to add a device to the DeviceStore without a valid id");
            }

            lock (devices.SyncRoot)
            {
                DeviceType type = device.GetDeviceType();
                // The first device of a given type creates that type's bucket.
                if (!devices.ContainsKey(type))
                {
                    devices.Add(type, Hashtable.Synchronized(new Hashtable()));
                }

                Hashtable deviceMap = (Hashtable) devices[type];

                // A duplicate id is only logged here. The Add below then throws ArgumentException
                // from Hashtable, so the device already stored stays in place.
                if (deviceMap.Contains(device.GetDeviceId()) == true)
                {
                    log.Warn("Trying to add a device to the DeviceStore that's already in there!");
                }
                deviceMap.Add(device.GetDeviceId(), device);
            }
        }

        public void RemoveDevice(BMDevice device)
        {
            lock (devices.SyncRoot)
            {
                DeviceType type = device.GetDeviceType();
                // An unknown type or id leaves the store unchanged. A bucket emptied by removals
                // stays in the outer table with Count 0.
                if (devices.ContainsKey(type))
                {
                    Hashtable deviceMap = (Hashtable) devices[type];
                    deviceMap.Remove(device.GetDeviceId());
                }
            }
        }

        public bool ContainsDevice(BMDevice device)
        {
            lock (devices.SyncRoot)
            {
                // Looks only in the device's own type bucket, keyed by its id, so the same id
                // stored under another type is not found.
                if (!devices.ContainsKey(device.GetDeviceType()))
                {
                    return false;
                }

                Hashtable deviceMap = (Hashtable) devices[device.GetDeviceType()];
                return deviceMap.ContainsKey(device.GetDeviceId());
            }
        }

        public bool ContainsDevice(string id)
        {
            lock (devices.SyncRoot)
            {
                // Unlike the overload above, this one searches every bucket and compares each
                // stored device's id. Its cost grows with the total number of devices.
                IDictionaryEnumerator typeIt = devices.GetEnumerator();
                while (typeIt.MoveNext())
                {
                    Hashtable deviceMap = (Hashtable) typeIt.Value;
                    IDictionaryEnumerator deviceIt = deviceMap.GetEnumerator();
                    while (deviceIt.MoveNext())
                    {
                        BMDevice device = (BMDevice)deviceIt.Value;
                        if (device.GetDeviceId() == id)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public BMDevice GetDevice(DeviceType type, string id)
        {
            lock (devices.SyncRoot)
            {
                // Compares the ids of the values in the type bucket rather than indexing by key.
                // Returns null when the type has no bucket or no id matches.
                if (devices.ContainsKey(type))
                {
                    Hashtable deviceMap = (Hashtable) devices[type];
                    IDictionaryEnumerator deviceIt = deviceMap.GetEnumerator();

                    while (deviceIt.MoveNext())
                    {
                        var device = (BMDevice) deviceIt.Value;
                        if (device.GetDeviceId() == id)
                        {
                            return device;
                        }
                    }
                }
                return null;
            }
        }

        public BMDevice GetDevice(string id)
        {
            lock (devices.SyncRoot)
            {
                // Returns the first match across all types. Hashtable order is not defined, so if
                // one id is stored under two types, either device may be returned.
                IDictionaryEnumerator typeIt = devices.GetEnumerator();

                while (typeIt.MoveNext())
                {
                    var deviceMap = (Hashtable) typeIt.Value;
                    IDictionaryEnumerator deviceIt = deviceMap.GetEnumerator();

                    while (deviceIt.MoveNext())
                    {
                        var device = (BMDevice) deviceIt.Value;
                        if (device.GetDeviceId() == id)
                        {
                            return device;
                        }
                    }
                }
                return null;
            }
        }

        public BMDevice[] GetDevicesOfType(DeviceType type)
        {
            lock (devices.SyncRoot)
            {
                if (devices.ContainsKey(type))
                {
                    // The array is sized from the bucket's count and filled under the lock, giving
                    // the caller a snapshot; for example, three stored devices of the type give a
                    // length-3 array. An unknown type yields an empty array, not null.
                    var toReturn = new BMDevice[((Hashtable) devices[type]).Count];
                    var map = (Hashtable) devices[type];
                    IDictionaryEnumerator it = map.GetEnumerator();
                    var i = 0;
                    while (it.MoveNext())
                    {
                        toReturn[i] = (BMDevice)it.Value;
                        i++;
                    }
                    return toReturn;
                }
                return new BMDevice[0];
            }
        }

        public BMDevice GetDeviceBySocket(BMSocket socket)
        {
            lock (devices.SyncRoot)
            {
                IDictionaryEnumerator typeIt = devices.GetEnumerator();
                while (typeIt.MoveNext())
                {
                    var deviceMap = (Hashtable) typeIt.Value;
                    IDictionaryEnumerator deviceIt = deviceMap.GetEnumerator();
                    while (deviceIt.MoveNext())
                    {
                        var device = (BMDevice) deviceIt.Value;
                        // Matches with the == operator on BMSocket. Returns null when no stored
                        // device uses this socket.
                        if (device.GetSocket() == socket)
                        {
                            return device;
                        }
                    }
                }
                return null;
            }
        }

        public List<BMDevice> ToList()
        {
            lock (devices.SyncRoot)
            {
                // Flattens all buckets into a new list whose order follows Hashtable enumeration
                // and is not defined.
                var list = new List<BMDevice>();
                IDictionaryEnumerator it = devices.GetEnumerator();
                while (it.MoveNext())
                {
                    var deviceMap = (Hashtable) it.Value;
                    IDictionaryEnumerator it2 = deviceMap.GetEnumerator();
                    while (it2.MoveNext())
                    {
                        list.Add((BMDevice) it2.Value);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// This method is called to clear all the data from the DeviceStore.
        /// </summary>
        public void Clear()
        {
            lock (devices.SyncRoot)
            {
                // Every device in every bucket is disposed before the buckets and the outer table
                // are emptied.
                foreach (Hashtable map in devices.Values)
                {
                    IDictionaryEnumerator it = map.GetEnumerator();
                    while (it.MoveNext())
                    {
                        var device = (BMDevice) it.Value;
                        device.Dispose();
                    }

                    map.Clear();
                }

                devices.Clear();

                // Drops the table and the shared instance, so the next GetInstance call creates a
                // new store.
                devices = null;
                instance = null;
            }
        }

        public int Size()
        {
            lock (devices.SyncRoot)
            {
                var size = 0;
                // Sums the counts of all type buckets; for example, two devices of one type and
                // one of another give 3. Empty buckets add 0.
                foreach (Hashtable map in devices.Values)
                {
                    size += map.Count;
                }
                return size;
            }
        }
    }
}
