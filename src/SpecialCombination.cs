using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What two special pieces do when the player swaps them together. Each Combination names the
/// pair of modifications it is made of; a side left empty stands for any plain matchable piece
/// (no modification). The combination's own damage pattern, score, sound and effect run in Do.
/// </summary>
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
        if (m_combinations == null)
        {
            return new Combination[0];
        }
        return m_combinations;
    }

    /// <summary>
    /// True when one of the combinations fits the two spaces' pieces, in either order.
    /// </summary>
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

    /// <summary>
    /// A set side needs a piece with that modification. An empty side needs a matchable piece
    /// with no modification.
    /// </summary>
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

    /// <summary>
    /// Runs the combination from the two swapped spaces: its pattern through damagePatterns, its
    /// score and its effect. The two spaces themselves are cleared by the board afterwards.
    /// </summary>
    public IEnumerator Do(DamagePatterns damagePatterns, GameBoard board, ScoringData scoringData, GameBoardSpace gbsA, GameBoardSpace gbsB)
    {
        throw new NotImplementedException();
    }
}
