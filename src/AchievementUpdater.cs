using System;
using UnityEngine;

/// <summary>
/// Updates the player's achievements as the level is played.
/// </summary>
public class AchievementUpdater : Singleton<AchievementUpdater>
{
    /// <summary>
    /// Called after each move has settled, before the move's data is cleared.
    /// </summary>
    public void HandlePostMove()
    {
        throw new NotImplementedException();
    }
}
