/*
 * Walks board tutorials step by step on the TwoMoves level, covering text lines and the continue
 * button, scripted swaps, boost prompts, rewards with an early exit, round exits, saved
 * completion, camera zoom and status bar steps. Each test builds its steps with the base class
 * helpers and calls Begin. It then drives frames with Step, or game time with EngineHost.Advance,
 * since waits and camera moves run on time. The board stays locked while the tutorial runs and is
 * handed back when it ends.
 */
using System.Linq;
using UnityEngine;
using WingroveAudio;
using ZalviZo;
using Xunit;
using Kind = BoardTutorial.SequenceAction;
using Act = BoardTutorial.BoardSequenceAction;
using Show = StatusBarDisplayer.ShowType;
using State = InGameBoostController.SpaceSelectionStates;

public class TutorialTests : TutorialTest
{
    [Fact]
    public void TextLinesWaitForContinueWhileTheBoardStaysLocked()
    {
        Begin(Text(false, "One", "Two", "Three"), Wait(1f));
        Assert.Equal("One", ShownText);
        Assert.False(Board.IsInteractive());

        Assert.True(Tap(Continue));
        Step();
        Assert.Equal("Two", ShownText);
        Assert.True(Tap(Continue));
        Step();
        Assert.Equal("Three", ShownText);
        // The last line takes no further tap, and the board stays locked until the wait ends.
        Assert.False(Tap(Continue));
        Assert.True(Runner.GetIsTutorialRunning() && !Board.IsInteractive());

        // 1.1 seconds passes the one-second wait, so the tutorial ends.
        EngineHost.Advance(1.1f);
        Assert.True(!Runner.GetIsTutorialRunning() && Board.IsInteractive() && !CharacterShown);
        Assert.Equal(new[] { 1, 1 }, new[] { Starts, Completes });
    }

    [Fact]
    public void TheDragOnThePointerMakesTheScriptedSwapAndTheBoardSettlesBeforeTheNextStep()
    {
        Begin(Action(Kind.PromptForMove, 2, 1, 2, 0), Text(true, "Done"));
        Assert.True(BoardFinger.gameObject.activeInHierarchy);
        Vector3 a = Board.Get(2, 1).transform.position, b = Board.Get(2, 0).transform.position, at = BoardFinger.transform.position;
        // The two cells are one unit apart, so distances that sum to 1 place the finger on the
        // segment between them.
        Assert.Equal(1f, Vector3.Distance(a, at) + Vector3.Distance(at, b), 3);
        Assert.DoesNotContain("SWAP_PIECES", WingroveRoot.Instance.PostedEvents);

        Assert.True(Tap(BoardFinger));
        Step();
        Assert.False(BoardFinger.gameObject.activeSelf);
        Assert.Contains("SWAP_PIECES", WingroveRoot.Instance.PostedEvents);
        Assert.False(CharacterShown);
        // The next text step waits until the swap's pieces stop moving; the 300-frame limit bounds
        // the loop.
        for (int frame = 0; frame < 300 && !CharacterShown; frame++)
        {
            Step();
        }
        Assert.Equal("Done", ShownText);
        Assert.DoesNotContain(Board.GetSpaces().Cast<GameBoardSpace>(), s => s.GetActivePiece() != null && s.GetActivePiece().IsMoving());
        EngineHost.Advance(2f);
        Assert.Equal(60, Session.GetScore());
    }

    [Fact]
    public void BoostPromptsPointAtTheButtonThenAtEachCellUntilTheSelectionIsMade()
    {
        InGameBoost[] boosts = Boosts();
        Begin(Action(Kind.PromptUseRemovePieceBoost, 1, 1, hook: "RemovePiece"), Action(Kind.PromptUseSwapsieBoost, 0, 0, 3, 3, "Swapsie"), Wait(1f));

        Assert.Equal(boosts[0].transform.position, UIFinger.transform.position);
        // While the UI finger is up, the board finger ignores taps, and a press on cell 2,2 before
        // the boost selects nothing, as the final list shows.
        Assert.False(Tap(BoardFinger));
        Board.Get(2, 2).OnPress();
        Assert.True(Press(boosts[0]));
        Step();
        Assert.False(UIFinger.gameObject.activeSelf);
        Assert.Equal(Board.Get(1, 1).transform.position, BoardFinger.transform.position);
        Assert.True(Tap(BoardFinger));
        Step();

        Assert.Equal(boosts[1].transform.position, UIFinger.transform.position);
        Assert.True(Press(boosts[1]));
        Step();
        // Both taps land before a frame moves the finger, and the controller is still waiting for
        // the second space.
        Assert.True(Tap(BoardFinger) && Tap(BoardFinger));
        Assert.Equal(State.SelectingSecondSpace, InGameBoostController.Instance.GetSpaceSelectionState());
        Step();
        Assert.Equal(Board.Get(3, 3).transform.position, BoardFinger.transform.position);
        Assert.True(Tap(BoardFinger));
        Step();
        // The remove selection has no second cell, while the swap uses the step's two cells.
        Assert.Equal(new[] { "1,1 -", "0,0 3,3" }, Selected);
        Assert.False(BoardFinger.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ARewardStepPaysAndAnOwnedUpgradeEndsTheTutorialThere(bool owned)
    {
        SaveData.Instance.BoostModel.SetHasPurchasedPermanentUpgrade(owned, "Wand");
        Act reward = Action(Kind.GiveReward);
        reward.m_rewardToGive.m_rewardValue = 50;
        Act bail = Action(Kind.BailIfNamedPermanentPurchased);
        bail.m_permanentToCheckFor = "Wand";
        int before = CurrencyManager.Instance.GetCurrencyOwned(PurchaseCurrency.SoftCurrency);
        Begin(reward, bail, Text(true, "More"));

        // The reward pays 50 in either case; only an owned Wand makes the bail step end the
        // tutorial before the last line.
        Assert.Equal(before + 50, CurrencyManager.Instance.GetCurrencyOwned(PurchaseCurrency.SoftCurrency));
        Assert.Equal(!owned, Runner.GetIsTutorialRunning());
        Assert.Equal(owned, Board.IsInteractive());
        Assert.Equal(!owned, CharacterShown);
    }

    [Fact]
    public void ARoundExitMidTutorialStopsItAndReleasesOnlyItsOwnLock()
    {
        Begin(Action(Kind.ZoomIn, 2, 2), Text(true, "Well done"));
        EngineHost.Advance(1.5f);
        Assert.Equal(2f, Camera.ZoomFactor, 3);
        // Adds a lock from outside the tutorial.
        Board.SetInteractive(false);
        string atExit = null;
        GameFlowCoordinator.Instance.OnRoundExit += () => atExit = string.Join(" ", Runner.GetIsTutorialRunning(), Board.GetBoardInteractivityLevel(), BoardFinger.gameObject.activeSelf, UIFinger.gameObject.activeSelf, CharacterShown, ShownText == "", EngineHost.GetField(Switcher, "m_currentZoomTarget") == null);

        GameFlowCoordinator.Instance.HandleRoundWinConditionsMet();
        EngineHost.Advance(2f);
        // Level 1 is the test's own lock, left in place after the tutorial released its own;
        // fingers, character, text and zoom target are all cleared.
        Assert.Equal("False 1 False False False True True", atExit);
        Assert.Equal(1, Completes);
    }

    [Fact]
    public void ATutorialThatSaveDataMarksCompleteDoesNotStart()
    {
        // Marked complete in save data before Begin, so the runner never starts it.
        SaveData.Instance.TutorialProgressModel.SetIsTutorialComplete("tutorial", true);
        Begin(Text(true, "Hello"));

        Assert.Equal(0, Starts);
        Assert.False(Runner.GetIsTutorialRunning() || CharacterShown);
        Assert.True(Board.IsInteractive());
    }

    [Fact]
    public void WithTheContinueFlagEachLineTakesOneClickAndTheCharacterLeavesAfterTheLast()
    {
        Begin(Text(true, "One", "Two"), Wait(1f));
        // Two taps in one frame are both accepted, but they advance only one line.
        Assert.True(Tap(Continue) && Tap(Continue));
        Step();
        Assert.Equal("Two", ShownText);
        Assert.True(Tap(Continue));
        Step();
        Assert.False(CharacterShown);
        // The character leaves after the last line, while the one-second wait keeps the tutorial
        // running.
        Assert.True(Runner.GetIsTutorialRunning());
    }

    [Fact]
    public void ViewAndStatusBarStepsTakeEffectAndTheCameraComesBackAtTheEnd()
    {
        StatusBarDisplayer status = new GameObject("StatusBar").AddComponent<StatusBarDisplayer>();
        Act zoom = Action(Kind.ZoomIn, 3, 1);
        Act show = Action(Kind.ShowStatusBar);
        show.m_showStatusBarElements = Show.Gems | Show.Beans;
        Act hide = Action(Kind.HideStatusBar);
        hide.m_showStatusBarElements = Show.Beans;
        // The special spinner step takes its index from xA, here 4.
        Begin(zoom, Action(Kind.ForceNextSpecialSpinnerResult, 4), show, hide, Wait(2f));

        EngineHost.Advance(1.5f);
        // The step's zoom amount, never set here, reads 2, and the camera reaches that factor
        // centred on cell 3,1.
        Assert.Equal(2f, zoom.m_zoomAmount);
        Assert.Equal(2f, Camera.ZoomFactor, 3);
        Assert.Equal(Board.Get(3, 1).transform.localPosition.x, Camera.transform.localPosition.x, 3);
        Assert.True(WinterSpecialComboReaction.s_forceNextSpin && WinterSpecialComboReaction.s_forceNextSpinIndex == 4);
        // Showing gems and beans, then hiding beans, leaves gems only.
        Assert.True(EngineHost.GetField<Show>(status, "m_showing") == Show.Gems);
        EngineHost.Advance(2f);
        // When the two-second wait ends, the camera is back at factor 1.
        Assert.Equal(1f, Camera.ZoomFactor, 3);
    }
}
