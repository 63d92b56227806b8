using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

// A Parse cloud call that a coroutine polls; a failed call is made again up to MaxAttempts calls.
public class ParseCloudCallWaiter<T>
{
	private readonly string m_functionName;
	private readonly Dictionary<string, object> m_parameters;
	private readonly float m_timeoutSeconds;

	private Task<T> m_task;
	private float m_attemptStartTime;
	private int m_attempts;
	private bool m_isDone;
	private bool m_isError;
	private T m_result;

	public int MaxAttempts { get; set; }

	public ParseCloudCallWaiter(string functionName, Dictionary<string, object> parameters, float timeoutSeconds = 10f)
	{
		m_functionName = functionName;
		m_parameters = parameters;
		m_timeoutSeconds = timeoutSeconds;
		MaxAttempts = 1;
		Fire();
	}

	private void Fire()
	{
		m_attempts++;
		m_attemptStartTime = Time.realtimeSinceStartup;
		m_task = ParseCloud.CallFunctionAsync<T>(m_functionName, m_parameters);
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
				DebugLog.Log("[ParseCloudCallWaiter] " + m_functionName + " failed, attempt " + m_attempts + " of " + MaxAttempts);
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
