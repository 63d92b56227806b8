using System;
using UnityEngine;

/// <summary>
/// Makes the board's pieces: a given type, a random one, one that makes no match, one that makes a
/// match possible, one that balances the colours, and rising pieces from the low slots. New pieces
/// are instances of the piece prefab under the piece node; an offset (in tiles) starts them away
/// from their space so that they fall or slide in.
/// </summary>
public class PieceCreationAlgorithms : MonoBehaviour
{
    [SerializeField]
    private GameBoard m_gameBoard;
    /// <summary>
    /// The parent of every piece. This object's own transform when unset.
    /// </summary>
    [SerializeField]
    private Transform m_pieceNode;
    /// <summary>
    /// A prefab with an ActivePiece.
    /// </summary>
    [SerializeField]
    private GameObject m_piecePrefab;
    /// <summary>
    /// The plain piece types that random pieces are chosen from.
    /// </summary>
    [SerializeField]
    private PieceTypeReference[] m_pieceTypes = new PieceTypeReference[0];

    /// <summary>
    /// The distance between two columns in world units, set by the board after it lays out its
    /// spaces; offsets in tiles are multiplied by it.
    /// </summary>
    private float m_gridSpacing = 1f;

    public Transform GetPieceNode()
    {
        if (m_pieceNode == null)
        {
            return transform;
        }
        return m_pieceNode;
    }

    public void SetGridSpacing(float gridSpacing)
    {
        m_gridSpacing = gridSpacing;
    }

    /// <summary>
    /// Puts a new piece of pieceType into gbs (replacing any piece there), with the type's forced
    /// modification and behaviour. isBoardSetUp: the piece is placed while the board is built.
    /// </summary>
    public void CreatePiece(GameBoardSpace gbs, PieceType pieceType, Vector2 offset, bool showBoostIndicator, bool isBoardSetUp)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A random plain piece whose type does not complete a line at gbs. isDrop: it comes in during
    /// play, from the offset.
    /// </summary>
    public void CreatePieceWithoutMakingMatch(GameBoardSpace gbs, Vector2 offset, bool isDrop)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A piece whose type gives the player a possible move. False when no type would.
    /// </summary>
    public bool CreateMatchablePiece(GameBoardSpace gbs, Vector2 offset, bool isDrop)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A piece of the type the board has fewest of (BoardStats).
    /// </summary>
    public void CreateBalancedPiece(GameBoardSpace gbs, Vector2 offset, bool isDrop)
    {
        throw new NotImplementedException();
    }

    public void CreateRandomPiece(GameBoardSpace gbs, Vector2 offset, bool isDrop)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Pushes a piece of pieceType (with the behaviour, its health and the modification) up into
    /// the board from a low rise slot of the template. False when no slot can take it.
    /// </summary>
    public bool CreateRisingPiece(PieceType pieceType, BehaviourModification behaviour, PieceModification modification, HealthRange healthRange, BoardTemplate board)
    {
        throw new NotImplementedException();
    }
}
