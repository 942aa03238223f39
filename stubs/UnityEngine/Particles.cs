// Stand-in for Unity's ParticleSystem: Play/Stop/Pause/Clear as recorded state, its main and emission module
// values, and the particle array a script gets and sets; no particles are simulated or drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
		}

		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		[System.Serializable]
		public class Settings
		{
			public int maxParticles = 1000;
			public MinMaxCurve startSize = 1f;
			public MinMaxCurve startSpeed = 5f;
			public MinMaxCurve startLifetime = 5f;
			public MinMaxCurve startRotation = 0f;
			public MinMaxGradient startColor = Color.white;
			public float simulationSpeed = 1f;
			public bool loop = true;
			public bool enabled = true;
			public MinMaxCurve rateOverTime = 10f;
			public MinMaxCurve rateOverDistance = 0f;
		}

		public struct MainModule
		{
			internal Settings s;
			public int maxParticles { get { return s.maxParticles; } set { s.maxParticles = value; } }
			public MinMaxCurve startSize { get { return s.startSize; } set { s.startSize = value; } }
			public MinMaxCurve startSpeed { get { return s.startSpeed; } set { s.startSpeed = value; } }
			public float startSpeedMultiplier { get { return s.startSpeed.constant; } set { s.startSpeed = value; } }
			public MinMaxCurve startLifetime { get { return s.startLifetime; } set { s.startLifetime = value; } }
			public MinMaxCurve startRotation { get { return s.startRotation; } set { s.startRotation = value; } }
			public MinMaxGradient startColor { get { return s.startColor; } set { s.startColor = value; } }
			public float simulationSpeed { get { return s.simulationSpeed; } set { s.simulationSpeed = value; } }
			public bool loop { get { return s.loop; } set { s.loop = value; } }
		}

		public struct EmissionModule
		{
			internal Settings s;
			public bool enabled { get { return s.enabled; } set { s.enabled = value; } }
			public MinMaxCurve rateOverTime { get { return s.rateOverTime; } set { s.rateOverTime = value; } }
			public MinMaxCurve rateOverDistance { get { return s.rateOverDistance; } set { s.rateOverDistance = value; } }
		}

		Settings settings = new Settings();
		Particle[] particles = new Particle[0];
		public float time;

		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		public int particleCount { get { return particles.Length; } }

		public MainModule main { get { return new MainModule { s = settings }; } }

		public EmissionModule emission { get { return new EmissionModule { s = settings }; } }

		public void Play() { isPlaying = true; }

		public void Play(bool withChildren) { isPlaying = true; }

		public void Stop() { isPlaying = false; }

		public void Stop(bool withChildren) { isPlaying = false; }

		public void Pause() { isPlaying = false; }

		public void Clear() { particles = new Particle[0]; }

		public void Clear(bool withChildren) { Clear(); }

		public void Emit(int count)
		{
			Particle[] more = new Particle[particles.Length + count];
			particles.CopyTo(more, 0);
			for (int i = particles.Length; i < more.Length; i++) more[i] = new Particle { position = transform.position, remainingLifetime = settings.startLifetime.constant };
			particles = more;
		}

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
