/*
 * Exercises the program's start-up and small foundation pieces from the clean state GameTest gives
 * each test: frame rate and first scene by platform, encrypted preferences, objects kept or
 * dropped by platform, and generated ship names.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FoundationTests : GameTest
{
	[Fact]
	public void StartLoadsMenuAndSetsFrameRateByPlatform()
	{
		Add<StartApplication>("StartApplication");
		// Before any frame runs, the default test platform already gets 30; the Windows player
		// case below gets 60.
		Assert.Equal(30, Application.targetFrameRate);
		Frames(2);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Assert.True(Logged("PerformanceReporting.enabled=False"));

		Application.platform = RuntimePlatform.WindowsPlayer;
		Add<StartApplication>("StartApplication");
		Assert.Equal(60, Application.targetFrameRate);
	}

	[Fact]
	public void AntiCheatKeepsPrefsEncrypted()
	{
		AntiCheat.Initialize();
		ObscuredPrefs.SetString("GameConfig", "GameID = Warplanes");
		Assert.Equal("GameID = Warplanes", ObscuredPrefs.GetString("GameConfig"));
		// The plain key must stay absent, so the value lives only under ObscuredPrefs' own
		// storage.
		Assert.False(PlayerPrefs.HasKey("GameConfig"));
		PlayerPrefs.Save();
		// The saved file holds something, yet not the readable word.
		string file = System.IO.File.ReadAllText(System.IO.Path.Combine(dataPath, "PlayerPrefs.txt"));
		Assert.DoesNotContain("Warplanes", file);
		Assert.NotEqual("", file);
	}

	[Fact]
	public void PlatformConditionKeepsOrRemovesItsObject()
	{
		GameObject kept = new GameObject("google only");
		kept.AddComponent<PlatformCondition>();
		Assert.True(kept.activeSelf);

		GameObject removed = new GameObject("not on google");
		// Fields are set while inactive so the component sees them when it enables.
		removed.SetActive(false);
		PlatformCondition condition = removed.AddComponent<PlatformCondition>();
		condition.showIfGoogle = false;
		condition.destroyIfNotShow = true;
		removed.SetActive(true);
		Assert.False(removed.activeSelf);
		// Deactivation is immediate, but the destroy lands a frame later.
		Frames(1);
		Assert.True(removed == null);
	}

	[Fact]
	public void ShipNamesComeFromTheNamesFile()
	{
		string name = NameGenerator.Get();
		string[] parts = name.Split(' ');
		// Names are either a bare ship name or a prefix plus one.
		Assert.InRange(parts.Length, 1, 2);
		Assert.Contains(parts[parts.Length - 1], new[] { "Victory", "Endeavour", "Resolute", "Dauntless", "Intrepid", "Valiant", "Glorious", "Indomitable" });
		if (parts.Length == 2)
			Assert.Contains(parts[0], new[] { "HMS", "USS", "SS" });
	}
}
