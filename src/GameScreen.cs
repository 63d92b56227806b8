using System;
using UnityEngine;

/// <summary>
/// The in-game screen around the board: score, moves and goals.
/// </summary>
public class GameScreen : MonoBehaviour
{
    /// <summary>
    /// Sets the screen up for the level that has just been built.
    /// </summary>
    public void SetUpGameUI()
    {
        throw new NotImplementedException();
    }
}
