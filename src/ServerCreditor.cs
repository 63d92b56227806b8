/*
 * Turns server messages that grant hard or soft currency into in-game messages and awards the
 * currency when the player accepts one. Refresh runs when the server message list is refreshed or
 * a round's win conditions are met. It registers each new eligible message that has a valid type,
 * value and text, keyed by ObjectId, and consumes entries whose ID has left the list.
 * HandleConsume dismisses the popup, waits, awards the currency, then dismisses the server message
 * and drops its entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZalviZo;

public class ServerCreditor : MonoBehaviour
{
    [SerializeField]
    private GameObject m_messagePrefab;

    /// <summary>
    /// Server message ObjectId to registered MessageData; a present key means the message is
    /// already shown, which blocks duplicate registration across refreshes.
    /// </summary>
    private Dictionary<string, MessageData> m_messageDataMap;

    /// <summary>
    /// The only MessageType values recognised; any other type makes the currency lookup return
    /// null, so the message is skipped.
    /// </summary>
    private static string s_messageTypeHardCurrency = "MESSAGE_GIVE_HARD_CURRENCY";
    private static string s_messageTypeSoftCurrency = "MESSAGE_GIVE_SOFT_CURRENCY";

    private void Start()
    {
        // Created before subscribing, so Refresh never runs against a null map.
        m_messageDataMap = new Dictionary<string, MessageData>();

        Singleton<ParseMessageManager>.Instance.OnAllMessagesRefreshed += Refresh;
        Singleton<GameFlowCoordinator>.Instance.OnRoundWinConditionsMet += Refresh;
    }

    private void OnDestroy()
    {
        // The singletons may already be gone during scene teardown.
        if (Singleton<ParseMessageManager>.Instance != null)
        {
            Singleton<ParseMessageManager>.Instance.OnAllMessagesRefreshed -= Refresh;
        }
        if (Singleton<GameFlowCoordinator>.Instance != null)
        {
            Singleton<GameFlowCoordinator>.Instance.OnRoundWinConditionsMet -= Refresh;
        }
    }

    private void Refresh()
    {
        // Find Parse messages of the correct type
        List<ParseMessage> messages = Singleton<ParseMessageManager>.Instance.AllMessages;

        foreach(ParseMessage message in messages)
        {
            // Skip messages that we're already displaying
            if(!m_messageDataMap.ContainsKey(message.ObjectId) && message.PassesEligibilityIfExists())
            {
                // A message missing any of the three is not added to the map and is simply
                // re-examined on the next refresh.
                int? value = GetValueForMessage(message);
                string text = GetTextForMessage(message);
                PurchaseCurrency? currency = GetCurrencyTypeForMessage(message);

                if(currency != null && value != null && !string.IsNullOrEmpty(text))
                {
                    MessageData data = new MessageData();
                    data.MessagePrefab = m_messagePrefab;
                    // The lambda captures this refresh's text, value and currency, so the popup
                    // shows the values read at registration.
                    data.OnMessageShown = (Message msg) =>
                    {
                        msg.GetComponent<ServerCreditorMessageHelper>().Setup(text, value.Value, currency.Value);
                    };
                    data.OnMessageConsume = HandleConsume;

                    Singleton<MessageManager>.Instance.RegisterMessage(data);

                    // We're now displaying this message
                    m_messageDataMap.Add(message.ObjectId, data);
                }
            }
        }

        // The IDs that no longer appear in the Parse message list are consumed and dropped.
        List<string> shownKeys = new List<string>(m_messageDataMap.Keys);
        List<string> keysToRemove = shownKeys.FindAll((string objId) =>
        {
            // Find returns null when no current message has this ID, which marks the entry for
            // removal.
            return messages.Find(msg => msg.ObjectId == objId) == null;
        });

        foreach(string objIdToRemove in keysToRemove)
        {
            // Remove any data that's no longer there
            MessageData data = m_messageDataMap[objIdToRemove];

            Singleton<MessageManager>.Instance.ConsumeMessage(data);

            m_messageDataMap.Remove(objIdToRemove);
        }
    }

    private PurchaseCurrency? GetCurrencyTypeForMessage(ParseMessage message)
    {
        Dictionary<string, object> messageData = message.MessageData;
        object messageTypeObject = null;

        if(messageData.TryGetValue("MessageType", out messageTypeObject))
        {
            if(messageTypeObject is string)
            {
                if((string)messageTypeObject == s_messageTypeSoftCurrency)
                {
                    return PurchaseCurrency.SoftCurrency;
                }
                else if((string)messageTypeObject == s_messageTypeHardCurrency)
                {
                    return PurchaseCurrency.HardCurrency;
                }
            }
        }

        return null;
    }

    private int? GetValueForMessage(ParseMessage message)
    {
        Dictionary<string, object> messageData = message.MessageData;
        object messageValueObject = null;

        if(messageData.TryGetValue("MessageValue", out messageValueObject))
        {
            if(messageValueObject is long)
            {
                // Only long values are accepted, and the sign is dropped, so -50 becomes 50; any
                // other stored type yields null.
                return (int)Mathf.Abs((long)messageValueObject);
            }
        }

        return null;
    }

    private string GetTextForMessage(ParseMessage message)
    {
        Dictionary<string, object> messageData = message.MessageData;
        object messageTextObject = null;

        if(messageData.TryGetValue("MessageText", out messageTextObject))
        {
            if(messageTextObject is string)
            {
                // MessageText holds a localization key, and the shown text is the looked-up
                // string.
                return Singleton<LanguageProvider>.Instance.GetNamedTextImmediate((string)messageTextObject);
            }
        }

        return null;
    }

    private IEnumerator HandleConsume(MessageData data)
    {
        // Find the ParseMessage we should dismiss
        ParseMessage parseMessage = null;

        // Reverse lookup by reference to find which ObjectId owns this MessageData.
        foreach(KeyValuePair<string, MessageData> pair in m_messageDataMap)
        {
            if(pair.Value == data)
            {
                parseMessage = Singleton<ParseMessageManager>.Instance.AllMessages.Find(msg => msg.ObjectId == pair.Key);
                break;
            }
        }

        // If the entry is no longer in the map or in the message list, nothing is awarded.
        if(parseMessage != null)
        {
            Singleton<UIPopupManager>.Instance.DismissCurrentPopup();

            yield return new WaitForSeconds(0.4f);

            // Values are read again from the server message rather than taken from the lambda's
            // captured copies.
            int? value = GetValueForMessage(parseMessage);
            PurchaseCurrency? currencyType = GetCurrencyTypeForMessage(parseMessage);

            // Actually give the player the currency
            Singleton<CurrencyManager>.Instance.AwardCurrency(currencyType.Value, value.Value);

            // Send an analytics event for the value and currency
            Singleton<AmplitudeAnalytics>.Instance.AcceptedServerCreditorMessage(currencyType.Value, value.Value);

            parseMessage.DismissMessage();
            // Removing the entry here keeps the removal pass in Refresh from consuming this data a
            // second time.
            m_messageDataMap.Remove(parseMessage.ObjectId);

            Singleton<MessageManager>.Instance.ConsumeMessage(data);
        }
    }
}
