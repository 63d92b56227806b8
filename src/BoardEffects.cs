using System;
using UnityEngine;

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
        [SerializeField]
        public float m_time = 0.5f;
    }

    [SerializeField]
    private EffectSetup[] m_effects = new EffectSetup[0];

    // Shows the effect on origin, on the game layer. Returns the spawned instance, or null when the
    // type has no prefab (None, or not set up).
    public GameObject DoEffect(EffectType effectType, Transform origin, EffectColor effectColor)
    {
        EffectSetup setup = GetSetup(effectType);
        return setup == null ? null : DoEffect(effectType, origin, null, effectColor, EffectHelper.GameLayerType.GameLayer, setup.m_time);
    }

    // Shows the effect from origin towards target (null: on origin) on the layer given, for time
    // seconds. Returns the spawned instance, or null when the type has no prefab.
    public GameObject DoEffect(EffectType effectType, Transform origin, Transform target, EffectColor effectColor, EffectHelper.GameLayerType layer, float time)
    {
        EffectSetup setup = GetSetup(effectType);
        return setup == null ? null : EffectHelper.Instance.SpawnFX(setup.m_prefab, origin, target, effectColor, time, layer, 0);
    }

    private EffectSetup GetSetup(EffectType effectType)
    {
        foreach (EffectSetup setup in m_effects)
        {
            if (setup.m_effectType == effectType)
            {
                return setup;
            }
        }
        return null;
    }
}
