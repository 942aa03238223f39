// Stand-in for Unity's ParticleSystem: Play as recorded state, its main and emission module
// values, and the particle array a script gets and sets; no particles are simulated or drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
		}

		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		[System.Serializable]
		public class Settings
		{
			public int maxParticles = 1000;
			public MinMaxCurve startSpeed = 5f;
			public MinMaxCurve startRotation = 0f;
			public MinMaxCurve rateOverTime = 10f;
		}

		public struct MainModule
		{
			internal Settings s;
			public int maxParticles { get { return s.maxParticles; } set { s.maxParticles = value; } }
			public float startSpeedMultiplier { get { return s.startSpeed.constant; } set { s.startSpeed = value; } }
			public MinMaxCurve startRotation { get { return s.startRotation; } set { s.startRotation = value; } }
		}

		public struct EmissionModule
		{
			internal Settings s;
			public MinMaxCurve rateOverTime { get { return s.rateOverTime; } set { s.rateOverTime = value; } }
		}

		Settings settings = new Settings();
		Particle[] particles = new Particle[0];
		public float time;

		public bool isPlaying { get; private set; }

		public MainModule main { get { return new MainModule { s = settings }; } }

		public EmissionModule emission { get { return new EmissionModule { s = settings }; } }

		/// <summary>
		/// Only sets isPlaying: in Unity, Play also plays child systems and starts emitting, but
		/// here the particle array changes only through SetParticles.
		/// </summary>
		public void Play() { isPlaying = true; }

		public int GetParticles(Particle[] target)
		{
			int n = Mathf.Min(target.Length, particles.Length);
			System.Array.Copy(particles, target, n);
			return n;
		}

		public void SetParticles(Particle[] source, int size)
		{
			particles = new Particle[size];
			System.Array.Copy(source, particles, size);
		}
	}
}
