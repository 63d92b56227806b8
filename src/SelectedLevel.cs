/*
 * Holds the level reference last given to Set; Get returns it, or null before any Set.
 */
using UnityEngine;

public class SelectedLevel : Singleton<SelectedLevel>
{
    private LevelReference m_levelReference;

    public void Set(LevelReference levelReference)
    {
        m_levelReference = levelReference;
    }

    public LevelReference Get()
    {
        return m_levelReference;
    }
}
