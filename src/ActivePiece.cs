using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece on the board: its type, modification and behaviour (with health), its flags, and its
/// movement towards the space it belongs to.
/// </summary>
public class ActivePiece : MonoBehaviour
{
    /// <summary>
    /// Counts piece moves; each move takes the next number as its "last moved time", so the piece
    /// moved most recently has the highest. Reset when the board is torn down.
    /// </summary>
    public static int s_lastMovedNum;

    /// <summary>
    /// A column's claim for the pieces falling into it, one per column, made by the board for every
    /// level.
    /// </summary>
    public class ColumnClaim
    {
    }

    /// <summary>
    /// A piece's claim to move into a space this frame; the board collects them for every piece
    /// before any piece moves.
    /// </summary>
    public class GameBoardSpaceClaim
    {
    }

    /// <summary>
    /// Shown while the piece is marked as made by a boost; hidden by ClearBoostIndicator.
    /// </summary>
    [SerializeField]
    private GameObject m_boostIndicator;

    private PieceType m_pieceType;
    private PieceModification m_modification;
    private BehaviourModification m_behaviourModification;
    private BehaviourModification m_behaviourModificationOriginal;
    private int m_health;
    private bool m_damageDestroyed;

    private bool m_shuffleLocked;
    private bool m_isIsland;
    private bool m_bumping;
    private bool m_in3d = true;
    private long m_lastMovedTime;

    /// <summary>
    /// Makes the piece one of pieceType, with the type's forced modification and behaviour (no
    /// health) and every flag cleared.
    /// </summary>
    public void SetUp(PieceType pieceType)
    {
        m_pieceType = pieceType;
        m_modification = pieceType == null ? null : pieceType.GetForcedSpecialType();

        BehaviourModification forced = pieceType == null ? null : pieceType.GetForcedModifyType();
        m_behaviourModification = forced;
        m_behaviourModificationOriginal = forced;
        m_health = 0;

        m_damageDestroyed = false;
        m_shuffleLocked = false;
        m_isIsland = false;
        m_bumping = false;
    }

    public PieceType GetPieceType()
    {
        return m_pieceType;
    }

    public PieceModification GetModification()
    {
        return m_modification;
    }

    public void SetModification(PieceModification modification)
    {
        m_modification = modification;
    }

    /// <summary>
    /// The behaviour the piece has now (it may have lost it).
    /// </summary>
    public BehaviourModification GetBehaviourModification()
    {
        return m_behaviourModification;
    }

    /// <summary>
    /// The behaviour the piece was given, harvested when it is destroyed.
    /// </summary>
    public BehaviourModification GetBehaviourModificationOriginal()
    {
        return m_behaviourModificationOriginal;
    }

    /// <summary>
    /// Gives the piece a behaviour, with health picked from the range (none without one).
    /// </summary>
    public void SetBehaviourModification(BehaviourModification behaviourModification, HealthRange healthRange)
    {
        m_behaviourModification = behaviourModification;
        m_behaviourModificationOriginal = behaviourModification;
        m_health = healthRange == null ? 0 : healthRange.GetRandomHealth();
    }

    /// <summary>
    /// 0 means the piece has no health to lose.
    /// </summary>
    public int GetHealth()
    {
        return m_health;
    }

    /// <summary>
    /// The piece at "at" is hit from "from" (by source's destruction, or by itself): it loses a
    /// point of health, or is marked damage destroyed for the board's next destroy step.
    /// </summary>
    public void Damage(GameBoard board, GameBoardSpace at, GameBoardSpace from, ActivePiece source)
    {
        throw new NotImplementedException();
    }

    public bool IsDamageDestroyed()
    {
        return m_damageDestroyed;
    }

    /// <summary>
    /// Its type is matchable and it has not been destroyed.
    /// </summary>
    public bool IsMatchable()
    {
        return m_pieceType != null && m_pieceType.Matchable() && !m_damageDestroyed;
    }

    /// <summary>
    /// The player may swap it: its type is user moveable, its behaviour does not lock it and it has
    /// not been destroyed.
    /// </summary>
    public bool IsSwappable()
    {
        if (m_pieceType == null || !m_pieceType.IsUserMoveable() || m_damageDestroyed)
        {
            return false;
        }
        return m_behaviourModification == null || !m_behaviourModification.LocksPiece();
    }

    /// <summary>
    /// Whether the two pieces make a line together now: both matchable, of the same type.
    /// </summary>
    public bool MatchesCurrently(ActivePiece other)
    {
        if (other == null || !IsMatchable() || !other.IsMatchable())
        {
            return false;
        }
        return m_pieceType == other.GetPieceType();
    }

    /// <summary>
    /// The move number of the piece's last move (see s_lastMovedNum); 0 if it never moved.
    /// </summary>
    public long GetLastMovedTime()
    {
        return m_lastMovedTime;
    }

    public bool IsMoving()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Sends the piece to space (taking the next move number). addToPositions: the move is queued
    /// after the ones under way; drop: it falls (under gravity) rather than slides.
    /// </summary>
    public void SetTargetSpace(GameBoardSpace space, bool addToPositions, bool drop)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// First half of a frame's movement: the piece on mySpace records the space it wants to move
    /// into in claims.
    /// </summary>
    public void ClaimMovement(Dictionary<GameBoardSpace, GameBoardSpaceClaim> claims, GameBoardSpace mySpace)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Second half of a frame's movement: the piece on mySpace moves, given every piece's claims.
    /// </summary>
    public void MovementUpdate(GameBoardSpace mySpace, Dictionary<GameBoardSpace, GameBoardSpaceClaim> claims)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Removes the piece from play (with its destroy animation). Its type and modification can
    /// still be read afterwards.
    /// </summary>
    public void DestroyPiece()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Removes the piece at once, leaving the piece node straight away.
    /// </summary>
    public void TearDown()
    {
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// The piece stays where it is when the board is shuffled.
    /// </summary>
    public void SetShuffleLocked()
    {
        m_shuffleLocked = true;
    }

    public bool IsShuffleLocked()
    {
        return m_shuffleLocked;
    }

    /// <summary>
    /// The piece is part of an island being cleared.
    /// </summary>
    public void SetIsIsland()
    {
        m_isIsland = true;
    }

    /// <summary>
    /// Starts or stops the hint bump.
    /// </summary>
    public void Bump(bool bump)
    {
        m_bumping = bump;
    }

    public void Go3D(bool in3d)
    {
        m_in3d = in3d;
    }

    public void ClearBoostIndicator()
    {
        if (m_boostIndicator != null)
        {
            m_boostIndicator.SetActive(false);
        }
    }
}
