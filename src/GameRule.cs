using System;
using UnityEngine;

/// <summary>
/// The rules of a level: they hear about everything that happens on the board (pieces destroyed
/// and harvested, islands cleared, moves made) and decide when the round is won or lost.
/// Subclasses (GameRuleClear) add their own goals.
/// </summary>
public class GameRule : MonoBehaviour
{
    /// <summary>
    /// The board template of the level the rules were set up for.
    /// </summary>
    protected BoardTemplate m_board;

    /// <summary>
    /// Called by GameRuleSelection.SetRuleData, before the board is built, with the level's
    /// template.
    /// </summary>
    public virtual void SetUp(BoardTemplate board)
    {
        m_board = board;
    }

    /// <summary>
    /// The board has been built and shuffled; the rules may change spaces or pieces.
    /// </summary>
    public virtual void OnBoardSetUpComplete(GameBoard board)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A piece is leaving the board (before its type, modification and behaviour are harvested).
    /// </summary>
    public virtual void OnDestroyPiece(ActivePiece piece)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Something collectable left the board at gbs: a piece type, a modification, an original
    /// behaviour or a special combination. effectOrigin: where a collection effect starts
    /// (null: at gbs).
    /// </summary>
    public virtual void OnHarvest(Harvestable harvestable, GameBoardSpace gbs, Transform effectOrigin)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// An island of size pieces of pieceType is about to be cleared, gbs being its first space. True
    /// means the rules have taken it; the board offers the remaining islands again until none is
    /// taken, so a false answer must change nothing.
    /// </summary>
    public virtual bool OnIsland(PieceType pieceType, int size, GameBoardSpace gbs)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A move has settled.
    /// </summary>
    public virtual void OnPostMove(GameBoard board)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Ends the round (lost when the board ran out of moves or a bomb went off).
    /// </summary>
    public virtual void End(GameBoard board)
    {
        throw new NotImplementedException();
    }
}
