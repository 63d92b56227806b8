/*
 * Finds match islands on m_gameBoard. EvaluateLinesFast checks every space for the start of a
 * horizontal or vertical run of matching pieces, and runs that share a space are merged through an
 * owner map from space to island. GetLongestLineLength then measures an island's longest straight
 * run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SearchTools : MonoBehaviour
{
    [SerializeField]
    private GameBoard m_gameBoard;

    // Fills islands with the board's lines of 3 or more matching pieces, lines that share a space
    // joined into one island.
    public void EvaluateLinesFast(ref List<List<GameBoardSpace>> islands)
    {
        islands.Clear();
        // Maps each space already placed to the island holding it, so a crossing line can find and
        // absorb that island.
        Dictionary<GameBoardSpace, List<GameBoardSpace>> owner = new Dictionary<GameBoardSpace, List<GameBoardSpace>>();
        for (int x = 0; x < m_gameBoard.GetWidth(); x++)
        {
            for (int y = 0; y < m_gameBoard.GetHeight(); y++)
            {
                AddLine(islands, owner, x, y, 1, 0);
                AddLine(islands, owner, x, y, 0, 1);
            }
        }
    }

    // The line starting at x, y in direction dx, dy (if x, y starts one).
    private void AddLine(List<List<GameBoardSpace>> islands, Dictionary<GameBoardSpace, List<GameBoardSpace>> owner, int x, int y, int dx, int dy)
    {
        ActivePiece first = m_gameBoard.Get(x, y).GetActivePiece();
        GameBoardSpace before = m_gameBoard.Get(x - dx, y - dy);
        // A line starts only where the space before it does not match, so each maximal run is
        // gathered once. In a row of four matching pieces at x 2 to 5, only x 2 starts the line.
        if (first == null || !first.IsMatchable() || (before != null && first.MatchesCurrently(before.GetActivePiece())))
        {
            return;
        }
        List<GameBoardSpace> line = new List<GameBoardSpace>();
        for (GameBoardSpace gbs = m_gameBoard.Get(x, y); gbs != null && first.MatchesCurrently(gbs.GetActivePiece()); gbs = m_gameBoard.Get(gbs.GetX() + dx, gbs.GetY() + dy))
        {
            line.Add(gbs);
        }
        if (line.Count < 3)
        {
            return;
        }

        List<GameBoardSpace> island = new List<GameBoardSpace>();
        islands.Add(island);
        foreach (GameBoardSpace gbs in line)
        {
            List<GameBoardSpace> other;
            // Example: a row at y 0 from x 0 to 2 and a column at x 0 from y 0 to 2 share (0,0).
            // The column finds that space owned by the row's island, removes that island from
            // islands and moves its spaces into the column's island.
            if (owner.TryGetValue(gbs, out other) && other != island)
            {
                islands.Remove(other);
                foreach (GameBoardSpace o in other)
                {
                    Join(island, owner, o);
                }
            }
            Join(island, owner, gbs);
        }
    }

    private static void Join(List<GameBoardSpace> island, Dictionary<GameBoardSpace, List<GameBoardSpace>> owner, GameBoardSpace gbs)
    {
        // The Contains check keeps a shared space from being listed twice in the merged island.
        if (!island.Contains(gbs))
        {
            island.Add(gbs);
        }
        owner[gbs] = island;
    }

    // The longest straight horizontal or vertical run of the island's spaces.
    public int GetLongestLineLength(List<GameBoardSpace> island)
    {
        HashSet<long> cells = new HashSet<long>();
        foreach (GameBoardSpace gbs in island)
        {
            cells.Add(Key(gbs.GetX(), gbs.GetY()));
        }

        int longest = 0;
        foreach (GameBoardSpace gbs in island)
        {
            int x = gbs.GetX();
            int y = gbs.GetY();

            // Counts from every cell rather than only from run starts, which gives the same
            // maximum. An empty island gives 0 and a single cell gives 1.
            int length = 1;
            while (cells.Contains(Key(x + length, y)))
            {
                length++;
            }
            longest = Math.Max(longest, length);

            length = 1;
            while (cells.Contains(Key(x, y + length)))
            {
                length++;
            }
            longest = Math.Max(longest, length);
        }
        return longest;
    }

    private static long Key(int x, int y)
    {
        // x fills the high 32 bits and y, cast to uint, the low 32, so a negative y cannot spill
        // into x; Key(1, 2) is 4294967298.
        return ((long)x << 32) | (uint)y;
    }
}
