/*
 * Counts the pieces on the board by type. Callers must pair Add and Remove, because counts are
 * neither clamped nor checked.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardStats : Singleton<BoardStats>
{
    private Dictionary<PieceType, int> m_pieceCounts = new Dictionary<PieceType, int>();

    public void Clear()
    {
        m_pieceCounts.Clear();
    }

    public void Add(PieceType pieceType)
    {
        m_pieceCounts[pieceType] = GetCount(pieceType) + 1;
    }

    public void Remove(PieceType pieceType)
    {
        m_pieceCounts[pieceType] = GetCount(pieceType) - 1;
    }

    public int GetCount(PieceType pieceType)
    {
        int count;
        // For an unseen type, count stays at 0, so Remove on that type stores -1.
        m_pieceCounts.TryGetValue(pieceType, out count);
        return count;
    }
}
