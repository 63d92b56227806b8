// Stand-in for the AdColony video-ads SDK: no zone has an ad until the host makes one available;
// showing an available zone's ad answers through OnV4VCResult with its reward. Written for this
// project, not the SDK's code.
using System.Collections.Generic;

public static class AdColony
{
    public delegate void V4VCResultDelegate(bool success, string name, int amount);

    private static readonly Dictionary<string, KeyValuePair<string, int>> s_available = new Dictionary<string, KeyValuePair<string, int>>();

    public static V4VCResultDelegate OnV4VCResult;

    // Host/tests: the zone ids Configure was given.
    public static string[] ConfiguredZoneIds { get; private set; }

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        ConfiguredZoneIds = zoneIds;
    }

    public static bool IsV4VCAvailable(string zoneId)
    {
        return zoneId != null && s_available.ContainsKey(zoneId);
    }

    // An available zone plays its ad and is used up: OnV4VCResult(true, reward name, amount),
    // returns true. Otherwise nothing is shown: false, no callback.
    public static bool ShowV4VC(bool popupResult, string zoneId)
    {
        KeyValuePair<string, int> reward;
        if (zoneId == null || !s_available.TryGetValue(zoneId, out reward))
        {
            return false;
        }
        s_available.Remove(zoneId);
        OnV4VCResult?.Invoke(true, reward.Key, reward.Value);
        return true;
    }

    // Host: the next ShowV4VC for zoneId plays an ad that rewards rewardName x amount.
    public static void SetZoneAvailable(string zoneId, string rewardName, int amount)
    {
        s_available[zoneId] = new KeyValuePair<string, int>(rewardName, amount);
    }

    public static void Reset()
    {
        s_available.Clear();
        OnV4VCResult = null;
        ConfiguredZoneIds = null;
    }
}
