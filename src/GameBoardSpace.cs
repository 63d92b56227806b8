using System.Collections.Generic;
using UnityEngine;

public class GameBoardSpace : MonoBehaviour
{
    private SpaceType m_spaceType;
    private int m_x;
    private int m_y;

    private ActivePiece m_activePiece;

    // The specific drop-from sources in the order set; m_dropFromIndex is the current one.
    private List<int> m_dropFromX = new List<int>();
    private List<int> m_dropFromY = new List<int>();
    private int m_dropFromIndex;

    // Fall steps from a spawn edge (0: pieces spawn into it, 999: unreachable).
    private int m_accessibility;
    private int m_fallSeed;
    private bool m_markedForNextSeed;

    // Called again when the type changes: the piece and the drop-from sources are kept.
    public void SetUp(SpaceType spaceType, GameBoard board, int x, int y)
    {
        m_spaceType = spaceType;
        m_x = x;
        m_y = y;
    }

    public int GetX()
    {
        return m_x;
    }

    public int GetY()
    {
        return m_y;
    }

    public SpaceType GetSpaceType()
    {
        return m_spaceType;
    }

    public ActivePiece GetActivePiece()
    {
        return m_activePiece;
    }

    public void SetActivePiece(ActivePiece activePiece)
    {
        m_activePiece = activePiece;
    }

    public PieceType GetPieceType()
    {
        if (m_activePiece == null)
        {
            return null;
        }
        return m_activePiece.GetPieceType();
    }

    public PieceModification GetPieceModification()
    {
        if (m_activePiece == null)
        {
            return null;
        }
        return m_activePiece.GetModification();
    }

    // The space type takes pieces, whatever piece is on it now.
    public bool IsFillableSpaceIfEmpty()
    {
        return m_spaceType != null && m_spaceType.IsFillable();
    }

    // Pieces move through it now: no piece on it stays put.
    public bool IsFillableSpace()
    {
        return IsFillableSpaceIfEmpty() && (m_activePiece == null || !m_activePiece.IsHeldInPlace());
    }

    public bool IsFilled()
    {
        return m_activePiece != null;
    }

    public bool CanBeFilledCurrently()
    {
        return IsFillableSpaceIfEmpty() && !IsFilled();
    }

    public bool DoesDrop()
    {
        return IsFilled() && !m_activePiece.IsHeldInPlace() && !m_activePiece.GetPieceType().RisesOffBoard();
    }

    public void ClearSpecificDropFrom()
    {
        m_dropFromX.Clear();
        m_dropFromY.Clear();
        m_dropFromIndex = 0;
    }

    public void SetSpecificDropFrom(int x, int y)
    {
        m_dropFromX.Add(x);
        m_dropFromY.Add(y);
    }

    public bool HasSpecificDropFrom()
    {
        return m_dropFromX.Count > 0;
    }

    public int GetDropFromX()
    {
        return m_dropFromX[m_dropFromIndex];
    }

    public int GetDropFromY()
    {
        return m_dropFromY[m_dropFromIndex];
    }

    public void SetAccessibility(int accessibility)
    {
        m_accessibility = accessibility;
    }

    public int GetFallSeed()
    {
        return m_fallSeed;
    }

    // Once per refill pass. With several sources, a space that got no piece in the last pass
    // (not marked) moves on to its next source.
    public void IncrementFallSeed()
    {
        m_fallSeed++;

        if (!m_markedForNextSeed && m_dropFromX.Count > 1)
        {
            m_dropFromIndex = (m_dropFromIndex + 1) % m_dropFromX.Count;
        }
    }

    public void MarkForNextSeed(bool marked)
    {
        m_markedForNextSeed = marked;
    }

    // After a valid move, in refill order: a rising piece goes up one space. True if it moved.
    public bool PostMove(GameBoard board)
    {
        GameBoardSpace above = board.Get(m_x, m_y + 1);
        if (m_activePiece == null || !m_activePiece.GetPieceType().RisesOffBoard() || above == null || !above.IsFillableSpace() || (above.IsFilled() && above.GetPieceType().RisesOffBoard()))
        {
            return false;
        }
        board.Swap(m_x, m_y, m_x, m_y + 1, false, false, true, true, true);
        return true;
    }

    // After set-up and each settled move: new pieces take the board's display mode.
    public void PostMoveActivate(GameBoard board)
    {
        if (m_activePiece != null)
        {
            m_activePiece.Go3D(board.IsIn3dMode());
        }
    }

    // A tap goes to the in-game boost selection (ignored when no boost is choosing spaces).
    public void OnPress()
    {
        InGameBoostController.Instance.OnSpacePressed(this);
    }
}
