// Stand-in for Unity's UnityEngine.Networking namespace: imported by GameConfig, which downloads through WWW.
namespace UnityEngine.Networking
{
	public enum UnityWebRequestResult { InProgress = 0, Success = 1 }
}
