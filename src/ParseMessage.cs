/*
 * Wraps a server-side message row with typed properties over its fields. PassesEligibilityIfExists
 * reads the Eligibility JSON as a list of EligibilityCondition, and DismissMessage marks the row
 * dismissed, saves it, and takes it out of ParseMessageManager's held list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Parse;

// A message the server sends to one player. Eligibility: optional JSON list of EligibilityCondition.
[ParseClassName("Message")]
public class ParseMessage : ParseObject
{
    [ParseFieldName("messageData")]
    public Dictionary<string, object> MessageData
    {
        // An unset field yields a fresh empty dictionary that is not stored back, so changes to it
        // are lost unless assigned through the setter.
        get { return GetProperty<Dictionary<string, object>>("MessageData") ?? new Dictionary<string, object>(); }
        set { SetProperty<Dictionary<string, object>>(value, "MessageData"); }
    }

    [ParseFieldName("eligibility")]
    public string Eligibility
    {
        get { return GetProperty<string>("Eligibility"); }
        set { SetProperty<string>(value, "Eligibility"); }
    }

    [ParseFieldName("user")]
    public ParseUser User
    {
        get { return GetProperty<ParseUser>("User"); }
        set { SetProperty<ParseUser>(value, "User"); }
    }

    [ParseFieldName("dismissed")]
    public bool Dismissed
    {
        get { return GetProperty<bool>("Dismissed"); }
        set { SetProperty<bool>(value, "Dismissed"); }
    }

    // Unreadable conditions count as not passed.
    public bool PassesEligibilityIfExists()
    {
        // Null or empty text passes. Text that deserialises to null or to an empty list also
        // passes, null entries are skipped, and every other condition must report GetIsValid.
        string eligibility = Eligibility;

        if (string.IsNullOrEmpty(eligibility))
        {
            return true;
        }

        List<EligibilityCondition> conditions;

        try
        {
            conditions = JsonConvert.DeserializeObject<List<EligibilityCondition>>(eligibility);
        }
        catch (JsonException e)
        {
            DebugLog.LogWarning("[ParseMessage] Unreadable eligibility on message " + ObjectId + ": " + e.Message);
            return false;
        }

        return conditions == null || conditions.TrueForAll(condition => condition == null || condition.GetIsValid());
    }

    // Saved as dismissed, so later refreshes don't fetch it, and dropped from the messages held now.
    public void DismissMessage()
    {
        Dismissed = true;
        SaveAsync();

        if (ParseMessageManager.Instance != null)
        {
            ParseMessageManager.Instance.AllMessages.Remove(this);
        }
    }
}
