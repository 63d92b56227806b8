/*
 * Asset describing a board space type: whether pieces can fill it, whether it counts as uncleared,
 * the type it changes to, and an effect type and audio event name.
 */
using UnityEngine;

public class SpaceType : ScriptableObject
{
    [SerializeField]
    private bool m_fillable = true;
    [SerializeField]
    private bool m_countsAsUncleared;
    [SerializeField]
    private SpaceTypeReference m_changeToTypeREF = new SpaceTypeReference(null);
    [SerializeField]
    private BoardEffects.EffectType m_effectType;
    [SerializeField]
    private string m_changeTypeAudioEvent;

    public bool IsFillable()
    {
        return m_fillable;
    }

    public bool CountsAsUncleared()
    {
        return m_countsAsUncleared;
    }

    // Null when the space keeps its type.
    public SpaceType ChangeToType()
    {
        // Resolves the reference held in the asset, whose target starts out null.
        return m_changeToTypeREF.Get();
    }

    public BoardEffects.EffectType GetEffectType()
    {
        return m_effectType;
    }

    public string GetChangeTypeAudioEvent()
    {
        return m_changeTypeAudioEvent;
    }
}
