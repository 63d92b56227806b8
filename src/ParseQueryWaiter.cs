using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

// A Parse query that a coroutine polls; a timed-out attempt fails, and with refire is sent again.
public class ParseQueryWaiter<T> where T : ParseObject
{
	private readonly ParseQuery<T> m_query;
	private readonly float m_timeoutSeconds;
	private readonly bool m_isolated;
	private readonly bool m_refire;

	private Task<IEnumerable<T>> m_task;
	private float m_attemptStartTime;
	private int m_attempts;
	private bool m_isDone;
	private bool m_isError;
	private List<T> m_result;

	public int MaxAttempts { get; set; }

	// Kept for the caller; the query is sent the same way.
	public bool IsIsolated
	{
		get { return m_isolated; }
	}

	public ParseQueryWaiter(ParseQuery<T> query, float timeoutSeconds, bool isolated, bool refire)
	{
		m_query = query;
		m_timeoutSeconds = timeoutSeconds;
		m_isolated = isolated;
		m_refire = refire;
		MaxAttempts = 3;
		Fire();
	}

	private void Fire()
	{
		m_attempts++;
		m_attemptStartTime = Time.realtimeSinceStartup;
		m_task = m_query.FindAsync();
	}

	public bool IsDone()
	{
		Poll();
		return m_isDone;
	}

	public bool IsError()
	{
		Poll();
		return m_isDone && m_isError;
	}

	public List<T> GetResult()
	{
		Poll();
		return m_result;
	}

	private void Poll()
	{
		if (m_isDone)
		{
			return;
		}

		bool failed;
		if (m_task.IsCompleted)
		{
			if (m_task.IsFaulted || m_task.IsCanceled)
			{
				failed = true;
			}
			else
			{
				m_result = m_task.Result != null ? new List<T>(m_task.Result) : new List<T>();
				m_isDone = true;
				return;
			}
		}
		else
		{
			failed = Time.realtimeSinceStartup - m_attemptStartTime > m_timeoutSeconds;
		}

		if (failed)
		{
			if (m_refire && m_attempts < MaxAttempts)
			{
				Fire();
			}
			else
			{
				m_isError = true;
				m_isDone = true;
			}
		}
	}
}
