using System;
using System.Collections.Generic;

public class EventTracker : Singleton<EventTracker>
{
	private List<ActiveEvent> m_events = new List<ActiveEvent>();

	public void SetEvents(IEnumerable<ActiveEvent> events)
	{
		m_events = events != null ? new List<ActiveEvent>(events) : new List<ActiveEvent>();
	}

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
