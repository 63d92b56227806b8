/*
 * Checks TotaliserManager against a local JSON cache and the test Parse server. A totaliser's
 * value never falls below the highest value seen. Local additions wait in the cache as an unbanked
 * total until a cloud call banks them. A reward row becomes claimable once the value reaches its
 * threshold, and it pays only once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;
using static PopupFixture;

public class PopupTotaliserTests : GameTest
{
    private static string Cache => Application.persistentDataPath + "/TotaliserCache.json";

    private static TotaliserManager StartManager()
    {
        // The cache is written before Boot, so the manager starts having seen 500 for pops.
        File.WriteAllText(Cache, "[{'m_totaliserName':'pops','m_highestSeenValue':500,'m_unbankedTotal':0}]");
        Boot();
        return TotaliserManager.Instance;
    }

    private static void StartEvent(long serverValue)
    {
        ParseServer.Add(new Totaliser { ReferenceName = "pops", Value = serverValue });
        Set(EventTracker.Instance, "m_events", new List<ActiveEvent> { new ActiveEvent { m_endTimeUtc = DateTime.MaxValue } });
    }

    [Fact]
    public void TheValueNeverDropsAndContributionsBankOnceTaken()
    {
        TotaliserManager manager = StartManager();
        ParseServer.Add(new Totaliser { ReferenceName = "bubbles", Value = 300 });
        // The server's 400 for pops is below the 500 already seen, so 500 stays; bubbles has no
        // cache entry and takes 300.
        StartEvent(400);
        Step();
        Assert.Equal(300, manager.GetTotaliserValue("bubbles"));
        Assert.Equal(500, manager.GetTotaliserValue("pops"));

        // With no cloud function registered the 30 stays unbanked. After registering, the next add
        // sends 30 + 5 = 35, and the returned 900 is saved with nothing unbanked.
        manager.Add("pops", 30);
        Assert.Contains("\"m_unbankedTotal\":30", File.ReadAllText(Cache));
        ParseCloud.RegisterFunction("addToTotaliser", p => new Totaliser { ReferenceName = "pops", Value = 900 });
        manager.Add("pops", 5);
        Assert.Equal(35, ParseCloud.Calls.Last().Parameters["increaseAmount"]);
        Assert.Equal(900, manager.GetTotaliserValue("pops"));
        Assert.Contains("\"m_highestSeenValue\":900,\"m_unbankedTotal\":0", File.ReadAllText(Cache));
    }

    [Fact]
    public void ARewardTierOpensAtItsValueAndIsClaimedOnce()
    {
        StartManager();
        TotaliserRewardDisplay prefab = Prefab<TotaliserRewardDisplay>("Row");
        // The claim button moves under availableHierarchy, so it is active only when that section
        // is.
        Find(prefab, "claimButton").SetParent(Find(prefab, "availableHierarchy"));
        TotaliserRewardDisplay row = UnityEngine.Object.Instantiate(prefab);
        PlayerReward reward = new PlayerReward { m_rewardType = PlayerRewardType.HardCurrency, m_rewardValue = 25 };
        // The threshold is 1000: the row stays closed while pops is 500 and opens once the server
        // reports 1200.
        row.SetUp(1000, "pops", "spring", 0, new ActiveEvent.EventTotaliserReward { m_playerReward = reward }, "format", 1);
        Step();
        Assert.False(Active(row, "availableHierarchy"));
        StartEvent(1200);
        Step(2);
        Assert.True(Active(row, "availableHierarchy"));

        Assert.True(Tap(row, "availableHierarchy/claimButton"));
        // The second tap fails because the tier is already claimed, so the 25 is paid only once.
        Assert.False(Tap(row, "availableHierarchy/claimButton"));
        Assert.Equal(25, Wallet(PurchaseCurrency.HardCurrency));
        Assert.True(Active(row, "completedHierarchy"));
    }
}
