using UnityEngine;

// Lays its active children out in a grid from the top left, m_columns to a row.
public class LayoutGrid : MonoBehaviour
{
	[SerializeField]
	private int m_columns = 1;

	// x to the right, y downwards.
	[SerializeField]
	private Vector2 m_spacing = new Vector2(1f, 1f);

	public void RepositionChildren()
	{
		int columns = m_columns > 0 ? m_columns : 1;
		int index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}

			int column = index % columns;
			int row = index / columns;
			child.localPosition = new Vector3(column * m_spacing.x, -row * m_spacing.y, child.localPosition.z);
			index++;
		}
	}

	// The children leave the grid at the end of the frame.
	public void ClearChildren()
	{
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}
	}
}
