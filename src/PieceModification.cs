using System;
using UnityEngine;

/// <summary>
/// A special piece's modification (a striped line, an area bomb, a colour bomb...). When the piece
/// is destroyed its destroy settings say what it sets off: the score, sounds, effect and the
/// damage pattern with its width and delay. Two modifications swapped together can make a
/// SpecialCombination instead.
/// </summary>
public class PieceModification : Harvestable
{
    [Serializable]
    public class DestroySettings
    {
        /// <summary>
        /// Scored for the special piece itself when it goes.
        /// </summary>
        [SerializeField]
        public ScoringData.ScoreType m_scoreTypeBase;
        /// <summary>
        /// Scored for each space the pattern hits.
        /// </summary>
        [SerializeField]
        public ScoringData.ScoreType m_scoreType;
        [SerializeField]
        public string m_destroyAudioEvent;
        [SerializeField]
        public string m_destroyPatternAudioEvent;
        [SerializeField]
        public BoardEffects.EffectType m_effectType;
        /// <summary>
        /// None means the modification sets nothing off.
        /// </summary>
        [SerializeField]
        public DamagePatterns.DestroyStyle m_destroyStyle;
        [SerializeField]
        public int m_width = 1;
        [SerializeField]
        public float m_delay;
    }

    [SerializeField]
    private DestroySettings m_destroySettings = new DestroySettings();

    /// <summary>
    /// Null when the modification has no destroy pattern (no settings, or style None).
    /// </summary>
    public DestroySettings GetDestroySettings()
    {
        if (m_destroySettings == null || m_destroySettings.m_destroyStyle == DamagePatterns.DestroyStyle.None)
        {
            return null;
        }
        return m_destroySettings;
    }
}
