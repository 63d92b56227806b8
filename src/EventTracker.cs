using System;
using System.Collections.Generic;

/// <summary>
/// Knows the scheduled events and which one is running now.
/// </summary>
public class EventTracker : Singleton<EventTracker>
{
	private List<ActiveEvent> m_events = new List<ActiveEvent>();

	/// <summary>
	/// Replaces the known events (null clears them).
	/// </summary>
	public void SetEvents(IEnumerable<ActiveEvent> events)
	{
		m_events = events != null ? new List<ActiveEvent>(events) : new List<ActiveEvent>();
	}

	public List<ActiveEvent> GetEvents()
	{
		return m_events;
	}

	/// <summary>
	/// The first known event running at the current UTC time, or null when none is.
	/// </summary>
	public ActiveEvent GetCurrentEvent()
	{
		DateTime now = DateTime.UtcNow;
		foreach (ActiveEvent activeEvent in m_events)
		{
			if (activeEvent != null && activeEvent.IsActiveAt(now))
			{
				return activeEvent;
			}
		}
		return null;
	}
}
