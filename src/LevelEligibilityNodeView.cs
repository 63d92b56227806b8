using UnityEngine;
using ZalviZo;

// The gate on a level node whose lock condition has not passed: the time left and the friends
// needed; a tap shows (or hides) the gate's explanation.
public class LevelEligibilityNodeView : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_timeRemainingText;

    // Optional.
    [SerializeField]
    private tk2dTextMesh m_friendsNeededText;

    [SerializeField]
    private GameObject m_explanationHierarchy;

    [SerializeField]
    private tk2dTextMesh m_explanationText;

    private MapTemplateLockCondition m_lockCondition;

    public void SetUp(MapTemplateLockCondition lockCondition)
    {
        m_lockCondition = lockCondition;
        if (m_friendsNeededText != null)
        {
            m_friendsNeededText.text = lockCondition.GetNumberOfFriendsToShow().ToString();
        }
        m_explanationText.text = Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(lockCondition.m_explanationNamedText);
        m_explanationHierarchy.SetActive(false);
        Update();
    }

    // The wait counts from the completion of the level before the gate, once there is one.
    private void Update()
    {
        string levelSet = Singleton<SessionData>.Instance.GetCurrentAreaSessionData().GetCurrentLevelSet();
        if (m_lockCondition != null && Singleton<SaveData>.Instance.ProgressModel.GetLevelCompletionTime(new LevelReference(levelSet, m_lockCondition.m_atLevel - 1)).HasValue)
        {
            int hoursCutoff = Singleton<AppConfiguration>.Instance.GetConfigurationInteger("HOURS_DISPLAY_CUTOFF") ?? 24;
            m_timeRemainingText.text = TimeUtils.GetFormattedTimeStringForOffers(m_lockCondition.GetTimeRemaining(levelSet), hoursCutoff, true);
        }
    }

    public void HandleOnClick()
    {
        m_explanationHierarchy.SetActive(!m_explanationHierarchy.activeSelf);
    }
}
