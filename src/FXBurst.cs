/*
 * Plays a one-shot particle burst with an optional charge phase. TriggerEffect resets the particle
 * helpers, passes colour and value to the property setters, starts the animations and the audio
 * event, then runs the Effect coroutine. Effect fires the charge bursts, runs the charge loop for
 * m_chargeTime, emits the main burst, and after m_returnToPoolDelay optionally hands the object
 * back to the PoolManager and resets the particles.
 */
using System.Collections;
using UnityEngine;
using WingroveAudio;

public class FXBurst : FXTrigger
{
    //------------------------------------------------------------------------
    [SerializeField]
    private ParticleSystemHelper[] m_particlesChargeBurst;
    [SerializeField]
    private ParticleSystemHelper[] m_particlesChargeLoop;
    [SerializeField]
    private float m_chargeTime;
    [SerializeField]
    private ParticleSystemHelper[] m_particlesBurst;
    [SerializeField]
    private SetFXProperty[] m_fxPropertySetters;
    [SerializeField]
    private Animation[] m_animationsToPlay;
	[SerializeField]
	private string m_audioEvent;

    [SerializeField]
    private bool m_usePooling = true;
    [SerializeField]
    private float m_returnToPoolDelay = 1.0f;

    //------------------------------------------------------------------------
    private void OnEnable ()
    {
        // Pooled objects are re-enabled on reuse, so particles are reset here as well as on each
        // trigger.
        InitialiseParticles();
    }

    //------------------------------------------------------------------------
    // FXTrigger
    public override void TriggerEffect(Vector3 origin, Vector3 target, float time, BoardEffects.EffectColor fxColour, int associatedValue)
    {
        InitialiseParticles();

        for (int i = 0; i < m_fxPropertySetters.Length; ++i)
        {
            m_fxPropertySetters[i].SetProperties ( fxColour, associatedValue);
        }

        for ( int i = 0; i < m_animationsToPlay.Length; ++i)
        {
            m_animationsToPlay[i].Play();
        }

		if (!string.IsNullOrEmpty (m_audioEvent))
		{
			WingroveRoot.Instance.PostEvent (m_audioEvent);
		}
        // Retriggering while an earlier run is still waiting cancels it, so only the newest run
        // returns the object to the pool.
        StopAllCoroutines ();
        StartCoroutine(Effect());
    }

    //------------------------------------------------------------------------
    private IEnumerator Effect()
    {
        if (m_particlesChargeBurst.Length > 0)
        {
            for (int i = 0; i < m_particlesChargeBurst.Length; ++i)
            {
                m_particlesChargeBurst[i].EmitParticlesBurst();
            }
        }

        if (m_chargeTime > 0)
        {
            if (m_particlesChargeLoop.Length > 0)
            {
                for (int i = 0; i < m_particlesChargeLoop.Length; ++i)
                {
                    m_particlesChargeLoop[i].StartParticleEmission();
                }
            }

            yield return new WaitForSeconds(m_chargeTime);
			
			if (m_particlesChargeLoop.Length > 0)
			{
				for (int i = 0; i < m_particlesChargeLoop.Length; ++i)
				{
					m_particlesChargeLoop[i].DisableParticleEmission();
				}
			}	
        }

        // Play burst
        for (int i = 0; i < m_particlesBurst.Length; ++i)
        {
            m_particlesBurst[i].EmitParticlesBurst();
        }
			
        yield return new WaitForSeconds(m_returnToPoolDelay);

        if (m_usePooling)
        {
            Singleton<PoolManager>.Instance.ReturnToPool(this.gameObject);
        }
        // Reset comes after the pool return, so the particles are left in their initial state for
        // the next use.
        InitialiseParticles();
        yield return null;
    }
    //------------------------------------------------------------------------
    private void InitialiseParticles()
    {
        for (int i = 0; i < m_particlesChargeBurst.Length; ++i)
        {
            m_particlesChargeBurst[i].Initialise();
        }

        for (int i = 0; i < m_particlesChargeLoop.Length; ++i)
        {
            m_particlesChargeLoop[i].Initialise();
        }

        for (int i = 0; i < m_particlesBurst.Length; ++i)
        {
            m_particlesBurst[i].Initialise();
        }
    }
    //------------------------------------------------------------------------
}
