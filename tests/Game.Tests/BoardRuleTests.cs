/*
 * Checks board rules beneath the swap: how many fall steps each space is from a spawn edge, which
 * space a piece falls from, how crossing lines join into one island, and the bonus each cascade
 * step scores.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardRuleTests : BoardTest
{
    [Fact]
    public void AccessibilityCountsFallStepsFromTheSpawnEdges()
    {
        BoardTemplate template = Template(20, "...", "...", "...");
        template.m_topDropSlots = new[] { true, false, false };
        template.m_leftDropSlots = new[] { false, true, false };
        template.m_rightDropSlots = new[] { false, false, true };
        Play(template);

        // Rows are written top first (y from 2 to 0), so the string reads like the template.
        string rows = string.Join(" | ", Enumerable.Range(0, 3).Reverse().Select(y => string.Join(" ", Enumerable.Range(0, 3).Select(x => EngineHost.GetField<int>(Board.Get(x, y), "m_accessibility")))));
        // The top slot at x=0, the left slot at y=1 and the right slot at y=2 each give their own
        // space 0; each step down adds one; column 1, fed by no slot, stays at 999.
        Assert.Equal("0 999 0 | 0 999 1 | 1 999 2", rows);
    }

    [Fact]
    public void FallFromSpaceIsAboveThenTheSeedsDiagonalAndASpecificDropFromWins()
    {
        BoardTemplate template = Template(20, "P#Y", "RGB", "YBR");
        template.m_spaceLayout[2].m_alterDropFromBehaviour = true;
        template.m_spaceLayout[2].m_dropFromY = 2;
        Play(template);
        GameBoardSpace middle = Board.Get(1, 1);
        // The fall seed's parity picks which diagonal is tried first: even tries (2,2) then (0,2),
        // odd the reverse, and incrementing the seed flips the order.
        GameBoardSpace[] diagonals = middle.GetFallSeed() % 2 == 0 ? new[] { Board.Get(2, 2), Board.Get(0, 2) } : new[] { Board.Get(0, 2), Board.Get(2, 2) };

        Assert.Same(Board.Get(0, 2), Board.GetFallFromSpace(0, 1, true));
        Assert.Same(diagonals[0], Board.GetFallFromSpace(1, 1, true));
        middle.IncrementFallSeed();
        Assert.Same(diagonals[1], Board.GetFallFromSpace(1, 1, true));
        // With diagonals turned off, (1,1) gets nothing from the space above it, so the result is
        // null.
        Assert.Null(Board.GetFallFromSpace(1, 1, false));
        // (2,0) has m_dropFromY 2 set, and its source is (0,2) rather than the space above it.
        Assert.Same(Board.Get(0, 2), Board.GetFallFromSpace(2, 0, true));
    }

    [Fact]
    public void LinesSharingASpaceAreOneIsland()
    {
        Play(Template(20, "BPRYG", "YGBPR", "PRRGB", "GBRPY", "RRGRP"));

        // Red moving into (2,0) completes the bottom row and column 2 at once; sharing (2,0), they
        // score together as 150 and leave an area special there.
        Move(3, 0, 2, 0);

        Assert.Same(Levels.Area, Board.Get(2, 0).GetPieceModification());
        Assert.Equal(150, Session.GetScore());
    }

    [Fact]
    public void EachCascadeScoresTheBonusPlusItsIncrease()
    {
        List<int> bonuses = new List<int>();
        Play(Template(20, "BPRYG", "YGBPR", "PRGGB", "BYPGG", "RRBRP"));
        // Subscribed after Play, so points scored while the board is being set up are not counted.
        Session.OnPointsScored += (points, origin, colour) =>
        {
            // Only points with no origin space are collected.
            if (origin == null)
            {
                bonuses.Add(points);
            }
        };

        Move(2, 0, 3, 0);

        Assert.NotEmpty(bonuses);
        // Bonus n, counting from 0, must be 40 + 20n: 40, 60, 80 and so on.
        Assert.Equal(Enumerable.Range(0, bonuses.Count).Select(i => 40 + 20 * i), bonuses);
    }
}
