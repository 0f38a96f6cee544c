using System;

namespace UnityServer.Devices {
    /// <summary>
    /// Carries one set of touches to TouchReceived and TouchChanged handlers.
    /// </summary>
    public class TouchChangedEventArgs : EventArgs{
        public TouchSet TouchSet;

        public TouchChangedEventArgs(TouchSet touchSet) {
            this.TouchSet = touchSet;
        }
    }
}
