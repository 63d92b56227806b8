/*
 * Queries the messages whose user is the current user and whose dismissed is not true, swaps the
 * result in as AllMessages and raises OnAllMessagesRefreshed. With no logged-in user no query runs
 * and the event does not fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;

// The current player's undismissed messages, fetched on start and when the app resumes.
public class ParseMessageManager : Singleton<ParseMessageManager>
{
    public event Action OnAllMessagesRefreshed;

    private List<ParseMessage> m_allMessages = new List<ParseMessage>();

    public List<ParseMessage> AllMessages
    {
        get { return m_allMessages; }
    }

    private void Start()
    {
        RefreshMessages();
    }

    private void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            RefreshMessages();
        }
    }

    public void RefreshMessages()
    {
        if (ParseUser.CurrentUser != null)
        {
            ParseQuery<ParseMessage> query = new ParseQuery<ParseMessage>().WhereEqualTo("user", ParseUser.CurrentUser).WhereNotEqualTo("dismissed", true);
            StartCoroutine(Refresh(new ParseQueryWaiter<ParseMessage>(query, 10f, false, false)));
        }
    }

    private IEnumerator Refresh(ParseQueryWaiter<ParseMessage> waiter)
    {
        // Polls once per frame until the waiter finishes; on error the previous list stays and no
        // event is raised.
        do
        {
            yield return null;
        }
        while (!waiter.IsDone());

        if (waiter.IsError())
        {
            DebugLog.LogWarning("[ParseMessageManager] Messages could not be fetched");
            yield break;
        }

        // The list object itself is replaced, so a reference taken from AllMessages earlier keeps
        // the old contents.
        m_allMessages = waiter.GetResult();

        if (OnAllMessagesRefreshed != null)
        {
            OnAllMessagesRefreshed();
        }
    }
}
