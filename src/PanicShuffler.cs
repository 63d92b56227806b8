using System.Collections.Generic;
using UnityEngine;

public class PanicShuffler : MonoBehaviour
{
    [SerializeField]
    private GameBoard m_gameBoard;

    // Deals the swappable pieces that are not shuffle locked out again among their spaces at
    // random, each where it makes no line if one of them can. doMovement: they move there.
    public void PanicShuffle(bool doMovement)
    {
        List<GameBoardSpace> spaces = new List<GameBoardSpace>();
        List<ActivePiece> pieces = new List<ActivePiece>();
        foreach (GameBoardSpace gbs in m_gameBoard.GetSpaces())
        {
            ActivePiece ap = gbs.GetActivePiece();
            if (ap != null && ap.IsSwappable() && !ap.IsShuffleLocked())
            {
                spaces.Add(gbs);
                pieces.Add(ap);
                gbs.SetActivePiece(null);
            }
        }
        foreach (GameBoardSpace gbs in spaces)
        {
            int start = Random.Range(0, pieces.Count);
            int pick = start;
            for (int i = 0; i < pieces.Count; i++)
            {
                int n = (start + i) % pieces.Count;
                if (!m_gameBoard.GetPieceCreator().MakesLine(gbs.GetX(), gbs.GetY(), pieces[n].GetPieceType(), null))
                {
                    pick = n;
                    break;
                }
            }
            gbs.SetActivePiece(pieces[pick]);
            if (doMovement)
            {
                pieces[pick].SetTargetSpace(gbs, false, false);
            }
            pieces.RemoveAt(pick);
        }
    }
}
