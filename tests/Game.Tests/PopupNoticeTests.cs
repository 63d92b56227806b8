/*
 * Shows reward and notice popups and checks their text, what each pays into the wallet and that
 * its button closes it. Texts sets the formats that the expected strings come from. The boost test
 * goes through the pre-game popup from GameFlowCoordinator, then a recharge-or-purchase popup
 * timed against a recharge finish time. The friends test names up to three joined friends in the
 * heading and pays for each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;
using ZalviZo;
using static PopupFixture;
using static PurchaseCurrency;

public class PopupNoticeTests : GameTest
{
    [Fact]
    public void NoticesShowWhatTheyGiveAndCloseOnTheirButton()
    {
        Boot();
        Configuration.Current.MiscData.NumGemsFromWatchBrew = 5;
        // NumGemsFromWatchBrew 5 times Setup(3) gives the 15 gems that are shown and paid.
        Texts("namedTextKey", "{0} gems");
        var push = Show<PushNotificationPopup>();
        push.Setup("ask");
        Step();
        Tap(push, "acceptButton");
        Assert.Equal(1, PlayerPrefs.GetInt("NativeDialogWasShown"));

        var brew = Show<ReceivedWatchBrewPopup>();
        brew.Setup(3);
        Assert.Equal("15 gems", Text(brew, "textMesh"));
        Tap(brew, "uiItem");
        Assert.Equal(15, Wallet(HardCurrency));

        var received = Show<ReceivedCurrencyPopup>();
        received.SetUp(HardCurrency, 30);
        Step();
        // namedTextTitleGems is the string that Wire put into that key field.
        Assert.Equal("30 namedTextTitleGems", Text(received, "costDisplayReceived/amountText") + " " + Text(received, "titleTextMesh"));
        Tap(received, "uiItem");
        Assert.False(Showing);
    }

    [Fact]
    public void BoostPopupsKeepTheBoostAndCountDownItsRecharge()
    {
        Boot();
        Texts("descriptionNamedTextKey", "{0}h {1}m");
        BoostData boost = Set(new BoostData(), "m_boostType", BoostType.Swapsie, "m_cost", 40, "m_purchaseCurrency", HardCurrency);
        LevelReference level = new LevelReference("main", 0);
        SaveData.Instance.ProgressModel.CompleteLevel(level, 2);
        GameObject prefab = EngineHost.GetField<GameObject>(GameFlowCoordinator.Instance, "m_preGamePopupPrefab");
        // The wired ScoreDisplay adds the starsN children; two stars on level 0 light stars1 but
        // not stars2.
        Set(prefab.GetComponent<PreGamePopup>(), "m_scoreDisplay", Wire(prefab.AddComponent<ScoreDisplay>()));
        GameFlowCoordinator.Instance.SelectLevel(level, false);
        Step(15);
        PreGamePopup preGame = Shown<PreGamePopup>("PreGamePopup");
        Assert.True(Active(preGame, "stars1") && !Active(preGame, "stars2"));
        preGame.GetComponent<BoostImpController>().SelectBoost(boost);
        Tap(preGame, "Play");
        Assert.Equal(40, SessionData.Instance.GetCurrentLevelSessionData().GetSelectedPreGameBoostCostInGems());
        Assert.True(Sent("CompletePurchaseBoost") && GameFlowCoordinator.Instance.IsRoundRunning());

        // The finish time is 1 h 3 min ahead. A frame later it reads 1h 2m, with the minutes
        // rounded down.
        SaveData.Instance.BoostModel.SetBoostRechargeFinishTime(BoostType.Swapsie, DateTime.UtcNow.AddHours(1).AddMinutes(3));
        InGameBoost inGame = Prefab<InGameBoost>("Boost", "m_boostData", boost);
        int bought = 0;
        var recharge = Show<RechargeOrPurchaseBoostPopup>();
        recharge.Setup(inGame, () => bought++);
        Step();
        Assert.Equal("1h 2m 40", Text(recharge, "textMesh") + " " + Text(recharge, "costLabel/amountText"));
        Tap(recharge, "purchaseButton");
        Step();
        // This second popup has no callback and closes by itself once the recharge time is
        // reached, so bought stays at 1.
        Show<RechargeOrPurchaseBoostPopup>().Setup(inGame, null);
        SaveData.Instance.BoostModel.SetBoostRechargeFinishTime(BoostType.Swapsie, DateTime.UtcNow);
        Step();
        Assert.Equal(1, bought);
        Assert.False(Showing);
    }

    [Fact]
    public void FriendsWhoJoinedAreNamedInTheHeadingAndPaidFor()
    {
        Boot();
        new GameObject("StatusBar").AddComponent<StatusBarDisplayer>();
        Texts("rewardMessage_1", "{0}", "rewardMessage_2", "{0} and {1}", "rewardMessage_3", "{0} and {1} more");
        // ParseServer.Add returns the stored model; its ObjectId later appears in the rewarded
        // set.
        PlayerStatusModel[] friends = new[] { "Ann Lee", "Bob", "Cy" }.Select(n => ParseServer.Add(new PlayerStatusModel { PlayerName = n })).ToArray();
        string headings = "";
        for (int n = 1; n <= 3; n++)
        {
            var popup = Show<RewardForFriendsJoiningPopup>();
            // Each friend pays 10, so one, two and three friends pay 10, 20 and 30, 60 in all. The
            // third format puts the count beyond the first friend into {1}.
            popup.SetUpWith(10, 0, friends.Take(n).ToList());
            headings += Text(popup, "headingTextMesh") + " " + Text(popup, "counterField") + ", ";
            Tap(popup, "acceptButton");
            Step();
        }
        Assert.Equal("Ann 10, Ann and Bob 20, Ann and 2 more 30, ", headings);
        Assert.Equal(60, Wallet(SoftCurrency));
        Assert.Contains(friends[2].ObjectId, EngineHost.GetField<HashSet<string>>(SaveData.Instance.ProgressModel, "m_friendsRewardedFor"));
    }
}
