using System;
using UnityEngine;

/// <summary>
/// Shows the popups whose display rules match a moment of the game.
/// </summary>
public class PopupRuleDisplayController : Singleton<PopupRuleDisplayController>
{
    /// <summary>
    /// Queues every popup whose rules hold for the event; true if any was queued.
    /// </summary>
    public bool TryShowPopup(GameEventType gameEventType)
    {
        throw new NotImplementedException();
    }
}
