/*
 * Applies each call to every system in m_particleSystems in turn, so the group starts, stops,
 * bursts and changes lifetime together. Initialise resets the group to a cleared, stopped state
 * ready for StartParticleEmission or for bursts.
 */
using UnityEngine;

// Drives a group of particle systems as one.
public class ParticleSystemHelper : MonoBehaviour
{
    //------------------------------------------------------------------------
    [SerializeField]
    private ParticleSystem[] m_particleSystems = new ParticleSystem[0];
    // Particles each system emits on a burst.
    [SerializeField]
    private int m_burstCount = 10;

    //------------------------------------------------------------------------
    // Idle: nothing playing, no particles, emission on for the next start.
    public void Initialise()
    {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            // Stop alone would leave live particles playing out; Clear removes them so the reset
            // is immediate.
            m_particleSystems[i].Stop();
            m_particleSystems[i].Clear();
            m_particleSystems[i].enableEmission = true;
        }
    }

    //------------------------------------------------------------------------
    public void EmitParticlesBurst()
    {
        // Emits m_burstCount particles at once from each system, without calling Play.
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            m_particleSystems[i].Emit(m_burstCount);
        }
    }

    //------------------------------------------------------------------------
    public void StartParticleEmission()
    {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            // Emission is switched back on first, since DisableParticleEmission may have left it
            // off and Play would then emit nothing new.
            m_particleSystems[i].enableEmission = true;
            m_particleSystems[i].Play();
        }
    }

    //------------------------------------------------------------------------
    // Nothing new is emitted; live particles play out.
    public void StopParticleEmission()
    {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            m_particleSystems[i].Stop();
        }
    }

    //------------------------------------------------------------------------
    // Emission off while the systems keep running.
    public void DisableParticleEmission()
    {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            // Unlike StopParticleEmission, this leaves the systems playing; only new emission
            // ends.
            m_particleSystems[i].enableEmission = false;
        }
    }

    //------------------------------------------------------------------------
    // The longest start lifetime, 0 with no systems.
    public float GetParticlesLifeTime()
    {
        float lifeTime = 0f;
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            // Example: systems with start lifetimes of 1.5 and 2 give 2.
            if (m_particleSystems[i].startLifetime > lifeTime)
            {
                lifeTime = m_particleSystems[i].startLifetime;
            }
        }
        return lifeTime;
    }

    //------------------------------------------------------------------------
    public void SetParticlesLifeTime(float lifeTime)
    {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            // Start lifetime applies to particles emitted from now on; particles already alive
            // keep theirs.
            m_particleSystems[i].startLifetime = lifeTime;
        }
    }
    //------------------------------------------------------------------------
}
