using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the player's messages fetched from the server and tells listeners when the list has
/// been refreshed.
/// </summary>
public class ParseMessageManager : Singleton<ParseMessageManager>
{
    public event Action OnAllMessagesRefreshed;

    private List<ParseMessage> m_allMessages = new List<ParseMessage>();

    /// <summary>
    /// The messages of the last refresh (empty before the first one).
    /// </summary>
    public List<ParseMessage> AllMessages
    {
        get { return m_allMessages; }
    }

    /// <summary>
    /// Fetches the player's messages from the server, replaces AllMessages with them and raises
    /// OnAllMessagesRefreshed.
    /// </summary>
    public void RefreshMessages()
    {
        throw new NotImplementedException();
    }
}
