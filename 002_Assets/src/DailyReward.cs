using UnityEngine;

// Missions finished today, counted toward the daily reward (kept in PlayerPrefs, starts again each day).
public static class DailyReward
{
	public static void FinishedMission()
	{
		// Year times 1000 plus day of year (at most 366) gives each calendar day its own number; a
		// new number restarts the count.
		int today = System.DateTime.Now.Year * 1000 + System.DateTime.Now.DayOfYear;
		if (PlayerPrefs.GetInt("DailyRewardDay", 0) != today)
		{
			PlayerPrefs.SetInt("DailyRewardDay", today);
			PlayerPrefs.SetInt("DailyRewardMissions", 0);
		}
		int missions = PlayerPrefs.GetInt("DailyRewardMissions", 0) + 1;
		PlayerPrefs.SetInt("DailyRewardMissions", missions);
		PlayerPrefs.Save();
		Debug.Log("+++ DailyReward.FinishedMission : " + missions + " today");
	}
}
