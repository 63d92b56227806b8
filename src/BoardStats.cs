using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How many pieces of each type are on the board: pieces are added as they are made and removed as
/// they are destroyed. Cleared when a level is set up.
/// </summary>
public class BoardStats : Singleton<BoardStats>
{
    private Dictionary<PieceType, int> m_pieceCounts = new Dictionary<PieceType, int>();

    public void Clear()
    {
        m_pieceCounts.Clear();
    }

    public void Add(PieceType pieceType)
    {
        if (pieceType == null)
        {
            return;
        }

        int count = 0;
        m_pieceCounts.TryGetValue(pieceType, out count);
        m_pieceCounts[pieceType] = count + 1;
    }

    /// <summary>
    /// A count never goes below zero.
    /// </summary>
    public void Remove(PieceType pieceType)
    {
        if (pieceType == null)
        {
            return;
        }

        int count = 0;
        if (m_pieceCounts.TryGetValue(pieceType, out count) && count > 0)
        {
            m_pieceCounts[pieceType] = count - 1;
        }
    }

    public int GetCount(PieceType pieceType)
    {
        int count = 0;
        if (pieceType != null)
        {
            m_pieceCounts.TryGetValue(pieceType, out count);
        }
        return count;
    }
}
