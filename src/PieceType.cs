using UnityEngine;

/// <summary>
/// One kind of piece (a colour, a blocker, an ingredient...): how it moves, matches and resists,
/// the modification and behaviour every piece of it is forced to have, what a match of it turns
/// into, and its colour, sounds and effects.
/// </summary>
public class PieceType : Harvestable
{
    /// <summary>
    /// The template's "don't place" marker: reserves a space so that no piece is put there.
    /// </summary>
    [SerializeField]
    private bool m_dontPlacePiece;
    /// <summary>
    /// Seen from a space that cannot take falling pieces, stops the board looking through it for
    /// a spawn edge.
    /// </summary>
    [SerializeField]
    private bool m_blocksFallThrough;
    [SerializeField]
    private bool m_invincible;
    /// <summary>
    /// Only destroyed as part of a cleared island, not by damage patterns or neighbours.
    /// </summary>
    [SerializeField]
    private bool m_semiInvincible;
    /// <summary>
    /// The player may swap it, and it falls. A piece that is not user moveable stays where it is.
    /// </summary>
    [SerializeField]
    private bool m_userMoveable = true;
    [SerializeField]
    private bool m_matchable = true;
    [SerializeField]
    private bool m_chameleon;
    /// <summary>
    /// Removed when it reaches a bottom space over an open low slot (an ingredient).
    /// </summary>
    [SerializeField]
    private bool m_dropsOffBoard;
    /// <summary>
    /// Removed when it reaches a top space under an open top slot.
    /// </summary>
    [SerializeField]
    private bool m_risesOffBoard;
    [SerializeField]
    private bool m_instantlyDestroysItself;

    [SerializeField]
    private PieceModificationReference m_forcedSpecialTypeREF = new PieceModificationReference(null);
    [SerializeField]
    private BehaviourModificationReference m_forcedModifyTypeREF = new BehaviourModificationReference(null);
    /// <summary>
    /// A match of this type makes a piece of that type instead of the usual match consequences.
    /// </summary>
    [SerializeField]
    private PieceTypeReference m_pieceCreatedFromMatchREF = new PieceTypeReference(null);

    [SerializeField]
    public BoardEffects.EffectColor m_effectColor;

    [SerializeField]
    private string m_moveAudioEvent;
    [SerializeField]
    private string m_changePieceAudioEvent;
    [SerializeField]
    private BoardEffects.EffectType m_pieceCreatedFX;

    public bool IsDontPlacePiece()
    {
        return m_dontPlacePiece;
    }

    public bool BlocksFallThrough()
    {
        return m_blocksFallThrough;
    }

    public bool IsInvincible()
    {
        return m_invincible;
    }

    public bool IsSemiInvincible()
    {
        return m_semiInvincible;
    }

    public bool IsUserMoveable()
    {
        return m_userMoveable;
    }

    public bool Matchable()
    {
        return m_matchable;
    }

    public bool IsChameleon()
    {
        return m_chameleon;
    }

    public bool DropsOffBoard()
    {
        return m_dropsOffBoard;
    }

    public bool RisesOffBoard()
    {
        return m_risesOffBoard;
    }

    public bool InstantlyDestroysItself()
    {
        return m_instantlyDestroysItself;
    }

    /// <summary>
    /// The modification every piece of this type has (null for none).
    /// </summary>
    public PieceModification GetForcedSpecialType()
    {
        return m_forcedSpecialTypeREF.Get();
    }

    /// <summary>
    /// The behaviour every piece of this type has (null for none).
    /// </summary>
    public BehaviourModification GetForcedModifyType()
    {
        return m_forcedModifyTypeREF.Get();
    }

    public PieceType GetPieceCreatedFromMatch()
    {
        return m_pieceCreatedFromMatchREF.Get();
    }

    public string GetMoveAudioEvent()
    {
        return m_moveAudioEvent;
    }

    public string GetChangePieceAudioEvent()
    {
        return m_changePieceAudioEvent;
    }

    public BoardEffects.EffectType GetPieceCreatedFX()
    {
        return m_pieceCreatedFX;
    }
}
