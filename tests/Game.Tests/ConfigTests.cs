/*
 * Checks GameConfig and Trl against the test config: its values, version numbers and language
 * list, the parser's comment rule, a language switch with Translate and TranslateFormat
 * components, and a download attempt that fails against a closed local port.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ConfigTests : GameTest
{
	// reaches GameConfig's protected parser
	class ConfigReader : GameConfig
	{
		public static string Value(string text, string key) { return GetConfigValue(ReadConfigValues(text), key); }
	}

	public ConfigTests()
	{
		Restart(typeof(GameConfig), typeof(Trl), typeof(MUI_data), typeof(Fade));
	}

	[Fact]
	public void GameConfigReadsItsValuesVersionsAndLanguages()
	{
		Assert.Equal("Warplanes", GameConfig.GetConfigValue("GameID"));
		Assert.Equal("1.0.0", GameConfig.GetApplicationVersion());
		// Each version part takes two digits: "1.2.3" is 1·1000000 + 2·10000 + 3·100 = 1020300, so
		// "1.10" (1100000) ranks above "1.9.9" (1090900).
		Assert.Equal(1020300, GameConfig.GetVersionNumber("1.2.3"));
		Assert.True(GameConfig.GetVersionNumber("1.10") > GameConfig.GetVersionNumber("1.9.9"));
		LocalizationInfo[] langs = GameConfig.GetLocalizationsInfo();
		Assert.Equal(2, langs.Length);
		Assert.Equal("en", langs[0].languageCode);
		Assert.Equal("de", langs[1].languageCode);
		Assert.Equal("Spiel auf Deutsch umstellen?", langs[1].changeLanguageQuestion);
		// "DE" is found although the list holds "de", so codes match regardless of case.
		Assert.True(GameConfig.HaveLanguageData("DE"));
		Assert.False(GameConfig.HaveLanguageData("PL"));
	}

	[Fact]
	public void ConfigCommentsAreCutAtTwoSlashesOnly()
	{
		Assert.Equal("a/b", ConfigReader.Value("Path = a/b // where", "Path"));
		Assert.Equal("http://host/x", ConfigReader.Value("Link = http://host/x // the link", "Link"));
		Assert.Equal("", ConfigReader.Value("// Link = x", "Link"));
	}

	[Fact]
	public void LanguageSwitchChangesTextsAndTranslateComponents()
	{
		TextMesh label = Add<TextMesh>("label");
		label.text = "tReward";
		label.gameObject.AddComponent<Translate>();
		TextMesh format = Add<TextMesh>("format");
		format.text = "tSettingsMonitorNameFormat";
		format.gameObject.AddComponent<TranslateFormat>().param = "5";
		Frames(1);
		Assert.Equal("EN", Trl.GetLanguage());
		Assert.Equal("Reward", label.text);
		string english = label.text;
		Assert.Equal("Monitor 5", format.text);

		// The switch updates Translate texts with no further frame and stores "DE" under the
		// PlayerPrefs key "Language".
		Trl.SetDownloadedLanguage("DE", true);
		Assert.Equal("DE", Trl.GetLanguage());
		Assert.NotEqual(english, label.text);
		Assert.Equal(Trl.Get("tReward"), label.text);
		Assert.Equal("Belohnung", label.text);
		Assert.Equal("DE", PlayerPrefs.GetString("Language"));
	}

	[Fact]
	public void StartPrintsTheConfigDownloadAndFailsPolitelyWithoutServer()
	{
		GameObject config = new GameObject("GameConfig");
		config.SetActive(false);
		// The object is inactive while serverUrl is set, so Unity runs GameConfig's Awake only
		// after the URL is in place; the local port 9 URL makes the download fail.
		config.AddComponent<GameConfig>().serverUrl = "http://127.0.0.1:9/Warplanes/Android";
		config.SetActive(true);
		// Polls for up to 200 frames with 10 ms sleeps, about two seconds, because the attempt
		// finishes outside the frame steps.
		for (int i = 0; i < 200 && !GameConfig.IsConfigDownloadAttemptFinished(); i++)
		{
			Frames(1);
			System.Threading.Thread.Sleep(10);
		}
		Assert.True(Logged("GameConfig: Downloading GameConfig from: http://127.0.0.1:9/Warplanes/Android/GameConfig.txt"));
		Assert.True(Logged("Download GameConfig failed"));
		Assert.False(GameConfig.IsCurrentConfigDownloadConnectionSucceeded());
		// After the failure, GameID is still read from the local config.
		Assert.Equal("Warplanes", GameConfig.GetConfigValue("GameID"));
	}
}
