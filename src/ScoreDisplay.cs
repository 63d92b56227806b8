using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a level's stars.
/// </summary>
public class ScoreDisplay : MonoBehaviour
{
    /// <summary>
    /// Shows the stars that the player has earned on the board's level, over frames.
    /// </summary>
    public IEnumerator DisplayStars(BoardTemplate board)
    {
        throw new NotImplementedException();
    }
}
