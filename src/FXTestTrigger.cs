/*
 * Collects every FXTrigger under this object, including inactive ones, and on Space activates each
 * one and fires it from m_startPos to m_endPos with a 1 second time and the chosen colour.
 */
using UnityEngine;

public class FXTestTrigger : MonoBehaviour
{
    //------------------------------------------------------------------------
    private FXTrigger[] m_fxTriggers;

    [SerializeField]
    private Transform m_startPos;
    [SerializeField]
    private Transform m_endPos;

    [SerializeField]
    private BoardEffects.EffectColor m_effectColour;

    //------------------------------------------------------------------------
    private void Start()
    {
        m_fxTriggers = gameObject.GetComponentsInChildren<FXTrigger>(true);
    }

    //------------------------------------------------------------------------
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            foreach (FXTrigger t in m_fxTriggers)
            {
                // Activation must come first because a coroutine cannot be started on an inactive
                // object.
                t.gameObject.SetActive(true);
                t.TriggerEffect(m_startPos.position, m_endPos.position, 1f, m_effectColour, 0);
            }
        }
    }
}
