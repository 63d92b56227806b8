/*
 * Queues messages without duplicates and shows the oldest as a popup on a frame when no message is
 * current and the popup manager is idle. A message stays current until ConsumeMessage clears it,
 * so nothing else is shown before then; AcceptMessage starts the current message's consume
 * coroutine.
 */
using System.Collections.Generic;

// Shows the registered messages one at a time, as popups, while no other popup shows.
public class MessageManager : Singleton<MessageManager>
{
    private List<MessageData> m_messages = new List<MessageData>();
    private MessageData m_shownMessage;

    public bool IsRegistered(MessageData data)
    {
        return m_messages.Contains(data);
    }

    public void RegisterMessage(MessageData data)
    {
        if (data != null && !m_messages.Contains(data))
        {
            m_messages.Add(data);
        }
    }

    public void ConsumeMessage(MessageData data)
    {
        m_messages.Remove(data);

        // Clearing the current message lets Update show the next queued one.
        if (m_shownMessage == data)
        {
            m_shownMessage = null;
        }
    }

    public void AcceptMessage(MessageData data)
    {
        if (data != null && data == m_shownMessage && data.OnMessageConsume != null)
        {
            StartCoroutine(data.OnMessageConsume(data));
        }
    }

    private void Update()
    {
        UIPopupManager popups = UIPopupManager.Instance;

        if (m_shownMessage == null && m_messages.Count > 0 && popups != null && !popups.IsCurrentlyShowingPopup)
        {
            m_shownMessage = m_messages[0];
            popups.DisplayPopup(m_shownMessage.MessagePrefab, m_shownMessage);
        }
    }
}
