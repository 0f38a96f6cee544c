using System.Net;
using UnityServer;
using UnityServer.Devices;
using UnityServer.IO;
using UnityServer.Util;
using UnityServer.Util.Conversion;
using Xunit;

// The phone library's wire format and device store.
public class LibraryTests
{
	static BMAddress Phone = new BMAddress(IPAddress.Loopback, 9056, 9057);

	static Packet Make(PacketType type, int channel, object message)
	{
		Packet p = Packet.CreatePacket(type, message);
		p.DeviceType = DeviceType.iPhone;
		p.DeviceId = "phone1";
		p.DeviceName = "Phone";
		p.Channel = channel;
		return p;
	}

	// What a socket does: the packet's buffer, read back as an object.
	static Packet RoundTrip(Packet p)
	{
		Packet back = (Packet)new BMStream(p.ToStream().Buffer).ReadObject();
		Assert.Equal(p.PacketType, back.PacketType);
		Assert.Equal(DeviceType.iPhone, back.DeviceType);
		Assert.Equal("phone1", back.DeviceId);
		Assert.Equal("Phone", back.DeviceName);
		Assert.Equal(p.Channel, back.Channel);
		return back;
	}

	static void SameAddress(BMAddress a, BMAddress b)
	{
		Assert.Equal(a.address, b.address);
		Assert.Equal(a.unreliablePort, b.unreliablePort);
		Assert.Equal(a.reliablePort, b.reliablePort);
	}

	[Fact]
	public void HandshakePacketsReadBackWhatWasWritten()
	{
		var ping = (PingMessage)RoundTrip(Make(PacketType.PING, 0, new PingMessage("GAME_UID", Phone))).Message;
		Assert.Equal("GAME_UID", ping.UID);
		SameAddress(Phone, ping.deviceAddress);

		var ack = (AckPacket)RoundTrip(Make(PacketType.ACK, 0, new AckPacket(new UnityDevice("UnityDevice", "UnityPlayer7"), Phone))).Message;
		Assert.IsType<UnityDevice>(ack.device);
		Assert.Equal(DeviceType.Unity, ack.device.GetDeviceType());
		Assert.Equal("UnityPlayer7", ack.device.GetDeviceId());
		Assert.Equal("UnityDevice", ack.device.GetDeviceName());
		SameAddress(Phone, ack.address);

		// The game's reply to a connected device's ACK carries no message.
		Assert.Null(RoundTrip(Make(PacketType.DATA, 0, null)).Message);

		Packet keepAlive = Make(PacketType.KEEP_ALIVE, 0, Phone);
		keepAlive.RTT = 0.25;
		Packet back = RoundTrip(keepAlive);
		Assert.Equal(0.25, back.RTT);
		SameAddress(Phone, (BMAddress)back.Message);
	}

	[Fact]
	public void DataPacketsCarryAccelerationTouchesAndCalls()
	{
		var accel = (AccelerationState)RoundTrip(Make(PacketType.DATA, 1, new AccelerationState { x = 0.5, y = -0.25, z = -1 })).Message;
		Assert.Equal(new[] { 0.5, -0.25, -1 }, new[] { accel.x, accel.y, accel.z });

		var set = new TouchSet(new[] {
			new TouchState { touchID = 3, phase = TouchPhase.Ended, position = new Point(250, 10) },
			new TouchState { touchID = 4, phase = TouchPhase.Moved, position = new Point(12.5f, 300) } });
		TouchState[] touches = ((TouchSet)RoundTrip(Make(PacketType.DATA, 2, set)).Message).Touches;
		Assert.Equal(2, touches.Length);
		Assert.Equal((3, TouchPhase.Ended, 250f, 10f), (touches[0].touchID, touches[0].phase, touches[0].position.x, touches[0].position.y));
		Assert.Equal((4, TouchPhase.Moved, 12.5f, 300f), (touches[1].touchID, touches[1].phase, touches[1].position.x, touches[1].position.y));

		var call = (BMInvoke)RoundTrip(Make(PacketType.DATA, 3, new BMInvoke(-1, "vibrate"))).Message;
		Assert.Equal("vibrate", call.Method);
		Assert.Equal(-1, call.ID);
	}

	[Fact]
	public void EndianConverterKeepsItsByteOrder()
	{
		Assert.Equal(new byte[] { 1, 2, 3, 4 }, EndianBitConverter.Big.GetBytes(0x01020304));
		Assert.Equal(new byte[] { 4, 3, 2, 1 }, EndianBitConverter.Little.GetBytes(0x01020304));
		Assert.Equal(-2, EndianBitConverter.Big.ToInt16(new byte[] { 0xff, 0xfe }, 0));
		Assert.Equal(-1.5, EndianBitConverter.Little.ToDouble(System.BitConverter.GetBytes(-1.5), 0));
	}

	[Fact]
	public void DeviceStoreKeysDevicesByTypeAndId()
	{
		var store = new DeviceStore();
		var phone = new iPhone("Phone", "dev1");
		store.AddDevice(phone);
		store.AddDevice(new UnityDevice("UnityDevice", "dev1"));

		Assert.Same(phone, store.GetDevice(DeviceType.iPhone, "dev1"));
		Assert.IsType<UnityDevice>(store.GetDevice(DeviceType.Unity, "dev1"));
		Assert.Null(store.GetDevice(DeviceType.Android, "dev1"));
		Assert.Empty(store.GetDevicesOfType(DeviceType.Android));
		Assert.Equal(2, store.Size());

		// The same type and id twice, or no id at all, is refused.
		Assert.ThrowsAny<System.Exception>(() => store.AddDevice(new iPhone("Other", "dev1")));
		Assert.ThrowsAny<System.Exception>(() => store.AddDevice(new iPhone("Nameless", null)));

		store.RemoveDevice(phone);
		Assert.False(store.ContainsDevice(phone));
		Assert.True(store.ContainsDevice("dev1"));
		Assert.Equal(1, store.Size());
	}
}
