using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Parse;

/// <summary>
/// A message the server sends to the player. MessageData holds its content (e.g. "MessageType",
/// "MessageValue", "MessageText"); Eligibility optionally holds the conditions (JSON) the player
/// must meet before it is shown.
/// </summary>
[ParseClassName("Message")]
public class ParseMessage : ParseObject
{
    [ParseFieldName("messageData")] public Dictionary<string, object> MessageData { get { return GetProperty<Dictionary<string, object>>("MessageData") ?? new Dictionary<string, object>(); } set { SetProperty<Dictionary<string, object>>(value, "MessageData"); } }

    /// <summary>
    /// A JSON list of EligibilityCondition, or null/empty when the message is for everyone.
    /// </summary>
    [ParseFieldName("eligibility")] public string Eligibility { get { return GetProperty<string>("Eligibility"); } set { SetProperty<string>(value, "Eligibility"); } }

    /// <summary>
    /// True when the message has no eligibility conditions or all of them are valid; false too
    /// when the conditions can't be read.
    /// </summary>
    public bool PassesEligibilityIfExists()
    {
        string eligibility = Eligibility;

        if (string.IsNullOrEmpty(eligibility))
        {
            return true;
        }

        List<EligibilityCondition> conditions = null;

        try
        {
            conditions = JsonConvert.DeserializeObject<List<EligibilityCondition>>(eligibility);
        }
        catch (JsonException e)
        {
            DebugLog.LogWarning("[ParseMessage] Unreadable eligibility on message " + ObjectId + ": " + e.Message);
            return false;
        }

        if (conditions != null)
        {
            foreach (EligibilityCondition condition in conditions)
            {
                if (condition != null && !condition.GetIsValid())
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Marks the message as dismissed on the server, so it is not fetched again.
    /// </summary>
    public void DismissMessage()
    {
        throw new NotImplementedException();
    }
}
