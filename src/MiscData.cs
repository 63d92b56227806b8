using System.Collections.Generic;

public class MiscData
{
    // While all hold the map's friend gates are in force (null: always).
    public List<EligibilityCondition> FriendGatesEnabledConditions;

    // All must hold for the daily reward to be offered (null: no restriction).
    public List<EligibilityCondition> DailyRewardEligibilityConditions;

    // Continues[N] is offered after N continues in a level.
    public List<Continue> Continues = new List<Continue>();

    public int NumGemsFromWatchBrew;
}
