// Stand-in for 2D Toolkit's cameras (tk2dCamera, tk2dUICamera): they hold their settings, nothing
// is rendered; written for this project, not the toolkit's code.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    [SerializeField]
    private float m_zoomFactor = 1f;

    // A real property: HOTween tweens it by name.
    public float ZoomFactor
    {
        get { return m_zoomFactor; }
        set { m_zoomFactor = value; }
    }
}

public class tk2dUICamera : MonoBehaviour
{
}
