using System.Collections.Generic;
using UnityEngine;

public class ActivePiece : MonoBehaviour
{
    // Counts piece moves: the piece moved most recently has the highest "last moved time".
    public static int s_lastMovedNum;

    public class ColumnClaim
    {
    }

    // The piece nearest to a space claims it for this frame; others heading there wait.
    public class GameBoardSpaceClaim
    {
        public ActivePiece m_piece;
        public float m_distance;
    }

    [SerializeField]
    private GameObject m_boostIndicator;
    // Speeds in tiles per second (and per second squared for falling).
    [SerializeField]
    private float m_swapSpeed = 8f;
    [SerializeField]
    private float m_gravity = 40f;
    [SerializeField]
    private float m_maxFallSpeed = 16f;

    private PieceType m_pieceType;
    private PieceModification m_modification;
    private BehaviourModification m_behaviourModification;
    private BehaviourModification m_behaviourModificationOriginal;
    private int m_health;
    private int m_bombCountdown;
    private bool m_damageDestroyed;

    private bool m_shuffleLocked;
    private bool m_bumping;
    private long m_lastMovedTime;

    // The spaces still to pass through, the last one being the piece's own.
    private List<GameBoardSpace> m_targets = new List<GameBoardSpace>();
    private bool m_drop;
    private float m_speed;
    private float m_tileSize = 1f;

    // A piece of pieceType with the type's forced modification and behaviour, flags cleared.
    public void SetUp(PieceType pieceType, float tileSize)
    {
        m_pieceType = pieceType;
        m_tileSize = tileSize;
        m_modification = pieceType.GetForcedSpecialType();
        SetBehaviourModification(pieceType.GetForcedModifyType(), null);

        m_damageDestroyed = false;
        m_shuffleLocked = false;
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

    public BehaviourModification GetBehaviourModification()
    {
        return m_behaviourModification;
    }

    // The behaviour the piece was given, harvested when it is destroyed.
    public BehaviourModification GetBehaviourModificationOriginal()
    {
        return m_behaviourModificationOriginal;
    }

    // Health from the range (none without one); a bomb starts its countdown.
    public void SetBehaviourModification(BehaviourModification behaviourModification, HealthRange healthRange)
    {
        m_behaviourModification = behaviourModification;
        m_behaviourModificationOriginal = behaviourModification;
        m_health = healthRange == null ? 0 : healthRange.GetRandomHealth();
        m_bombCountdown = behaviourModification == null ? 0 : behaviourModification.GetCountdown();
    }

    // The behaviour is gone (the original is still harvested).
    public void RemoveBehaviourModification()
    {
        m_behaviourModification = null;
    }

    public int GetHealth()
    {
        return m_health;
    }

    // One move less on the bomb's countdown; returns the moves left.
    public int CountDownBomb()
    {
        return --m_bombCountdown;
    }

    // Hit by itself (from == at: ClearSpaceRegular takes a point of health) or by a neighbour's
    // clearing, which only blockers feel: they lose a point and go at 0 (DoDestroyStep removes them).
    public void Damage(GameBoard board, GameBoardSpace at, GameBoardSpace from, ActivePiece source)
    {
        if (from != at && (m_pieceType.Matchable() || m_pieceType.IsInvincible() || m_pieceType.IsSemiInvincible()))
        {
            return;
        }
        if (m_health > 0)
        {
            m_health--;
        }
        if (from != at && m_health == 0)
        {
            m_damageDestroyed = true;
        }
    }

    public bool IsDamageDestroyed()
    {
        return m_damageDestroyed;
    }

    public bool IsMatchable()
    {
        return m_pieceType != null && m_pieceType.Matchable() && !m_damageDestroyed;
    }

    public bool IsSwappable()
    {
        return !m_damageDestroyed && !IsHeldInPlace();
    }

    // Stays where it is: not user moveable, or locked by its behaviour.
    public bool IsHeldInPlace()
    {
        return m_pieceType == null || !m_pieceType.IsUserMoveable() || (m_behaviourModification != null && m_behaviourModification.LocksPiece());
    }

    public bool MatchesCurrently(ActivePiece other)
    {
        if (other == null || !IsMatchable() || !other.IsMatchable())
        {
            return false;
        }
        return m_pieceType == other.GetPieceType();
    }

    public long GetLastMovedTime()
    {
        return m_lastMovedTime;
    }

    public bool IsMoving()
    {
        return m_targets.Count > 0;
    }

    // addToPositions: go on to space after the spaces under way; drop: fall (accelerating).
    public void SetTargetSpace(GameBoardSpace space, bool addToPositions, bool drop)
    {
        m_lastMovedTime = ++s_lastMovedNum;
        if (!addToPositions)
        {
            m_targets.Clear();
            m_speed = 0f;
        }
        m_targets.Add(space);
        m_drop = drop;
    }

    public void ClaimMovement(Dictionary<GameBoardSpace, GameBoardSpaceClaim> claims, GameBoardSpace mySpace)
    {
        if (m_targets.Count == 0)
        {
            return;
        }
        float distance = Vector3.Distance(transform.position, m_targets[0].transform.position);
        GameBoardSpaceClaim claim;
        if (!claims.TryGetValue(m_targets[0], out claim) || claim.m_distance > distance)
        {
            claims[m_targets[0]] = new GameBoardSpaceClaim { m_piece = this, m_distance = distance };
        }
    }

    public void MovementUpdate(GameBoardSpace mySpace, Dictionary<GameBoardSpace, GameBoardSpaceClaim> claims)
    {
        if (m_targets.Count == 0)
        {
            return;
        }
        if (claims[m_targets[0]].m_piece != this)
        {
            m_speed = 0f;
            return;
        }
        m_speed = m_drop ? Mathf.Min(m_speed + m_gravity * Time.deltaTime, m_maxFallSpeed) : m_swapSpeed;

        Vector3 toTarget = m_targets[0].transform.position - transform.position;
        float distance = toTarget.magnitude;
        float step = m_speed * m_tileSize * Time.deltaTime;
        if (step >= distance)
        {
            transform.position = m_targets[0].transform.position;
            m_targets.RemoveAt(0);
        }
        else
        {
            transform.position = transform.position + toTarget * (step / distance);
        }
    }

    // Off the board: the object goes at the end of the frame; type and modification stay readable.
    public void DestroyPiece()
    {
        m_targets.Clear();
        Destroy(gameObject);
    }

    public void TearDown()
    {
        DestroyImmediate(gameObject);
    }

    public void SetShuffleLocked()
    {
        m_shuffleLocked = true;
    }

    public bool IsShuffleLocked()
    {
        return m_shuffleLocked;
    }

    public void SetIsIsland()
    {
    }

    public void Bump(bool bump)
    {
        m_bumping = bump;
    }

    public void Go3D(bool in3d)
    {
    }

    public void ClearBoostIndicator()
    {
        if (m_boostIndicator != null)
        {
            m_boostIndicator.SetActive(false);
        }
    }
}
