using UnityEngine;

/// <summary>
/// The level the player has chosen to play (set when a level is selected on the map); the board
/// is built from it.
/// </summary>
public class SelectedLevel : Singleton<SelectedLevel>
{
    private LevelReference m_levelReference;

    public void Set(LevelReference levelReference)
    {
        m_levelReference = levelReference;
    }

    /// <summary>
    /// The chosen level, or null before one is chosen.
    /// </summary>
    public LevelReference Get()
    {
        return m_levelReference;
    }
}
