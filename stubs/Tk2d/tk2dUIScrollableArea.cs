// Stand-in for 2D Toolkit's scroll area and scroll bar (tk2dUIScrollableArea, tk2dUIScrollbar):
// they hold their values and move the content container, no input is read; written for this
// project, not the toolkit's code.
using UnityEngine;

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

    [SerializeField]
    private float m_visibleAreaLength = 1f;

    [SerializeField]
    private float m_value;

    public float ContentLength
    {
        get { return m_contentLength; }
        set
        {
            m_contentLength = Mathf.Max(0f, value);
            Value = m_value;
        }
    }

    public float VisibleAreaLength
    {
        get { return m_visibleAreaLength; }
        set
        {
            m_visibleAreaLength = Mathf.Max(0f, value);
            Value = m_value;
        }
    }

    // 0 = start of the content, 1 = its end; moves the content container to match.
    public float Value
    {
        get { return m_value; }
        set
        {
            m_value = Mathf.Clamp01(value);
            if (contentContainer != null)
            {
                float offset = m_value * Mathf.Max(0f, m_contentLength - m_visibleAreaLength);
                Vector3 pos = contentContainer.transform.localPosition;
                if (scrollAxes == Axes.XAxis)
                {
                    pos.x = -offset;
                }
                else
                {
                    pos.y = offset;
                }
                contentContainer.transform.localPosition = pos;
            }
            if (scrollBar != null)
            {
                scrollBar.Value = m_value;
            }
        }
    }

    // The extent of the content container's active children along the scroll axis (their local
    // positions: nothing has a rendered size here); 0 without children.
    public float MeasureContentLength()
    {
        if (contentContainer == null)
        {
            return 0f;
        }
        Transform content = contentContainer.transform;
        bool any = false;
        float min = 0f;
        float max = 0f;
        for (int i = 0; i < content.childCount; i++)
        {
            Transform child = content.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            float p = scrollAxes == Axes.XAxis ? child.localPosition.x : child.localPosition.y;
            if (!any)
            {
                min = p;
                max = p;
                any = true;
            }
            else
            {
                min = Mathf.Min(min, p);
                max = Mathf.Max(max, p);
            }
        }
        return any ? max - min : 0f;
    }
}

public class tk2dUIScrollbar : MonoBehaviour
{
    [SerializeField]
    private float m_value;

    public float Value
    {
        get { return m_value; }
        set { m_value = Mathf.Clamp01(value); }
    }
}
