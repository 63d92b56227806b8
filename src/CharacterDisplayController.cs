using System;
using UnityEngine;

/// <summary>
/// Shows the tutorial character with a line of text, placed for the screen's orientation, and
/// the Continue button when the line waits for it.
/// </summary>
public class CharacterDisplayController : MonoBehaviour
{
    /// <summary>
    /// Shows the character at the position for the current orientation, with the Continue button
    /// shown or hidden.
    /// </summary>
    public void ShowCharacter(bool showContinueButton, CharacterLandscapePositions landscapePosition, CharacterPortraitPositions portraitPosition)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Shows the text in the speech area of the character at that position.
    /// </summary>
    public void SetText(string text, CharacterLandscapePositions landscapePosition, CharacterPortraitPositions portraitPosition)
    {
        throw new NotImplementedException();
    }

    public void HideAllCharacters()
    {
        throw new NotImplementedException();
    }

    public void ClearText()
    {
        throw new NotImplementedException();
    }
}
