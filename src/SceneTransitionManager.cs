using System;
using UnityEngine;

/// <summary>
/// Loads scenes behind a transition (loading) screen.
/// </summary>
public class SceneTransitionManager : Singleton<SceneTransitionManager>
{
    private bool m_isShowing;

    /// <summary>
    /// True while the transition screen is showing.
    /// </summary>
    public bool IsShowing()
    {
        return m_isShowing;
    }

    /// <summary>
    /// Shows the transition screen, loads the scene and hides the screen once it is loaded.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        throw new NotImplementedException();
    }
}
