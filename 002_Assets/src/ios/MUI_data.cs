/*
 * Values are read from PlayerPrefs on the first Get, Set or Save call and are held in arrays
 * indexed by the enums. Set and SetFloat change only those arrays, so nothing persists until Save
 * writes every entry back.
 */
using UnityEngine;

// Settings store of the MUI screens: checkboxes and sliders, kept in PlayerPrefs
public static class MUI_data
{
	public static float scale = 1f;
	public static bool lineBreakCH;

	private static bool[] checks;
	private static float[] sliders;

	/// <summary>
	/// The null check makes loading run only once. Keys are the prefix plus the enum name, for
	/// example MUI_check_showRadioSubtitles.
	/// </summary>
	private static void Load()
	{
		if (checks != null)
			return;
		checks = new bool[(int)eCheck.num];
		sliders = new float[(int)eSlider.num];
		for (int i = 0; i < checks.Length; i++)
			checks[i] = PlayerPrefs.GetInt("MUI_check_" + (eCheck)i, DefaultCheck((eCheck)i) ? 1 : 0) == 1;
		for (int i = 0; i < sliders.Length; i++)
			sliders[i] = PlayerPrefs.GetFloat("MUI_slider_" + (eSlider)i, DefaultSlider((eSlider)i));
	}

	private static bool DefaultCheck(eCheck c)
	{
		switch (c)
		{
			case eCheck.autoShootWhenAiming:
			case eCheck.showRadioSubtitles:
			case eCheck.showFriendlyIcons:
			case eCheck.TouchControls:
			case eCheck.VibrationFeedback:
			case eCheck.mui_joystick:
				return true;
		}
		return false;
	}

	private static float DefaultSlider(eSlider s)
	{
		switch (s)
		{
			case eSlider.touchSensitivity:
			case eSlider.joystickScale:
				return 0.5f;
			case eSlider.audio_register_2:
				return 0.7f;
		}
		return 1f;
	}

	public static bool Get(eCheck c)
	{
		Load();
		return checks[(int)c];
	}

	public static float GetFloat(eSlider s)
	{
		Load();
		return sliders[(int)s];
	}

	// set by the settings screens' checkboxes and sliders
	public static void Set(eCheck c, bool on)
	{
		Load();
		checks[(int)c] = on;
	}

	public static void SetFloat(eSlider s, float value)
	{
		Load();
		// Slider values are clamped to the 0..1 range, so 1.4 is kept as 1 and -0.2 as 0.
		sliders[(int)s] = Mathf.Clamp01(value);
	}

	public static void Save()
	{
		Load();
		for (int i = 0; i < checks.Length; i++)
			PlayerPrefs.SetInt("MUI_check_" + (eCheck)i, checks[i] ? 1 : 0);
		for (int i = 0; i < sliders.Length; i++)
			PlayerPrefs.SetFloat("MUI_slider_" + (eSlider)i, sliders[i]);
		PlayerPrefs.Save();
	}

}
