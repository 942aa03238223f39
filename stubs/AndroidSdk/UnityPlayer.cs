// Stand-in for Unity's Java class com.unity3d.player.UnityPlayer: the static currentActivity the bridge hands to the
// SDKs (an activity with nothing to call here).
using UnityEngine;

namespace AndroidSdk
{
	[JavaClass("com.unity3d.player.UnityPlayer")]
	public static class UnityPlayer
	{
		public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
	}

	[JavaClass("com.unity3d.player.UnityPlayerActivity")]
	public class UnityPlayerActivity
	{
	}
}
