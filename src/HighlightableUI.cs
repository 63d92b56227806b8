using System;
using System.Collections.Generic;
using UnityEngine;
using ZalviZo;

// The UI layer that highlights HUD elements and board cells for the tutorial. Its presence is
// what lets BoardTutorialRunner point at HUD buttons, found here by hook name.
public class HighlightableUI : Singleton<HighlightableUI>
{
    // HUD elements by hook name: m_hookedElements[i] answers m_hookNames[i].
    [SerializeField] private string[] m_hookNames;
    [SerializeField] private GameObject[] m_hookedElements;

    private List<GameObject> m_masks = new List<GameObject>();

    public GameObject GetElement(string hookName)
    {
        int index = Array.IndexOf(m_hookNames, hookName);
        return index >= 0 ? m_hookedElements[index] : null;
    }

    // The runner is in the same scene and goes with it.
    void Start()
    {
        BoardTutorialRunner.Instance.OnHighlightBoardStart += HandleHighlightBoardStart;
        BoardTutorialRunner.Instance.OnHighlightBoardComplete += HandleHighlightBoardComplete;
    }

    // Lays the step's mask over the highlighted cell until the highlight completes.
    private void HandleHighlightBoardStart(GameObject maskPrefab, GameObject cell)
    {
        if (maskPrefab != null)
        {
            GameObject mask = Instantiate(maskPrefab);
            mask.transform.position = cell.transform.position;
            mask.SetActive(true);
            m_masks.Add(mask);
        }
    }

    private void HandleHighlightBoardComplete()
    {
        foreach (GameObject mask in m_masks)
        {
            Destroy(mask);
        }

        m_masks.Clear();
    }
}
