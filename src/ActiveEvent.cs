using System;
using System.Collections.Generic;

// A time-limited community event with its totaliser and the totaliser's reward tiers.
[Serializable]
public class ActiveEvent
{
	[Serializable]
	public class EventTotaliserReward
	{
		public long m_totaliserValue;
		public PlayerReward m_playerReward;
	}

	public string m_eventName;
	public string m_totaliserName;
	public DateTime m_startTimeUtc;
	public DateTime m_endTimeUtc;
	public List<EventTotaliserReward> m_totaliserRewards = new List<EventTotaliserReward>();

	// Start included, end excluded.
	public bool IsActiveAt(DateTime utcTime)
	{
		return utcTime >= m_startTimeUtc && utcTime < m_endTimeUtc;
	}
}
