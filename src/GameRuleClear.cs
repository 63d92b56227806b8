using UnityEngine;

/// <summary>
/// The rules of a level won by clearing every space that counts as uncleared.
/// </summary>
public class GameRuleClear : GameRule
{
    /// <summary>
    /// The spaces still to be cleared.
    /// </summary>
    private int m_numberOfUnclearedPieces;

    /// <summary>
    /// Starts the count at the template's spaces whose type counts as uncleared.
    /// </summary>
    public override void SetUp(BoardTemplate board)
    {
        base.SetUp(board);

        m_numberOfUnclearedPieces = 0;
        if (board != null && board.m_spaceLayout != null)
        {
            foreach (BoardTemplate.SetUpSpace space in board.m_spaceLayout)
            {
                SpaceType spaceType = space == null ? null : space.m_typeREF.Get();
                if (spaceType != null && spaceType.CountsAsUncleared())
                {
                    m_numberOfUnclearedPieces++;
                }
            }
        }
    }

    /// <summary>
    /// A space has just stopped counting as uncleared, during a move: the count drops at once,
    /// before the board is counted again after the move. It never goes below zero.
    /// </summary>
    public void TemporaryDecreaseNumberOfUnclearedPieces()
    {
        if (m_numberOfUnclearedPieces > 0)
        {
            m_numberOfUnclearedPieces--;
        }
    }
}
