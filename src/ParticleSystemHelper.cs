using UnityEngine;

/// <summary>
/// Drives a group of particle systems as one: a burst, continuous emission that can be started,
/// stopped or switched off, and the particles' lifetime.
/// </summary>
public class ParticleSystemHelper : MonoBehaviour
{
    //------------------------------------------------------------------------
    [SerializeField]
    private ParticleSystem[] m_particleSystems = new ParticleSystem[0];
    // Particles each system emits on a burst.
    [SerializeField]
    private int m_burstCount = 10;

    //------------------------------------------------------------------------
    /// <summary>
    /// Back to the idle state: nothing playing, no particles alive, emission switched on for the
    /// next StartParticleEmission.
    /// </summary>
    public void Initialise()
    {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            m_particleSystems[i].Stop();
            m_particleSystems[i].Clear();
            m_particleSystems[i].enableEmission = true;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Emits m_burstCount particles from each system at once.
    /// </summary>
    public void EmitParticlesBurst()
    {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            m_particleSystems[i].Emit(m_burstCount);
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Starts continuous emission.
    /// </summary>
    public void StartParticleEmission()
    {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            m_particleSystems[i].enableEmission = true;
            m_particleSystems[i].Play();
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Stops the systems: nothing new is emitted and the live particles play out.
    /// </summary>
    public void StopParticleEmission()
    {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            m_particleSystems[i].Stop();
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Switches emission off while the systems keep running, so the live particles play out.
    /// </summary>
    public void DisableParticleEmission()
    {
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
            m_particleSystems[i].enableEmission = false;
        }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// The longest start lifetime of the systems, 0 with none.
    /// </summary>
    public float GetParticlesLifeTime()
    {
        float lifeTime = 0f;
        for (int i = 0; i < m_particleSystems.Length; ++i)
        {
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
            m_particleSystems[i].startLifetime = lifeTime;
        }
    }
    //------------------------------------------------------------------------
}
