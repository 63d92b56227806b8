/*
 * Describes one gate in front of a map level and decides whether it is open. Passes checks, in
 * order, a global friend-gate switch, a spender skip, a wait time measured from completion of the
 * preceding level, and finally every listed eligibility condition.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZalviZo;

[Serializable]
public class MapTemplateLockCondition
{
    [SerializeField]
    public int m_atLevel;

    [SerializeField]
    [NamedText]
    public string m_explanationNamedText;

    [SerializeField]
    public GameObject m_visualPrefab;

    [SerializeField]
    private bool m_skipIfSpender;

    [SerializeField]
    private int m_waitTimeMinutes;

    [SerializeField]
    private int m_numberOfFriendsToShow;

    [SerializeField]
    public EligibilityCondition[] m_eligibilityConditions;

    /// <summary>
    /// Wait time minus the time elapsed since the previous level was completed. A 60-minute wait on
    /// a level finished 45 minutes ago leaves 15 minutes, and the result goes negative once the
    /// wait is over.
    /// </summary>
    public TimeSpan GetTimeRemaining(string levelSetRef)
    {
        DateTime? levelCompletionDate = Singleton<SaveData>.Instance.ProgressModel.GetLevelCompletionTime(new LevelReference(levelSetRef, m_atLevel - 1));

		TimeSpan timeSinceLevelComplete = (DateTime.UtcNow - levelCompletionDate.Value);

        return new TimeSpan(0, m_waitTimeMinutes, 0) - timeSinceLevelComplete;
    }

    public int GetNumberOfFriendsToShow()
    {
        return m_numberOfFriendsToShow;
    }

    public bool Passes(string levelSetRef)
    {
        List<EligibilityCondition> friendGateEligibilities = Configuration.Current.MiscData.FriendGatesEnabledConditions;

        // If any global friend-gate condition is not valid, the gate passes regardless of the
        // checks below.
        if (friendGateEligibilities != null)
        {
            bool atLeastOnePass = true;
            foreach (EligibilityCondition friendGateEligibility in friendGateEligibilities)
            {
                if (!friendGateEligibility.GetIsValid())
                {
                    atLeastOnePass = false;
                }
            }

            if (!atLeastOnePass)
            {
                return true;
            }
        }

        if (m_skipIfSpender)
        {
            if (Singleton<SaveData>.Instance.ProgressModel.TrackedPlayerSpendInDollars > 0)
            {
                return true;
            }
        }

        // Zero minutes turns the time check off. A missing completion time, or an elapsed time not
        // strictly above the wait, falls through to the condition list.
        if (m_waitTimeMinutes != 0)
        {
            DateTime? levelCompletionDate = Singleton<SaveData>.Instance.ProgressModel.GetLevelCompletionTime(new LevelReference(levelSetRef, m_atLevel - 1));

            if (levelCompletionDate.HasValue)
            {
                TimeSpan timeSinceLevelComplete = (DateTime.UtcNow - levelCompletionDate.Value);

                if (timeSinceLevelComplete.TotalMinutes > m_waitTimeMinutes)
                {
                    return true;
                }
            }
        }

        // Every condition must be valid, and an empty array passes.
        foreach (EligibilityCondition condition in m_eligibilityConditions)
        {
            if (!condition.GetIsValid())
            {
                return false;
            }
        }

        return true;
    }
}
