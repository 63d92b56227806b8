using UnityEngine;

// What a popup is shown with. Popups that need more derive their own data from it.
public class UIPopupData
{
    private GameObject m_prefab;

    // The prefab the popup was made from (set by UIPopupManager).
    public GameObject Prefab
    {
        get { return m_prefab; }
        set { m_prefab = value; }
    }
}
