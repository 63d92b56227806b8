// Won by clearing every space that counts as uncleared.
public class GameRuleClear : GameRule
{
    /// <summary>
    /// Starts as the template's count from SetUp, can be lowered during a move, and is recounted
    /// from the live board after each settled move; the win test reads only this.
    /// </summary>
    private int m_numberOfUnclearedPieces;

    public override void SetUp(BoardTemplate board)
    {
        base.SetUp(board);
        m_numberOfUnclearedPieces = CountUnclearedSpaces(board);
    }

    /// <summary>
    /// Template spaces whose type reference resolves to null are skipped, not counted.
    /// </summary>
    public static int CountUnclearedSpaces(BoardTemplate board)
    {
        int count = 0;
        foreach (BoardTemplate.SetUpSpace space in board.m_spaceLayout)
        {
            SpaceType spaceType = space.m_typeREF.Get();
            if (spaceType != null && spaceType.CountsAsUncleared())
            {
                count++;
            }
        }
        return count;
    }

    // A space stopped counting as uncleared during a move; the board is counted again after it.
    public void TemporaryDecreaseNumberOfUnclearedPieces()
    {
        m_numberOfUnclearedPieces--;
    }

    public override void OnPostMove(GameBoard board)
    {
        // The recount replaces any temporary decrements made during the move with the true number
        // before the base rules check for a win or for no moves left.
        m_numberOfUnclearedPieces = 0;
        foreach (GameBoardSpace gbs in board.GetSpaces())
        {
            if (gbs.GetSpaceType() != null && gbs.GetSpaceType().CountsAsUncleared())
            {
                m_numberOfUnclearedPieces++;
            }
        }
        base.OnPostMove(board);
    }

    /// <summary>
    /// Moves left and score play no part here: clearing the last uncleared space wins in OnPostMove
    /// even with moves remaining.
    /// </summary>
    protected override bool AreWinConditionsMet(GameBoard board)
    {
        return m_numberOfUnclearedPieces == 0;
    }
}
