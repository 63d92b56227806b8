using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of the board: its space type, its coordinates, the piece on it, where it is fed from
/// (the space above, or specific drop-from sources set by the template), and the bookkeeping of
/// the refill (accessibility and fall seed).
/// </summary>
public class GameBoardSpace : MonoBehaviour
{
    private SpaceType m_spaceType;
    private GameBoard m_gameBoard;
    private int m_x;
    private int m_y;

    private ActivePiece m_activePiece;

    /// <summary>
    /// The specific drop-from sources, in the order they were set; m_dropFromIndex is the current
    /// one.
    /// </summary>
    private List<int> m_dropFromX = new List<int>();
    private List<int> m_dropFromY = new List<int>();
    private int m_dropFromIndex;

    /// <summary>
    /// Fall steps from a spawn edge (0: pieces spawn into it, 999: unreachable).
    /// </summary>
    private int m_accessibility;
    private int m_fallSeed;
    private bool m_markedForNextSeed;

    /// <summary>
    /// Sets the space's type and place. Called again when the type changes: the piece and the
    /// drop-from sources are kept.
    /// </summary>
    public void SetUp(SpaceType spaceType, GameBoard board, int x, int y)
    {
        m_spaceType = spaceType;
        m_gameBoard = board;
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

    /// <summary>
    /// Only records which piece is on the space; moving the piece there is SetTargetSpace's job.
    /// </summary>
    public void SetActivePiece(ActivePiece activePiece)
    {
        m_activePiece = activePiece;
    }

    /// <summary>
    /// Null when the space is empty.
    /// </summary>
    public PieceType GetPieceType()
    {
        if (m_activePiece == null)
        {
            return null;
        }
        return m_activePiece.GetPieceType();
    }

    /// <summary>
    /// Null when the space is empty or its piece has no modification.
    /// </summary>
    public PieceModification GetPieceModification()
    {
        if (m_activePiece == null)
        {
            return null;
        }
        return m_activePiece.GetModification();
    }

    /// <summary>
    /// Whether pieces could fill the space were it empty: its type is fillable, whatever piece is
    /// on it now.
    /// </summary>
    public bool IsFillableSpaceIfEmpty()
    {
        return m_spaceType != null && m_spaceType.IsFillable();
    }

    /// <summary>
    /// Whether pieces move through the space now: its type is fillable and it holds no piece that
    /// stays put (one that is not user moveable, or is locked by its behaviour).
    /// </summary>
    public bool IsFillableSpace()
    {
        return IsFillableSpaceIfEmpty() && !HoldsStaticPiece();
    }

    public bool IsFilled()
    {
        return m_activePiece != null;
    }

    /// <summary>
    /// Fillable and empty.
    /// </summary>
    public bool CanBeFilledCurrently()
    {
        return IsFillableSpaceIfEmpty() && !IsFilled();
    }

    /// <summary>
    /// Whether the space's piece falls into the spaces it feeds: there is one, it does not stay put
    /// and it is not a piece that rises.
    /// </summary>
    public bool DoesDrop()
    {
        if (!IsFilled() || HoldsStaticPiece())
        {
            return false;
        }
        PieceType pieceType = m_activePiece.GetPieceType();
        return pieceType != null && !pieceType.RisesOffBoard();
    }

    private bool HoldsStaticPiece()
    {
        if (m_activePiece == null)
        {
            return false;
        }

        PieceType pieceType = m_activePiece.GetPieceType();
        if (pieceType == null || !pieceType.IsUserMoveable())
        {
            return true;
        }

        BehaviourModification behaviour = m_activePiece.GetBehaviourModification();
        return behaviour != null && behaviour.LocksPiece();
    }

    public void ClearSpecificDropFrom()
    {
        m_dropFromX.Clear();
        m_dropFromY.Clear();
        m_dropFromIndex = 0;
    }

    /// <summary>
    /// Adds a source; the first one set is the current one.
    /// </summary>
    public void SetSpecificDropFrom(int x, int y)
    {
        m_dropFromX.Add(x);
        m_dropFromY.Add(y);
    }

    public bool HasSpecificDropFrom()
    {
        return m_dropFromX.Count > 0;
    }

    /// <summary>
    /// The current source's x. Only meaningful when HasSpecificDropFrom.
    /// </summary>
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

    /// <summary>
    /// Its parity picks which diagonal is tried first.
    /// </summary>
    public int GetFallSeed()
    {
        return m_fallSeed;
    }

    /// <summary>
    /// Called at the start of every refill pass. With several drop-from sources, a space that got
    /// no piece in the last pass (not marked) moves on to its next source; one that got a piece
    /// keeps its source.
    /// </summary>
    public void IncrementFallSeed()
    {
        m_fallSeed++;

        if (!m_markedForNextSeed && m_dropFromX.Count > 1)
        {
            m_dropFromIndex = (m_dropFromIndex + 1) % m_dropFromX.Count;
        }
    }

    /// <summary>
    /// True: a piece arrived in this pass.
    /// </summary>
    public void MarkForNextSeed(bool marked)
    {
        m_markedForNextSeed = marked;
    }

    /// <summary>
    /// Called for each space after a move, in refill order. True when the space changed something
    /// on the board (a piece or its own type), so that lines are looked for again.
    /// </summary>
    public bool PostMove(GameBoard board)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Called for every space once the board is built and after each settled move.
    /// </summary>
    public void PostMoveActivate(GameBoard board)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// The player (or the tutorial's pointer) tapped the space: it goes to the in-game boost
    /// selection, which ignores it when no boost is choosing spaces.
    /// </summary>
    public void OnPress()
    {
        if (InGameBoostController.Instance != null)
        {
            InGameBoostController.Instance.OnSpacePressed(this);
        }
    }
}
