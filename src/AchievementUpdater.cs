using UnityEngine;

// Follows the player's feats as the level is played (moves made, most pieces cleared by one move)
// and reports them to the platform's achievements.
public class AchievementUpdater : Singleton<AchievementUpdater>
{
    [SerializeField]
    private string m_movesMadeAchievementId;
    [SerializeField]
    private int m_movesForMovesMadeAchievement = 100;
    [SerializeField]
    private string m_bigMoveAchievementId;
    [SerializeField]
    private int m_piecesForBigMoveAchievement = 20;

    private int m_movesMade;
    private int m_mostPiecesInOneMove;

    // After each settled move, before the move's data is cleared.
    public void HandlePostMove()
    {
        m_movesMade++;
        m_mostPiecesInOneMove = Mathf.Max(m_mostPiecesInOneMove, SessionData.Instance.GetCurrentLevelSessionData().GetTotalPiecesClearedDuringCurrentMove());
        Report(m_movesMadeAchievementId, m_movesMade, m_movesForMovesMadeAchievement);
        Report(m_bigMoveAchievementId, m_mostPiecesInOneMove, m_piecesForBigMoveAchievement);
    }

    // The platform takes a percentage: 100 once the count reaches the target.
    private void Report(string achievementId, int count, int target)
    {
        Social.ReportProgress(achievementId, Mathf.Min(100f, 100f * count / target), success =>
        {
            if (!success)
            {
                DebugLog.LogWarning("[AchievementUpdater] Progress not reported for " + achievementId);
            }
        });
    }
}
