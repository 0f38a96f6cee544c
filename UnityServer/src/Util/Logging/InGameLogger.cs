/*
 * Keeps formatted log lines in a string held in memory, for display inside the game.
 */
using System;

namespace UnityServer.Util.Logging {
	public class InGameLogger : ConsoleLogger {
		protected string output = "";
        public string Output { get { return output; } }

		public override void Print (string prefix, string message, object[] paramsList){
			 string fullText = BuildString(prefix + ":" +
                                  DateTime.Now + ": " +
                                  message, paramsList);
            // Each new line is placed before the old text, so the newest entry comes first, and
            // the string keeps growing.
            output = fullText + "\n" + output;
		}
	}
}
