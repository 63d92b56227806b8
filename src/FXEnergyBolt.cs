/*
 * Fires an energy bolt from an origin to a target over a given time. TriggerEffect resets the
 * particle helpers, colours them, picks a random force curve and trajectory curve, records the
 * endpoints and plays the spawn sound, then starts Effect. Effect emits charge-up and core
 * particles, waits out the charge-up, starts the trail and moves m_animNode along the chosen
 * curves each frame until the time is used up. It then stops the trail, emits the hit particles,
 * plays the land sound and, after m_returnToPoolDelay, resets the particles and returns the object
 * to the pool.
 */
using System.Collections;
using UnityEngine;
using WingroveAudio;

public class FXEnergyBolt : FXTrigger
{
    //------------------------------------------------------------------------
    private Vector3 m_origin;
    private Vector3 m_target;

    [SerializeField]
    private AnimationCurve[] m_forceCurves;
    [SerializeField]
    private AnimationCurve[] m_trajectoryCurves;

    private AnimationCurve m_currentTrajectoryCurve;
    private AnimationCurve m_currentForceCurve;

    private float m_time;
    private float m_timeCounter;
    private float m_distance;
    /// <summary>
    /// Read from the first charge-up helper's particle lifetime and used both as the wait before
    /// launch and as extra lifetime for the core particles.
    /// </summary>
    private float m_chargeUpTime;

    public ParticleSystemHelper[] m_particlesChargeUp;
    public ParticleSystemHelper[] m_particlesCore;
    public ParticleSystemHelper[] m_particlesTrail;
    public ParticleSystemHelper[] m_particlesHit;
    [SerializeField]
    private SetFXProperty[] m_fxPropertySetters;
    [SerializeField]
    private Transform m_animNode;
    [SerializeField]
    private string m_spawnAudioEvent;
    [SerializeField]
    private string m_landAudioEvent;

    public float m_returnToPoolDelay = 1f;

    //------------------------------------------------------------------------
    private void OnEnable()
    {
        InitialiseParticles();
    }

    //------------------------------------------------------------------------
    // FXTrigger
    public override void TriggerEffect(Vector3 origin, Vector3 target, float time, BoardEffects.EffectColor fxColour, int associatedValue)
    {
        InitialiseParticles();

        for (int i = 0; i < m_fxPropertySetters.Length; ++i)
        {
            m_fxPropertySetters[i].SetProperties(fxColour, associatedValue);
        }

        m_currentForceCurve = m_forceCurves[Random.Range(0, m_forceCurves.Length)];
        m_currentTrajectoryCurve = m_trajectoryCurves[Random.Range(0, m_trajectoryCurves.Length)];

        if (m_particlesChargeUp.Length > 0)
        {
            m_chargeUpTime = m_particlesChargeUp[0].GetParticlesLifeTime();
        }

        m_origin = origin;
        m_target = target;
        m_time = time;

        StopAllCoroutines();

        m_animNode.position = m_origin;
        m_distance = Vector3.Distance(m_origin, m_target);

        WingroveRoot.Instance.PostEvent(m_spawnAudioEvent);
        StartCoroutine(Effect());
    }

    //------------------------------------------------------------------------
    private IEnumerator Effect()
    {
        // Start charge up
        if (m_particlesChargeUp != null)
        {
            for (int i = 0; i < m_particlesChargeUp.Length; ++i)
            {
                m_particlesChargeUp[i].EmitParticlesBurst();
            }

            for (int i = 0; i < m_particlesCore.Length; ++i)
            {
                // Core particles must outlast charge-up plus flight, e.g. 0.5 s of charge-up and a
                // 1 s flight give a 1.5 s lifetime.
                m_particlesCore[i].SetParticlesLifeTime(m_time + m_chargeUpTime);
                m_particlesCore[i].EmitParticlesBurst();
            }

            yield return new WaitForSeconds(m_chargeUpTime);
        }
        else
        {
            for (int i = 0; i < m_particlesCore.Length; ++i)
            {
                m_particlesCore[i].SetParticlesLifeTime(m_time);
                m_particlesCore[i].EmitParticlesBurst();
            }
        }

        // Start trail
        for (int i = 0; i < m_particlesTrail.Length; ++i)
        {
            m_particlesTrail[i].StartParticleEmission();
        }

        // Launch effect
        m_timeCounter = 0;
        // Points this object's forward axis at the target before the flight loop starts.
        transform.LookAt(m_target, Vector3.forward);

        while (m_timeCounter < m_time)
        {
            // The small offset keeps progress just above zero on the first frame; e.g. with m_time
            // 2 and 1 s elapsed, progress is 0.501.
            float progress = m_timeCounter / m_time + 0.001f;

            // World position is set along the straight line first, then local x is overwritten
            // with the trajectory offset while local y and z are kept.
            Vector3 pos = Vector3.Lerp(m_origin, m_target, m_currentForceCurve.Evaluate(progress));
            m_animNode.position = pos;
            m_animNode.localPosition = new Vector3(m_currentTrajectoryCurve.Evaluate(progress) * m_distance, m_animNode.localPosition.y, m_animNode.localPosition.z);

            m_timeCounter += Time.deltaTime;
            yield return null;
        }

        // End trail
        for (int i = 0; i < m_particlesTrail.Length; ++i)
        {
            m_particlesTrail[i].StopParticleEmission();
        }

        for (int i = 0; i < m_particlesHit.Length; ++i)
        {
            m_particlesHit[i].transform.localRotation = Quaternion.identity;
            m_particlesHit[i].EmitParticlesBurst();
        }
        WingroveRoot.Instance.PostEvent(m_landAudioEvent);

        yield return new WaitForSeconds(m_returnToPoolDelay);

        // Unlike FXBurst, the reset happens before the pool return and the return is
        // unconditional.
        InitialiseParticles();
        Singleton<PoolManager>.Instance.ReturnToPool(this.gameObject);
        yield return null;
    }

    //------------------------------------------------------------------------
    private void InitialiseParticles()
    {
        for (int i = 0; i < m_particlesChargeUp.Length; ++i)
        {
            m_particlesChargeUp[i].Initialise();
        }

        for (int i = 0; i < m_particlesCore.Length; ++i)
        {
            m_particlesCore[i].Initialise();
        }

        for (int i = 0; i < m_particlesTrail.Length; ++i)
        {
            m_particlesTrail[i].Initialise();
        }

        for (int i = 0; i < m_particlesHit.Length; ++i)
        {
            m_particlesHit[i].Initialise();
        }
    }
    //------------------------------------------------------------------------
}
