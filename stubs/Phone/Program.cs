// Stand-in for the phone: a device running the controller app, found by the game on the local
// network. It speaks the library's protocol over loopback with the library's own packet classes:
// it hears the game's pings (port 9050), announces itself with its own PING to the game's
// broadcast port (9051), answers the game's ACK, then streams DATA (acceleration on channel 1,
// touches on channel 2) and KEEP_ALIVE packets, and prints each message the game sends it on
// channel 3 (vibrate, playSystemSound). Ending it is how the phone is lost.
//
//   dotnet run --project stubs/Phone -- [--id ID] [--name NAME] [--port N] [--uid UID] [--host ADDR] [--address ADDR] ["COMMAND" ...]
// --address is the address it gives the game as its own (default: the host), e.g. one on another network.
// Defaults: phone1, "Phone", port 9056, the game's UID YOUR_APP_UID, host 127.0.0.1 (where its pings and
// packets go; the game must set ObtaNo.BROADCAST_ADDRESS to it too). Closing standard input leaves it running.
// Commands (as arguments or lines on standard input):
//   tilt X Y Z            acceleration in g, e.g. tilt 0 0 -1 (flat)
//   touch ID PHASE X Y    PHASE began|moved|stationary|ended|cancelled, X Y in screen points (480 x 320)
//   rtt MS                milliseconds added to the round trip it measures (above 700 the game warns of flooding)
//   quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading;
using UnityServer;
using UnityServer.Devices;
using UnityServer.IO;
using UnityServer.Util;

class Phone : ISocketListener
{
	const int GAME_PING_PORT = 9050, GAME_BROADCAST_PORT = 9051, SEND_PERIOD = 50;
	// Without an echo for most of the second in which the game drops a phone it lets go (ObtaNoDetection.
	// ReleaseControllingDevice), the game has let it go; it then waits for a new ACK before that second ends.
	static readonly int ECHO_TIMEOUT = 700;

	readonly string id, name;
	readonly BMAddress address;
	readonly IPAddress host;
	readonly BMBroadcastSocket broadcastSocket = new BMBroadcastSocket();
	readonly UnreliableSocket deviceSocket = new UnreliableSocket();
	readonly Dictionary<int, TouchState> touches = new Dictionary<int, TouchState>();
	readonly AccelerationState tilt = new AccelerationState { z = -1 };
	BMAddress game;            // the game's device socket, from its ping or ACK
	bool streaming;
	DateTime lastPing = DateTime.MinValue, lastKeepAlive = DateTime.MinValue, keepAliveSent, lastEcho;
	double measuredRtt, extraRtt;
	Timer timer;

	Phone(string id, string name, IPAddress host, IPAddress own, int port)
	{
		this.host = host;
		this.id = id;
		this.name = name;
		address = new BMAddress(own, port, port + 1);
		broadcastSocket.BindSocket(new BMAddress(IPAddress.Any, GAME_PING_PORT, GAME_BROADCAST_PORT));
		broadcastSocket.AddListener(this);
		broadcastSocket.BeginWaitingForData();
		deviceSocket.BindSocket(address);
		deviceSocket.AddListener(this);
		deviceSocket.BeginWaitingForData();
		timer = new Timer(Tick, null, SEND_PERIOD, SEND_PERIOD);
	}

	Packet NewPacket(PacketType type, int channel, object message)
	{
		Packet p = Packet.CreatePacket(type, message);
		p.DeviceType = DeviceType.iPhone;
		p.DeviceId = id;
		p.DeviceName = name;
		p.Channel = channel;
		return p;
	}

	void Tick(object state)
	{
		lock (this) {
			if (game == null) return;
			DateTime now = DateTime.Now;
			if ((now - lastPing).TotalMilliseconds >= ObtaNo.PING_TIMER_FREQ) {
				lastPing = now;
				// BMBroadcastSocket sends to ObtaNo.BROADCAST_ADDRESS on this port.
				broadcastSocket.Send(NewPacket(PacketType.PING, 0, new PingMessage(ObtaNo.UID, address)),
					new BMAddress(ObtaNo.BROADCAST_ADDRESS, GAME_BROADCAST_PORT, GAME_PING_PORT));
			}
			if (!streaming) return;
			if ((now - lastEcho).TotalMilliseconds > ECHO_TIMEOUT) {
				streaming = false;
				Console.WriteLine("game stopped answering; waiting for its ACK");
				return;
			}
			deviceSocket.Send(NewPacket(PacketType.DATA, 1, new AccelerationState { x = tilt.x, y = tilt.y, z = tilt.z }), game);
			var set = new List<TouchState>();
			foreach (TouchState t in touches.Values)
				set.Add(new TouchState { touchID = t.touchID, phase = t.phase, position = t.position });
			deviceSocket.Send(NewPacket(PacketType.DATA, 2, new TouchSet(set.ToArray())), game);
			// A touch is reported once as it begins, moves or ends; after that it rests or is gone.
			foreach (TouchState t in set) {
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Cancelled) touches.Remove(t.touchID);
				else touches[t.touchID].phase = TouchPhase.Stationary;
			}
			if ((now - lastKeepAlive).TotalMilliseconds >= ObtaNo.KEEP_ALIVE_TIMER_FREQ) {
				lastKeepAlive = keepAliveSent = now;
				Packet keepAlive = NewPacket(PacketType.KEEP_ALIVE, 0, address);
				keepAlive.RTT = measuredRtt + extraRtt;
				deviceSocket.Send(keepAlive, game);
			}
		}
	}

	public void ProcessPacket(Packet packet)
	{
		lock (this) {
			switch (packet.PacketType) {
				case PacketType.PING:
					var ping = packet.Message as PingMessage;
					if (ping == null || ping.UID != ObtaNo.UID) return;
					if (game == null) Console.WriteLine("game found: {0} '{1}' at {2}", packet.DeviceId, packet.DeviceName, ping.deviceAddress);
					if (!streaming) game = GameAddress(ping.deviceAddress);
					break;
				case PacketType.ACK:
					// Answered with the game's own device, as the game sent it, and this phone's address.
					var ack = (AckPacket)packet.Message;
					game = GameAddress(ack.address);
					BMDevice gameDevice = DeviceFactory.GetFactory(packet.DeviceType).NewDevice(packet.DeviceName, packet.DeviceId);
					deviceSocket.Send(NewPacket(PacketType.ACK, 0, new AckPacket(gameDevice, address)), game);
					if (!streaming) {
						streaming = true;
						lastEcho = DateTime.Now;
						Console.WriteLine("ACK from {0}: connected, streaming", packet.DeviceName);
					}
					break;
				case PacketType.ECHO:
					lastEcho = DateTime.Now;
					measuredRtt = (lastEcho - keepAliveSent).TotalSeconds;
					break;
				case PacketType.DATA:
					var call = packet.Message as BMInvoke;
					if (packet.Channel == 3 && call != null)
						Console.WriteLine("message: {0}({1})", call.Method, call.Params == null ? "" : string.Join(", ", call.Params));
					break;
			}
		}
	}

	// The game is reached at the host, on the ports it names.
	BMAddress GameAddress(BMAddress named)
	{
		return new BMAddress(host, named.unreliablePort, named.reliablePort);
	}

	public void SocketConnected(BMSocket socket, bool connected) { }

	public void SocketFailed(BMSocketException e)
	{
		Console.WriteLine("socket failed: " + e.Message);
	}

	static double F(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

	// Returns false on quit.
	bool Command(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try {
			lock (this) {
				switch (w[0].ToLowerInvariant()) {
					case "quit":
						return false;
					case "tilt":
						tilt.x = F(w[1]); tilt.y = F(w[2]); tilt.z = F(w[3]);
						Console.WriteLine("tilt {0} {1} {2}", tilt.x, tilt.y, tilt.z);
						return true;
					case "touch":
						var phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), w[2], true);
						int touchId = int.Parse(w[1]);
						touches[touchId] = new TouchState { touchID = touchId, phase = phase, position = new Point((float)F(w[3]), (float)F(w[4])) };
						Console.WriteLine("touch {0} {1} at {2} {3}", touchId, phase, w[3], w[4]);
						return true;
					case "rtt":
						extraRtt = F(w[1]) / 1000;
						Console.WriteLine("rtt: measured {0:F0} ms + {1} ms", measuredRtt * 1000, w[1]);
						return true;
				}
			}
		} catch (Exception) { }
		Console.WriteLine("? tilt X Y Z | touch ID PHASE X Y | rtt MS | quit");
		return true;
	}

	static void Main(string[] args)
	{
		string id = "phone1", name = "Phone";
		int port = 9056;
		IPAddress host = IPAddress.Loopback, own = null;
		ObtaNo.UID = "YOUR_APP_UID";   // the UID the game sets in ObtaNoDetection
		var commands = new List<string>();
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
				case "--id": id = args[++i]; break;
				case "--name": name = args[++i]; break;
				case "--port": port = int.Parse(args[++i]); break;
				case "--uid": ObtaNo.UID = args[++i]; break;
				case "--host": host = IPAddress.Parse(args[++i]); break;
				case "--address": own = IPAddress.Parse(args[++i]); break;
				default: commands.Add(args[i]); break;
			}
		}
		ObtaNo.BROADCAST_ADDRESS = host;
		var phone = new Phone(id, name, host, own ?? host, port);
		Console.WriteLine("phone {0} '{1}' at {2}, waiting for the game's ping (uid {3})", id, name, phone.address, ObtaNo.UID);
		bool running = true;
		foreach (string c in commands)
			running = running && phone.Command(c);
		string line;
		// Standard input closing leaves the phone running; quit (or ending the process) loses it.
		while (running && (line = Console.ReadLine()) != null)
			running = phone.Command(line);
		// Its sockets and timers are background threads: returning ends them with the process.
		if (running) Thread.Sleep(Timeout.Infinite);
	}
}
