// Replacement for the Anti-Cheat Toolkit's detectors: they start, stop and are disposed as state.
namespace CodeStage.AntiCheat.Detectors
{
	public static class SpeedHackDetector
	{
		public static bool isRunning { get; private set; }
		public static void StopDetection() { isRunning = false; }
		public static void Dispose() { isRunning = false; }
	}

	public static class ObscuredCheatingDetector
	{
		public static bool isRunning { get; private set; }
		public static void StopDetection() { isRunning = false; }
		public static void Dispose() { isRunning = false; }
	}
}
