using System;
using UnityEngine;
using Newtonsoft.Json;

// One rule about the player's state (from assets or the server's JSON). All dates are UTC.
[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class EligibilityCondition
{
    public enum ConditionType
    {
        Always,
        Never,
        // The next level to complete in the current set is IntValue or more.
        MinimumLevelReached,
        // ... or IntValue or less.
        MaximumLevelReached,
        HasSpentMoney,
        HasNotSpentMoney,
        MinimumNumberOfSessions,
        MinimumDaysSinceFirstSession,
        // From FromDate (inclusive) to UntilDate (exclusive); either may be unset.
        WithinDateRange,
        // The action named StringValue was never performed, or IntValue hours or more ago.
        HoursSinceActionPerformed,
        // The app configuration's bool named StringValue is true.
        ConfigurationFlagSet,
        // The permanent upgrade named StringValue has (not) been bought.
        HasPermanentUpgrade,
        NotHasPermanentUpgrade
    }

    [JsonProperty]
    public ConditionType Type;

    [JsonProperty]
    public int IntValue;

    [JsonProperty]
    public string StringValue;

    [JsonProperty]
    public DateTime? FromDate;

    [JsonProperty]
    public DateTime? UntilDate;

    public bool GetIsValid()
    {
        switch (Type)
        {
            case ConditionType.Always:
                return true;

            case ConditionType.Never:
                return false;

            case ConditionType.MinimumLevelReached:
                return Singleton<SaveData>.Instance.ProgressModel.GetNextLevelToComplete(null) >= IntValue;

            case ConditionType.MaximumLevelReached:
                return Singleton<SaveData>.Instance.ProgressModel.GetNextLevelToComplete(null) <= IntValue;

            case ConditionType.HasSpentMoney:
                return Singleton<SaveData>.Instance.ProgressModel.TrackedPlayerSpendInDollars > 0;

            case ConditionType.HasNotSpentMoney:
                return Singleton<SaveData>.Instance.ProgressModel.TrackedPlayerSpendInDollars <= 0;

            case ConditionType.MinimumNumberOfSessions:
                return Singleton<SaveData>.Instance.ProgressModel.NumberOfSessions >= IntValue;

            case ConditionType.MinimumDaysSinceFirstSession:
                return (DateTime.UtcNow - Singleton<SaveData>.Instance.ProgressModel.FirstSessionBeganDateTime).TotalDays >= IntValue;

            case ConditionType.WithinDateRange:
                DateTime now = DateTime.UtcNow;
                if (FromDate.HasValue && now < FromDate.Value.ToUniversalTime())
                {
                    return false;
                }
                if (UntilDate.HasValue && now >= UntilDate.Value.ToUniversalTime())
                {
                    return false;
                }
                return true;

            case ConditionType.HoursSinceActionPerformed:
                TimeSpan? sincePerformed = Singleton<DateTimeActionPerformedEvaluator>.Instance.GetTimeSinceActionPerformed(StringValue);
                return !sincePerformed.HasValue || sincePerformed.Value.TotalHours >= IntValue;

            case ConditionType.ConfigurationFlagSet:
                bool? flag = Singleton<AppConfiguration>.Instance.GetConfigurationBool(StringValue);
                return flag.HasValue && flag.Value;

            case ConditionType.HasPermanentUpgrade:
                return Singleton<SaveData>.Instance.BoostModel.GetHasPurchasedPermanentUpgrade(StringValue);

            case ConditionType.NotHasPermanentUpgrade:
                return !Singleton<SaveData>.Instance.BoostModel.GetHasPurchasedPermanentUpgrade(StringValue);
        }

        return false;
    }
}
