using UnityEngine;

/// <summary>
///   Shifts the live particles of the given systems along when the object jumps a long distance in one frame
/// 
/// Requirements:
/// - Particle Systems
/// </summary>

public class ParticleMover : MonoBehaviour
{
    public ParticleSystem[] particle;
	Vector3 lastPos;

	public void Awake ()
	{
		lastPos = transform.position;
	}

	public ParticleSystem.Particle[] m_Particles;

	public void LateUpdate ()
	{
		var offset = transform.position - lastPos;
		// Only jumps of more than 100 units in one frame (sqrMagnitude over 10000) carry the
		// particles along. Ordinary motion leaves them where they are in the world.
		if (offset.sqrMagnitude > 100 * 100)
        {            
			foreach(ParticleSystem p in particle)
            {
                MoveParticles(p, offset);
            }
        }
		lastPos = transform.position;
	}
	
	public void MoveParticles (ParticleSystem m_System, Vector3 offset) 
	{
		// One buffer is shared by all systems. It grows to the largest maxParticles seen and never
		// shrinks.
		if (m_Particles == null || m_Particles.Length < m_System.main.maxParticles)
			m_Particles = new ParticleSystem.Particle[m_System.main.maxParticles];
 
		int numParticlesAlive = m_System.GetParticles(m_Particles);
 
		// Change only the particles that are alive
		for (int i = 0; i < numParticlesAlive; i++){
			m_Particles[i].position += offset;
		}
		
		// Only the first numParticlesAlive entries are written back, so stale entries in the
		// buffer are ignored.
		m_System.SetParticles(m_Particles, numParticlesAlive);
	}
}
