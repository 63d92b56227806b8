using System;

// A time-limited community event with its totaliser.
[Serializable]
public class ActiveEvent
{
	[Serializable]
	public class EventTotaliserReward
	{
		public PlayerReward m_playerReward;
	}

	public DateTime m_startTimeUtc;
	public DateTime m_endTimeUtc;

	// Start included, end excluded.
	public bool IsActiveAt(DateTime utcTime)
	{
		return utcTime >= m_startTimeUtc && utcTime < m_endTimeUtc;
	}
}
