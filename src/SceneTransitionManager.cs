using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// Loads scenes behind a transition (loading) screen.
public class SceneTransitionManager : Singleton<SceneTransitionManager>
{
    // Optional: the loading screen, shown while IsShowing.
    [SerializeField]
    private GameObject m_transitionScreen;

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
        SetShowing(true);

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
            SetShowing(false);
        }
    }

    private void SetShowing(bool showing)
    {
        m_isShowing = showing;
        if (m_transitionScreen != null)
        {
            m_transitionScreen.SetActive(showing);
        }
    }
}
