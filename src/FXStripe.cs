/*
 * Sweeps trail renderers from the trigger origin along fixed offsets to draw stripes. The first
 * OnEnable caches each trail's configured time and local position and zeroes the time so no trail
 * draws while idle. TriggerEffect moves the object to the origin, applies colour and value, and
 * starts Effect, which restores the trail times, emits the burst particles and lerps each trail
 * from its origin offset to that offset plus its target position over m_stripeDuration. After
 * m_returnToPoolDelay the trail times are zeroed again and the object goes back to the pool.
 */
using System.Collections;
using UnityEngine;

public class FXStripe : FXTrigger
{
    //------------------------------------------------------------------------
    [SerializeField]
    private TrailRenderer[] m_trailRenderers;
    private float[] m_trailRendererTimes;
    /// <summary>
    /// Makes the caching run once; a later enable from the pool would otherwise read the zeroed
    /// time back as the setting.
    /// </summary>
    private bool m_trailRendererSettingsChached;
    [SerializeField]
    private Vector3[] m_targetPositions;
    private Vector3[] m_originOffsets;

    [SerializeField]
    private ParticleSystemHelper[] m_particlesBurst;

    [SerializeField]
    private SetFXProperty[] m_fxPropertySetters;

    [SerializeField]
    private float m_stripeDuration = 1f;
    [SerializeField]
    private float m_returnToPoolDelay = 1f;

    //------------------------------------------------------------------------
    private void OnEnable()
    {
        if (!m_trailRendererSettingsChached)
        {
            m_trailRendererTimes = new float[m_trailRenderers.Length];
            m_originOffsets = new Vector3[m_trailRenderers.Length];

            for (int i = 0; i < m_trailRendererTimes.Length; ++i)
            {
                m_trailRendererTimes[i] = m_trailRenderers[i].time;
                m_trailRenderers[i].time = 0f;
                m_originOffsets[i] = m_trailRenderers[i].transform.localPosition;
            }
            m_trailRendererSettingsChached = true;
        }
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
		StopAllCoroutines();
        transform.position = origin;
        StartCoroutine(Effect());
    }

    //------------------------------------------------------------------------
    private IEnumerator Effect()
    {
        for (int i = 0; i < m_trailRenderers.Length; ++i)
        {
            m_trailRenderers[i].time = m_trailRendererTimes[i];
        }

        float counter = 0f;
        float progress = 0f;

        for (int i = 0; i < m_particlesBurst.Length; ++i)
        {
            m_particlesBurst[i].EmitParticlesBurst();
        }

        while (counter <= m_stripeDuration)
        {
            // E.g. with a 1 s duration and 0.25 s elapsed, every trail sits a quarter of the way
            // to its target.
            progress = counter / m_stripeDuration;
            for (int i = 0; i < m_trailRenderers.Length; ++i)
            {
                // The start is recomputed from transform.position each frame, so moving this
                // object during the sweep moves the stripe with it.
                m_trailRenderers[i].transform.position = Vector3.Lerp(transform.position + m_originOffsets[i], transform.position + m_originOffsets[i] + m_targetPositions[i], progress);
            }
            counter += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(m_returnToPoolDelay);
        InitialiseParticles();

        for (int i = 0; i < m_trailRenderers.Length; ++i)
        {
            // Zeroing the time clears the drawn trails so nothing lingers when the object is
            // reused.
            m_trailRenderers[i].time = 0f;
        }

        Singleton<PoolManager>.Instance.ReturnToPool(gameObject);
        yield return null;
    }

    //------------------------------------------------------------------------
    private void InitialiseParticles()
    {
        for (int i = 0; i < m_particlesBurst.Length; ++i)
        {
            m_particlesBurst[i].Initialise();
        }
    }
    //------------------------------------------------------------------------
}
