// Stand-in for Unity's Debug: log lines go to the console and to Host.log.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string line = kind + (message != null ? message.ToString() : "Null");
			Host.log.Add(line);
			if (Host.echoLog) Console.WriteLine(line);
		}

		public static void Log(object message) { Write("", message); }

		public static void LogWarning(object message) { Write("Warning: ", message); }

		public static void LogError(object message) { Write("Error: ", message); }

		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}
}
