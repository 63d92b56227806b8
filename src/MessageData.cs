using UnityEngine;
using System;
using System.Collections;

// A message for MessageManager; it is shown as a popup with itself as the popup's data.
public class MessageData : UIPopupData
{
    public GameObject MessagePrefab;

    public Action<Message> OnMessageShown;

    // Run as a coroutine when the player accepts; it ends by consuming the message.
    public Func<MessageData, IEnumerator> OnMessageConsume;
}
