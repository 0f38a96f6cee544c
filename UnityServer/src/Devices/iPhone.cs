/*
 * Specializes TouchDevice for a phone. Both constructors run Init, which sets the logger and
 * device type and calls iPhoneRefStorage.init(). Vibrate and PlaySystemSound each send a fixed
 * text command through the inherited SendMessage.
 */
using UnityEngine;
using UnityServer.Util;
using UnityServer.Util.Logging;
using UnityServer.IO;

namespace UnityServer.Devices {
    public class iPhone : TouchDevice{

        private static string VIBRATE_MESSAGE = "vibrate";
        private static string SYSTEM_SOUND_MESSAGE = "playSystemSound";

        public iPhone(){
            Init();    
        }

        public iPhone(string deviceName, string deviceId) : base(deviceName, deviceId){
            Init();
        }

        /// <summary>
        /// Init is virtual and is called from the constructors, so an override runs before the
        /// subclass's own constructor body.
        /// </summary>
        protected virtual void Init(){
            logger = LoggerFactory.GetLogger("iPhone");
            
            deviceType = DeviceType.iPhone;
            iPhoneRefStorage.init();
        }

        public void Vibrate() {
            SendMessage(VIBRATE_MESSAGE);
        }
        
        public void PlaySystemSound() {
            SendMessage(SYSTEM_SOUND_MESSAGE);
        }
    }

    /// <summary>
    /// Fixed screen dimensions of 320 by 480.
    /// </summary>
    public static class iPhoneConstants {
        public static float SCREEN_WIDTH = 320;
        public static float SCREEN_HEIGHT = 480;
    }
}
