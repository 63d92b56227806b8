/*
 * Runs the pre-game level popup: it shows the selected level's stars, and on play it stores the
 * chosen boost for this attempt, reports a boost purchase to analytics when there is one, then
 * starts the round. Closing removes the selected boost and clears its session data.
 */
using UnityEngine;
using ZalviZo;

//
// @description    Provides a popup with information about a selected level.
//
public class PreGamePopup : MonoBehaviour
{
    [SerializeField]
    private ScoreDisplay m_scoreDisplay;

    [SerializeField]
    private tk2dUIItem m_playButton;

    [SerializeField]
    private tk2dUIItem m_closeButton;

    [SerializeField]
    private BoostImpController m_boostSelectionController;

    private void Start()
    {
        m_playButton.OnClick += PlayLevel;
        m_closeButton.OnClick += ExitPopupBackToMap;

        // The score display is optional; without it no stars are shown.
        if (m_scoreDisplay != null)
        {
            StartCoroutine(m_scoreDisplay.DisplayStars(Singleton<SelectedLevel>.Instance.Get().GetBoard()));
        }
    }

    private void PlayLevel()
    {
        // Keep track of what boosts we purchased
        Singleton<SessionData>.Instance.GetCurrentLevelSessionData().SetPreGameBoostForCurrentAttempt(m_boostSelectionController.GetSelectedBoost());

        // time to make our purchase request here (when they hit start level)
        var boost = Singleton<SessionData>.Instance.GetCurrentLevelSessionData().GetSelectedPreGameBoost();
        // No boost selected means no purchase event is sent.
        if (boost != null)
        {
            // Send Amplitude Analytics
            Singleton<AmplitudeAnalytics>.Instance.CompletePurchaseBoost(boost,
                Singleton<SessionData>.Instance.GetCurrentLevelSessionData().GetSelectedPreGameBoostCostInBeans(),
                Singleton<SessionData>.Instance.GetCurrentLevelSessionData().GetSelectedPreGameBoostCostInGems());
        }

        Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
        // The popup is dismissed before the round begins.
        Singleton<GameFlowCoordinator>.Instance.BeginRound();
    }

    private void ExitPopupBackToMap()
    {
        // Removes the boost and clears the session's boost data so that a boost chosen here does
        // not carry into the next level opened.
        m_boostSelectionController.RemoveBoost(false, true);
        Singleton<SessionData>.Instance.GetCurrentLevelSessionData().ClearBoostData();
        Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
    }

    private void OnDestroy()
    {
        m_playButton.OnClick -= PlayLevel;
        m_closeButton.OnClick -= ExitPopupBackToMap;
    }
}
