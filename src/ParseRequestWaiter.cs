using System.Threading.Tasks;
using UnityEngine;

// A Parse request that a coroutine polls; an attempt that fails or times out is sent again while
// attempts are left.
public abstract class ParseRequestWaiter<T>
{
	private readonly float m_timeoutSeconds;

	private Task<T> m_task;
	private float m_attemptStartTime;
	private int m_attempts;
	private bool m_isDone;
	private bool m_isError;
	private T m_result;
	private int m_maxAttempts;

	public int MaxAttempts
	{
		get { return m_maxAttempts; }
		set { m_maxAttempts = value; }
	}

	protected ParseRequestWaiter(float timeoutSeconds, int maxAttempts)
	{
		m_timeoutSeconds = timeoutSeconds;
		m_maxAttempts = maxAttempts;
	}

	protected abstract Task<T> Send();

	// The subclass calls it once its request is set up.
	protected void Fire()
	{
		m_attempts++;
		m_attemptStartTime = Time.realtimeSinceStartup;
		m_task = Send();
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

	public T GetResult()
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
				m_result = m_task.Result;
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
			if (m_attempts < MaxAttempts)
			{
				DebugLog.Log("[" + GetType().Name + "] Attempt " + m_attempts + " of " + MaxAttempts + " failed");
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
