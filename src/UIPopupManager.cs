using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows popups one at a time from a queue: a popup is made from its prefab, set up with its data
/// and shown; when it is dismissed the next one in the queue is shown.
/// </summary>
public class UIPopupManager : Singleton<UIPopupManager>
{
    /// <summary>
    /// A popup waiting to be shown.
    /// </summary>
    public class QueuedPopup
    {
        public GameObject Prefab;
        public UIPopupData Data;
    }

    /// <summary>Raised with the popup that was dismissed.</summary>
    public event Action<UIPopUp> PopupWasDismissed;

    private UIPopUp m_currentPopup;
    private List<QueuedPopup> m_queue = new List<QueuedPopup>();

    /// <summary>
    /// True while a popup is showing.
    /// </summary>
    public bool IsCurrentlyShowingPopup
    {
        get
        {
            return m_currentPopup != null;
        }
    }

    /// <summary>
    /// Queues the popup at the back (shown at once when none is showing).
    /// </summary>
    public void DisplayPopup(GameObject prefab, UIPopupData data = null)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Queues the popup to be shown before every other waiting popup.
    /// </summary>
    public void AddPopupToFrontOfQueue(GameObject prefab)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Closes the popup showing, raises PopupWasDismissed and shows the next queued one.
    /// </summary>
    public void DismissCurrentPopup()
    {
        throw new NotImplementedException();
    }
}
