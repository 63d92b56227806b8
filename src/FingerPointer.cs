using System;
using UnityEngine;

// The tutorial's pointing finger, on the board or over the HUD. While the board's input is locked
// the player's touch on the pointed cells lands on the pointer's own touch area.
public class FingerPointer : MonoBehaviour
{
    [SerializeField] private tk2dUIItem m_touchArea;
    [SerializeField] private float m_dragDuration = 1f;

    private Action m_onTouched;
    private Transform m_from;
    private Transform m_to;
    private float m_startTime;

    // Moves from one cell to the other over and over; onDragComplete is called once the player
    // has made that drag.
    public void PromptMove(GameObject from, GameObject to, Action onDragComplete)
    {
        PointAt(from, onDragComplete);
        m_to = to.transform;
    }

    public void PointAtSpaceOnBoard(GameObject space, Action onTap)
    {
        PointAt(space, onTap);
    }

    // Points at the HUD element hooked under that name in HighlightableUI; the player presses the
    // button itself.
    public void HighlightButtonToPress(string hookName)
    {
        GameObject button = HighlightableUI.Instance.GetElement(hookName);

        if (button == null)
        {
            DebugLog.LogWarning("No HUD element hooked as " + hookName);
        }

        PointAt(button, null);
    }

    private void Awake()
    {
        m_touchArea.OnClick += HandleTouched;
    }

    private void PointAt(GameObject target, Action onTouched)
    {
        m_onTouched = onTouched;
        m_from = target != null ? target.transform : null;
        m_to = null;
        m_startTime = Time.time;

        if (m_from != null)
        {
            transform.position = m_from.position;
        }
    }

    void Update()
    {
        if (m_from != null && m_to != null)
        {
            float t = (Time.time - m_startTime) % m_dragDuration / m_dragDuration;
            transform.position = Vector3.Lerp(m_from.position, m_to.position, t);
        }
    }

    private void HandleTouched()
    {
        Action onTouched = m_onTouched;
        m_onTouched = null;

        if (onTouched != null)
        {
            onTouched();
        }
    }
}
