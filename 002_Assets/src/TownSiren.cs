/*
 * Follows master volume whenever it changes, stopping the siren at or below 0.1 and starting it
 * above 0.1.
 */
using UnityEngine;

public class TownSiren : MonoBehaviour {

	AudioSource audios;

	void Start () {
		audios = GetComponent<AudioSource>();	
	}
	
	void Update () {
		if(audios.volume != MUI_data.GetFloat(eSlider.masterVolume)) {
			audios.volume = MUI_data.GetFloat(eSlider.masterVolume);
			if(audios.isPlaying && audios.volume<0.1) audios.Stop();
			if(!audios.isPlaying && audios.volume>0.1) audios.Play();
		}	
	}
}
