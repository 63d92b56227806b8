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
        if (pieceType == null)
        {
            return;
        }

        int count = 0;
        m_pieceCounts.TryGetValue(pieceType, out count);
        m_pieceCounts[pieceType] = count + 1;
    }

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
