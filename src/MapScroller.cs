using System;
using UnityEngine;

/// <summary>
/// Scrolls the map. While locked the player cannot scroll it (scripted scrolls still run).
/// </summary>
public class MapScroller : MonoBehaviour
{
    private bool m_isLocked;

    public void Lock()
    {
        m_isLocked = true;
    }

    public void Unlock()
    {
        m_isLocked = false;
    }

    public bool IsLocked()
    {
        return m_isLocked;
    }

    /// <summary>
    /// Starts scrolling so that the target comes to the middle over the duration; returns at once.
    /// </summary>
    public void ScrollTo(GameObject target, float duration)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Brings the target to the middle at once.
    /// </summary>
    public void ScrollToInstant(GameObject target)
    {
        throw new NotImplementedException();
    }
}
