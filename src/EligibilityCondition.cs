using System;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// One rule about the player's state that offers, gates, rewards and server messages check
/// before they apply. It comes from the game's assets or from JSON (the server's data), e.g.
/// {"Type":"MinimumLevelReached","IntValue":10}. All dates are UTC.
/// </summary>
[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class EligibilityCondition
{
    public enum ConditionType
    {
        /// <summary>Always valid.</summary>
        Always,
        /// <summary>Never valid.</summary>
        Never,
        /// <summary>The next level to complete in the current level set is IntValue or more.</summary>
        MinimumLevelReached,
        /// <summary>The next level to complete in the current level set is IntValue or less.</summary>
        MaximumLevelReached,
        /// <summary>The player has spent real money.</summary>
        HasSpentMoney,
        /// <summary>The player has not spent real money.</summary>
        HasNotSpentMoney,
        /// <summary>The player has had IntValue sessions or more.</summary>
        MinimumNumberOfSessions,
        /// <summary>IntValue days or more have passed since the first session.</summary>
        MinimumDaysSinceFirstSession,
        /// <summary>Now is at or after FromDate (when set) and before UntilDate (when set).</summary>
        WithinDateRange,
        /// <summary>The action named StringValue was never performed, or IntValue hours or more ago.</summary>
        HoursSinceActionPerformed,
        /// <summary>The app configuration's bool named StringValue is true.</summary>
        ConfigurationFlagSet,
        /// <summary>The permanent upgrade named StringValue has been bought.</summary>
        HasPermanentUpgrade,
        /// <summary>The permanent upgrade named StringValue has not been bought.</summary>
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
