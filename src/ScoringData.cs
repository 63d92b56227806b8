/*
 * Maps each ScoreType to a points value through a list of entries edited in the inspector.
 */
using System;
using UnityEngine;

public class ScoringData : ScriptableObject
{
    public enum ScoreType
    {
        None,
        MultipleMatchBonus,
        CascadeBonus,
        CascadeBonusIncrease,
        MatchThree,
        MatchFour,
        MatchFive,
        MatchShape,
        LineSpecialBase,
        LineSpecialPiece,
        AreaSpecialBase,
        AreaSpecialPiece,
        ColourSpecialBase,
        ColourSpecialPiece,
        SpecialCombination,
    }

    [Serializable]
    public class ScoreEntry
    {
        [SerializeField]
        public ScoreType m_scoreType;
        [SerializeField]
        public int m_score;
    }

    [SerializeField]
    private ScoreEntry[] m_scores = new ScoreEntry[0];

    public int GetScoreFor(ScoreType scoreType)
    {
        // Linear scan: the first entry with the type wins, so later entries for a duplicated type
        // are ignored; a type with no entry, None included unless it is listed, scores 0.
        foreach (ScoreEntry entry in m_scores)
        {
            if (entry.m_scoreType == scoreType)
            {
                return entry.m_score;
            }
        }
        return 0;
    }
}
