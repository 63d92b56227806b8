using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// What two special pieces swapped together do. A Combination side left empty stands for any
// plain matchable piece.
public class SpecialCombination : Harvestable
{
    [Serializable]
    public class Combination
    {
        [SerializeField]
        public PieceModificationReference m_modificationAREF = new PieceModificationReference(null);
        [SerializeField]
        public PieceModificationReference m_modificationBREF = new PieceModificationReference(null);
    }

    [SerializeField]
    private Combination[] m_combinations = new Combination[0];

    [SerializeField]
    private DamagePatterns.DestroyStyle m_destroyStyle;
    [SerializeField]
    private int m_width = 1;
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private ScoringData.ScoreType m_scoreType;
    [SerializeField]
    private string m_audioEvent;
    [SerializeField]
    private BoardEffects.EffectType m_effectType;

    public IEnumerable<Combination> GetCombinations()
    {
        return m_combinations;
    }

    // True when one of the combinations fits the two spaces' pieces, in either order.
    public bool Matches(GameBoardSpace gbsA, GameBoardSpace gbsB)
    {
        foreach (Combination comb in GetCombinations())
        {
            PieceModification a = comb.m_modificationAREF.Get();
            PieceModification b = comb.m_modificationBREF.Get();

            if (a == null && b == null)
            {
                continue;
            }

            if ((Fits(a, gbsA) && Fits(b, gbsB)) || (Fits(a, gbsB) && Fits(b, gbsA)))
            {
                return true;
            }
        }
        return false;
    }

    private static bool Fits(PieceModification modification, GameBoardSpace gbs)
    {
        if (gbs == null || gbs.GetActivePiece() == null)
        {
            return false;
        }

        if (modification == null)
        {
            return gbs.GetPieceModification() == null && gbs.GetActivePiece().IsMatchable();
        }

        return gbs.GetPieceModification() == modification;
    }

    // Runs the combination's pattern from gbsA (where the dragged piece landed); the board clears
    // the two spaces afterwards.
    public IEnumerator Do(DamagePatterns damagePatterns, GameBoard board, ScoringData scoringData, GameBoardSpace gbsA, GameBoardSpace gbsB)
    {
        GameObject effect = BoardEffects.Instance.DoEffect(m_effectType, gbsA.transform, gbsA.GetPieceType().m_effectColor);
        yield return board.StartCoroutine(damagePatterns.DoDestroyStyle(board, m_destroyStyle, m_width, m_audioEvent, gbsA, scoringData.GetScoreFor(m_scoreType), m_delay, gbsA, gbsB, effect));
    }
}
