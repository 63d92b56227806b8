using System;
using System.Collections.Generic;
using UnityEngine;

// Shows popups one at a time from a queue. A popup is made from its prefab under this object (so it
// outlives scene loads), given a UIPopUp if the prefab has none, and set up with its data.
public class UIPopupManager : Singleton<UIPopupManager>
{
    private class QueuedPopup
    {
        public GameObject Prefab;
        public UIPopupData Data;
    }

    public event Action<UIPopUp> PopupWasDismissed;

    private UIPopUp m_currentPopup;
    private List<QueuedPopup> m_queue = new List<QueuedPopup>();

    public bool IsCurrentlyShowingPopup
    {
        get
        {
            return m_currentPopup != null;
        }
    }

    public UIPopUp CurrentPopup
    {
        get
        {
            return m_currentPopup;
        }
    }

    public void DisplayPopup(GameObject prefab, UIPopupData data = null)
    {
        m_queue.Add(new QueuedPopup { Prefab = prefab, Data = data });
        ShowNextPopup();
    }

    // Before every other waiting popup (the one showing stays).
    public void AddPopupToFrontOfQueue(GameObject prefab)
    {
        m_queue.Insert(0, new QueuedPopup { Prefab = prefab });
        ShowNextPopup();
    }

    public void DismissCurrentPopup()
    {
        UIPopUp popup = m_currentPopup;
        if (popup == null)
        {
            return;
        }

        m_currentPopup = null;
        Destroy(popup.gameObject);

        if (PopupWasDismissed != null)
        {
            PopupWasDismissed(popup);
        }

        ShowNextPopup();
    }

    private void ShowNextPopup()
    {
        if (m_currentPopup != null || m_queue.Count == 0)
        {
            return;
        }

        QueuedPopup next = m_queue[0];
        m_queue.RemoveAt(0);

        GameObject instance = SpawningHelpers.InstantiateUnderWithPrefabTransforms(next.Prefab, transform);
        instance.SetActive(true);
        m_currentPopup = instance.GetComponent<UIPopUp>();
        if (m_currentPopup == null)
        {
            m_currentPopup = instance.AddComponent<UIPopUp>();
        }

        UIPopupData data = next.Data ?? new UIPopupData();
        data.Prefab = next.Prefab;
        m_currentPopup.SetupPopup(data);
    }
}
