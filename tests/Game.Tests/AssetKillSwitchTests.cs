using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static AssetFixture;

public class AssetKillSwitchTests : GameTest
{
    [Fact]
    public void KillSwitchData_ReachesEveryCallback_NowAndOnEveryLaterLoad_AndBadJsonIsLoggedAndChangesNothing()
    {
        Publish("KillSwitchData", 1, "{\"m_data\":{\"HELPSHIFT_ENABLED\":false}}");
        Boot();
        List<bool> early = new List<bool>();
        KillSwitchManager.Instance.GetIsEnabled("HELPSHIFT_ENABLED", early.Add);
        Step();
        List<bool> late = new List<bool>();
        KillSwitchManager.Instance.GetIsEnabled("HELPSHIFT_ENABLED", late.Add);
        List<bool> unknown = new List<bool>();
        KillSwitchManager.Instance.GetIsEnabled("NEW_FEATURE", unknown.Add);

        Publish("KillSwitchData", 2, "{\"m_data\":{\"HELPSHIFT_ENABLED\":true}}");
        EngineHost.SendApplicationPause(false);
        Step();
        Publish("KillSwitchData", 3, "{\"m_data\":{\"HELPSHIFT_ENABLED\":fals");
        EngineHost.SendApplicationPause(false);
        Step();
        KillSwitchManager.Instance.GetIsEnabled("HELPSHIFT_ENABLED", late.Add);

        Assert.Equal(new[] { false, true }, early);
        Assert.Equal(new[] { false, true, true }, late);
        Assert.Equal(new[] { true, true }, unknown);
        Assert.Contains(EngineHost.LogMessages, m => m.type == LogType.Error && m.message.Contains("Failed to load kill switch"));
    }
}
