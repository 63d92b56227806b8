using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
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
            StartCoroutine(Refresh(new ParseQuery<ParseMessage>().WhereEqualTo("user", ParseUser.CurrentUser).WhereNotEqualTo("dismissed", true).FindAsync()));
        }
    }

    private IEnumerator Refresh(Task<IEnumerable<ParseMessage>> task)
    {
        do
        {
            yield return null;
        }
        while (!task.IsCompleted);

        if (task.IsFaulted || task.IsCanceled)
        {
            DebugLog.LogWarning("[ParseMessageManager] Messages could not be fetched");
            yield break;
        }

        m_allMessages = new List<ParseMessage>(task.Result);

        if (OnAllMessagesRefreshed != null)
        {
            OnAllMessagesRefreshed();
        }
    }
}
