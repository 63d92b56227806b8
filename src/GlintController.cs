/*
 * Each frame shows the default glint clip's frame matching the shared glint value, truncated: with
 * 10 frames, 0.55 gives frame 5.
 */
using UnityEngine;
using ZalviZo;

public class GlintController : MonoBehaviour
{
    [SerializeField]
    private tk2dSpriteAnimator m_rotationalGlintAnim;

	private void Update ()
    {
		float normalisedAngle = Singleton<SetLiquidAngle>.Instance.GetGlintDirectionNormalized();
		m_rotationalGlintAnim.SetFrame((int) Mathf.Clamp(m_rotationalGlintAnim.DefaultClip.frames.Length * normalisedAngle, 0f, m_rotationalGlintAnim.DefaultClip.frames.Length));
	}
}
