using UnityEngine;

// What a popup is shown with. Popups that need more derive their own data from it.
public class UIPopupData
{
    // The prefab the popup was made from (set by UIPopupManager).
    public GameObject Prefab { get; set; }
}
