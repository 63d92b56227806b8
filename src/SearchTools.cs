using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the board's lines: islands of matching pieces made of horizontal and vertical lines of
/// three or more.
/// </summary>
public class SearchTools : MonoBehaviour
{
    [SerializeField]
    private GameBoard m_gameBoard;

    /// <summary>
    /// Clears islands, then fills it with every island on the board: the spaces of lines of 3 or
    /// more pieces that match each other (MatchesCurrently), lines that share or touch a space
    /// joined into one island.
    /// </summary>
    public void EvaluateLinesFast(ref List<List<GameBoardSpace>> islands)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The length of the longest straight horizontal or vertical run of the island's spaces (0 for
    /// an empty island). An L of 3 across and 4 down gives 4.
    /// </summary>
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
        return ((long)x << 32) | (uint)y;
    }
}
