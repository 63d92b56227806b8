/*
 * Start screen that waits for app configuration and save data to initialise before showing its
 * buttons and accepting the start click. A click hides the buttons and queues the daily reward
 * popup if its conditions pass and it was not claimed today; otherwise it tries the popups for the
 * start-screen-close event. It then waits until no popup is showing, plays map music and asks for
 * the map screen.
 */
using UnityEngine;
using System.Collections;
using ZalviZo;
using System.Collections.Generic;

public class StartScreen : MonoBehaviour
{
    [SerializeField]
    private tk2dUIItem m_startButton;
    [SerializeField]
    private GameObject[] m_startButtonsToShow;
    [SerializeField]
    private GameObject m_dailyRewardPopup;

    private bool m_inviteFriendsPopupEnabledInConfig;

    void OnEnable()
    {
        foreach(GameObject go in m_startButtonsToShow)
        {
            go.SetActive(false);
        }

        // Restarted on every enable, so the buttons stay hidden until both singletons report
        // initialised.
        StartCoroutine(SetUpCoroutine());
    }

    private IEnumerator SetUpCoroutine()
    {
        while(!Singleton<AppConfiguration>.Instance.Initialised)
        {
            yield return null;
        }

        while(!Singleton<SaveData>.Instance.Initialised)
        {
            yield return null;
        }

        foreach(GameObject go in m_startButtonsToShow)
        {
            go.CustomActivate(true);
        }

        // Subscribed only once setup is done; OnDisable removes it, which does no harm if setup
        // never finished.
        m_startButton.OnClick += OnStartClick;
    }

    private void HandleIsInviteFriendsEnabledInConfig(bool enabledInConfig)
    {
        m_inviteFriendsPopupEnabledInConfig = enabledInConfig;
    }

    private void OnStartClick()
    {
        StartCoroutine(TryShowDailyRewardOrFacebookPopup());
    }

    private IEnumerator TryShowDailyRewardOrFacebookPopup()
    {
        foreach(GameObject go in m_startButtonsToShow)
        {
            go.CustomActivate(false);
        }

        bool canSeeDailyReward = true;

        // A null list leaves the daily reward allowed.
        if(Configuration.Current.MiscData.DailyRewardEligibilityConditions != null)
        {
            foreach(EligibilityCondition condition in Configuration.Current.MiscData.DailyRewardEligibilityConditions)
            {
                if(!condition.GetIsValid())
                {
                    canSeeDailyReward = false;
                    break;
                }
            }
        }

        // Compares local calendar days, so a claim at 23:00 yesterday counts as unclaimed at 00:05
        // today.
        bool dailyRewardNotYetClaimed = Singleton<SaveData>.Instance.ProgressModel.DailyRewardLastClaimedDate.ToLocalTime().Date < System.DateTime.Now.Date;

        if(canSeeDailyReward && dailyRewardNotYetClaimed)
        {
            Singleton<UIPopupManager>.Instance.AddPopupToFrontOfQueue(m_dailyRewardPopup);
        }
        else
        {
            bool badgeToRewardPopupsWereShown = Singleton<PopupRuleDisplayController>.Instance.TryShowPopup(GameEventType.OnStartScreenClose);
            if(badgeToRewardPopupsWereShown)
            {
                // The action is recorded only when the popup rules actually showed something.
                Singleton<DateTimeActionPerformedEvaluator>.Instance.PerformAction("START_SCREEN_PROMPT");
            }
        }

        // Waits for whichever popup flow was started, or none, before leaving the screen.
        while(Singleton<UIPopupManager>.Instance.IsCurrentlyShowingPopup)
        {
            yield return null;
        }

        CloseScreen();
    }

    private void CloseScreen()
    {
        // Event areas start a different map music track.
        if(Singleton<SessionData>.Instance.GetCurrentAreaSessionData().GetIsEventArea())
        {
            WingroveAudio.WingroveRoot.Instance.PostEvent("EVENT_MAP_BGM_INITIAL_LOAD");
        }
        else
        {
            WingroveAudio.WingroveRoot.Instance.PostEvent("MAP_BGM_INITIAL_LOAD");
        }

        Singleton<GameFlowCoordinator>.Instance.TryShowMapScreen();
    }

    private void OnDisable()
    {
        m_startButton.OnClick -= OnStartClick;
    }
}
