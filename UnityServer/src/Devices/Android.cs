#region

using UnityServer.Util.Logging;

#endregion

namespace UnityServer.Devices
{
    /// <summary>
    /// Represents an Android device.
    /// </summary>
    public class Android : TouchDevice
    {
        private static string VIBRATE_MESSAGE = "vibrate";
        private static string SYSTEM_SOUND_MESSAGE = "playSystemSound";

        /// <summary>
        /// Represents an Android device.
        /// </summary>
        public Android()
        {
            // Init runs after the base constructor, so the logger and device type it sets replace
            // any set there.
            Init();
        }

        /// <summary>
        /// Represents an Android device.
        /// </summary>
        /// <param name="deviceName">
        /// Name of the device.
        /// </param>
        /// <param name="deviceId">
        /// Id of the device.
        /// </param>
        public Android(string deviceName, string deviceId) : base(deviceName, deviceId)
        {
            Init();
        }

        /// <summary>
        /// Sets the logger for this device.
        /// </summary>
        protected virtual void Init()
        {
            logger = LoggerFactory.GetLogger("Android");
            deviceType = DeviceType.Android;
        }

        /// <summary>
        /// This method will make the device vibrate the default duration.
        /// </summary>
        public void Vibrate()
        {
            // Sends the vibrate method name with no parameters and no responder.
            SendMessage(VIBRATE_MESSAGE);
        }

        /// <summary>
        /// This method will make the device play the default sound.
        /// </summary>
        public void PlaySystemSound()
        {
            // Sends the system sound method name with no parameters and no responder.
            SendMessage(SYSTEM_SOUND_MESSAGE);
        }
    }
}
