using System;
using UnityEngine;

/// <summary>
/// On levels with post-move digging, uncovers a layer of pieces after each move, choosing them by
/// the template's dig biases (GameBoard.GetDigBiases).
/// </summary>
public class Digger : MonoBehaviour
{
    /// <summary>
    /// How many layers have been dug on this level.
    /// </summary>
    private int m_layersDug;

    /// <summary>
    /// Called when a level is set up.
    /// </summary>
    public void Reset()
    {
        m_layersDug = 0;
    }

    public void OnPostMove(GameBoard board)
    {
        throw new NotImplementedException();
    }
}
