using System;
using UnityEngine;

/// <summary>
/// Turns a kind of score into points for the level session, shown at the origin in the colour
/// given.
/// </summary>
public class ScoreCalculator : MonoBehaviour
{
    [SerializeField]
    private ScoringData m_scoringData;

    /// <summary>
    /// Scores the points the scoring data gives scoreType, at origin (null: nowhere in particular).
    /// </summary>
    public void ScorePoints(GameObject origin, ScoringData.ScoreType scoreType, BoardEffects.EffectColor effectColor)
    {
        throw new NotImplementedException();
    }
}
