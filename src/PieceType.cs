using UnityEngine;

public class PieceType : Harvestable
{
    // The template's "don't place" marker: reserves a space so that no piece is put there.
    [SerializeField]
    private bool m_dontPlacePiece;
    // Seen from a space that cannot take falling pieces, stops the board looking through it for a
    // spawn edge.
    [SerializeField]
    private bool m_blocksFallThrough;
    [SerializeField]
    private bool m_invincible;
    // Only destroyed as part of a cleared island, not by damage patterns or neighbours.
    [SerializeField]
    private bool m_semiInvincible;
    [SerializeField]
    private bool m_userMoveable = true;
    [SerializeField]
    private bool m_matchable = true;
    [SerializeField]
    private bool m_chameleon;
    // Removed when it reaches a bottom space over an open low slot (an ingredient).
    [SerializeField]
    private bool m_dropsOffBoard;
    // Removed when it reaches a top space under an open top slot.
    [SerializeField]
    private bool m_risesOffBoard;
    [SerializeField]
    private bool m_instantlyDestroysItself;

    [SerializeField]
    private PieceModificationReference m_forcedSpecialTypeREF = new PieceModificationReference(null);
    [SerializeField]
    private BehaviourModificationReference m_forcedModifyTypeREF = new BehaviourModificationReference(null);
    // A match of this type makes a piece of that type instead of the usual match consequences.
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

    public PieceModification GetForcedSpecialType()
    {
        return m_forcedSpecialTypeREF.Get();
    }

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
