// Stand-in for 2D Toolkit's UI (tk2dUIItem, tk2dUICamera, tk2dUIScrollableArea, tk2dUIScrollbar):
// called members only, no input is read; the host taps an item with SimulateClick(). Written for
// this project, not the toolkit's code.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;

    // Host: a tap. Like a real one it reaches only an item that is alive, enabled and active in the
    // hierarchy; returns whether OnClick was raised. A handler's exception is logged (as Unity does)
    // and the program goes on.
    public bool SimulateClick()
    {
        if (this == null || !enabled || !gameObject.activeInHierarchy)
        {
            return false;
        }
        try
        {
            OnClick?.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return true;
    }
}

public class tk2dUICamera : MonoBehaviour
{
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes
    {
        XAxis,
        YAxis
    }

    public Axes scrollAxes = Axes.YAxis;
    public GameObject contentContainer;
    public tk2dUIScrollbar scrollBar;

    [SerializeField]
    private float m_contentLength;

    public float ContentLength
    {
        get { return m_contentLength; }
        set { m_contentLength = Math.Max(0f, value); }
    }

    // max - min of the active children's local x (XAxis) or y (YAxis): nothing has a rendered size.
    public float MeasureContentLength()
    {
        float min = float.MaxValue;
        float max = float.MinValue;
        if (contentContainer != null)
        {
            foreach (Transform child in contentContainer.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    float p = scrollAxes == Axes.XAxis ? child.localPosition.x : child.localPosition.y;
                    min = Math.Min(min, p);
                    max = Math.Max(max, p);
                }
            }
        }
        return max < min ? 0f : max - min;
    }
}

public class tk2dUIScrollbar : MonoBehaviour
{
}
