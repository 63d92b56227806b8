using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class MiscData
{
    // While all hold the map's friend gates are in force (null: always).
    [JsonProperty]
    public List<EligibilityCondition> FriendGatesEnabledConditions;

    // All must hold for the daily reward to be offered (null: no restriction).
    [JsonProperty]
    public List<EligibilityCondition> DailyRewardEligibilityConditions;

    // Continues[N] is offered after N continues in a level.
    [JsonProperty]
    public List<Continue> Continues = new List<Continue>();

    [JsonProperty]
    public int NumGemsFromWatchBrew;
}
