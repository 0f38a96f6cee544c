/*
 * Tests the phone library's UDP game connection against a fake phone built from the library's own
 * sockets on loopback. The test class's constructor points broadcasts at loopback, opens the
 * game's connection and connects a Unity player device, and Dispose closes it again. TestPhone
 * answers every ACK with one of its own and queues every packet it receives. Tests poll those
 * queues, and the queue of device state changes, through WaitFor with a timeout. Connect runs the
 * handshake in order: the phone pings, the device turns AVAILABLE, ConnectDevice is called, and
 * the device turns CONNECTED.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using UnityServer;
using UnityServer.Devices;
using UnityServer.IO;
using UnityServer.Util;
using Xunit;

// The game's connection binds its fixed ports (9051, 9054) and a phone hears its pings on 9050:
// tests that open them run alone, one after another.
[CollectionDefinition("PhoneConnection", DisableParallelization = true)]
public class PhoneConnectionCollection { }

// The phone's side, built from the library's own classes, on loopback: answers the game's ACK
// and keeps every packet the game sends it.
class TestPhone : ISocketListener, IDisposable
{
	/// <summary>
	/// The phone's own address: its given port and the port after it. Make also uses the port in
	/// the device id.
	/// </summary>
	public readonly BMAddress Address;
	readonly BMAddress game = new BMAddress(IPAddress.Loopback, 9054, 9055);
	readonly List<UnreliableSocket> sockets = new List<UnreliableSocket>();
	/// <summary>
	/// Filled on the sockets' receive callbacks and read on the test thread, so it has to be a
	/// concurrent queue.
	/// </summary>
	readonly ConcurrentQueue<Packet> received = new ConcurrentQueue<Packet>();
	/// <summary>
	/// Each SocketConnected report, in arrival order; the reliable socket test waits for a false
	/// here.
	/// </summary>
	public readonly ConcurrentQueue<bool> Connections = new ConcurrentQueue<bool>();

	public TestPhone(int port, bool hearPings = false)
	{
		Address = new BMAddress(IPAddress.Loopback, port, port + 1);
		Listen(port);
		// The game's pings reach port 9050 here only because the test constructor sets the
		// broadcast address to loopback.
		if (hearPings) Listen(9050);
	}

	/// <summary>
	/// The first socket added is the one on the phone's own port, and Send and SendCut both use it
	/// as sockets[0].
	/// </summary>
	void Listen(int port)
	{
		var socket = new UnreliableSocket();
		socket.BindSocket(new BMAddress(IPAddress.Loopback, port, port + 1));
		socket.AddListener(this);
		socket.BeginWaitingForData();
		sockets.Add(socket);
	}

	public Packet Make(PacketType type, int channel, object message, double rtt = 0)
	{
		Packet p = Packet.CreatePacket(type, message);
		p.DeviceType = DeviceType.iPhone;
		// For example, port 9071 gives "phone9071", so each TestPhone shows up as a separate
		// device.
		p.DeviceId = "phone" + Address.unreliablePort;
		p.DeviceName = "Test phone";
		p.Channel = channel;
		p.RTT = rtt;
		return p;
	}

	public void Send(PacketType type, int channel, object message, double rtt = 0, int port = 9054)
	{
		// The default port 9054 is the game's data port; Ping sends to 9051 instead.
		sockets[0].Send(Make(type, channel, message, rtt), new BMAddress(IPAddress.Loopback, port, port + 1));
	}

	// A packet's frame with everything after its first bytes blank, straight to the game.
	public void SendCut(Packet p, int bytes)
	{
		byte[] frame = p.ToStream().Buffer;
		// The frame keeps its full length, so the game receives a packet of normal size whose
		// trailing bytes are all zero.
		Array.Clear(frame, bytes, frame.Length - bytes);
		sockets[0].SendTo(frame, new IPEndPoint(IPAddress.Loopback, 9054));
	}

	// Its own PING, to the game's broadcast port.
	public void Ping() { Send(PacketType.PING, 0, new PingMessage(ObtaNo.UID, Address), port: 9051); }

	public Packet[] Received => received.ToArray();

	public Packet Next(Func<Packet, bool> match, string what)
	{
		// Matches against the whole queue without removing anything, so a later call with the same
		// predicate finds the same packet again.
		return LibraryConnectionTests.WaitFor(() => received.FirstOrDefault(match), what);
	}

	public void ProcessPacket(Packet packet)
	{
		// The reply gives the game's own device name and id back together with the phone's
		// address.
		if (packet.PacketType == PacketType.ACK) {
			var gameDevice = new UnityDevice(packet.DeviceName, packet.DeviceId);
			Send(PacketType.ACK, 0, new AckPacket(gameDevice, Address));
		}
		// Every packet is queued, the ACKs included.
		received.Enqueue(packet);
	}

	public void SocketConnected(BMSocket socket, bool connected) { Connections.Enqueue(connected); }
	public void SocketFailed(BMSocketException e) { }

	public void Dispose() { foreach (var s in sockets) s.Dispose(); }
}

[Collection("PhoneConnection")]
public class LibraryConnectionTests : IDisposable
{
	readonly UDPNetConnection game;
	readonly ConcurrentQueue<(BMDevice device, ConnectionState to)> changes = new ConcurrentQueue<(BMDevice, ConnectionState)>();
	readonly ConcurrentQueue<bool> floods = new ConcurrentQueue<bool>();
	/// <summary>
	/// Saved because one test lowers this static timer; Dispose restores it so the tests that run
	/// later see the first value.
	/// </summary>
	readonly int floodDuration = ObtaNo.FLOOD_TIMER_DURATION;

	public LibraryConnectionTests()
	{
		ObtaNo.BROADCAST_ADDRESS = IPAddress.Loopback;
		game = new UDPNetConnection();
		game.DeviceStateChange += (c, d, from, to) => changes.Enqueue((d, to));
		game.FloodWarning += f => floods.Enqueue(f);
		Assert.True(game.EstablishConnection());
		game.ConnectDevice(new UnityDevice("UnityDevice", "UnityPlayer1"));
	}

	public void Dispose()
	{
		game.Dispose();
		ObtaNo.FLOOD_TIMER_DURATION = floodDuration;
	}

	/// <summary>
	/// Probes every 10 ms until the result is non-null or the time runs out. T must be a class, so
	/// callers turn a bool condition into "" or null.
	/// </summary>
	public static T WaitFor<T>(Func<T> probe, string what, int ms = 4000) where T : class
	{
		var clock = Stopwatch.StartNew();
		for (T v = probe(); clock.ElapsedMilliseconds < ms; v = probe()) {
			if (v != null) return v;
			Thread.Sleep(10);
		}
		throw new Xunit.Sdk.XunitException("timed out waiting for " + what);
	}

	BMDevice Changed(ConnectionState to, int ms = 4000)
	{
		// Returns the first change to that state anywhere in the queue, not only the latest one.
		return WaitFor(() => changes.Where(c => c.to == to).Select(c => c.device).FirstOrDefault(), to.ToString(), ms);
	}

	// The phone pings, the player picks it, the ACK handshake runs.
	iPhone Connect(TestPhone phone)
	{
		phone.Ping();
		var device = (iPhone)Changed(ConnectionState.AVAILABLE);
		game.ConnectDevice(device);
		Assert.Same(device, Changed(ConnectionState.CONNECTED));
		return device;
	}

	[Fact]
	public void PhoneConnectsThenDrivesAndHearsTheGame()
	{
		using var phone = new TestPhone(9071, hearPings: true);
		var ping = (PingMessage)phone.Next(p => p.PacketType == PacketType.PING, "the game's ping").Message;
		Assert.Equal(ObtaNo.UID, ping.UID);
		// The ping announces the game's data port, which is where Send delivers by default.
		Assert.Equal(9054, ping.deviceAddress.unreliablePort);

		iPhone device = Connect(phone);

		phone.Send(PacketType.DATA, 1, new AccelerationState { x = 0.5, y = -0.25, z = -1 });
		WaitFor(() => device.acceleration.y == -0.25f ? "" : null, "the acceleration");
		Assert.Equal((0.5f, -1f), (device.acceleration.x, device.acceleration.z));

		phone.Send(PacketType.DATA, 2, new TouchSet(new[] { new TouchState { touchID = 3, phase = TouchPhase.Ended, position = new Point(250, 10) } }));
		TouchState touch = WaitFor(() => device.TouchManager.touches?.FirstOrDefault(), "the touch");
		Assert.Equal((3, TouchPhase.Ended, 250f, 10f), (touch.touchID, touch.phase, touch.position.x, touch.position.y));

		// Two touches cut short after the first: the packet is dropped, not passed on half read.
		int firstTouchEnds = phone.Make(PacketType.DATA, 2, new TouchSet(new[] { touch })).ToStream().Size;
		phone.SendCut(phone.Make(PacketType.DATA, 2, new TouchSet(new[] { touch, touch })), firstTouchEnds);
		phone.Send(PacketType.DATA, 1, new AccelerationState { y = 0.75 });
		// The acceleration arriving afterwards shows that the connection still reads packets,
		// while the touches stay the single one from before.
		WaitFor(() => device.acceleration.y == 0.75f ? "" : null, "the acceleration after it");
		Assert.Single(device.TouchManager.touches);

		device.Vibrate();
		var call = (BMInvoke)phone.Next(p => p.Channel == 3, "the vibrate call").Message;
		Assert.Equal("vibrate", call.Method);

		device.SendMessage("score", null, 42, 1.5f, "ace", (ushort)7);
		call = (BMInvoke)phone.Next(p => (p.Message as BMInvoke)?.Method == "score", "the score call").Message;
		Assert.Equal(new object[] { 42, 1.5f, "ace", 7 }, call.Params);
	}

	[Fact]
	public void LosingThePhoneDisconnectsIt()
	{
		var phone = new TestPhone(9073);
		iPhone device = Connect(phone);
		phone.Dispose();

		// Waits for one full keep-alive period plus two seconds.
		Assert.Same(device, Changed(ConnectionState.DISCONNECTED, ObtaNo.MAX_KEEPALIVE_TIMER + 2000));
		Assert.Equal(ConnectionState.DISCONNECTED, device.GetConnectionState());
	}

	[Fact]
	public void SlowRoundTripsRaiseAndClearTheFloodWarning()
	{
		// With a 200 ms period, the 400 ms sleep below covers two flood checks.
		ObtaNo.FLOOD_TIMER_DURATION = 200;
		using var phone = new TestPhone(9075);
		Connect(phone);

		// Each keep-alive is echoed; below MAX_RTT nothing is raised.
		phone.Send(PacketType.KEEP_ALIVE, 0, phone.Address, ObtaNo.MAX_RTT - 0.1);
		phone.Next(p => p.PacketType == PacketType.ECHO, "the echo");
		Thread.Sleep(2 * ObtaNo.FLOOD_TIMER_DURATION);
		Assert.Empty(floods);

		phone.Send(PacketType.KEEP_ALIVE, 0, phone.Address, ObtaNo.MAX_RTT + 0.1);
		WaitFor(() => floods.Contains(true) ? "" : null, "the flood warning");

		phone.Send(PacketType.KEEP_ALIVE, 0, phone.Address, ObtaNo.MAX_RTT - 0.1);
		WaitFor(() => floods.Contains(false) ? "" : null, "the flood warning cleared");
		// Exactly one raise followed by one clear, and nothing else.
		Assert.Equal(new[] { true, false }, floods.ToArray());
	}

	[Fact]
	public void ADeviceOnNoLocalSubnetGetsAnErrorNotACrash()
	{
		var errors = new ConcurrentQueue<ObtaNoException>();
		game.ServerError += e => errors.Enqueue(e);
		var far = new iPhone("Far phone", "far");
		far.CreateChannels(new BMAddress(IPAddress.Parse("198.51.100.7"), 9080, 9081));

		game.SelectNextSocket(far);
		// Exactly one error, and it is of the fatal type.
		Assert.Equal(ObtaNoException.FATAL_ERROR, Assert.Single(errors).type);
	}

	// The reliable socket that BroadcastNetConnection connects a device with.
	[Fact]
	public void ReliableSocketReadsWholePacketsAndReportsTheClose()
	{
		// Port 0 lets the system pick a free port, which is read back when connecting.
		var device = new TcpListener(IPAddress.Loopback, 0);
		device.Start();
		using var phone = new TestPhone(9077);
		var socket = new ReliableSocket();
		socket.AddListener(phone);
		// Sent before it connects: only logged.
		socket.Send(phone.Make(PacketType.DATA, 3, null), phone.Address);
		Thread.Sleep(100);

		socket.ConnectSocket(new BMAddress(IPAddress.Loopback, 0, ((IPEndPoint)device.LocalEndpoint).Port));
		using (TcpClient peer = device.AcceptTcpClient()) {
			// Two packets, the first split across two writes.
			byte[] two = phone.Make(PacketType.DATA, 4, null).ToStream().Buffer.Concat(phone.Make(PacketType.DATA, 5, null).ToStream().Buffer).ToArray();
			// Ten bytes, a pause, then the rest, so the socket has to join the first packet's
			// pieces.
			peer.GetStream().Write(two, 0, 10);
			Thread.Sleep(100);
			peer.GetStream().Write(two, 10, two.Length - 10);
			phone.Next(p => p.Channel == 5, "the second packet");
		}
		// Leaving the using block closes the peer, which the socket reports as false.
		WaitFor(() => phone.Connections.Contains(false) ? "" : null, "the close");
		// Only channels 4 and 5 arrive, in that order; the channel 3 packet sent before connecting
		// never reaches the phone.
		Assert.Equal(new[] { 4, 5 }, phone.Received.Select(p => p.Channel));
		socket.Dispose();
		device.Stop();
	}
}
