/*
 * Clamps a content transform's local position on one axis to the range from m_scrollMinPosition to
 * m_scrollMaxPosition. It runs in LateUpdate, after other updates this frame have moved the
 * content.
 */
using UnityEngine;

public class tk2dScrollAreaLimiter : MonoBehaviour 
{
	[SerializeField]
	private Transform 				m_contentTransform;
	
	[SerializeField]
	private tk2dUIScrollableArea.Axes m_axis;

	[SerializeField]
	private float	 				m_scrollMinPosition;
	
	[SerializeField]
	private float 					m_scrollMaxPosition = 510;
	
	void LateUpdate () 
	{
		// Any axis other than XAxis clamps Y instead. With the defaults of 0 and 510, a y of 600
		// is set back to 510 and -20 to 0, keeping x and z.
		if(m_axis == tk2dUIScrollableArea.Axes.XAxis)
		{
			if(m_contentTransform.localPosition.x < m_scrollMinPosition)
			{
				m_contentTransform.localPosition = new Vector3(m_scrollMinPosition,m_contentTransform.localPosition.y,m_contentTransform.localPosition.z);
			}
			else if(m_contentTransform.localPosition.x > m_scrollMaxPosition)
			{
				m_contentTransform.localPosition = new Vector3(m_scrollMaxPosition,m_contentTransform.localPosition.y,m_contentTransform.localPosition.z);
			}
		}
		else
		{
			if(m_contentTransform.localPosition.y < m_scrollMinPosition)
			{
				m_contentTransform.localPosition = new Vector3(m_contentTransform.localPosition.x,m_scrollMinPosition,m_contentTransform.localPosition.z);
			}
			else if(m_contentTransform.localPosition.y > m_scrollMaxPosition)
			{
				m_contentTransform.localPosition = new Vector3(m_contentTransform.localPosition.x,m_scrollMaxPosition,m_contentTransform.localPosition.z);
			}
		}
	}
}
