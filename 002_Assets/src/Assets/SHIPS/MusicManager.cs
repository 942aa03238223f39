/*
 * Keeps one music player alive across scene loads and plays songs with fades. A copy created by a
 * later scene passes its music type to the surviving player and destroys itself. The Idle
 * coroutine checks state every 0.05 s: it fades the current song out, picks the next one with
 * PlayNext, fades it in, and follows the volume slider. Songs 0 and 2 play almost to the end of
 * their clip; the others play for playTime seconds.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour
{
	public eMusic type;
	public AudioClip[] songs;
	public int playTime = 180; // in seconds
	
	/// <summary>
	/// -1 means no switch is pending; otherwise it holds the eMusic value requested by a newer
	/// scene's copy.
	/// </summary>
	int nextTypeAfterLoad = -1;
	static MusicManager instance;
	
	int songNum;
	AudioSource audios;
	/// <summary>
	/// Fade multiplier from 0 to 1, applied on top of the slider volume.
	/// </summary>
	float volMul;
	bool fadeIn = true;
	bool fadeOut;
	/// <summary>
	/// Time.time at which the current song starts fading out.
	/// </summary>
	float time;

	public void Awake()
	{
		if (instance != null)
		{
			// The type is handed over only when it differs, so the same music keeps playing
			// through the load.
			if (type != instance.type)
			{
				instance.nextTypeAfterLoad = (int)type;
			}
			Destroy(gameObject);
			return;
		}
		audios = GetComponent<AudioSource>();
		instance = this;
		Play(type);
		DontDestroyOnLoad(gameObject);
		songNum = 0; 
	}

	//------------------------------------
	public void Start()
	{
		StartCoroutine(Idle());
	}
	
	//------------------------------------
	void Play(eMusic t)
	{
		type = t;
		switch (type)
		{
			case eMusic.menu: songNum = 0; break;
			case eMusic.inbase: songNum = 1; break;
			case eMusic.battle: songNum = 2; break;
		}
		Play();
	}
	
	//------------------------------------
	void PlayNext()
	{
		switch (type)
		{
			case eMusic.menu: songNum = 1; break;
			case eMusic.inbase: songNum = 1; break;
			// Int Random.Range excludes the maximum, so battle picks an index from 3 to
			// songs.Length-1 and needs at least four clips.
			case eMusic.battle: songNum = Random.Range(3, songs.Length); break;
		}
		Play();
	}
	
	//-------------------------------------
	void Play()
	{
		audios.Stop();
		audios.clip = songs[songNum];
		if (songNum == 0 || songNum == 2)
		{
			// Stops 2 s early because a full fade at 0.025 per 0.05 s tick takes 40 ticks, which
			// is 2 s. For example, a 120 s clip starts fading at 118 s.
			time = Time.time + audios.clip.length - 2.0f;
		}
		else
		{
			time = Time.time + playTime;
		}
		audios.Play();
	}
	
	//-------------------------------------
	public IEnumerator Idle()
	{
		float vol = MUI_data.GetFloat(eSlider.audio_register_2);
		time = Time.time + playTime;
		audios.volume = vol*volMul;
		
		while (true)
		{
			if (nextTypeAfterLoad >= 0)
			{
				// The switch waits until the screen fade is not fading in, or is less than half
				// done.
				if (!Fade.IsFadingIn() || Fade.GetVal() < 0.5f)
				{
					type = (eMusic)nextTypeAfterLoad;
					nextTypeAfterLoad = -1;
					fadeOut = true;
				}
			}
			
			if (MUI_data.GetFloat(eSlider.audio_register_2) > 0.1f)
			{
				// Handles a clip that ended or was stopped by the slider: the next song starts
				// silent and fades in.
				if (!audios.isPlaying)
				{
					PlayNext();
					fadeIn = true;
					volMul = 0;
					time = Time.time + playTime;
				}
				if (fadeOut)
				{
					if (volMul > 0)
					{
						volMul -= 0.025f;
						audios.volume = vol*volMul;
					}
					else
					{
						fadeIn = true;
						fadeOut = false;
						PlayNext();
					}
				}
				else if (fadeIn)
				{
					if (volMul < 1.0f)
					{
						volMul += 0.025f;
						audios.volume = vol*volMul;
					}
					else
						fadeIn = false;
				}
				else if (time < Time.time)
				{
					fadeOut = true;
					fadeIn = false;
					time = Time.time + playTime;
				}
				
				// Picks up slider changes while a song is playing.
				if (vol != MUI_data.GetFloat(eSlider.audio_register_2))
				{
					vol = MUI_data.GetFloat(eSlider.audio_register_2);
					audios.volume = vol*volMul;
				}
			}
			else if (MUI_data.GetFloat(eSlider.audio_register_2) < 0.1f  &&  audios.isPlaying)
			{
				audios.Stop();
			}
			
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	//------------------------------------

}
