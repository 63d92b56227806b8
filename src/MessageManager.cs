using System.Collections.Generic;

/// <summary>
/// The queue of in-game messages waiting to be shown, in the order they were registered.
/// </summary>
public class MessageManager : Singleton<MessageManager>
{
    private List<MessageData> m_messages = new List<MessageData>();

    /// <summary>
    /// Queues the message; registering one that is already queued does nothing.
    /// </summary>
    public void RegisterMessage(MessageData data)
    {
        if (data != null && !m_messages.Contains(data))
        {
            m_messages.Add(data);
        }
    }

    /// <summary>
    /// Removes the message from the queue; one that is not queued is ignored.
    /// </summary>
    public void ConsumeMessage(MessageData data)
    {
        m_messages.Remove(data);
    }
}
