/*
 * Shows one totaliser reward tier. SetUp stores the threshold and names, fills the texts and
 * reward icon, and hooks the claim button. Refresh shows the available panel once the totaliser
 * reaches the threshold, or swaps to the completed panel once the reward is claimed. Update polls
 * the totaliser until the completed panel shows, and a click logs analytics, awards the reward,
 * marks it claimed and refreshes.
 */
using UnityEngine;
using ZalviZo;

public class TotaliserRewardDisplay : MonoBehaviour
{
	[SerializeField]
	GameObject 		m_availableHierarchy;
	[SerializeField]
	GameObject 		m_completedHierarchy;
	[SerializeField]
	tk2dTextMesh 	m_formattedValueText; // bananapops: { x }
	[SerializeField]
	tk2dUIItem 		m_claimButton;
	[SerializeField]
    tk2dTextMesh    m_rewardCounter;
	[SerializeField]
	GameObject		m_gemHierarchy;
	[SerializeField]
	GameObject		m_beansHierarchy;
	[SerializeField]
	tk2dTextMesh	m_numericalIndexText;
	
	long 	m_value;
	string	m_totaliserToCheck;
	int 	m_rewardIndex;
	string	m_eventName;
	ActiveEvent.EventTotaliserReward m_eventReward;
	
	// Keep track of what is showing so we don't set active every update cycle
	bool 	m_availableShowing = false;
	bool 	m_completedShowing = false;
	
	public void SetUp(long value, string totaliserToCheck, string eventName, int rewardIndex, ActiveEvent.EventTotaliserReward reward, string valueFormat, int numericalIndex)
	{
		m_eventReward = reward;
		m_value = value;
		m_totaliserToCheck = totaliserToCheck;
		m_eventName = eventName;
		m_rewardIndex = rewardIndex;
		// Both panels start hidden and Refresh only turns them on, so a value under the threshold
		// leaves both off.
		m_availableHierarchy.SetActive(false);
		m_completedHierarchy.SetActive(false);
		m_formattedValueText.text = string.Format(LanguageProvider.Instance.GetNamedTextImmediate(valueFormat), value);
		m_numericalIndexText.text = numericalIndex.ToString();
        // The n0 format adds group separators for the current culture, e.g. 12500 shows as 12,500.
        m_rewardCounter.text = string.Format("{0:n0}", reward.m_playerReward.m_rewardValue);
		// Only HardCurrency shows the gem icon; any other reward type shows the beans icon.
		if(reward.m_playerReward.m_rewardType == PlayerRewardType.HardCurrency)
		{
			m_gemHierarchy.SetActive(true);
			m_beansHierarchy.SetActive(false);
		}
		else
		{
			m_gemHierarchy.SetActive(false);
			m_beansHierarchy.SetActive(true);
		}
		m_claimButton.OnClick += OnClickReward;
		Refresh();
	}
	
	void Update()
	{
		// Polling stops once the completed panel shows; while only the available panel shows,
		// Refresh runs each frame but the flags stop repeated SetActive calls.
		if(!m_completedShowing && TotaliserManager.Instance.GetTotaliserValue(m_totaliserToCheck) >= m_value)
		{
			Refresh();
		}
	}

	// This is visual toggling of the ui
	void Refresh()
	{
		// Below the threshold nothing changes, and no path here turns a panel back off when the
		// value falls.
		if(TotaliserManager.Instance.GetTotaliserValue(m_totaliserToCheck) >= m_value)
		{
			if(!SaveData.Instance.ProgressModel.HasEventRewardBeenClaimed(m_eventName, m_rewardIndex.ToString()))
			{
				if(!m_availableShowing)
				{
					m_availableShowing = true;
					m_availableHierarchy.SetActive(true);
				}
			}
			else
			{
				if(m_availableShowing)
				{
					m_availableShowing = false;
					m_availableHierarchy.SetActive(false);
				}
					
				if(!m_completedShowing)
				{
					m_completedShowing = true;
					m_completedHierarchy.SetActive(true);
				}
			}
		}	
	}
	
	void OnClickReward()
	{
		AmplitudeAnalytics.Instance.ClaimTotaliserReward(SessionData.Instance.GetCurrentAreaSessionData().GetCurrentLevelSet(), m_totaliserToCheck, m_rewardIndex, m_eventReward.m_playerReward);
		StartCoroutine(m_eventReward.m_playerReward.AwardReward()); // This is now a coroutine so that it can wait for the world to appear
		// The claim is recorded straight after starting the reward coroutine, without waiting for
		// it to finish.
		SaveData.Instance.ProgressModel.SetEventRewardClaimed(m_eventName, m_rewardIndex.ToString());     // Data change, this is everything regardless of whether the call fails
		Refresh();
	}
}
