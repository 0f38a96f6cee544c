/*
 * Logging contract with Info, Debug, Warn and Error levels. Each takes no message, a plain
 * message, or a format string with arguments, and Print takes a prefix, a message and an argument
 * array.
 */
using System;

namespace UnityServer.Util.Logging {
	public interface ILogger {
		
		void Info();
		void Info(String message);
		void Info(String message, params object[] paramsList);
		
		void Debug();
		void Debug(String message);
		void Debug(String message, params object[] paramsList);
		
		void Warn();
		void Warn(String message);
		void Warn(String message, params object[] paramsList);
		
		void Error();
		void Error(String message);
		void Error(String message, params object[] paramsList);
		
		void Print(String prefix, String message, object[] paramsList);
		
		
	}
}
