using System;
using UnityEngine;

/// <summary>
/// A popup made by UIPopupManager from a prefab. Popups that take data override SetupPopup.
/// </summary>
public class UIPopUp : MonoBehaviour
{
    private UIPopupData m_data;

    /// <summary>
    /// The data the popup was shown with.
    /// </summary>
    public UIPopupData Data
    {
        get
        {
            return m_data;
        }
    }

    /// <summary>
    /// Called by the manager with the popup's data before it is shown.
    /// </summary>
    public virtual void SetupPopup(UIPopupData data)
    {
        m_data = data;
    }

    /// <summary>
    /// Closes this popup through the manager.
    /// </summary>
    public void DismissPopup()
    {
        throw new NotImplementedException();
    }
}
