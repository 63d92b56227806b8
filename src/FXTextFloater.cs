/*
 * Shows a floating value: TriggerEffect passes colour and value to the setters and restarts
 * Effect, which waits m_returnToPoolDelay and then returns the object to the pool.
 */
using System.Collections;
using UnityEngine;

public class FXTextFloater : FXTrigger
{
    //------------------------------------------------------------------------
    [SerializeField]
    private SetFXProperty[] m_valueSetters;

    [SerializeField]
    private float m_returnToPoolDelay = 2f;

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

        for (int i = 0; i < m_valueSetters.Length; ++i)
        {
            m_valueSetters[i].SetProperties(fxColour, associatedValue);
        }

        // Restarting the coroutine restarts the delay, so a retriggered floater stays the full
        // delay from its latest trigger.
        StopAllCoroutines();
        StartCoroutine(Effect());
    }

    //------------------------------------------------------------------------
    private IEnumerator Effect()
    {
        yield return new WaitForSeconds(m_returnToPoolDelay);
        InitialiseParticles();
        Singleton<PoolManager>.Instance.ReturnToPool(gameObject);
        yield return null;
    }

    //------------------------------------------------------------------------
    private void InitialiseParticles()
    {
    }
    //------------------------------------------------------------------------
}
