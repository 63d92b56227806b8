using System;
using UnityEngine;

public class PieceModification : Harvestable
{
    [Serializable]
    public class DestroySettings
    {
        // Scored for the special piece itself when it goes.
        [SerializeField]
        public ScoringData.ScoreType m_scoreTypeBase;
        // Scored for each space the pattern hits.
        [SerializeField]
        public ScoringData.ScoreType m_scoreType;
        [SerializeField]
        public string m_destroyAudioEvent;
        [SerializeField]
        public string m_destroyPatternAudioEvent;
        [SerializeField]
        public BoardEffects.EffectType m_effectType;
        // None means the modification sets nothing off.
        [SerializeField]
        public DamagePatterns.DestroyStyle m_destroyStyle;
        [SerializeField]
        public int m_width = 1;
        [SerializeField]
        public float m_delay;
    }

    [SerializeField]
    private DestroySettings m_destroySettings = new DestroySettings();

    public DestroySettings GetDestroySettings()
    {
        return m_destroySettings.m_destroyStyle == DamagePatterns.DestroyStyle.None ? null : m_destroySettings;
    }
}
