// Stand-in for Unity's Debug: log lines go to the console and to Host.log; drawing calls do nothing.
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

		public static void Log(object message, Object context) { Write("", message); }

		public static void LogWarning(object message) { Write("Warning: ", message); }

		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }

		public static void LogError(object message) { Write("Error: ", message); }

		public static void LogError(object message, Object context) { Write("Error: ", message); }

		public static void LogException(Exception exception) { Write("Exception: ", exception); }

		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		public static void Break() { }

		public static bool isDebugBuild { get { return false; } }
	}
}
