/*
 * Runs the main menu scene. Start settles the T-shirt objects once per run, builds the language
 * buttons from GameConfig localizations and fills the version texts, then may jump straight to the
 * settings or community screen. Update waits for the config download before showing an update
 * notice, and swaps in the new-language screen when GameConfig reports one. The start, exit and
 * cloud coroutines share the loading flag, so only one scene change or quit begins. One message
 * box serves both the two-step delete-save flow and the static ShowMessageBox, told apart by
 * messageBoxCallback and deleteSaveStep.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {
	public GameObject mainScreen;
	public GameObject settingsScreen;
	public GameObject communityScreen;
	public GameObject testBuildText;
	public TextMesh versionText;
	public TextMesh versionUnderscore;
	public TextMesh versionInfo;
	
	public GameObject newLanguageChangeScreen;
	public TextMesh newLanguageChangeText;
	public GameObject langButtonArea;
	public GameObject langButtonPrefab;
	public GameObject langButtonBack;
	
	// Version Text(only for special version)
	public TextMesh specialVersionInfo;
	// update info
	public TextMesh updateAvailableInfo;

	public GameObject creditsAnchor;
	public GameObject creditsScroller;
	public GameObject creditsAnchorTop;
	public GameObject creditsAnchorMid;
	public TextMesh creditsText;
	public GameObject creditsBkg;

	public GameObject[] showTShirtObjects;
	public bool showTShirtObjectAlwaysOnSteam;
	public GameObject[] hideTShirtObjects;
	/// <summary>
	/// Being static, the value outlives scene reloads, so the show or hide choice in Start is made
	/// only once per application run.
	/// </summary>
	static int showTShirts = -1; // -1 - not set, 0 - hide, 1 - show

	public GameObject messageBoxWindow;
	public TextMesh messageBoxText;

	/// <summary>
	/// Holds the first live MainMenu so the static ShowMessageBox can reach its message box; it is
	/// null when no menu exists.
	/// </summary>
	static MainMenu instance;
	
	/// <summary>
	/// Set by the start, exit and cloud coroutines and never cleared here, because each one ends in
	/// a scene load or a quit.
	/// </summary>
	bool loading;
	/// <summary>
	/// Armed in Start when an update label exists; Update clears it after the first check that
	/// succeeds, so the notice is judged once.
	/// </summary>
	bool checkUpdateAvailableInfo;
	/// <summary>
	/// After the first full layout pass, UpdateCreditsText only resets the scroll.
	/// </summary>
	bool creditsUpdated;
	int deleteSaveStep;	// 0 - no delete, 1 - confirm 1 100%, 2 - confirm 2 100%
	/// <summary>
	/// When set, Yes and No go to this callback instead of the delete-save steps.
	/// </summary>
	System.Action<bool> messageBoxCallback;
	
	/// <summary>
	/// The entry at index n holds n+1 offsets: one per language button, plus a last one for the
	/// back button. FillLanguagesScreen checks this count.
	/// </summary>
	public Vector2[][] langPositions = new Vector2[][] {
		new Vector2[] {					// single language
			new Vector2(0, 2)
		},
		new Vector2[] {					// two languages
			new Vector2(0, 2), new Vector2(0, 0.65f),
		},
		new Vector2[] {					// three languages
			new Vector2(0, 2), new Vector2(0, 0.75f), new Vector2(0, -0.6f),
		},
		new Vector2[] {					// four languages
			new Vector2(0, 2), new Vector2(0, 0.75f), new Vector2(0, -0.5f), new Vector2(0, -1.85f)
		},
		new Vector2[] {					// five languages
			new Vector2(-1.1f, 2), new Vector2(1.1f, 2), new Vector2(-1.1f, 0.75f), new Vector2(1.1f, 0.75f), new Vector2(0, -0.6f)
		},
		new Vector2[] {					// six languages
			new Vector2(-1.1f, 2), new Vector2(1.1f, 2), new Vector2(-1.1f, 0.75f), new Vector2(1.1f, 0.75f), new Vector2(0, -0.5f), new Vector2(0, -1.85f)
		},
		new Vector2[] {					// seven languages
			new Vector2(-1.1f, 2), new Vector2(1.1f, 2), new Vector2(-1.1f, 0.75f), new Vector2(1.1f, 0.75f), new Vector2(-1.1f, -0.5f), new Vector2(1.1f, -0.5f), new Vector2(0, -1.85f)
		},		
		new Vector2[] {					// eight languages
			new Vector2(-2.1f, 2), new Vector2(0, 2), new Vector2(2.1f, 2), new Vector2(-2.1f, 0.75f), new Vector2(0, 0.75f), new Vector2(2.1f, 0.75f), new Vector2(0, -0.5f), new Vector2(0, -1.85f)
		},		
		new Vector2[] {					// nine languages
			new Vector2(-2.1f, 2), new Vector2(0, 2), new Vector2(2.1f, 2), new Vector2(-2.1f, 0.75f), new Vector2(0, 0.75f), new Vector2(2.1f, 0.75f), new Vector2(-1.1f, -0.5f), new Vector2(1.1f, -0.5f), new Vector2(0, -1.85f)
		},		
		new Vector2[] {					// ten languages
			new Vector2(-2.1f, 2), new Vector2(0, 2), new Vector2(2.1f, 2), new Vector2(-2.1f, 0.75f), new Vector2(0, 0.75f), new Vector2(2.1f, 0.75f), new Vector2(-2.1f, -0.5f), new Vector2(0, -0.5f), new Vector2(2.1f, -0.5f), new Vector2(0, -1.85f)
		},		

		new Vector2[] {					// 11 languages
			new Vector2(-2.1f, 2.5f), new Vector2(0, 2.5f), new Vector2(2.1f, 2.5f), 
			new Vector2(-2.1f, 1.25f), new Vector2(0, 1.25f), new Vector2(2.1f, 1.25f), 
				new Vector2(-2.1f, 0), new Vector2(0, 0), new Vector2(2.1f, 0), 
					new Vector2(0, -1.25f), new Vector2(0, -2.6f)
		},		
		new Vector2[] {					// 12 languages
			new Vector2(-2.1f, 2.5f), new Vector2(0, 2.5f), new Vector2(2.1f, 2.5f), 
			new Vector2(-2.1f, 1.25f), new Vector2(0, 1.25f), new Vector2(2.1f, 1.25f), 
				new Vector2(-2.1f, 0), new Vector2(0, 0), new Vector2(2.1f, 0), 
					new Vector2(-1.1f, -1.25f), new Vector2(1.1f, -1.25f), new Vector2(0, -2.6f)
		},		
		new Vector2[] {					// 13 languages
			new Vector2(-2.1f, 2.5f), new Vector2(0, 2.5f), new Vector2(2.1f, 2.5f), 
			new Vector2(-2.1f, 1.25f), new Vector2(0, 1.25f), new Vector2(2.1f, 1.25f), 
				new Vector2(-2.1f, 0), new Vector2(0, 0), new Vector2(2.1f, 0), 
					new Vector2(-2.1f, -1.25f), new Vector2(0, -1.25f), new Vector2(2.1f, -1.25f), new Vector2(0, -2.6f),
		},		
		new Vector2[] {					// 14 languages
			new Vector2(-2.1f, 2.5f), new Vector2(0, 2.5f), new Vector2(2.1f, 2.5f), 
			new Vector2(-2.1f, 1.25f), new Vector2(0, 1.25f), new Vector2(2.1f, 1.25f), 
				new Vector2(-2.1f, 0), new Vector2(0, 0), new Vector2(2.1f, 0), 
					new Vector2(-2.1f, -1.25f), new Vector2(0, -1.25f), new Vector2(2.1f, -1.25f), new Vector2(0, -2.5f), new Vector2(0, -3.85f),
		},		
		new Vector2[] {					// 15 languages
			new Vector2(-2.1f, 2.5f), new Vector2(0, 2.5f), new Vector2(2.1f, 2.5f), 
			new Vector2(-2.1f, 1.25f), new Vector2(0, 1.25f), new Vector2(2.1f, 1.25f), 
				new Vector2(-2.1f, 0), new Vector2(0, 0), new Vector2(2.1f, 0), 
					new Vector2(-2.1f, -1.25f), new Vector2(0, -1.25f), new Vector2(2.1f, -1.25f), new Vector2(-1.1f, -2.5f), new Vector2(1.1f, -2.5f), new Vector2(0, -3.85f),
		},		
		new Vector2[] {					// 16 languages
			new Vector2(-2.1f, 2.5f), new Vector2(0, 2.5f), new Vector2(2.1f, 2.5f), 
			new Vector2(-2.1f, 1.25f), new Vector2(0, 1.25f), new Vector2(2.1f, 1.25f), 
				new Vector2(-2.1f, 0), new Vector2(0, 0), new Vector2(2.1f, 0), 
					new Vector2(-2.1f, -1.25f), new Vector2(0, -1.25f), new Vector2(2.1f, -1.25f), new Vector2(-2.1f, -2.5f), new Vector2(0, -2.5f), new Vector2(2.1f, -2.5f), new Vector2(0, -3.85f)
		},			
		new Vector2[] {					// 17 languages
			new Vector2(-2.1f, 2.5f), new Vector2(0, 2.5f), new Vector2(2.1f, 2.5f), 
			new Vector2(-2.1f, 1.25f), new Vector2(0, 1.25f), new Vector2(2.1f, 1.25f), 
				new Vector2(-2.1f, 0), new Vector2(0, 0), new Vector2(2.1f, 0), 
					new Vector2(-2.1f, -1.25f), new Vector2(0, -1.25f), new Vector2(2.1f, -1.25f), new Vector2(-2.1f, -2.5f), new Vector2(0, -2.5f), new Vector2(2.1f, -2.5f), new Vector2(-2.1f, -3.75f), new Vector2(2.1f, -3.75f)
		},		
		new Vector2[] {					// 18 languages
			new Vector2(-2.1f, 2.5f), new Vector2(0, 2.5f), new Vector2(2.1f, 2.5f), 
			new Vector2(-2.1f, 1.25f), new Vector2(0, 1.25f), new Vector2(2.1f, 1.25f), 
				new Vector2(-2.1f, 0), new Vector2(0, 0), new Vector2(2.1f, 0), 
					new Vector2(-2.1f, -1.25f), new Vector2(0, -1.25f), new Vector2(2.1f, -1.25f), new Vector2(-2.1f, -2.5f), new Vector2(0, -2.5f), new Vector2(2.1f, -2.5f), new Vector2(-2.1f, -3.75f), new Vector2(0, -3.75f), new Vector2(2.1f, -3.75f)
		},		
	};
	
	/// <summary>
	/// Only the first menu becomes the instance, so a second one can't take it over.
	/// </summary>
	void Awake () {
		if (instance == null) {
			instance = this;
		}
		if (Adunion4Unity.Instance != null) {
			Adunion4Unity.Instance.CloseBanner();
		}
	}
	
	void OnDestroy () {
		Debug.Log("+++ MainMenu.OnDestroy");

		// The check stops a duplicate being destroyed from clearing a reference that still belongs
		// to the live menu.
		if (instance == this) {
			instance = null;
		}
	}
	
	// Use this for initialization
	void Start () {
		if (showTShirts < 0) { // -1 - not set, 0 - hide, 1 - show
			if (showTShirtObjects != null && showTShirtObjects.Length > 0) {
				// The stored value flips each time it is read, so launches alternate. A stored 1
				// shows the shirts now and saves 0, so the next run hides them.
				showTShirts = PlayerPrefs.GetInt("ShowTShirts", 1);
				PlayerPrefs.SetInt("ShowTShirts", showTShirts <= 0 ? 1 : 0);
				
				// With nothing to hide, the shirt objects are always shown.
				if (hideTShirtObjects == null || hideTShirtObjects.Length <= 0) {
					showTShirts = 1;
				}
				
				// Without a TShirtLink config value the shirts are always hidden, whatever the
				// preference says. If showTShirtObjects is empty the value stays -1, and both
				// loops below leave everything untouched.
				if (!GameConfig.HaveConfigValue("TShirtLink")) {
					showTShirts = 0;
				}
			}
		}
		
		if (showTShirtObjects != null) {
			for (int i = 0; i < showTShirtObjects.Length; i++) {
				showTShirtObjects[i].SetActive(showTShirts > 0);
				if (showTShirts > 0) {
					// DontRequireReceiver lets objects without a SetUrl handler take the link
					// silently.
					showTShirtObjects[i].SendMessage("SetUrl", GameConfig.GetConfigValue("TShirtLink"), SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
		if (showTShirts > 0) {
			if (hideTShirtObjects != null) {
				for (int i = 0; i < hideTShirtObjects.Length; i++) {
					hideTShirtObjects[i].SetActive(false);
				}
			}
		}

		// The placeholder area and the prefab are both destroyed inside, so this has to run only
		// once per menu.
		FillLanguagesScreen();
		
		if (specialVersionInfo && Platform.testVersionWithoutSaves) {
			specialVersionInfo.text = "INTERNAL TESTING VERSION";
		}

		if (updateAvailableInfo) {
			// The label stays hidden until Update confirms a newer version and a store link.
			updateAvailableInfo.gameObject.SetActive(false);
			checkUpdateAvailableInfo = true;
		}
		
		if (testBuildText != null) {
			testBuildText.SetActive(false);
		}
		
		if (versionText) {
			versionText.text = Trl.Get("tVerPrefix") + " " + GameConfig.GetApplicationVersion();
			Debug.Log("+++ " + versionText.text);
			
			versionText.transform.parent.gameObject.SetActive(true);
			versionText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
			
			// Underscores are added until their rendered width reaches the version text's width.
			// The count caps this at 15 more, so there are never more than 16 underscores.
			if (versionUnderscore && versionUnderscore.gameObject.activeSelf) {
				versionUnderscore.text = "_";
				int count = 0;
				Renderer rVersionUnderscore = versionUnderscore.GetComponent<Renderer>();
				Renderer rVersionText = versionText.GetComponent<Renderer>();
				while (rVersionUnderscore.bounds.size.x < rVersionText.bounds.size.x && count < 15) {
					versionUnderscore.text += "_";
					count++;
				}
			}
		}
		
		if (versionInfo) {
			string s;
			// A per-version translation key overrides the plain "Ver. x" text.
			if (Trl.Has("tVersionInfo" + GameConfig.GetApplicationVersion())) {
				s = Trl.Get("tVersionInfo" + GameConfig.GetApplicationVersion());
			}
			else {
				s = "Ver. " + GameConfig.GetApplicationVersion();
			}
			// Line endings are made plain before splitting, so CRLF text does not leave a stray
			// carriage return on each line.
			string[] lines = s.Replace("\r\n", "\n").Split(new char[] {"\n"[0]});
			s = string.Empty;
			for (int i = 0; i < lines.Length; i++) {
				// Tagged lines are filtered by platform and their tag is cut off: <net> is always
				// kept, <kbd> only with a keyboard, <android> only on Android. For example
				// "<kbd>Press F1" becomes "Press F1" or is dropped. Skipped lines add no blank
				// line, because the newline is only added before a kept line.
				if (lines[i].StartsWith("<net>")) {
					lines[i] = lines[i].Substring(5);
				}
				else if (lines[i].StartsWith("<kbd>")) {
					if (!Platform.keyboardAvailable) {
						continue;
					}
					lines[i] = lines[i].Substring(5);
				}
				else if (lines[i].StartsWith("<android>")) {
					if (!Platform.android) {
						continue;
					}
					lines[i] = lines[i].Substring(9);
				}
				if (s.Length > 0) {
					s += "\n";
				}
				s += lines[i];
			}
			versionInfo.text = s;
		}
		
		// The flag works once: it is deleted and saved before the settings screen opens, so the
		// next visit shows the main screen.
		if (PlayerPrefs.GetInt("OpenSettingsOnStart") > 0) {
			PlayerPrefs.DeleteKey("OpenSettingsOnStart");
			PlayerPrefs.Save();
			mainScreen.SetActive(false);
			settingsScreen.SetActive(true);
		}
		else { // try to show community
			// The community screen appears at 10, 20 and 30 finished missions. Storing the number
			// shown stops a milestone repeating. With 20 finished and 10 stored, it shows and
			// stores 20. Only one number can equal the count, so it opens at most once.
			int[] numbers = {10, 20, 30};
			foreach (int number in numbers) {
				if (PlayerPrefs.GetInt("ShowCommunityScreen") != number && Player.GetFinishedMessionsInAllNations() == number) {
					PlayerPrefs.SetInt("ShowCommunityScreen", number);
					PlayerPrefs.Save();
					mainScreen.SetActive(false);
					communityScreen.SetActive(true);
				}
			}
		}
	}
	
	void Update () {
		// Polled every frame until the config download connection succeeds. After that the flag is
		// cleared, so the notice is set up once.
		if (checkUpdateAvailableInfo && GameConfig.IsCurrentConfigDownloadConnectionSucceeded()) {
			checkUpdateAvailableInfo = false;
			
			if (GameConfig.GetNewerApplicationVersionAvailable().Length > 0) {
				string link = string.Empty;
				// The store link is picked by platform. On any other platform it stays empty and
				// no notice appears.
				if (Platform.amazonAppstore) {
					link = GameConfig.GetConfigValue("UpdatesLink_AmazonAppstore");
				}
				else if (Platform.amazonUnderground) {
					link = GameConfig.GetConfigValue("UpdatesLink_AmazonUnderground");
				}
				else if (Platform.google) {
					link = GameConfig.GetConfigValue("UpdatesLink_Google");
				}
				
				if (link.Length > 0) {
					updateAvailableInfo.text = Trl.GetFormat("tAppUpdateAvailableInfo", GameConfig.GetNewerApplicationVersionAvailable());
					Debug.Log("+++ " + updateAvailableInfo.text);
					updateAvailableInfo.gameObject.SetActive(true);
					updateAvailableInfo.gameObject.SendMessage("SetUrl", link);
				}
			}
		}
		
		// Hiding mainScreen here also stops the check firing again until the main screen is shown
		// once more.
		if (mainScreen.activeSelf && GameConfig.HaveNewLanguageInfo()) {
			newLanguageChangeText.text = GameConfig.GetNewLanguageInfoMessage();
			
			mainScreen.SetActive(false);
			newLanguageChangeScreen.SetActive(true);
		}
	}

	void OnStartGame () {
		if (loading) { return; }
		StartCoroutine(OnStartGameYielded());
	}

	IEnumerator OnStartGameYielded () {
		// The loading flag is checked again inside the coroutine, so two coroutines started in the
		// same frame can't both load.
		if (loading) { yield break; }
		loading = true;

		// Waits one frame before loading the ChooseNation scene.
		yield return null;
		SceneManager.LoadScene("ChooseNation");
	}
	
	void OnExit () {
		if (loading) { return; }
		StartCoroutine(OnExitYielded());
	}

	IEnumerator OnExitYielded () {
		if (loading) { yield break; }
		loading = true;

		// The save comes first, then a one-second fade. The 0.99 second wait lets the fade nearly
		// finish before the quit.
		MUI_data.Save();
		Fade.Out(1.0f);
		yield return new WaitForSeconds(0.99f);
		Application.Quit();
	}
	
	void OnCloud () {
		Debug.Log("+++ MainMenu.OnCloud ");
	}

	/// <summary>
	/// Returns without doing anything for the no-saves test build or while a cloud login is
	/// running. Otherwise it takes the loading flag, fades for 0.35 seconds and loads the cloud
	/// save scene after 0.3 seconds.
	/// </summary>
	IEnumerator OnCloudYielded () {
		if (Platform.testVersionWithoutSaves) { yield break; }
		
		// wait for login
		if (CloudSave_Controller.Instance.IsLoggingIn()) { yield break; }
		
		if (loading) { yield break; }
		loading = true;
		
		Fade.Out(0.35f);
		yield return new WaitForSeconds(0.3f);
		SceneManager.LoadScene(CloudSave_Config.cloudSaveSceneName);
	}
	
	void SaveSettings () {
		MUI_data.Save();
	}
	
	void FillLanguagesScreen () {
		// The placeholder's bounds are read before it is destroyed. All button positions are
		// worked out from this rectangle.
		Bounds areaBounds = langButtonArea.GetComponent<Renderer>().bounds;
		Destroy(langButtonArea);
		LocalizationInfo[] localizationsInfo = GameConfig.GetLocalizationsInfo();
		
		int length = localizationsInfo.Length;
		// Beyond the table's last row the count is clamped to that row's index, so only that many
		// languages get buttons and an error is logged.
		if (length >= langPositions.Length) {
			Debug.LogError("MainMenu - not enough langPositions");
			length = langPositions.Length - 1;
		}
		
		Vector2[] pos = langPositions[length];
		if (pos.Length != length + 1) {
			Debug.LogError("MainMenu - langPositions - invalid number of items on index=" + length);
		}

		int i = 0;
		for (; i < length; i++) {
			GameObject button = Instantiate(langButtonPrefab, langButtonPrefab.transform.position, langButtonPrefab.transform.rotation);
			// The click component is looked up by type name and gets the language code as its
			// parameter. The code also names the button object.
			button.GetComponent("MUI_click_CallFunction_String").SendMessage("SetParam", localizationsInfo[i].languageCode);
			button.name = localizationsInfo[i].languageCode;
			button.transform.parent = langButtonPrefab.transform.parent;
			
			Vector3 pos2 = button.transform.position;
			// Each offset is measured in thirds of the area's half-size. With extents (3, 1.5),
			// offset (2.1, 2) puts the button 2.1 right of and 1 above the center.
			pos2.x = areaBounds.center.x + pos[i].x * areaBounds.extents.x / 3f;
			pos2.y = areaBounds.center.y + pos[i].y * areaBounds.extents.y / 3f;
			button.transform.position = pos2;
			
			TextMesh t = button.transform.GetChild(0).GetComponent<TextMesh>();
			t.text = localizationsInfo[i].name;
			
			// The label's first child, when it holds a TextMesh, is refreshed with the same name
			// and told the text changed.
			if (t.transform.childCount > 0) {
				t = t.transform.GetChild(0).GetComponent<TextMesh>();
				if (t != null) {
					t.text = localizationsInfo[i].name;
					t.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
			// After the loop, i equals length, so the back button takes the row's last offset.
			if (langButtonBack != null) {
				Vector3 pos2 = langButtonBack.transform.position;
				pos2.x = areaBounds.center.x + pos[i].x * areaBounds.extents.x / 3f;
				pos2.y = areaBounds.center.y + pos[i].y * areaBounds.extents.y / 3f;
				langButtonBack.transform.position = pos2;
			}
		
		// The prefab has to outlive the loop above, since every button is cloned from it.
		Destroy(langButtonPrefab);
	}
	
	void SetLanguage (string lan) {
		Trl.SetLanguage(lan);
		
		// FindObjectsOfTypeAll also finds inactive objects, so hidden screens are translated again
		// too, not just the visible one.
		Object[] translates = Resources.FindObjectsOfTypeAll(typeof(Translate));
		Debug.Log("Set Language " + lan + "  tran len: " + translates.Length);
		foreach (Translate t in translates) {
			t.TranslateText();
			MUI_CreateTextShadow cts = t.gameObject.GetComponent<MUI_CreateTextShadow>();
			if (cts != null) {
				cts.TextChanged();
			}
		}
		
		if (GameConfig.instance) {
			GameConfig.instance.CheckUpdateChangedLanguage(lan);
		}
		
		ControllerInput.OnChangedLanguage();
	}
	
	void OnApplyNewLanguageChange () {
		if (GameConfig.instance) {
			GameConfig.instance.OnApplyNewLanguageChange();		
		}
	}
	
	private void UpdateCreditsText() {
		if (!creditsText || !creditsBkg) {
			return;
		}
		
		// Update Scroller Size
		MUI_Scroll creditsScroll = creditsScroller.GetComponent<MUI_Scroll>();
		// Later calls only reset the scroll, so the background does not grow again.
		if (creditsUpdated) {
			creditsScroll.ResetScroll();
			return;
		}
		creditsUpdated = true;
		
		// Update Anchor Scale
		creditsAnchor.SendMessage("UpdateScale");
		
		// Calculate Scale Diff On Y
		float bkgScaleY = creditsBkg.transform.localScale.y;
		float bkgPosY = creditsBkg.transform.localPosition.y;
		float textSizeY = creditsText.GetComponent<Renderer>().bounds.size.y;
		
		// Update Credits Text
		creditsText.text = Trl.Get("tCredits");
		if (Trl.Has("tCredits2")) {
			creditsText.text += "\n\n\n" + Trl.Get("tCredits2");
		}
		creditsText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		
		Vector3 scaleVector3 = creditsBkg.transform.localScale;
		// The background grows by the height the new text added, turned into local units by the
		// anchor's y scale. The growth is clamped at zero, so it never shrinks. If the scale is
		// 10, the text grows 4 units and the anchor scale is 2, the new scale is 12.
		scaleVector3.y = bkgScaleY + Mathf.Max(creditsText.GetComponent<Renderer>().bounds.size.y - textSizeY, 0) / creditsAnchor.transform.localScale.y;
		creditsBkg.transform.localScale = scaleVector3;
		creditsBkg.SendMessage("Calculate", SendMessageOptions.DontRequireReceiver);
		
		// Update Bkg Pos
		Vector3 posVector3 = creditsBkg.transform.localPosition;
		// The background moves down by half its growth, so it stretches downward. In the example
		// above it moves down 1.
		posVector3.y = bkgPosY - (creditsBkg.transform.localScale.y - bkgScaleY) / 2;
		creditsBkg.transform.localPosition = posVector3;
	
		// Update Scroller Size		
		Vector2 scrollSize = creditsScroll.size;
		float sizeY = creditsBkg.GetComponent<Renderer>().bounds.size.y;
		// The visible height is twice the distance from the top anchor to the middle anchor.
		float creditsAnchorSize = Mathf.Abs(creditsAnchorTop.transform.position.y - creditsAnchorMid.transform.position.y) * 2;
		// Scroll range is the background height beyond the visible area plus 3, in local units,
		// plus 3 more, then doubled. A height of 20 with a visible 10 and an anchor scale of 2
		// gives (13 / 2 + 3) * 2 = 19.
		scrollSize.y = Mathf.Max(sizeY - creditsAnchorSize + 3, 0);
		scrollSize.y /= creditsAnchor.transform.localScale.y;
		scrollSize.y += 3;
		creditsScroll.SetSize(scrollSize * 2);
		creditsScroll.SetSizeMinY(0);
		creditsScroll.ResetScroll();
	}
	
	void OnDeleteSave () {
		// Deleting saves needs two separate Yes answers.
		StartCoroutine(ShowDeleteMessage(1));
	}
	
	IEnumerator ShowDeleteMessage (int step) {
		// Clearing the callback routes the next Yes or No to the delete steps. The main screen
		// stays hidden until the flow ends.
		messageBoxCallback = null;
		mainScreen.SetActive(false);
		// Before the second warning the box is hidden for a second, so the two prompts read as
		// separate dialogs.
		if (step == 2) {
			messageBoxWindow.SetActive(false);
			yield return new WaitForSeconds(1f);
		}
		
		messageBoxWindow.SetActive(true);
		// The first warning's text depends on whether in-app purchases are in use. The second
		// warning has a single key.
		messageBoxText.text = Trl.Get(step == 1 ? (Platform.useIAP ? "tDeleteAllNationsSaveWarningInfo1" : "tDeleteAllNationsSaveWarningInfo1_noIAP") : "tDeleteAllNationsSaveWarningInfo2");
		messageBoxText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		// The step is set only after the wait, so during that second a Yes press still counts as
		// step 1.
		deleteSaveStep = step;
	}
	
	void OnMessageBoxYes () {
		// An outside callback takes priority. With no callback and step 0, Yes does nothing.
		if (messageBoxCallback != null) {
			messageBoxWindow.SetActive(false);
			messageBoxCallback(true);
		}
		else if (deleteSaveStep == 1) {
			StartCoroutine(ShowDeleteMessage(2));
		}
		else if (deleteSaveStep == 2) {
			// The step is reset before the delete, so a repeated Yes can't trigger a second
			// deletion.
			deleteSaveStep = 0;
			Player.DeleteAllSaves(true);
			messageBoxWindow.SetActive(false);
			mainScreen.SetActive(true);
		}
	}
	
	void OnMessageBoxNo () {
		if (messageBoxCallback != null) {
			messageBoxWindow.SetActive(false);
			messageBoxCallback(false);
		}
		else {
			// A No press only closes the box and returns to the main screen. It leaves
			// deleteSaveStep unchanged.
			messageBoxWindow.SetActive(false);
			mainScreen.SetActive(true);
		}
	}
	
	/// <summary>
	/// Returns false when no menu is alive, so callers can tell the box never appeared. It does not
	/// hide mainScreen. The callback stays set after an answer until ShowDeleteMessage clears it.
	/// </summary>
	public static bool ShowMessageBox (string msg, System.Action<bool> resultCallback) {
		if (instance == null) { return false; }

		instance.messageBoxWindow.SetActive(true);
		instance.messageBoxText.text = msg;
		instance.messageBoxText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		instance.messageBoxCallback = resultCallback;

		return true;
	}

	/// <summary>
	/// Runs every time the menu component is enabled, not only on the first load.
	/// </summary>
	void OnEnable () {
		Debug.Log("+++ MainMenu.OnEnable");
		AdVedioCallBack.Instance.ShowDelayFullScreen("10");
	}
	
	void OnDisable () {
		Debug.Log("+++ MainMenu.OnDisable");
	}
}
