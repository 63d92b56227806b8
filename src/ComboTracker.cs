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

        private int m_step;

        // The piece type the next move has to match; null once the combo is complete.
        public PieceType GetPieceForComboStep()
        {
            if (m_steps == null || m_step >= m_steps.Length || m_steps[m_step] == null)
            {
                return null;
            }
            return m_steps[m_step].Get();
        }

        public int GetStep()
        {
            return m_step;
        }

        public void SetStep(int step)
        {
            m_step = step;
        }

        public bool IsComplete()
        {
            return m_steps == null || m_step >= m_steps.Length;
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
            m_combo.m_comboType.SetStep(0);
        }
        m_combo.m_comboType = null;
    }

    // The piece types of the islands the player's swap made: b for the swapped piece B's island, a
    // for A's (either may be null).
    public void AddToCombo(PieceType b, PieceType a)
    {
        ComboType current = m_combo.m_comboType;

        if (current != null)
        {
            PieceType wanted = current.GetPieceForComboStep();

            if (wanted != null && (wanted == a || wanted == b))
            {
                current.SetStep(current.GetStep() + 1);
                if (current.IsComplete())
                {
                    Complete(current);
                }
                return;
            }

            // The move did not continue the combo, which is broken; the move may start another.
            current.SetStep(0);
            m_combo.m_comboType = null;
        }

        if (m_comboTypes == null)
        {
            return;
        }

        foreach (ComboType comboType in m_comboTypes)
        {
            if (comboType == null)
            {
                continue;
            }

            comboType.SetStep(0);
            PieceType first = comboType.GetPieceForComboStep();

            if (first != null && (first == a || first == b))
            {
                comboType.SetStep(1);
                m_combo.m_comboType = comboType;

                if (comboType.IsComplete())
                {
                    Complete(comboType);
                }
                return;
            }
        }
    }

    private void Complete(ComboType comboType)
    {
        comboType.SetStep(0);
        m_combo.m_comboType = null;

        int points = m_scoringData == null ? 0 : m_scoringData.GetScoreFor(comboType.m_scoreType);
        SessionData.Instance.GetCurrentLevelSessionData().ScorePoints(points, null, BoardEffects.EffectColor.None);

        StartCoroutine(ShowComplete());
    }

    private IEnumerator ShowComplete()
    {
        m_running = true;
        yield return new WaitForSeconds(m_completeDuration);
        m_running = false;
    }
}
