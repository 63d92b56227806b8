using System.Collections;
using UnityEngine;

// Has the character comment on a move that cleared many pieces.
public class BoardSpeechTriggers : MonoBehaviour
{
    [SerializeField]
    private int m_piecesForComment = 15;
    [SerializeField]
    private float m_commentTime = 1.5f;

    private int m_comments;

    // Ends when the comment (if any) is over.
    public IEnumerator NotifyPiecesDestroyedCount(int numberOfPieces)
    {
        if (numberOfPieces >= m_piecesForComment)
        {
            m_comments++;
            yield return new WaitForSeconds(m_commentTime);
        }
    }
}
