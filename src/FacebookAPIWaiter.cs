using Facebook.Unity;
using UnityEngine;

// Posts a form to a Graph API path; a coroutine polls IsDone.
public class FacebookAPIWaiter
{
    private bool m_isDone;
    private bool m_wasSuccess;

    public FacebookAPIWaiter(string graphPath, WWWForm form)
    {
        FB.API(graphPath, HttpMethod.POST, result =>
        {
            m_wasSuccess = string.IsNullOrEmpty(result.Error) && !result.Cancelled;
            m_isDone = true;
        }, form);
    }

    public bool IsDone()
    {
        return m_isDone;
    }

    public bool WasSuccess()
    {
        return m_wasSuccess;
    }
}
