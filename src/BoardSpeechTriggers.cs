/*
 * A coroutine the caller yields on after a move. Below the threshold it ends at once; otherwise it
 * shows the character with the comment text for m_commentTime seconds and then hides every
 * character.
 */
using System.Collections;
using UnityEngine;
using ZalviZo;

// Has the character comment on a move that cleared many pieces.
public class BoardSpeechTriggers : MonoBehaviour
{
    [SerializeField]
    private int m_piecesForComment = 15;
    [SerializeField]
    private float m_commentTime = 1.5f;
    [SerializeField]
    private CharacterDisplayController m_character;
    [SerializeField]
    private string m_commentTextKey;
    [SerializeField]
    private CharacterLandscapePositions m_landscapePosition;
    [SerializeField]
    private CharacterPortraitPositions m_portraitPosition;

    // Ends when the comment (if any) is over.
    public IEnumerator NotifyPiecesDestroyedCount(int numberOfPieces)
    {
        // The check is inclusive: with the default of 15, a move clearing exactly 15 pieces draws
        // the comment.
        if (numberOfPieces >= m_piecesForComment)
        {
            m_character.ShowCharacter(false, m_landscapePosition, m_portraitPosition);
            m_character.SetText(Singleton<LanguageProvider>.Instance.GetNamedTextImmediate(m_commentTextKey), m_landscapePosition, m_portraitPosition);
            yield return new WaitForSeconds(m_commentTime);
            m_character.HideAllCharacters();
        }
    }
}
