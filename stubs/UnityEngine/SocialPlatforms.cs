// Stand-in for Unity's UnityEngine.SocialPlatforms namespace, imported (unused) by the game's __data.cs.
namespace UnityEngine.SocialPlatforms
{
	public enum UserState { Online = 0, OnlineAndAway = 1, OnlineAndBusy = 2, Offline = 3, Playing = 4 }
}
