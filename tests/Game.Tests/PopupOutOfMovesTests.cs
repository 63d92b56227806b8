/*
 * Walks the out-of-moves popup through its continue tiers in list order: 5 moves for 900 soft
 * currency, then 3 for 12 hard currency, then 4. A free continue replaces the buy button. Once the
 * tiers are used up the popup shows NoFriends, and giving up opens LevelLostPopup.
 */
using UnityEngine;
using Xunit;
using ZalviZo;
using static PopupFixture;
using static PurchaseCurrency;

public class PopupOutOfMovesTests : GameTest
{
    private static OutOfMovesPopup Show()
    {
        GameFlowCoordinator.Instance.ShowOutOfMovesPopup();
        Step();
        return Shown<OutOfMovesPopup>("OutOfMovesPopup");
    }

    [Fact]
    public void ContinuesFollowTheirTiersAndGivingUpLoses()
    {
        Boot();
        Configuration.Current.MiscData.Continues.AddRange(new[] { new Continue { m_numberOfMoves = 5, m_cost = 900 }, new Continue { m_numberOfMoves = 3, m_cost = 12, m_purchaseCurrency = HardCurrency }, new Continue { m_numberOfMoves = 4 } });
        Wire(new GameObject("Ui").AddComponent<PopupUIReferenceHelper>(), "m_movesCounter", new GameObject("MovesCounter"));
        LevelSessionData level = SessionData.Instance.GetCurrentLevelSessionData();

        OutOfMovesPopup popup = Show();
        Assert.Equal("900", Text(popup, "InviteFriends/Cost"));
        Tap(popup, "InviteFriends/MoreMoves");
        // With no soft currency the tap buys nothing, and the popup is still there.
        Step(2);
        Assert.NotNull(popup = Shown<OutOfMovesPopup>("OutOfMovesPopup"));
        CurrencyManager.Instance.AwardCurrency(SoftCurrency, 900);
        Tap(popup, "InviteFriends/MoreMoves");
        Step();
        // The whole 900 is spent and the first tier's 5 moves are added.
        Assert.Equal(0, Wallet(SoftCurrency));
        Assert.Equal(5, EngineHost.GetField<int>(level, "m_extraMoves"));

        SaveData.Instance.BoostModel.FreeContinues = 1;
        popup = Show();
        Assert.Equal("12", Text(popup, "InviteFriends/Cost"));
        // While a free continue is held, the buy button is hidden and the free one is used
        // instead.
        Assert.False(Active(popup, "InviteFriends/MoreMoves"));
        Tap(popup, "InviteFriends/UseFreeContinue");
        Assert.Equal(0, SaveData.Instance.BoostModel.FreeContinues);

        popup = Show();
        Tap(popup, "InviteFriends/Invite");
        Step();
        // Extra moves add up over the three tiers: 5 + 3 + 4 = 12.
        Assert.Equal("12 2", EngineHost.GetField<int>(level, "m_extraMoves") + " " + level.GetNumberOfContinuesUsed());
        Assert.False(Showing);

        popup = Show();
        Assert.True(Active(popup, "NoFriends") && !Active(popup, "InviteFriends"));
        Tap(popup, "GiveUp");
        Assert.NotNull(Shown<UIPopUp>("LevelLostPopup"));
    }
}
