using System;
using UnityEngine;

// The health a behaviour modification starts with, picked at random between m_min and m_max (both
// included). A range of 0 to 0 means the piece has no health.
[Serializable]
public class HealthRange
{
    [SerializeField]
    public int m_min;
    [SerializeField]
    public int m_max;

    public int GetRandomHealth()
    {
        if (m_max <= m_min)
        {
            return m_min;
        }
        return UnityEngine.Random.Range(m_min, m_max + 1);
    }
}
