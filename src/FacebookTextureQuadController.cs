using Facebook.Unity;
using UnityEngine;

// Shows one Facebook user's profile picture on a quad: the placeholder until the picture arrives.
public class FacebookTextureQuadController : MonoBehaviour
{
	[SerializeField] private Renderer m_renderer;
	[SerializeField] private Texture2D m_placeholderTexture;

	public void SetUp(string facebookId)
	{
		AssetCatalogueUtils.SetTexture(m_renderer, m_placeholderTexture);
		if (string.IsNullOrEmpty(facebookId))
		{
			return;
		}

		FB.API(facebookId + "/picture?type=square", HttpMethod.GET, result =>
		{
			if (result.Error != null)
			{
				DebugLog.LogWarning("[FacebookTextureQuadController] No picture for " + facebookId + ": " + result.Error);
			}
			else
			{
				AssetCatalogueUtils.SetTexture(m_renderer, result.Texture);
			}
		});
	}
}
