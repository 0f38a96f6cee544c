/*
 * Describes a connected device: its connection state, its connection and socket, its channels and
 * its last-alive and connect times, plus active and visible flags, packets sent out through Send
 * and incoming packets handed to ProcessPacket. Because it extends BMExternalisable,
 * BMStream.WriteObject and ReadObject can serialise a device's fields.
 */
using System;
using UnityServer.Devices;
using UnityServer.IO;

namespace UnityServer {
	
	public interface BMDevice : IDisposable, BMExternalisable {
		
		ConnectionState GetConnectionState();
		
		void UpdateConnectionState(ConnectionState state);
		
		NetChannel GetChannel(int channel);
		
		void SetAlive(DateTime alive);
		
		DateTime GetAlive();
		
		DeviceType GetDeviceType();
		
		string GetDeviceName();
		
		string GetDeviceId();
		
		bool GetActive();
		
		void SetActive(bool active);
		
		void SetVisible(bool visible);
		
		bool GetVisible();
		
		INetConnection GetConnection();
		
		void SetConnection(INetConnection connection);
		
		void CreateChannels(BMAddress addresss);
		
		void Send(Packet packet);
		
		void ProcessPacket(Packet packet);
		
		BMAddress GetAddress();
		
		BMSocket GetSocket();
		
		void SetSocket(BMSocket socket);
		
		DateTime GetConnectionTime();
		
		void SetConnectionTime(DateTime conTime);
		
	}
}
