/*
 * Returns the first listed event that is active now in UTC, skipping null entries, or null if none
 * is active. List order settles overlapping events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventTracker : Singleton<EventTracker>
{
	[SerializeField]
	private List<ActiveEvent> m_events = new List<ActiveEvent>();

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
