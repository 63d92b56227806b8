/*
 * Holds an inspector-assigned list of renderers; the component also runs in edit mode.
 */
using UnityEngine;
using ZalviZo;

[ExecuteInEditMode]
public class tk2dSortingOrder : MonoBehaviour 
{
	public Renderer[] m_renderers;

	private void OnEnable()
	{
	}
}
