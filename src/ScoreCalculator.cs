using UnityEngine;

public class ScoreCalculator : MonoBehaviour
{
    [SerializeField]
    private ScoringData m_scoringData;

    // The scoring data's points for scoreType into the level session, shown at origin (null: nowhere).
    public void ScorePoints(GameObject origin, ScoringData.ScoreType scoreType, BoardEffects.EffectColor effectColor)
    {
        SessionData.Instance.GetCurrentLevelSessionData().ScorePoints(m_scoringData.GetScoreFor(scoreType), origin == null ? null : origin.transform, effectColor);
    }
}
