/*
 * Restarts the particle system from time zero on every enable after the first; the first enable
 * only caches the component.
 */
using UnityEngine;

public class ResetParticleOnEnable : MonoBehaviour
{
    private ParticleSystem particle;

    public void OnEnable()
    {
        if (particle == null)
            particle = GetComponent<ParticleSystem>();
        else
        {
            particle.time = 0;
            particle.Play();
        }
    }
}
