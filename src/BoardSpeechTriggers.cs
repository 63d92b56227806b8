using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Has the character comment on the board, e.g. after a move that cleared many pieces.
/// </summary>
public class BoardSpeechTriggers : MonoBehaviour
{
    /// <summary>
    /// Told how many pieces the move just made cleared; ends when any speech is over.
    /// </summary>
    public IEnumerator NotifyPiecesDestroyedCount(int numberOfPieces)
    {
        throw new NotImplementedException();
    }
}
