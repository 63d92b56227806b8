using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static AssetFixture;

public class AssetKillSwitchTests : GameTest
{
    [Fact]
    public void KillSwitchData_ReachesEveryCallback_NowAndOnEveryLaterLoad()
    {
        Publish("KillSwitchData", 1, "{\"m_data\":{\"HELPSHIFT_ENABLED\":false}}");
        Boot();
        List<bool> early = new List<bool>();
        KillSwitchManager.Instance.GetIsEnabled("HELPSHIFT_ENABLED", early.Add);
        Frame();
        List<bool> late = new List<bool>();
        KillSwitchManager.Instance.GetIsEnabled("HELPSHIFT_ENABLED", late.Add);
        List<bool> unknown = new List<bool>();
        KillSwitchManager.Instance.GetIsEnabled("NEW_FEATURE", unknown.Add);

        Publish("KillSwitchData", 2, "{\"m_data\":{\"HELPSHIFT_ENABLED\":true}}");
        EngineHost.SendApplicationPause(false);
        Frame();

        Assert.Equal(new[] { false, true }, early);
        Assert.Equal(new[] { false, true }, late);
        Assert.Equal(new[] { true, true }, unknown);
    }

    [Fact]
    public void BadKillSwitchJson_IsLoggedAndChangesNothing()
    {
        Publish("KillSwitchData", 1, "{\"m_data\":{\"ADS\":false}}");
        Boot();
        Frame();
        List<bool> heard = new List<bool>();
        KillSwitchManager.Instance.GetIsEnabled("ADS", heard.Add);

        Publish("KillSwitchData", 2, "{\"m_data\":{\"ADS\":tru");
        EngineHost.SendApplicationPause(false);
        Frame();
        KillSwitchManager.Instance.GetIsEnabled("ADS", heard.Add);

        Assert.Equal(new[] { false, false }, heard);
        Assert.Contains(EngineHost.LogMessages, m => m.type == LogType.Error && m.message.Contains("Failed to load kill switch"));
    }
}
