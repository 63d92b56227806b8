/*
 * Spawns one copy of the high score display prefab under the given parent when the object starts.
 */
using UnityEngine;
using ZalviZo;

public class ShowHighScoreDisplayArea : MonoBehaviour
{
	[SerializeField]
	private GameObject m_highScoreDisplayPrefab;

	[SerializeField]
	private Transform m_highScoreParentTransform;

	// Use this for initialization
	private void Start ()
	{
		SpawningHelpers.InstantiateUnderWithIdentityTransforms(m_highScoreDisplayPrefab, m_highScoreParentTransform);
	}
}
