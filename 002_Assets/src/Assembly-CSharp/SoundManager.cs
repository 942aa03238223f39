using UnityEngine;

// Sound effects played on the object they happen at (clips SOUNDS/<eSoundFX>)
public static class SoundManager
{
	public static void Play(eSoundFX sound, GameObject go)
	{
		if (sound == eSoundFX.none || go == null)
			return;
		AudioSource source = go.GetComponent<AudioSource>();
		if (source == null)
			source = go.AddComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>("SOUNDS/" + sound);
		source.volume = MUI_data.GetFloat(eSlider.masterVolume) * MUI_data.GetFloat(eSlider.soundFX);
		source.Play();
	}
}
