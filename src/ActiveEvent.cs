using System;
using System.Collections.Generic;

/// <summary>
/// A time-limited community event: its name, when it runs, the totaliser the players fill
/// together and the reward tiers of that totaliser.
/// </summary>
[Serializable]
public class ActiveEvent
{
	/// <summary>
	/// One reward tier: the reward can be claimed once the totaliser reaches m_totaliserValue.
	/// </summary>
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

	/// <summary>
	/// True from the start time (included) to the end time (excluded).
	/// </summary>
	public bool IsActiveAt(DateTime utcTime)
	{
		return utcTime >= m_startTimeUtc && utcTime < m_endTimeUtc;
	}
}
