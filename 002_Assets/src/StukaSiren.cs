using UnityEngine;

/// <summary>
/// Drives a dive siren from falling speed. Above vyTreshold, volume and pitch rise at their In
/// rates; otherwise they fall at their Out rates, clamped to 0..1 and pitchMin..pitchMax. At zero
/// volume the sound stops, and otherwise it is scaled by master volume.
/// </summary>
public class StukaSiren : MonoBehaviour {

	float lastY;
	AudioSource audios;

	public float vy;
	public float volume;
	public float vyTreshold = 20;
	public float pitchMulIn = 1.0f;
	public float pitchMulOut = 1.0f;
	public float volumeMulIn = 1.0f;
	public float volumeMulOut = 1.0f;
	public float pitch = 0.9f;
	public float pitchMin = 0.9f;
	public float pitchMax = 1.1f;

	public void Start () {
		lastY = transform.position.y;
		audios = GetComponent<AudioSource>();
	}
	
	public void LateUpdate () {
		// Skipping slowed or paused frames avoids dividing by a zero deltaTime.
		if (Time.timeScale < 1.0f)
            return;

		// vy is positive while descending: a drop of 0.5 units in a 0.02 s frame gives 25, which
		// is above the default threshold of 20.
		vy = (lastY - transform.position.y) / Time.deltaTime;
		lastY = transform.position.y;

		float vny = Mathf.Max(0.0f, vy - vyTreshold);

		if (vny <= 0.0f) {
			volume -= Time.deltaTime * volumeMulOut;
			pitch -= Time.deltaTime * pitchMulOut;
		}
		else {
			volume += Time.deltaTime * volumeMulIn;
			pitch  += Time.deltaTime * pitchMulIn;
		}

		volume = Mathf.Clamp (volume, 0.0f, 1.0f);
		pitch  = Mathf.Clamp (pitch, pitchMin, pitchMax);

		if (volume <= 0.0f) {
			if(audios.isPlaying) audios.Stop(); 
			return;
		}

		audios.volume =volume *MUI_data.GetFloat(eSlider.masterVolume);
		audios.pitch = pitch;
		if (!audios.isPlaying) 
            audios.Play();
	}
}
