using UnityEngine;

// Input is on only while no DisableAllLayers is outstanding (each needs its own EnableAllLayers).
public class InputLayerInterface : Singleton<InputLayerInterface>
{
    private int m_disableCount;

    public void DisableAllLayers()
    {
        m_disableCount++;
    }

    public void EnableAllLayers()
    {
        if (m_disableCount > 0)
        {
            m_disableCount--;
        }
    }

    public bool AreAllLayersEnabled()
    {
        return m_disableCount == 0;
    }
}
