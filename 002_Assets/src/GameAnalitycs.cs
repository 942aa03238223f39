/*
 * Sends rewarded video ad events to Unity Analytics, marking each ad as rewarded and using the
 * reward type's name as the placement id. The offer event is sent both when the button is
 * displayed and when it is clicked; a click value of 0 or 1 tells the two apart.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public class GameAnalitycs
{
    private static Dictionary<string, object> paramsDisplayed = new Dictionary<string, object>() { { "click", 0 } };
    private static Dictionary<string, object> paramsClick = new Dictionary<string, object>() { { "click", 1 } };

    public static void OnDisplayedRewardedVideoButton(eRewardType id)
    {
        AnalyticsEvent.AdOffer(true, null, id.ToString(), paramsDisplayed);
    }

    public static void OnClickedRewardedVideoButton(eRewardType id)
    {
        AnalyticsEvent.AdOffer(true, null, id.ToString(), paramsClick);
    }

    public static void OnStartedRewardedVideo(eRewardType id)
    {
        AnalyticsEvent.AdStart(true, null, id.ToString(), null);
    }

    public static void OnCompletedRewardedVideo(eRewardType id)
    {
        AnalyticsEvent.AdComplete(true, null, id.ToString(), null);
    }

    public static void OnSkippedRewardedVideo(eRewardType id)
    {
        AnalyticsEvent.AdSkip(true, null, id.ToString(), null);
    }
}
