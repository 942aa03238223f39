// Stand-in for Unity's audio: AudioSource records what it plays (Play sets isPlaying until a clip that does not
// loop has run its length); nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		/// <summary>
		/// Not advanced here; Unity moves it with playback.
		/// </summary>
		public float time;
		public AudioClip lastOneShot;

		bool playing;
		float playedAt;

		public bool isPlaying { get { return playing && clip != null && (loop || Time.unscaledTime - playedAt < clip.length); } }

		public void Play() { playing = clip != null; playedAt = Time.unscaledTime; time = 0f; }

		public void PlayOneShot(AudioClip c) { lastOneShot = c; }

		public void Stop() { playing = false; }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}
}
