using System;
using UnityEngine;

/// <summary>
/// Rearranges the board's pieces when no move is left (or when the board starts with a line).
/// </summary>
public class PanicShuffler : MonoBehaviour
{
    [SerializeField]
    private GameBoard m_gameBoard;

    /// <summary>
    /// Swaps the movable pieces that are not shuffle locked among their spaces at once. doMovement:
    /// the pieces are sent to their new spaces, as Swap does.
    /// </summary>
    public void PanicShuffle(bool doMovement)
    {
        throw new NotImplementedException();
    }
}
