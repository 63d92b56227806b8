/*
 * Covers how a round starts and ends on the board: shuffling a board with no move, losing when it
 * cannot be shuffled, winning on the last move, running out of moves, a bomb going off, and
 * tearing the board down so the next level can be built on the same nodes. Popup() is compared
 * against the name of the popup on show, or null when none is.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZalviZo;

public class BoardRoundTests : BoardTest
{
    [Fact]
    public void BoardWithNoMoveIsShuffled()
    {
        string[] rows = BoardPlayTests.NoMoves;
        Play(Template(20, rows));

        Assert.True(Board.EvaluatePossibleMovesInstantExist());
        Assert.Empty(Lines());
        // rows[4 - y] maps a space back to its template letter, because rows run top first; at
        // least one space must differ once the shuffle has run.
        Assert.Contains(Board.GetSpaces().Cast<GameBoardSpace>(), s => s.GetPieceType().name[0] != rows[4 - s.GetY()][s.GetX()]);
    }

    [Fact]
    public void BoardThatCannotBeShuffledIsLostAfterTheFirstMove()
    {
        BoardTemplate template = Template(20, "BPRYG", "YGBPR", "PRYGB", "GBPRY", "RRRBP");
        for (int x = 0; x < 3; x++)
        {
            // Indices 0 to 2 are (0,0) to (2,0), the bottom row's RRR, so those pieces cannot be
            // moved by a shuffle.
            template.m_spaceLayout[x].m_isFirstPieceLocked = true;
        }
        Play(template);
        // The no-moves end is decided at setup, but the lost popup appears only once a move has
        // been made.
        Assert.True(EngineHost.GetField<bool>(Session, "m_didRoundEndBecauseNoValidMoves"));
        Assert.Null(Popup());

        Move(3, 4, 4, 4);

        Assert.Equal("LevelLostPopup", Popup());
    }

    [Fact]
    public void ReachingTheFirstStarsScoreWithTheLastMoveWinsTheRoundAndKeepsTheHighScore()
    {
        // One move and a first star at 60, which the single line of three scores, so that move
        // both wins and sets the high score.
        Play(Levels.Board("Test", 1, new[] { 60 }, BoardPlayTests.TwoMoves));

        Move(2, 1, 2, 0);

        Assert.True(GameFlowCoordinator.Instance.IsMainPartOfRoundOver());
        // Winning main level 0 makes level 1 the next one; the high score is stored under
        // "main_0".
        Assert.Equal(1, SaveData.Instance.ProgressModel.GetNextLevelToComplete("main"));
        Assert.Equal(60, SaveData.Instance.StatusModel.GetHighScoreForLevel("main_0"));
    }

    [Fact]
    public void LastMoveWithoutWinningShowsOutOfMoves()
    {
        Play(Template(1, "BPRYg", "YGBPR", "PRYGB", "GBRPY", "RRGBP"));

        Move(2, 1, 2, 0);

        // The one move is used without winning, so out of moves shows and progress stays at level
        // 0.
        Assert.Equal("OutOfMovesPopup", Popup());
        Assert.Equal(0, SaveData.Instance.ProgressModel.GetNextLevelToComplete("main"));
    }

    [Fact]
    public void BombThatGoesOffLosesTheRound()
    {
        BoardTemplate template = Template(20, BoardPlayTests.TwoMoves);
        // Index 24 is (4,4), the top-right space of the 5×5 board.
        template.m_spaceLayout[24].m_behaviourModifierREF = Levels.Bomb;
        // Set on the shared bomb asset before Play; with a countdown of 2 the first move shows no
        // popup and the second sets the bomb off.
        Set(Levels.Bomb, "m_countdown", 2);
        Play(template);

        Move(2, 1, 2, 0);
        Assert.Null(Popup());
        MakeAMove();

        Assert.True(EngineHost.GetField<bool>(Session, "m_didRoundEndBecauseBombExploded"));
        Assert.Equal("LevelLostPopup", Popup());
    }

    [Fact]
    public void TearDownLeavesNothingAndTheNextLevelCanBeBuilt()
    {
        Play(Levels.Boards[2]);
        MakeAMove();
        // The grid node is kept before TearDown so its child count can be checked afterwards.
        Transform grid = EngineHost.GetField<Transform>(Board, "m_gridLocationNode");

        Board.TearDown();

        Assert.Equal(0, grid.childCount);
        Assert.Equal(0, Board.GetPieceCreator().GetPieceNode().childCount);
        // Rebuilding board 1 on the same nodes gives exactly 64 spaces and 64 pieces, so nothing
        // from board 2 is left over.
        Play(Levels.Boards[1]);
        Assert.Equal(64, grid.GetComponentsInChildren<GameBoardSpace>().Length);
        Assert.Equal(64, Board.GetPieceCreator().GetPieceNode().childCount);
    }
}
