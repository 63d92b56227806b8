/*
 * Picks the rules for the current level. SetRuleData must run before GetCurrentRules, which
 * returns null until then.
 */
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
        // A single uncleared space is enough to select the clear rules.
        m_currentRules = GameRuleClear.CountUnclearedSpaces(board) > 0 ? m_clearRules : m_defaultRules;
        m_currentRules.SetUp(board);
    }

    public GameRule GetCurrentRules()
    {
        return m_currentRules;
    }
}
