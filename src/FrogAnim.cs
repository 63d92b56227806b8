/*
 * Hop starts the assigned sprite animator playing.
 */
using UnityEngine;

public class FrogAnim : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteAnimator m_spriteToAnim;

	public void Hop()
	{
		m_spriteToAnim.Play();
	}
}
