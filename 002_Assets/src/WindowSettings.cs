/*
 * Drives a settings window: it shows or hides the tutorial-skip, tester, newsletter and
 * restore-purchase controls, and lets the player choose fullscreen, resolution, monitor and
 * quality level. The choices are held in the current* fields, where -1 means "read again from the
 * system". Each change handler edits those fields, sets resolutionChanged and calls
 * FillResolutions, which rebuilds the resolution list and refreshes the value labels and arrow
 * buttons. Pending changes reach the system only through the apply button, which runs
 * ChangeResolution. A monitor change instead saves prefs and quits once the player confirms. On
 * Windows Store builds the resolution and monitor rows are hidden and quality changes are saved at
 * once.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;

public class WindowSettings : MonoBehaviour 
{
	public GameObject restorePurchasesButton;
	public GameObject[] buttonSkipTutorial;
	public GameObject missionTestCode;
	public GameObject[] testButtons;
	public CloudSave_Checkbox testCheckboxImmortal;
	public CloudSave_Checkbox testCheckboxFPS;
	public CloudSave_Checkbox testCheckboxDisableColorSetup;
	public CloudSave_Checkbox newsletterCheckbox;
	public GameObject newsletterDisabled;
	public CloudSave_Checkbox checkboxFullScreen;
	public GameObject resolutionLabel;
	public TextMesh resolutionValue;
	public GameObject resolutionPrev;
	public GameObject resolutionNext;
	public GameObject resolutionPrev_off;
	public GameObject resolutionNext_off;
	public GameObject monitorLabel;
	public TextMesh monitorValue;
	public GameObject monitorPrev;
	public GameObject monitorNext;
	public GameObject monitorPrev_off;
	public GameObject monitorNext_off;
	public GameObject qualityLabel;
	public TextMesh qualityValue;
	public GameObject qualityPrev;
	public GameObject qualityNext;
	public GameObject qualityPrev_off;
	public GameObject qualityNext_off;
	public GameObject buttonApplyResolution;

	bool showMissionCode;
	float prevClickCodeTime;
	int clickCodeCnt;
	bool resolutionChanged;
	bool fetchPrivacyStatus;

	/// <summary>
	/// Distinct resolutions offered to the player, rebuilt by every FillResolutions call;
	/// currentResolutionIndex points into this list.
	/// </summary>
	List<Resolution> currentResolutions = new List<Resolution>();
	/// <summary>
	/// All current* fields use -1 as "not yet read": FillResolutions fills them from Screen,
	/// PlayerPrefs or QualitySettings only while they are negative, so user edits survive a refill.
	/// </summary>
	int currentFullScreen = -1;
	int currentResolutionIndex = -1;
	int currentResolutionWidth = -1;
	int currentResolutionHeight = -1;
	int currentMonitorIndex = -1;
	int currentQualityIndex = -1;
	/// <summary>
	/// Monitor index waiting for the player to answer the restart message box, or -1 when none is
	/// pending.
	/// </summary>
	int restartNewMonitorIndex = -1;

	/// <summary>
	/// The mission test code becomes visible either when the config flag is on and the version
	/// number is below the threshold, or whenever a tester account is logged in.
	/// </summary>
	void Awake ()
	{
		int versionNumber = GameConfig.GetVersionNumber(GameConfig.GetApplicationVersion());
		if (versionNumber < 1000000 && GameConfig.GetConfigValueAsBool("ShowMissionTestCode"))
		{
			showMissionCode = true;
		}
		if (TestingHelper.IsTesterAccountLoggedIn())
		{
			showMissionCode = true;
		}
	}

	/// <summary>
	/// Skip-tutorial buttons show only until the tutorial is finished, test buttons only for tester
	/// accounts, and the test checkboxes mirror the current TestingHelper flags.
	/// </summary>
	void Start ()
	{
		if (buttonSkipTutorial != null)
		{
			for (int i = 0; i < buttonSkipTutorial.Length; i++)
			{
				buttonSkipTutorial[i].SetActive(!Tutorial.IsFinished());
			}
		}
		if (missionTestCode != null)
		{
			missionTestCode.SetActive(showMissionCode);
		}
		if (testButtons != null)
		{
			for (int i = 0; i < testButtons.Length; i++)
			{
				if (testButtons[i] != null)
				{
					testButtons[i].SetActive(TestingHelper.IsTesterAccountLoggedIn());
				}
			}
		}
		if (testCheckboxImmortal != null && TestingHelper.instance != null)
		{
			testCheckboxImmortal.isChecked = TestingHelper.instance.immortal;
		}
		if (testCheckboxFPS != null && TestingHelper.instance != null)
		{
			testCheckboxFPS.isChecked = TestingHelper.instance.showFPS;
		}
		if (testCheckboxDisableColorSetup != null && TestingHelper.instance != null)
		{
			testCheckboxDisableColorSetup.isChecked = TestingHelper.instance.dontUseColorSetup;
		}
		// The newsletter checkbox needs a logged-in session to read and store the agreement;
		// otherwise a disabled placeholder is shown in its place.
		if (CloudSave_UserSession.IsLoggedIn())
		{
			if (newsletterCheckbox != null)
			{
				newsletterCheckbox.gameObject.SetActive(true);
				newsletterCheckbox.isChecked = CloudSave_UserSession.newsletter_agree;
			}
			if (newsletterDisabled != null)
			{
				newsletterDisabled.gameObject.SetActive(false);
			}
		}
		else
		{
			if (newsletterCheckbox != null)
			{
				newsletterCheckbox.gameObject.SetActive(false);
			}
			if (newsletterDisabled != null)
			{
				newsletterDisabled.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Runs on every opening of the window, so the sentinels are reset to -1 here and
	/// FillResolutions re-reads the live screen, monitor and quality state, dropping any unapplied
	/// edits from the last visit.
	/// </summary>
	void OnEnable ()
	{
		if (restorePurchasesButton != null)
		{
			if (IAPManager.Instance() && IAPManager.Instance().CanShowManualRestoreButton())
			{
				restorePurchasesButton.SetActive(true);
			}
			else
			{
				restorePurchasesButton.SetActive(false);
			}
		}
		currentFullScreen = -1;
		currentResolutionIndex = -1;
		currentResolutionWidth = -1;
		currentResolutionHeight = -1;
		currentMonitorIndex = -1;
		currentQualityIndex = -1;
		resolutionChanged = false;
		FillResolutions();
	}

	void Update ()
	{
		// The flag is cleared before the fetch, so each time it is set produces exactly one
		// opt-out request.
		if (fetchPrivacyStatus)
		{
			fetchPrivacyStatus = false;
			DataPrivacy.FetchOptOutStatus(OnUnityPrivaceOptOutResult);
		}
	}

	void OnManageUnityPrivacy ()
	{
		DataPrivacy.FetchPrivacyUrl(OnUnityPrivacyURLReceived, OnUnityPrivacyFailure);
	}

	void OnUnityPrivacyFailure (string reason)
	{
		Debug.Log("OnUnityPrivacyFailure " + reason);
	}

	void OnUnityPrivacyURLReceived (string url)
	{
		Debug.Log("+++ OnUnityPrivacyURLReceived " + url);
	}

	void OnUnityPrivaceOptOutResult (bool ret)
	{
		Debug.Log("OnUnityPrivaceOptOutResult " + ret);
	}

	void OnChangedSignToNewsletterCheckbox (bool signed)
	{
		CloudSave_UserSession.newsletter_agree = signed;
		ServerWWW.SetNewsletterSetting(signed);
	}

	/// <summary>
	/// The window hides itself only when the controls setup actually opened; the callback below
	/// shows it again and tells the plane steering to refresh.
	/// </summary>
	public void OnShowControlsSetup ()
	{
		if (ControllerInput.OpenControlsSetup(CallbackAfterControlsSetupClosed))
		{
			gameObject.SetActive(false);
		}
	}

	protected void CallbackAfterControlsSetupClosed ()
	{
		gameObject.SetActive(true);
		if (PlaneSteering.instance != null)
		{
			PlaneSteering.instance.AfterControlsSetupClosed();
		}
	}

	/// <summary>
	/// Hidden unlock: each click within 0.4 s of the previous one raises the count, and a slower
	/// click resets it to 0. Clicks at 0, 0.2, 0.4 and 0.6 s give counts 1, 2 and 3, so the fourth
	/// quick click reveals the code.
	/// </summary>
	void OnClickMissionCode ()
	{
		if (Time.unscaledTime - prevClickCodeTime < 0.4f)
		{
			clickCodeCnt++;
			if (clickCodeCnt >= 3)
			{
				showMissionCode = true;
				if (missionTestCode != null)
				{
					missionTestCode.SetActive(showMissionCode);
				}
			}
		}
		else
		{
			clickCodeCnt = 0;
		}
		prevClickCodeTime = Time.unscaledTime;
	}

	/// <summary>
	/// Answers a visibility query by writing result.ret: true on desktop, in the editor, or when a
	/// joystick is attached.
	/// </summary>
	public void Condition_CanShowControllerSetupButton (ShowWhenScriptConditionResult result)
	{
		if (!Platform.mobile || Platform.editor || ControllerInput.HaveAttachedJoystick())
		{
			result.ret = true;
		}
		else
		{
			result.ret = false;
		}
	}

	public void Condition_CanShowControllerSetupButtonWithVibration (ShowWhenScriptConditionResult result)
	{
		if ((!Platform.mobile || Platform.editor || ControllerInput.HaveAttachedJoystick()) && ControllerInput.HaveAttachedJoystickSupportingVibration())
		{
			result.ret = true;
		}
		else
		{
			result.ret = false;
		}
	}

	public void Condition_CanShowControllerSetupButtonWithoutVibration (ShowWhenScriptConditionResult result)
	{
		if ((!Platform.mobile || Platform.editor || ControllerInput.HaveAttachedJoystick()) && !ControllerInput.HaveAttachedJoystickSupportingVibration())
		{
			result.ret = true;
		}
		else
		{
			result.ret = false;
		}
	}

	/// <summary>
	/// Reuses the positive check and inverts its result, so the two conditions always disagree.
	/// </summary>
	public void Condition_CanNotShowControllerSetupButton (ShowWhenScriptConditionResult result)
	{
		Condition_CanShowControllerSetupButton(result);
		result.ret = !result.ret;
	}

	public void Condition_CanShowControlsHelpersCheckbox (ShowWhenScriptConditionResult result)
	{
		if (!Platform.mobile || Platform.editor || ControllerInput.HaveAttachedJoystick())
		{
			result.ret = true;
		}
		else
		{
			result.ret = false;
		}
	}

	public void Condition_CanShowVibrationCheckbox (ShowWhenScriptConditionResult result)
	{
		if (ControllerInput.HaveAttachedJoystickSupportingVibration())
		{
			result.ret = true;
		}
		else
		{
			result.ret = false;
		}
	}

	/// <summary>
	/// Same inversion pattern as above, applied to the vibration checkbox condition.
	/// </summary>
	public void Condition_CanNotShowVibrationCheckbox (ShowWhenScriptConditionResult result)
	{
		Condition_CanShowVibrationCheckbox(result);
		result.ret = !result.ret;
	}

	void OnClickTestKillAllEnemies ()
	{
		TestingHelper.KillEnemies(true, true, true);
	}

	void OnClickTestKillTaskEnemies ()
	{
		TestingHelper.KillEnemies(true, false, true);
	}

	void OnSwitchTestImmortal (bool on)
	{
		if (TestingHelper.instance != null)
		{
			TestingHelper.instance.immortal = testCheckboxImmortal.isChecked;
		}
	}

	void OnSwitchTestFPS (bool on)
	{
		if (TestingHelper.instance != null)
		{
			TestingHelper.instance.showFPS = testCheckboxFPS.isChecked;
		}
	}

	void OnSwitchTestColorSetup (bool on)
	{
		if (TestingHelper.instance != null)
		{
			TestingHelper.instance.dontUseColorSetup = testCheckboxDisableColorSetup.isChecked;
		}
	}

	/// <summary>
	/// The button is hidden after a manual restore starts, so the player cannot start another from
	/// this window.
	/// </summary>
	void OnClickRestorePurchases ()
	{
		if (IAPManager.Instance())
		{
			IAPManager.Instance().OnManualRestore();
			if (restorePurchasesButton)
			{
				restorePurchasesButton.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Rebuilds every settings row from the current* fields, filling negative ones from the system
	/// first. It returns at once when the window has no resolution label.
	/// </summary>
	void FillResolutions ()
	{
		if (resolutionValue == null)
		{
			return;
		}

		MUI_Scroll scroll = GetComponentInChildren<MUI_Scroll>();
		if (!Platform.winStore && scroll != null)
		{
			Vector2 size = new Vector2(0f, 5f);
			scroll.SetSize(size);
			scroll.SetOffset(size / 2f);
			scroll.ResetScroll();
		}

		// Screen.resolutions lists the same size once per refresh rate, so only entries whose size
		// differs from the previous one are kept. Windowed mode also drops any size not strictly
		// smaller than the last entry on both axes. Example: 1280x720, 1920x1080@60, 1920x1080@144
		// gives {1280x720, 1920x1080} in fullscreen and {1280x720} windowed.
		if (!Platform.winStore)
		{
			Resolution[] resolutions = Screen.resolutions;
			if (resolutions.Length == 0)
			{
				return;
			}
			if (currentFullScreen < 0)
			{
				currentFullScreen = Screen.fullScreen ? 1 : 0;
			}
			checkboxFullScreen.isChecked = currentFullScreen == 1;
			if (currentResolutionWidth < 0)
			{
				currentResolutionWidth = Screen.width;
				currentResolutionHeight = Screen.height;
			}
			currentResolutionIndex = -1;
			currentResolutions.Clear();

			int maxWidth = resolutions[resolutions.Length - 1].width;
			int maxHeight = resolutions[resolutions.Length - 1].height;
			for (int i = 0; i < resolutions.Length; i++)
			{
				if (i == 0 || resolutions[i].width != resolutions[i - 1].width || resolutions[i].height != resolutions[i - 1].height)
				{
					if (currentFullScreen == 1 || (resolutions[i].width < maxWidth && resolutions[i].height < maxHeight))
					{
						currentResolutions.Add(resolutions[i]);
						if (resolutions[i].width == currentResolutionWidth && resolutions[i].height == currentResolutionHeight)
						{
							currentResolutionIndex = currentResolutions.Count - 1;
						}
					}
				}
			}
			// If the current size is not in the list, for example after switching to windowed at
			// the largest size, the selection moves to the last listed size and the width and
			// height follow it. When the list is empty the index stays -1 and both arrows show as
			// off.
			if (currentResolutionIndex < 0 && currentResolutions.Count > 0)
			{
				currentResolutionIndex = currentResolutions.Count - 1;
				currentResolutionWidth = currentResolutions[currentResolutionIndex].width;
				currentResolutionHeight = currentResolutions[currentResolutionIndex].height;
			}

			resolutionValue.text = currentResolutionWidth + " x " + currentResolutionHeight;
			resolutionValue.gameObject.SendMessage("TextChanged");
			resolutionPrev.SetActive(currentResolutionIndex > 0);
			resolutionPrev_off.SetActive(currentResolutionIndex <= 0);
			resolutionNext.SetActive(currentResolutionIndex < currentResolutions.Count - 1);
			resolutionNext_off.SetActive(currentResolutionIndex >= currentResolutions.Count - 1);

			// PlayerPrefs.GetInt returns 0 when the key is absent, and any index outside the
			// connected displays falls back to 0.
			if (currentMonitorIndex < 0)
			{
				currentMonitorIndex = PlayerPrefs.GetInt("UnitySelectMonitor");
			}
			if (currentMonitorIndex < 0 || currentMonitorIndex >= Display.displays.Length)
			{
				currentMonitorIndex = 0;
			}
			// Monitors are shown 1-based, so index 0 appears as monitor 1.
			monitorValue.text = Trl.GetFormat("tSettingsMonitorNameFormat", (currentMonitorIndex + 1).ToString());
			monitorValue.gameObject.SendMessage("TextChanged");
			monitorPrev.SetActive(currentMonitorIndex > 0);
			monitorPrev_off.SetActive(currentMonitorIndex <= 0);
			monitorNext.SetActive(currentMonitorIndex < Display.displays.Length - 1);
			monitorNext_off.SetActive(currentMonitorIndex >= Display.displays.Length - 1);
		}
		else
		{
			checkboxFullScreen.gameObject.SetActive(false);
			resolutionLabel.SetActive(false);
			resolutionValue.gameObject.SetActive(false);
			resolutionPrev.SetActive(false);
			resolutionNext.SetActive(false);
			resolutionPrev_off.SetActive(false);
			resolutionNext_off.SetActive(false);
			monitorLabel.SetActive(false);
			monitorValue.gameObject.SetActive(false);
			monitorPrev.SetActive(false);
			monitorNext.SetActive(false);
			monitorPrev_off.SetActive(false);
			monitorNext_off.SetActive(false);
		}

		// The quality label text comes from a translation key built from the quality level's name,
		// after the index is clamped into the names array.
		if (currentQualityIndex < 0)
		{
			currentQualityIndex = QualitySettings.GetQualityLevel();
		}
		if (currentQualityIndex < 0 || currentQualityIndex >= QualitySettings.names.Length)
		{
			currentQualityIndex = 0;
		}
		qualityValue.text = Trl.Get("tSettingsQuality_" + QualitySettings.names[currentQualityIndex]);
		qualityValue.gameObject.SendMessage("TextChanged");
		qualityPrev.SetActive(currentQualityIndex > 0);
		qualityPrev_off.SetActive(currentQualityIndex <= 0);
		qualityNext.SetActive(currentQualityIndex < QualitySettings.names.Length - 1);
		qualityNext_off.SetActive(currentQualityIndex >= QualitySettings.names.Length - 1);

		buttonApplyResolution.SetActive(resolutionChanged);

		// In the editor the labels are overwritten after the refresh, and every change handler
		// returns early, so nothing here alters editor settings.
		if (Platform.editor)
		{
			resolutionValue.text = "NOT SUPPORTED";
			monitorValue.text = "IN";
			qualityValue.text = "EDITOR";
		}
	}

	/// <summary>
	/// Flips currentFullScreen between 0 and 1. The refill then recomputes the list, because
	/// windowed mode offers fewer sizes.
	/// </summary>
	void OnSwitchFullscreen (bool on)
	{
		if (Platform.editor)
		{
			return;
		}
		currentFullScreen = 1 - currentFullScreen;
		resolutionChanged = true;
		FillResolutions();
	}

	void OnPrevResolution ()
	{
		if (Platform.editor)
		{
			return;
		}
		if (currentResolutionIndex <= 0)
		{
			return;
		}
		currentResolutionIndex--;
		currentResolutionWidth = currentResolutions[currentResolutionIndex].width;
		currentResolutionHeight = currentResolutions[currentResolutionIndex].height;
		resolutionChanged = true;
		FillResolutions();
	}

	void OnNextResolution ()
	{
		if (Platform.editor)
		{
			return;
		}
		if (currentResolutionIndex >= currentResolutions.Count - 1)
		{
			return;
		}
		currentResolutionIndex++;
		currentResolutionWidth = currentResolutions[currentResolutionIndex].width;
		currentResolutionHeight = currentResolutions[currentResolutionIndex].height;
		resolutionChanged = true;
		FillResolutions();
	}

	void OnPrevMonitor ()
	{
		if (Platform.editor)
		{
			return;
		}
		if (currentMonitorIndex <= 0)
		{
			return;
		}
		SwitchMonitor(currentMonitorIndex - 1);
	}

	void OnNextMonitor ()
	{
		if (Platform.editor)
		{
			return;
		}
		if (currentMonitorIndex >= Display.displays.Length - 1)
		{
			return;
		}
		SwitchMonitor(currentMonitorIndex + 1);
	}

	/// <summary>
	/// A monitor change needs a restart, so the choice is only recorded here and takes effect in
	/// the message box callback.
	/// </summary>
	void SwitchMonitor (int newIndex)
	{
		restartNewMonitorIndex = newIndex;
		string message = Trl.Get("tSettingsRestartMonitorChange");
		MainMenu.ShowMessageBox(message, MonitorRestartMessageResult);
	}

	/// <summary>
	/// The pending index is cleared on every path. A refusal or an index no longer valid for the
	/// connected displays changes nothing.
	/// </summary>
	void MonitorRestartMessageResult (bool ret)
	{
		if (!ret || restartNewMonitorIndex < 0 || restartNewMonitorIndex >= Display.displays.Length)
		{
			restartNewMonitorIndex = -1;
			return;
		}
		currentMonitorIndex = restartNewMonitorIndex;
		restartNewMonitorIndex = -1;

		Display display = Display.displays[currentMonitorIndex];
		bool tooLarge;
		// Fullscreen may use the display's full size, but windowed needs to be strictly smaller,
		// matching the filter in FillResolutions. Example: 1920x1080 windowed on a 1920x1080
		// display counts as too large and becomes fullscreen at that display's size.
		if (currentFullScreen > 0)
		{
			tooLarge = currentResolutionWidth > display.systemWidth || currentResolutionHeight > display.systemHeight;
		}
		else
		{
			tooLarge = currentResolutionWidth >= display.systemWidth || currentResolutionHeight >= display.systemHeight;
		}
		if (tooLarge)
		{
			currentFullScreen = 1;
			currentResolutionWidth = display.systemWidth;
			currentResolutionHeight = display.systemHeight;
		}

		// The settings are saved and a flag is set so the settings window can open after the
		// restart, then the application quits.
		SaveResolutionToPrefs();
		PlayerPrefs.SetInt("OpenSettingsOnStart", 1);
		PlayerPrefs.Save();
		Application.Quit();
	}

	void OnPrevQuality ()
	{
		if (Platform.editor)
		{
			return;
		}
		if (currentQualityIndex <= 0)
		{
			return;
		}
		currentQualityIndex--;
		// Windows Store builds have no apply button, so quality is saved immediately there;
		// elsewhere it waits for the apply step with the resolution.
		if (Platform.winStore)
		{
			SaveResolutionToPrefs();
		}
		else
		{
			resolutionChanged = true;
		}
		FillResolutions();
	}

	void OnNextQuality ()
	{
		if (Platform.editor)
		{
			return;
		}
		if (currentQualityIndex >= QualitySettings.names.Length - 1)
		{
			return;
		}
		currentQualityIndex++;
		if (Platform.winStore)
		{
			SaveResolutionToPrefs();
		}
		else
		{
			resolutionChanged = true;
		}
		FillResolutions();
	}

	void OnApplyResolutionChanges ()
	{
		if (Platform.editor)
		{
			return;
		}
		if (!resolutionChanged)
		{
			return;
		}
		StartCoroutine(ChangeResolution());
	}

	/// <summary>
	/// On Windows Store only the quality level is stored; elsewhere fullscreen (1 when on, 3
	/// otherwise), resolution and monitor go into PlayerPrefs too. The quality level is also
	/// applied to QualitySettings at once.
	/// </summary>
	void SaveResolutionToPrefs ()
	{
		if (!Platform.winStore)
		{
			PlayerPrefs.SetInt("Screenmanager Fullscreen mode", currentFullScreen <= 0 ? 3 : 1);
			PlayerPrefs.SetInt("Screenmanager Resolution Width", currentResolutionWidth);
			PlayerPrefs.SetInt("Screenmanager Resolution Height", currentResolutionHeight);
			PlayerPrefs.SetInt("UnitySelectMonitor", currentMonitorIndex);
		}
		PlayerPrefs.SetInt("UnityGraphicsQuality", currentQualityIndex);
		QualitySettings.SetQualityLevel(currentQualityIndex);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Saves and applies the pending settings, then waits two frames and two ends of frame. After
	/// that it resets every sentinel so that FillResolutions shows the state read back from the
	/// system instead of the requested values.
	/// </summary>
	IEnumerator ChangeResolution ()
	{
		SaveResolutionToPrefs();
		Screen.SetResolution(currentResolutionWidth, currentResolutionHeight, currentFullScreen > 0);
		yield return null;
		yield return null;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		currentFullScreen = -1;
		currentResolutionIndex = -1;
		currentResolutionWidth = -1;
		currentResolutionHeight = -1;
		currentMonitorIndex = -1;
		currentQualityIndex = -1;
		resolutionChanged = false;
		FillResolutions();
	}
}
