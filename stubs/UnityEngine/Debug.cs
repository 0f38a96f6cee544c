// Stand-in for the engine's Debug log: lines go to standard error, so what the screen shows stays on standard output.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}
}
