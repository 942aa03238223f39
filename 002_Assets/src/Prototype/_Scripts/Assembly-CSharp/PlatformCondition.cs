/*
 * On Awake, decides once whether this GameObject stays active by checking each enabled show flag
 * against the matching static state on Platform; a single matching flag is enough to show it, and
 * none leaves it inactive. When it ends up inactive and destroyIfNotShow is set, the GameObject is
 * also destroyed.
 */
using UnityEngine;
using System.Collections.Generic; // required to use List<T>

public class PlatformCondition : MonoBehaviour
{
	#region Variables

	// Only show if...

	public bool destroyIfNotShow;

	/// <summary>
	/// Every show flag defaults to true, so a newly added component keeps the object visible on
	/// every platform until flags are cleared.
	/// </summary>
	public bool showIfGoogle = true;

	public bool showIfAmazonUnderground = true;
	public bool showIfAmazonAppstore = true;

	public bool showIfAndroidOtherNoCommerce = true;
	public bool showIfAndroidOtherWithCommerce = true;

	public bool showIfWindowsPhone = true;
	public bool showIfWindowsStore = true;

	public bool showIfWindowsSteam = true;
	public bool showIfWindowsOther = true;

	public bool showIfIOS = true;

	public bool showIfMacOsAppStore = true;
	public bool showIfMacOsSteam = true;

	public bool showIfLinuxSteam = true;

	public bool showIfNintendoSwitch = true;

	#endregion
	#region Startup

	// Use this for initialization
	void Awake()
	{
		// Assume we don't want to show at first
		var showMe = false;

		// Google...
		if (showIfGoogle && Platform.google) { showMe = true; }

		// Amazon...
		if (showIfAmazonUnderground && Platform.amazonUnderground) { showMe = true; }
		if (showIfAmazonAppstore && Platform.amazonAppstore) { showMe = true; }

		// Android other stores...
		bool androidOther = Platform.android && !Platform.google && !Platform.amazonUnderground && !Platform.amazonAppstore;
		// androidOther excludes Google and both Amazon stores, so these two flags split the
		// remaining Android builds by Platform.useIAP, and at most one of them can match.
		if (showIfAndroidOtherNoCommerce && androidOther && !Platform.useIAP) { showMe = true; }
		if (showIfAndroidOtherWithCommerce && androidOther && Platform.useIAP) { showMe = true; }

		// Windows...
		if (showIfWindowsPhone && Platform.winPhone) { showMe = true; }
		if (showIfWindowsStore && Platform.winStore) { showMe = true; }
		// Windows standalone builds are split by Platform.steam, so a non-Steam Windows build can
		// only match showIfWindowsOther.
		if (showIfWindowsSteam && Platform.winStandalone && Platform.steam) { showMe = true; }
		if (showIfWindowsOther && Platform.winStandalone && !Platform.steam) { showMe = true; }

		// iOS...
		if (showIfIOS && Platform.iOS) { showMe = true; }

		// MacOS...
		if (showIfMacOsAppStore && Platform.macOsStandalone && !Platform.steam) { showMe = true; }
		// macOS standalone uses the same Steam split, with non-Steam builds falling under
		// showIfMacOsAppStore.
		if (showIfMacOsSteam && Platform.macOsStandalone && Platform.steam) { showMe = true; }

		// Linux...
		if (showIfLinuxSteam && Platform.linuxStandalone && Platform.steam) { showMe = true; }

		// Nintendo Switch...
		if (showIfNintendoSwitch && Platform.nintendoSwitch) { showMe = true; }

		// Should we show or not?
		gameObject.SetActive(showMe);

		// Should we destroy if not needed?
		if (!gameObject.activeSelf && destroyIfNotShow) { Destroy(gameObject); }
	}

	#endregion
}
