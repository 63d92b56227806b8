using UnityEngine;
using WingroveAudio;
using ZalviZo;

// A behaviour added to a piece (a lock, a shield, a bomb...), usually with health.
public class BehaviourModification : Harvestable
{
    // The piece can't be swapped and does not fall.
    [SerializeField]
    private bool m_locksPiece;
    // Direct destroys hit the behaviour instead of the piece (see OnDirectDestroy).
    [SerializeField]
    private bool m_absorbsDirectDestroy;
    [SerializeField]
    private bool m_isBomb;
    // A bomb's moves before it goes off.
    [SerializeField]
    private int m_countdown;
    [SerializeField]
    private BoardEffects.EffectType m_effectType;
    [SerializeField]
    private string m_audioEvent;

    public bool LocksPiece()
    {
        return m_locksPiece;
    }

    public int GetCountdown()
    {
        return m_countdown;
    }

    // True: the behaviour takes the hit and the piece stays. The hit that takes the piece's last
    // point of health (or any hit when it has none) removes the behaviour.
    public bool OnDirectDestroy(GameBoard board, GameBoardSpace gbs)
    {
        if (!m_absorbsDirectDestroy)
        {
            return false;
        }
        if (gbs.GetActivePiece().GetHealth() <= 1)
        {
            gbs.GetActivePiece().RemoveBehaviourModification();
        }
        Show(gbs);
        return true;
    }

    // Once per move: a bomb counts down and goes off at 0, losing the round.
    public void CheckForBombExplosion(GameBoard board, GameBoardSpace gbs, bool force)
    {
        if (!m_isBomb || (!force && GameFlowCoordinator.Instance.IsMainPartOfRoundOver()))
        {
            return;
        }
        if (gbs.GetActivePiece().CountDownBomb() <= 0)
        {
            Show(gbs);
            board.LoseDueToBombExplosion();
        }
    }

    private void Show(GameBoardSpace gbs)
    {
        BoardEffects.Instance.DoEffect(m_effectType, gbs.transform, BoardEffects.EffectColor.None);
        WingroveRoot.Instance.PostEvent(m_audioEvent);
    }
}
