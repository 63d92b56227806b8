using UnityEngine;

/// <summary>
/// The kind of a board space: whether pieces can fill it, whether it still has to be cleared,
/// and the type it changes to (with effect and sound) when the piece on it is destroyed or hit.
/// </summary>
public class SpaceType : ScriptableObject
{
    [SerializeField]
    private bool m_fillable = true;
    /// <summary>
    /// A clear-type level is won once no space counts as uncleared.
    /// </summary>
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

    /// <summary>
    /// Null when the space keeps its type.
    /// </summary>
    public SpaceType ChangeToType()
    {
        return m_changeToTypeREF.Get();
    }

    /// <summary>
    /// The effect shown when this type changes to the next.
    /// </summary>
    public BoardEffects.EffectType GetEffectType()
    {
        return m_effectType;
    }

    public string GetChangeTypeAudioEvent()
    {
        return m_changeTypeAudioEvent;
    }
}
