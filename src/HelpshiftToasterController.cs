/*
 * Keeps a notification badge in step with HelpshiftManager's unread count. The count is re-read on
 * enable, on every screen shown, on every popup dismissed and on application pause or resume.
 * Refresh writes the count into the text mesh and activates the toaster only when the count goes
 * from zero to positive, while a zero count deactivates it on every refresh.
 */
using UnityEngine;
using ZalviZo;

/// <summary>
/// This shows and hides the toaster given.
/// </summary>
public class HelpshiftToasterController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_toasterToActivate;
    
    [SerializeField]
    private tk2dTextMesh m_numberToShow;

    /// <summary>
    /// Records whether CustomActivate(true) has already been sent, so repeated positive counts do
    /// not trigger activation again.
    /// </summary>
    private bool m_isActivated = false;

    // --- Member Funcs ---
    
    private void Start()
    {
        ZalviZo.Singleton<UIPopupManager>.Instance.PopupWasDismissed += HandlePopupWasDismissed;
        ZalviZo.Singleton<UIScreenManager>.Instance.OnScreenShown += HandleOnScreenShown;
    }
    
    private void OnEnable()
    {
        Refresh();
    }
    
    private void HandleOnScreenShown(UIScreen screen)
    {
        Refresh();
    }
    
    private void HandlePopupWasDismissed(UIPopUp popup)
    {
        Refresh();
    }
    
    private void OnApplicationPause(bool pause)
    {
        Refresh();
    }
    
    private void Refresh()
    {
        // Does nothing when the manager singleton or the toaster object is absent.
        if (HelpshiftManager.Instance != null && m_toasterToActivate != null)
        {
            int notificationCount = HelpshiftManager.Instance.GetNotifications();

            m_numberToShow.text = notificationCount.ToString();
            
            if(notificationCount > 0)
            {
                if(!m_isActivated)
                {
                    m_toasterToActivate.CustomActivate(true);
                }
                
                m_isActivated = true;
            }
            else
            {
                m_toasterToActivate.CustomActivate(false);
                
                m_isActivated = false;
            }
        }
    }
}
