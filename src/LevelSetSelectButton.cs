/*
 * Switches the session to another level set when its button is clicked, resetting to the first
 * area definition and loading that definition's scene.
 */
using UnityEngine;
using ZalviZo;

public class LevelSetSelectButton : MonoBehaviour
{
    [SerializeField]
    private string m_levelSetToSwitchTo;

    [SerializeField]
    private tk2dUIItem m_uiItem;

    void Start()
    {
        m_uiItem.OnClick += OnClick;
    }

    private void OnClick()
    {
        Singleton<SessionData>.Instance.GetCurrentAreaSessionData().SetAreaDefinitionIndex(0);
        Singleton<SessionData>.Instance.GetCurrentAreaSessionData().SetCurrentLevelSetName(m_levelSetToSwitchTo);
        Singleton<GameFlowCoordinator>.Instance.SetLoadingAlreadyVisitedArea();
        // The scene name is read after both setters have run, so the lookup sees the new index and
        // set name.
        Singleton<SceneTransitionManager>.Instance.LoadScene(Singleton<SessionData>.Instance.GetCurrentAreaSessionData().GetCurrentlySelectedAreaDefinition().GetSceneName());
    }
}
