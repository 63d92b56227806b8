using UnityEngine;
using ZalviZo;

// The default rules: the level gives its moves, and is won by reaching the first star's score
// with the last move. They hear about everything that happens on the board.
public class GameRule : MonoBehaviour
{
    protected BoardTemplate m_board;

    // Before the board is built.
    public virtual void SetUp(BoardTemplate board)
    {
        m_board = board;
    }

    public virtual void OnBoardSetUpComplete(GameBoard board)
    {
        SessionData.Instance.GetCurrentLevelSessionData().SetNumberOfMovesForLevel(m_board.m_numberOfMoves);
    }

    public virtual void OnDestroyPiece(ActivePiece piece)
    {
        SessionData.Instance.GetCurrentLevelSessionData().AddPiecesClearedDuringCurrentMove(1);
    }

    // A piece type, modification, original behaviour or special combination left the board at
    // gbs. The default rules collect nothing.
    public virtual void OnHarvest(Harvestable harvestable, GameBoardSpace gbs, Transform effectOrigin)
    {
    }

    // True: the rules take the island (a false answer changes nothing). The default rules leave
    // every island to the board.
    public virtual bool OnIsland(PieceType pieceType, int size, GameBoardSpace gbs)
    {
        return false;
    }

    // After each settled move: the round is won, or out of moves.
    public virtual void OnPostMove(GameBoard board)
    {
        if (GameFlowCoordinator.Instance.IsMainPartOfRoundOver())
        {
            return;
        }
        if (AreWinConditionsMet(board))
        {
            GameFlowCoordinator.Instance.HandleRoundWinConditionsMet();
        }
        else if (SessionData.Instance.GetCurrentLevelSessionData().GetMovesLeft() == 0)
        {
            GameFlowCoordinator.Instance.ShowOutOfMovesPopup();
        }
    }

    protected virtual bool AreWinConditionsMet(GameBoard board)
    {
        LevelSessionData session = SessionData.Instance.GetCurrentLevelSessionData();
        return session.GetMovesLeft() == 0 && (m_board.m_starScores.Length == 0 || session.GetScore() >= m_board.m_starScores[0]);
    }

    // The round is lost (no move could be made, or a bomb went off).
    public virtual void End(GameBoard board)
    {
        GameFlowCoordinator.Instance.ShowLevelLostPopup();
    }
}
