using UnityEngine;

// Follows the player's feats as the level is played (moves made, most pieces cleared by one move).
public class AchievementUpdater : Singleton<AchievementUpdater>
{
    private int m_movesMade;
    private int m_mostPiecesInOneMove;

    // After each settled move, before the move's data is cleared.
    public void HandlePostMove()
    {
        m_movesMade++;
        m_mostPiecesInOneMove = Mathf.Max(m_mostPiecesInOneMove, SessionData.Instance.GetCurrentLevelSessionData().GetTotalPiecesClearedDuringCurrentMove());
    }
}
