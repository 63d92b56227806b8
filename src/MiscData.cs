using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Tuning values that belong to no one feature.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class MiscData
{
    /// <summary>
    /// While every condition is valid the map's friend gates are in force; if any is invalid they
    /// are open. Null means they are always in force.
    /// </summary>
    [JsonProperty]
    public List<EligibilityCondition> FriendGatesEnabledConditions;

    /// <summary>
    /// All must be valid for the daily reward to be offered; null means no restriction.
    /// </summary>
    [JsonProperty]
    public List<EligibilityCondition> DailyRewardEligibilityConditions;

    /// <summary>
    /// The continue offered after the Nth continue of a level is Continues[N].
    /// </summary>
    [JsonProperty]
    public List<Continue> Continues = new List<Continue>();

    /// <summary>
    /// Gems given for each potion of a watch-brew reward.
    /// </summary>
    [JsonProperty]
    public int NumGemsFromWatchBrew;
}
