using System.Collections.Generic;
using UnityEngine;

// New pieces are instances of the piece prefab under the piece node; an offset (in tiles) starts
// them away from their space so that they fall or slide in.
public class PieceCreationAlgorithms : MonoBehaviour
{
    [SerializeField]
    private GameBoard m_gameBoard;
    [SerializeField]
    private Transform m_pieceNode;
    // A prefab with an ActivePiece.
    [SerializeField]
    private GameObject m_piecePrefab;
    // The plain piece types that random pieces are chosen from.
    [SerializeField]
    private PieceTypeReference[] m_pieceTypes = new PieceTypeReference[0];

    // World distance between two columns, set by the board.
    private float m_gridSpacing = 1f;

    public Transform GetPieceNode()
    {
        return m_pieceNode;
    }

    public void SetGridSpacing(float gridSpacing)
    {
        m_gridSpacing = gridSpacing;
    }

    // Replaces any piece on gbs. At set-up the piece is put in place; otherwise it moves in from
    // the offset.
    public void CreatePiece(GameBoardSpace gbs, PieceType pieceType, Vector2 offset, bool showBoostIndicator, bool isBoardSetUp)
    {
        if (gbs.GetActivePiece() != null)
        {
            BoardStats.Instance.Remove(gbs.GetPieceType());
            gbs.GetActivePiece().TearDown();
        }
        ActivePiece ap = Instantiate(m_piecePrefab).GetComponent<ActivePiece>();
        ap.transform.SetParent(GetPieceNode());
        ap.gameObject.name = pieceType.name;
        ap.SetUp(pieceType, m_gridSpacing);
        if (!showBoostIndicator)
        {
            ap.ClearBoostIndicator();
        }
        gbs.SetActivePiece(ap);
        BoardStats.Instance.Add(pieceType);

        ap.transform.position = gbs.transform.position + (Vector3)(offset * m_gridSpacing);
        if (!isBoardSetUp)
        {
            ap.SetTargetSpace(gbs, false, true);
        }
    }

    public void CreatePieceWithoutMakingMatch(GameBoardSpace gbs, Vector2 offset, bool isDrop)
    {
        List<PieceType> types = GetTypes();
        types.RemoveAll(t => MakesLine(gbs.GetX(), gbs.GetY(), t, null));
        CreateOneOf(types.Count > 0 ? types : GetTypes(), gbs, offset, isDrop);
    }

    // A type that would make a line if swapped into a neighbour of gbs (and none at gbs itself).
    public bool CreateMatchablePiece(GameBoardSpace gbs, Vector2 offset, bool isDrop)
    {
        int x = gbs.GetX();
        int y = gbs.GetY();
        List<PieceType> types = GetTypes();
        types.RemoveAll(t => MakesLine(x, y, t, null) || !(Swappable(x - 1, y, t, gbs) || Swappable(x + 1, y, t, gbs) || Swappable(x, y - 1, t, gbs) || Swappable(x, y + 1, t, gbs)));
        if (types.Count == 0)
        {
            // The board still needs a piece there: one that makes no line.
            CreatePieceWithoutMakingMatch(gbs, offset, isDrop);
            return false;
        }
        CreateOneOf(types, gbs, offset, isDrop);
        return true;
    }

    private bool Swappable(int x, int y, PieceType t, GameBoardSpace from)
    {
        GameBoardSpace gbs = m_gameBoard.Get(x, y);
        return gbs != null && gbs.GetActivePiece() != null && gbs.GetActivePiece().IsSwappable() && MakesLine(x, y, t, from);
    }

    // The type the board has fewest of.
    public void CreateBalancedPiece(GameBoardSpace gbs, Vector2 offset, bool isDrop)
    {
        List<PieceType> types = GetTypes();
        PieceType fewest = types[0];
        foreach (PieceType t in types)
        {
            if (BoardStats.Instance.GetCount(t) < BoardStats.Instance.GetCount(fewest))
            {
                fewest = t;
            }
        }
        CreatePiece(gbs, fewest, offset, false, !isDrop);
    }

    public void CreateRandomPiece(GameBoardSpace gbs, Vector2 offset, bool isDrop)
    {
        CreateOneOf(GetTypes(), gbs, offset, isDrop);
    }

    // Replaces the piece on the bottom space of a random column with an open low slot; the new
    // piece comes up from below. False when no such space can take it.
    public bool CreateRisingPiece(PieceType pieceType, BehaviourModification behaviour, PieceModification modification, HealthRange healthRange, BoardTemplate board)
    {
        List<GameBoardSpace> bottoms = new List<GameBoardSpace>();
        for (int x = 0; x < board.m_width; x++)
        {
            for (int y = 0; board.m_lowRiseSlots[x] && y < board.m_height; y++)
            {
                GameBoardSpace gbs = m_gameBoard.Get(x, y);
                if (gbs.IsFillableSpaceIfEmpty())
                {
                    if (gbs.IsFillableSpace() && (!gbs.IsFilled() || !gbs.GetPieceType().RisesOffBoard()))
                    {
                        bottoms.Add(gbs);
                    }
                    break;
                }
            }
        }
        if (bottoms.Count == 0)
        {
            return false;
        }
        GameBoardSpace bottom = bottoms[Random.Range(0, bottoms.Count)];
        CreatePiece(bottom, pieceType, new Vector2(0, -1), false, false);
        if (behaviour != null)
        {
            bottom.GetActivePiece().SetBehaviourModification(behaviour, healthRange);
        }
        if (modification != null)
        {
            bottom.GetActivePiece().SetModification(modification);
        }
        return true;
    }

    // Whether a piece of type t at x, y makes a line with the pieces around it, not counting the
    // space "ignore" (the one t would be swapped from).
    public bool MakesLine(int x, int y, PieceType t, GameBoardSpace ignore)
    {
        return Run(x, y, -1, 0, t, ignore) + Run(x, y, 1, 0, t, ignore) >= 2 || Run(x, y, 0, -1, t, ignore) + Run(x, y, 0, 1, t, ignore) >= 2;
    }

    private int Run(int x, int y, int dx, int dy, PieceType t, GameBoardSpace ignore)
    {
        int n = 0;
        for (GameBoardSpace gbs = m_gameBoard.Get(x + dx, y + dy); gbs != null && gbs != ignore && gbs.GetActivePiece() != null && gbs.GetActivePiece().IsMatchable() && gbs.GetPieceType() == t; gbs = m_gameBoard.Get(gbs.GetX() + dx, gbs.GetY() + dy))
        {
            n++;
        }
        return n;
    }

    private List<PieceType> GetTypes()
    {
        List<PieceType> types = new List<PieceType>();
        foreach (PieceTypeReference r in m_pieceTypes)
        {
            types.Add(r.Get());
        }
        return types;
    }

    private void CreateOneOf(List<PieceType> types, GameBoardSpace gbs, Vector2 offset, bool isDrop)
    {
        CreatePiece(gbs, types[Random.Range(0, types.Count)], offset, false, !isDrop);
    }
}
