/*
 * Provides a base for network connections and watches their devices for missing keep-alives. The
 * constructor starts a thread-pool timer that calls CheckAlive, which compares each active
 * device's last alive time with a limit chosen by its connection state. It passes the first stale
 * device to KillDevice, which removes the device from the shared device store and disposes it.
 * Subclasses supply the interface creation, connect, disconnect and packet handling.
 */
using UnityServer.Devices;
using UnityServer.Util.Logging;


using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityServer.IO {
    public abstract class AbstractNetConnection : INetConnection {

        /// <summary>
        /// Every connection shares the device store singleton, so devices added by one connection
        /// are checked by all of them.
        /// </summary>
        protected IDeviceStore deviceStore = DeviceStore.GetInstance();

	    protected abstract void CreateInterface();
	    public abstract void ConnectDevice(BMDevice device);
	    public abstract void DisconnectDevice(BMDevice device);
	    public abstract void ProcessPacket(Packet packet);
	    public abstract void SendPacket(Packet packet, BMAddress address);
        
    private static ILogger logger = LoggerFactory.GetLogger("AbstractConnection");
    
    private Timer checkAliveTimer;
    public static bool disposing = false;
    
    public AbstractNetConnection()
    {
        StartAliveTimer();        
    }


    private void StartAliveTimer() {
        // The first check runs after 1000 ms, and later checks repeat every
        // ObtaNo.ALIVE_TIMER_FREQ ms.
        checkAliveTimer = new Timer(new TimerCallback(CheckAlive), null, 1000, ObtaNo.ALIVE_TIMER_FREQ);
    }
    
    /// <summary>
    /// Runs on a timer thread rather than the caller's thread, so the device store and devices are
    /// read concurrently with packet handling.
    /// </summary>
    private void CheckAlive(object stateInfo) {
        if (disposing) return;
            long now = System.DateTime.Now.Ticks;

            if (deviceStore.Size() > 0) {
                foreach (var device in deviceStore.ToList())
                {
                    if (device.GetActive())
                    {
                        long diffTicks = now - device.GetAlive().Ticks;
                        System.TimeSpan diff = new System.TimeSpan(diffTicks);
                        // A CONNECTED device is held to MAX_KEEPALIVE_TIMER. Any other active
                        // device is held to MAX_ALIVE_TIMER.
                        int timerDiff =
                            device.GetConnectionState() == ConnectionState.CONNECTED
                                ? ObtaNo.MAX_KEEPALIVE_TIMER
                                : ObtaNo.MAX_ALIVE_TIMER;
                        // A tick is 100 ns, so TicksPerMillisecond is 10000. For example,
                        // 25,000,000 ticks is 2500 ms.
                        if (diff.Ticks/System.TimeSpan.TicksPerMillisecond > timerDiff)
                        {
                            if (device.GetConnectionState() == ConnectionState.CONNECTED)
                            {
                                long connectionDiffTicks = now - device.GetConnectionTime().Ticks;
                                System.TimeSpan connectionDiff = new System.TimeSpan(connectionDiffTicks);
                                // A connected device that is late is still spared when its
                                // connection time is less than 2 ms old.
                                if (connectionDiff.Ticks/System.TimeSpan.TicksPerMillisecond < 2)
                                {
                                    continue;
                                }
                            }
                            logger.Debug("No ping received for {0}ms", diff.Ticks/System.TimeSpan.TicksPerMillisecond);
                            // The loop stops after one kill, so each tick removes at most one
                            // device, and other stale devices wait for later ticks.
                            KillDevice(device);
                            break;
                        }
                    }
                }
            }

        
    }
    
    /// <summary>
    /// The device is taken out of the store before it is disposed. The debug line then logs the
    /// result of ContainsDevice and GetDevice for the same device.
    /// </summary>
    public virtual void KillDevice(BMDevice device)
    {
        logger.Debug("Killing {0} - {1}", device.GetDeviceType(), device.GetDeviceId());
        deviceStore.RemoveDevice(device);
        logger.Debug("Device Removed? " + deviceStore.ContainsDevice(device) + " " + deviceStore.GetDevice(device.GetDeviceId()));
        device.Dispose();
    }
    
    public virtual void Dispose()
	{    
        if (checkAliveTimer != null)
            checkAliveTimer.Dispose();
    }
    
    public virtual void HandleServerError(string msg){
    }
    
    }
}
