/*
 * Asset holding an area's level count, scene name and event flag. The getters only return the
 * serialized values, and nothing here changes them.
 */
using UnityEngine;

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
