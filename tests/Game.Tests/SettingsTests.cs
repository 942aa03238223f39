/*
 * Checks that MUI_data settings are saved and read back, that DeleteWhenCheck removes objects
 * according to a setting, that the scene button fades out, loads and fades in, and that FX_Manager
 * pools its effects. The constructor restarts each of these types, so every test starts from their
 * defaults.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SettingsTests : GameTest
{
	public SettingsTests()
	{
		Restart(typeof(MUI_data), typeof(Fade), typeof(MUI_click_LoadScene_Fade), typeof(FX_Manager));
	}

	[Fact]
	public void SettingsKeepACheckboxAndASliderAcrossARestart()
	{
		Assert.True(MUI_data.Get(eCheck.showFriendlyIcons));
		Assert.Equal(1f, MUI_data.GetFloat(eSlider.masterVolume));
		MUI_data.Set(eCheck.showFriendlyIcons, false);
		MUI_data.SetFloat(eSlider.masterVolume, 0.25f);
		// Save has to come before the reset; after Host.Reset and Restart the values are read back
		// from storage.
		MUI_data.Save();

		Host.Reset(dataPath);
		Restart(typeof(MUI_data));
		Assert.False(MUI_data.Get(eCheck.showFriendlyIcons));
		Assert.Equal(0.25f, MUI_data.GetFloat(eSlider.masterVolume));
	}

	[Fact]
	public void DeleteWhenCheckRemovesItsObjectBySetting()
	{
		MUI_data.Set(eCheck.dangerMode, true);
		DeleteWhenCheck shown = Add<DeleteWhenCheck>("shown when not checked");
		shown.check = eCheck.dangerMode;
		// notChecked turns the rule around. With dangerMode on, "shown" stays and "removed" is
		// destroyed after one frame.
		shown.notChecked = true;
		DeleteWhenCheck removed = Add<DeleteWhenCheck>("removed when checked");
		removed.check = eCheck.dangerMode;
		// The objects are kept before the frame, because Unity's == null reports a destroyed
		// object as null.
		GameObject keep = shown.gameObject, gone = removed.gameObject;
		Frames(1);
		Assert.True(keep != null);
		Assert.True(gone == null);
	}

	[Fact]
	public void LoadSceneButtonFadesOutThenLoads()
	{
		MUI_click_LoadScene_Fade button = Add<MUI_click_LoadScene_Fade>("Play");
		button.sceneName = "ChooseNation";
		button.fadeTime = 0.5f;
		List<string> loaded = new List<string>();
		SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
		// Time is frozen before the click; loading sets timeScale back to 1 so the fade can run,
		// and a second load is refused while one is pending.
		Time.timeScale = 0f;
		button.Click();
		Assert.True(MUI_click_LoadScene_Fade.IsLoading());
		Assert.False(MUI_click_LoadScene_Fade.LoadScene("base", 0.5f));
		Assert.Equal(1f, Time.timeScale);
		// Eight frames in, the fade is about halfway and nothing has loaded. By frame 18 the scene
		// has loaded at near full fade, and it then fades back to 0.
		Frames(8);
		Assert.InRange(Fade.GetVal(), 0.3f, 0.7f);
		Assert.Empty(loaded);
		Frames(10);
		Assert.Equal(new[] { "ChooseNation" }, loaded);
		Assert.InRange(Fade.GetVal(), 0.8f, 1f);
		Assert.True(Fade.IsFadingIn());
		Frames(20);
		Assert.False(Fade.IsFadingIn());
		Assert.Equal(0f, Fade.GetVal());
		Assert.False(MUI_click_LoadScene_Fade.IsLoading());
	}

	[Fact]
	public void FxManagerPlaysAPooledEffectWithItsSound()
	{
		GameObject prefab = Host.NewPrefab("FX_3");
		FX_Effect fx = prefab.AddComponent<FX_Effect>();
		fx.sound = eSoundFX.gun_hit;
		fx.lifeTime = 1f;
		GameObject smoke = Host.NewPrefabChild(prefab, "smoke");
		fx.particle = new[] { smoke.AddComponent<ParticleSystem>() };
		Host.RegisterAsset("FX/FX_3", prefab);

		// (eFX)3 loads "FX/FX_3". Its particle is an instance, not the prefab's own, and its sound
		// starts a couple of frames later.
		FX_Effect first = FX_Manager.Get((eFX)3, new Vector3(1, 2, 3));
		Assert.True(first.gameObject.activeSelf);
		Assert.Equal(new Vector3(1, 2, 3), first.transform.position);
		Assert.True(first.particle[0].isPlaying);
		Assert.NotSame(smoke.GetComponent<ParticleSystem>(), first.particle[0]);
		Frames(2);
		Assert.True(first.GetComponent<AudioSource>().isPlaying);

		// While the first is active, a second request gets a new instance. Once its one-second
		// life is over the first is hidden and handed out again, and (eFX)0, with no asset, gives
		// null.
		FX_Effect second = FX_Manager.Get((eFX)3, Vector3.zero);
		Assert.NotSame(first, second);
		Frames(40);
		Assert.True(first.Hidden());
		Assert.Same(first, FX_Manager.Get((eFX)3, Vector3.one));
		Assert.Null(FX_Manager.Get((eFX)0, Vector3.one));
	}
}
