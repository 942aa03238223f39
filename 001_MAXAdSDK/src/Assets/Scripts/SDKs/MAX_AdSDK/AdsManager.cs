using UnityEngine;

// Counts finished missions: every few missions an interstitial is asked of the ad bridge
// (not in the paid game, not during the tutorial, not once ads are removed).
public static class AdsManager
{
	const int missionsPerAd = 3;
	const string missionAdNumber = "11";

	static int missions = 0;

	public static void FinishedMission()
	{
		if (Platform.paidGame || Player.HasRemovedAds() || !Tutorial.IsFinished()) return;

		missions++;
		if (missions < missionsPerAd) return;
		missions = 0;

		Debug.Log("+++ AdsManager.FinishedMission : full screen ad " + missionAdNumber);
		Adunion4Unity.Instance.ShowFullScreenAd(missionAdNumber);
	}
}
