using System;
using UnityEngine;

// The daily reward that StartScreen queues: claiming awards it and records the day, so it is due
// again on the next local calendar day.
public class DailyRewardPopup : UIPopUp
{
    [SerializeField]
    private tk2dUIItem m_claimButton;

    [SerializeField]
    private PlayerReward m_reward = new PlayerReward();

    private void OnEnable()
    {
        m_claimButton.OnClick += Claim;
    }

    private void OnDisable()
    {
        m_claimButton.OnClick -= Claim;
    }

    private void Claim()
    {
        Singleton<SaveData>.Instance.ProgressModel.DailyRewardLastClaimedDate = DateTime.UtcNow;
        StartCoroutine(m_reward.AwardReward());
        DismissPopup();
    }
}
