// Stand-in for Unity Analytics: the service is not here. PerformanceReporting is off; AnalyticsEvent logs the
// event it would send and answers Ok; DataPrivacy answers through its failure callback (no privacy URL) and
// reports the player as not opted out.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
	public static class PerformanceReporting
	{
		public static bool enabled { get { return false; } }
	}

	/// <summary>
	/// Ok is the only result this stub declares or returns. Unity's AnalyticsResult also has
	/// failure values such as NotInitialized and AnalyticsDisabled.
	/// </summary>
	public enum AnalyticsResult { Ok = 0 }

	public static class AnalyticsEvent
	{
		public static AnalyticsResult AdOffer(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
		{
			return Send("ad_offer", rewarded, network, placementId, eventData);
		}

		public static AnalyticsResult AdStart(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
		{
			return Send("ad_start", rewarded, network, placementId, eventData);
		}

		public static AnalyticsResult AdComplete(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
		{
			return Send("ad_complete", rewarded, network, placementId, eventData);
		}

		public static AnalyticsResult AdSkip(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
		{
			return Send("ad_skip", rewarded, network, placementId, eventData);
		}

		static AnalyticsResult Send(string eventName, bool rewarded, string network, string placementId, IDictionary<string, object> eventData)
		{
			StringBuilder sb = new StringBuilder("Analytics event " + eventName + ": rewarded=" + rewarded);
			if (!string.IsNullOrEmpty(network)) sb.Append(", network=" + network);
			if (!string.IsNullOrEmpty(placementId)) sb.Append(", placement_id=" + placementId);
			if (eventData != null)
				foreach (KeyValuePair<string, object> pair in eventData)
					sb.Append(", " + pair.Key + "=" + pair.Value);
			Debug.Log(sb.ToString());
			return AnalyticsResult.Ok;
		}
	}

	public static class DataPrivacy
	{
		public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null)
		{
			if (failure != null) failure("Cannot connect to the Unity Analytics privacy service");
		}

		public static void FetchOptOutStatus(Action<bool> optOutAction = null)
		{
			if (optOutAction != null) optOutAction(false);
		}
	}
}
