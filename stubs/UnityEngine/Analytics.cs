// Stand-in for Unity Analytics: PerformanceReporting is off (the service is not here).
namespace UnityEngine.Analytics
{
	public static class PerformanceReporting
	{
		public static bool enabled { get { return false; } }
	}
}
