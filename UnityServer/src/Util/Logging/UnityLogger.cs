/*
 * Sends each formatted log line to Unity's Debug.Log, so every level, errors included, appears as
 * an ordinary log entry.
 */
using System;
using UnityEngine;

namespace UnityServer.Util.Logging{
    public class UnityLogger : ConsoleLogger{

        public override void Print (string prefix, string message, object[] paramsList){
            UnityEngine.Debug.Log(BuildString(prefix + ":" +
                                  DateTime.Now + ": " +
                                  message, paramsList));
        }
    }
}
