using UnityEngine;

/// <summary>
/// What a popup is shown with. Popups that need more derive their own data from it.
/// </summary>
public class UIPopupData
{
    /// <summary>
    /// The prefab the popup was made from.
    /// </summary>
    public GameObject Prefab { get; set; }
}
