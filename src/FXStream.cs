/*
 * Runs a continuous particle stream that lasts until StopEffect is called. TriggerEffect resets
 * the particles, plays the darken sound, applies colour and value, and restarts Effect, which
 * starts emission and then idles each frame while m_streaming is true. Once StopEffect clears that
 * flag, emission stops and, after m_returnToPoolDelay, the object is reset and returned to the
 * pool. DoBoltTowards spawns separate bolt effects from this object's transform.
 */
using System.Collections;
using UnityEngine;
using WingroveAudio;

public class FXStream : FXTrigger
{
    //------------------------------------------------------------------------
    [SerializeField]
    private ParticleSystemHelper[] m_particlesStream;

    /// <summary>
    /// Shared by StopEffect and the running Effect coroutine; clearing it ends the idle loop on the
    /// next frame.
    /// </summary>
    private bool m_streaming;

    [SerializeField]
    private SetFXProperty[] m_fxPropertySetters;

    [SerializeField]
    private GameObject m_boltFXPrefab;
    [SerializeField]
    private float m_boltTime;

    [SerializeField]
    private string m_darkenAudioTrigger;
    [SerializeField]
    private string m_boltAudioTrigger;

    [SerializeField]
    private float m_returnToPoolDelay = 1f;

    //------------------------------------------------------------------------
    private void Update()
    {
        // Keyboard shortcuts: Return starts the stream with zero positions, Red and value 0;
        // RightControl stops it.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            TriggerEffect ( Vector3.zero, Vector3.zero, 0, BoardEffects.EffectColor.Red, 0);
        }

        if ( Input.GetKeyDown ( KeyCode.RightControl))
        {
            StopEffect();
        }
    }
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

        WingroveRoot.Instance.PostEvent(m_darkenAudioTrigger);

        for (int i = 0; i < m_fxPropertySetters.Length; ++i)
        {
            m_fxPropertySetters[i].SetProperties(fxColour, associatedValue);
        }

        // A retrigger cancels the previous run before its pool return, and Effect sets m_streaming
        // true again, so an earlier StopEffect does not carry over.
        StopAllCoroutines();
        StartCoroutine(Effect());
    }

    //------------------------------------------------------------------------
    private IEnumerator Effect()
    {
        m_streaming = true;
        for (int i = 0; i < m_particlesStream.Length; ++i)
        {
            m_particlesStream[i].StartParticleEmission();
        }

        while (m_streaming)
        {
            yield return null;
        }

        for (int i = 0; i < m_particlesStream.Length; ++i)
        {
            m_particlesStream[i].StopParticleEmission();
        }

        yield return new WaitForSeconds(m_returnToPoolDelay);

        InitialiseParticles();
        Singleton<PoolManager>.Instance.ReturnToPool(gameObject);

        yield return null;
    }
    //------------------------------------------------------------------------
    public void StopEffect()
    {
        m_streaming = false;
    }
    //------------------------------------------------------------------------
    public void DoBoltTowards ( Transform target, BoardEffects.EffectColor color)
    {
        WingroveRoot.Instance.PostEvent(m_boltAudioTrigger);
        // The bolt prefab is spawned through EffectHelper with this transform, the target, the
        // colour and m_boltTime on the game layer.
        Singleton<EffectHelper>.Instance.SpawnFX ( m_boltFXPrefab, transform, target, color, m_boltTime, EffectHelper.GameLayerType.GameLayer, 0);
    }

    //------------------------------------------------------------------------
    public float GetBoltTime()
    {
        // Exposes the duration handed to each spawned bolt so callers can time against it.
        return m_boltTime;
    }
    //------------------------------------------------------------------------
    private void InitialiseParticles()
    {
        for (int i = 0; i < m_particlesStream.Length; ++i)
        {
            m_particlesStream[i].Initialise();
        }
    }
}
