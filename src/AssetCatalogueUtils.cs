using UnityEngine;

// Helpers for showing downloaded assets.
public static class AssetCatalogueUtils
{
    // Puts the downloaded texture of the id on the renderer; loadedAsset is the asset registered for
    // it (null when none could be loaded), which the caller deregisters when done with it. With
    // hideWhenMissing the renderer is shown only while it has the texture.
    public static void UpdateSpriteWithLoadedTexture(Renderer renderer, string textureId, bool hideWhenMissing, out DownloadableAsset loadedAsset)
    {
        loadedAsset = Singleton<AssetVersionCatalogue>.Instance.GetCurrentAsset(textureId);
        Texture2D texture = loadedAsset != null ? loadedAsset.RegisterLoadAsTexture() : null;
        if (texture == null)
        {
            DebugLog.LogWarning("[AssetCatalogueUtils] No texture loaded for " + textureId);
            loadedAsset = null;
        }
        else
        {
            SetTexture(renderer, texture);
        }

        if (hideWhenMissing)
        {
            renderer.enabled = texture != null;
        }
    }

    public static void SetTexture(Renderer renderer, Texture2D texture)
    {
        if (renderer.sharedMaterial == null)
        {
            renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
        }
        renderer.material.mainTexture = texture;
    }
}
