/*
 * Holds the thresholds and outputs for one kind of clear. Matches tests an island's size and
 * longest line against its bounds, and the getters return the piece, the orientation-specific
 * modification and effect, the sound and the score type that the clear produces.
 */
using UnityEngine;

// What a cleared island of a given size and longest line makes; the board uses the first that fits.
public class MatchConsequence : ScriptableObject
{
    [SerializeField]
    private int m_minIslandSize = 3;
    [SerializeField]
    private int m_minLineLength = 3;
    // 0 means no upper limit.
    [SerializeField]
    private int m_maxLineLength;

    // Empty: the piece made is of the island's own type.
    [SerializeField]
    private PieceTypeReference m_consequencePieceREF = new PieceTypeReference(null);
    [SerializeField]
    private PieceModificationReference m_horizontalModificationREF = new PieceModificationReference(null);
    [SerializeField]
    private PieceModificationReference m_verticalModificationREF = new PieceModificationReference(null);
    [SerializeField]
    private string m_consequenceSFX;
    [SerializeField]
    private BoardEffects.EffectType m_horizontalEffectType;
    [SerializeField]
    private BoardEffects.EffectType m_verticalEffectType;
    [SerializeField]
    private ScoringData.ScoreType m_scoreType;

    /// <summary>
    /// All bounds are inclusive. With the defaults (3, 3, 0), an island of 5 with a longest line of
    /// 3 matches; with m_maxLineLength set to 4, a longest line of 5 fails.
    /// </summary>
    public bool Matches(int islandCount, int longestLine)
    {
        return islandCount >= m_minIslandSize && longestLine >= m_minLineLength && (m_maxLineLength == 0 || longestLine <= m_maxLineLength);
    }

    public PieceType GetConsequencePiece()
    {
        return m_consequencePieceREF.Get();
    }

    /// <summary>
    /// A vertical value of true reads the vertical reference and false reads the horizontal one;
    /// GetEffectType splits the same way.
    /// </summary>
    public PieceModification GetConsequenceModification(bool vertical)
    {
        return vertical ? m_verticalModificationREF.Get() : m_horizontalModificationREF.Get();
    }

    public string GetConsequenceSFX()
    {
        return m_consequenceSFX;
    }

    public BoardEffects.EffectType GetEffectType(bool vertical)
    {
        return vertical ? m_verticalEffectType : m_horizontalEffectType;
    }

    public ScoringData.ScoreType GetScoreType()
    {
        return m_scoreType;
    }
}
