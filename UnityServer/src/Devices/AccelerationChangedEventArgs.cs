/*
 * Carries one AccelerationState reading as the payload of an acceleration event.
 */
using System;
using UnityEngine;

namespace UnityServer.Devices {
    /// <summary>
    /// The reading is held in a public field, so handlers may read or replace it.
    /// </summary>
    public class AccelerationChangedEventArgs : EventArgs{
        public AccelerationState AccelerationState;

        public AccelerationChangedEventArgs(AccelerationState accel) {
            this.AccelerationState = accel;
        }
    }
}
