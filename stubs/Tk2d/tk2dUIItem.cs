// Stand-in for 2D Toolkit's tk2dUIItem (a tappable UI item): called members only; written for this
// project, not the toolkit's code. Nothing is touched on screen: the host taps an item with
// SimulateClick().
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;

    // Host: a tap on this item. Like a real tap it reaches only an item that is active and enabled;
    // returns whether OnClick was raised.
    public bool SimulateClick()
    {
        if (this == null || !enabled || !gameObject.activeInHierarchy)
        {
            return false;
        }
        Action handler = OnClick;
        if (handler != null)
        {
            handler();
        }
        return true;
    }
}
