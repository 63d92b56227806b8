using System;
using UnityEngine;

/// <summary>
/// The board's effects by kind: each EffectType has a prefab that EffectHelper spawns on a space
/// (or from one space towards another), tinted with an EffectColor.
/// </summary>
public class BoardEffects : Singleton<BoardEffects>
{
    public enum EffectColor
    {
        None,
        Red,
        Orange,
        Yellow,
        Green,
        Blue,
        Purple,
    }

    public enum EffectType
    {
        None,
        PreOrangeSpecial,
        LineHorizontal,
        LineVertical,
        Area,
        AllOfType,
        PieceCreated,
        PieceUpgraded,
        SpaceChanged,
        SpecialCombination,
    }

    [Serializable]
    public class EffectSetup
    {
        [SerializeField]
        public EffectType m_effectType;
        [SerializeField]
        public GameObject m_prefab;
        /// <summary>
        /// How long the effect runs when the caller gives no time.
        /// </summary>
        [SerializeField]
        public float m_time = 0.5f;
    }

    [SerializeField]
    private EffectSetup[] m_effects = new EffectSetup[0];

    /// <summary>
    /// Shows the effect on origin, on the game layer. Returns the spawned instance, or null when the
    /// type has no prefab (None, or not set up).
    /// </summary>
    public GameObject DoEffect(EffectType effectType, Transform origin, EffectColor effectColor)
    {
        EffectSetup setup = GetSetup(effectType);
        if (setup == null)
        {
            return null;
        }
        return DoEffect(effectType, origin, null, effectColor, EffectHelper.GameLayerType.GameLayer, setup.m_time);
    }

    /// <summary>
    /// Shows the effect from origin towards target (null: on origin) on the layer given, for time
    /// seconds. Returns the spawned instance, or null when the type has no prefab.
    /// </summary>
    public GameObject DoEffect(EffectType effectType, Transform origin, Transform target, EffectColor effectColor, EffectHelper.GameLayerType layer, float time)
    {
        EffectSetup setup = GetSetup(effectType);
        if (setup == null || setup.m_prefab == null || EffectHelper.Instance == null)
        {
            return null;
        }
        return EffectHelper.Instance.SpawnFX(setup.m_prefab, origin, target, effectColor, time, layer, 0);
    }

    /// <summary>
    /// The first setup for the type; null for None or an unknown type.
    /// </summary>
    private EffectSetup GetSetup(EffectType effectType)
    {
        if (effectType == EffectType.None || m_effects == null)
        {
            return null;
        }

        foreach (EffectSetup setup in m_effects)
        {
            if (setup != null && setup.m_effectType == effectType)
            {
                return setup;
            }
        }
        return null;
    }
}
