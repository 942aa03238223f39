/*
 * Play uses the component from the latest Awake, which adds an AudioSource if the object has none,
 * and plays a clip by index at the master volume times the sound volume.
 */
using UnityEngine;

// Click sounds of the menus, by number
public class MUI_Sound : MonoBehaviour
{
	public AudioClip[] sounds;

	private static MUI_Sound instance;
	private AudioSource source;

	public void Awake()
	{
		instance = this;
		source = GetComponent<AudioSource>();
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();
	}

	public static void Play(int num)
	{
		if (instance == null || instance.sounds == null || num < 0 || num >= instance.sounds.Length)
		{
			Debug.Log("MUI_Sound: no sound " + num);
			return;
		}
		instance.source.volume = MUI_data.GetFloat(eSlider.masterVolume) * MUI_data.GetFloat(eSlider.sound);
		instance.source.PlayOneShot(instance.sounds[num]);
	}
}
