using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// Loads scenes behind a transition (loading) screen.
public class SceneTransitionManager : Singleton<SceneTransitionManager>
{
    private bool m_isShowing;

    public bool IsShowing()
    {
        return m_isShowing;
    }

    // onLoaded runs once the new scene's objects have started, before the screen hides.
    public void LoadScene(string sceneName, Action onLoaded = null)
    {
        StartCoroutine(DoLoadScene(sceneName, onLoaded));
    }

    private IEnumerator DoLoadScene(string sceneName, Action onLoaded)
    {
        m_isShowing = true;

        // A root of the scene being left: it goes when the new scene is loaded.
        GameObject oldSceneMarker = new GameObject("SceneTransitionMarker");
        SceneManager.LoadScene(sceneName);
        while (oldSceneMarker != null)
        {
            yield return null;
        }

        try
        {
            if (onLoaded != null)
            {
                onLoaded();
            }
        }
        finally
        {
            m_isShowing = false;
        }
    }
}
