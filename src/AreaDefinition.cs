using UnityEngine;

/// <summary>
/// One area of a level set: how many levels it holds, the scene that shows its map, and whether
/// it belongs to an event (which plays the event music on the map).
/// </summary>
public class AreaDefinition : ScriptableObject
{
    [SerializeField]
    private int m_numLevels;

    [SerializeField]
    private string m_sceneName;

    [SerializeField]
    private bool m_isEventArea;

    public int GetNumLevels()
    {
        return m_numLevels;
    }

    public string GetSceneName()
    {
        return m_sceneName;
    }

    public bool GetIsEventArea()
    {
        return m_isEventArea;
    }
}
