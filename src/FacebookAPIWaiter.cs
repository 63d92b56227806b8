using System;
using UnityEngine;

/// <summary>
/// Posts a form to a Facebook Graph API path and lets a coroutine wait for the answer.
/// </summary>
public class FacebookAPIWaiter
{
    private bool m_isDone;
    private bool m_wasSuccess;

    /// <summary>
    /// Starts the POST of form to graphPath (e.g. "me/photos") at once.
    /// </summary>
    public FacebookAPIWaiter(string graphPath, WWWForm form)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// True once Facebook has answered (success or error).
    /// </summary>
    public bool IsDone()
    {
        return m_isDone;
    }

    /// <summary>
    /// True when the answer came without an error; false until then.
    /// </summary>
    public bool WasSuccess()
    {
        return m_wasSuccess;
    }
}
