// Stand-in for Unity's UnityEngine.SocialPlatforms namespace, imported (unused) by the game's __data.cs.
namespace UnityEngine.SocialPlatforms
{
	public enum UserState { }
}
