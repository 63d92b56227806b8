using UnityEngine;

/// <summary>
/// Switches the player's input off and on for every input layer. Each DisableAllLayers needs its
/// own EnableAllLayers: input is on only while no disable is outstanding.
/// </summary>
public class InputLayerInterface : Singleton<InputLayerInterface>
{
    private int m_disableCount;

    public void DisableAllLayers()
    {
        m_disableCount++;
    }

    /// <summary>
    /// Ends one DisableAllLayers; extra calls do nothing.
    /// </summary>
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
