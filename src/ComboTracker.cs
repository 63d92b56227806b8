using System;
using System.Collections;
using UnityEngine;

// Follows the player's combos: sequences of piece types to match move after move. A move whose
// match has the piece of the current step moves the combo on; any other move breaks it (and may
// start another). A finished combo scores its bonus, and the tracker counts as running while the
// completion is shown.
public class ComboTracker : MonoBehaviour
{
    [Serializable]
    public class ComboType
    {
        [SerializeField]
        public PieceTypeReference[] m_steps = new PieceTypeReference[0];
        [SerializeField]
        public ScoringData.ScoreType m_scoreType;

        // The steps matched so far.
        [NonSerialized]
        public int m_step;

        // The piece type the next move has to match; null once the combo is complete.
        public PieceType GetPieceForComboStep()
        {
            return m_step < m_steps.Length ? m_steps[m_step].Get() : null;
        }
    }

    public class Combo
    {
        public ComboType m_comboType;
    }

    [SerializeField]
    private ComboType[] m_comboTypes = new ComboType[0];
    [SerializeField]
    private ScoringData m_scoringData;
    [SerializeField]
    private float m_completeDuration = 1f;

    private Combo m_combo = new Combo();
    private bool m_running;

    public Combo GetCombo()
    {
        return m_combo;
    }

    public bool IsRunning()
    {
        return m_running;
    }

    public void Clear()
    {
        StopAllCoroutines();
        m_running = false;

        if (m_combo.m_comboType != null)
        {
            m_combo.m_comboType.m_step = 0;
        }
        m_combo.m_comboType = null;
    }

    // The piece types of the islands the player's swap made: b for the swapped piece B's island, a
    // for A's (either may be null).
    public void AddToCombo(PieceType b, PieceType a)
    {
        ComboType current = m_combo.m_comboType;

        if (current == null || !IsNextStep(current, a, b))
        {
            // The move did not continue the combo, which is broken; the move may start another.
            if (current != null)
            {
                current.m_step = 0;
            }
            current = m_combo.m_comboType = Array.Find(m_comboTypes, c => IsNextStep(c, a, b));
            if (current == null)
            {
                return;
            }
        }

        current.m_step++;
        if (current.m_step >= current.m_steps.Length)
        {
            current.m_step = 0;
            m_combo.m_comboType = null;
            SessionData.Instance.GetCurrentLevelSessionData().ScorePoints(m_scoringData.GetScoreFor(current.m_scoreType), null, BoardEffects.EffectColor.None);
            StartCoroutine(ShowComplete());
        }
    }

    private static bool IsNextStep(ComboType comboType, PieceType a, PieceType b)
    {
        PieceType wanted = comboType.GetPieceForComboStep();
        return wanted != null && (wanted == a || wanted == b);
    }

    private IEnumerator ShowComplete()
    {
        m_running = true;
        yield return new WaitForSeconds(m_completeDuration);
        m_running = false;
    }
}
