/*
 * Fills one high score row: picture, first name, score with thousands separators and a one-based
 * rank, then commits the three text meshes.
 */
using UnityEngine;
using ZalviZo;
using Parse;

public class HighScoreDisplayItem : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh m_scoreText;
	[SerializeField]
	private tk2dTextMesh m_rankText;
	[SerializeField]
	private tk2dTextMesh m_nameText;
	[SerializeField]
	private FacebookTextureQuadController m_facebookTextureSpriteController;

	public void SetUp(PlayerStatusModel player, long scoreValue, int rankIndex)
	{
		// For the local player the picture id comes from the manager's profile, and only once that
		// profile is initialised.
		if (player == Singleton<SaveData>.Instance.StatusModel)
		{
			if (Singleton<FacebookManager>.Instance.HasInitialisedProfile())
			{
				m_facebookTextureSpriteController.SetUp(Singleton<FacebookManager>.Instance.Profile.ProfileData.RawId);
			}
		}
		else
		{
			m_facebookTextureSpriteController.SetUp(player.FacebookId);
			m_nameText.text = string.Empty;
		}

		m_scoreText.text = string.Format("{0:n0}", scoreValue);
		m_rankText.text = (rankIndex + 1) + ".";


		if (!string.IsNullOrEmpty(player.PlayerName))
		{
			// Only the first word shows: "Ann Lee" becomes "Ann".
			m_nameText.text = player.PlayerName.Split(" ".ToCharArray())[0];
		}
		else
		{
			m_nameText.text = string.Empty;
		}


		m_scoreText.Commit();
		m_rankText.Commit();
		m_nameText.Commit();
	}
}
