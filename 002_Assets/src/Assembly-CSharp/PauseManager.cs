/*
 * Sets the game speed; audio pauses only when time is stopped.
 */
using UnityEngine;

public static class PauseManager
{
	public static void SetTimeScale(float scale)
	{
		Time.timeScale = scale;
		AudioListener.pause = scale == 0f;
	}
}
