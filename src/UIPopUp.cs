using UnityEngine;

// A popup made by UIPopupManager from a prefab. Popups that take data override SetupPopup.
public class UIPopUp : MonoBehaviour
{
    // Optional: a tap on it dismisses the popup.
    [SerializeField]
    private tk2dUIItem m_dismissButton;

    private UIPopupData m_data;

    public UIPopupData Data
    {
        get
        {
            return m_data;
        }
    }

    public virtual void SetupPopup(UIPopupData data)
    {
        m_data = data;
    }

    private void Start()
    {
        if (m_dismissButton != null)
        {
            m_dismissButton.OnClick += DismissPopup;
        }
    }

    public void DismissPopup()
    {
        if (Singleton<UIPopupManager>.Instance.CurrentPopup == this)
        {
            Singleton<UIPopupManager>.Instance.DismissCurrentPopup();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
