using UnityEngine;

// The in-game screen around the board: the moves left (the "MovesCounter" that popups aim at) and
// the score.
public class GameScreen : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh m_movesText;
    [SerializeField]
    private tk2dTextMesh m_scoreText;

    private LevelSessionData m_session;

    public void SetUpGameUI()
    {
        m_session = SessionData.Instance.GetCurrentLevelSessionData();
        Update();
    }

    private void Update()
    {
        if (m_session != null)
        {
            m_movesText.text = m_session.GetMovesLeft().ToString();
            m_scoreText.text = m_session.GetScore().ToString();
        }
    }
}
