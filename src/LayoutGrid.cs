using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its active children out in a grid, row after row from the top left, m_columns to a row.
/// </summary>
public class LayoutGrid : MonoBehaviour
{
	[SerializeField]
	private int m_columns = 1;

	/// <summary>
	/// Distance between the origins of neighbouring cells: x to the right, y downwards.
	/// </summary>
	[SerializeField]
	private Vector2 m_spacing = new Vector2(1f, 1f);

	/// <summary>
	/// Places each active child at its cell, in child order.
	/// </summary>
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

	/// <summary>
	/// Destroys every child. They leave the grid at the end of the frame, as Destroy does.
	/// </summary>
	public void ClearChildren()
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in transform)
		{
			children.Add(child.gameObject);
		}

		foreach (GameObject child in children)
		{
			Destroy(child);
		}
	}
}
