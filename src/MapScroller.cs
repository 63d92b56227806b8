using UnityEngine;
using Holoville.HOTween;

// Scrolls the map's content along one axis so that a target comes to this object's position (the
// middle of the view).
public class MapScroller : MonoBehaviour
{
    [SerializeField]
    private Transform m_content;

    [SerializeField]
    private tk2dUIScrollableArea.Axes m_axis = tk2dUIScrollableArea.Axes.YAxis;

    // The player's scrolling, switched off while a sequence moves the map.
    [SerializeField]
    private tk2dUIScrollableArea m_scrollArea;

    public void Lock()
    {
        m_scrollArea.enabled = false;
    }

    public void Unlock()
    {
        m_scrollArea.enabled = true;
    }

    // Starts the scroll over the duration and returns at once.
    public void ScrollTo(GameObject target, float duration)
    {
        Vector3 position = GetContentPositionFor(target);
        HOTween.To(m_content, duration, new TweenParms().Prop("position", position).Ease(EaseType.EaseInOutQuad));
    }

    public void ScrollToInstant(GameObject target)
    {
        m_content.position = GetContentPositionFor(target);
    }

    // Kills the scroll under way too, so that it cannot carry the content elsewhere.
    private Vector3 GetContentPositionFor(GameObject target)
    {
        foreach (Tweener tweener in HOTween.GetTweenersByTarget(m_content, false))
        {
            tweener.Kill();
        }

        Vector3 offset = transform.position - target.transform.position;
        if (m_axis == tk2dUIScrollableArea.Axes.XAxis)
        {
            offset.y = 0;
        }
        else
        {
            offset.x = 0;
        }
        offset.z = 0;
        return m_content.position + offset;
    }
}
