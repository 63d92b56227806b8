/*
 * Plays small hand-built boards through BoardTest's Play, Move and Settle helpers and checks what
 * a swap does: clearing and refilling, undoing a swap that makes no line, turning a line of four
 * into a special, swapped specials, spawn rules, speech comments, achievements and hints.
 * Templates list rows top first, so on a 5-row board row 4 is y = 0, and coordinates are (x, y)
 * with y counting up from the bottom. m_spaceLayout runs along the bottom row first: index 4 is
 * (4,0) in the all-of-type test. Private session and piece fields are read through
 * EngineHost.GetField.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WingroveAudio;
using Xunit;

public class BoardPlayTests : BoardTest
{
    // Moves: (2,1)-(2,0) makes a red line in the bottom row, (1,1)-(2,1) a red column.
    public static readonly string[] TwoMoves = { "BPRYG", "YGBPR", "PRYGB", "GBRPY", "RRGBP" };
    /// <summary>
    /// Same top three rows as TwoMoves, with the bottom two changed; the round tests use it as the
    /// board that has to be shuffled.
    /// </summary>
    public static readonly string[] NoMoves = { "BPRYG", "YGBPR", "PRYGB", "GBPRY", "RYGBP" };

    private IEnumerable<GameBoardSpace> Spaces()
    {
        // Linq's Cast throws if any space the board returns is not a GameBoardSpace.
        return Board.GetSpaces().Cast<GameBoardSpace>();
    }

    private static bool AtRest(GameBoardSpace space)
    {
        // A piece counts as settled only when it has stopped and sits within 1e-4 of its space, so
        // a piece still easing into place fails.
        return !space.GetActivePiece().IsMoving() && Vector3.Distance(space.GetActivePiece().transform.position, space.transform.position) < 1e-4f;
    }

    [Fact]
    public void SetUpBuildsTheLevelFromItsTemplate()
    {
        Play(Levels.Boards[2]);

        foreach (int[] crate in new[] { new[] { 2, 2 }, new[] { 5, 2 }, new[] { 2, 5 }, new[] { 5, 5 } })
        {
            Assert.Same(Levels.Crate, Board.Get(crate[0], crate[1]).GetPieceType());
        }
        Assert.True(Piece(0, 0) == null && Piece(7, 7) == null);
        // Only coloured pieces that have settled are counted; crates, empty spaces and any piece
        // still falling are excluded.
        Assert.Equal(56, Spaces().Count(s => s.IsFilled() && Levels.Colours.Contains(s.GetPieceType()) && AtRest(s)));
        Assert.Empty(Lines());
        Assert.True(Board.EvaluatePossibleMovesInstantExist());
        Assert.Equal(25, Session.GetMovesLeft());
    }

    [Fact]
    public void SwapMakingALineClearsItAndRefillsFromTheTop()
    {
        Play(Template(20, TwoMoves));
        ActivePiece above = Piece(0, 1);
        HashSet<ActivePiece> before = new HashSet<ActivePiece>(Spaces().Select(s => s.GetActivePiece()));

        Move(2, 1, 2, 0);

        // The swap clears (0,0), (1,0) and (2,0), so the piece that was at (0,1) drops one row
        // into (0,0).
        Assert.Same(above, Piece(0, 0));
        // Exactly three pieces are new, one refill for each cleared space.
        Assert.Equal(3, Spaces().Count(s => !before.Contains(s.GetActivePiece())));
        Assert.All(Spaces(), s => Assert.True(AtRest(s)));
        // The whole turn, refills included, scores 60 and counts as one turn used.
        Assert.Equal(60, Session.GetScore());
        Assert.Equal(1, EngineHost.GetField<int>(Session, "m_turnsUsed"));
    }

    [Fact]
    public void SwapMakingNoLineIsUndone()
    {
        Play(Template(20, TwoMoves));
        ActivePiece a = Piece(0, 4);

        Move(0, 4, 1, 4);

        // The swap animates and reverts, leaving the same piece settled back at (0,4); only the
        // invalid-move counter goes up.
        Assert.Same(a, Piece(0, 4));
        Assert.True(AtRest(Board.Get(0, 4)));
        Assert.Contains("BAD_SWAP", WingroveRoot.Instance.PostedEvents);
        Assert.Equal(0, EngineHost.GetField<int>(Session, "m_turnsUsed"));
        Assert.Equal(1, EngineHost.GetField<int>(Session, "m_invalidMovesTried"));
    }

    [Fact]
    public void LineOfFourBecomesTheModificationItsConsequenceNamesAndADestroyedLineSpecialClearsItsRow()
    {
        // The bottom row RRGRP becomes RRRR once red from (2,1) moves into (2,0).
        BoardTemplate template = Template(20, "BPRYG", "YGBPR", "PRYGB", "GBRPY", "RRGRP");
        template.m_spaceLayout[0].m_pieceModificationREF = Levels.LineHorizontal;
        Play(template);
        ActivePiece outside = Piece(4, 0);

        Move(2, 1, 2, 0);

        // The new special at the swap point (2,0) keeps the line's colour and becomes a vertical
        // line, whatever the horizontal special at (0,0) was.
        Assert.Same(Levels.Colours[0], Board.Get(2, 0).GetPieceType());
        Assert.Same(Levels.LineVertical, Board.Get(2, 0).GetPieceModification());
        // (4,0) was outside the four, so it is gone only because the horizontal special fired
        // along the row; Unity's == makes a destroyed piece equal null.
        Assert.True(outside == null);
        // The four, the special's base and the one piece its row took.
        Assert.Equal(120 + 60 + 20, Session.GetScore());
    }

    [Fact]
    public void SwappedSpecialsRunTheirCombination()
    {
        BoardTemplate template = Template(20, NoMoves);
        template.m_spaceLayout[0].m_pieceModificationREF = Levels.LineHorizontal;
        template.m_spaceLayout[1].m_pieceModificationREF = Levels.LineVertical;
        Play(template);
        ActivePiece[] cross = { Piece(4, 0), Piece(1, 4) };
        ActivePiece outside = Piece(3, 3);

        // Neither board position makes a line, yet swapping the two specials at (0,0) and (1,0)
        // records the first combination and uses a turn.
        Move(0, 0, 1, 0);

        Assert.Equal(new[] { Levels.Combinations[0] }, EngineHost.GetField<List<SpecialCombination>>(Session, "m_specialMatches"));
        // The combination removes (4,0) and (1,4) but leaves (3,3) standing.
        Assert.True(cross[0] == null && cross[1] == null && outside != null);
        Assert.Equal(1, EngineHost.GetField<int>(Session, "m_turnsUsed"));
    }

    [Fact]
    public void AllOfTypeSwappedWithAPlainPieceClearsThatPiecesColour()
    {
        BoardTemplate template = Template(20, NoMoves);
        template.m_spaceLayout[4].m_pieceModificationREF = Levels.AllOfType;
        Play(template);
        // These are every B on the NoMoves board; the one at (3,0) is the piece swapped with the
        // special at (4,0).
        ActivePiece[] blues = { Piece(0, 4), Piece(2, 3), Piece(4, 2), Piece(1, 1), Piece(3, 0) };
        ActivePiece red = Piece(2, 4);

        Move(4, 0, 3, 0);

        Assert.All(blues, p => Assert.True(p == null));
        Assert.True(red != null);
    }

    [Fact]
    public void SpawnRuleSpawnsItsPieceOnTheNthMove()
    {
        // A 6×6 board of dots with one star threshold of 100, so no spawn rule but the one below
        // acts on it.
        BoardTemplate template = Levels.Board("Spawn", 20, new[] { 100 }, Enumerable.Repeat("......", 6).ToArray());
        template.m_spawnRules = new[] { new BoardTemplate.SpawnRule { m_value = 2, m_pieceTypeREF = Levels.Crate } };
        Play(template);

        // With m_value 2 the crate count is 0 after one move and 1 after the second.
        MakeAMove();
        Assert.Equal(0, BoardStats.Instance.GetCount(Levels.Crate));
        MakeAMove();
        Assert.Equal(1, BoardStats.Instance.GetCount(Levels.Crate));
    }

    [Fact]
    public void BigMoveShowsTheCharactersCommentAndEveryMoveReportsTheAchievements()
    {
        Play(Template(20, TwoMoves));
        // Lowers the piece count a comment needs to 3, so the single line of three in TwoMoves
        // qualifies.
        Set(Board.GetComponent<BoardSpeechTriggers>(), "m_piecesForComment", 3);

        // TrySwap is called directly so the board can be checked 2 seconds in, while the comment
        // is up, before Settle lets everything finish.
        Board.TrySwap(2, 1, 2, 0);
        EngineHost.Advance(2f);
        Assert.Equal("BIG_MOVE", GameObject.Find("Comment").GetComponent<tk2dTextMesh>().text);
        Settle();

        Assert.Null(GameObject.Find("Comment"));
        // The move reports moves_made with 1 and big_move with 15.
        Assert.Equal(new[] { ("moves_made", 1.0), ("big_move", 15.0) }, Social.Reported);
    }

    [Fact]
    public void HintBumpsThePiecesOfAMoveAfterTheIdleTime()
    {
        Play(Template(20, TwoMoves));
        Board.ShowHints();

        // No piece bumps after 4.5 s idle; by 6 s two pieces do.
        EngineHost.Advance(4.5f);
        Assert.DoesNotContain(Spaces(), s => EngineHost.GetField<bool>(s.GetActivePiece(), "m_bumping"));
        EngineHost.Advance(1.5f);

        string bumping = string.Join(" ", Spaces().Where(s => EngineHost.GetField<bool>(s.GetActivePiece(), "m_bumping")).Select(s => s.GetX() + "," + s.GetY()).OrderBy(p => p));
        // The sorted pair must be one of the two moves TwoMoves offers.
        Assert.Contains(bumping, new[] { "2,0 2,1", "1,1 2,1" });
    }
}
