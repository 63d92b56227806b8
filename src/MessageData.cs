using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One message queued with MessageManager: the prefab shown for it, what to fill in once it is
/// shown, and the coroutine run when the player accepts it.
/// </summary>
public class MessageData
{
    public GameObject MessagePrefab;

    /// <summary>
    /// Called with the spawned message once it is on screen.
    /// </summary>
    public Action<Message> OnMessageShown;

    /// <summary>
    /// Run as a coroutine when the player accepts the message; it ends by consuming the message.
    /// </summary>
    public Func<MessageData, IEnumerator> OnMessageConsume;
}
