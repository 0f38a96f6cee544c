/*
 * Writes each formatted log line as "LEVEL:timestamp: message" to standard output.
 */
using System;

namespace UnityServer.Util.Logging{

    public class SystemLogger : ConsoleLogger{
        
        public override void Print (string prefix, string message, object[] paramsList){
            Console.WriteLine(BuildString(prefix + ":" +
                                  DateTime.Now + ": " +
                                  message, paramsList));
        }
    }
}
