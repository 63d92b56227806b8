using UnityEngine;

public class GameRuleSelection : MonoBehaviour
{
    [SerializeField]
    private GameRule m_defaultRules;
    [SerializeField]
    private GameRuleClear m_clearRules;

    private GameRule m_currentRules;

    public void SetRuleData()
    {
        BoardTemplate board = SessionData.Instance.GetCurrentLevelSessionData().GetBoard();

        if (m_clearRules != null && HasUnclearedSpaces(board))
        {
            m_currentRules = m_clearRules;
        }
        else
        {
            m_currentRules = m_defaultRules;
        }

        if (m_currentRules != null)
        {
            m_currentRules.SetUp(board);
        }
        else
        {
            DebugLog.LogError("GameRuleSelection: no rules for board " + (board == null ? "null" : board.name));
        }
    }

    public GameRule GetCurrentRules()
    {
        return m_currentRules;
    }

    private static bool HasUnclearedSpaces(BoardTemplate board)
    {
        if (board == null || board.m_spaceLayout == null)
        {
            return false;
        }

        foreach (BoardTemplate.SetUpSpace space in board.m_spaceLayout)
        {
            SpaceType spaceType = space == null ? null : space.m_typeREF.Get();
            if (spaceType != null && spaceType.CountsAsUncleared())
            {
                return true;
            }
        }
        return false;
    }
}
