/*
 * Runs the game's config download and cloud-save calls over real HTTP against a GameServer, and
 * exercises the settings window. The constructor creates the server's folder, starts the server
 * and points CloudSave_Config at it, and Dispose stops it. Tests either write files into
 * server.folder before StartConfig, or log in by setting the static session fields before calling
 * ServerWWW. Until then steps frames until the server's answer has come back through its
 * callbacks. Window builds the settings window by reflection, so every public field of
 * WindowSettings gets an object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Rewired.UI.ControlMapper;
using UnityEngine;
using Xunit;

// Config download and cloud-save requests against the stand-in server (started here on a free loopback port), and
// the settings window
public class ServerTests : GameTest
{
	/// <summary>
	/// Gives the folder the config files are served from, the base url, and the accounts map that
	/// tests read, keyed by e-mail.
	/// </summary>
	readonly GameServer server;

	public ServerTests()
	{
		// The types passed to Restart are the ones whose statics or components these tests set or
		// read, down to IAPManager and MainMenu in the last tests.
		Restart(typeof(GameConfig), typeof(Trl), typeof(CloudSave_UserSession), typeof(CloudSave_Config), typeof(CloudSave_GameInterface), typeof(ServerWWW), typeof(IAPManager), typeof(ControllerInput), typeof(MainMenu));
		server = new GameServer(Path.Combine(dataPath, "server"));
		// The folder has to exist even when a test writes no file, because the null theory case
		// expects a successful connection that finds no GameConfig.txt.
		Directory.CreateDirectory(server.folder);
		server.Start(0);
		// Cloud-save requests go under /cloudsave, while StartConfig sends config requests to
		// /Warplanes/Android on the same server.
		CloudSave_Config.URLtoServer = server.url + "/cloudsave";
	}

	public override void Dispose()
	{
		// The first config test already stops the server partway through, so there this is a
		// second Stop.
		server.Stop();
		base.Dispose();
	}

	// requests run on real HTTP: frames until they are answered
	static void Until(Func<bool> done)
	{
		// Gives at most 500 rounds of one frame plus 10 ms of sleep, so the wait lasts at least
		// about 5 seconds before it gives up.
		for (int i = 0; i < 500 && !done(); i++)
		{
			Frames(1);
			Thread.Sleep(10);
		}
		// Checks once more so that a condition never reached fails the test instead of returning
		// quietly.
		Assert.True(done());
	}

	void StartConfig()
	{
		GameObject config = new GameObject("GameConfig");
		// The object stays inactive while serverUrl is set, so GameConfig's Awake and OnEnable run
		// only on activation and already see the URL.
		config.SetActive(false);
		config.AddComponent<GameConfig>().serverUrl = server.url + "/Warplanes/Android";
		config.SetActive(true);
		// Waits for the attempt to finish, whether it worked or not, so the run with the server
		// stopped returns too.
		Until(GameConfig.IsConfigDownloadAttemptFinished);
	}

	static void LogIn(string mail)
	{
		// Logging in only fills the static session fields and sends no request. The session id is
		// made from the mail, so each account gets its own.
		CloudSave_UserSession.logged_email = mail;
		CloudSave_UserSession.logged_password = "secret";
		CloudSave_UserSession.session_id = "SID-" + mail;
	}

	// the settings window as its prefab holds it: a child for each of its objects, texts and checkboxes
	static WindowSettings Window()
	{
		GameObject root = new GameObject("WindowSettings");
		// Inactive, so all fields are filled before WindowSettings' Awake and OnEnable run.
		root.SetActive(false);
		WindowSettings window = root.AddComponent<WindowSettings>();
		// GetFields returns only public fields. Each one gets a child named after it, but only
		// GameObject, TextMesh and CloudSave_Checkbox fields are assigned; fields of other types
		// stay unset.
		foreach (FieldInfo f in typeof(WindowSettings).GetFields())
		{
			GameObject child = new GameObject(f.Name);
			child.transform.SetParent(root.transform, false);
			if (f.FieldType == typeof(GameObject))
				f.SetValue(window, child);
			else if (f.FieldType == typeof(TextMesh))
			{
				f.SetValue(window, child.AddComponent<TextMesh>());
				child.AddComponent<MUI_setup_LineBreak>();
			}
			else if (f.FieldType == typeof(CloudSave_Checkbox))
				f.SetValue(window, child.AddComponent<CloudSave_Checkbox>());
		}
		// onSwitchMethod is the message the checkbox sends when clicked; the newsletter and
		// fullscreen tests rely on these two.
		window.newsletterCheckbox.onSwitchMethod = "OnChangedSignToNewsletterCheckbox";
		window.checkboxFullScreen.onSwitchMethod = "OnSwitchFullscreen";
		root.SetActive(true);
		return window;
	}

	[Fact]
	public void GameConfigTakesNewerConfigAndLanguageFromTheServerAndKeepsThemWhenItIsDown()
	{
		// ConfigVersion 1.1.0 is newer than the built-in 1.0.0 and lists locen.txt at version 2.
		// Only locen.txt is served; locde.txt is not.
		File.WriteAllText(Path.Combine(server.folder, "GameConfig.txt"), "GameID = Warplanes\nConfigVersion = 1.1.0\nApplicationVersion = 1.2.0\nloc = locen.txt 2 English Switch?\nloc = locde.txt 1 Deutsch Umstellen?");
		File.WriteAllText(Path.Combine(server.folder, "locen.txt"), "tReward = Prize");
		StartConfig();
		// The language file arrives after the config attempt finishes, so this waits for its
		// stored version to reach 2.
		Until(() => PlayerPrefs.GetString("locEN_ver") == "2");
		Assert.Equal("1.1.0", GameConfig.GetConfigValue("ConfigVersion"));
		Assert.Equal("1.2.0", GameConfig.GetNewerApplicationVersionAvailable());
		Assert.Equal("Prize", Trl.Get("tReward"));

		// Second run: the server is down, and the game quits and comes back on the same dataPath.
		// Restart then clears GameConfig and Trl, so 1.1.0 and "Prize" can come only from what the
		// first run saved.
		server.Stop();
		Application.Quit();
		Host.Reset(dataPath);
		Restart(typeof(GameConfig), typeof(Trl));
		StartConfig();
		Assert.False(GameConfig.IsCurrentConfigDownloadConnectionSucceeded());
		Assert.Equal("1.1.0", GameConfig.GetConfigValue("ConfigVersion"));
		Assert.Equal("Prize", Trl.Get("tReward"));
	}

	/// <summary>
	/// A different GameID and an older version (0.9.0) are both refused, just as a missing file is.
	/// Each case connects yet keeps 1.0.0, and only the missing file logs its message.
	/// </summary>
	[Theory]
	[InlineData("GameID = Othergame\nConfigVersion = 2.0.0")]
	[InlineData("GameID = Warplanes\nConfigVersion = 0.9.0")]
	[InlineData(null)]
	public void ServerConfigIsTakenOnlyForThisGameAndANewerVersion(string config)
	{
		if (config != null)
			File.WriteAllText(Path.Combine(server.folder, "GameConfig.txt"), config);
		StartConfig();
		Assert.True(GameConfig.IsCurrentConfigDownloadConnectionSucceeded());
		Assert.Equal("1.0.0", GameConfig.GetConfigValue("ConfigVersion"));
		Assert.Equal(config == null, Logged("connection succeeded but there is no file on server"));
	}

	[Fact]
	public void NewsletterCheckboxSendsSetNewsletterForTheSessionAndTheServerKeepsIt()
	{
		// Without a CloudSave object a request fails with CloudSaveNotInitialized, as the error
		// test shows.
		Add<CloudSave_GameInterface>("CloudSave");
		// Sent before LogIn, so it ends in the CloudSaveNotLoggedIn error callback and creates no
		// account.
		ServerWWW.SetNewsletterSetting(true);
		Frames(1);
		Assert.True(Logged("ErrorCallback CloudSaveNotLoggedIn"));

		LogIn("pilot@example.com");
		WindowSettings window = Window();
		Frames(1);
		// Once logged in, the window shows the newsletter checkbox and hides the disabled notice.
		Assert.True(window.newsletterCheckbox.gameObject.activeSelf);
		Assert.False(window.newsletterDisabled.activeSelf);
		window.newsletterCheckbox.Click();
		// Click sets the flag locally at once; the server's copy changes only after the request is
		// answered.
		Assert.True(CloudSave_UserSession.newsletter_agree);
		Until(() => server.accounts.ContainsKey("pilot@example.com") && server.accounts["pilot@example.com"].newsletter);
		// The server holds exactly one account, so the call made before logging in added none.
		Assert.Single(server.accounts);
	}

	[Fact]
	public void PlayerNameChangesOnlyWhenTheServerTakesIt()
	{
		Add<CloudSave_GameInterface>("CloudSave");
		List<bool> results = new List<bool>();
		LogIn("pilot@example.com");
		// results.Add is the success callback and takes the server's true or false; no error
		// callback is given.
		ServerWWW.ChangePlayerName("Ace", results.Add, null);
		Until(() => results.Count == 1);
		Assert.Equal("Ace", CloudSave_UserSession.logged_player_name);

		LogIn("wingman@example.com");
		CloudSave_UserSession.logged_player_name = "Wingman";
		// "ace" differs from the other account's "Ace" only in case. The server answers false, so
		// the local name stays "Wingman" and the server keeps "Ace".
		ServerWWW.ChangePlayerName("ace", results.Add, null);
		Until(() => results.Count == 2);
		Assert.Equal(new[] { true, false }, results);
		Assert.Equal("Wingman", CloudSave_UserSession.logged_player_name);
		Assert.Equal("Ace", server.accounts["pilot@example.com"].playerName);
	}

	[Fact]
	public void GiftRequestsReportTheServersAnswer()
	{
		Add<CloudSave_GameInterface>("CloudSave");
		List<bool> results = new List<bool>();
		LogIn("wingman@example.com");
		// No gift exists yet, so this gives false. After the other account adds a gift, the same
		// id "1" gives true, so that gift got id 1.
		ServerWWW.DonePlayerGift("1", results.Add, null);
		Until(() => results.Count == 1);
		LogIn("pilot@example.com");
		ServerWWW.AddPlayerGift("wingman@example.com", "sku_warplanes_fighters_5", "for you", results.Add, null);
		Until(() => results.Count == 2);
		LogIn("wingman@example.com");
		ServerWWW.DonePlayerGift("1", results.Add, null);
		Until(() => results.Count == 3);
		Assert.Equal(new[] { false, true, true }, results);
	}

	[Fact]
	public void RequestsFailWithoutCloudSaveOrSessionOrServer()
	{
		// Three failures come in order: no CloudSave object, then no session, then no server
		// listening.
		List<ServerWWWErrorCode> errors = new List<ServerWWWErrorCode>();
		ServerWWW.ChangePlayerName("Ace", null, errors.Add);
		Frames(1);
		Add<CloudSave_GameInterface>("CloudSave");
		ServerWWW.ChangePlayerName("Ace", null, errors.Add);
		Frames(1);
		LogIn("pilot@example.com");
		// Loopback port 9 is expected to have no listener, which gives ErrorConnectingServer.
		CloudSave_Config.URLtoServer = "http://127.0.0.1:9/cloudsave";
		ServerWWW.ChangePlayerName("Ace", null, errors.Add);
		Until(() => errors.Count == 3);
		Assert.Equal(new[] { ServerWWWErrorCode.CloudSaveNotInitialized, ServerWWWErrorCode.CloudSaveNotLoggedIn, ServerWWWErrorCode.ErrorConnectingServer }, errors);
		// The name is unchanged because none of the three requests reached a server that took it.
		Assert.Equal("", CloudSave_UserSession.logged_player_name);
	}

	[Fact]
	public void SettingsWindowChangesQualityAndOpensTheControlsAndTheQualityPersists()
	{
		ControlMapper mapper = Add<ControlMapper>("ControlMapper");
		Add<ControllerInput>("ControllerInput");
		WindowSettings window = Window();
		// Gives the window a few frames to fill in its values before they are read.
		Frames(4);
		Assert.Equal("High", window.qualityValue.text);
		// Stepping quality takes "High" to "Very high" and shows the apply button until the change
		// is applied.
		window.SendMessage("OnNextQuality");
		Assert.Equal("Very high", window.qualityValue.text);
		Assert.True(window.buttonApplyResolution.activeSelf);
		window.SendMessage("OnApplyResolutionChanges");
		Frames(4);
		Assert.False(window.buttonApplyResolution.activeSelf);

		// Opening the controls setup opens the mapper without its keyboard page and hides this
		// window; closing the mapper shows the window again.
		window.OnShowControlsSetup();
		Assert.True(mapper.isOpen);
		Assert.False(mapper.showKeyboard);
		Assert.False(window.gameObject.activeSelf);
		mapper.Close(true);
		Assert.True(window.gameObject.activeSelf);

		// After the reset, quality level 4 is still set and a new window shows "Very high", so
		// that label stands for level 4.
		Host.Reset(dataPath);
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Assert.Equal("Very high", Window().qualityValue.text);
	}

	[Fact]
	public void WindowedModeOffersOnlySmallerResolutionsAndTheChoiceIsSaved()
	{
		WindowSettings window = Window();
		Frames(1);
		// The defaults are 1920 x 1080, full screen.
		Assert.Equal("1920 x 1080", window.resolutionValue.text);
		Assert.True(window.checkboxFullScreen.isChecked);
		// Turning full screen off moves to 1280 x 720 and hides resolutionNext, so the list offers
		// no further step from there.
		window.checkboxFullScreen.Click();
		Assert.Equal("1280 x 720", window.resolutionValue.text);
		Assert.False(window.resolutionNext.activeSelf);
		window.SendMessage("OnApplyResolutionChanges");
		Frames(4);
		// In Unity's FullScreenMode, 3 is Windowed; the width and mode are read back from
		// PlayerPrefs and from Screen.
		Assert.Equal(3, PlayerPrefs.GetInt("Screenmanager Fullscreen mode"));
		Assert.Equal(1280, PlayerPrefs.GetInt("Screenmanager Resolution Width"));
		Assert.False(Screen.fullScreen);
		Assert.Equal(1280, Screen.width);
	}

	[Fact]
	public void NextMonitorAsksThenSavesItAndRestarts()
	{
		// Two displays give "next monitor" a target. The finally block puts back a single display
		// so later tests see one.
		Display.displays = new[] { new Display(), new Display() };
		try
		{
			GameObject menu = new GameObject("MainMenu");
			menu.SetActive(false);
			MainMenu mainMenu = menu.AddComponent<MainMenu>();
			// The message box fields are set while the menu is inactive, before MainMenu's Awake
			// and OnEnable run.
			mainMenu.messageBoxWindow = new GameObject("MessageBox");
			mainMenu.messageBoxText = Add<TextMesh>("MessageBoxText");
			menu.SetActive(true);
			WindowSettings window = Window();
			Assert.Equal("Monitor 1", window.monitorValue.text);
			// The monitor does not switch at once: a restart question appears. Answering yes
			// stores monitor index 1, flags the settings to open on start, and asks to quit.
			window.SendMessage("OnNextMonitor");
			Assert.Equal(Trl.Get("tSettingsRestartMonitorChange"), mainMenu.messageBoxText.text);
			menu.SendMessage("OnMessageBoxYes");
			Assert.Equal(1, PlayerPrefs.GetInt("UnitySelectMonitor"));
			Assert.Equal(1, PlayerPrefs.GetInt("OpenSettingsOnStart"));
			Assert.True(Host.quitRequested);
		}
		finally
		{
			Display.displays = new[] { new Display() };
		}
	}

	[Fact]
	public void RestorePurchasesGoesToIAPManager()
	{
		WindowSettings window = Window();
		// The restore button is hidden here, yet the message still reaches IAPManager, which logs
		// that there is nothing to restore.
		Assert.False(window.restorePurchasesButton.activeSelf);
		window.SendMessage("OnClickRestorePurchases");
		Assert.True(Logged("IAPManager: OnManualRestore: nothing to restore"));
	}
}
