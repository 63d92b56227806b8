using System;
using UnityEngine;

/// <summary>
/// The tutorial's pointing finger, on the board or over the HUD.
/// </summary>
public class FingerPointer : MonoBehaviour
{
    /// <summary>
    /// Shows the drag from one cell to the other and calls onDragComplete once the player has made
    /// that drag.
    /// </summary>
    public void PromptMove(GameObject from, GameObject to, Action onDragComplete)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Points at the cell and calls onTap when the player taps it.
    /// </summary>
    public void PointAtSpaceOnBoard(GameObject space, Action onTap)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Points at the HUD button with that hook name.
    /// </summary>
    public void HighlightButtonToPress(string hookName)
    {
        throw new NotImplementedException();
    }
}
