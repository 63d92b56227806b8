using System;
using UnityEngine;

/// <summary>
/// A behaviour added to a piece (a lock, a shield, a bomb...), usually with health from a
/// HealthRange. It can keep the piece in place, take a direct destroy in the piece's stead, or
/// end the round as a bomb.
/// </summary>
public class BehaviourModification : Harvestable
{
    /// <summary>
    /// The piece can't be swapped and does not fall while it has this behaviour.
    /// </summary>
    [SerializeField]
    private bool m_locksPiece;
    /// <summary>
    /// A direct destroy hits the behaviour instead of the piece (see OnDirectDestroy).
    /// </summary>
    [SerializeField]
    private bool m_absorbsDirectDestroy;
    /// <summary>
    /// The behaviour is a bomb, checked after every move by CheckForBombExplosion.
    /// </summary>
    [SerializeField]
    private bool m_isBomb;
    [SerializeField]
    private BoardEffects.EffectType m_effectType;
    [SerializeField]
    private string m_audioEvent;

    public bool LocksPiece()
    {
        return m_locksPiece;
    }

    /// <summary>
    /// Called when the piece at gbs is about to be destroyed directly. True means the behaviour
    /// takes the hit and the piece stays.
    /// </summary>
    public bool OnDirectDestroy(GameBoard board, GameBoardSpace gbs)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Called after every move for each piece with this behaviour, top row first. A bomb that goes
    /// off calls board.LoseDueToBombExplosion(). force makes it go off even if the round is
    /// already over.
    /// </summary>
    public void CheckForBombExplosion(GameBoard board, GameBoardSpace gbs, bool force)
    {
        throw new NotImplementedException();
    }
}
