using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A game scene over the example's level set, with the boot's managers and the flow's popups.
public abstract class BoardTest : GameTest
{
    protected readonly LevelSet Levels;
    protected readonly GameBoard Board;

    protected BoardTest()
    {
        Boot.Build();
        MapScene.Configure();
        Levels = LevelSet.Build();
        Board = BoardScene.Build(Levels);
        Step();
    }

    protected static LevelSessionData Session
    {
        get { return SessionData.Instance.GetCurrentLevelSessionData(); }
    }

    protected BoardTemplate Template(int moves, params string[] rows)
    {
        return Levels.Board("Test", moves, new[] { 100 }, rows);
    }

    // The board sets the template up as the selected level.
    protected void SetUp(BoardTemplate template)
    {
        MapScene.Install(MapScene.AreaData("main", new[] { template }, new[] { 1 }));
        SelectedLevel.Instance.Set(new LevelReference("main", 0));
        Board.SetUp();
    }

    // ... and plays it until it is idle.
    protected void Play(BoardTemplate template)
    {
        SetUp(template);
        Settle();
    }

    protected void Settle()
    {
        Assert.True(BoardScene.Settle(Board));
        Assert.Empty(EngineHost.LogMessages.Where(m => m.type == LogType.Exception || m.type == LogType.Error).Select(m => m.message));
    }

    protected void Move(int xA, int yA, int xB, int yB)
    {
        Board.TrySwap(xA, yA, xB, yB);
        Settle();
    }

    // A possible move, as the hints find them (a column a frame).
    protected void MakeAMove()
    {
        List<GameBoard.PossibleMove> moves = new List<GameBoard.PossibleMove>();
        Board.StartCoroutine(Board.EvaluatePossibleMovesSlow(moves));
        EngineHost.Advance(1f);
        Move(moves[0].m_x, moves[0].m_y, moves[0].m_xA, moves[0].m_yA);
    }

    protected ActivePiece Piece(int x, int y)
    {
        return Board.Get(x, y).GetActivePiece();
    }

    protected List<List<GameBoardSpace>> Lines()
    {
        List<List<GameBoardSpace>> islands = new List<List<GameBoardSpace>>();
        Board.GetComponent<SearchTools>().EvaluateLinesFast(ref islands);
        return islands;
    }
}
