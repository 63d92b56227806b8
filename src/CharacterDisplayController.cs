using UnityEngine;

// Shows the tutorial character with a line of text, placed for the screen's orientation, and
// the Continue button when the line waits for it.
public class CharacterDisplayController : MonoBehaviour
{
    [SerializeField] private GameObject m_character;
    [SerializeField] private tk2dTextMesh m_text;
    [SerializeField] private GameObject m_continueButton;
    // The character's local position for each value of the position enums.
    [SerializeField] private Vector3[] m_landscapePositions;
    [SerializeField] private Vector3[] m_portraitPositions;

    public void ShowCharacter(bool showContinueButton, CharacterLandscapePositions landscapePosition, CharacterPortraitPositions portraitPosition)
    {
        Place(landscapePosition, portraitPosition);
        m_character.SetActive(true);
        m_continueButton.SetActive(showContinueButton);
    }

    public void SetText(string text, CharacterLandscapePositions landscapePosition, CharacterPortraitPositions portraitPosition)
    {
        Place(landscapePosition, portraitPosition);
        m_text.text = text;
        m_text.Commit();
    }

    public void HideAllCharacters()
    {
        m_character.SetActive(false);
        m_continueButton.SetActive(false);
    }

    public void ClearText()
    {
        m_text.text = "";
        m_text.Commit();
    }

    private void Place(CharacterLandscapePositions landscapePosition, CharacterPortraitPositions portraitPosition)
    {
        m_character.transform.localPosition = Screen.width > Screen.height
            ? m_landscapePositions[(int)landscapePosition]
            : m_portraitPositions[(int)portraitPosition];
    }
}
